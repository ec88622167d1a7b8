/*
 * Ribbon page that converts HTML, HTML docs or XHTML files to PDF through an HtmlConverter actor.
 * It offers four margin spinners in centimetres and a portrait or landscape choice. PageOption
 * turns these controls into an HtmlToPdfOption. ExportActionClip writes the same values into an
 * XML action clip as Margin attributes and Orientation text, and ImportActionClip reads them back
 * into the controls. NewUpObjects must run before SetupNumerics and InitializeComponent, because
 * both dereference the controls it creates.
 */
using System;
using System.Globalization;
using Elegant.Ui;
using WkHtmlToXSharp;
using System.Drawing;
using BatchPDFPro.Actors;
using BatchPDFPro.Utilities;
using System.Xml;

namespace BatchPDFPro.SellanexRibbonPages
{
    class HtmlToPdfPage : DestinationPage<HtmlToPdfOption>
    {
        private RibbonGroup _marginGroup;
        private NumericUpDown _marginTop;
        private NumericUpDown _marginLeft;
        private NumericUpDown _marginBottom;
        private NumericUpDown _marginRight;
        private RibbonGroup _orientationGroup;
        private RadioButton _portrait;
        private RadioButton _landscape;
        private const string Centimeter = "cm";
        /// <summary>
        /// Upper bound, in centimetres, applied to all four margin spinners by SetupNumerics.
        /// </summary>
        private static readonly decimal MaxMargin = 10;
        /// <summary>
        /// Step for the spinner arrows. With one decimal place, stepping from 0 gives 0.2, 0.4 and
        /// so on.
        /// </summary>
        private static readonly decimal MarginIncrement = 0.2M;
        private const string MarginTag = "Margin";

        private const string TopAttr = "Top";
        private const string BottomAttr = "Bottom";
        private const string LeftAttr = "Left";
        private const string RightAttr = "Right";

        /// <summary>
        /// Used three times: as the orientation group's caption, as the shared RadioGroupName of
        /// both radio buttons, and as the XML element name in action clips.
        /// </summary>
        private const string OrientationTag = "Orientation";

        #region Base Members

        /// <summary>
        /// Returns true, so this page exposes the Margin and Orientation settings that
        /// ImportActionClip and ExportActionClip read and write.
        /// </summary>
        public override bool ActionClipEnabled
        {
            get
            {
                return true;
            }
        }

        public override FileFormat SourceFormat
        {
            get
            {
                return FileFormat.HtmlFiles;
            }
        }

        public override FileFormat[] SourceFormats
        {
            get
            {
                return new[] { FileFormat.HtmlFiles, FileFormat.HtmlDocs, FileFormat.XHtmlDocs };
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Portrait is derived solely from _portrait.Checked, and anything else reads as Landscape.
        /// The setter checks only one button and relies on the shared radio group to clear the
        /// other.
        /// </summary>
        private PdfOrientation Orientation
        {
            get
            {
                return _portrait.Checked ? PdfOrientation.Portrait : PdfOrientation.Landscape;
            }

            set
            {
                if (value == PdfOrientation.Portrait)
                    _portrait.Checked = true;
                else
                    _landscape.Checked = true;
            }
        }

        /// <summary>
        /// Called for every value read, so each read builds a fresh option from the current control
        /// state.
        /// </summary>
        protected override HtmlToPdfOption PageOption
        {
            get
            {
                // The unit is appended to the numeric value as text in the invariant culture. A
                // value of 2.4 gives "2.4cm".
                string NumericToMarginValue(NumericUpDown numeric)
                {
                    return numeric.Value.ToString(CultureInfo.InvariantCulture) + Centimeter;
                }

                return new HtmlToPdfOption
                           {
                               MarginTop = NumericToMarginValue(_marginTop),
                               MarginBottom = NumericToMarginValue(_marginBottom),
                               MarginLeft = NumericToMarginValue(_marginLeft),
                               MarginRight = NumericToMarginValue(_marginRight),
                               Orientation = Orientation,
                               CanBeParallel = false  // Parallel feature doesn't support html
                           };
            }
        }

        #endregion

        #region Initializing

        /// <summary>
        /// SetupNumerics must come after the four NumericUpDown instances are created, because it
        /// sets their properties directly.
        /// </summary>
        protected override void NewUpObjects()
        {
            base.NewUpObjects();

            _marginGroup = new RibbonGroup();
            _marginTop = new NumericUpDown();
            _marginLeft = new NumericUpDown();
            _marginBottom = new NumericUpDown();
            _marginRight = new NumericUpDown();

            _orientationGroup = new RibbonGroup();
            _portrait = new RadioButton();
            _landscape = new RadioButton();

            SetupNumerics();
        }

        protected override void InitializeComponent()
        {
            base.InitializeComponent();
            
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(_marginGroup)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(_orientationGroup)).BeginInit();
            _marginGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(_marginTop)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(_marginLeft)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(_marginBottom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(_marginRight)).BeginInit();
            _orientationGroup.SuspendLayout();
            SuspendLayout();

            // Add member control to this control
            Controls.Add(_marginGroup);
            Controls.Add(_orientationGroup);

            _marginGroup.Controls.Add(_marginTop);
            _marginGroup.Controls.Add(_marginLeft);
            _marginGroup.Controls.Add(_marginBottom);
            _marginGroup.Controls.Add(_marginRight);
            _marginGroup.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            _marginGroup.Id = "1876cf11-14f0-46e6-8e00-c8bb87142396";
            _marginGroup.Location = new System.Drawing.Point(4, 3);
            _marginGroup.Name = "_marginGroup";
            _marginGroup.Size = new System.Drawing.Size(350, 108);
            _marginGroup.TabIndex = 0;
            _marginGroup.Text = "Margin";
            _marginGroup.DialogLauncherButtonVisible = false;
            // 
            // _marginTop
            // 
            _marginTop.BannerTextStyle = System.Drawing.FontStyle.Regular;
            _marginTop.EditorImage = null;
            _marginTop.Id = "3245001e-d342-4072-9e6a-01e82de104c3";
            _marginTop.InformativenessMaximumLevel = "Elegant.Ui.NumericUpDownInformativenessLevel:NumericUpDownWithLabel";
            _marginTop.InformativenessMinimumLevel = "Elegant.Ui.NumericUpDownInformativenessLevel:NumericUpDownWithLabel";
            _marginTop.LabelText = "Margin Top(cm)";
            _marginTop.Location = new System.Drawing.Point(4, 11);
            _marginTop.Name = "_marginTop";
            _marginTop.Size = new System.Drawing.Size(237, 27);
            _marginTop.TabIndex = 0;
            _marginTop.TextEditorWidth = 40;
            _marginGroup.SetVerticallyDistributed(_marginTop, true);
            // 
            // _marginLeft
            // 
            _marginLeft.BannerTextStyle = System.Drawing.FontStyle.Regular;
            _marginLeft.EditorImage = null;
            _marginGroup.SetFlowBreak(_marginLeft, true);
            _marginLeft.Id = "d1c94289-397c-4e1c-902e-d8115ae1cec5";
            _marginLeft.InformativenessMaximumLevel = "Elegant.Ui.NumericUpDownInformativenessLevel:NumericUpDownWithLabel";
            _marginLeft.InformativenessMinimumLevel = "Elegant.Ui.NumericUpDownInformativenessLevel:NumericUpDownWithLabel";
            _marginLeft.LabelText = "Margin Left(cm)";
            _marginLeft.Location = new System.Drawing.Point(4, 47);
            _marginLeft.Name = "_marginLeft";
            _marginLeft.Size = new System.Drawing.Size(236, 27);
            _marginLeft.TabIndex = 1;
            _marginLeft.TextEditorWidth = 40;
            _marginGroup.SetVerticallyDistributed(_marginLeft, true);
            // 
            // _marginBottom
            // 
            _marginBottom.BannerTextStyle = System.Drawing.FontStyle.Regular;
            _marginBottom.EditorImage = null;
            _marginBottom.Id = "bb90f741-a000-430a-9b41-2ace09697bbf";
            _marginBottom.InformativenessMinimumLevel = "Elegant.Ui.NumericUpDownInformativenessLevel:NumericUpDownWithLabel";
            _marginBottom.LabelText = "Margin Bottom(cm)";
            _marginBottom.Location = new System.Drawing.Point(243, 11);
            _marginBottom.Name = "_marginBottom";
            _marginBottom.Size = new System.Drawing.Size(350, 27);
            _marginBottom.TabIndex = 2;
            _marginBottom.TextEditorWidth = 40;
            _marginGroup.SetVerticallyDistributed(_marginBottom, true);
            // 
            // _marginRight
            // 
            _marginRight.BannerTextStyle = System.Drawing.FontStyle.Regular;
            _marginRight.EditorImage = null;
            _marginRight.Id = "e71bc276-eb40-4f66-9cc6-fdfb23d25ece";
            _marginRight.InformativenessMinimumLevel = "Elegant.Ui.NumericUpDownInformativenessLevel:NumericUpDownWithLabel";
            _marginRight.LabelAreaWidthTemplate = "Margin Bottom(cm)";
            _marginRight.LabelText = "Margin Right(cm)";
            _marginRight.Location = new System.Drawing.Point(243, 47);
            _marginRight.Name = "_marginRight";
            _marginRight.Size = new System.Drawing.Size(350, 27);
            _marginRight.TabIndex = 3;
            _marginRight.TextEditorWidth = 40;
            _marginGroup.SetFlowBreak(_marginRight, true);
            _marginGroup.SetVerticallyDistributed(_marginRight, true);
            // 
            // _orientationGroup
            // 
            _orientationGroup.Controls.Add(_portrait);
            _orientationGroup.Controls.Add(_landscape);
            _orientationGroup.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            _orientationGroup.Id = "fa01b29e-a398-4416-925d-aad1c38fb459";
            _orientationGroup.Location = new System.Drawing.Point(600, 3);
            _orientationGroup.Name = "_orientationGroup";
            _orientationGroup.Size = new System.Drawing.Size(105, 108);
            _orientationGroup.TabIndex = 0;
            _orientationGroup.Text = OrientationTag;
            _orientationGroup.DialogLauncherButtonVisible = false;
            // 
            // _portrait
            // 
            _portrait.Checked = true;
            _portrait.Id = "309fba39-2933-4942-af52-1923db582b6c";
            _portrait.Location = new System.Drawing.Point(100, 119);
            _portrait.Name = "_portrait";
            _portrait.RadioGroupName = OrientationTag;
            _portrait.Size = new System.Drawing.Size(75, 23);
            _portrait.TabIndex = 0;
            _portrait.Text = "Portrait";
            _orientationGroup.SetVerticallyDistributed(_portrait, true);
            // 
            // _landscape
            // 
            _landscape.Id = "cfe3de15-20c7-4647-bf45-ead05e11d8de";
            _landscape.Location = new System.Drawing.Point(100, 171);
            _landscape.Name = "_landscape";
            _landscape.RadioGroupName = OrientationTag;
            _landscape.Size = new System.Drawing.Size(75, 23);
            _landscape.TabIndex = 1;
            _landscape.Text = "Landscape";
            _orientationGroup.SetFlowBreak(_landscape, true);
            _orientationGroup.SetVerticallyDistributed(_landscape, true);

            ((System.ComponentModel.ISupportInitialize)(_marginGroup)).EndInit();
            _marginGroup.ResumeLayout(false);
            _marginGroup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(_marginTop)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(_marginLeft)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(_marginBottom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(_marginRight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(_orientationGroup)).EndInit();
            _orientationGroup.ResumeLayout(false);
            _orientationGroup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Gives every margin spinner the same precision, step and maximum. SetValueOfNumeric
        /// checks imported values against that maximum.
        /// </summary>
        private void SetupNumerics()
        {
            _marginTop.DecimalPlaces = 1;
            _marginBottom.DecimalPlaces = 1;
            _marginLeft.DecimalPlaces = 1;
            _marginRight.DecimalPlaces = 1;

            _marginTop.Increment = MarginIncrement;
            _marginBottom.Increment = MarginIncrement;
            _marginLeft.Increment = MarginIncrement;
            _marginRight.Increment = MarginIncrement;

            _marginTop.Maximum = MaxMargin;
            _marginBottom.Maximum = MaxMargin;
            _marginLeft.Maximum = MaxMargin;
            _marginRight.Maximum = MaxMargin;
        }


        protected override void InitializeActor()
        {
            Actor = new HtmlConverter();
        }
        #endregion

        #region Functions

        // Because DecimalPlaces is 1 and Increment is 0.2 
        // we have to check that the value is not equal
        // to max or min
        private void SetValueOfNumeric(NumericUpDown numeric, decimal value)
        {
            // A value outside the range is ignored silently, and the spinner keeps its previous
            // value. For example, an imported Top of 12.0 is dropped because MaxMargin is 10,
            // while 3.5 is applied.
            if (value >= numeric.Minimum && value <= numeric.Maximum)
                numeric.Value = value;
        }

        #endregion

        #region User Methods
        
        /// <summary>
        /// Reads only the first Margin element and the first Orientation element. If either is
        /// missing, the node-list indexer yields null and the next member access throws. Margins
        /// are parsed in the invariant culture, so "2.4" parses the same on any locale. Enum.Parse
        /// expects an enum name such as "Landscape" and throws on unknown text.
        /// </summary>
        public override void ImportActionClip(XmlElement actionClipNode)
        {
            base.ImportActionClip(actionClipNode);
            
            // Importing Margin Data
            var marginNode = (XmlElement) actionClipNode.GetElementsByTagName(MarginTag)[0];

            SetValueOfNumeric(_marginTop, decimal.Parse(marginNode.GetAttribute(TopAttr), CultureInfo.InvariantCulture));
            SetValueOfNumeric(_marginBottom, decimal.Parse(marginNode.GetAttribute(BottomAttr), CultureInfo.InvariantCulture));
            SetValueOfNumeric(_marginLeft, decimal.Parse(marginNode.GetAttribute(LeftAttr), CultureInfo.InvariantCulture));
            SetValueOfNumeric(_marginRight, decimal.Parse(marginNode.GetAttribute(RightAttr), CultureInfo.InvariantCulture));

            var orientationNode = (XmlElement) actionClipNode.GetElementsByTagName(OrientationTag)[0];
            var orientation = (PdfOrientation)Enum.Parse(typeof(PdfOrientation), orientationNode.InnerText);
            Orientation = orientation;
        }

        /// <summary>
        /// Writes values in the same invariant format and element layout that ImportActionClip
        /// reads, so an exported clip can be imported again. Orientation is stored as its enum
        /// name, such as "Portrait". The base data comes first, then Margin, then Orientation.
        /// </summary>
        public override void ExportActionClip(XmlElement actionClipNode)
        {
            base.ExportActionClip(actionClipNode);
            
            var margin = actionClipNode.OwnerDocument.CreateElement(MarginTag);
            margin.SetAttribute(TopAttr, _marginTop.Value.ToString(CultureInfo.InvariantCulture));
            margin.SetAttribute(BottomAttr, _marginBottom.Value.ToString(CultureInfo.InvariantCulture));
            margin.SetAttribute(LeftAttr, _marginLeft.Value.ToString(CultureInfo.InvariantCulture));
            margin.SetAttribute(RightAttr, _marginRight.Value.ToString(CultureInfo.InvariantCulture));
            
            actionClipNode.AppendChild(margin);

            var orientation = actionClipNode.OwnerDocument.CreateElement(OrientationTag);
            orientation.InnerText = Orientation.ToString();
            actionClipNode.AppendChild(orientation);
        }

        #endregion
    }
}
