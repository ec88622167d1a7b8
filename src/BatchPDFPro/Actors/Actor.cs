using System;
using System.Linq;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using BatchPDFPro.ErrorHandling;

namespace BatchPDFPro.Actors
{
    public class ActionReport
    {
        public int DoneItemsCount;
        public int UndoneItemsCount;
        public int ErrorItemsCount;
    }

    /// <summary>
    /// Base for batch operations. Prepare runs once, Work once per item, then Finish, all on a
    /// BackgroundWorker, with each item's start and result reported to the UI.
    /// </summary>
    public abstract class Actor<TItemType, TOptionType> : VirtualActor
        where TItemType : ActionItem
        where TOptionType : BaseOption
    {
        #region Fields

        protected TOptionType Option;
        protected TItemType WorkItem;

        const int MinItemCountForParallelProcessing = 5;

        #endregion

        void DoWork(object sender, DoWorkEventArgs e)
        {
            // Lowest priority keeps the UI responsive while files are processed.
            Thread.CurrentThread.Priority = ThreadPriority.Lowest;

            var workItems = (TItemType[])e.Argument;
            var itemsCount = workItems.Length;

            //Prepare
            try
            {
                Prepare();
            }
            catch (Exception exception)
            {
                var exc = exception as SellanexException ?? new SellanexException(exception);
                Global.MainWindow.ShowError(exc);
                // When Prepare fails, no item is processed and all of them are reported as not
                // prepared.
                NotPrepared(itemsCount);
                Logger.ErrorException("Error when preparing to process", exception);
                return;
            }

            //DoWork
            //We will DoWork sequentially when we overwrite the existing files, or
            //we cannot work in parallel, or the source items is too small to utilize parallel tasks
            var report = Option.CanBeParallel && !Global.MainWindow.OverwriteExistingFile && workItems.Length >= MinItemCountForParallelProcessing
                ? DoWorkInParallel(workItems)
                : DoWorkSequentially(workItems);

            //Finish
            try
            {
                Finish();
            }
            catch (Exception exception)
            {
                Logger.ErrorException("Unable to finish processing", exception);
                Global.MainWindow.ShowError(new SellanexException(exception.Message));
            }
            finally
            {
                // FinishAllItems runs even if Finish throws, so the final report always reaches
                // the UI.
                FinishAllItems(report);
            }
        }

        /// <summary>
        /// This one instance is reused for every item through WorkItem. A cancellation stops before
        /// the next item, and the remaining items stay counted as undone.
        /// </summary>
        ActionReport DoWorkSequentially(TItemType[] items)
        {
            var report = new ActionReport
                {
                    UndoneItemsCount = items.Length,
                    DoneItemsCount = 0,
                    ErrorItemsCount = 0
                };

            // Items are numbered from 1 for StartItem and FinishItem.
            var index = 1;
            foreach (var itemInList in items)
            {
                if(MainForm.ActionCancelled)
                    break;

                StartItem(index);

                Exception exception = null;
                ItemStatus status;
                try
                {
                    WorkItem = itemInList;
                    Work();
                    report.DoneItemsCount++;
                    status = ItemStatus.Done;
                }
                catch (Exception exc)
                {
                    report.ErrorItemsCount++;
                    status = ItemStatus.Error;
                    exception = exc;
                }

                report.UndoneItemsCount--;

                SellanexException error = null;
                if (exception != null)
                {
                    var exc = exception as SellanexException;
                    error = exc ?? new SellanexException(exception);
                }
                FinishItem(index, status, error, itemInList.Source);
                index++;
            }
            return report;
        }

        /// <summary>
        /// Each task runs Work on a new instance from Activator.CreateInstance. Subclasses
        /// therefore need a parameterless constructor, and only Option and static fields carry over
        /// from Prepare.
        /// </summary>
        ActionReport DoWorkInParallel(TItemType[] items)
        {
            var tasks = items.Select((workItem, index) =>
                new Task<ItemStatus>(() =>
                    {
                        // Select's index is 0-based; adding 1 matches the sequential numbering.
                        workItem.Index = index + 1;
                        // Tasks reached after cancellation return Cancelled without calling
                        // StartItem and are counted as undone.
                        if(MainForm.ActionCancelled)
                            return ItemStatus.Cancelled;
                        StartItem(workItem.Index);
                        var owner =
                            (Actor<TItemType, TOptionType>)
                            Activator.CreateInstance(GetType());
                        owner.WorkItem = workItem;
                        owner.Option = Option;

                        Exception exception = null;
                        ItemStatus status;
                        try
                        {
                            owner.Work();
                            status = ItemStatus.Done;
                        }
                        catch (Exception exc)
                        {
                            status = ItemStatus.Error;
                            exception = exc;
                        }

                        SellanexException error = null;
                        if (exception != null)
                        {
                            var exc = exception as SellanexException;
                            error = exc ?? new SellanexException(exception);
                        }
                        FinishItem(workItem.Index, status, error, workItem.Source);
                        return status;
                    })).ToArray();

            //We should kick-start tasks in order of initiation
            foreach (var task in tasks)
            {
                task.Start();
            }

            // Work's exceptions are caught inside each task and turned into a status, so WaitAll
            // and Result do not throw for failed items.
            Task.WaitAll(tasks);
            var statusAfters = tasks.Select(x => x.Result).ToArray();
            return new ActionReport
                {
                    UndoneItemsCount = statusAfters.Count(x => x == ItemStatus.Cancelled),
                    DoneItemsCount = statusAfters.Count(x => x == ItemStatus.Done),
                    ErrorItemsCount = statusAfters.Count(x => x == ItemStatus.Error),
                };
        }

        public void Execute(TItemType[] items, TOptionType option)
        {
            Option = option;
            var caller = Worker;
            caller.DoWork += DoWork;
            // DoWork casts the argument back to TItemType[], so the array type must match.
            caller.RunWorkerAsync(items);
        }
    }
}
