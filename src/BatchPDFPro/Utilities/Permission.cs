/*
 * Collects the user's PDF permission choices and combines them into one iTextSharp permission flag
 * set through Permissions. Everything is off by default, so a fresh instance yields 0.
 */
using BatchPDFPro.SellanexRibbonPages;
using iTextSharp.text.pdf;

namespace BatchPDFPro.Utilities
{
    internal class Permission
    {
        public bool AllowCopyContent = false;
        public bool AllowScreenReader = false;
        public PrintingPermissionId PrintingPermission = PrintingPermissionId.None;
        public EditingPermissionId EditingPermission = EditingPermissionId.None;

        /// <summary>
        /// Example: AllowCopyContent with Printing and Assembly gives ALLOW_COPY | ALLOW_PRINTING |
        /// ALLOW_ASSEMBLY.
        /// </summary>
        public int Permissions
        {
            get
            {
                int permissions = 0;
                if (AllowCopyContent)
                    permissions |= PdfWriter.ALLOW_COPY;

                if (AllowScreenReader)
                    permissions |= PdfWriter.ALLOW_SCREENREADERS;

                // PrintingPermissionId.None, and any value not listed, adds no printing flag.
                switch (PrintingPermission)
                {
                    case PrintingPermissionId.DegradedPrinting:
                        permissions |= PdfWriter.ALLOW_DEGRADED_PRINTING;
                        break;
                    case PrintingPermissionId.Printing:
                        permissions |= PdfWriter.ALLOW_PRINTING;
                        break;
                }

                // The editing ids follow the page's list: none, page assembly, form filling and
                // signing, that and commenting, all except page extraction.
                // Every editing level above NoEditing includes ALLOW_ASSEMBLY, and each higher
                // level adds flags on top of the one below.
                switch (EditingPermission)
                {
                    // NoEditing, and any id not listed, adds no editing flag.
                    case EditingPermissionId.Assembly:
                        permissions |= PdfWriter.ALLOW_ASSEMBLY;
                        break;
                    case EditingPermissionId.AnotationFormFillIn:
                        permissions |= PdfWriter.ALLOW_FILL_IN | PdfWriter.ALLOW_ASSEMBLY;
                        break;
                    case EditingPermissionId.FillInOnly:
                        permissions |= PdfWriter.ALLOW_FILL_IN | PdfWriter.ALLOW_MODIFY_ANNOTATIONS |
                                       PdfWriter.ALLOW_ASSEMBLY;
                        break;
                    case EditingPermissionId.AnnotationOnly:
                        permissions |= PdfWriter.ALLOW_FILL_IN | PdfWriter.ALLOW_MODIFY_ANNOTATIONS |
                                       PdfWriter.ALLOW_MODIFY_CONTENTS | PdfWriter.ALLOW_ASSEMBLY;
                        break;
                }

                return permissions;
            }
        }
    }
}
