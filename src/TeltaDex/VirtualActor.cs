/*
 * Carries per-item and whole-run progress from actors to the UI through three static events.
 * Because the events are static, every handler added, for example through
 * SellanexRibbonPage.InstallHandlersForActor, hears every actor instance. The protected helpers
 * raise an event only when it has subscribers. Each actor owns its own BackgroundWorker.
 */
using System;

namespace TeltaDex
{
    /// <summary>
    /// Which fields are filled depends on the constructor: index only for a start, index with
    /// status and exception for a finish, or a report only for the end of a run.
    /// </summary>
    public class ProcessItemEventArgs : EventArgs
    {
        public readonly int Index;
        public readonly ItemStatus Status;
        public ActionReport Report;
        public readonly SellanexException Exception;

        public ProcessItemEventArgs(int index)
        {
            Index = index;
        }

        public ProcessItemEventArgs(int index, ItemStatus status, SellanexException exception)
        {
            Index = index;
            Status = status;
            Exception = exception;
        }

        public ProcessItemEventArgs(ActionReport report)
        {
            Report = report;
        }
    }

    public abstract class VirtualActor
    {
        public static event EventHandler<ProcessItemEventArgs> ItemStarted;
        public static event EventHandler<ProcessItemEventArgs> ItemFinished;
        public static event EventHandler<ProcessItemEventArgs> AllItemsFinished;

        protected System.ComponentModel.BackgroundWorker Worker;

        protected VirtualActor()
        {
            Worker = new System.ComponentModel.BackgroundWorker();
        }

        /// <summary>
        /// Reports a run that never started: all itemCount items counted as undone, e.g. 5 items
        /// give 0 done, 0 errors, 5 undone.
        /// </summary>
        protected void NotPrepared(int itemCount)
        {
            if (AllItemsFinished == null)
            {
                return;
            }
            var report = new ActionReport { ErrorItemsCount = 0, DoneItemsCount = 0, UndoneItemsCount = itemCount };
            AllItemsFinished(this, new ProcessItemEventArgs(report));
        }

        protected void StartItem(int curItemIndex)
        {
            if (ItemStarted != null)
            {
                ItemStarted(this, new ProcessItemEventArgs(curItemIndex));
            }
        }

        protected void FinishItem(int curItemIndex, ItemStatus curItemStatus, SellanexException exception)
        {
            if (ItemFinished != null)
            {
                ItemFinished(this, new ProcessItemEventArgs(curItemIndex, curItemStatus, exception));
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

        /// <summary>
        /// Opens the main window's output folder; an override that skips the base call skips this.
        /// </summary>
        protected virtual void OnFinish()
        {
            Helper.OpenDirectory(Global.MainWindow.OutputFolder);
        }
    }
}
