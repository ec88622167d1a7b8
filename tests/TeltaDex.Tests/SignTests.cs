using System.IO;
using System.Linq;
using System.Reflection;
using BatchPDFPro.Layout;
using BatchPDFPro.SellanexRibbonPages;
using Elegant.Ui;
using iTextSharp.text.pdf;
using Xunit;
using ElegantComboBox = Elegant.Ui.ComboBox;

namespace TeltaDex.Tests
{
    public class SignTests
    {
        static string[] Sign(string pfx, string password, string[] files, int certifyLevel = 0, System.Action<SellanexRibbonPage> more = null)
        {
            return App.RunPage("SignPage", files, () =>
            {
                var page = App.Form.CurrentPage;
                Security.ChooseCertificate(pfx);
                Security.SetText(page, "_certificatePassword", password);
                App.Field<ElegantComboBox>(page, "_certifyLevel").SelectedIndex = certifyLevel;
                Security.SetText(page, "_reason", "Approved by test");
                Security.SetText(page, "_location", "Test Lab");
                Security.SetText(page, "_author", "Sign Author");
                more?.Invoke(page);
            });
        }

        /// <summary>
        /// The P entry of the DocMDP transform that certifies the document.
        /// </summary>
        static int CertificationLevel(PdfReader reader)
        {
            var perms = reader.Catalog.GetAsDict(PdfName.Perms);
            var reference = perms.GetAsDict(PdfName.Docmdp).GetAsArray(PdfName.Reference).GetAsDict(0);
            return reference.GetAsDict(PdfName.Transformparams).GetAsNumber(PdfName.P).IntValue;
        }

        [Fact]
        public void SignWithAPfxGivesAValidCertifiedVisibleSignature()
        {
            var folder = App.NewFolder();
            var pfx = Security.NewPfx(folder, "Sign Tester", "sign-pass");
            var source = Security.NewPdf(folder, "signed.pdf");

            // Form Filling, the third certify level.
            Assert.Equal(new[] { "Done" }, Sign(pfx, "sign-pass", new[] { source }, 2));

            var output = Path.Combine(App.Output, "signed.pdf");
            var signatures = Security.Tool("pdfsig", "\"" + output + "\"");
            Assert.Contains("Signer Certificate Common Name: Sign Tester", signatures);
            Assert.Contains("Signature Validation: Signature is Valid.", signatures);
            Assert.Contains("Total document signed", signatures);
            var reader = new PdfReader(output);
            var signature = reader.AcroFields.VerifySignature("Signature1");
            Assert.Equal("Approved by test", signature.Reason);
            Assert.Equal("Test Lab", signature.Location);
            Assert.Equal(2, CertificationLevel(reader));
            // Page 1, a rectangle of some width.
            var place = reader.AcroFields.GetFieldPositions("Signature1");
            Assert.Equal(1, place[0]);
            Assert.True(place[3] > place[1]);
            Assert.Contains("Sign Author", Security.Tool("pdfinfo", "\"" + output + "\""));
        }

        [Fact]
        public void ACustomPlaceInTheUnitShownPutsTheSignaturesCornerThere()
        {
            var folder = App.NewFolder();
            var pfx = Security.NewPfx(folder, "Place Tester", "place-pass");
            var source = Security.NewPdf(folder, "placed.pdf");
            var image = MarkTests.NewImage();

            Assert.Equal(new[] { "Done" }, Sign(pfx, "place-pass", new[] { source }, 0, page =>
            {
                // Browse Image... keeps the picked file here.
                typeof(SignPage).GetField("_customImageFile", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(page, image);
                App.Field<CheckBox>(page, "_customAppearance").Checked = true;
                App.Field<LayoutGallery>(page, "_layoutGallery").SelectedLayout = new SellanexCustomLayout();
                App.Field<NumericUpDown>(page, "_xPosition").Value = 1;
                App.Field<NumericUpDown>(page, "_yPosition").Value = 2;
            }));

            // The unit box starts at inches: the top left corner is 1 inch from the left and 2 from
            // the top of the A4 page.
            var place = new PdfReader(Path.Combine(App.Output, "placed.pdf")).AcroFields.GetFieldPositions("Signature1");
            Assert.Equal(72f, place[1]);
            Assert.Equal(842f - 144f, place[4]);
        }

        [Fact]
        public void AWrongCertificatePasswordGivesAnErrorRow()
        {
            var folder = App.NewFolder();
            var pfx = Security.NewPfx(folder, "Wrong Password", "right-pass");
            var source = Security.NewPdf(folder, "unsigned.pdf");

            Assert.Equal(new[] { "Error" }, Sign(pfx, "wrong-pass", new[] { source }));
        }

        /// <summary>
        /// A certificate with its key in the user's store (Mono's, filled with Mono's certmgr) is
        /// listed by the certificate control, picked from its menu, and signs.
        /// </summary>
        [Fact]
        public void MetadataIsWrittenAndReadBack()
        {
            var source = Security.NewPdf(App.NewFolder(), "metadata.pdf");
            var statuses = App.RunPage("MetadataPage", new[] { source }, () =>
            {
                var page = App.Form.CurrentPage;
                Security.SetText(page, "_author", " Ada Author ");
                Security.SetText(page, "_title", "A Title");
                Security.SetText(page, "_subject", "The Subject");
                Security.SetText(page, "_keywords", "one, two");
                Security.SetText(page, "_creator", "The Creator");
                Security.SetText(page, "_producer", "The Producer");
            });

            Assert.Equal(new[] { "Done" }, statuses);
            var info = Security.Tool("pdfinfo", "\"" + Path.Combine(App.Output, "metadata.pdf") + "\"");
            Assert.Matches(@"Author:\s+Ada Author\n", info);
            Assert.Matches(@"Title:\s+A Title\n", info);
            Assert.Matches(@"Subject:\s+The Subject\n", info);
            Assert.Matches(@"Keywords:\s+one, two\n", info);
            Assert.Matches(@"Creator:\s+The Creator\n", info);
            Assert.Matches(@"Producer:\s+The Producer", info);
        }
    }
}
