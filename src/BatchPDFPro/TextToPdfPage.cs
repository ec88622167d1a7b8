/*
 * Ribbon page that converts text files to PDF with a TextConverter, taking the page format, font
 * family, size, colour and encoding from a format group. Font and colour reads prefer the item
 * under the pointer, so options follow what the user hovers. PageOption packs these values into a
 * TextToPdfOption. Action clips save them as a FormatInfo element and restore them from it.
 */
using System.Xml;
using DocumentConverter;
using Elegant.Ui;
using MigraDoc.DocumentObjectModel;
using BatchPDFPro.Properties;
using TextToPdfOption = DocumentConverter.TextToPdfOption;

namespace BatchPDFPro
{
    using System.Drawing;

    internal class TextToPdfPage : DestinationPage<TextToPdfOption>
    {
        private RibbonGroup FormatInfoGroup;
        private Elegant.Ui.ComboBox PageSize;
        private FontFamilyComboBox FontFamily;
        private FontSizeComboBox FontSize;
        private ColorGallery FontColor;
        private Elegant.Ui.TextBox Encoding;

        /// <summary>
        /// Creates the format controls, which InitializeComponent then places and configures.
        /// </summary>
        protected override void NewUpObjects()
        {
            base.NewUpObjects();
            this.FormatInfoGroup = new RibbonGroup();
            this.PageSize = new Elegant.Ui.ComboBox();
            this.FontFamily = new FontFamilyComboBox();
            this.FontSize = new FontSizeComboBox();
            this.Encoding = new Elegant.Ui.TextBox();
            this.FontColor = new ColorGallery();
        }
        /// <summary>
        /// The page size list shows the PageFormat enum values. Encoding starts disabled, so the
        /// user cannot type in it, but ImportActionClip still sets its text.
        /// </summary>
        protected override void InitializeComponent()
        {
            base.InitializeComponent();

            this.BeginInit();
            this.FormatInfoGroup.BeginInit();
            this.FormatInfoGroup.SuspendLayout();
            this.SuspendLayout();

            this.Controls.Add(this.FormatInfoGroup);

            this.FormatInfoGroup.Controls.Add(this.PageSize);
            this.FormatInfoGroup.Controls.Add(this.FontFamily);
            this.FormatInfoGroup.Controls.Add(this.FontSize);
            this.FormatInfoGroup.Controls.Add(this.Encoding);
            this.FormatInfoGroup.Controls.Add(this.FontColor);

            this.FormatInfoGroup.DialogLauncherButtonVisible = false;
            this.FormatInfoGroup.Id = "b24f9aa4-b601-4ee6-b8d8-23aa04dd1da5";
            this.FormatInfoGroup.Location = new System.Drawing.Point(4, 3);
            this.FormatInfoGroup.Name = "FormatInfoGroup";
            this.FormatInfoGroup.Size = new System.Drawing.Size(216, 94);
            this.FormatInfoGroup.TabIndex = 0;
            this.FormatInfoGroup.Text = Resources.TextToPdfPage_FormatInfo;

            this.PageSize.BackColor = System.Drawing.SystemColors.Window;
            this.PageSize.DrawMode = System.Windows.Forms.DrawMode.Normal;
            this.PageSize.DataSource = System.Enum.GetValues(typeof(PageFormat));
            this.PageSize.DroppedDown = false;
            this.PageSize.Editable = false;
            this.PageSize.FormattingEnabled = false;
            this.PageSize.Id = "CFC46844-5E77-49c5-9FAE-C535386CB97B";
            this.PageSize.InformativenessMinimumLevel = "Elegant.Ui.ComboBoxInformativenessLevel:ComboBoxWithLabel";
            this.PageSize.LabelText = Resources.TextToPdfPage_PageSize;
            this.PageSize.Location = new System.Drawing.Point(86, 0);
            this.PageSize.Name = "PageSize";
            this.PageSize.ScreenTip.Caption = Resources.TextToPdfPage_PageSize;
            this.PageSize.ScreenTip.Text = Resources.TextToPdfPage_PageSizeTip;
            this.PageSize.Size = new System.Drawing.Size(122, 23);
            this.PageSize.Sorted = false;
            this.PageSize.TabIndex = 6;
            this.PageSize.Text = "Letter";
            this.PageSize.TextEditorWidth = 153;
            this.FormatInfoGroup.SetVerticallyDistributed(this.PageSize, true);

            this.FontFamily.DisplayMember = "Name";
            this.FontFamily.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.FontFamily.DropDownHeight = 500;
            this.FontFamily.DropDownWidth = 350;
            this.FontFamily.DroppedDown = false;
            this.FontFamily.FormattingEnabled = false;
            this.FontFamily.Id = "2A369F4F-328D-4a04-B75F-1FF97A43072E";
            this.FontFamily.Location = new System.Drawing.Point(4, 26);
            this.FontFamily.Name = "FontFamily";
            this.FontFamily.ScreenTip.Caption = Resources.TextToPdfPage_Font;
            this.FontFamily.ScreenTip.Text = Resources.TextToPdfPage_FontFaceTip;
            this.FontFamily.Size = new System.Drawing.Size(169, 24);
            this.FontFamily.Sorted = false;
            this.FontFamily.TabIndex = 0;
            this.FontFamily.Text = "Arial";
            this.FontFamily.TextEditorWidth = 220;
            this.FormatInfoGroup.SetVerticallyDistributed(this.FontFamily, true);
            this.FormatInfoGroup.SetFlowBreak(this.FontFamily, true);

            this.FontSize.BackColor = System.Drawing.SystemColors.Window;
            this.FontSize.DrawMode = System.Windows.Forms.DrawMode.Normal;
            this.FontSize.DroppedDown = false;
            this.FontSize.FormattingEnabled = false;
            this.FontSize.Id = "182A7F49-DB0E-43f3-98E7-ED7CD038278E";
            this.FontSize.Location = new System.Drawing.Point(1, 0);
            this.FontSize.Name = "FontSize";
            this.FontSize.ScreenTip.Caption = Resources.TextToPdfPage_FontSize;
            this.FontSize.ScreenTip.Text = Resources.TextToPdfPage_FontSizeTip;
            this.FontSize.Size = new System.Drawing.Size(125, 23);
            this.FontSize.Sorted = false;
            this.FontSize.TabIndex = 2;
            this.FontSize.Text = "12";
            this.FontSize.TextEditorWidth = 220;
            this.FormatInfoGroup.SetVerticallyDistributed(this.FontSize, true);

            this.Encoding.BannerText = "Text Encoding (default UTF-8)";
            this.Encoding.Enabled = false;
            this.Encoding.Id = "a6c951d3-9100-4f67-bd6f-50511828e0f8";
            this.Encoding.Location = new System.Drawing.Point(4, 2);
            this.Encoding.Name = "WaterString";
            this.Encoding.Size = new System.Drawing.Size(80, 80);
            this.Encoding.TabIndex = 1;
            this.Encoding.TextEditorWidth = 232;
            this.FormatInfoGroup.SetVerticallyDistributed(this.Encoding, true);
            this.FormatInfoGroup.SetFlowBreak(this.Encoding, true);

            this.FontColor.Id = "B28D36D9-3AC6-4c9f-8B08-E629B9A9BC81";
            this.FontColor.Location = new System.Drawing.Point(48, 0);
            this.FontColor.Name = "FontColor";
            this.FontColor.ScreenTip.Caption = Resources.TextToPdfPage_FontColor;
            this.FontColor.ScreenTip.Text = Resources.TextToPdfPage_FontColorTip;
            this.FontColor.Text = Resources.TextToPdfPage_Color;
            this.FontColor.Size = new System.Drawing.Size(34, 24);
            this.FontColor.TabIndex = 5;

            this.FormatInfoGroup.EndInit();
            this.FormatInfoGroup.ResumeLayout(false);
            this.FormatInfoGroup.PerformLayout();

            this.EndInit();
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

            this.FontColor.SelectedColorChanged += (sender, e) =>
            {
                this.UpdateFontColor();
            };
        }

        /// <summary>
        /// Closes the colour panel when another page becomes current, so it does not stay open over
        /// that page.
        /// </summary>
        public override void OnTabPageChanged()
        {
            base.OnTabPageChanged();
            if (Global.CurrentPage != this)
            {
                this.FontColor.HideColorPanel();
            }
        }

        /// <summary>
        /// Keeps the cached selectedColor and the gallery's selection in step.
        /// </summary>
        private void ChangeSelectedColor(Color color)
        {
            this.selectedColor = color;
            this.FontColor.SelectedColor = color;
        }

        /// <summary>
        /// Caches the hovered colour on every call. Only a non-empty selection replaces
        /// selectedColor and colorName, so an empty selection keeps the last colour, which is black
        /// at start.
        /// </summary>
        private void UpdateFontColor()
        {
            this.hoverColor = this.FontColor.HoveredColor;

            if (this.FontColor.SelectedColor != Color.Empty)
            {
                this.colorName = this.FontColor.SelectedColor.Name;
                this.ChangeSelectedColor(this.FontColor.SelectedColor);
            }
        }

        /// <summary>
        /// TextFontColor prefers hoverColor over selectedColor; colorName is the name saved in
        /// action clips.
        /// </summary>
        private Color hoverColor = Color.Empty;
        private Color selectedColor = Color.Black;
        private string colorName = Color.Black.Name;
        private string defaultFontFamily = "Arial";
        /// <summary>
        /// Order of choice: the hovered font, then the selected font, then the item at
        /// SupposedIndex when that is not -1, and finally Arial.
        /// </summary>
        private FontFamily TextFontFamily
        {
            get
            {
                FontFamily fontFamily = null;

                if (this.FontFamily.HoveredItem != null)
                {
                    fontFamily = (FontFamily)this.FontFamily.HoveredItem;
                    return fontFamily;
                }

                fontFamily = (FontFamily)this.FontFamily.SelectedItem;
                if (fontFamily == null && this.FontFamily.SupposedIndex != -1)
                {
                    fontFamily = (FontFamily)this.FontFamily.Items[this.FontFamily.SupposedIndex];
                }
                fontFamily = fontFamily ?? new FontFamily(defaultFontFamily);
                return fontFamily;
            }
        }

        /// <summary>
        /// Parses the hovered size, or else the typed text. "10.5" gives 10.5; text that does not
        /// parse, such as "abc" or an empty string, gives 12. Parsing uses the current culture.
        /// </summary>
        private float TextFontSize
        {
            get
            {
                float fontSize;
                if (!float.TryParse((this.FontSize.HoveredItem != null ? this.FontSize.HoveredItem.ToString() : this.FontSize.Text), out fontSize))
                {
                    fontSize = 12;
                }
                return fontSize;
            }
        }

        /// <summary>
        /// The cast assumes a PageFormat item is selected in the page size list.
        /// </summary>
        private PageFormat Format
        {
            get
            {
                return (PageFormat)this.PageSize.SelectedItem;
            }
            set
            {
                this.PageSize.SelectedItem = value;
            }
        }

        public override FileFormat[] SourceFormats
        {
            get
            {
                return new[] { FileFormat.PlainText, FileFormat.AllFiles };
            }
        }

        /// <summary>
        /// Each read samples the controls, so a hovered font or colour is captured. The encoding
        /// text is trimmed.
        /// </summary>
        protected override TextToPdfOption PageOption
        {
            get
            {
                TextToPdfOption option = new TextToPdfOption()
                                             {
                                                 PageFormat = this.Format,
                                                 FontName = this.TextFontFamily.Name,
                                                 FontSize = new Unit(this.TextFontSize),
                                                 FontColor = this.TextFontColor,
                                                 Encoding = this.Encoding.Text.Trim()
                                             };

                return option;
            }
        }

        /// <summary>
        /// Refreshes the cached colours first, then uses the hovered colour over the selected one.
        /// As a side effect it records that colour's name in colorName. Alpha is dropped; only R, G
        /// and B reach MigraDoc.
        /// </summary>
        private MigraDoc.DocumentObjectModel.Color TextFontColor
        {
            get
            {
                this.UpdateFontColor();
                var color =  this.hoverColor == Color.Empty ? this.selectedColor : this.hoverColor;
                this.colorName = color.Name;
                return new MigraDoc.DocumentObjectModel.Color(color.R, color.G, color.B);
            }
        }

        public override bool ActionClipEnabled
        {
            get
            {
                return true;
            }
        }

        string formatInfoTag = "FormatInfo";
        string pageFormatAttr = "PageFormat";
        string fontFamilyAttr = "FontFamily";
        string fontSizeAttr = "FontSize";
        string encodingAttr = "Encoding";
        string fontColorAttr = "FontColor";
        string fontColorNameAttr = "FontColorName";
        /// <summary>
        /// Reads the first FormatInfo element. The page format is matched case-insensitively, and
        /// an unknown name throws. Encoding is optional and becomes empty when absent. The colour
        /// comes from its RGB string, and colorName is restored before ChangeSelectedColor.
        /// </summary>
        public override void ImportActionClip(XmlElement actionClipNode)
        {
            base.ImportActionClip(actionClipNode);

            XmlElement formatInfoNode = (XmlElement)actionClipNode.GetElementsByTagName(this.formatInfoTag)[0];

            PageFormat format = (PageFormat)System.Enum.Parse(typeof(PageFormat), formatInfoNode.GetAttribute(this.pageFormatAttr), true);
            this.Format = format;

            this.FontFamily.Text = formatInfoNode.GetAttribute(this.fontFamilyAttr);
            this.FontSize.Text = formatInfoNode.GetAttribute(this.fontSizeAttr);
            this.Encoding.Text = formatInfoNode.HasAttribute(this.encodingAttr) ? formatInfoNode.GetAttribute(this.encodingAttr) : string.Empty;

            var fontColor = Helper.StringToXColor(formatInfoNode.GetAttribute(this.fontColorAttr));
            this.colorName = formatInfoNode.GetAttribute(this.fontColorNameAttr);
            ChangeSelectedColor(fontColor.ToGdiColor());
        }

        public override void ExportActionClip(XmlElement actionClipNode)
        {
            base.ExportActionClip(actionClipNode);

            XmlElement formatInfoNode = actionClipNode.OwnerDocument.CreateElement(this.formatInfoTag);

            // PageFormat
            formatInfoNode.SetAttribute(this.pageFormatAttr, this.Format.ToString());

            // Font
            formatInfoNode.SetAttribute(this.fontFamilyAttr, this.TextFontFamily.Name);
            // Written in the current culture's format, matching the culture-dependent parse in
            // TextFontSize.
            formatInfoNode.SetAttribute(this.fontSizeAttr, this.TextFontSize.ToString());
            formatInfoNode.SetAttribute(this.encodingAttr, this.Encoding.Text.Trim());

            // TextFontColor must be read before the name is written, because it updates colorName
            // to the colour in use.
            var fontColor = this.TextFontColor;
            formatInfoNode.SetAttribute(this.fontColorAttr, Helper.RGBToString(fontColor.R, fontColor.G, fontColor.B));
            formatInfoNode.SetAttribute(this.fontColorNameAttr, this.colorName);

            actionClipNode.AppendChild(formatInfoNode);
        }
    }
}
