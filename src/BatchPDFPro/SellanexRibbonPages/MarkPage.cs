/*
 * Provides the shared ribbon-page base for pages that place a mark (the code tests for StampPage)
 * on PDF pages. It builds layout, layer and preview ribbon groups and turns their control values
 * into a SellanexLayout through WatermarkLayout. The same values also feed the shared previewer,
 * which draws through the subclass's RenderPage, and go to and from XML action-clip elements.
 * NewUpObjects must run before InitializeComponent, which configures the controls, and before
 * InstallEventHandlers, which wires them. LayoutGallery must be assigned before handlers are
 * installed or any layout property is read, because both dereference it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;

using Elegant.Ui;
using PdfSharpCore.Drawing;
using PdfSharp.Forms;

using BatchPDFPro.Previewer;
using BatchPDFPro.Layout;
using BatchPDFPro.Utilities;
using PdfSharpCore.Pdf;
using TeltaDex;
using BatchPDFPro.ClassExtensions;

namespace BatchPDFPro.SellanexRibbonPages
{
    /// <summary>
    ///     水印页和印章页都属于这种页
    /// </summary>
    abstract class MarkPage : DestinationPage<MarkOption>
    {
        #region UI

        /// <summary>
        /// Holds the X/Y position spinners, their unit selector and the rotation spinner. They are
        /// enabled only while the gallery's custom layout is selected.
        /// </summary>
        protected RibbonGroup LayoutGroup;
        NumericUpDown _horizontalPosition;
        NumericUpDown _verticalPosition;
        ComboBox _positionUnitCombo;
        Label _verticalPositionDescription;
        NumericUpDown _rotation;
        Label _rotationDescription;

        /// <summary>
        /// Toggle that shows or hides the shared previewer window for this page.
        /// </summary>
        protected RibbonGroup PreviewGroup;
        protected ToggleButton Preview;

        protected LayoutGallery LayoutGallery;

        /// <summary>
        /// Holds opacity, overlay/underlay choice and which pages receive the mark.
        /// </summary>
        protected RibbonGroup LayerGroup;
        NumericUpDown _opacityLevel;
        Label _opacityLevelDescription;

        /// <summary>
        /// Overlay and Underlay share the radio group "WatermarkLevel", so exactly one is normally
        /// checked. MarkEmbeddingLayer reads only Overlay.
        /// </summary>
        protected RadioButton Overlay;
        protected RadioButton Underlay;

        protected Separator Separator;
        /// <summary>
        /// These five share the radio group "Pages". Each one's Tag holds the MarkOnPage value that
        /// the MarkOnPage getter returns when it is checked.
        /// </summary>
        protected RadioButton OnAllPages, OnFirstPage, OnOddPages, OnEvenPages, OnLastPage;

        /// <summary>
        /// Only creates the control instances. All property setup is left to InitializeComponent,
        /// so this must run first or that method dereferences nulls.
        /// </summary>
        protected override void NewUpObjects()
        {
            base.NewUpObjects();
            LayoutGroup = new RibbonGroup();
            _horizontalPosition = new NumericUpDown();
            _verticalPosition = new NumericUpDown();
            _positionUnitCombo = new ComboBox();
            _verticalPositionDescription = new Label();
            _rotation = new NumericUpDown();
            _rotationDescription = new Label();
            PreviewGroup = new RibbonGroup();
            Preview = new ToggleButton();
            LayerGroup = new RibbonGroup();
            _opacityLevel = new NumericUpDown();
            _opacityLevelDescription = new Label();
            Overlay = new RadioButton();
            Underlay = new RadioButton();
            Separator = new Separator();
            OnAllPages = new RadioButton();
            OnFirstPage = new RadioButton();
            OnOddPages = new RadioButton();
            OnEvenPages = new RadioButton();
            OnLastPage = new RadioButton();
        }

        /// <summary>
        /// Configures every control between BeginInit/SuspendLayout and EndInit/ResumeLayout. The
        /// decimal bit arrays decode by the standard layout (lo, mid, hi, flags; flags 65536 is
        /// scale 1, and the sign bit makes the value negative). So the position spinners step by
        /// 0.1 within −65536..65536, and rotation spans −360..360. Opacity starts at 100, Underlay
        /// and OnAllPages start checked, and the unit combo starts at its first item.
        /// </summary>
        protected override void InitializeComponent()
        {
            base.InitializeComponent();
            ((ISupportInitialize)this).BeginInit();
            LayoutGroup.SuspendLayout();
            ((ISupportInitialize)_horizontalPosition).BeginInit();
            ((ISupportInitialize)_verticalPosition).BeginInit();
            ((ISupportInitialize)_rotation).BeginInit();
            ((ISupportInitialize)PreviewGroup).BeginInit();
            PreviewGroup.SuspendLayout();
            LayerGroup.SuspendLayout();
            ((ISupportInitialize)_opacityLevel).BeginInit();
            SuspendLayout();

            LayoutGroup.DialogLauncherButtonVisible = false;
            LayoutGroup.BackColor = SystemColors.Control;
            LayoutGroup.Controls.Add(_horizontalPosition);
            LayoutGroup.Controls.Add(_verticalPosition);
            LayoutGroup.Controls.Add(_rotation);
            LayoutGroup.Controls.Add(_positionUnitCombo);
            LayoutGroup.Controls.Add(_verticalPositionDescription);
            LayoutGroup.Controls.Add(_rotationDescription);
            LayoutGroup.Id = "f61e2f70-fa6d-4804-9117-8d32e890ce7a";
            LayoutGroup.Location = new System.Drawing.Point(222, 3);
            LayoutGroup.Name = "LayoutGroup";
            LayoutGroup.Size = new System.Drawing.Size(342, 94);
            LayoutGroup.TabIndex = 1;
            LayoutGroup.Text = BatchPDFPro.Properties.Resources.WatermarkPage_Layout;

            LayerGroup.DialogLauncherButtonVisible = false;
            LayerGroup.BackColor = SystemColors.Control;
            LayerGroup.Controls.Add(_opacityLevel);
            LayerGroup.Controls.Add(Overlay);
            LayerGroup.Controls.Add(Underlay);
            LayerGroup.Controls.Add(_opacityLevelDescription);
            LayerGroup.Controls.Add(Separator);
            LayerGroup.Controls.Add(OnAllPages);
            LayerGroup.Controls.Add(OnFirstPage);
            LayerGroup.Controls.Add(OnOddPages);
            LayerGroup.Controls.Add(OnEvenPages);
            LayerGroup.Controls.Add(OnLastPage);
            LayerGroup.Id = "81435bab-ca12-489a-aa3d-6b2bf3c02fe0";
            LayerGroup.Name = "LayoutGroup";
            LayerGroup.TabIndex = 20;
            LayerGroup.Text = BatchPDFPro.Properties.Resources.WatermarkPage_Layer;

            _horizontalPosition.DecimalPlaces = 1;
            _horizontalPosition.Id = "99f71fe5-aaae-4160-affc-bf218700641f";
            _horizontalPosition.Increment = new System.Decimal(new int[] { 1, 0, 0, 65536 });
            _horizontalPosition.LabelAreaWidthTemplate = BatchPDFPro.Properties.Resources.WatermarkPage_LabelAreaWidthTemplate;
            _horizontalPosition.LabelText = BatchPDFPro.Properties.Resources.WatermarkPage_Horizontal;
            _horizontalPosition.Location = new System.Drawing.Point(25, 10);
            _horizontalPosition.Maximum = new System.Decimal(new int[] { 65536, 0, 0, 0 });
            _horizontalPosition.Minimum = new System.Decimal(new int[] { 65536, 0, 0, -2147483648 });
            _horizontalPosition.Name = "_horizontalPosition";
            _horizontalPosition.ScreenTip.Caption = BatchPDFPro.Properties.Resources.WatermarkPage_HorizontalPosition;
            _horizontalPosition.ScreenTip.Text = BatchPDFPro.Properties.Resources.WatermarkPage_HorizontalPositionTip;
            _horizontalPosition.Size = new System.Drawing.Size(106, 38);
            _horizontalPosition.TabIndex = 2;
            _horizontalPosition.TextEditorWidth = 36;

            _verticalPosition.DecimalPlaces = 1;
            _verticalPosition.Id = "4E22DBDB-B596-4914-85BC-53D249FE78EA";
            _verticalPosition.Increment = new System.Decimal(new int[] { 1, 0, 0, 65536 });
            _verticalPosition.LabelAreaWidthTemplate = BatchPDFPro.Properties.Resources.WatermarkPage_LabelAreaWidthTemplate;
            _verticalPosition.LabelText = BatchPDFPro.Properties.Resources.WatermarkPage_Vertical;
            _verticalPosition.Location = new System.Drawing.Point(25, 42);
            _verticalPosition.Maximum = new System.Decimal(new int[] { 65536, 0, 0, 0 });
            _verticalPosition.Minimum = new System.Decimal(new int[] { 65536, 0, 0, -2147483648 });
            _verticalPosition.Name = "_verticalPosition";
            _verticalPosition.ScreenTip.Caption = BatchPDFPro.Properties.Resources.WatermarkPage_VerticalPosition;
            _verticalPosition.ScreenTip.Text = BatchPDFPro.Properties.Resources.WatermarkPage_VerticalPositionTip;
            _verticalPosition.Size = new System.Drawing.Size(106, 38);
            _verticalPosition.TabIndex = 3;
            _verticalPosition.TextEditorWidth = 36;

            _verticalPositionDescription.Id = "78D1A26E-F23E-4cd5-A3A6-941072DCF06E";
            _verticalPositionDescription.Location = new System.Drawing.Point(132, 42);
            _verticalPositionDescription.Name = "_horizontalPositionDescription";
            _verticalPositionDescription.Size = new System.Drawing.Size(10, 24);
            _verticalPositionDescription.TabIndex = 5;
            _verticalPositionDescription.Text = BatchPDFPro.Properties.Resources.WatermarkPage_Inch;
            _verticalPositionDescription.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;

            _rotation.Id = "13FC43BC-ED2E-47a7-B036-3337342AB630";
            _rotation.LabelText = BatchPDFPro.Properties.Resources.WatermarkPage_Rotation;
            _rotation.LabelAreaWidthTemplate = BatchPDFPro.Properties.Resources.WatermarkPage_LabelAreaWidthTemplate;
            _rotation.Location = new System.Drawing.Point(151, 10);
            _rotation.Maximum = new System.Decimal(new int[] { 360, 0, 0, 0 });
            _rotation.Minimum = new System.Decimal(new int[] { 360, 0, 0, -2147483648 });
            _rotation.Name = "_rotation";
            _rotation.ScreenTip.Caption = BatchPDFPro.Properties.Resources.WatermarkPage_Rotation;
            _rotation.ScreenTip.Text = BatchPDFPro.Properties.Resources.WatermarkPage_RotationTip;
            _rotation.Size = new System.Drawing.Size(96, 24);
            _rotation.TabIndex = 6;
            _rotation.TextEditorWidth = 22;

            _positionUnitCombo.BackColor = System.Drawing.SystemColors.Window;
            _positionUnitCombo.DrawMode = System.Windows.Forms.DrawMode.Normal;
            _positionUnitCombo.DroppedDown = false;
            _positionUnitCombo.Editable = false;
            _positionUnitCombo.FormatInfo = null;
            _positionUnitCombo.FormatString = "";
            _positionUnitCombo.FormattingEnabled = true;
            _positionUnitCombo.Id = "75d1b011-3abf-4496-aa2e-217e0f702192";
            _positionUnitCombo.LabelText = "";
            _positionUnitCombo.Location = new System.Drawing.Point(160, 2);
            _positionUnitCombo.InformativenessMinimumLevel = "Elegant.Ui.ComboBoxInformativenessLevel:ComboBoxWithLabel";
            _positionUnitCombo.Name = "PositionUnitCombo";
            _positionUnitCombo.Size = new System.Drawing.Size(158, 38);
            _positionUnitCombo.Sorted = false;
            _positionUnitCombo.TabIndex = 10;
            _positionUnitCombo.Text = BatchPDFPro.Properties.Resources.EncryptPage_NotAllowed;
            _positionUnitCombo.TextEditorWidth = 36;
            _positionUnitCombo.Items.AddRange(PositionUnitValue.Values);
            _positionUnitCombo.SelectedIndex = 0;

            _opacityLevel.Id = "3B2FAA7C-0E7B-467c-A5AD-8139E4137806";
            _opacityLevel.LabelText = BatchPDFPro.Properties.Resources.WatermarkPage_Opacity;
            _opacityLevel.Location = new System.Drawing.Point(151, 42);
            _opacityLevel.Name = "_opacityLevel";
            _opacityLevel.ScreenTip.Caption = BatchPDFPro.Properties.Resources.WatermarkPage_OpacityLevel;
            _opacityLevel.ScreenTip.Text = BatchPDFPro.Properties.Resources.WatermarkPage_OpacityLevelTip;
            _opacityLevel.Size = new System.Drawing.Size(96, 38);
            _opacityLevel.TabIndex = 7;
            _opacityLevel.TextEditorWidth = 36;
            _opacityLevel.Value = new System.Decimal(new int[] { 100, 0, 0, 0 });

            _rotationDescription.Id = "EA0F554A-77BF-40bf-998F-9A43D2C750FF";
            _rotationDescription.Location = new System.Drawing.Point(248, 10);
            _rotationDescription.Name = "_rotationDescription";
            _rotationDescription.Size = new System.Drawing.Size(90, 24);
            _rotationDescription.TabIndex = 12;
            _rotationDescription.Text = BatchPDFPro.Properties.Resources.WatermarkPage_Degree;
            _rotationDescription.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;

            _opacityLevelDescription.Id = "17796627-9ABB-4dcf-9740-081B0229414F";
            _opacityLevelDescription.Location = new System.Drawing.Point(248, 42);
            _opacityLevelDescription.Name = "_opacityLevelDescription";
            _opacityLevelDescription.Size = new System.Drawing.Size(10, 24);
            _opacityLevelDescription.TabIndex = 13;
            _opacityLevelDescription.Text = BatchPDFPro.Properties.Resources.WatermarkPage_Percentage;
            _opacityLevelDescription.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;

            Overlay.Checked = false;
            Overlay.Id = "861b2ab8-d24a-479c-972a-2da8c2f67430";
            Overlay.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            Overlay.InformativenessFixedLevel = "Elegant.Ui.ButtonInformativenessLevel:SmallImage";
            Overlay.Location = new System.Drawing.Point(480, 235);
            Overlay.Name = "Overlay";
            Overlay.RadioGroupName = "WatermarkLevel";
            Overlay.ScreenTip.Caption = BatchPDFPro.Properties.Resources.WatermarkPage_Foreground;
            Overlay.ScreenTip.Text = BatchPDFPro.Properties.Resources.WatermarkPage_ForegroundTip;
            Overlay.Size = new System.Drawing.Size(143, 37);
            Overlay.TabIndex = 12;
            Overlay.Text = BatchPDFPro.Properties.Resources.WatermarkPage_Foreground;
            Overlay.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;

            Underlay.Checked = true;
            Underlay.Id = "490e461b-a649-488b-9130-0623b65b80a1";
            Underlay.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            Underlay.InformativenessFixedLevel = "Elegant.Ui.ButtonInformativenessLevel:SmallImage";
            Underlay.Location = new System.Drawing.Point(480, 273);
            Underlay.Name = "Underlay";
            Underlay.RadioGroupName = "WatermarkLevel";
            Underlay.ScreenTip.Caption = BatchPDFPro.Properties.Resources.WatermarkPage_Background;
            Underlay.ScreenTip.Text = BatchPDFPro.Properties.Resources.WatermarkPage_BackgroundTip;
            Underlay.Size = new System.Drawing.Size(143, 37);
            Underlay.TabIndex = 13;
            Underlay.Text = BatchPDFPro.Properties.Resources.WatermarkPage_Background;
            Underlay.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;

            OnAllPages.Checked = true;
            OnAllPages.Id = "05a9e97a-e127-4e2c-a9d6-dc92bb5c181d";
            OnAllPages.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            OnAllPages.InformativenessFixedLevel = "Elegant.Ui.ButtonInformativenessLevel:SmallImage";
            OnAllPages.Location = new System.Drawing.Point(480, 273);
            OnAllPages.Name = "OnAllPages";
            OnAllPages.RadioGroupName = "Pages";
            OnAllPages.Size = new System.Drawing.Size(143, 37);
            OnAllPages.TabIndex = 14;
            OnAllPages.Tag = MarkOnPage.AllPages;
            OnAllPages.Text = BatchPDFPro.Properties.Resources.OnAllPages;
            LayerGroup.SetVerticallyDistributed(OnAllPages, true);

            OnFirstPage.Checked = false;
            OnFirstPage.Id = "4fc9a097-160d-4a54-9940-0239956eaea2";
            OnFirstPage.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            OnFirstPage.InformativenessFixedLevel = "Elegant.Ui.ButtonInformativenessLevel:SmallImage";
            OnFirstPage.Location = new System.Drawing.Point(480, 273);
            OnFirstPage.Name = "OnFirstPage";
            OnFirstPage.RadioGroupName = "Pages";
            OnFirstPage.Size = new System.Drawing.Size(143, 37);
            OnFirstPage.TabIndex = 15;
            OnFirstPage.Tag = MarkOnPage.FirstPage;
            OnFirstPage.Text = "On First Page";
            LayerGroup.SetFlowBreak(OnFirstPage, true);
            LayerGroup.SetVerticallyDistributed(OnFirstPage, true);

            OnOddPages.Checked = false;
            OnOddPages.Id = "30c840fb-4ec6-4895-abe6-02264f16a9fa";
            OnOddPages.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            OnOddPages.InformativenessFixedLevel = "Elegant.Ui.ButtonInformativenessLevel:SmallImage";
            OnOddPages.Location = new System.Drawing.Point(480, 273);
            OnOddPages.Name = "OnOddPages";
            OnOddPages.RadioGroupName = "Pages";
            OnOddPages.Size = new System.Drawing.Size(143, 37);
            OnOddPages.TabIndex = 15;
            OnOddPages.Tag = MarkOnPage.OddPages;
            OnOddPages.Text = BatchPDFPro.Properties.Resources.OnOddPages;

            OnEvenPages.Checked = false;
            OnEvenPages.Id = "741d7529-c130-4ea2-baff-d2431ef8e48e";
            OnEvenPages.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            OnEvenPages.InformativenessFixedLevel = "Elegant.Ui.ButtonInformativenessLevel:SmallImage";
            OnEvenPages.Location = new System.Drawing.Point(480, 273);
            OnEvenPages.Name = "OnEvenPages";
            OnEvenPages.RadioGroupName = "Pages";
            OnEvenPages.Size = new System.Drawing.Size(143, 37);
            OnEvenPages.TabIndex = 16;
            OnEvenPages.Tag = MarkOnPage.EvenPages;
            OnEvenPages.Text = BatchPDFPro.Properties.Resources.OnEvenPages;

            OnLastPage.Checked = false;
            OnLastPage.Id = Helper.GenerateGuid();
            OnLastPage.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            OnLastPage.InformativenessFixedLevel = "Elegant.Ui.ButtonInformativenessLevel:SmallImage";
            OnLastPage.Location = new System.Drawing.Point(480, 273);
            OnLastPage.Name = "OnLastPage";
            OnLastPage.RadioGroupName = "Pages";
            OnLastPage.Size = new System.Drawing.Size(143, 37);
            OnLastPage.TabIndex = 17;
            OnLastPage.Tag = MarkOnPage.LastPage;
            OnLastPage.Text = "On Last Page";

            PreviewGroup.Controls.Add(Preview);
            PreviewGroup.DialogLauncherButtonVisible = false;
            PreviewGroup.Id = Helper.GenerateGuid();
            PreviewGroup.Location = new System.Drawing.Point(566, 3);
            PreviewGroup.Name = "PreviewGroup";
            PreviewGroup.Size = new System.Drawing.Size(71, 94);
            PreviewGroup.TabIndex = 3;
            PreviewGroup.Text = BatchPDFPro.Properties.Resources.WatermarkPage_PreviewGroup;

            Preview.Id = Helper.GenerateGuid();
            Preview.LargeImages.Images.AddRange(
                new ControlImage[]
                    {
                        new ControlImage("Normal", global::BatchPDFPro.Properties.Resources.Preview)
                    });
            Preview.Location = new System.Drawing.Point(0, 0);
            Preview.Name = "WatermarkPreview";
            Preview.ScreenTip.Caption = BatchPDFPro.Properties.Resources.WatermarkPage_Preview;
            Preview.ScreenTip.Text = BatchPDFPro.Properties.Resources.WatermarkPage_PreviewTip;
            Preview.Size = new System.Drawing.Size(48, 48);
            Preview.SmallImages.Images.AddRange(
                new ControlImage[]
                    {
                        new ControlImage("Normal", global::BatchPDFPro.Properties.Resources.Preview)
                    });
            Preview.TabIndex = 0;
            Preview.Text = BatchPDFPro.Properties.Resources.WatermarkPage_Preview;

            ((ISupportInitialize)LayoutGroup).EndInit();
            LayoutGroup.ResumeLayout(false);
            LayoutGroup.PerformLayout();
            ((ISupportInitialize)_horizontalPosition).EndInit();
            ((ISupportInitialize)_verticalPosition).EndInit();
            ((ISupportInitialize)_rotation).EndInit();
            ((ISupportInitialize)PreviewGroup).EndInit();
            PreviewGroup.ResumeLayout(false);
            PreviewGroup.PerformLayout();
            ((ISupportInitialize)LayerGroup).EndInit();
            LayerGroup.ResumeLayout(false);
            LayerGroup.PerformLayout();
            ((ISupportInitialize)_opacityLevel).EndInit();
            ((ISupportInitialize)this).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        #region Binding of Events

        /// <summary>
        /// Wires the controls so that any change to position, rotation, opacity, gallery selection
        /// or hover refreshes the previewer. UpdatePreviewer itself ignores the call unless the
        /// preview is actually showing.
        /// </summary>
        protected override void InstallEventHandlers()
        {
            Preview.PressedChanged += PreviewPressedChanged;
            _horizontalPosition.ValueChanged += CustomLayoutChanged;
            _verticalPosition.ValueChanged += CustomLayoutChanged;
            _rotation.ValueChanged += CustomLayoutChanged;
            _opacityLevel.ValueChanged += CustomLayoutChanged;
            // A new gallery selection can switch between custom and preset layouts, so the enabled
            // state is recomputed before redrawing.
            LayoutGallery.SelectedItemChanged += delegate
                                                     {
                                                         UpdatePage();
                                                         UpdatePreviewer();
                                                     };

            LayoutGallery.HoveredItemChanged += GalleryHoveredItemChanged;

            // Every MarkPage instance subscribes here, so each page's toggle follows the window's
            // visibility. PreviewPressedChanged's CurrentPage check keeps pages that are not
            // current from acting on it.
            Global.MainWindow.Previewer.VisibleChanged += (sender, e) =>
                                                              {
                                                                  Preview.Pressed = Global.MainWindow.Previewer.Visible;
                                                              };

            // Only Overlay is hooked, but it fires on both checking and unchecking. On a stamp
            // page the warning appears when the choice ends up Underlay. On other pages it appears
            // when the choice ends up Overlay.
            Overlay.CheckedChanged += (sender, e) =>
                                          {
                                              if (Global.CurrentPage is StampPage)
                                              {
                                                  if (!Underlay.Checked)
                                                      return;
                                                  Global.MainWindow.ShowWarning(
                                                      BatchPDFPro.Properties.Resources.StampAsBackgroundTip);
                                              }
                                              else
                                              {
                                                  if (!Overlay.Checked)
                                                      return;
                                                  Global.MainWindow.ShowWarning(
                                                      BatchPDFPro.Properties.Resources.WatermarkAsForegroundTip);
                                              }
                                          };

            // Writes _positionUnit directly rather than through the PositionUnit setter, so
            // SelectedItem is not written back from inside its own change handler. The unit label
            // and the step size and precision of both spinners all follow the chosen
            // PositionUnitValue.
            _positionUnitCombo.SelectedIndexChanged += (b, e) =>
                                                           {
                                                               var item = (PositionUnitValue)_positionUnitCombo.SelectedItem;
                                                               _positionUnit = item.PositionUnit;
                                                               _verticalPositionDescription.Text = " " + item.PositionUnitString;
                                                               _horizontalPosition.Increment = _verticalPosition.Increment = item.Increment;
                                                               _horizontalPosition.DecimalPlaces = _verticalPosition.DecimalPlaces = item.DecimalPlaces;
                                                               UpdatePreviewer();
                                                           };
        }

        #endregion

        #region UI event handlers

        /// <summary>
        /// Opacity is not included, so it stays editable for preset layouts as well.
        /// </summary>
        void EnableLayoutParameters(bool enable)
        {
            _horizontalPosition.Enabled = enable;
            _positionUnitCombo.Enabled = enable;
            _verticalPosition.Enabled = enable;
            _rotation.Enabled = enable;
        }

        void CustomLayoutChanged(object sender, EventArgs e)
        {
            UpdatePreviewer();
        }

        protected void GalleryHoveredItemChanged(object sender, GalleryHoveredItemChangedEventArgs e)
        {
            UpdatePreviewer();
        }

        /// <summary>
        /// Reuses the previewer's current PdfPageInformer when it already points at OperateItem.
        /// Otherwise it takes one from PdfPageInformerCache or builds a new one; a newly built one
        /// is not added to the cache here.
        /// </summary>
        void ShowPreviewer()
        {
            var previewer = Global.MainWindow.Previewer;

            if (previewer.PageInformer == null || previewer.PageInformer.Path != OperateItem)
            {
                var pageInfo = PdfPageInformer.PdfPageInformerCache.ContainsKey(OperateItem) ? PdfPageInformer.PdfPageInformerCache[OperateItem] : new PdfPageInformer(OperateItem);

                // On an unreadable file, the {file} placeholder in the message gets the file name.
                // The toggle is released so it does not stay pressed with nothing shown.
                if (!pageInfo.IsValid)
                {
                    var tip = BatchPDFPro.Properties.Resources.UnableToOpenFile;
                    var fileName = OperateFileName;
                    tip = tip.Replace("{file}", fileName);
                    Global.MainWindow.ShowError(tip);
                    Preview.Pressed = false;
                    return;
                }
                else
                {
                    previewer.PageInformer = pageInfo;
                }
            }

            // Stamp pages lock the previewer to its current page number, while other mark pages
            // let the user page through.
            previewer.AllowChangePageNo = !(this is StampPage);
            previewer.Show();
            previewer.BringToFront();

            // Hands the subclass's drawing routine to the previewer; UpdatePreviewer later causes
            // it to be used for redraws.
            previewer.RenderEvent = RenderPage;
            Global.MainWindow.UpdateRibbon();
        }

        static void HidePreviewer()
        {
            Global.MainWindow.Previewer.Hide();
            Global.MainWindow.UpdateRibbon();
        }

        /// <summary>
        /// Ignores toggles on pages that are not current, since the VisibleChanged handler sets
        /// Pressed on every instance.
        /// </summary>
        void PreviewPressedChanged(object sender, EventArgs e)
        {
            if (Global.CurrentPage != this)
                return;
            if (Preview.Pressed)
            {
                ShowPreviewer();
            }
            else
            {
                HidePreviewer();
            }
        }

        protected void WatermarkChanged(object sender, EventArgs e)
        {
            UpdatePreviewer();
        }

        #endregion

        #region Watermark Layout, parameters and properties

        /// <summary>
        /// Builds a new position on each read from the spinners and the current unit. Rotation is
        /// in degrees.
        /// </summary>
        public SellanexPosition WatermarkPosition
        {
            get
            {
                var position = new SellanexPosition();
                position.X = (float)_horizontalPosition.Value;
                position.Y = (float)_verticalPosition.Value;
                position.Unit = PositionUnit;
                position.Rotation = (float)_rotation.Value;
                return position;
            }
        }

        /// <summary>
        /// Converts the percent spinner to a 0–1 fraction, e.g. 100 → 1.0 and 35 → 0.35.
        /// </summary>
        public float WatermarkOpacity => (float)_opacityLevel.Value / 100.0f;

        protected bool LayoutSelected => LayoutGallery.SelectedItem != null;

        /// <summary>
        /// The setter throws InvalidOperationException from First if no PositionUnitValue entry has
        /// the given unit.
        /// </summary>
        public PositionUnit PositionUnit
        {
            get { return _positionUnit; }
            set
            {
                _positionUnit = value;
                _positionUnitCombo.SelectedItem = PositionUnitValue.Values.First(x => x.PositionUnit == value);
            }
        }

        PositionUnit _positionUnit = PositionUnit.Inch;

        /// <summary>
        /// Any state other than Overlay checked reads as Underlay. Setting a value that is neither
        /// one unchecks both, which then reads back as Underlay.
        /// </summary>
        MarkEmbeddingLayer MarkEmbeddingLayer
        {
            get { return Overlay.Checked ? MarkEmbeddingLayer.Overlay : MarkEmbeddingLayer.Underlay; }
            set
            {
                Overlay.Checked = value == MarkEmbeddingLayer.Overlay;
                Underlay.Checked = value == MarkEmbeddingLayer.Underlay;
            }
        }

        /// <summary>
        /// Returns the Tag of the first checked radio in declaration order. If none is checked or
        /// the Tag is null, it falls back to AllPages. The setter leaves the selection unchanged
        /// for unlisted values.
        /// </summary>
        MarkOnPage MarkOnPage
        {
            get { return (MarkOnPage?)(new[] { OnAllPages, OnFirstPage, OnOddPages, OnEvenPages, OnLastPage }.FirstOrDefault(x => x != null && x.Checked))?.Tag ?? MarkOnPage.AllPages; }
            set
            {
                switch (value)
                {
                    case MarkOnPage.AllPages:
                        OnAllPages.Checked = true;
                        break;
                    case MarkOnPage.FirstPage:
                        OnFirstPage.Checked = true;
                        break;
                    case MarkOnPage.EvenPages:
                        OnEvenPages.Checked = true;
                        break;
                    case MarkOnPage.OddPages:
                        OnOddPages.Checked = true;
                        break;
                    case MarkOnPage.LastPage:
                        OnLastPage.Checked = true;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Pushes the current spinner position into the gallery's custom layout on every read. A
        /// hovered gallery item wins over the selection, which lets hovering preview a layout
        /// before it is chosen; the hovered item's Data must be a SellanexLayout or the next line
        /// dereferences null. Opacity, layer and page choice are then written onto the layout it
        /// returns.
        /// </summary>
        protected SellanexLayout WatermarkLayout
        {
            get
            {
                LayoutGallery.SetupCustomLayout(WatermarkPosition);
                var layout = LayoutGallery.HoveredItem is GalleryItem hoveredItem ? hoveredItem.Data as SellanexLayout : LayoutGallery.SelectedLayout;
                layout.Opacity = WatermarkOpacity;
                layout.EmbeddingLayer = MarkEmbeddingLayer;
                layout.MarkOnPage = MarkOnPage;
                return layout;
            }
        }

        #endregion

        #region Utility methods

        /// <summary>
        /// Appends the base page's tip on a new line only when it is non-empty.
        /// </summary>
        protected override string ActionTip
        {
            get
            {
                var s = BatchPDFPro.Properties.Resources.WatermarkPage_ActionTip;
                if (!string.IsNullOrEmpty(base.ActionTip))
                {
                    s += "\r\n" + base.ActionTip;
                }
                return s;
            }
        }

        public override string ActionName => BatchPDFPro.Properties.Resources.WatermarkPage_ActionName;

        public override bool ActionClipEnabled => true;

        /// <summary>
        /// Called by the previewer through RenderEvent, which ShowPreviewer assigns.
        /// </summary>
        protected abstract void RenderPage(XGraphics gfx);

        protected bool IsStampPage
        {
            get
            {
                return this is StampPage;
            }
        }

        /// <summary>
        /// Static, so it is shared by all mark pages: reading HelpTip yields PreviewerTip the first
        /// time and null ever after.
        /// </summary>
        protected static bool HelpTipShown { get; set; }

        protected override string HelpTip
        {
            get
            {
                string tip = HelpTipShown ? null : BatchPDFPro.Properties.Resources.PreviewerTip;
                HelpTipShown = true;
                return tip;
            }
        }

        #endregion

        #region override methods

        protected override bool NeedBackgroundLoading => true;

        public override bool SelectionSensitive => true;

        /// <summary>
        /// Does nothing until components exist. The position controls need both LayoutGroupEnabled
        /// and a custom layout, and preview also needs a selected grid item to operate on.
        /// </summary>
        public override void UpdatePage()
        {
            if (!ComponentsInitialized)
                return;

            Helper.EnableControl(LayoutGroup, LayoutGroupEnabled);
            Helper.EnableControl(LayerGroup, LayoutGroupEnabled);
            EnableLayoutParameters(LayoutGroupEnabled && LayoutGallery.IsCustomLayoutSelected);

            var enable = LayoutGroupEnabled && !string.IsNullOrEmpty(Global.Grid.OperateItem);
            Helper.EnableControl(PreviewGroup, enable);

            base.UpdatePage();
        }

        /// <summary>
        /// Defaults to false, so the layout, layer and preview groups stay disabled until it is set
        /// to true.
        /// </summary>
        protected bool LayoutGroupEnabled;

        /// <summary>
        /// Redraws only when the toggle is pressed and the window is really visible, so value
        /// changes cost nothing while the preview is hidden.
        /// </summary>
        protected void UpdatePreviewer()
        {
            if (Preview.Pressed && Global.MainWindow.Previewer.Visible)
            {
                Global.MainWindow.Previewer.UpdatePreviewer();
            }
        }

        #endregion

        #region Export/Import ActionClip

        protected string MarkTag = "Mark";
        const string LayoutTag = "Layout";
        const string LayoutKindAttr = "Kind";
        const string HorizontalPositionAttr = "Horizontal";
        const string VerticalPositionAttr = "Vertical";
        const string PositionUnitAttr = "PositionUnit";
        const string RotationAttr = "Rotation";
        const string LayerTag = "Layer";
        const string OpacityAttr = "Opacity";
        const string EmbeddingLayerAttr = "EmbeddingLayer";
        const string MarkOnPageAttr = "MarkOnPage";

        /// <summary>
        /// Expects a Layout element; if there is none, the indexer yields null and GetAttribute
        /// then throws. The Layer element is optional.
        /// </summary>
        public override void ImportActionClip(System.Xml.XmlElement actionClipNode)
        {
            base.ImportActionClip(actionClipNode);
            var layoutNode = (System.Xml.XmlElement)actionClipNode.GetElementsByTagName(LayoutTag)[0];
            var kindLiteral = layoutNode.GetAttribute(LayoutKindAttr);
            // Kind must be a SellanexLayoutKind name, matched case-insensitively. Enum.Parse throws
            // on any other value, and this call has no catch.
            var kind = (SellanexLayoutKind)Enum.Parse(typeof(SellanexLayoutKind), kindLiteral, true);
            LayoutGallery.SelectedLayout = SellanexLayout.CreateLayout(kind);

            // Position, rotation and unit are stored only for custom layouts. A failed parse
            // leaves 0, e.g. a missing Horizontal gives X = 0. Floats use the invariant culture,
            // matching ExportActionClip, so "1.5" round-trips as 1.5.
            if (kind == SellanexLayoutKind.Custom)
            {
                float.TryParse(layoutNode.GetAttribute(HorizontalPositionAttr), NumberStyles.Float, CultureInfo.InvariantCulture, out var horizontal);
                float.TryParse(layoutNode.GetAttribute(VerticalPositionAttr), NumberStyles.Float, CultureInfo.InvariantCulture, out var vertical);
                // Rotation is parsed as an int with the current culture, so text such as "45.5"
                // fails and yields 0.
                int.TryParse(layoutNode.GetAttribute(RotationAttr), out var rotation);
                var unitLiteral = layoutNode.GetAttribute(PositionUnitAttr);
                // A missing or unparseable unit falls back to Inch. Unlike Kind, the unit name is
                // matched case-sensitively.
                if (unitLiteral.IsNullOrEmpty())
                {
                    PositionUnit = PositionUnit.Inch;
                }
                else
                {
                    try
                    {
                        PositionUnit = (PositionUnit)Enum.Parse(typeof(PositionUnit), unitLiteral);
                    }
                    catch
                    {
                        PositionUnit = PositionUnit.Inch;
                    }
                }
                _horizontalPosition.Value = (decimal)horizontal;
                _verticalPosition.Value = (decimal)vertical;
                _rotation.Value = (decimal)rotation;
            }

            var layerNode = (System.Xml.XmlElement)actionClipNode.GetElementsByTagName(LayerTag)[0];
            if (layerNode != null)
            {
                // An unparseable Opacity becomes 0, i.e. a fully transparent mark.
                int.TryParse(layerNode.GetAttribute(OpacityAttr), out var opacity);
                _opacityLevel.Value = (decimal)(opacity);
                // Both parses share one try, so a bad EmbeddingLayer also skips MarkOnPage. Either
                // failure keeps the current UI choice.
                try
                {
                    MarkEmbeddingLayer = (MarkEmbeddingLayer)Enum.Parse(typeof(MarkEmbeddingLayer), layerNode.GetAttribute(EmbeddingLayerAttr), true);
                    if (!IsStampPage)
                    {
                        MarkOnPage = (MarkOnPage)Enum.Parse(typeof(MarkOnPage), layerNode.GetAttribute(MarkOnPageAttr), true);
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Takes the kind from WatermarkLayout, so a hovered gallery item's kind is written if one
        /// is hovered. Custom position values use the invariant culture so ImportActionClip reads
        /// them back.
        /// </summary>
        public override void ExportActionClip(System.Xml.XmlElement actionClipNode)
        {
            base.ExportActionClip(actionClipNode);
            var layoutNode = actionClipNode.OwnerDocument.CreateElement(LayoutTag);
            var layout = WatermarkLayout;
            layoutNode.SetAttribute(LayoutKindAttr, layout.Kind.ToString());
            if (layout.Kind == SellanexLayoutKind.Custom)
            {
                layoutNode.SetAttribute(HorizontalPositionAttr,
                                        _horizontalPosition.Value.ToString(System.Globalization.CultureInfo.InvariantCulture));
                layoutNode.SetAttribute(VerticalPositionAttr,
                                        _verticalPosition.Value.ToString(System.Globalization.CultureInfo.InvariantCulture));
                layoutNode.SetAttribute(RotationAttr,
                                        _rotation.Value.ToString(System.Globalization.CultureInfo.InvariantCulture));
                layoutNode.SetAttribute(PositionUnitAttr, PositionUnit.ToString());
            }
            actionClipNode.AppendChild(layoutNode);

            var layerNode = actionClipNode.OwnerDocument.CreateElement(LayerTag);
            layerNode.SetAttribute(OpacityAttr,
                                 _opacityLevel.Value.ToString(System.Globalization.CultureInfo.InvariantCulture));
            layerNode.SetAttribute(EmbeddingLayerAttr, MarkEmbeddingLayer.ToString());
            // Stamp pages write no page choice, mirroring the import side, which also skips it for
            // them.
            if (!IsStampPage)
            {
                layerNode.SetAttribute(MarkOnPageAttr, MarkOnPage.ToString());
            }
            actionClipNode.AppendChild(layerNode);
        }

        #endregion
    }
}
