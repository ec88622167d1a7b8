using System;
using System.Diagnostics;
using System.IO;
using BatchPDFPro.SellanexDropDown;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using Xunit;
using ElegantCheckBox = Elegant.Ui.CheckBox;
using ElegantComboBox = Elegant.Ui.ComboBox;
using ElegantRadioButton = Elegant.Ui.RadioButton;
using ElegantTextBox = Elegant.Ui.TextBox;

namespace TeltaDex.Tests
{
    /// <summary>
    /// Files the security and sign tests start from: PDFs, a self-signed .pfx, and the poppler tools.
    /// </summary>
    static class Security
    {
        public static string NewPdf(string folder, string name, int permissions = -1, string owner = null)
        {
            var path = Path.Combine(folder, name);
            var document = new Document();
            var writer = PdfWriter.GetInstance(document, new FileStream(path, FileMode.Create));
            if (owner != null)
                writer.SetEncryption(null, DocWriter.GetIsoBytes(owner), permissions, PdfWriter.STANDARD_ENCRYPTION_128);
            document.Open();
            document.Add(new Paragraph("Security test page"));
            document.Close();
            return path;
        }

        /// <summary>
        /// A self-signed RSA certificate with its key, in a .pfx file with this password.
        /// </summary>
        public static string NewPfx(string folder, string commonName, string password)
        {
            var keys = new RsaKeyPairGenerator();
            keys.Init(new KeyGenerationParameters(new SecureRandom(), 2048));
            var pair = keys.GenerateKeyPair();
            var name = new X509Name("CN=" + commonName);
            var generator = new X509V3CertificateGenerator();
            generator.SetSerialNumber(BigInteger.ValueOf(DateTime.Now.Ticks));
            generator.SetIssuerDN(name);
            generator.SetSubjectDN(name);
            generator.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            generator.SetNotAfter(DateTime.UtcNow.AddYears(1));
            generator.SetPublicKey(pair.Public);
            var certificate = generator.Generate(new Asn1SignatureFactory("SHA256WithRSA", pair.Private));
            var store = new Pkcs12StoreBuilder().Build();
            store.SetKeyEntry("key", new AsymmetricKeyEntry(pair.Private), new[] { new X509CertificateEntry(certificate) });
            var path = Path.Combine(folder, commonName.Replace(" ", "") + ".pfx");
            using (var stream = File.Create(path))
                store.Save(stream, password.ToCharArray(), new SecureRandom());
            return path;
        }

        /// <summary>
        /// Makes the .pfx the chosen certificate, as picking it with the control's browse button does.
        /// </summary>
        public static void ChooseCertificate(string pfx)
        {
            Global.Certificate.DefaultCertificate = new CertificateSplitButtonItem(Global.Certificate, pfx, null);
        }

        /// <summary>
        /// Runs a poppler tool; returns its output and error text and exit code.
        /// </summary>
        public static string Tool(string name, string arguments, out int exitCode)
        {
            var info = new ProcessStartInfo(name, arguments)
            {
                UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true
            };
            using (var process = Process.Start(info))
            {
                var error = process.StandardError.ReadToEndAsync();
                var output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                exitCode = process.ExitCode;
                return output + error.Result;
            }
        }

        public static string Tool(string name, string arguments)
        {
            int exitCode;
            return Tool(name, arguments, out exitCode);
        }

        public static void SetText(object page, string field, string text)
        {
            App.Field<ElegantTextBox>(page, field).Text = text;
        }
    }

    public class SecurityTests
    {
        static void PasswordSecurity(object page, bool password)
        {
            App.Field<ElegantRadioButton>(page, password ? "PasswordSecurity" : "CertificateSecurity").Checked = true;
        }

        [Fact]
        public void EncryptWithOpenPasswordGivesThePermissionsChosen()
        {
            var source = Security.NewPdf(App.NewFolder(), "encrypt.pdf");
            var statuses = App.RunPage("EncryptPage", new[] { source }, () =>
            {
                var page = App.Form.CurrentPage;
                PasswordSecurity(page, true);
                Security.SetText(page, "OwnerPassword", "owner1");
                Security.SetText(page, "_confirmOwnerPassword", "owner1");
                Security.SetText(page, "_openPassword", "open1");
                App.Field<ElegantCheckBox>(page, "_copyContentPermission").Checked = true;
                App.Field<ElegantComboBox>(page, "_printingPermission").SelectedIndex = 2;
                App.Field<ElegantComboBox>(page, "_encryptionType").SelectedIndex = 3;
                // Commenting, filling in forms and signing.
                App.Field<ElegantComboBox>(page, "_editingPermission").SelectedIndex = 3;
            });

            Assert.Equal(new[] { "Done" }, statuses);
            var output = Path.Combine(App.Output, "encrypt.pdf");
            int exitCode;
            Security.Tool("pdfinfo", "\"" + output + "\"", out exitCode);
            Assert.NotEqual(0, exitCode);
            var info = Security.Tool("pdfinfo", "-upw open1 \"" + output + "\"");
            Assert.Matches(@"Encrypted:\s+yes \(print:yes copy:yes change:no addNotes:yes algorithm:AES-256\)", info);
        }

        [Fact]
        public void DecryptWithTheOwnerPasswordAndAWrongOneGivesAnErrorRow()
        {
            var folder = App.NewFolder();
            var right = Security.NewPdf(folder, "right.pdf", PdfWriter.ALLOW_PRINTING, "owner2");
            var wrong = Security.NewPdf(App.NewFolder(), "wrong.pdf", PdfWriter.ALLOW_PRINTING, "other");
            var statuses = App.RunPage("DecryptPage", new[] { right, wrong }, () =>
            {
                var page = App.Form.CurrentPage;
                PasswordSecurity(page, true);
                Security.SetText(page, "OwnerPassword", "owner2");
            });

            Assert.Equal(new[] { "Done", "Error" }, statuses);
            Assert.Matches(@"Encrypted:\s+no", Security.Tool("pdfinfo", "\"" + Path.Combine(App.Output, "right.pdf") + "\""));
        }

        [Fact]
        public void UnlockRemovesTheRestrictions()
        {
            var source = Security.NewPdf(App.NewFolder(), "unlock.pdf", 0, "owner3");
            Assert.Matches(@"Encrypted:\s+yes \(print:no", Security.Tool("pdfinfo", "\"" + source + "\""));

            Assert.Equal(new[] { "Done" }, App.RunPage("UnlockPage", new[] { source }));
            Assert.Matches(@"Encrypted:\s+no", Security.Tool("pdfinfo", "\"" + Path.Combine(App.Output, "unlock.pdf") + "\""));
        }

        [Fact]
        public void EncryptAndDecryptWithAPfxCertificate()
        {
            var folder = App.NewFolder();
            var pfx = Security.NewPfx(folder, "Security Tester", "pfx-pass");
            var source = Security.NewPdf(folder, "certified.pdf");
            var statuses = App.RunPage("EncryptPage", new[] { source }, () =>
            {
                var page = App.Form.CurrentPage;
                PasswordSecurity(page, false);
                Security.ChooseCertificate(pfx);
                Security.SetText(page, "_openPassword", "pfx-pass");
            });
            Assert.Equal(new[] { "Done" }, statuses);
            var encrypted = Path.Combine(folder, "encrypted.pdf");
            File.Move(Path.Combine(App.Output, "certified.pdf"), encrypted);
            // Poppler has no public-key security handler: it names the one the file needs.
            Assert.Contains("Couldn't find the 'Adobe.PubSec' security handler", Security.Tool("pdfinfo", "\"" + encrypted + "\""));

            statuses = App.RunPage("DecryptPage", new[] { encrypted }, () =>
            {
                var page = App.Form.CurrentPage;
                PasswordSecurity(page, false);
                Security.ChooseCertificate(pfx);
                Security.SetText(page, "OwnerPassword", "pfx-pass");
            });
            Assert.Equal(new[] { "Done" }, statuses);
            var decrypted = Path.Combine(App.Output, "encrypted.pdf");
            Assert.Matches(@"Encrypted:\s+no", Security.Tool("pdfinfo", "\"" + decrypted + "\""));
            Assert.Contains("Security test page", Security.Tool("pdftotext", "\"" + decrypted + "\" -"));
        }
    }
}
