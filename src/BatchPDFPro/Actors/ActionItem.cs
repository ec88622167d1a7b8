namespace BatchPDFPro.Actors
{
    /// <summary>
    /// A batch work unit. Index is set to the item's 1-based position only during parallel
    /// processing.
    /// </summary>
    public class ActionItem
    {
        public string Source;
        public int Index;

        public override string ToString()
        {
            return Source;
        }
    }

    public class DestinationItem : ActionItem
    {
        public string Destination;
    }

    class SplitItem:ActionItem
    {
        public int Start;
        public int End;
        public string Destination = string.Empty;
    }
}
