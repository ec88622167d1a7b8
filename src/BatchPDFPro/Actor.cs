using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BatchPDFPro.Actors;
using BatchPDFPro.ErrorHandling;
using NLog;
using TeltaDex;

namespace BatchPDFPro
{
    public abstract class VirtualActor
    {
        protected Logger Logger = LogManager.GetCurrentClassLogger();
        public static event EventHandler<ProcessItemEventArgs> ItemStarted;
        public static event EventHandler<ProcessItemEventArgs> ItemFinished;
        public static event EventHandler<ProcessItemEventArgs> AllItemsFinished;

        protected BackgroundWorker Worker
        {
            get { return new BackgroundWorker(); }
        }

        protected void NotPrepared(int itemCount)
        {
            if (AllItemsFinished == null) return;
            var report = new ActionReport
                {ErrorItemsCount = 0, DoneItemsCount = 0, UndoneItemsCount = itemCount};
            AllItemsFinished(this, new ProcessItemEventArgs(report));
        }

        protected void StartItem(int curItemIndex)
        {
            if (ItemStarted != null)
            {
                ItemStarted(this, new ProcessItemEventArgs(curItemIndex));
            }
        }

        protected void FinishItem(int itemInde, ItemStatus itemStatus, SellanexException exception, string item)
        {
            if (exception != null)
            {
                string stackTrace = exception.StackTrace;
                Logger.Error("Unable to process item: " + item + "\r\nError: " + exception.Message +
                             "\r\nStackTrace: " + stackTrace);
                ErrorLogSender.SendLog(exception);
            }
            if (ItemFinished != null)
            {
                ItemFinished(this, new ProcessItemEventArgs(itemInde, itemStatus, exception, item));
            }
        }

        protected void FinishAllItems(ActionReport report)
        {
            if (AllItemsFinished != null)
            {
                AllItemsFinished(this, new ProcessItemEventArgs(report));
            }
        }

        protected virtual void Work()
        {
        }

        protected virtual void Prepare()
        { 
        }

        protected virtual void Finish()
        {
        }
    }

    public abstract class Actor<TItemType, TOptionType> : VirtualActor
        where TItemType : ActionItem
        where TOptionType : BaseOption
    {
        private const int MinItemCountForParallelProcessing = 3; 
        protected TOptionType Option;
        protected TItemType WorkItem;

        private void DoWork(object sender, DoWorkEventArgs e)
        {
            Thread.CurrentThread.Priority = ThreadPriority.Lowest;

            var items = (TItemType[]) e.Argument;
            var itemCount = items.Length;

            try
            {
                Prepare();
            }
            catch (Exception ex)
            {
                var exception = ex is SellanexException ? ex as SellanexException : new SellanexException(ex);
                Global.MainWindow.ShowError(exception);
                NotPrepared(itemCount);
                Logger.ErrorException("Error when preparing to process", ex);
                return;
            }

            bool canRunInParallel = Option.CanBeParallel;
            if (Global.MainWindow.OverwriteExistingFile) canRunInParallel = false;
            if (items.Length <= MinItemCountForParallelProcessing)
                canRunInParallel = false;

            ActionReport report = canRunInParallel ? DoWorkInParallel(items) : DoWorkSequentially(items);
            try
            {
                Finish();
            }
            catch (Exception ex)
            {
                Logger.ErrorException("Unable to finish processing", ex);
                Global.MainWindow.ShowError(new SellanexException(ex.Message));
            }
            finally
            {
                FinishAllItems(report);
            }
        }

        private ActionReport DoWorkSequentially(TItemType[] items)
        {
            var report = new ActionReport
                {UndoneItemsCount = items.Length, DoneItemsCount = 0, ErrorItemsCount = 0};
            int itemIndex = 1;
            foreach (var item in items)
            {
                if (MainForm.ActionCancelled) break;
                StartItem(itemIndex);
                Exception workException = null;
                ItemStatus itemStatus;
                try
                {
                    WorkItem = item;
                    Work();
                    report.DoneItemsCount++;
                    itemStatus = ItemStatus.Done;
                }
                catch (Exception ex)
                {
                    report.ErrorItemsCount++;
                    itemStatus = ItemStatus.Error;
                    workException = ex;
                }
                report.UndoneItemsCount--;
                SellanexException exception = null;
                if (workException != null)
                    exception = workException is SellanexException
                                    ? workException as SellanexException
                                    : new SellanexException(workException);
                FinishItem(itemIndex, itemStatus, exception, item.Source);

                ++itemIndex;
            }
            return report;
        }

        private ActionReport DoWorkInParallel(TItemType[] items)
        {
            Task<ItemStatus>[] tasks = items.Select((workItem, index) => new Task<ItemStatus>(() =>
                {
                    workItem.Index = index + 1;
                    if (MainForm.ActionCancelled) return ItemStatus.Cancelled;

                    StartItem(workItem.Index);

                    var actor = (Actor<TItemType, TOptionType>) Activator.CreateInstance(GetType(), null);
                    actor.WorkItem = workItem;
                    actor.Option = Option;

                    Exception workException = null;
                    ItemStatus itemStatus = ItemStatus.Idle;
                    try
                    {
                        actor.Work();
                       
                        itemStatus = ItemStatus.Done;
                    }
                    catch (Exception ex)
                    {
                        itemStatus = ItemStatus.Error;
                        workException = ex;
                    }

                    SellanexException exception = null;
                    if (workException != null)
                        exception = workException is SellanexException ? workException as SellanexException 
                                  : new SellanexException(workException);

                    FinishItem(workItem.Index, itemStatus, exception, workItem.Source);

                    return itemStatus;
                })).ToArray();
            foreach (Task<ItemStatus> task in tasks) 
                task.Start();
            Task.WaitAll(tasks); 

            var statuses = tasks.Select(x => x.Result).ToArray();

            var report = new ActionReport
                {
                    UndoneItemsCount = statuses.Count(x => x == ItemStatus.Cancelled),
                    DoneItemsCount = statuses.Count(x => x == ItemStatus.Done),
                    ErrorItemsCount = statuses.Count(x => x == ItemStatus.Error)
                };

            return report;
        }

        public void Execute(TItemType[] items, TOptionType option)
        {
            Option = option;
            BackgroundWorker worker = Worker;
            worker.DoWork += DoWork;
            worker.RunWorkerAsync(items);
        }
    }
}
