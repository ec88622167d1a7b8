/*
 * A WinForms user control that previews one page of a PDF in a PdfSharp PagePreview, with a
 * page-number box, previous and next buttons and zoom buttons. When it becomes visible it reads
 * the page count from PageInformer, may take the first page from the grid's Start column, and
 * calls UpdatePreviewer. Each navigation path writes the box text, after which UpdatePreviewer
 * checks PageNo against the page count, sets the button states and calls RenderIthPage. The
 * _pageNoBoxInitializing flag holds off TextChanged validation while the box is filled in code.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using iTextSharp.text;

using PdfSharp.Drawing;
using PdfSharp.Forms;

using BatchPDFPro.Properties;

namespace BatchPDFPro
{
	partial class Previewer : UserControl
	{
		public int CurrentPageNo
		{
			get
			{
				return _currentPageNo;
			}
		}

		/// <summary>
		/// Holds the page last handed to RenderIthPage or set when the control is shown, and
		/// RenderIthPage compares against it to skip redraws.
		/// </summary>
		private int _currentPageNo = 1;

		public bool AllowChangePageNo { protected get; set; }

		private int PageNo
		{
			get
			{
				// An empty or non-numeric box gives 0, which is outside 1..NumberOfPages, so nothing is
				// rendered and both navigation buttons are disabled.
				int pageNo;
				if (PageNoBox.Text != null && PageNoBox.Text != "" && int.TryParse(PageNoBox.Text, out pageNo))
					return pageNo;
				else
					return 0;
			}
		}

		public PdfPageInformer PageInformer { get; set; }

		private int NumberOfPages
		{
			get
			{
				// PageInformer must be set before this is read.
				return PageInformer.NumberOfPages;
			}
		}

		public PagePreview.RenderEvent RenderEvent
		{
			get
			{
				return _renderEvent;
			}
			set
			{
				// The callback is passed to the viewer before it is cached, so the getter returns
				// what the viewer received.
				PageViewer.SetRenderEvent(value);
				_renderEvent = value;
			}
		}

		private PagePreview.RenderEvent _renderEvent;

		/// <summary>
		/// Set again on each show so that writing PageNoBox.Text in code does not show the bad-page
		/// balloon.
		/// </summary>
		bool _pageNoBoxInitializing = true;

		public Previewer()
		{
			InitializeComponent();
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);

			if (DesignMode)
				return;

			if (!Visible)
				return;

			_pageNoBoxInitializing = true;

			if (PageInformer != null && PageInformer.IsValid)
			{
				NumberOfPagesLabel.Text = string.Format("/{0:D4}", PageInformer.NumberOfPages);

				int defaultPage = 1;

				// When the Start column is visible, the selected row's Start value becomes the
				// first page shown, and int.Parse throws if that value is not an integer.
				// Out-of-range numbers fall back to 1 below.
				if (Global.CurrentPage.IsColumnVisible(Global.Grid.Start))
					defaultPage = int.Parse(Global.Grid.Start.GetValueAt(Global.Grid.SingleSelectedRowId).ToString());

				if (defaultPage < 1 || defaultPage > PageInformer.NumberOfPages)
					defaultPage = 1;

				PageNoBox.Text = defaultPage.ToString();
				PageNoBox.Enabled = true;

				// The limit is the digit count of the page count, so 125 pages allows 3 digits.
				PageNoBox.MaxLength = NumberOfPages.ToString().Length;

				// This is set before UpdatePreviewer, so RenderIthPage gets i equal to
				// _currentPageNo and goes straight to the page-size check.
				_currentPageNo = defaultPage;
			}
			else
			{
				NumberOfPagesLabel.Text = string.Format("/{0:D4}", 0);
				PageNoBox.Text = Resources.Previewer_Zero;
				PageNoBox.Enabled = false;
			}

			UpdatePreviewer();

			_pageNoBoxInitializing = false;

			// These run after the flag is cleared and replace the Enabled states set above. Each
			// one also requires AllowChangePageNo.
			PageNoBox.Enabled = AllowChangePageNo && NumberOfPages > 1;
			NextPage.Enabled = AllowChangePageNo && PageNo < NumberOfPages;
			PreviousPage.Enabled = AllowChangePageNo && PageNo > 1;
		}

		private void PreviousPageClick(object sender, EventArgs e)
		{
			// Writing Text raises PageNoBoxTextChanged, which calls UpdatePreviewer, and the call
			// below then runs again.
			if (PageNo > 1)
				PageNoBox.Text = (PageNo - 1).ToString();
			UpdatePreviewer();
		}

		private void NextPageClick(object sender, EventArgs e)
		{
			if (PageNo < NumberOfPages)
				PageNoBox.Text = (PageNo + 1).ToString();
			UpdatePreviewer();
		}

		private void PageNoBoxTextChanged(object sender, EventArgs e)
		{
			if (_pageNoBoxInitializing)
				return;

			if (!IsValidPageNo(PageNoBox.Text))
			{
				PageNoBox.ShowBalloon(Resources.BadPageNo);
			}
			UpdatePreviewer();
		}

		private void PageNoBoxKeyPress(object sender, KeyPressEventArgs e)
		{
			var key = e.KeyChar;
			// Digits and Backspace are allowed, and any key pressed with Ctrl or Alt held passes
			// through. Non-digit text that gets in this way is flagged by TextChanged.
			if (!char.IsDigit(key) && key != (char)Keys.Back && (ModifierKeys & (Keys.Control | Keys.Alt)) == 0)
			{
				e.Handled = true;
			}
		}

		private void ZoomInClick(object sender, EventArgs e)
		{
			PageViewer.ZoomPercent = GetNewZoomLevel(PageViewer.ZoomPercent, true);
			UpdateZoomButtons();
		}

		private void ZoomOutClick(object sender, EventArgs e)
		{
			PageViewer.ZoomPercent = GetNewZoomLevel(PageViewer.ZoomPercent, false);
			UpdateZoomButtons();
		}

		private void FitToScreenClick(object sender, EventArgs e)
		{
			PageViewer.Zoom = Zoom.FullPage;
		}

		private static int GetNewZoomLevel(int currentZoom, bool larger)
		{
			int[] zoomLevels = new int[] { 10, 20, 30, 40, 50, 60, 70, 80, 90, 100, 120, 140, 160, 180, 200, 250, 300, 350, 400, 450, 500, 600, 700, 800 };

			// Results are kept within 10..800. For example, 100 zoomed in gives 120, 110 zoomed
			// out gives 100, and 125 zoomed in gives 140.
			if (currentZoom <= 10 && !larger)
				return 10;
			if (currentZoom >= 800 && larger)
				return 800;

			if (larger)
			{
				for (var i = 0; i < zoomLevels.Length; i++)
				{
					if (currentZoom < zoomLevels[i])
						return zoomLevels[i];
				}
			}
			else
			{
				for (var i = zoomLevels.Length - 1; i >= 0; i--)
				{
					if (currentZoom > zoomLevels[i])
						return zoomLevels[i];
				}
			}

			return 100;
		}

		public void UpdatePreviewer()
		{
			if (!Visible)
				return;

			bool isValidPageNo = (PageNo >= 1 && PageNo <= NumberOfPages);

			PreviousPage.Enabled = isValidPageNo && PageNo > 1;
			NextPage.Enabled = isValidPageNo && PageNo < NumberOfPages;

			if (isValidPageNo)
				RenderIthPage(PageNo);

			UpdateZoomButtons();
		}

		void RenderIthPage(int i)
		{
			Rectangle pageRect = PageInformer.GetPageRectange(i);

			// Moving to a page with the same width and height as the current page only updates
			// _currentPageNo and returns without calling Invalidate.
			if (_currentPageNo != i)
			{
				Rectangle currentRect = PageInformer.GetPageRectange(_currentPageNo);
				if (currentRect.Width == pageRect.Width && currentRect.Height == pageRect.Height)
				{
					_currentPageNo = i;
					return;
				}
			}

			XSize newPageSize = new XSize(pageRect.Width, pageRect.Height);

			if (newPageSize != PageViewer.PageSize)
			{
				PageViewer.PageSize = newPageSize;
				// When the page size changes, zoom is reset by going through OriginalSize and then
				// to FullPage.
				PageViewer.Zoom = Zoom.OriginalSize;
				PageViewer.Zoom = Zoom.FullPage;
			}
			PageViewer.Invalidate();
			_currentPageNo = i;
		}

		private bool IsValidPageNo(string text)
		{
			if (!Helper.IsNumeric(text))
				return false;

			int pageNo = int.Parse(text);
			return pageNo >= 1 && pageNo <= NumberOfPages;
		}

		private void UpdateZoomButtons()
		{
			// These limits match the 10 and 800 ends in GetNewZoomLevel.
			ZoomIn.Enabled = PageViewer.ZoomPercent < 800;
			ZoomOut.Enabled = PageViewer.ZoomPercent > 10;
		}

		System.ComponentModel.IContainer components;
		private TransparentPanel NavigatePanel;
		private VistaStyleNextButton NextPage;
		private VistaStylePreviousButton PreviousPage;
		private Label NumberOfPagesLabel;
		private VistaStyleZoomInButton ZoomIn;
		private VistaStyleZoomOutButton ZoomOut;
		private PdfSharp.Forms.PagePreview PageViewer;
		private VistaStyleFitToScreenButton FitToScreen;

		protected override void Dispose(bool disposing)
		{
			// components owns PageNoBox, which is created with this container.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Previewer));
			this.PageViewer = new PdfSharp.Forms.PagePreview();
			this.NavigatePanel = new BatchPDFPro.TransparentPanel();
			this.FitToScreen = new BatchPDFPro.VistaStyleFitToScreenButton();
			this.ZoomOut = new BatchPDFPro.VistaStyleZoomOutButton();
			this.ZoomIn = new BatchPDFPro.VistaStyleZoomInButton();
			this.NumberOfPagesLabel = new System.Windows.Forms.Label();
			this.PreviousPage = new BatchPDFPro.VistaStylePreviousButton();
			this.NextPage = new BatchPDFPro.VistaStyleNextButton();
			this.PageNoBox = new PocketNerd.Windows.Forms.TextBox(this.components);
			this.NavigatePanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// PageViewer
			// 
			this.PageViewer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.PageViewer.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.PageViewer.DesktopColor = System.Drawing.Color.LightSkyBlue;
			this.PageViewer.Location = new System.Drawing.Point(0, 34);
			this.PageViewer.Name = "PageViewer";
			this.PageViewer.PageColor = System.Drawing.Color.White;
			this.PageViewer.Size = new System.Drawing.Size(820, 483);
			this.PageViewer.TabIndex = 3;
			this.PageViewer.Zoom = PdfSharp.Forms.Zoom.FullPage;
			this.PageViewer.ZoomPercent = 40;
			// 
			// NavigatePanel
			// 
			this.NavigatePanel.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.NavigatePanel.BackColor = System.Drawing.Color.Transparent;
			this.NavigatePanel.Controls.Add(this.FitToScreen);
			this.NavigatePanel.Controls.Add(this.ZoomOut);
			this.NavigatePanel.Controls.Add(this.ZoomIn);
			this.NavigatePanel.Controls.Add(this.NumberOfPagesLabel);
			this.NavigatePanel.Controls.Add(this.PreviousPage);
			this.NavigatePanel.Controls.Add(this.NextPage);
			this.NavigatePanel.Controls.Add(this.PageNoBox);
			this.NavigatePanel.Location = new System.Drawing.Point(218, 0);
			this.NavigatePanel.Name = "NavigatePanel";
			this.NavigatePanel.Size = new System.Drawing.Size(387, 33);
			this.NavigatePanel.TabIndex = 2;
			// 
			// FitToScreen
			// 
			this.FitToScreen.Id = "f4510140-cf62-4265-a77b-425a383de147";
			this.FitToScreen.Location = new System.Drawing.Point(329, 5);
			this.FitToScreen.Name = "FitToScreen";
			this.FitToScreen.Size = new System.Drawing.Size(26, 25);
			this.FitToScreen.TabIndex = 7;
			this.FitToScreen.Click += new System.EventHandler(this.FitToScreenClick);
			// 
			// ZoomOut
			// 
			this.ZoomOut.Id = "67163497-d0d1-4967-ab86-316476332b07";
			this.ZoomOut.Location = new System.Drawing.Point(297, 5);
			this.ZoomOut.Name = "ZoomOut";
			this.ZoomOut.Size = new System.Drawing.Size(26, 25);
			this.ZoomOut.TabIndex = 6;
			this.ZoomOut.Click += new System.EventHandler(this.ZoomOutClick);

			// 
			// ZoomIn
			// 
			this.ZoomIn.Id = "34014154-01cf-4b8e-a549-db5d085ec905";
			this.ZoomIn.Location = new System.Drawing.Point(265, 5);
			this.ZoomIn.Name = "ZoomIn";
			this.ZoomIn.Size = new System.Drawing.Size(26, 25);
			this.ZoomIn.TabIndex = 5;
			this.ZoomIn.Click += new System.EventHandler(this.ZoomInClick);
			// 
			// NumberOfPagesLabel
			// 
			this.NumberOfPagesLabel.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.NumberOfPagesLabel.AutoSize = true;
			this.NumberOfPagesLabel.Location = new System.Drawing.Point(154, 10);
			this.NumberOfPagesLabel.Name = "NumberOfPagesLabel";
			this.NumberOfPagesLabel.Size = new System.Drawing.Size(36, 13);
			this.NumberOfPagesLabel.TabIndex = 3;
			this.NumberOfPagesLabel.Text = global::BatchPDFPro.Properties.Resources.Previewer_NumberOfPagesTemplate;
			// 
			// PreviousPage
			// 
			this.PreviousPage.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.PreviousPage.Id = "80b53f41-e720-43c3-b361-b3392600b926";
			this.PreviousPage.Location = new System.Drawing.Point(32, 5);
			this.PreviousPage.Name = "PreviousPage";
			this.PreviousPage.Size = new System.Drawing.Size(59, 24);
			this.PreviousPage.TabIndex = 1;
			this.PreviousPage.Click += new System.EventHandler(this.PreviousPageClick);
			// 
			// NextPage
			// 
			this.NextPage.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.NextPage.Id = "9e065b8a-73a0-4729-b255-bff23e269cbe";
			this.NextPage.Location = new System.Drawing.Point(201, 5);
			this.NextPage.Name = "NextPage";
			this.NextPage.Size = new System.Drawing.Size(59, 24);
			this.NextPage.TabIndex = 0;
			this.NextPage.Click += new System.EventHandler(this.NextPageClick);
			// 
			// PageNoBox
			// 
			this.PageNoBox.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.PageNoBox.Location = new System.Drawing.Point(109, 7);
			this.PageNoBox.Name = "PageNoBox";
			this.PageNoBox.Size = new System.Drawing.Size(38, 20);
			this.PageNoBox.TabIndex = 2;
			this.PageNoBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.PageNoBox.TextChanged += new System.EventHandler(this.PageNoBoxTextChanged);
			this.PageNoBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.PageNoBoxKeyPress);
			// 
			// Previewer
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSize = true;
			this.BackColor = System.Drawing.Color.LightSkyBlue;
			this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.Controls.Add(this.PageViewer);
			this.Controls.Add(this.NavigatePanel);
			this.Name = "Previewer";
			this.Size = new System.Drawing.Size(823, 520);
			this.NavigatePanel.ResumeLayout(false);
			this.NavigatePanel.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
