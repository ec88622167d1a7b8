using System.IO;
using BatchPDFPro.Layout;
using BatchPDFPro.SellanexRibbonPages;
using BatchPDFPro.Utilities;
using iTextSharp.text;
using iTextSharp.text.pdf;
using PdfSharpCore.Drawing;
using PdfSharpCore.Pdf;

namespace BatchPDFPro.Actors.Markers
{
	/// <summary>
	/// Renders the element once into a one-page PDF sized to ElementSize. It is then imported as a
	/// template onto each selected page.
	/// </summary>
	internal abstract class Marker : SinglePdfManipulator<MarkOption>
	{
		protected abstract XSize ElementSize { get; }

		private const int MemoryStreamCapacity = 10240;
		/// <summary>
		/// Static, so every Marker instance shares one rendered mark. Finish clears it.
		/// </summary>
		private static byte[] _data;

		private SellanexLayout Layout
		{
			get { return Option.Layout; }
		}

		protected abstract void AddMark(XGraphics gfx);

		protected override void Prepare()
		{
			base.Prepare();
			using (var element = new PdfSharpCore.Pdf.PdfDocument())
			{
				var page = element.AddPage();
				page.Width = ElementSize.Width;
				page.Height = ElementSize.Height;
				var gfx = XGraphics.FromPdfPage(page, XGraphicsPdfPageOptions.Prepend);
				this.AddMark(gfx);
				using (var ms = new MemoryStream(MemoryStreamCapacity))
				{
					element.Save(ms);
					// Kept as bytes so that Manipulate can open it with an iTextSharp reader.
					_data = ms.ToArray();
				}
			}
		}

		protected override void Finish()
		{
			base.Finish();
			_data = null;
		}

		protected override void Manipulate()
		{
			var totalPage = Stamper.Reader.NumberOfPages;
			var watermark = new PdfReader(_data);
			var newPage = Stamper.GetImportedPage(watermark, 1);

			MarkOnPage mop = Option.Layout.MarkOnPage;
			// Stamper has no Strategy! So we exclude it
			if (this is Stamper || mop == MarkOnPage.FirstPage) 
				totalPage = 1;
   
			int startPage;
			switch (mop)
			{
				case MarkOnPage.EvenPages:
					startPage = 2;
					break;
				case MarkOnPage.LastPage:
					startPage = Stamper.Reader.NumberOfPages;
					break;
				default: // AllPages, OddPages or FirstPage
					startPage = 1;
					break;
			}
			// A step of 2 visits 1, 3, 5… for OddPages and 2, 4, 6… for EvenPages.
			int step = (mop == MarkOnPage.EvenPages || mop == MarkOnPage.OddPages) ? 2 : 1;
			for (int pNo = startPage; pNo <= totalPage; pNo += step)
			{
				var draw = Layout.EmbeddingLayer == MarkEmbeddingLayer.Overlay ? Stamper.GetOverContent(pNo) : Stamper.GetUnderContent(pNo);
				var rawPageRect = SharpHelper.GetActualPageSize(Stamper.Reader, pNo);
				// The layout transform places the element's box on the page, so the template is
				// drawn at 0,0 in that space.
				var ctm = Layout.PerformLayoutOnPdfPage(rawPageRect, ElementSize.ToSizeF());
				draw.ConcatCtm(ctm.Elements[0], ctm.Elements[1], ctm.Elements[2], ctm.Elements[3], ctm.Elements[4], ctm.Elements[5]);
				draw.AddTemplate(newPage, 0, 0);
			}
		}
	}
}
