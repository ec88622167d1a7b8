#region Using Directives
#endregion Using Directives

namespace TeltaDex
{
	/// <summary>
	/// The Ribbon page which has options to customize actions.
	/// </summary>
	/// <typeparam name="TItemType"></typeparam> 
	/// <typeparam name="TOptionType"></typeparam>
	abstract partial class ActionPage<TItemType, TOptionType> : SellanexRibbonPage where TItemType : ActionItem
	{
		/// <summary>
		/// The actor object to do work.
		/// </summary>
		protected Actor<TItemType, TOptionType> Actor;

		#region Constructor and Helper Methods

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="initialize">Whether the components initialize.</param>
		protected ActionPage(bool initialize) : base(initialize)
		{
		}

		/// <summary>
		/// Empty constructor.
		/// </summary>
		protected ActionPage() : this(false)
		{
		}

		#endregion

		/// <summary>
		/// This method cannot be changed since it is used by all the subclasses.
		/// </summary>
		protected override void Act()
		{
			SellanexGrid grid = Global.Grid;
			int count = grid.RowsCount;
			// Grid row 0 is not taken as an item. For RowsCount 5, rows 1 to 4 fill itemSet[0] to
			// itemSet[3].
			var itemSet = new TItemType[count - 1];
			for (var i = 1; i < count; i++)
			{
				itemSet[i - 1] = GetIthActionItem(grid, i);
			}
			// With no actor, nothing runs and no actor events are raised.
			if (Actor != null)
				Actor.Execute(itemSet, PageOption); 
		}

		#region Page Option

		/// <summary>
		/// Option defined on current page.
		/// </summary>
		protected virtual TOptionType PageOption
		{
			// Pages without options pass default(TOptionType), which is null for reference types.
			get { return default(TOptionType); }
		}

		#endregion Page Option
	}
}
