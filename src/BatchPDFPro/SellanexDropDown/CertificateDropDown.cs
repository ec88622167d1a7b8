/*
 * Lets the user pick a signing certificate from the system certificate store or from a PFX file,
 * and turns the choice into a BouncyCastle private key and certificate chain. Each
 * CertificateSplitButtonItem holds one identifier string, either a store subject or a file path,
 * and loads its key and chain lazily on first request. CertificateSplitButton reloads store
 * certificates on each menu refresh and adds PFX files picked through its main button. It tracks a
 * default certificate, which is cleared once it stops being valid and replaced by the first
 * remaining item on the next refresh. Selection changes are pushed to the current ribbon page
 * through UpdatePage.
 */
namespace BatchPDFPro.SellanexDropDown
{
    using System;
    using System.Security.Cryptography.X509Certificates;
    using System.Linq;
    using BatchPDFPro.Properties;
    using BatchPDFPro.SellanexRibbonPages;
    using Elegant.Ui;
    using Org.BouncyCastle.Crypto;
    using Org.BouncyCastle.X509;
    using Utilities;
    using ZetaLongPaths;
    using TeltaDex;
    using X509Certificate = Org.BouncyCastle.X509.X509Certificate;

    public partial class CertificateSplitButtonItem : SellanexSplitButtonItem
    {
        /// <summary>
        /// GetCertificates fills this together with _privateKey. Both stay null while the item is
        /// invalid, so each later read of Chain or PrivateKey tries the load again.
        /// </summary>
        private X509Certificate[] _certificates;
        private AsymmetricKeyParameter _privateKey;

        /// <summary>
        /// Returns everything after the first "CN=", so the subject "OU=Dept, CN=Signer, C=US"
        /// displays as "Signer, C=US". A PFX path without "CN=" is shown whole. The base class uses
        /// this text for menu labels, duplicate checks and selection matching.
        /// </summary>
        public override string Text
        {
            get {
                var index = text.IndexOf("CN=");
                if (-1 == index)
                {
                    return text;
                }
                
                return text.Substring(index + "CN=".Length);
            }
        }

        public string CertificateName
        {
            get { return text; }
        }


        /// <summary>
        /// OnlyApplicableForPfxFile
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// A store entry is valid while the store still contains a certificate matching the raw
        /// subject. A PFX entry is valid while its file exists. This replaces the base check, which
        /// treats the identifier as a file or directory path.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                if (!IsPfxFile)
                {
                    return SystemCertificateStore.Contains(text);
                }
                return IoUtils.FileExists(text);
            }
        }

        public AsymmetricKeyParameter PrivateKey
        {
            get
            {
                if (null == _privateKey)
                {
                    GetCertificates();
                }
                return _privateKey;
            }
        }


        public X509Certificate[] Chain
        {
            get
            {
                if (null == _certificates)
                {
                    GetCertificates();
                }

                return _certificates;
            }

        }

        bool IsPfxFile
        {
            get { return FileFormat.PfxFiles.IsOneOf(text); }
        }

        /// <summary>
        /// The base receives an empty string and the raw identifier goes straight into the field,
        /// so the overridden Text derives the label from it.
        /// </summary>
        public CertificateSplitButtonItem(CertificateSplitButton certDropDown, string cert, EventHandler clickHandler)
            : base(certDropDown, string.Empty, clickHandler)
        {
            text = cert;

        }

        /// <summary>
        /// Both sources end up as PFX bytes: a file is read as is, and a store certificate is
        /// exported to PFX under Password. Either is then parsed the same way, so Password must be
        /// set before the first read of Chain or PrivateKey.
        /// </summary>
        private void GetCertificates()
        {
            if (!IsValid)
            {
                return;
            }
            byte[] cert;
            if (IsPfxFile)
            {
                cert = ZlpIOHelper.ReadAllBytes(text);
            }
            else
            {
                cert = SystemCertificateStore.GetCertificate(text).Export(X509ContentType.Pfx, Password);
            }
            _certificates = LoadPfxCertificate(cert, Password);
        }
        private  X509Certificate[] LoadPfxCertificate(byte[] data, string password)
        {
            var pfxCert = new PfxCertificate(data, password);
            _privateKey = pfxCert.Akp;
            return pfxCert.Chain;
        }
    }

    public class CertificateSplitButton : SellanexSplitButton
    {
        private static SellanexRibbonPage HostPage
        {

            get
            {
                return Global.CurrentPage;
            }
        }

        private PopupMenu _certificates;

        const string ImportCertificateInInternetExplorerOnlineHelpUrl =
            "https://ca.cern.ch/ca/Help/?kbid=031015";

        CertificateSplitButtonItem _defaultCertificate;

        /// <summary>
        /// Reading re-validates. If the default has become invalid, it is cleared and SelectedItem
        /// is reset to empty, which rebuilds the menu and drops invalid items; then the host page
        /// is refreshed. The setter ignores invalid items. A different item is added, skipped if
        /// its label already shows, and selected before it is stored.
        /// </summary>
        public CertificateSplitButtonItem DefaultCertificate
        {
            get
            {
                if (_defaultCertificate !=  null)
                {
                    if (!_defaultCertificate.IsValid)
                    {
                        _defaultCertificate = null;
                        SelectedItem = string.Empty;
                        if (null != HostPage) { HostPage.UpdatePage(); }
                    }
                }
                return _defaultCertificate;

            }
            set
            {
                if (!value.IsValid)
                {
                    return;
                }


                if (value != _defaultCertificate)
                {
                    AddItem(value);
                    SelectedItem = value.Text;
                }
                _defaultCertificate = value;
            }
        }

        public bool IsValid
        {
            get { return _defaultCertificate != null && _defaultCertificate.IsValid; }
        }

        public CertificateSplitButton()
        {
            InitializeComponents();
            Name = "CertificateDropDown";
            // The main part of the split button opens the PFX file picker, while the arrow part
            // opens the menu.
            ButtonClick += delegate
                              {
                                  BrowserPfxFile();
                              };
        }

        private void SelectCertificate(CertificateSplitButtonItem certItem)
        {
            // Reading DefaultCertificate in this comparison runs its own validity check, which
            // already clears a default that has gone invalid. In both branches the host page is
            // updated afterwards.
            if (!certItem.IsValid)
            {
                if (certItem == DefaultCertificate)
                {
                    RefreshMenuItems();
                }
                Global.MainWindow.ShowError(Resources.ItemNotFound.Replace("{item}", certItem.Text));
            }
            else
            {
                DefaultCertificate = certItem;
            }
            HostPage.UpdatePage();
        }

        void CertificateItemClick(object sender, EventArgs e)
        {
            // The sender is a menu ToggleButton built by CreatePopupMenuItem, and its Tag holds
            // the item. The item's ClickThrough has already set SelectedItem before this handler
            // runs.
            var item = (CertificateSplitButtonItem)((ToggleButton)sender).Tag;
            SelectCertificate(item);
        }

        private void InitializeComponents()
        {

            _certificates = new PopupMenu();
            ((System.ComponentModel.ISupportInitialize)(this._certificates)).BeginInit();

            Id = "a184c9d1-dd8d-484b-88cb-df57f22c1a09";
            Location = new System.Drawing.Point(218, 50);
            Popup = _certificates;
            Size = new System.Drawing.Size(211, 24);
            TabIndex = 5;
            Text =  Resources.CertificateDropDown_SelectCertificate;

            _certificates.PlacementMode = Elegant.Ui.PopupPlacementMode.Bottom;
            _certificates.Size = new System.Drawing.Size(100, 100);

            ((System.ComponentModel.ISupportInitialize)(this._certificates)).EndInit();

        }

        void LoadSystemCertificates()
        {
            
            // Only store certificates with a private key are offered, and subjects containing a
            // fixed substring (compared in lower case) are left out. This runs on every refresh,
            // and subjects already shown are skipped by the label check in CreatePopupMenuItem.
            var certs = SystemCertificateStore.SystemCertificates.Cast<X509Certificate2>()
                .Where(cert => cert.HasPrivateKey && !cert.Subject.ToLower().Contains("fiddler")).ToArray();
            
            foreach (var cert in certs)
            {
                var item = new CertificateSplitButtonItem(this, cert.Subject, CertificateItemClick);
                AddItem(item);
            }
        }

        public override void RefreshMenuItems()
        {
            LoadSystemCertificates();
            // With no certificates at all, the default is cleared and a message is shown whose
            // action opens a help URL. The base rebuild is skipped in this case.
            if (0 == DropDownMenuItems.Count || 0 == AttachItems.Count)
            {
                _defaultCertificate = null;
                
                Global.MainWindow.ShowInformation(Resources.NoDigitalCertificates,() => Helper.OpenUrl(ImportCertificateInInternetExplorerOnlineHelpUrl));
                
                return;
            }

            // _defaultCertificate is assigned before SelectedItem because the SelectedItem setter
            // calls RefreshMenuItems again. With the field already set, that nested call skips
            // this branch instead of recursing.
            if (null == _defaultCertificate)
            {
                var item = (CertificateSplitButtonItem)AttachItems[0];
                _defaultCertificate = item;
                SelectedItem = item.Text;
                HostPage.UpdatePage();
            }
            base.RefreshMenuItems();
        }
        private void BrowserPfxFile()
        {
            // Only the first picked file is used. A file whose label already matches an item,
            // ignoring case, is ignored. Otherwise it is added and made default, though the setter
            // rejects it if it is not valid.
            FilesSelectorWrapper.GetFiles(FileFormat.PfxFiles.SimpleFilterString,false,
                items =>
                {
                    string pfxFilePath = items[0];
                    if (_attachItems.Any(item => item.Text.Equals(pfxFilePath, StringComparison.InvariantCultureIgnoreCase)))
                    {
                        return;
                    }

                    var certItem = new CertificateSplitButtonItem(this, pfxFilePath, CertificateItemClick);
                    AddItem(certItem);
                    DefaultCertificate = certItem;
                    return;
                });
        }

       
    }

  
   
}
