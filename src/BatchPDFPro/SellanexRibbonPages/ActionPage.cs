/*
 * Base ribbon page for actions that run an Actor over the grid's rows with a single page-wide
 * option object. Alongside it are an attachment page and a base for certificate pages that
 * refreshes the certificate controls when tabs change. Subclasses supply one action item per grid
 * row and create Actor.
 */
using System.Windows.Forms;
using BatchPDFPro.Actors;
using BatchPDFPro.Utilities;
using ZetaLongPaths;
using TeltaDex;

namespace BatchPDFPro.SellanexRibbonPages
{
    internal abstract partial class ActionPage<TItemType, TOptionType> : SellanexRibbonPage
        where TItemType : ActionItem
        where TOptionType : BaseOption, new()
    {
        private TOptionType _pageOption = new TOptionType();
        protected Actor<TItemType, TOptionType> Actor;

        public string OperateItem => Global.Grid.OperateItem;

        public string OperateFileName => ZlpPathHelper.GetFileNameFromFilePath(OperateItem);

        /// <summary>
        /// Runs in parallel only when the option allows it and overwriting existing files is off.
        /// </summary>
        public override bool IsParallel => PageOption.CanBeParallel && !Global.MainWindow.OverwriteExistingFile;

        protected override void Act()
        {
            var grid = Global.Grid;
            int n = grid.RowsCount;
            // Row 0 is skipped, so row i lands at index i - 1; nothing runs when Actor is null.
            var actionItems = new TItemType[n - 1];
            for (int i = 1; i < n; i++)
                actionItems[i - 1] = GetIthActionItem(grid, i);
            Actor?.Execute(actionItems, PageOption);
        }

        protected virtual TOptionType PageOption => _pageOption;

        protected abstract TItemType GetIthActionItem(SellanexGrid.SellanexGrid grid, int i);
    }

    internal class AttachPage : DestinationPage<BaseOption>
    {
        protected override string HelpTip => "Attach files to PDF documents as embedded files";

        protected override void InitializeActor()
        {
            Actor = new PdfAttachmentAdder();
        }
    }

    internal abstract class CertificatePage<TOptionType> : DestinationPage<TOptionType>
        where TOptionType : BaseOption, new()
    {
        public override void OnTabPageChanged()
        {
            base.OnTabPageChanged();
            LoadCertificateSubgroup();
            // The subgroup reloads on every tab change, but menu items refresh only for the page
            // now shown.
            if (Global.CurrentPage == this)
            {
                Global.Certificate.RefreshMenuItems();
            }
        }

        protected abstract void LoadCertificateSubgroup();

        protected bool IsSignatureValid => Global.Certificate.Enabled && Global.Certificate.IsValid;
    }
}
