/*
 * Ribbon page whose action merges PDFs through a PdfMerger actor, using the simple page with only
 * base options.
 */
using BatchPDFPro.Properties;
using ZetaLongPaths;

// ReSharper disable InconsistentNaming

namespace BatchPDFPro
{
    internal class MergePage : SimplePage<BaseOption>
    {
        public override string ActionName => Resources.MergePage_ActionName;

        /// <summary>
        /// Merging runs without parallelism.
        /// </summary>
        protected override BaseOption PageOption => new BaseOption
        {
            CanBeParallel = false
        };

        protected override void InitializeActor()
        {
            Actor = new PdfMerger();
        }
    }
}
