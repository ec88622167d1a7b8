/*
 * A page that runs PdfUnlocker with the base option type. It supplies only a help tip and an
 * action name from resources, and has no controls.
 */
using BatchPDFPro.Actors;
using BatchPDFPro.Properties;

namespace BatchPDFPro.SellanexRibbonPages
{
    internal class UnlockPage : DestinationPage<BaseOption>
    {
        protected override string HelpTip => Resources.UnlockFeatureTip;

        public override string ActionName => Resources.UnlockPage_ActionName;

        protected override void InitializeActor()
        {
            Actor = new PdfUnlocker();
        }
    }
}
