using BatchPDFPro.ErrorHandling;
using BatchPDFPro.Utilities;
using WkHtmlToXSharp;
using ZetaLongPaths;

namespace BatchPDFPro.Actors
{
    class HtmlConverter : Actor<DestinationItem, HtmlToPdfOption>
    {
        /// <summary>
        /// One converter is shared by every instance and every parallel task. It is created on the
        /// first Prepare and kept until DisposeConverterOnExit.
        /// </summary>
        private static MultiplexingConverter converter;

        public static void DisposeConverterOnExit()
        {
            if(converter == null)
                return;
            converter.DisposeOnExit();
        }

        protected override void Prepare()
        {
            base.Prepare();
            if (converter == null)
            {
                converter = new MultiplexingConverter();
                converter.Error += (sender, e) =>
                    {
                        throw new SellanexException("Fail to convert the html file: " + e.Value);
                    };
                // JavaScript, plugins and the proxy are off for every page converted.
                converter.ObjectSettings.Web.EnableJavascript = false;
                converter.ObjectSettings.Web.EnablePlugins = false;
                converter.ObjectSettings.Load.Proxy = "none";
            }

            // Margins and orientation are set on every Prepare, because the shared converter keeps
            // the settings of the previous batch.
            var global = converter.GlobalSettings;
            var margin = global.Margin;
            margin.Top = Option.MarginTop;
            margin.Bottom = Option.MarginBottom;
            margin.Left = Option.MarginLeft;
            margin.Right = Option.MarginRight;

            global.Orientation = Option.Orientation;
        }

        protected override void Work()
        {
            // Destination is passed by ref, so VerifyItem can replace it before the PDF bytes are
            // written.
            Helper.VerifyItem(WorkItem.Source, ref WorkItem.Destination);
            converter.ObjectSettings.Page = WorkItem.Source;
            var rs = converter.Convert();
            ZlpIOHelper.WriteAllBytes(WorkItem.Destination, rs);
        }
    }
}
