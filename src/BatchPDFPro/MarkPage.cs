/*
 * Shared base for ribbon pages that place a mark on PDF pages. It builds the controls for
 * position, unit, rotation, opacity, layer and which pages get the mark, and drives a live
 * previewer from them. NewUpObjects creates the controls, InitializeComponent configures them, and
 * InstallEventHandlers wires them, in that order. Control changes go through UpdatePreviewer,
 * which redraws through the subclass's RenderPage only while the preview toggle is pressed.
 * WatermarkLayout merges the gallery's layout with the layer settings, and ExportActionClip and
 * ImportActionClip round-trip all of it through XML.
 */
using PdfSharp.Drawing;
using PdfSharp.Forms.PagePreview;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Elegant.Ui;
using ZetaLongPaths;
using NumericUpDown = Elegant.Ui.NumericUpDown;
using ComboBox = Elegant.Ui.ComboBox;
using Label = Elegant.Ui.Label;
using RadioButton = Elegant.Ui.RadioButton;


namespace BatchPDFPro
{
    #region MarkPage

    /// <summary>
    /// Subclasses implement RenderPage, which the previewer calls to draw the mark. LayoutGallery
    /// is read here but never created here, so a derived page must assign it before
    /// InstallEventHandlers runs.
    /// </summary>
    abstract class MarkPage : DestinationPage<MarkOption>
    {
        #region Static Fields

        /// <summary>
        /// Static, so every mark page shares it: the previewer tip appears once per process across
        /// all of them, not once per page.
        /// </summary>
        protected static bool HelpTipShown { get; set; }

        #endregion

        #region Constructors

        protected MarkPage()
        {
        }

        #endregion

        #region Designer Controls

        protected RibbonGroup LayoutGroup;
        private NumericUpDown _horizontalPosition;
        private NumericUpDown _verticalPosition;
        private ComboBox _positionUnitCombo;
        private Label _verticalPositionDescription;
        private NumericUpDown _rotation;
        private Label _rotationDescription;
        protected RibbonGroup PreviewGroup;
        protected ToggleButton _preview;
        protected LayoutGallery LayoutGallery;
        protected RibbonGroup LayerGroup;
        private NumericUpDown _opacityLevel;
        private Label _opacityLevelDescription;
        protected RadioButton _overlay;
        protected RadioButton _underlay;
        protected Separator _separator;
        protected RadioButton _onAllPages;
        protected RadioButton _onFirstPage;
        protected RadioButton _onOddPages;
        protected RadioButton _onEvenPages;
        protected RadioButton _onLastPage;
        /// <summary>
        /// Never assigned in this class; UpdatePage reads it to enable the layout group, the layer
        /// group and, together with a selected file, the preview group.
        /// </summary>
        protected bool LayoutGroupEnabled;

        #endregion

        #region Non-designer Controls

        /// <summary>
        /// Starts as Inch. The unit combo handler and the PositionUnit setter keep it in step with
        /// the combo.
        /// </summary>
        private PositionUnit _positionUnit = PositionUnit.Inch;

        #endregion

        #region Non-designer Strings

        /// <summary>
        /// These names form the XML format read and written by ImportActionClip and
        /// ExportActionClip, so renaming one stops previously exported clips from loading that
        /// setting.
        /// </summary>
        string layoutTag = "Layout";
        string layoutKindAttr = "Kind";
        string horizontalPositionAttr = "Horizontal";
        string verticalPositionAttr = "Vertical";
        string positionUnitAttr = "PositionUnit";
        string rotationAttr = "Rotation";
        string layerTag = "Layer";
        string opacityAttr = "Opacity";
        protected string markTag = "Mark";
        string embeddingLayerAttr = "EmbeddingLayer";
        string markOnPageAttr = "MarkOnPage";

        #endregion


        #region UI Initialization

        /// <summary>
        /// New up objects.
        /// </summary>
        protected override void NewUpObjects()
        {
            // Base objects are created first, then this page's ribbon controls, before
            // InitializeComponent configures them.
            base.NewUpObjects();
            LayoutGroup = new RibbonGroup();
            _horizontalPosition = new NumericUpDown();
            _verticalPosition = new NumericUpDown();
            _positionUnitCombo = new ComboBox();
            _verticalPositionDescription = new Label();
            _rotation = new NumericUpDown();
            _rotationDescription = new Label();
            PreviewGroup = new RibbonGroup();
            _preview = new ToggleButton();
            LayerGroup = new RibbonGroup();
            _opacityLevel = new NumericUpDown();
            _opacityLevelDescription = new Label();
            _overlay = new RadioButton();
            _underlay = new RadioButton();
            _separator = new Separator();
            _onAllPages = new RadioButton();
            _onFirstPage = new RadioButton();
            _onOddPages = new RadioButton();
            _onEvenPages = new RadioButton();
            _onLastPage = new RadioButton();
        }

        /// <summary>
        /// Initialize components.
        /// </summary>
        protected override void InitializeComponent()
        {
            base.InitializeComponent();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            LayoutGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(_horizontalPosition)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(_verticalPosition)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(_rotation)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(PreviewGroup)).BeginInit();
            PreviewGroup.SuspendLayout();
            LayerGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(_opacityLevel)).BeginInit();
            SuspendLayout();
            // 
            // LayoutGroup
            // 
            LayoutGroup.BackColor = SystemColors.Control;
            LayoutGroup.Controls.Add(_horizontalPosition);
            LayoutGroup.Controls.Add(_verticalPosition);
            LayoutGroup.Controls.Add(_rotation);
            LayoutGroup.Controls.Add(_positionUnitCombo);
            LayoutGroup.Controls.Add(_verticalPositionDescription);
            LayoutGroup.Controls.Add(_rotationDescription);
            LayoutGroup.DialogLauncherButtonVisible = false;
            LayoutGroup.Id = "f61e2f70-fa6d-4804-9117-8d32e890ce7a";
            LayoutGroup.Location = new Point(222, 3);
            LayoutGroup.Name = "LayoutGroup";
            LayoutGroup.Size = new Size(342, 94);
            LayoutGroup.TabIndex = 1;
            LayoutGroup.Text = Properties.Resources.WatermarkPage_Layout;
            // 
            // LayerGroup
            // 
            LayerGroup.BackColor = SystemColors.Control;
            LayerGroup.Controls.Add(_opacityLevel);
            LayerGroup.Controls.Add(_overlay);
            LayerGroup.Controls.Add(_underlay);
            LayerGroup.Controls.Add(_opacityLevelDescription);
            LayerGroup.Controls.Add(_separator);
            LayerGroup.Controls.Add(_onAllPages);
            LayerGroup.Controls.Add(_onFirstPage);
            LayerGroup.Controls.Add(_onOddPages);
            LayerGroup.Controls.Add(_onEvenPages);
            LayerGroup.Controls.Add(_onLastPage);
            LayerGroup.DialogLauncherButtonVisible = false;
            LayerGroup.Id = "81435bab-ca12-489a-aa3d-6b2bf3c02fe0";
            LayerGroup.Name = "LayoutGroup";
            LayerGroup.TabIndex = 20;
            LayerGroup.Text = Properties.Resources.WatermarkPage_Layer;
            // 
            // _horizontalPosition
            // 
            _horizontalPosition.DecimalPlaces = 1;
            _horizontalPosition.Id = "99f71fe5-aaae-4160-affc-bf218700641f";
            _horizontalPosition.Increment = new Decimal(new int[] { 1, 0, 0, 65536 });
            _horizontalPosition.LabelAreaWidthTemplate = Properties.Resources.WatermarkPage_LabelAreaWidthTemplate;
            _horizontalPosition.LabelText = Properties.Resources.WatermarkPage_Horizontal;
            _horizontalPosition.Location = new System.Drawing.Point(25, 10);
            _horizontalPosition.Maximum = new Decimal(new int[] {
4096 * 16, 0,0,0});
            _horizontalPosition.Minimum = new Decimal(new int[] {
4096 * 16, 0,0, unchecked((int)0x80000000)});
            _horizontalPosition.Name = "_horizontalPosition";
            _horizontalPosition.ScreenTip.Caption = Properties.Resources.WatermarkPage_HorizontalPosition;
            _horizontalPosition.ScreenTip.Text = Properties.Resources.WatermarkPage_HorizontalPositionTip;
            _horizontalPosition.Size = new System.Drawing.Size(106, 24);
            _horizontalPosition.TabIndex = 2;
            _horizontalPosition.TextEditorWidth = 22;
            // 
            // _verticalPosition
            // 
            _verticalPosition.DecimalPlaces = 1;
            _verticalPosition.Id = "4E22DBDB-B596-4914-85BC-53D249FE78EA";
            _verticalPosition.Increment = new Decimal(new int[] { 1, 0, 0, 65536 });
            _verticalPosition.LabelAreaWidthTemplate = Properties.Resources.WatermarkPage_LabelAreaWidthTemplate;
            _verticalPosition.LabelText = Properties.Resources.WatermarkPage_Vertical;
            _verticalPosition.Location = new System.Drawing.Point(25, 42);
            _verticalPosition.Maximum = new Decimal(new int[] {
4096 * 16, 0,0,0});
            _verticalPosition.Minimum = new Decimal(new int[] {
4096 * 16, 0,0, unchecked((int)0x80000000)});
            _verticalPosition.Name = "_verticalPosition";
            _verticalPosition.ScreenTip.Caption = Properties.Resources.WatermarkPage_VerticalPosition;
            _verticalPosition.ScreenTip.Text = Properties.Resources.WatermarkPage_VerticalPositionTip;
            _verticalPosition.Size = new System.Drawing.Size(106, 24);
            _verticalPosition.TabIndex = 3;
            _verticalPosition.TextEditorWidth = 22;
            // 
            // _verticalPositionDescription
            // 
            _verticalPositionDescription.Id = "78D1A26E-F23E-4cd5-A3A6-941072DCF06E";
            _verticalPositionDescription.Location = new System.Drawing.Point(132, 42);
            _verticalPositionDescription.Name = "_horizontalPositionDescription";
            _verticalPositionDescription.Size = new System.Drawing.Size(10, 24);
            _verticalPositionDescription.TabIndex = 5;
            _verticalPositionDescription.Text = Properties.Resources.WatermarkPage_Inch;
            _verticalPositionDescription.TextAlignment = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _rotation
            // 
            _rotation.Id = "13FC43BC-ED2E-47a7-B036-3337342AB630";
            _rotation.LabelText = Properties.Resources.WatermarkPage_Rotation;
            _rotation.LabelAreaWidthTemplate = Properties.Resources.WatermarkPage_LabelAreaWidthTemplate;
            _rotation.Location = new Point(0x97, 10);
            _rotation.Maximum = new Decimal(new int[] { 360, 0, 0, 0 });
            _rotation.Minimum = new Decimal(new int[] { 360, 0, 0, -2147483648 });
            _rotation.Name = "_rotation";
            _rotation.ScreenTip.Caption = Properties.Resources.WatermarkPage_Rotation;
            _rotation.ScreenTip.Text = Properties.Resources.WatermarkPage_RotationTip;
            _rotation.Size = new Size(96, 0x18);
            _rotation.TabIndex = 6;
            _rotation.TextEditorWidth = 0x16;
            // 
            // _positionUnitCombo
            // 
            _positionUnitCombo.BackColor = SystemColors.Window;
            _positionUnitCombo.DrawMode = DrawMode.Normal;
            _positionUnitCombo.DroppedDown = false;
            _positionUnitCombo.Editable = false;
            _positionUnitCombo.FormatInfo = null;
            _positionUnitCombo.FormatString = "";
            _positionUnitCombo.FormattingEnabled = true;
            _positionUnitCombo.Id = "75d1b011-3abf-4496-aa2e-217e0f702192";
            _positionUnitCombo.LabelText = string.Empty;
            _positionUnitCombo.Location = new Point(160, 2);
            _positionUnitCombo.InformativenessMinimumLevel = "Elegant.Ui.ComboBoxInformativenessLevel:ComboBoxWithLabel";
            _positionUnitCombo.Name = "PositionUnitCombo";
            _positionUnitCombo.Size = new System.Drawing.Size(158, 24);
            _positionUnitCombo.Sorted = false;
            _positionUnitCombo.TabIndex = 10;
            _positionUnitCombo.Text = Properties.Resources.EncryptPage_NotAllowed;
            _positionUnitCombo.TextEditorWidth = 10;
            _positionUnitCombo.Items.AddRange(PositionUnitValue.Values);
            _positionUnitCombo.SelectedIndex = 0;
            // 
            // _opacityLevel
            // 
            _opacityLevel.Id = "3B2FAA7C-0E7B-467c-A5AD-8139E4137806";
            _opacityLevel.LabelText = Properties.Resources.WatermarkPage_Opacity;
            _opacityLevel.Location = new System.Drawing.Point(151, 42);
            _opacityLevel.Name = "_opacityLevel";
            _opacityLevel.ScreenTip.Caption = Properties.Resources.WatermarkPage_OpacityLevel;
            _opacityLevel.ScreenTip.Text = Properties.Resources.WatermarkPage_OpacityLevelTip;
            _opacityLevel.Size = new System.Drawing.Size(96, 24);
            _opacityLevel.TabIndex = 7;
            _opacityLevel.TextEditorWidth = 22;
            _opacityLevel.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            // 
            // _rotationDescription
            // 
            _rotationDescription.Id = "EA0F554A-77BF-40bf-998F-9A43D2C750FF";
            _rotationDescription.Location = new System.Drawing.Point(248, 10);
            _rotationDescription.Name = "_rotationDescription";
            _rotationDescription.Size = new System.Drawing.Size(90, 24);
            _rotationDescription.TabIndex = 12;
            _rotationDescription.Text = Properties.Resources.WatermarkPage_Degree;
            _rotationDescription.TextAlignment = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _opacityLevelDescription
            // 
            _opacityLevelDescription.Id = "17796627-9ABB-4dcf-9740-081B0229414F";
            _opacityLevelDescription.Location = new System.Drawing.Point(248, 42);
            _opacityLevelDescription.Name = "_opacityLevelDescription";
            _opacityLevelDescription.Size = new System.Drawing.Size(10, 24);
            _opacityLevelDescription.TabIndex = 13;
            _opacityLevelDescription.Text = Properties.Resources.WatermarkPage_Percentage;
            _opacityLevelDescription.TextAlignment = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _overlay
            // 
            _overlay.Checked = false;
            _overlay.Id = "861b2ab8-d24a-479c-972a-2da8c2f67430";
            _overlay.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            _overlay.InformativenessFixedLevel = "Elegant.Ui.ButtonInformativenessLevel:SmallImage";
            _overlay.Location = new Point(480, 235);
            _overlay.Name = "_overlay";
            _overlay.RadioGroupName = "WatermarkLevel";
            _overlay.ScreenTip.Caption = Properties.Resources.WatermarkPage_Foreground;
            _overlay.ScreenTip.Text = Properties.Resources.WatermarkPage_ForegroundTip;
            _overlay.Size = new Size(0x8f, 0x25);
            _overlay.TabIndex = 12;
            _overlay.Text = Properties.Resources.WatermarkPage_Foreground;
            _overlay.TextImageRelation = TextImageRelation.ImageBeforeText;
            // 
            // _underlay
            // 
            _underlay.Checked = true;
            _underlay.Id = "490e461b-a649-488b-9130-0623b65b80a1";
            _underlay.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            _underlay.InformativenessFixedLevel = "Elegant.Ui.ButtonInformativenessLevel:SmallImage";
            _underlay.Location = new Point(480, 273);
            _underlay.Name = "_underlay";
            _underlay.RadioGroupName = "WatermarkLevel";
            _underlay.ScreenTip.Caption = Properties.Resources.WatermarkPage_Background;
            _underlay.ScreenTip.Text = Properties.Resources.WatermarkPage_BackgroundTip;
            _underlay.Size = new Size(0x8f, 0x25);
            _underlay.TabIndex = 13;
            _underlay.Text = Properties.Resources.WatermarkPage_Background;
            _underlay.TextImageRelation = TextImageRelation.ImageBeforeText;
            // 
            // _onAllPages
            // 
            _onAllPages.Checked = true;
            _onAllPages.Id = "05a9e97a-e127-4e2c-a9d6-dc92bb5c181d";
            _onAllPages.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            _onAllPages.InformativenessFixedLevel = "Elegant.Ui.ButtonInformativenessLevel:SmallImage";
            _onAllPages.Location = new Point(480, 273);
            _onAllPages.Name = "_onAllPages";
            _onAllPages.RadioGroupName = "Pages";
            _onAllPages.Size = new Size(0x8f, 0x25);
            _onAllPages.TabIndex = 14;
            _onAllPages.Tag = MarkOnPage.AllPages;
            _onAllPages.Text = Properties.Resources.OnAllPages;
            LayerGroup.SetVerticallyDistributed(_onAllPages, true);
            // 
            // _onFirstPage
            // 
            _onFirstPage.Checked = false;
            _onFirstPage.Id = "4fc9a097-160d-4a54-9940-0239956eaea2";
            _onFirstPage.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            _onFirstPage.InformativenessFixedLevel = "Elegant.Ui.ButtonInformativenessLevel:SmallImage";
            _onFirstPage.Location = new Point(480, 273);
            _onFirstPage.Name = "_onFirstPage";
            _onFirstPage.RadioGroupName = "Pages";
            _onFirstPage.Size = new Size(0x8f, 0x25);
            _onFirstPage.TabIndex = 15;
            _onFirstPage.Tag = MarkOnPage.FirstPage;
            _onFirstPage.Text = "On First Page";
            LayerGroup.SetFlowBreak(_onFirstPage, true);
            LayerGroup.SetVerticallyDistributed(_onFirstPage, true);
            // 
            // _onOddPages
            // 
            _onOddPages.Checked = false;
            _onOddPages.Id = "30c840fb-4ec6-4895-abe6-02264f16a9fa";
            _onOddPages.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            _onOddPages.InformativenessFixedLevel = "Elegant.Ui.ButtonInformativenessLevel:SmallImage";
            _onOddPages.Location = new Point(480, 273);
            _onOddPages.Name = "_onOddPages";
            _onOddPages.RadioGroupName = "Pages";
            _onOddPages.Size = new Size(0x8f, 0x25);
            _onOddPages.TabIndex = 15;
            _onOddPages.Tag = MarkOnPage.OddPages;
            _onOddPages.Text = Properties.Resources.OnOddPages;
            // 
            // _onEvenPages
            // 
            _onEvenPages.Checked = false;
            _onEvenPages.Id = "741d7529-c130-4ea2-baff-d2431ef8e48e";
            _onEvenPages.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            _onEvenPages.InformativenessFixedLevel = "Elegant.Ui.ButtonInformativenessLevel:SmallImage";
            _onEvenPages.Location = new Point(480, 273);
            _onEvenPages.Name = "_onEvenPages";
            _onEvenPages.RadioGroupName = "Pages";
            _onEvenPages.Size = new Size(0x8f, 0x25);
            _onEvenPages.TabIndex = 16;
            _onEvenPages.Tag = MarkOnPage.EvenPages;
            _onEvenPages.Text = Properties.Resources.OnEvenPages;
            // 
            // _onLastPage
            // 
            _onLastPage.Checked = false;
            _onLastPage.Id = Helper.GenerateGuid();
            _onLastPage.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            _onLastPage.InformativenessFixedLevel = "Elegant.Ui.ButtonInformativenessLevel:SmallImage";
            _onLastPage.Location = new Point(480, 273);
            _onLastPage.Name = "_onLastPage";
            _onLastPage.RadioGroupName = "Pages";
            _onLastPage.Size = new Size(0x8f, 0x25);
            _onLastPage.TabIndex = 17;
            _onLastPage.Tag = MarkOnPage.LastPage;
            _onLastPage.Text = "On Last Page";
            // 
            // PreviewGroup
            // 
            PreviewGroup.Controls.Add(_preview);
            PreviewGroup.DialogLauncherButtonVisible = false;
            PreviewGroup.Id = Helper.GenerateGuid();
            PreviewGroup.Location = new Point(566, 3);
            PreviewGroup.Name = "PreviewGroup";
            PreviewGroup.Size = new Size(0x47, 0x5e);
            PreviewGroup.TabIndex = 3;
            PreviewGroup.Text = Properties.Resources.WatermarkPage_PreviewGroup;
            // 
            // _preview
            // 
            _preview.Id = Helper.GenerateGuid();
            _preview.LargeImages.Images.AddRange(new ControlImage[] {
            new ControlImage("Normal", Properties.Resources.Preview)});
            _preview.Location = new Point(0, 0);
            _preview.Name = "WatermarkPreview";
            _preview.ScreenTip.Caption = Properties.Resources.WatermarkPage_Preview;
            _preview.ScreenTip.Text = Properties.Resources.WatermarkPage_PreviewTip;
            _preview.Size = new Size(0x30, 0x30);
            _preview.SmallImages.Images.AddRange(new ControlImage[] {
            new ControlImage("Normal", Properties.Resources.Preview)});
            _preview.TabIndex = 0;
            _preview.Text = Properties.Resources.WatermarkPage_Preview;
            ((System.ComponentModel.ISupportInitialize)(LayoutGroup)).EndInit();
            LayoutGroup.ResumeLayout(false);
            LayoutGroup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(_horizontalPosition)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(_verticalPosition)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(_rotation)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(PreviewGroup)).EndInit();
            PreviewGroup.ResumeLayout(false);
            PreviewGroup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(LayerGroup)).EndInit();
            LayerGroup.ResumeLayout(false);
            LayerGroup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(_opacityLevel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Install event handlers.
        /// </summary>
        protected override void InstallEventHandlers()
        {
            // The toggle alone decides whether the previewer is shown or hidden.
            _preview.PressedChanged += PreviewPressedChanged;
            // The numeric fields only trigger a redraw; their values are read later through
            // WatermarkPosition and WatermarkOpacity during rendering.
            _horizontalPosition.ValueChanged += CustomLayoutChanged;
            _verticalPosition.ValueChanged += CustomLayoutChanged;
            _rotation.ValueChanged += CustomLayoutChanged;
            _opacityLevel.ValueChanged += CustomLayoutChanged;
            // UpdatePage runs first so that choosing the custom layout enables the position fields
            // before the preview redraws.
            LayoutGallery.SelectedItemChanged += (sender, e) =>
            {
                UpdatePage();
                UpdatePreviewer();
            };
            LayoutGallery.HoveredItemChanged += GalleryHoveredItemChanged;
            // Keeps the toggle matching the previewer when the previewer is shown or hidden by
            // other means.
            Global.MainWindow.Previewer.VisibleChanged += (sender, e) =>
               {
                   _preview.Pressed = Global.MainWindow.Previewer.Visible;
               };
            // Checks Global.CurrentPage rather than this page. On a stamp page the warning fires
            // whenever the background option ends up checked; on other pages, when foreground
            // becomes checked.
            _overlay.CheckedChanged += (sender, e) =>
                {
                    if (Global.CurrentPage is StampPage)
                    {
                        if (_underlay.Checked)
                            Global.MainWindow.ShowWarning(Properties.Resources.StampAsBackgroundTip);
                        return;
                    }

                    if (_overlay.Checked)
                        Global.MainWindow.ShowWarning(Properties.Resources.WatermarkAsForegroundTip);
                };
            // Only the unit, suffix label, increment and decimal places change; the numbers
            // already entered are kept and are read in the new unit.
            _positionUnitCombo.SelectedIndexChanged += (b, e) =>
                {
                    PositionUnitValue pv = (PositionUnitValue)_positionUnitCombo.SelectedItem;
                    _positionUnit = pv.PositionUnit;
                    _verticalPositionDescription.Text = " " + pv.PositionUnitString;
                    _horizontalPosition.Increment = _verticalPosition.Increment = pv.Increment;
                    _horizontalPosition.DecimalPlaces = _verticalPosition.DecimalPlaces = pv.DecimalPlaces;
                    UpdatePreviewer();
                };
        }

        /// <summary>
        /// Enable or disable layout parameters controls
        /// </summary>
        private void EnableLayoutParameters(bool enable)
        {
            // Opacity is left out, so it stays editable for every gallery layout, not just the
            // custom one.
            _horizontalPosition.Enabled = enable;
            _positionUnitCombo.Enabled = enable;
            _verticalPosition.Enabled = enable;
            _rotation.Enabled = enable;
        }

        /// <summary>
        /// Refresh previewer when a layout parameter changed
        /// </summary>
        void CustomLayoutChanged(object sender, EventArgs e)
        {
            UpdatePreviewer();
        }
        /// <summary>
        /// Hovering a gallery item redraws so WatermarkLayout can show the hovered layout before it
        /// is picked.
        /// </summary>
        protected void GalleryHoveredItemChanged(object sender, GalleryHoveredItemChangedEventArgs e)
        {
            UpdatePreviewer();
        }
        private void ShowPreviewer()
        {
            // Previews the grid's current operate item, a file path.
            string filePath = (Global.Grid.OperateItem);
            Previewer previewer = Global.MainWindow.Previewer;
            // Reuses the loaded informer when it already points at this path; otherwise takes one
            // from the cache or opens the file. A newly opened informer is not added to the cache
            // here.
            if (previewer.PageInformer == null || previewer.PageInformer.Path != filePath)
            {
                PdfPageInformer pageInformer = null;
                if (PdfPageInformer.PdfPageInformerCache.ContainsKey(filePath))
                    pageInformer = PdfPageInformer.PdfPageInformerCache[filePath];
                else
                    pageInformer = new PdfPageInformer(filePath);
                // An unreadable file gives an error naming it, releases the toggle and leaves the
                // previewer hidden.
                if (!pageInformer.IsValid)
                {
                    string message = Properties.Resources.UnableToOpenFile;
                    string fileName = ZlpPathHelper.GetFileNameFromFilePath(filePath);
                    message = message.Replace("{file}", fileName);
                    Global.MainWindow.ShowError(message);
                    _preview.Pressed = false;
                    return;
                }

                previewer.PageInformer = pageInformer;
            }
            // Page navigation is turned off in the previewer for stamp pages.
            previewer.AllowChangePageNo = (!(this is StampPage));
            previewer.Show();
            previewer.BringToFront();
            // The render callback is replaced on every show, so the previewer always draws with
            // the page that opened it.
            RenderEvent renderEvent = new RenderEvent(RenderPage);
            previewer.RenderEvent = renderEvent;
            Global.MainWindow.UpdateRibbon();
        }
        /// <summary>
        /// Static because it touches only the shared main window.
        /// </summary>
        static private void HidePreviewer()
        {
            Global.MainWindow.Previewer.Hide();
            Global.MainWindow.UpdateRibbon();
        }
        private void PreviewPressedChanged(object sender, EventArgs e)
        {
            if (_preview.Pressed)
            {
                ShowPreviewer();
            }
            else
            {
                HidePreviewer();
            }
        }


        /// <summary>
        /// Refresh previewer if necessary when watermark setting changed
        /// </summary>
        protected void WatermarkChanged(object sender, EventArgs e)
        {
            UpdatePreviewer();
        }

        public override bool ActionClipEnabled
        {
            get { return true; }
        }
        protected override string HelpTip
        {
            get
            {
                // The first read returns the tip and marks it shown; every later read, on any mark
                // page, returns null.
                var tip = HelpTipShown ? null : Properties.Resources.PreviewerTip;
                HelpTipShown = true;
                return tip;
            }
        }
        protected override bool NeedBackgroundLoading
        {
            get { return true; }
        }

        public override bool SelectionSensitive
        {
            get { return true; }
        }

        public SellanexPosition WatermarkPosition
        {
            get
            {
                // The two position values and the rotation come from the spin boxes as floats, and
                // the unit comes from the PositionUnit property.
                SellanexPosition tp;
                tp.X = (float)_horizontalPosition.Value;
                tp.Y = (float)_verticalPosition.Value;
                tp.Unit = this.PositionUnit;
                tp.Rotation = (float)_rotation.Value;
                return tp;
            }
        }

        public float WatermarkOpacity
        {
            get
            {
                // The spin box holds a percentage; for example, 75 becomes 0.75.
                return (float)_opacityLevel.Value / 100;
            }
        }

        public PositionUnit PositionUnit
        {
            get
            {
                return _positionUnit;
            }
            set
            {
                _positionUnit = value;
                // First throws InvalidOperationException if no entry in PositionUnitValue.Values
                // has that unit. Setting SelectedItem also runs the combo handler, which updates
                // increments and the label.
                _positionUnitCombo.SelectedItem = PositionUnitValue.Values.First(x => x.PositionUnit == value);
            }
        }

        abstract protected void RenderPage(XGraphics gfx);
        protected bool LayoutSelected
        {
            get { return LayoutGallery.SelectedItem != null; }
        }
        private MarkEmbeddingLayer MarkEmbeddingLayer
        {
            get
            {
                return _overlay.Checked ? MarkEmbeddingLayer.Overlay : MarkEmbeddingLayer.Underlay;
            }
            set
            {
                _overlay.Checked = value == MarkEmbeddingLayer.Overlay;
                _underlay.Checked = value == MarkEmbeddingLayer.Underlay;
            }
        }
        private MarkOnPage MarkOnPage
        {
            get
            {
                // The first checked button in this order wins, and its Tag, set in
                // InitializeComponent, gives the value. If none is checked, the result is
                // AllPages.
                var rbs = new[] { _onAllPages, _onFirstPage, _onOddPages, _onEvenPages, _onLastPage };
                var rb = rbs.FirstOrDefault(x => x != null && x.Checked);
                if (rb == null)
                    return MarkOnPage.AllPages;
                return (MarkOnPage)rb.Tag;
            }
            set
            {
                var mop = value;
                // A value outside the five cases returns early and leaves the current choice as it
                // is.
                switch (mop)
                {
                    case MarkOnPage.AllPages: _onAllPages.Checked = true; break;
                    case MarkOnPage.FirstPage: _onFirstPage.Checked = true; break;
                    case MarkOnPage.EvenPages: _onEvenPages.Checked = true; break;
                    case MarkOnPage.OddPages: _onOddPages.Checked = true; break;
                    case MarkOnPage.LastPage: _onLastPage.Checked = true; break;
                    default:
                        return;
                }
            }
        }

        protected SellanexLayout WatermarkLayout
        {
            get
            {
                // The custom layout is refreshed with the current position first. A hovered
                // gallery item's layout is then taken ahead of the selected one, so hovering
                // previews that layout.
                LayoutGallery.SetupCustomLayout(WatermarkPosition);
                SellanexLayout tl;
                var item = LayoutGallery.HoveredItem as GalleryItem;
                if (item != null)
                {
                    tl = item.Data as SellanexLayout;
                }
                else
                {
                    tl = LayoutGallery.SelectedLayout;
                }

                // The layout is a reference type, so these assignments change the object held by
                // the gallery rather than a copy.
                tl.Opacity = WatermarkOpacity;
                tl.EmbeddingLayer = MarkEmbeddingLayer;
                tl.MarkOnPage = MarkOnPage;
                return tl;
            }
        }

        protected override string ActionTip
        {
            get
            {
                string tip = Properties.Resources.WatermarkPage_ActionTip;
                // The base tip, when present, is added on a new line below this page's tip.
                if (!string.IsNullOrEmpty(base.ActionTip))
                {
                    tip += "\r\n" + base.ActionTip;
                }

                return tip;
            }
        }
        public override string ActionName
        {
            get { return Properties.Resources.WatermarkPage_ActionName; }
        }

        protected bool IsStampPage
        {
            get { return this is StampPage; }
        }

        public override void UpdatePage()
        {
            // UpdatePage can be called before the controls exist; it does nothing until then.
            if (!ComponentsInitialized)
                return;

            Helper.EnableControl(LayoutGroup, LayoutGroupEnabled);
            Helper.EnableControl(LayerGroup, LayoutGroupEnabled);
            // The position, unit and rotation fields are editable only for the custom layout.
            EnableLayoutParameters(LayoutGroupEnabled && LayoutGallery.IsCustomLayoutSelected);
            // Preview also needs a file path in the grid, since ShowPreviewer opens that file.
            bool anyFileSelected = LayoutGroupEnabled && !string.IsNullOrEmpty(Global.Grid.OperateItem);
            Helper.EnableControl(PreviewGroup, anyFileSelected);
            base.UpdatePage();
        }
        protected void UpdatePreviewer()
        {
            // Does nothing unless the toggle is pressed and the previewer is visible, so setting
            // changes are cheap while preview is off.
            if (_preview.Pressed && Global.MainWindow.Previewer.Visible)
            {
                Global.MainWindow.Previewer.UpdatePreviewer();
            }
        }
        #endregion

        #region Import/Export

        public override void ImportActionClip(XmlElement actionClipNode)
        {
            base.ImportActionClip(actionClipNode);

            // Reads the first Layout element anywhere under the clip node. Kind is parsed ignoring
            // case and picks a fresh gallery layout.
            XmlElement layoutNode = (XmlElement)actionClipNode.GetElementsByTagName(layoutTag)[0];
            string kindString = layoutNode.GetAttribute(layoutKindAttr);
            SellanexLayoutKind tlk = (SellanexLayoutKind)Enum.Parse(typeof(SellanexLayoutKind), kindString, true);
            LayoutGallery.SelectedLayout = SellanexLayout.CreateLayout(tlk);
            // Numeric values are restored only for the custom kind. Each TryParse that fails
            // leaves 0; for example, a missing Horizontal attribute places the mark at 0.
            if (tlk == SellanexLayoutKind.Custom)
            {
                float h = 0F; float.TryParse(layoutNode.GetAttribute(horizontalPositionAttr), out h);
                float v = 0F; float.TryParse(layoutNode.GetAttribute(verticalPositionAttr), out v);
                int r = 0; int.TryParse(layoutNode.GetAttribute(rotationAttr), out r);
                string positionUnitString = layoutNode.GetAttribute(positionUnitAttr);
                // A missing or unknown unit falls back to Inch. The unit is applied before the
                // values, so the spin boxes already use that unit's increment and decimal places
                // when the numbers are assigned.
                if (!positionUnitString.IsNullOrEmpty())
                    try
                    {
                        PositionUnit = (PositionUnit)(Enum.Parse(typeof(PositionUnit), positionUnitString));
                    }
                    catch
                    {
                        PositionUnit = PositionUnit.Inch;
                    }
                else PositionUnit = PositionUnit.Inch;
                _horizontalPosition.Value = (decimal)h;
                _verticalPosition.Value = (decimal)v;
                _rotation.Value = (decimal)r;
            }
            XmlElement layerNode = (XmlElement)actionClipNode.GetElementsByTagName(layerTag)[0];
            // The Layer element is optional; without it, opacity, layer and page choice keep their
            // current values.
            if (layerNode != null)
            {
                // TryParse writes 0 on failure, so a missing or unreadable Opacity attribute
                // yields 0, not the initial 100.
                int opacity = 100; int.TryParse(layerNode.GetAttribute(opacityAttr), out opacity);
                _opacityLevel.Value = opacity;
                try
                {
                    // One try covers both parses, so a bad EmbeddingLayer also skips MarkOnPage,
                    // and any failure leaves the controls unchanged. Stamp pages never read
                    // MarkOnPage.
                    MarkEmbeddingLayer = (MarkEmbeddingLayer)Enum.Parse(typeof(MarkEmbeddingLayer), layerNode.GetAttribute(embeddingLayerAttr), true);
                    if (!IsStampPage)
                        MarkOnPage = (MarkOnPage)Enum.Parse(typeof(MarkOnPage), layerNode.GetAttribute(markOnPageAttr), true);
                }
                catch
                {
                }
            }
        }
        public override void ExportActionClip(XmlElement actionClipNode)
        {
            base.ExportActionClip(actionClipNode);

            XmlElement layoutNode = actionClipNode.OwnerDocument.CreateElement(layoutTag);
            // Goes through WatermarkLayout, so a gallery item under the mouse at export time
            // decides the exported Kind.
            SellanexLayout tl = WatermarkLayout;
            layoutNode.SetAttribute(layoutKindAttr, tl.Kind.ToString());
            if (tl.Kind == SellanexLayoutKind.Custom)
            {
                // Position and rotation are written only for the custom kind, which is also the
                // only case ImportActionClip reads them back.
                layoutNode.SetAttribute(horizontalPositionAttr, _horizontalPosition.Value.ToString());
                layoutNode.SetAttribute(verticalPositionAttr, _verticalPosition.Value.ToString());
                layoutNode.SetAttribute(rotationAttr, _rotation.Value.ToString());
                layoutNode.SetAttribute(positionUnitAttr, this.PositionUnit.ToString());
            }
            actionClipNode.AppendChild(layoutNode);

            XmlElement layerNode = actionClipNode.OwnerDocument.CreateElement(layerTag);
            // Opacity is written as the 0 to 100 percentage shown, the same form ImportActionClip
            // parses.
            layerNode.SetAttribute(opacityAttr, _opacityLevel.Value.ToString());
            layerNode.SetAttribute(embeddingLayerAttr, this.MarkEmbeddingLayer.ToString());
            // Stamp pages omit MarkOnPage, mirroring the import, which skips it for them.
            if (!IsStampPage)
                layerNode.SetAttribute(markOnPageAttr, this.MarkOnPage.ToString());
            actionClipNode.AppendChild(layerNode);
        }

        #endregion

    }
    #endregion
}
