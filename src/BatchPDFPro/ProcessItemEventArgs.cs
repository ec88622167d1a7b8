/*
 * Carries event data for one processed item, either as an index with optional status, exception
 * and item text, or as an action report; each constructor sets only its own fields, leaving the
 * rest at defaults.
 */
using System;

namespace BatchPDFPro
{
    public class ProcessItemEventArgs : EventArgs
    {
        public readonly int Index;
        public readonly ItemStatus Status;
        /// <summary>
        /// Unlike the other fields, Report is writable after construction.
        /// </summary>
        public ActionReport Report;
        public readonly SellanexException Exception;
        public readonly string Item;

        public ProcessItemEventArgs(int index)
        {
            Index = index;
        }

        public ProcessItemEventArgs(int index, ItemStatus status, SellanexException exception, string item)
        {
            Index = index;
            Status = status;
            Exception = exception;
            Item = item;
        }

        /// <summary>
        /// Index stays 0 here, so zero alone does not mark an indexed event.
        /// </summary>
        public ProcessItemEventArgs(ActionReport report)
        {
            Report = report;
        }
    }
}
