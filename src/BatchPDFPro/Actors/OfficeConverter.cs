using BatchPDFPro.Utilities;
using Syncfusion.ExcelToPdfConverter;
using Syncfusion.Pdf;

namespace BatchPDFPro.Actors
{
    public class OfficeConverter : Actor<DestinationItem, OfficeToPdfOption>
    {
        protected override void Prepare()
        {
            // These settings sit in a static field, so they apply to every conversion after this
            // point, including parallel ones.
            Converters.OfficeToPdfConverter.ExcelToPdfConverterSettings = new ExcelToPdfConverterSettings
                {
                    EmbedFonts = Option.ExcelEmbedFont,
                    DisplayGridLines = Option.ExcelGridLinesDisplayStyle
                };
        }

        protected override void Work()
        {
            var source = WorkItem.Source;
            var destination = WorkItem.Destination;
            Helper.VerifyItem(source, ref destination);

            // Any source that is not a Word document is converted as Excel.
            var action = FileFormat.WordDocuments.IsOneOf(source) ? (System.Action<string, string>)Converters.OfficeToPdfConverter.ConvertWordDocuments : Converters.OfficeToPdfConverter.ConvertExcelDocuments;
            action(source, destination);
        }
    }
}
