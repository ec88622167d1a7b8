namespace BatchPDFPro
{
    public class SplitOption : BaseOption
    {
        /// <summary>
        /// Split at every SplitAt pages; 0 takes the Start and End pages of each row.
        /// </summary>
        public int SplitAt { get; set; }
    }
}
