/*
 * Builds each grid row's action item from only its source, read as a string from that row of the
 * grid's source, for any option type.
 */
using BatchPDFPro.Actors;
using BatchPDFPro.SellanexGrid;

namespace BatchPDFPro.SellanexRibbonPages
{
    class SimplePage<TOptionType> : ActionPage<ActionItem, TOptionType> where TOptionType:BaseOption, new()
    {
        protected override ActionItem GetIthActionItem(SellanexGrid.SellanexGrid grid, int i)
        {
            return new ActionItem
                {
                    Source = (string) grid.Source.GetValueAt(i),
                };
        }
    }
}
