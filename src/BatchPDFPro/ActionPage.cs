/*
 * Builds one typed action item per grid row and hands the array, with the page's option object, to
 * an actor that does the work. Subclasses supply item construction and may override PageOption.
 * Actor must be assigned, which the subclasses shown do in InitializeActor, or Act does nothing.
 */
using Elegant.Ui;

namespace BatchPDFPro
{
    abstract class ActionPage<TItemType, TOptionType> : SellanexRibbonPage where TItemType : ActionItem
        where TOptionType : BaseOption, new()
    {
        // An actor for essential operation.
        protected Actor<TItemType, TOptionType> Actor;
        private TOptionType _pageOption = new TOptionType();

        protected abstract TItemType GetIthActionItem(SellanexGrid grid, int i);

        public override bool IsParallel
        {
            get
            {
                TOptionType option = PageOption;
                // Parallel runs are allowed only when the option permits them and the main
                // window's overwrite setting is off.
                return option.CanBeParallel && !Global.MainWindow.OverwriteExistingFile;
            }
        }

        protected override void Act()
        {
            SellanexGrid grid = Global.Grid;
            int size = grid.RowsCount;
            TItemType[] itemArray = new TItemType[size - 1];

            // Row 0 is never read; with RowsCount 4, rows 1 to 3 fill array slots 0 to 2.
            for (int i = 1; i < size; i++)
            {
                itemArray[i - 1] = GetIthActionItem(grid, i);
            }

            if (Actor != null) Actor.Execute(itemArray, PageOption);
        }

        protected virtual TOptionType PageOption
        {
            get { return _pageOption; }
        }
    }
}
