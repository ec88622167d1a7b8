namespace BatchPDFPro
{
    public class ActionReport
    {
        public int DoneItemsCount;
        public int ErrorItemsCount;
        public int UndoneItemsCount;
    }
}
