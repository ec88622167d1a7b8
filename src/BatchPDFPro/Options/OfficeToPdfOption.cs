using Syncfusion.ExcelToPdfConverter;

namespace BatchPDFPro
{
    public class OfficeToPdfOption : BaseOption
    {
        public bool ExcelEmbedFont { get; set; }
        public GridLinesDisplayStyle ExcelGridLinesDisplayStyle { get; set; }
    }
}
