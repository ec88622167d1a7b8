/*
 * Base for destination pages that depend on a certificate. On each tab change it reloads the
 * subclass's certificate group, and when this page is the current one it also refreshes the
 * certificate menu. IsSignatureValid is true only when the global certificate is both enabled and
 * valid.
 */
using Destination = System.String;
using Source = System.String;
using Status = System.String;
using System;
using BatchPDFPro.Properties;
using Elegant.Ui;
using Syncfusion.Pdf.Security;
using ZetaLongPaths;

namespace BatchPDFPro
{
    abstract class CertificatePage<TOptionType> : DestinationPage<TOptionType>
        where TOptionType : BaseOption, new()
    {
        #region Overrides of SellanexRibbonPage

        public override void OnTabPageChanged()
        {
            base.OnTabPageChanged();

            LoadCertificateSubgroup();

            if (ReferenceEquals(this, Global.CurrentPage))
            {
                Global.Certificate.RefreshMenuItems();
            }
        }

        protected abstract void LoadCertificateSubgroup();

        #endregion

        protected bool IsSignatureValid
        {
            get { return Global.Certificate.Enabled && Global.Certificate.IsValid; }
        }
    }
}
