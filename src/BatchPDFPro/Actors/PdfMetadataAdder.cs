using BatchPDFPro.Utilities;
using iTextSharp.text.pdf;

namespace BatchPDFPro.Actors
{
    class PdfMetadataAdder : Actor<DestinationItem, PdfMetadata>
    {
        protected override void Work()
        {
            var source = WorkItem.Source;
            var destination = WorkItem.Destination;
            Helper.VerifyItem(source, ref destination);

            // The source is read into memory first, so the destination may be the source itself.
            var reader = SharpHelper.GetPdfReader(source);
            using (var output = IoUtils.CreateFile(destination))
            {
                var stamper = new PdfStamper(reader, output);
                AddMetadata(stamper, Option);
                stamper.Close();
            }
            reader.Close();
        }

        /// <summary>
        /// Writes each non-empty field into the info dictionary; empty ones keep the old value.
        /// </summary>
        public static void AddMetadata(PdfStamper stamper, PdfMetadata metadata)
        {
            if (metadata == null) return;
            if (!string.IsNullOrEmpty(metadata.Author)) stamper.AddAuthor(metadata.Author);
            if (!string.IsNullOrEmpty(metadata.Title)) stamper.AddTitle(metadata.Title);
            if (!string.IsNullOrEmpty(metadata.Subject)) stamper.AddSubject(metadata.Subject);
            if (!string.IsNullOrEmpty(metadata.Keywords)) stamper.AddKeywords(metadata.Keywords);
            if (!string.IsNullOrEmpty(metadata.Creator)) stamper.AddCreator(metadata.Creator);
            if (string.IsNullOrEmpty(metadata.Producer)) return;
            // The stamper writes the producer of the source's info dictionary (adding its own name
            // to it) over any given one, so the producer goes into that dictionary.
            var reader = stamper.Reader;
            var info = reader.Trailer.GetAsDict(PdfName.Info);
            if (info == null)
            {
                info = new PdfDictionary();
                reader.Trailer.Put(PdfName.Info, reader.AddPdfObject(info));
            }
            info.Put(PdfName.Producer, new PdfString(metadata.Producer, PdfObject.TEXT_UNICODE));
        }
    }
}
