/*
 * Builds a ribbon page that collects four page margins and a page orientation for converting
 * HTML-family files to PDF, and hands them to an HTML converter actor. NewUpObjects creates the
 * margin spinners and orientation radio buttons and sets their step and range, and
 * InitializeComponent then places them in two ribbon groups. PageOption reads the controls at call
 * time into an option object with centimetre margin strings. ImportActionClip and ExportActionClip
 * move the same margins and orientation to and from a saved XML node. The controls themselves hold
 * the page's state, with no separate fields mirroring them.
 */
using BatchPDFPro.Actors;
using Elegant.Ui;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using WkHtmlToXSharp;
using NumericUpDown = Elegant.Ui.NumericUpDown;
using RadioButton = Elegant.Ui.RadioButton;

namespace BatchPDFPro
{
    /// <summary>
    /// HTML 到 PDF 页面
    /// </summary>
    class HtmlToPdfPage : DestinationPage<HtmlToPdfOption>
    {
        /// <summary>
        /// 厘米
        /// </summary>
        const string centimeter = "cm";
        /// <summary>
        /// 最大边距
        /// </summary>
        static readonly decimal maxMargin = 10;
        /// <summary>
        /// 边距增量
        /// </summary>
        static readonly decimal marginIncrement = 0.2M;
        /// <summary>
        /// Element and attribute names of the saved XML node; marginTag and orientationTag also
        /// serve as the two group captions, and orientationTag is the radio group name shared by
        /// both orientation buttons.
        /// </summary>
        const string marginTag = "Margin";
        const string topAttr = "Top";
        const string bottomAttr = "Bottom";
        const string leftAttr = "Left";
        const string rightAttr = "Right";
        const string orientationTag = "Orientation";

        /// <summary>
        /// 页边距选项组
        /// </summary>
        RibbonGroup marginGroup;
        /// <summary>
        /// 上边距
        /// </summary>
        NumericUpDown marginTop;
        /// <summary>
        /// 左边距
        /// </summary>
        NumericUpDown marginLeft;
        /// <summary>
        /// 下边距
        /// </summary>
        NumericUpDown marginBottom;
        /// <summary>
        /// 右边距
        /// </summary>
        NumericUpDown marginRight;
        /// <summary>
        /// 页面方向组
        /// </summary>
        RibbonGroup orientationGroup;
        /// <summary>
        /// 纵向按钮
        /// </summary>
        RadioButton portrait;
        /// <summary>
        /// 横向按钮
        /// </summary>
        RadioButton landscape;
        /// <summary>
        /// 页面方向
        /// </summary>
        private PdfOrientation Orientation
        {
            get
            {
                // Any state other than portrait being checked, including neither button checked,
                // reads as Landscape.
                return portrait.Checked ? PdfOrientation.Portrait : PdfOrientation.Landscape;
            }
            set
            {
                // Any value other than Portrait checks the landscape button; only one button is
                // set here, and the other is left to the shared radio group.
                if (value == PdfOrientation.Portrait)
                    portrait.Checked = true;
                else
                    landscape.Checked = true;
            }
        }
        /// <summary>
        /// 允许添加备选项
        /// </summary>
        public override bool ActionClipEnabled
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// HTML文件类型
        /// </summary>
        public override FileFormat SourceFormat
        {
            get
            {
                return FileFormat.HtmlFiles;
            }
        }

        /// <summary>
        /// 支持的输入格式
        /// </summary>
        public override FileFormat[] SourceFormats
        {
            get
            {
                // Accepts the HtmlFiles format that SourceFormat returns, plus two document
                // formats.
                return new FileFormat[] { FileFormat.HtmlFiles, FileFormat.HtmlDocs, FileFormat.XHtmlDocs };
            }
        }


        /// <summary>
        /// 相应的HTML转换选项
        /// </summary>
        protected override HtmlToPdfOption PageOption
        {
            get
            {
                // The invariant culture keeps the decimal separator a dot before "cm" is appended,
                // so a spinner value of 1.2 becomes "1.2cm" under any locale.
                Func<NumericUpDown, string> getMargin = (NumericUpDown numeric) => { return numeric.Value.ToString(System.Globalization.CultureInfo.InvariantCulture) + centimeter; };
                return new HtmlToPdfOption()
                {
                    MarginTop = getMargin(marginTop),
                    MarginBottom = getMargin(marginBottom),
                    MarginLeft = getMargin(marginLeft),
                    MarginRight = getMargin(marginRight),
                    Orientation = Orientation,
                    CanBeParallel = false
                };
            }
        }

        protected override void NewUpObjects()
        {
            // The base objects are created first; SetupNumerics must come after the four spinners
            // exist, since it sets properties on each of them.
            base.NewUpObjects();
            marginGroup = new RibbonGroup();
            marginTop = new NumericUpDown();
            marginLeft = new NumericUpDown();
            marginBottom = new NumericUpDown();
            marginRight = new NumericUpDown();
            orientationGroup = new RibbonGroup();
            portrait = new RadioButton();
            landscape = new RadioButton();

            SetupNumerics();
        }
        /// <summary>
        /// Requires NewUpObjects to have run, because it only configures and adds controls created
        /// there; each BeginInit and SuspendLayout here is matched by an EndInit or ResumeLayout at
        /// the end.
        /// </summary>
        protected override void InitializeComponent()
        {
            base.InitializeComponent();
            ((ISupportInitialize)(marginGroup)).BeginInit();
            ((ISupportInitialize)(orientationGroup)).BeginInit();
            marginGroup.SuspendLayout();
            ((ISupportInitialize)(marginTop)).BeginInit();
            ((ISupportInitialize)(marginLeft)).BeginInit();
            ((ISupportInitialize)(marginBottom)).BeginInit();
            ((ISupportInitialize)(marginRight)).BeginInit();
            orientationGroup.SuspendLayout();
            this.SuspendLayout();
            // 
            // marginGroup
            // 
            this.Controls.Add(this.marginGroup);
            this.Controls.Add(this.orientationGroup);
            this.marginGroup.Controls.Add(this.marginTop);
            this.marginGroup.Controls.Add(this.marginLeft);
            this.marginGroup.Controls.Add(this.marginBottom);
            this.marginGroup.Controls.Add(this.marginRight);
            this.marginGroup.FlowDirection = FlowDirection.TopDown;
            this.marginGroup.Id = "1876cf11-14f0-46e6-8e00-c8bb87142396";
            this.marginGroup.Location = new System.Drawing.Point(4, 3);
            this.marginGroup.Name = "marginGroup";
            this.marginGroup.Size = new System.Drawing.Size(350, 108);
            this.marginGroup.TabIndex = 0;
            this.marginGroup.Text = marginTag;
            this.marginGroup.DialogLauncherButtonVisible = false;
            // 
            // marginTop
            // 
            this.marginTop.BannerTextStyle = FontStyle.Regular;
            this.marginTop.EditorImage = null;
            this.marginTop.Id = "3245001e-d342-4072-9e6a-01e82de104c3";
            this.marginTop.InformativenessMaximumLevel = "Elegant.Ui.NumericUpDownInformativenessLevel:NumericUpDownWithLabel";
            this.marginTop.InformativenessMinimumLevel = "Elegant.Ui.NumericUpDownInformativenessLevel:NumericUpDownWithLabel";
            this.marginTop.LabelText = "Margin Top(cm)";
            this.marginTop.Location = new System.Drawing.Point(4, 11);
            this.marginTop.Name = "marginTop";
            this.marginTop.Size = new System.Drawing.Size(237, 27);
            this.marginTop.TabIndex = 0;
            this.marginTop.TextEditorWidth = 20;
            this.marginGroup.SetVerticallyDistributed(this.marginTop, true);
            // 
            // marginLeft
            // 
            this.marginLeft.BannerTextStyle = FontStyle.Regular;
            this.marginLeft.EditorImage = null;
            this.marginGroup.SetFlowBreak(this.marginLeft, true);
            this.marginLeft.Id = "d1c94289-397c-4e1c-902e-d8115ae1cec5";
            this.marginLeft.InformativenessMaximumLevel = "Elegant.Ui.NumericUpDownInformativenessLevel:NumericUpDownWithLabel";
            this.marginLeft.InformativenessMinimumLevel = "Elegant.Ui.NumericUpDownInformativenessLevel:NumericUpDownWithLabel";
            this.marginLeft.LabelText = "Margin Left(cm)";
            this.marginLeft.Location = new System.Drawing.Point(4, 47);
            this.marginLeft.Name = "marginLeft";
            this.marginLeft.Size = new System.Drawing.Size(236, 27);
            this.marginLeft.TabIndex = 1;
            this.marginLeft.TextEditorWidth = 20;
            this.marginGroup.SetVerticallyDistributed(this.marginLeft, true);
            // 
            // marginBottom
            // 
            this.marginBottom.BannerTextStyle = FontStyle.Regular;
            this.marginBottom.EditorImage = null;
            this.marginBottom.Id = "bb90f741-a000-430a-9b41-2ace09697bbf";
            this.marginBottom.InformativenessMinimumLevel = "Elegant.Ui.NumericUpDownInformativenessLevel:NumericUpDownWithLabel";
            this.marginBottom.LabelText = "Margin Bottom(cm)";
            this.marginBottom.Location = new System.Drawing.Point(243, 11);
            this.marginBottom.Name = "marginBottom";
            this.marginBottom.Size = new System.Drawing.Size(261, 27);
            this.marginBottom.TabIndex = 2;
            this.marginBottom.TextEditorWidth = 20;
            this.marginGroup.SetVerticallyDistributed(this.marginBottom, true);
            // 
            // marginRight
            // 
            this.marginRight.BannerTextStyle = FontStyle.Regular;
            this.marginRight.EditorImage = null;
            this.marginRight.Id = "e71bc276-eb40-4f66-9cc6-fdfb23d25ece";
            this.marginRight.InformativenessMinimumLevel = "Elegant.Ui.NumericUpDownInformativenessLevel:NumericUpDownWithLabel";
            this.marginRight.LabelAreaWidthTemplate = "Margin Bottom(cm)";
            this.marginRight.LabelText = "Margin Right(cm)";
            this.marginRight.Location = new System.Drawing.Point(243, 47);
            this.marginRight.Name = "marginRight";
            this.marginRight.Size = new System.Drawing.Size(246, 27);
            this.marginRight.TabIndex = 3;
            this.marginRight.TextEditorWidth = 20;
            this.marginGroup.SetFlowBreak(this.marginRight, true);
            this.marginGroup.SetVerticallyDistributed(this.marginRight, true);
            // 
            // orientationGroup
            // 
            this.orientationGroup.Controls.Add(this.portrait);
            this.orientationGroup.Controls.Add(this.landscape);
            this.orientationGroup.FlowDirection = FlowDirection.TopDown;
            this.orientationGroup.Id = "fa01b29e-a398-4416-925d-aad1c38fb459";
            this.orientationGroup.Location = new System.Drawing.Point(355, 3);
            this.orientationGroup.Name = "orientationGroup";
            this.orientationGroup.Size = new System.Drawing.Size(105, 108);
            this.orientationGroup.TabIndex = 0;
            this.orientationGroup.Text = orientationTag;
            this.orientationGroup.DialogLauncherButtonVisible = false;
            // 
            // portrait
            // 
            this.portrait.Checked = true;
            this.portrait.Id = "309fba39-2933-4942-af52-1923db582b6c";
            this.portrait.Location = new System.Drawing.Point(100, 119);
            this.portrait.Name = "portrait";
            this.portrait.RadioGroupName = orientationTag;
            this.portrait.Size = new System.Drawing.Size(75, 23);
            this.portrait.TabIndex = 0;
            this.portrait.Text = "Portrait";
            this.orientationGroup.SetVerticallyDistributed(this.portrait, true);
            // 
            // landscape
            // 
            this.landscape.Id = "cfe3de15-20c7-4647-bf45-ead05e11d8de";
            this.landscape.Location = new System.Drawing.Point(100, 171);
            this.landscape.Name = "landscape";
            this.landscape.RadioGroupName = orientationTag;
            this.landscape.Size = new System.Drawing.Size(75, 23);
            this.landscape.TabIndex = 1;
            this.landscape.Text = "Landscape";
            this.orientationGroup.SetFlowBreak(this.landscape, true);
            this.orientationGroup.SetVerticallyDistributed(this.landscape, true);

            ((ISupportInitialize)(this.marginGroup)).EndInit();
            this.marginGroup.ResumeLayout(false);
            this.marginGroup.PerformLayout();
            ((ISupportInitialize)(this.marginTop)).EndInit();
            ((ISupportInitialize)(this.marginLeft)).EndInit();
            ((ISupportInitialize)(this.marginBottom)).EndInit();
            ((ISupportInitialize)(this.marginRight)).EndInit();
            ((ISupportInitialize)(this.orientationGroup)).EndInit();
            this.orientationGroup.ResumeLayout(false);
            this.orientationGroup.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// 配置数字框
        /// </summary>
        private void SetupNumerics()
        {
            // One decimal place with steps of 0.2 from the default minimum, so from 0 the up arrow
            // gives 0.2, 0.4 and so on up to maxMargin, 10.
            marginTop.DecimalPlaces = marginBottom.DecimalPlaces = marginLeft.DecimalPlaces = marginRight.DecimalPlaces = 1;
            marginTop.Increment = marginBottom.Increment = marginLeft.Increment = marginRight.Increment = marginIncrement;
            marginTop.Maximum = marginBottom.Maximum = marginLeft.Maximum = marginRight.Maximum = maxMargin;
        }
        /// <summary>
        /// 设置实行者
        /// </summary>
        protected override void InitializeActor()
        {
            Actor = new HtmlConverter();
        }

        /// <summary>
        /// 设置数值
        /// </summary>
        /// <param name="numeric">数字框</param>
        /// <param name="value">值</param>
        private void SetValueOfNumeric(NumericUpDown numeric,decimal value)
        {
            // A value outside the spinner's range is ignored and the spinner keeps its current
            // value; for example, importing Top="12" leaves the top margin unchanged, because the
            // maximum is 10.
            if (value >= numeric.Minimum && value <= numeric.Maximum)
                numeric.Value = value;
        }

        /// <summary>
        /// 导入备选项节点
        /// </summary>
        /// <param name="actionClipNode">备选项节点</param>
        public override void ImportActionClip(XmlElement actionClipNode)
        {
            // Expects the node to hold a Margin element with all four attributes and an
            // Orientation element; only the first match of each tag among all descendants is read.
            base.ImportActionClip(actionClipNode);
            // 读取Margin节点
            XmlElement margin = (XmlElement)actionClipNode.GetElementsByTagName(marginTag)[0];
            // Parsed with the current culture, which is the same culture ExportActionClip writes
            // with.
            SetValueOfNumeric(marginTop, decimal.Parse(margin.GetAttribute(topAttr)));
            SetValueOfNumeric(marginBottom, decimal.Parse(margin.GetAttribute(bottomAttr)));
            SetValueOfNumeric(marginLeft, decimal.Parse(margin.GetAttribute(leftAttr)));
            SetValueOfNumeric(marginRight, decimal.Parse(margin.GetAttribute(rightAttr)));
            // 读取Orientation节点
            XmlElement orientation = (XmlElement)actionClipNode.GetElementsByTagName(orientationTag)[0];
            // Parses the enum name that ExportActionClip wrote as the element text, such as
            // "Landscape".
            PdfOrientation pdfOrientation = (PdfOrientation)Enum.Parse(typeof(PdfOrientation), orientation.InnerText);
            Orientation = pdfOrientation;
        }

        /// <summary>
        /// 导出备选项节点
        /// </summary>
        /// <param name="actionClipNode">备选项节点</param>
        public override void ExportActionClip(XmlElement actionClipNode)
        {
            // The base writes its part first; then a Margin element with four attributes and an
            // Orientation element with the enum name as text are appended, which is the layout
            // ImportActionClip reads.
            base.ExportActionClip(actionClipNode);

            XmlElement marginElem = actionClipNode.OwnerDocument.CreateElement(marginTag);
            // Written with the current culture and without the "cm" suffix that PageOption adds,
            // so 1.2 is stored as "1.2", or as "1,2" under a comma-decimal locale.
            marginElem.SetAttribute(topAttr, marginTop.Value.ToString());
            marginElem.SetAttribute(bottomAttr, marginBottom.Value.ToString());
            marginElem.SetAttribute(leftAttr, marginLeft.Value.ToString());
            marginElem.SetAttribute(rightAttr, marginRight.Value.ToString());
            actionClipNode.AppendChild(marginElem);

            XmlElement orientationElem = actionClipNode.OwnerDocument.CreateElement(orientationTag);
            orientationElem.InnerText = Orientation.ToString();
            actionClipNode.AppendChild(orientationElem);
        }
    }
}
