/*
 * Event data carrying an item index with optional status, exception and item text, or else an
 * action report; each constructor leaves the fields it skips at their defaults.
 */
using System;
using BatchPDFPro.ErrorHandling;

namespace BatchPDFPro.Actors
{
  public class ProcessItemEventArgs: EventArgs
  {
    public readonly int Index;
    public readonly ItemStatus Status;
    /// <summary>
    /// Report is the only field that stays writable after construction.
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
    public ProcessItemEventArgs(ActionReport report)
    {
      Report = report;
    }
  }
}
