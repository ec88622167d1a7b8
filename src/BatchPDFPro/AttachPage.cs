/*
 * Ribbon page that sends each source and destination row, with a default BaseOption, to a
 * PdfAttachmentAdder actor.
 */
using BatchPDFPro.Properties;

namespace BatchPDFPro
{
    class AttachPage : DestinationPage<BaseOption>
    {
        protected override string HelpTip
        {
            get { return "Attach files to PDF documents as embedded files"; }
        }

        protected override void InitializeActor()
        {
            Actor = new PdfAttachmentAdder();
        }
    }
}
