/*
 * Page whose action items carry only a source path, taken by casting the grid's Source value at
 * row i to a string.
 */
namespace BatchPDFPro
{
    internal class SimplePage<TOptionType> : ActionPage<ActionItem, TOptionType> where TOptionType : BaseOption, new()
    {
        protected override ActionItem GetIthActionItem(SellanexGrid grid, int i)
        {
            ActionItem item = new ActionItem
            {
                Source = (string)grid.Source.GetValueAt(i),
            };

            return item;
        }
    }
}
