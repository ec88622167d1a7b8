using BatchPDFPro.SellanexRibbonPages;
using iTextSharp.text.pdf;

namespace BatchPDFPro.Utilities
{
    internal class Permission
    {
        public bool AllowCopyContent = false;
        public bool AllowScreenReader = false;
        public PrintingPermissionId PrintingPermission = PrintingPermissionId.NoPrinting;
        public EditingPermissionId EditingPermission = EditingPermissionId.NoEditing;

        /// <summary>
        /// Builds the iTextSharp permission bit mask. With all defaults no flag is set and the
        /// result is 0.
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

                // NoPrinting adds no flag. High resolution uses ALLOW_PRINTING and low resolution
                // uses ALLOW_DEGRADED_PRINTING.
                switch (PrintingPermission)
                {
                    case PrintingPermissionId.LowResolution:
                        permissions |= PdfWriter.ALLOW_DEGRADED_PRINTING;
                        break;
                    case PrintingPermissionId.HighResolution:
                        permissions |= PdfWriter.ALLOW_PRINTING;
                        break;
                }

                // Every editing level above NoEditing includes ALLOW_ASSEMBLY, and each higher
                // level adds flags on top of the one below.
                switch (EditingPermission)
                {
                    case EditingPermissionId.ManipulatePages:
                        permissions |= PdfWriter.ALLOW_ASSEMBLY;
                        break;
                    case EditingPermissionId.FillingInFormFieldsAndSigning:
                        permissions |= PdfWriter.ALLOW_FILL_IN | PdfWriter.ALLOW_ASSEMBLY;
                        break;
                    case EditingPermissionId.FillingInFormFieldsAndSigningAndCommenting:
                        permissions |= PdfWriter.ALLOW_FILL_IN | PdfWriter.ALLOW_MODIFY_ANNOTATIONS |
                                       PdfWriter.ALLOW_ASSEMBLY;
                        break;
                    case EditingPermissionId.AllExceptPageExtraction:
                        permissions |= PdfWriter.ALLOW_FILL_IN | PdfWriter.ALLOW_MODIFY_ANNOTATIONS |
                                       PdfWriter.ALLOW_MODIFY_CONTENTS | PdfWriter.ALLOW_ASSEMBLY;
                        break;
                }

                return permissions;
            }
        }
    }
}
