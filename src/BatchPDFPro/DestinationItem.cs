namespace BatchPDFPro
{
    public class DestinationItem : ActionItem
    {
        public string Destination;
    }
}
