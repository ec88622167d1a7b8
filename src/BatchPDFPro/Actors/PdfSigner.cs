using System.Drawing;
using System.IO;
using System.Linq;
using BatchPDFPro.Utilities;
using iTextSharp.text.pdf;
using PdfSharpCore.Drawing;
using Rectangle = iTextSharp.text.Rectangle;

namespace BatchPDFPro.Actors
{
    class PdfSigner : Actor<DestinationItem, SignOption>
    {
        /// <summary>
        /// The size in points of a visible signature that shows the library's default text.
        /// </summary>
        private static readonly SizeF DefaultSignatureSize = new SizeF(200, 60);

        protected override void Work()
        {
            var source = WorkItem.Source;
            var destination = WorkItem.Destination;
            Helper.VerifyItem(source, ref destination);
            var certificate = PdfDecryptor.LoadCertificate(Option.Certificate);

            var reader = SharpHelper.GetPdfReader(source);
            using (var output = IoUtils.CreateFile(destination))
            {
                // A document that is signed already is signed again in an incremental update, which
                // keeps its signatures valid.
                var append = reader.AcroFields.GetSignatureNames().Count > 0;
                var stamper = PdfStamper.CreateSignature(reader, output, '\0', null, append);
                var appearance = stamper.SignatureAppearance;
                // adbe.pkcs7.sha1 (SHA-1); the port's detached filter (VerisignSigned) hashes with MD5.
                appearance.SetCrypto(certificate.PrivateKey, certificate.Chain, null, PdfSignatureAppearance.WincerSigned);
                appearance.CertificationLevel = Option.CertifyLevel == null
                    ? PdfSignatureAppearance.NOT_CERTIFIED
                    : (int)Option.CertifyLevel.Id;
                appearance.Reason = NullIfEmpty(Option.Reason);
                appearance.Contact = NullIfEmpty(Option.Contact);
                appearance.Location = NullIfEmpty(Option.Location);
                appearance.Acro6Layers = true;
                var fieldName = NullIfEmpty(Option.SignatureName);
                if (Option.VisibleSignature)
                    PlaceSignature(stamper, appearance, fieldName);
                else if (fieldName != null)
                    // An empty rectangle keeps the signature invisible and gives its field the name.
                    appearance.SetVisibleSignature(new Rectangle(0, 0, 0, 0), 1, fieldName);
                PdfMetadataAdder.AddMetadata(stamper, Option.Metadata);
                stamper.Close();
            }
            reader.Close();
        }

        /// <summary>
        /// Places the signature on the first page where the layout puts an element of its size. The
        /// custom appearance is drawn as the page's preview draws it, turned as the layout turns it.
        /// </summary>
        private void PlaceSignature(PdfStamper stamper, PdfSignatureAppearance appearance, string fieldName)
        {
            var custom = Option.CustomAppearance && Option.Apperance != null;
            var size = DefaultSignatureSize;
            if (custom)
            {
                var customSize = Option.Apperance.Size;
                size = new SizeF((float)customSize.Width, (float)customSize.Height);
            }
            var matrix = Option.Layout.PerformLayoutOnPdfPage(SharpHelper.GetActualPageSize(stamper.Reader, 1), size);
            var corners = new[] { new PointF(0, 0), new PointF(size.Width, 0), new PointF(0, size.Height), new PointF(size.Width, size.Height) };
            matrix.TransformPoints(corners);
            var rect = new Rectangle(corners.Min(p => p.X), corners.Min(p => p.Y), corners.Max(p => p.X), corners.Max(p => p.Y));
            appearance.SetVisibleSignature(rect, 1, fieldName);
            if (!custom) return;

            var page = stamper.GetImportedPage(new PdfReader(RenderAppearance(size)), 1);
            var m = matrix.Elements;
            appearance.GetLayer(2).AddTemplate(page, m[0], m[1], m[2], m[3], m[4] - rect.Left, m[5] - rect.Bottom);
        }

        /// <summary>
        /// A one-page PDF of the given size with the custom appearance drawn on it.
        /// </summary>
        private byte[] RenderAppearance(SizeF size)
        {
            using (var document = new PdfSharpCore.Pdf.PdfDocument())
            {
                var page = document.AddPage();
                page.Width = size.Width;
                page.Height = size.Height;
                using (var gfx = XGraphics.FromPdfPage(page))
                    SharpHelper.DrawTextAndImageToXGraphics(gfx, Option.Apperance);
                using (var stream = new MemoryStream())
                {
                    document.Save(stream, false);
                    return stream.ToArray();
                }
            }
        }

        private static string NullIfEmpty(string value)
        {
            return string.IsNullOrEmpty(value) ? null : value;
        }
    }
}
