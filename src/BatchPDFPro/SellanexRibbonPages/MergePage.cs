/*
 * Merge ribbon page with no controls of its own: it supplies the localized action name, a
 * PdfMerger actor and an option that forbids parallel processing, and leaves the rest to
 * SimplePage.
 */
using BatchPDFPro.Actors;
using BatchPDFPro.Properties;
using BatchPDFPro.SellanexGrid;
using BatchPDFPro.Utilities;
using TeltaDex;

namespace BatchPDFPro.SellanexRibbonPages
{
    internal class MergePage : SimplePage<BaseOption>
    {
        #region Public Properties
        public override string ActionName
        {
            get { return Resources.MergePage_ActionName; }
        }
        protected override BaseOption PageOption
        {
            get { return new BaseOption
                {
                    CanBeParallel = false
                }; }
        }
        #endregion

        #region Protected Methods
        protected override void InitializeActor()
        {
            Actor = new PdfMerger();
        }
        #endregion
    }
}
