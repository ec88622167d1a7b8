/*
 * Page base that adds the Destination column and builds the action item for grid row i. The item
 * pairs the raw source path with a destination, which is the row's destination value joined,
 * through a long-path-aware combine, onto the output folder derived from that source.
 */
using ZetaLongPaths;

namespace TeltaDex
{
	internal class DestinationPage<TOptionType> : ActionPage<DestinationItem, TOptionType> where TOptionType : BaseOption, new()
	{
		public DestinationPage()
		{
			VisibleColumns.Add(Global.Grid.Destination);
		}

		protected override DestinationItem GetIthActionItem( SellanexGrid grid, int i )
		{
			string source = (string) grid.Source.GetValueAt(i);
			string sourceFolder = Helper.GetOutputFolder( source );
			string dest = (string) grid.Destination.GetValueAt(i);

			DestinationItem item = new DestinationItem
			                       {
			                       	Source = source,
			                       	Destination = ZlpPathHelper.Combine(sourceFolder, dest),
			                       };

			return item;
		}
	}
}
