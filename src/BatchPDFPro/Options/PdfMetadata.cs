namespace BatchPDFPro
{
    public class PdfMetadata : BaseOption
    {
        public string Author { get; set; }
        public string Title { get; set; }
        public string Subject { get; set; }
        public string Keywords { get; set; }
        public string Creator { get; set; }
        public string Producer { get; set; }
    }
}
