/*
 * Adds the destination column to the page's visible columns and builds each action item from a
 * row's source path and destination cell.
 */
using Destination = System.String;
using Source = System.String;
using Status = System.String;
using System;
using Elegant.Ui;

namespace BatchPDFPro
{
    class DestinationPage<TOptionType> : ActionPage<DestinationItem, TOptionType>
        where TOptionType : BaseOption, new()
    {
        public DestinationPage()
        {
            VisibleColumns.Add(Global.Grid.Destination);
        }

        protected override DestinationItem GetIthActionItem(SellanexGrid grid, int i)
        {
            Source source = (Source)grid.Source.GetValueAt(i);
            string outputFolder = Helper.GetOutputFolder(source);
            Destination destination = (Destination)grid.Destination.GetValueAt(i);

            // The destination cell holds only a name; it is joined onto the output folder that
            // Helper derives from that row's source path.
            DestinationItem item = new DestinationItem()
                {
                    Source = source,
                    Destination = ZetaLongPaths.ZlpPathHelper.Combine(outputFolder, destination)
                };

            return item;
        }
    }
}
