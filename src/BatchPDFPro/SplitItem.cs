namespace BatchPDFPro
{
    internal class SplitItem : ActionItem
    {
        public string Destination = string.Empty;
        public int Start;
        public int End;
    }
}
