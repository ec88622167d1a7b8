/*
 * A user control that previews one page of a PDF at a time in a PagePreview, with previous/next
 * buttons, a page-number box and zoom buttons. The text in PageNoBox is the working page number:
 * the navigation handlers rewrite it, and UpdatePreviewer then reads it back to enable the buttons
 * and render that page. Each time the control becomes visible, it seeds the box from the selected
 * grid row's Start value, or from 1. _currentPageNo records the last page handled by
 * RenderIthPage, so a page of the same size can skip resizing.
 */
using Elegant.Ui;

using BatchPDFPro.Controls;
using BatchPDFPro.Utilities;

using PdfSharp.Forms;
using PdfSharpCore.Drawing;

using System;
using System.Windows.Forms;
using Label = System.Windows.Forms.Label;
using BatchPDFPro.Properties;
using System.ComponentModel;
using TeltaDex;

namespace BatchPDFPro.Previewer
{
    internal partial class Previewer : UserControl
    {
        /// <summary>
        /// Backing store for RenderEvent; the same delegate is also handed to PageViewer.
        /// </summary>
        private PagePreview.RenderEvent _renderEvent;
        private IContainer components;
        private TransparentPanel NavigatePanel;
        private VistaStyleNextButton NextPage;
        private VistaStylePreviousButton PreviousPage;
        private Label NumberOfPagesLabel;
        private VistaStyleZoomInButton ZoomIn;
        private VistaStyleZoomOutButton ZoomOut;
        private PagePreview PageViewer;
        private VistaStyleFitToScreenButton FitToScreen;
        private PocketNerd.Windows.Forms.TextBox PageNoBox;

        public int CurrentPageNo
        {
            get { return _currentPageNo; }
        }

        public bool AllowChangePageNo { get; set; }

        /// <summary>
        /// Empty or non-numeric text gives 0, which fails the 1..NumberOfPages check in
        /// UpdatePreviewer, so no page renders.
        /// </summary>
        private int PageNo
        {
            get
            {
                int pageNo;
                return int.TryParse(PageNoBox.Text, out pageNo)
                    ? pageNo : 0;
            }
        }

        public PdfPageInformer PageInformer { get; set; }

        /// <summary>
        /// Reads PageInformer directly, so PageInformer must be set before anything asks for this.
        /// </summary>
        private int NumberOfPages
        {
            get { return PageInformer.NumberOfPages; }
        }

        public PagePreview.RenderEvent RenderEvent
        {
            get { return _renderEvent; }
            set
            {
                PageViewer.SetRenderEvent(value);
                _renderEvent = value;
            }
        }

        public Previewer()
        {
            InitializeComponent();
        }

        /// <summary>
        /// While true, PageNoBoxTextChanged ignores edits, so text written by OnVisibleChanged
        /// raises no balloon and no extra update.
        /// </summary>
        bool _pageNoBoxInitializing = true;
        int _currentPageNo = 1;

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);

            if (DesignMode)
                return;

            if (!Visible)
                return;

            // Raised before PageNoBox.Text is written below and cleared only after UpdatePreviewer
            // has run.
            _pageNoBoxInitializing = true;

            if (PageInformer != null && PageInformer.IsValid)
            {
                // D4 pads the count, so 12 pages shows as "/  0012".
                NumberOfPagesLabel.Text = string.Format("/  {0:D4}", PageInformer.NumberOfPages);

                var pageNo = 1;
                // When the Start column is visible, the selected row's value becomes the first
                // page shown; int.Parse throws if that value is not an integer.
                if (Global.CurrentPage.IsColumnVisible(Global.Grid.Start)) 
                    pageNo = int.Parse(Global.Grid.Start.GetValueAt(Global.Grid.SingleSelectedRowId).ToString());
                
                // Out-of-range starts fall back to page 1; for example, 0 or 15 in a 12-page file
                // both show page 1.
                if (pageNo < 1 || pageNo > PageInformer.NumberOfPages)
                    pageNo = 1;
                PageNoBox.Text = pageNo.ToString();

                PageNoBox.Enabled = true;
                // Limits typing to the count's digit length; 120 pages allows 3 characters.
                PageNoBox.MaxLength = NumberOfPages.ToString().Length;

                // Set to the page about to be shown, so RenderIthPage takes its size-check path
                // instead of the same-size shortcut.
                _currentPageNo = pageNo;
            }
            else
            {
                NumberOfPagesLabel.Text = string.Format("/  {0:D4}", 0);
                PageNoBox.Text = Resources.Previewer_Zero;
                PageNoBox.Enabled = false;
            }

            UpdatePreviewer();

            _pageNoBoxInitializing = false;
        }

        /// <summary>
        /// Writing the text raises PageNoBoxTextChanged, which also updates. The explicit call
        /// still refreshes when page 1 leaves the text unchanged.
        /// </summary>
        private void PreviousPageClick(object sender, EventArgs e)
        {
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

            // Invalid text only warns; the update below still runs, so the navigation buttons are
            // disabled and nothing renders.
            if (!IsValidPageNo(PageNoBox.Text))
            {
                PageNoBox.ShowBalloon(Resources.BadPageNo);
            }

            UpdatePreviewer();
        }

        private static void PageNoBoxKeyPress(object sender, KeyPressEventArgs e)
        {
            var c = e.KeyChar;
            // Lets through digits and backspace (char 8). Any key typed while Ctrl or Alt is held
            // is also let through; all other characters are swallowed.
            if (!char.IsDigit(c) && c != 8 && ((ModifierKeys & (Keys.Control | Keys.Alt)) == 0))
                e.Handled = true;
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
            // Unlike the step buttons, this does not refresh the zoom buttons' enabled state.
            PageViewer.Zoom = Zoom.FullPage;
        }

        /// <summary>
        /// Returns the nearest table level strictly above or below the current zoom, so values
        /// between levels snap to one. For example, 110 steps up to 120 and down to 100, while 100
        /// steps up to 120. The result stays within 10..800.
        /// </summary>
        private static int GetNewZoomLevel(int currentZoom, bool larger)
        {
            var levels = new[]{
                                  10, 20, 30, 40, 50, 60, 70, 80, 90,
                                  100, 120, 140, 160, 180, 
                                  200, 250, 300, 350, 400, 450, 500,
                                  600, 700, 800,
                              };

            if (currentZoom <= 10 && !larger)
                return 10;

            if (currentZoom >= 800 && larger)
                return 800;

            if (larger)
            {
                for (var i = 0; i < levels.Length; i++)
                {
                    if (currentZoom < levels[i])
                    {
                        return levels[i];
                    }
                }
            }
            else
            {
                for (var i = levels.Length - 1; i >= 0; i--)
                {
                    if (currentZoom > levels[i])
                    {
                        return levels[i];
                    }
                }
            }
			return 100;
        }

        /// <summary>
        /// Returns at once while hidden; OnVisibleChanged calls it again when the control is shown.
        /// </summary>
        public void UpdatePreviewer()
        {
            if (!Visible)
                return;

            var validPage = PageNo >= 1 && PageNo <= NumberOfPages;

            PreviousPage.Enabled = AllowChangePageNo && validPage && PageNo > 1;
            NextPage.Enabled = AllowChangePageNo && validPage && PageNo < NumberOfPages;
            // Overrides the enabling done in OnVisibleChanged, so a single-page document leaves
            // the box disabled.
            PageNoBox.Enabled = AllowChangePageNo && NumberOfPages > 1;

            if (validPage)
                RenderIthPage(PageNo);

            UpdateZoomButtons();
        }

        /// <summary>
        /// When the page changes and the new page has the same width and height as the recorded
        /// one, this only records the new number and returns, without resizing or invalidating.
        /// Otherwise, a size change refits the view, and the viewer is invalidated.
        /// </summary>
        private void RenderIthPage(int i)
        {
            var pageRect = PageInformer.GetPageRectange(i);
            if (_currentPageNo != i)
            {
                var rect = PageInformer.GetPageRectange(_currentPageNo);
                if (rect.Width == pageRect.Width && rect.Height == pageRect.Height)
                {
                    _currentPageNo = i;
                    return;
                }
            }

            var size = new XSize(pageRect.Width, pageRect.Height);
            if (size != PageViewer.PageSize)
            {
                PageViewer.PageSize = size;

                // Going through OriginalSize and back to FullPage when the size changes makes each
                // new page size start fitted to the view.
                PageViewer.Zoom = Zoom.OriginalSize;
                PageViewer.Zoom = Zoom.FullPage;
            }

            PageViewer.Invalidate();
            _currentPageNo = i;
        }

        private bool IsValidPageNo(string text)
        {
            // Checks with Helper.IsNumeric before int.Parse, then requires 1..NumberOfPages.
            if (!Helper.IsNumeric(text)) return false;
            var index = int.Parse(text);
            return index >= 1 && index <= NumberOfPages;
        }

        private void UpdateZoomButtons()
        {
            // The bounds match the ends of the zoom table in GetNewZoomLevel.
            ZoomIn.Enabled = PageViewer.ZoomPercent < 800;
            ZoomOut.Enabled = PageViewer.ZoomPercent > 10;
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container, which owns PageNoBox.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout and wires the click, TextChanged and KeyPress handlers; the viewer
        /// starts in FullPage zoom.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Previewer));
			this.PageViewer = new PdfSharp.Forms.PagePreview();
			this.NavigatePanel = new BatchPDFPro.Controls.TransparentPanel();
			this.FitToScreen = new BatchPDFPro.Previewer.VistaStyleFitToScreenButton();
			this.ZoomOut = new BatchPDFPro.Previewer.VistaStyleZoomOutButton();
			this.ZoomIn = new BatchPDFPro.Previewer.VistaStyleZoomInButton();
			this.NumberOfPagesLabel = new System.Windows.Forms.Label();
			this.PreviousPage = new BatchPDFPro.Previewer.VistaStylePreviousButton();
			this.NextPage = new BatchPDFPro.Previewer.VistaStyleNextButton();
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
			this.PageNoBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(PageNoBoxKeyPress);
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
