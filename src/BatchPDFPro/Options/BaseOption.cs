namespace BatchPDFPro
{
    /// <summary>
    /// The settings a page hands to its actor. Items run in parallel only when the page allows it.
    /// </summary>
    public class BaseOption
    {
        public bool CanBeParallel { get; set; }
    }
}
