/*
 * Ribbon page that collects settings for turning plain text into PDF: page format, font family,
 * font size, font colour and encoding. Each setting is read from its control when asked for, and a
 * hovered item wins over the selected one. PageOption gathers these into an option for the
 * TextConverter actor, and ExportActionClip and ImportActionClip write and read them as attributes
 * of a FormatInfo XML element. The colour state kept in _hoverColor, _selectedColor and _colorName
 * is refreshed by UpdateFontColor on gallery events and on every read of TextFontColor.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using BatchPDFPro.Actors;
using BatchPDFPro.Controls;
using BatchPDFPro.FontRelated;
using BatchPDFPro.Properties;
using BatchPDFPro.SellanexGrid;
using BatchPDFPro.Utilities;
using PdfSharpCore.Drawing;
using Image = System.Drawing.Image;
using PageFormat = MigraDocCore.DocumentObjectModel.PageFormat;
using TeltaDex;

namespace BatchPDFPro.SellanexRibbonPages
{
    class TextToPdfPage : DestinationPage<TextToPdfOption>
    {
        /// <summary>
        /// Color.Empty means no colour is hovered, so the selected colour is used.
        /// </summary>
        private Color _hoverColor = Color.Empty;
        private Color _selectedColor = Color.Black;
        private string _colorName = Color.Black.Name;
        private string _defaultFontFamily = "Arial";
        /// <summary>
        /// Element and attribute names used by both export and import; a name changed on one side
        /// stops import from reading what export wrote.
        /// </summary>
        string _formatInfoTag = "FormatInfo";
        string _pageFormatAttr = "PageFormat";
        string _fontFamilyAttr = "FontFamily";
        string _fontSizeAttr = "FontSize";
        string _encodingAttr = "Encoding";
        string _fontColorAttr = "FontColor";
        string _fontColorNameAttr = "FontColorName";


        /// <summary>
        /// Order of choice is the hovered family, then the selected one, then the item at
        /// SupposedIndex when it is not -1, and Arial if all of these are null.
        /// </summary>
        System.Drawing.FontFamily TextFontFamily
        { get
            {
                System.Drawing.FontFamily fontFamily = null;
                if (this._fontFamily.HoveredItem != null)
                {
                    fontFamily = (System.Drawing.FontFamily) this._fontFamily.HoveredItem;
                    return fontFamily;
                }

                fontFamily = (System.Drawing.FontFamily) this._fontFamily.SelectedItem;

                if (fontFamily == null && _fontFamily.SupposedIndex != -1)
                    fontFamily = (System.Drawing.FontFamily) _fontFamily.Items[_fontFamily.SupposedIndex];

                return fontFamily ?? new System.Drawing.FontFamily(_defaultFontFamily);
            }
        }

        float TextFontSize 
        { get
            {
                float result;
                // The hovered size wins over the typed text; unparsable text leaves 0, so "12"
                // gives 12f while "abc" gives 0f.
                float.TryParse(this._fontSize.HoveredItem?.ToString() ?? _fontSize.Text, out result);
                return result;
            }
        }

        PageFormat Format
        {
            get
            {
                // The combo's data source is every PageFormat value, so the selected item casts
                // straight to the enum.
                return (PageFormat) _pageSize.SelectedItem;
            }

            set
            {
               _pageSize.SelectedItem = value;
            }
        }

        Elegant.Ui.RibbonGroup _formatInfoGroup;
        Elegant.Ui.ComboBox _pageSize;
        FontFamilyComboBox _fontFamily;
        FontSizeComboBox _fontSize;
        ColorGallery _fontColor;
        Elegant.Ui.TextBox _encoding;

        public override FileFormat SourceFormat
        {
            get
            {
                return FileFormat.PlainText;
            }
        }

        public override FileFormat[] SourceFormats
        {
            get
            {
                return new FileFormat[] { FileFormat.PlainText, FileFormat.AllFiles };
            }
        }

        /// <summary>
        /// A new option is built on each get, so it matches the controls at that moment.
        /// </summary>
        protected override TextToPdfOption PageOption
        {
            get
            {
                return new TextToPdfOption
                {
                    PageFormat = Format,
                    FontName = TextFontFamily.Name,
                    FontSize = TextFontSize,
                    FontColor = TextFontColor,
                    Encoding = this._encoding.Text.Trim()
                }; 
            }
        }

        MigraDocCore.DocumentObjectModel.Color TextFontColor
        {
            get
            {
                // Refreshes hover and selection from the gallery first, so a colour hovered
                // without any event firing is still picked up.
                UpdateFontColor();
                Color color = _hoverColor == Color.Empty ? _selectedColor : _hoverColor;
                // Keeps the name in step with the colour returned; ExportActionClip relies on this
                // when it writes the name after reading this property.
                _colorName = color.Name;
                return new MigraDocCore.DocumentObjectModel.Color(color.R, color.G, color.B);
            }
        }

        public override bool ActionClipEnabled
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// The controls have to exist before InitializeComponent adds them to the group and sets
        /// them up.
        /// </summary>
        protected override void NewUpObjects()
        {
            base.NewUpObjects();
            _formatInfoGroup = (new Elegant.Ui.RibbonGroup());
            _pageSize = (new Elegant.Ui.ComboBox());
            _fontFamily = new FontFamilyComboBox();
            _fontSize = new FontSizeComboBox();
            _encoding = new Elegant.Ui.TextBox();
            _fontColor = new ColorGallery();
        }

        /// <summary>
        /// Sets defaults of Letter, Arial and size 12, and leaves the encoding box disabled, so the
        /// encoding is empty unless an imported clip fills it.
        /// </summary>
        protected override void InitializeComponent()
        {
            base.InitializeComponent();

            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._formatInfoGroup)).BeginInit();
            this._formatInfoGroup.SuspendLayout();
            this.SuspendLayout();

            // 
            // _formatInfoGroup
            // 
            this.Controls.Add(this._formatInfoGroup);
            this._formatInfoGroup.Controls.Add(this._pageSize);
            this._formatInfoGroup.Controls.Add(this._fontFamily);
            this._formatInfoGroup.Controls.Add(this._fontSize);
            this._formatInfoGroup.Controls.Add(this._encoding);
            this._formatInfoGroup.Controls.Add(this._fontColor);
            this._formatInfoGroup.DialogLauncherButtonVisible = false;
            this._formatInfoGroup.Id = "b24f9aa4-b601-4ee6-b8d8-23aa04dd1da5";
            this._formatInfoGroup.Location = new System.Drawing.Point(4, 3);
            this._formatInfoGroup.Name = "_formatInfoGroup";
            this._formatInfoGroup.Size = new System.Drawing.Size(216, 94);
            this._formatInfoGroup.TabIndex = 0;
            this._formatInfoGroup.Text = Resources.TextToPdfPage_FormatInfo;

            // 
            // _pageSize
            // 
            this._pageSize.BackColor = System.Drawing.SystemColors.Window;
            this._pageSize.DrawMode = System.Windows.Forms.DrawMode.Normal;
            this._pageSize.DataSource = Enum.GetValues(typeof(PageFormat));
            this._pageSize.DroppedDown = false;
            this._pageSize.Editable = false;
            this._pageSize.FormattingEnabled = false;
            this._pageSize.Id = "CFC46844-5E77-49c5-9FAE-C535386CB97B";
            this._pageSize.InformativenessMinimumLevel = "Elegant.Ui.ComboBoxInformativenessLevel:ComboBoxWithLabel";
            this._pageSize.LabelText = Resources.TextToPdfPage_PageSize;
            this._pageSize.Location = new System.Drawing.Point(86, 0);
            this._pageSize.Name = "_pageSize";
            this._pageSize.ScreenTip.Caption = Resources.TextToPdfPage_PageSize;
            this._pageSize.ScreenTip.Text = Resources.TextToPdfPage_PageSizeTip;
            this._pageSize.Size = new System.Drawing.Size(122, 23);
            this._pageSize.Sorted = false;
            this._pageSize.TabIndex = 6;
            this._pageSize.Text = "Letter";
            this._pageSize.TextEditorWidth = 153;
            this._formatInfoGroup.SetVerticallyDistributed(this._pageSize, true);

            // 
            // _fontFamily
            // 
            _fontFamily.DisplayMember = "Name";
            this._fontFamily.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this._fontFamily.DropDownHeight = 500;
            this._fontFamily.DropDownWidth = 350;
            this._fontFamily.DroppedDown = false;
            this._fontFamily.FormattingEnabled = false;
            this._fontFamily.Id = "2A369F4F-328D-4a04-B75F-1FF97A43072E";
            this._fontFamily.Location = new System.Drawing.Point(4, 26);
            this._fontFamily.Name = "FontFamily";
            this._fontFamily.ScreenTip.Caption = Resources.TextToPdfPage_Font;
            this._fontFamily.ScreenTip.Text = Resources.TextToPdfPage_FontFaceTip;
            this._fontFamily.Size = new System.Drawing.Size(169, 24);
            this._fontFamily.Sorted = false;
            this._fontFamily.TabIndex = 0;
            this._fontFamily.Text = "Arial";
            this._fontFamily.TextEditorWidth = 220;
            this._formatInfoGroup.SetVerticallyDistributed(this._fontFamily, true);
            this._formatInfoGroup.SetFlowBreak(this._fontFamily, true);

            // 
            // _fontSize
            // 
            this._fontSize.BackColor = System.Drawing.SystemColors.Window;
            this._fontSize.DrawMode = System.Windows.Forms.DrawMode.Normal;
            this._fontSize.DroppedDown = false;
            this._fontSize.FormattingEnabled = false;
            this._fontSize.Id = "182A7F49-DB0E-43f3-98E7-ED7CD038278E";
            this._fontSize.Location = new System.Drawing.Point(1, 0);
            this._fontSize.Name = "_fontSize";
            this._fontSize.ScreenTip.Caption = Resources.TextToPdfPage_FontSize;
            this._fontSize.ScreenTip.Text = Resources.TextToPdfPage_FontSizeTip;
            this._fontSize.Size = new System.Drawing.Size(125, 23);
            this._fontSize.Sorted = false;
            this._fontSize.TabIndex = 2;
            this._fontSize.Text = "12";
            this._fontSize.TextEditorWidth = 220;
            this._formatInfoGroup.SetVerticallyDistributed(this._fontSize, true);

            // 
            // _encoding
            // 
            this._encoding.BannerText = "Text Encoding (default UTF-8)";
            this._encoding.Enabled = false;
            this._encoding.Id = "a6c951d3-9100-4f67-bd6f-50511828e0f8";
            this._encoding.Location = new System.Drawing.Point(4, 2);
            this._encoding.Name = "WaterString";
            this._encoding.Size = new System.Drawing.Size(80, 80);
            this._encoding.TabIndex = 1;
            this._encoding.TextEditorWidth = 232;

            this._formatInfoGroup.SetVerticallyDistributed(this._encoding, true);
            this._formatInfoGroup.SetFlowBreak(this._encoding, true);

            // 
            // _fontColor
            // 
            this._fontColor.Id = "B28D36D9-3AC6-4c9f-8B08-E629B9A9BC81";
            this._fontColor.Location = new System.Drawing.Point(48, 0);
            this._fontColor.Name = "_fontColor";
            this._fontColor.ScreenTip.Caption = Resources.TextToPdfPage_FontColor;
            this._fontColor.ScreenTip.Text = Resources.TextToPdfPage_FontColorTip;
            this._fontColor.Text = Resources.TextToPdfPage_Color;
            this._fontColor.Size = new System.Drawing.Size(34, 24);
            this._fontColor.TabIndex = 5;

            ((System.ComponentModel.ISupportInitialize)(this._formatInfoGroup)).EndInit();
            this._formatInfoGroup.ResumeLayout(false);
            this._formatInfoGroup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        protected override void InitializeActor()
        {
            Actor = new TextConverter();
        }

        protected override void InstallEventHandlers()
        {
            base.InstallEventHandlers();
            this._fontColor.SelectedColorChanged += OnFontColorChanged;
        }

        private void OnFontColorChanged(object sender, PJLControls.ColorChangedEventArgs e)
        {
            UpdateFontColor();
        }

        public override void OnTabPageChanged()
        {
            base.OnTabPageChanged();
            // Closes the colour panel when another page becomes current, so it does not stay open
            // over that page.
            if (Global.CurrentPage != this)
                _fontColor.HideColorPanel();
        }

        private void ChangeSelectedColor(Color color)
        {
            // Both the field and the gallery are set, so later reads through UpdateFontColor see
            // the same colour.
            _selectedColor = color;
            _fontColor.SelectedColor = color;
        }

        private void UpdateFontColor()
        {
            this._hoverColor = _fontColor.HoveredColor;
            // An empty gallery selection leaves _selectedColor at its last value, which starts as
            // black.
            if (_fontColor.SelectedColor != Color.Empty)
            {
                this._colorName = _fontColor.SelectedColor.Name;
                ChangeSelectedColor(_fontColor.SelectedColor);
            }
        }

        public override void ImportActionClip(XmlElement actionClipNode)
        {
            base.ImportActionClip(actionClipNode);

            // Needs at least one FormatInfo element and reads only the first one.
            XmlElement info = (XmlElement)actionClipNode.GetElementsByTagName(_formatInfoTag)[0];
            // Case is ignored, so "letter" and "Letter" give the same format.
            PageFormat format = (PageFormat)Enum.Parse(typeof(PageFormat), info.GetAttribute(_pageFormatAttr), true);

            Format = format;
            _fontFamily.Text = info.GetAttribute(_fontFamilyAttr);
            _fontSize.Text = info.GetAttribute(_fontSizeAttr);
            // A missing encoding attribute gives an empty encoding.
            _encoding.Text = info.HasAttribute(_encodingAttr) ? info.GetAttribute(_encodingAttr) : string.Empty;
            PdfSharpCore.Drawing.XColor color = Helper.StringToXColor(info.GetAttribute(_fontColorAttr));
            // Set before ChangeSelectedColor so the name stored in the clip comes through with the
            // colour.
            _colorName = info.GetAttribute(_fontColorNameAttr);
            ChangeSelectedColor(color.ToGdiColor());
        }

        public override void ExportActionClip(XmlElement actionClipNode)
        {
            base.ExportActionClip(actionClipNode);

            XmlElement info = actionClipNode.OwnerDocument.CreateElement(_formatInfoTag);

            info.SetAttribute(_pageFormatAttr, Format.ToString());
            info.SetAttribute(_fontFamilyAttr, TextFontFamily.Name);
            info.SetAttribute(_fontSizeAttr, TextFontSize.ToString());
            info.SetAttribute(_encodingAttr, this._encoding.Text.Trim());

            // Reading this property also updates _colorName, so it has to come before the name
            // attribute is written below.
            MigraDocCore.DocumentObjectModel.Color color = TextFontColor;
            info.SetAttribute(_fontColorAttr, Helper.RGBToString(color.R, color.G, color.B));
            info.SetAttribute(_fontColorNameAttr, _colorName);

            actionClipNode.AppendChild(info);
        }
    }
}
