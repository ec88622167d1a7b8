/*
 * Builds a ribbon page whose controls set where a mark goes on a PDF page: gallery layout, a
 * custom position with unit and rotation, opacity, foreground or background layer, and which pages
 * receive it. NewUpObjects creates the controls, InitializeComponent configures them, and
 * InstallEventHandlers wires their changes to UpdatePreviewer and UpdatePage. A preview toggle
 * opens the shared main-window previewer on the grid's operate item and hands it RenderPage, which
 * subclasses implement to draw the mark. WatermarkLayout merges the gallery choice with the
 * control values into one SellanexLayout. ImportActionClip and ExportActionClip move the same
 * settings to and from Layout and Layer XML elements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Elegant.Ui;
using PdfSharp.Forms.PagePreview;
using PdfSharp.Drawing;
using System.Xml;

namespace TeltaDex
{
    /// <summary>
    /// Subclasses supply RenderPage and the LayoutGallery; this class only reads LayoutGallery and
    /// never creates it.
    /// </summary>
    abstract class MarkPage : DestinationPage<MarkOption>
    {
        #region tig
        protected RibbonGroup LayoutGroup;
        NumericUpDown _horizontalPosition;
        NumericUpDown _verticalPosition;
        ComboBox _positionUnitCombo;
        Label _verticalPositionDescription;
        NumericUpDown _rotation;
        Label _rotationDescription;
        protected RibbonGroup PreviewGroup;
        protected ToggleButton _preview;

        protected LayoutGallery LayoutGallery;

        protected RibbonGroup LayerGroup;
        NumericUpDown _opacityLevel;
        Label _opacityLevelDescription;
        protected RadioButton _overlay;
        protected RadioButton _underlay;

        protected Separator _separator;
        protected RadioButton _onAllPages;
        protected RadioButton _onFirstPage;
        protected RadioButton _onOddPages;
        protected RadioButton _onEvenPages;
        #endregion

        /// <summary>
        /// Read by UpdatePage to enable the layout and layer groups together, and to gate the
        /// preview group.
        /// </summary>
        protected bool LayoutGroupEnabled;

        /// <summary>
        /// Kept in step with the unit combo by its SelectedIndexChanged handler and by the
        /// PositionUnit setter.
        /// </summary>
        PositionUnit _positionUnit = PositionUnit.Inch;

        // Xml
        static string layoutTag = "Layout";
        /// <summary>
        /// Attribute and element names shared by ImportActionClip and ExportActionClip, so renaming
        /// one breaks reading clips written earlier.
        /// </summary>
        static string layoutKindAttr = "Kind";

        static string horizontalPositionAttr = "Horizontal";
        static string verticalPositionAttr = "Vertical";
        static string positionUnitAttr = "PositionUnit";
        static string rotationAttr = "Rotation";

        static string layerTag = "Layer";
        static string opacityAttr = "Opacity";

        protected string markTag = "Mark";
        static string embeddingLayerAttr = "EmbeddingLayer";
        static string markOnPageAttr = "MarkOnPage";

        protected MarkPage()
        {
        }

        /// <summary>
        /// Static, so it is shared by every MarkPage subclass for the life of the process.
        /// </summary>
        protected static bool HelpTipShown { get; set; }
        public override bool ActionClipEnabled
        {
            get
            {
                return true;
            }
        }
        protected override string HelpTip
        {
            get
            {
                // The first read returns the previewer tip and sets the flag; every later read on
                // any mark page returns null.
                string tip = HelpTipShown ? null : Properties.Resources.PreviewerTip;
                HelpTipShown = true;
                return tip;
            }
        }

        protected override bool NeedBackgroundLoading
        {
            get
            {
                return true;
            }
        }

        #region Override Virtual Methods
        /// <summary>
        /// Only allocates the controls; their properties are set later in InitializeComponent,
        /// which expects these instances to exist.
        /// </summary>
        protected override void NewUpObjects()
        {
            base.NewUpObjects();

            #region 实例化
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
            #endregion
        }
        #endregion

        #region 工程控件负责代码
        /// <summary>
        /// Positions accept -65536 to 65536 in steps of 0.1, rotation accepts -360 to 360, and
        /// opacity starts at 100. The only unit label sits beside the vertical box. The overlay and
        /// underlay radios share one group, and the four page radios share another, so each group
        /// allows a single check. Each page radio carries its MarkOnPage value in Tag, which the
        /// MarkOnPage getter reads back.
        /// </summary>
        protected override void InitializeComponent()
        {
            base.InitializeComponent();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            LayoutGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._horizontalPosition)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._verticalPosition)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._rotation)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PreviewGroup)).BeginInit();
            PreviewGroup.SuspendLayout();
            LayerGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._opacityLevel)).BeginInit();
            this.SuspendLayout();
            // 
            // LayoutGroup
            // 
            this.LayoutGroup.BackColor = System.Drawing.SystemColors.Control;
            this.LayoutGroup.Controls.Add(this._horizontalPosition);
            this.LayoutGroup.Controls.Add(this._verticalPosition);
            this.LayoutGroup.Controls.Add(this._rotation);
            this.LayoutGroup.Controls.Add(_positionUnitCombo);
            this.LayoutGroup.Controls.Add(_verticalPositionDescription);
            this.LayoutGroup.Controls.Add(this._rotationDescription);
            this.LayoutGroup.DialogLauncherButtonVisible = false;
            this.LayoutGroup.Id = "f61e2f70-fa6d-4804-9117-8d32e890ce7a";
            this.LayoutGroup.Location = new System.Drawing.Point(222, 3);
            this.LayoutGroup.Name = "LayoutGroup";
            this.LayoutGroup.Size = new System.Drawing.Size(342, 94);
            this.LayoutGroup.TabIndex = 1;
            this.LayoutGroup.Text = Properties.Resources.WatermarkPage_Layout;
            // 
            // _horizontalPosition
            // 
            this._horizontalPosition.DecimalPlaces = 1;
            this._horizontalPosition.Id = "99f71fe5-aaae-4160-affc-bf218700641f";
            this._horizontalPosition.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this._horizontalPosition.LabelAreaWidthTemplate = Properties.Resources.WatermarkPage_LabelAreaWidthTemplate;
            this._horizontalPosition.LabelText = Properties.Resources.WatermarkPage_Horizontal;
            this._horizontalPosition.Location = new System.Drawing.Point(25, 10);
            this._horizontalPosition.Maximum = new decimal(new int[] {
            65536,
            0,
            0,
            0});
            this._horizontalPosition.Minimum = new decimal(new int[] {
            65536,
            0,
            0,
            -2147483648});
            this._horizontalPosition.Name = "_horizontalPosition";
            this._horizontalPosition.ScreenTip.Caption = Properties.Resources.WatermarkPage_HorizontalPosition;
            this._horizontalPosition.ScreenTip.Text = Properties.Resources.WatermarkPage_HorizontalPositionTip;
            this._horizontalPosition.Size = new System.Drawing.Size(106, 24);
            this._horizontalPosition.TabIndex = 2;
            this._horizontalPosition.TextEditorWidth = 22;
            // 
            // _verticalPosition
            // 
            this._verticalPosition.DecimalPlaces = 1;
            this._verticalPosition.Id = "4E22DBDB-B596-4914-85BC-53D249FE78EA";
            this._verticalPosition.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this._verticalPosition.LabelAreaWidthTemplate = Properties.Resources.WatermarkPage_LabelAreaWidthTemplate;
            this._verticalPosition.LabelText = Properties.Resources.WatermarkPage_Vertical;
            this._verticalPosition.Location = new System.Drawing.Point(25, 42);
            this._verticalPosition.Maximum = new decimal(new int[] {
            65536,
            0,
            0,
            0});
            this._verticalPosition.Minimum = new decimal(new int[] {
            65536,
            0,
            0,
            -2147483648});
            this._verticalPosition.Name = "_verticalPosition";
            this._verticalPosition.ScreenTip.Caption = Properties.Resources.WatermarkPage_VerticalPosition;
            this._verticalPosition.ScreenTip.Text = Properties.Resources.WatermarkPage_VerticalPositionTip;
            this._verticalPosition.Size = new System.Drawing.Size(106, 24);
            this._verticalPosition.TabIndex = 3;
            this._verticalPosition.TextEditorWidth = 22;
            // 
            // _horizontalPositionDescription
            // 
            this._verticalPositionDescription.Id = "78D1A26E-F23E-4cd5-A3A6-941072DCF06E";
            this._verticalPositionDescription.Location = new System.Drawing.Point(132, 42);
            this._verticalPositionDescription.Name = "_horizontalPositionDescription";
            this._verticalPositionDescription.Size = new System.Drawing.Size(10, 24);
            this._verticalPositionDescription.TabIndex = 5;
            this._verticalPositionDescription.Text = Properties.Resources.WatermarkPage_Inch;
            this._verticalPositionDescription.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _rotation
            // 
            this._rotation.Id = "13FC43BC-ED2E-47a7-B036-3337342AB630";
            this._rotation.LabelText = Properties.Resources.WatermarkPage_Rotation;
            this._rotation.LabelAreaWidthTemplate = Properties.Resources.WatermarkPage_LabelAreaWidthTemplate;
            this._rotation.Location = new System.Drawing.Point(151, 10);
            this._rotation.Maximum = new decimal(new int[] {
            360,
            0,
            0,
            0});
            this._rotation.Minimum = new decimal(new int[] {
            360,
            0,
            0,
            -2147483648});
            this._rotation.Name = "_rotation";
            this._rotation.ScreenTip.Caption = Properties.Resources.WatermarkPage_Rotation;
            this._rotation.ScreenTip.Text = Properties.Resources.WatermarkPage_RotationTip;
            this._rotation.Size = new System.Drawing.Size(96, 24);
            this._rotation.TabIndex = 6;
            this._rotation.TextEditorWidth = 22;
            // 
            // PositionUnitCombo
            // 
            this._positionUnitCombo.BackColor = System.Drawing.SystemColors.Window;
            this._positionUnitCombo.DrawMode = System.Windows.Forms.DrawMode.Normal;
            this._positionUnitCombo.DroppedDown = false;
            this._positionUnitCombo.Editable = false;
            this._positionUnitCombo.FormatInfo = null;
            this._positionUnitCombo.FormatString = "";
            this._positionUnitCombo.FormattingEnabled = true;
            this._positionUnitCombo.Id = "75d1b011-3abf-4496-aa2e-217e0f702192";
            this._positionUnitCombo.LabelText = string.Empty;
            this._positionUnitCombo.Location = new System.Drawing.Point(160, 2);
            this._positionUnitCombo.InformativenessMinimumLevel = "Elegant.Ui.ComboBoxInformativenessLevel:ComboBoxWithLabel";
            this._positionUnitCombo.Name = "PositionUnitCombo";
            this._positionUnitCombo.Size = new System.Drawing.Size(158, 24);
            this._positionUnitCombo.Sorted = false;
            this._positionUnitCombo.TabIndex = 10;
            this._positionUnitCombo.Text = global::TeltaDex.Properties.Resources.EncryptPage_NotAllowed;
            this._positionUnitCombo.TextEditorWidth = 10;
            this._positionUnitCombo.Items.AddRange(PositionUnitValue.Values);
            this._positionUnitCombo.SelectedIndex = 0;
            // 
            // _opacityLevel
            // 
            this._opacityLevel.Id = "3B2FAA7C-0E7B-467c-A5AD-8139E4137806";
            this._opacityLevel.LabelText = Properties.Resources.WatermarkPage_Opacity;
            this._opacityLevel.Location = new System.Drawing.Point(151, 42);
            this._opacityLevel.Name = "_opacityLevel";
            this._opacityLevel.ScreenTip.Caption = Properties.Resources.WatermarkPage_OpacityLevel;
            this._opacityLevel.ScreenTip.Text = Properties.Resources.WatermarkPage_OpacityLevelTip;
            this._opacityLevel.Size = new System.Drawing.Size(96, 24);
            this._opacityLevel.TabIndex = 7;
            this._opacityLevel.TextEditorWidth = 22;
            this._opacityLevel.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            // 
            // _rotationDescription
            // 
            this._rotationDescription.Id = "EA0F554A-77BF-40bf-998F-9A43D2C750FF";
            this._rotationDescription.Location = new System.Drawing.Point(248, 10);
            this._rotationDescription.Name = "_rotationDescription";
            this._rotationDescription.Size = new System.Drawing.Size(90, 24);
            this._rotationDescription.TabIndex = 12;
            this._rotationDescription.Text = Properties.Resources.WatermarkPage_Degree;
            this._rotationDescription.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _opacityLevelDescription
            // 
            this._opacityLevelDescription.Id = "17796627-9ABB-4dcf-9740-081B0229414F";
            this._opacityLevelDescription.Location = new System.Drawing.Point(248, 42);
            this._opacityLevelDescription.Name = "_opacityLevelDescription";
            this._opacityLevelDescription.Size = new System.Drawing.Size(10, 24);
            this._opacityLevelDescription.TabIndex = 13;
            this._opacityLevelDescription.Text = Properties.Resources.WatermarkPage_Percentage;
            this._opacityLevelDescription.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _overlay
            // 
            this._overlay.Checked = false;
            this._overlay.Id = "861b2ab8-d24a-479c-972a-2da8c2f67430";
            this._overlay.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._overlay.InformativenessFixedLevel = "Elegant.Ui.ButtonInformativenessLevel:SmallImage";
            this._overlay.Location = new System.Drawing.Point(480, 235);
            this._overlay.Name = "_overlay";
            this._overlay.RadioGroupName = "WatermarkLevel";
            this._overlay.ScreenTip.Caption = Properties.Resources.WatermarkPage_Foreground;
            this._overlay.ScreenTip.Text = Properties.Resources.WatermarkPage_ForegroundTip;
            this._overlay.Size = new System.Drawing.Size(143, 37);
            this._overlay.TabIndex = 12;
            this._overlay.Text = Properties.Resources.WatermarkPage_Foreground;
            this._overlay.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            // 
            // _underlay
            // 
            this._underlay.Checked = true;
            this._underlay.Id = "490e461b-a649-488b-9130-0623b65b80a1";
            this._underlay.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._underlay.InformativenessFixedLevel = "Elegant.Ui.ButtonInformativenessLevel:SmallImage";
            this._underlay.Location = new System.Drawing.Point(480, 273);
            this._underlay.Name = "_underlay";
            this._underlay.RadioGroupName = "WatermarkLevel";
            this._underlay.ScreenTip.Caption = Properties.Resources.WatermarkPage_Background;
            this._underlay.ScreenTip.Text = Properties.Resources.WatermarkPage_BackgroundTip;
            this._underlay.Size = new System.Drawing.Size(143, 37);
            this._underlay.TabIndex = 13;
            this._underlay.Text = Properties.Resources.WatermarkPage_Background;
            this._underlay.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            // 
            // _onAllPages
            // 
            this._onAllPages.Checked = true;
            this._onAllPages.Id = "05a9e97a-e127-4e2c-a9d6-dc92bb5c181d";
            this._onAllPages.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._onAllPages.InformativenessFixedLevel = "Elegant.Ui.ButtonInformativenessLevel:SmallImage";
            this._onAllPages.Location = new System.Drawing.Point(480, 273);
            this._onAllPages.Name = "_onAllPages";
            this._onAllPages.RadioGroupName = "Pages";
            this._onAllPages.Size = new System.Drawing.Size(143, 37);
            this._onAllPages.TabIndex = 14;
            this._onAllPages.Tag = MarkOnPage.AllPages;
            this._onAllPages.Text = Properties.Resources.OnAllPages;
            this.LayerGroup.SetVerticallyDistributed(this._onAllPages, true);
            // 
            // _onFirstPage
            // 
            this._onFirstPage.Checked = false;
            this._onFirstPage.Id = "4fc9a097-160d-4a54-9940-0239956eaea2";
            this._onFirstPage.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._onFirstPage.InformativenessFixedLevel = "Elegant.Ui.ButtonInformativenessLevel:SmallImage";
            this._onFirstPage.Location = new System.Drawing.Point(480, 273);
            this._onFirstPage.Name = "_onFirstPage";
            this._onFirstPage.RadioGroupName = "Pages";
            this._onFirstPage.Size = new System.Drawing.Size(143, 37);
            this._onFirstPage.TabIndex = 15;
            this._onFirstPage.Tag = MarkOnPage.FirstPage;
            this._onFirstPage.Text = "On First Page";
            this.LayerGroup.SetFlowBreak(this._onFirstPage, true);
            this.LayerGroup.SetVerticallyDistributed(this._onFirstPage, true);
            // 
            // _onOddPages
            // 
            this._onOddPages.Checked = false;
            this._onOddPages.Id = "30c840fb-4ec6-4895-abe6-02264f16a9fa";
            this._onOddPages.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._onOddPages.InformativenessFixedLevel = "Elegant.Ui.ButtonInformativenessLevel:SmallImage";
            this._onOddPages.Location = new System.Drawing.Point(480, 273);
            this._onOddPages.Name = "_onOddPages";
            this._onOddPages.RadioGroupName = "Pages";
            this._onOddPages.Size = new System.Drawing.Size(143, 37);
            this._onOddPages.TabIndex = 15;
            this._onOddPages.Tag = MarkOnPage.OddPages;
            this._onOddPages.Text = Properties.Resources.OnOddPages;
            this.LayerGroup.SetVerticallyDistributed(this._onOddPages, true);
            // 
            // _onEvenPages
            // 
            this._onEvenPages.Checked = false;
            this._onEvenPages.Id = "741d7529-c130-4ea2-baff-d2431ef8e48e";
            this._onEvenPages.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._onEvenPages.InformativenessFixedLevel = "Elegant.Ui.ButtonInformativenessLevel:SmallImage";
            this._onEvenPages.Location = new System.Drawing.Point(480, 273);
            this._onEvenPages.Name = "_onEvenPages";
            this._onEvenPages.RadioGroupName = "Pages";
            this._onEvenPages.Size = new System.Drawing.Size(143, 37);
            this._onEvenPages.TabIndex = 16;
            this._onEvenPages.Tag = MarkOnPage.EvenPages;
            this._onEvenPages.Text = Properties.Resources.OnEvenPages;
            this.LayerGroup.SetVerticallyDistributed(this._onEvenPages, true);
            // 
            // PreviewGroup
            // 
            this.PreviewGroup.Controls.Add(this._preview);
            this.PreviewGroup.DialogLauncherButtonVisible = false;
            this.PreviewGroup.Id = Helper.GenerateGuid();
            this.PreviewGroup.Location = new System.Drawing.Point(566, 3);
            this.PreviewGroup.Name = "PreviewGroup";
            this.PreviewGroup.Size = new System.Drawing.Size(71, 94);
            this.PreviewGroup.TabIndex = 3;
            this.PreviewGroup.Text = Properties.Resources.WatermarkPage_PreviewGroup;
            // 
            // _preview
            // 
            this._preview.Id = Helper.GenerateGuid();
            this._preview.LargeImages.Images.AddRange(
            new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", global::TeltaDex.Properties.Resources.Preview)});
            this._preview.Location = new System.Drawing.Point(0, 0);
            this._preview.Name = "WatermarkPreview";
            this._preview.ScreenTip.Caption = Properties.Resources.WatermarkPage_Preview;
            this._preview.ScreenTip.Text = Properties.Resources.WatermarkPage_PreviewTip;
            this._preview.Size = new System.Drawing.Size(48, 48);
            this._preview.SmallImages.Images.AddRange(
                new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", global::TeltaDex.Properties.Resources.Preview)});
            this._preview.TabIndex = 0;
            this._preview.Text = Properties.Resources.WatermarkPage_Preview;
            // 
            // LayerGroup
            // 
            this.LayerGroup.BackColor = System.Drawing.SystemColors.Control;
            this.LayerGroup.Controls.Add(this._opacityLevel);
            this.LayerGroup.Controls.Add(this._overlay);
            this.LayerGroup.Controls.Add(this._underlay);
            this.LayerGroup.Controls.Add(_opacityLevelDescription);
            this.LayerGroup.Controls.Add(_separator);
            this.LayerGroup.Controls.Add(this._onAllPages);
            this.LayerGroup.Controls.Add(this._onFirstPage);
            this.LayerGroup.Controls.Add(this._onOddPages);
            this.LayerGroup.Controls.Add(this._onEvenPages);
            this.LayerGroup.DialogLauncherButtonVisible = false;
            this.LayerGroup.Id = "81435bab-ca12-489a-aa3d-6b2bf3c02fe0";
            this.LayerGroup.Name = "LayoutGroup";
            this.LayerGroup.TabIndex = 20;
            this.LayerGroup.Text = Properties.Resources.WatermarkPage_Layer;

            ((System.ComponentModel.ISupportInitialize)(this.LayoutGroup)).EndInit();
            this.LayoutGroup.ResumeLayout(false);
            this.LayoutGroup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._horizontalPosition)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._verticalPosition)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._rotation)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PreviewGroup)).EndInit();
            this.PreviewGroup.ResumeLayout(false);
            this.PreviewGroup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LayerGroup)).EndInit();
            LayerGroup.ResumeLayout(false);
            LayerGroup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._opacityLevel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        #region 自定义控件负责代码
        /// <summary>
        /// Any value change only refreshes the preview. A gallery selection also runs UpdatePage,
        /// because the custom position controls are enabled only while the custom layout is
        /// selected.
        /// </summary>
        protected override void InstallEventHandlers()
        {
            _preview.PressedChanged += new System.EventHandler(PreviewPressedChanged);
            _horizontalPosition.ValueChanged += new System.EventHandler(CustomLayoutChanged);
            _verticalPosition.ValueChanged += new System.EventHandler(CustomLayoutChanged);
            _rotation.ValueChanged += new System.EventHandler(CustomLayoutChanged);
            _opacityLevel.ValueChanged += new System.EventHandler(CustomLayoutChanged);
            LayoutGallery.SelectedItemChanged += new EventHandler<GallerySelectedItemChangedEventArgs>((sender, e) => 
            {
                UpdatePage();
                UpdatePreviewer();
            });
            LayoutGallery.HoveredItemChanged += new EventHandler<GalleryHoveredItemChangedEventArgs>(GalleryHoveredItemChanged);
            // Mirrors the previewer's visibility onto the toggle, so closing the previewer
            // elsewhere un-presses it.
            Global.MainWindow.Previewer.VisibleChanged += new EventHandler(delegate { _preview.Pressed = Global.MainWindow.Previewer.Visible; });

            // Only _overlay is hooked, but the two radios share a group, so a switch either way
            // fires this. The check uses Global.CurrentPage rather than this page.
            _overlay.CheckedChanged += new EventHandler(delegate
            {
                if (Global.CurrentPage.GetType() == typeof(StampPage))
                {
                    if (_underlay.Checked)
                    {
                        Global.MainWindow.ShowWarning(Properties.Resources.StampAsBackgroundTip);
                    }
                }
                else
                {
                    if (_overlay.Checked)
                    {
                        Global.MainWindow.ShowWarning(Properties.Resources.WatermarkAsForegroundTip);
                    }
                }
            });

            // Changes only the unit, label, step and decimal places. The numbers already in the
            // boxes are not converted, so they are read in the new unit.
            _positionUnitCombo.SelectedIndexChanged += new EventHandler((b, e) =>
                {
                    var positionUnitValue = (PositionUnitValue)_positionUnitCombo.SelectedItem;
                    _positionUnit = positionUnitValue.PositionUnit;
                    _verticalPositionDescription.Text = " " + positionUnitValue.PositionUnitString;
                    _horizontalPosition.Increment = _verticalPosition.Increment = positionUnitValue.Increment;
                    _horizontalPosition.DecimalPlaces = _verticalPosition.DecimalPlaces = positionUnitValue.DecimalPlaces;
                    UpdatePreviewer();
                });
        }

        /// <summary>
        /// Opacity is not included, so it follows LayerGroup's state instead of the custom-layout
        /// choice.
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
        /// Reuses the previewer's informer when it already points at this path. Otherwise it takes
        /// one from the cache or opens the file. On an unreadable file, it shows an error with
        /// {file} replaced by the file name, un-presses the toggle and leaves the previewer as it
        /// was. RenderEvent is reassigned on each show, so the previewer draws whichever mark page
        /// opened it last.
        /// </summary>
        void ShowPreviewer()
        {
            string path=Global.Grid.OperateItem;
            var previewer = Global.MainWindow.Previewer;
            if (previewer.PageInformer == null || previewer.PageInformer.Path != path)
            {
                PdfPageInformer pdfPageInformer = null;
                if (PdfPageInformer.PdfPageInformerCache.ContainsKey(path))
                    pdfPageInformer = PdfPageInformer.PdfPageInformerCache[path];
                else
                    pdfPageInformer = new PdfPageInformer(path);
                if (!pdfPageInformer.IsValid)
                {
                    var warningMessage = Properties.Resources.UnableToOpenFile;
                    var fileName = ZetaLongPaths.ZlpPathHelper.GetFileNameFromFilePath(path);
                    warningMessage = warningMessage.Replace("{file}", fileName);
                    Global.MainWindow.ShowError(warningMessage);
                    _preview.Pressed = false;
                    return;
                }
                previewer.PageInformer = pdfPageInformer;
            }
            // Stamp pages keep the previewer on a single page number.
            previewer.AllowChangePageNo = Global.CurrentPage.GetType() != typeof(StampPage);
            previewer.Show();
            previewer.BringToFront();
            previewer.RenderEvent = new RenderEvent(RenderPage);
            Global.MainWindow.UpdateRibbon();
        }

        /// <summary>
        /// Static because it touches only the shared main window.
        /// </summary>
        static void HidePreviewer()
        {
            Global.MainWindow.Previewer.Hide();
            Global.MainWindow.UpdateRibbon();
        }

        void PreviewPressedChanged(object sender, EventArgs e)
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

        protected void WatermarkChanged(object sender, EventArgs e)
        {
            UpdatePreviewer();
        }

        /// <summary>
        /// Returns before InitializeComponent has run, since the groups do not exist yet.
        /// </summary>
        public override void UpdatePage()
        {
            if (!ComponentsInitialized)
                return;

            // Layout
            EnableLayoutGroup(LayoutGroupEnabled);

            // The preview needs a file path, so the preview group stays disabled while the grid
            // has no operate item, even with the layout enabled.
            bool operateItemSet = LayoutGroupEnabled && !string.IsNullOrEmpty(Global.Grid.OperateItem);
            Helper.EnableControl(PreviewGroup, operateItemSet);

            base.UpdatePage();
        }

        #endregion

        /// <summary>
        /// The layout and layer groups follow the flag directly, while position, unit and rotation
        /// also require the custom layout.
        /// </summary>
        private void EnableLayoutGroup(bool enable)
        {
            Helper.EnableControl(LayoutGroup, enable);
            Helper.EnableControl(LayerGroup, enable);
            EnableLayoutParameters(enable && LayoutGallery.IsCustomLayoutSelected);
        }

        /// <summary>
        /// Both conditions are needed: a pressed toggle with a hidden previewer, or the reverse,
        /// skips rendering.
        /// </summary>
        protected void UpdatePreviewer()
        {
            if (_preview.Pressed && Global.MainWindow.Previewer.Visible)
            {
                Global.MainWindow.Previewer.UpdatePreviewer();
            }
        }

        /// <summary>
        /// Handed to the previewer as its RenderEvent in ShowPreviewer; it receives the XGraphics
        /// of the page being shown.
        /// </summary>
        protected abstract void RenderPage(XGraphics gfx);

        protected bool LayoutSelected
        {
            get
            {
                return LayoutGallery.SelectedItem!=null;
            }
        }

        public override bool SelectionSensitive
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Built fresh on each read from the current box values, converted from decimal to float,
        /// with the current unit.
        /// </summary>
        public SellanexPosition WatermarkPosition
        {
            get {
                return new SellanexPosition()
                {
                    X = (float)_horizontalPosition.Value,
                    Y = (float)_verticalPosition.Value,
                    Unit=PositionUnit,
                    Rotation=(float)_rotation.Value
                };
            }
        }

        public float WatermarkOpacity
        {
            get {
                // Converts percent to a fraction, for example 100 gives 1.0 and 35 gives 0.35.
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
                // Single throws if PositionUnitValue.Values holds no entry, or more than one, for
                // the value.
                _positionUnitCombo.SelectedItem = PositionUnitValue.Values.Single(x => x.PositionUnit == value);
            }
        }

        MarkEmbeddingLayer MarkEmbeddingLayer
        {
            get
            {
                // Anything but a checked overlay reads as Underlay.
                return _overlay.Checked ? MarkEmbeddingLayer.Overlay : MarkEmbeddingLayer.Underlay;
            }
            set
            {
                _overlay.Checked = value == MarkEmbeddingLayer.Overlay;
                _underlay.Checked = value == MarkEmbeddingLayer.Underlay;
            }
        }

        MarkOnPage MarkOnPage
        {
            get
            {
                var buttons = new RadioButton[] { _onAllPages, _onFirstPage, _onOddPages, _onEvenPages };
                // The first checked radio wins, in the order all, first, odd, even. The null test
                // skips radios not yet created, and with none checked the result falls back to
                // AllPages.
                var button = buttons.FirstOrDefault(x => (object)x != null && x.Checked);
                return button == null ? MarkOnPage.AllPages : (MarkOnPage)button.Tag;
            }
            set
            {
                // Values outside these four cases leave the radios unchanged.
                switch (value)
                {
                    case MarkOnPage.AllPages:
                        _onAllPages.Checked = true;
                        break;
                    case MarkOnPage.FirstPage:
                        _onFirstPage.Checked = true;
                        break;
                    case MarkOnPage.EvenPages:
                        _onEvenPages.Checked = true;
                        break;
                    case MarkOnPage.OddPages:
                        _onOddPages.Checked = true;
                        break;
                }
            }
        }

        protected SellanexLayout WatermarkLayout
        {
            get
            {
                // Pushes the current position boxes into the gallery's custom layout before a
                // layout is picked, so a custom choice reflects them.
                LayoutGallery.SetupCustomLayout(WatermarkPosition);
                SellanexLayout mark;
                // A hovered gallery item takes precedence over the selected one, which lets
                // hovering preview a layout without selecting it.
                GalleryItem hoverItem = LayoutGallery.HoveredItem as GalleryItem;
                if (hoverItem != null)
                {
                    mark = hoverItem.Data as SellanexLayout;
                }
                else
                {
                    mark = LayoutGallery.SelectedLayout;
                }
                // Writes opacity, layer and page choice onto the layout object the gallery
                // returned, rather than onto a new one.
                mark.Opacity = WatermarkOpacity;
                mark.EmbeddingLayer = MarkEmbeddingLayer;
                mark.MarkOnPage = MarkOnPage;
                return mark;
            }
        }

        protected override string ActionTip
        {
            get
            {
                string tip = Properties.Resources.WatermarkPage_ActionTip;
                if (!string.IsNullOrEmpty(base.ActionTip))
                {
                    // The base tip, when present, follows on a new line after this page's tip.
                    tip += "\r\n" + base.ActionTip;                   
                }
                return tip;
            }
        }

        public override string ActionName
        {
            get { return Properties.Resources.WatermarkPage_ActionName;  }
        }

        /// <summary>
        /// Reads the first Layout and Layer elements. The layout kind is parsed case-insensitively,
        /// and position, unit and rotation are read only for the custom kind.
        /// </summary>
        public override void ImportActionClip(System.Xml.XmlElement actionClipNode)
        {
            base.ImportActionClip(actionClipNode);

            // layout
            XmlElement layout = (XmlElement)actionClipNode.GetElementsByTagName(layoutTag)[0];
            string layoutKind = layout.GetAttribute(layoutKindAttr);
            SellanexLayoutKind layoutKindValue = (SellanexLayoutKind)Enum.Parse(typeof(SellanexLayoutKind), layoutKind, true);
            LayoutGallery.SelectedLayout = SellanexLayout.CreateLayout(layoutKindValue);
            if (layoutKindValue == SellanexLayoutKind.Custom)
            {
                float horizontalPosition = 0f;
                // TryParse leaves 0 when the attribute is missing or unreadable.
                float.TryParse(layout.GetAttribute(horizontalPositionAttr), out horizontalPosition);
                float verticalPosition = 0f;
                float.TryParse(layout.GetAttribute(verticalPositionAttr), out verticalPosition);
                int rotation = 0;
                int.TryParse(layout.GetAttribute(rotationAttr), out rotation);
                var positionUnitString = layout.GetAttribute(positionUnitAttr);
                // A missing or unparsable unit falls back to Inch. The unit is set before the
                // values, so the step and decimal places for that unit are already in place.
                if (!positionUnitString.IsNullOrEmpty())
                {
                    try
                    {
                        PositionUnit = (PositionUnit)Enum.Parse(
                            typeof(PositionUnit), positionUnitString);
                    }
                    catch
                    {
                        PositionUnit = PositionUnit.Inch;
                    }
                }
                else
                {
                    PositionUnit = PositionUnit.Inch;
                }
                _horizontalPosition.Value = (decimal)horizontalPosition;
                _verticalPosition.Value = (decimal)verticalPosition;
                _rotation.Value = rotation;
            }

            // layer
            XmlElement layer = (XmlElement)actionClipNode.GetElementsByTagName(layerTag)[0];
            if (layer != null)
            {
                int opacity = 100;
                int.TryParse(layer.GetAttribute(opacityAttr), out opacity);
                _opacityLevel.Value = opacity;
                // The embedding layer and page choice share one try, so a bad layer value also
                // skips MarkOnPage, and any parse failure is ignored. Stamp pages never read
                // MarkOnPage.
                try
                {
                    MarkEmbeddingLayer =
                        (MarkEmbeddingLayer)Enum.Parse(typeof(MarkEmbeddingLayer), layer.GetAttribute(embeddingLayerAttr), true);
                    if (!IsStampPage)
                    {
                        MarkOnPage =
                            (MarkOnPage)Enum.Parse(typeof(MarkOnPage), layer.GetAttribute(markOnPageAttr), true);
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Unlike the exact type checks elsewhere in this class, `is` also matches classes derived
        /// from StampPage.
        /// </summary>
        protected bool IsStampPage { get { return this is StampPage; } }

        public override void ExportActionClip(XmlElement actionClipNode)
        {
            base.ExportActionClip(actionClipNode);

            // Layout
            XmlElement layout = actionClipNode.OwnerDocument.CreateElement(layoutTag);
            // The kind comes from WatermarkLayout, the same source the previewer uses; position
            // attributes are written only for the custom kind, matching what ImportActionClip
            // reads.
            SellanexLayout watermarkLayout = WatermarkLayout;
            layout.SetAttribute(layoutKindAttr, watermarkLayout.Kind.ToString());
            if (watermarkLayout.Kind == SellanexLayoutKind.Custom)
            {
                layout.SetAttribute(horizontalPositionAttr, _horizontalPosition.Value.ToString());
                layout.SetAttribute(verticalPositionAttr, _verticalPosition.Value.ToString());
                layout.SetAttribute(rotationAttr, _rotation.Value.ToString());
                layout.SetAttribute(positionUnitAttr, PositionUnit.ToString());
            }
            actionClipNode.AppendChild(layout);

            // Layer
            XmlElement layer = actionClipNode.OwnerDocument.CreateElement(layerTag);
            layer.SetAttribute(opacityAttr, _opacityLevel.Value.ToString());
            layer.SetAttribute(embeddingLayerAttr, MarkEmbeddingLayer.ToString());
            // Stamp pages omit MarkOnPage, which ImportActionClip also skips for them.
            if (!IsStampPage)
            {
                layer.SetAttribute(markOnPageAttr, MarkOnPage.ToString());
            }
            actionClipNode.AppendChild(layer);
        }
    }
}
