/*
 * Base page for actions that write one output file per grid row. It adds the Destination column
 * and builds each row's source and output paths.
 */
using BatchPDFPro.Actors;
using BatchPDFPro.Utilities;
using BatchPDFPro.SellanexGrid;
using ZetaLongPaths;
using TeltaDex;

namespace BatchPDFPro.SellanexRibbonPages
{
    class DestinationPage<TOptionType> : ActionPage<DestinationItem, TOptionType> 
        where TOptionType : BaseOption, new()
    {
        public DestinationPage()
        {
            VisibleColumns.Add(Global.Grid.Destination);
        }

        #region Functions

        /// <summary>
        /// The output path is the folder Helper.GetOutputFolder derives from the row's source path,
        /// joined with the file name typed in the Destination cell.
        /// </summary>
        protected override DestinationItem
            GetIthActionItem(SellanexGrid.SellanexGrid grid, int i)
        {
            var sourcePath = (string)grid.Source.GetValueAt(i);
            var sourceFolder = Helper.GetOutputFolder( sourcePath);
            var destinationFileName = (string)grid.Destination.GetValueAt(i);

            return new DestinationItem()
            {
                Source = sourcePath,
                Destination = ZlpPathHelper.Combine(sourceFolder, destinationFileName)
            };
        }

        #endregion
    }
}
