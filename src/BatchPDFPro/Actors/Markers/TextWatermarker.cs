using System;
using BatchPDFPro.Utilities;
using ZetaLongPaths;

namespace BatchPDFPro.Actors.Markers
{
	internal class TextWatermarker : Marker
	{
		private Text WaterText
		{
			get { return Option.Element as Text; }
		}


		private bool HasTitle
		{
			get { return WaterText.StringHasTitle; }
		}

		/// <summary>
		/// Replaces {Title} or {title} with the source file name without extension. With no
		/// WorkItem the text is returned unchanged.
		/// </summary>
		private String ReplaceTitle(string text)
		{
			if (WorkItem == null)
				return text;
			var fileNameWithoutExtension = ZlpPathHelper.GetFileNameWithoutExtension(WorkItem.Source);
			return text.Replace("{Title}", fileNameWithoutExtension).Replace("{title}", fileNameWithoutExtension);
		}


		protected override PdfSharpCore.Drawing.XSize ElementSize
		{
			get { return WaterText.CalculateSize(ReplaceTitle(WaterText.String)); }
		}

		protected override void AddMark(PdfSharpCore.Drawing.XGraphics gfx)
		{
			SharpHelper.DrawTextToXGraphics(gfx, WaterText, ReplaceTitle);
		}

		/// <summary>
		/// A title placeholder depends on the current WorkItem, so building the mark is deferred to
		/// PreProcess.
		/// </summary>
		protected override void Prepare()
		{
			if (!HasTitle)
				base.Prepare();
		}

		protected override void PreProcess()
		{
			base.PreProcess();
			if (HasTitle)
				base.Prepare();
		}
	}
}
