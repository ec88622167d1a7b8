/*
 * Drop-down button for picking a certificate: either one from the system store that has a private
 * key, or a PFX file chosen with the button's own click. RefreshMenuItems fills the menu and falls
 * back to the first attached item as the default. Clicks on menu entries go through
 * CertificateItemClick to SelectCertificate, which either makes the item the default or reports it
 * as not found. The DefaultCertificate getter drops a default that has become invalid, clears the
 * shown selection and updates the host page, so callers get null rather than a stale item.
 */
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using Elegant.Ui;

namespace TeltaDex {
  public class CertificateSplitButton : SellanexSplitButton {

    /// <summary>
    /// Opened from the information message that RefreshMenuItems shows when no certificates are
    /// available.
    /// </summary>
    private const string ImportCertificateInInternetExplorerOnlineHelpUrl = "https://ca.cern.ch/ca/Help/?kbid=031015";

    private PopupMenu _certificates;
    /// <summary>
    /// Current choice, kept in step with SelectedItem by the property setter and by
    /// RefreshMenuItems.
    /// </summary>
    private CertificateSplitButtonItem _defaultCertificate;

    private static SellanexRibbonPage HostPage {
      get {
        return Global.CurrentPage;
      }
    }

    public CertificateSplitButtonItem DefaultCertificate {
      get {
        if (_defaultCertificate != null && !_defaultCertificate.IsValid) {
          _defaultCertificate = null;
          SelectedItem = string.Empty;
          if (HostPage != null) {
            HostPage.UpdatePage();
          }
        }
        return _defaultCertificate;
      }
      // Invalid items are ignored. The item is added and shown only when it differs from the
      // current default, so setting the same item again does not re-add it through this path.
      set {
        if (!value.IsValid) {
          return;
        }
        if (value != _defaultCertificate) {
          AddItem(value);
          SelectedItem = value.Text;
        }
        _defaultCertificate = value;
      }
    }

    public bool IsValid {
      get {
        return _defaultCertificate != null && _defaultCertificate.IsValid;
      }
    }

    public CertificateSplitButton() {
      InitializeComponents();
      Name = "CertificateDropDown";
      // Clicking the button part opens the PFX file picker instead of the menu.
      ButtonClick += (b, e) => BrowserPfxFile();
    }

    private void SelectCertificate(CertificateSplitButtonItem certItem) {
      if(!certItem.IsValid) {
        // Reading DefaultCertificate here also runs the getter's invalidation of a stale default.
        if(certItem == DefaultCertificate) {
          RefreshMenuItems();
        }
        // The {item} placeholder in the resource text is replaced with the item's text.
        Global.MainWindow.ShowError(Properties.Resources.ItemNotFound.Replace("{item}", certItem.Text));
      }else {
        DefaultCertificate = certItem;
      }
      // Runs in both branches so the page follows the selection or its loss.
      HostPage.UpdatePage();
    }

    private void CertificateItemClick(object sender, System.EventArgs e) {
      // Each menu entry is a ToggleButton whose Tag holds its item. The casts throw if another
      // kind of sender is wired to this handler.
      var cmd = (ToggleButton)sender;
      var certItem = (CertificateSplitButtonItem)cmd.Tag;
      SelectCertificate(certItem);
    }

    private void InitializeComponents() {
      _certificates = new PopupMenu();
      ((System.ComponentModel.ISupportInitialize)(_certificates)).BeginInit();
      Id = "a184c9d1-dd8d-484b-88cb-df57f22c1a09";
      Location = new System.Drawing.Point(218, 50);
      Popup = _certificates;
      Size = new System.Drawing.Size(211, 24);
      TabIndex = 5;
      Text = Properties.Resources.CertificateDropDown_SelectCertificate;
      _certificates.PlacementMode = Elegant.Ui.PopupPlacementMode.AboveSouth;
      _certificates.Size = new System.Drawing.Size(100, 100);
      ((System.ComponentModel.ISupportInitialize)(_certificates)).EndInit();
    }

    private void LoadSystemCertificates() {
      // Only certificates with a private key are offered. The subject is lowercased first, so the
      // excluded word is matched in any letter case.
      var certs = from X509Certificate2 cert in SystemCertificateStore.SystemCertificates
                  where cert.HasPrivateKey
                  && !cert.Subject.ToLower().Contains("fiddler")
                  select cert;
      foreach (var cert in certs) {
        // Store items show the certificate subject, while PFX items show the file path.
        var certItem = new CertificateSplitButtonItem(this, cert.Subject, CertificateItemClick);
        AddItem(certItem);
      }
    }

    public override void RefreshMenuItems() {
      LoadSystemCertificates();
      // If either list is empty, the default is cleared, the user is offered the help page, and
      // the base refresh is skipped.
      if (this.DropDownMenuItems.Count == 0 || AttachItems.Count == 0) {
        _defaultCertificate = null;
        Global.MainWindow.ShowInformation(Properties.Resources.NoDigitalCertificates,
          () => Helper.OpenUrl(ImportCertificateInInternetExplorerOnlineHelpUrl));
        return;
      }
      // With no default yet, the first attached item becomes the default. It is assigned to the
      // field directly, bypassing the setter and its AddItem call.
      if (_defaultCertificate == null) {
        var ci = (CertificateSplitButtonItem)AttachItems[0];
        _defaultCertificate = ci;
        SelectedItem = ci.Text;
        HostPage.UpdatePage();
      }
      base.RefreshMenuItems();
    }

    private void BrowserPfxFile() {
      FilesSelectorWrapper.GetFiles(FileFormat.PfxFiles.SimpleFilterString, false,
                                    items => {
                                      // Only the first chosen path is used.
                                      var pfxFilePath = items[0];
                                      // Paths are compared case-insensitively, so "C:\Certs\a.pfx"
                                      // and "c:\certs\A.PFX" count as one file and the second is
                                      // not added.
                                      var isSamePfxFileExists = _attachItems.Any(item => item.Text.Equals(pfxFilePath, System.StringComparison.OrdinalIgnoreCase));
                                      if (isSamePfxFileExists) {
                                        return;
                                      }
                                      var cert = new CertificateSplitButtonItem(this, pfxFilePath, CertificateItemClick);
                                      AddItem(cert);
                                      // The setter returns early for an invalid file, which leaves
                                      // it in the list but unselected.
                                      DefaultCertificate = cert;
                                    });
    }
  }
}
