using BatchPDFPro.Utilities;

namespace BatchPDFPro.Actors
{
    class PdfUnlocker : Actor<DestinationItem, BaseOption>
    {
        /// <summary>
        /// Opens the document without a password (so one that needs a password to open throws) and
        /// writes an unencrypted copy, which drops the owner's restrictions.
        /// </summary>
        protected override void Work()
        {
            var source = WorkItem.Source;
            var destination = WorkItem.Destination;
            Helper.VerifyItem(source, ref destination);
            PdfDecryptor.WriteUnencrypted(SharpHelper.GetPdfReader(source), destination);
        }
    }
}
