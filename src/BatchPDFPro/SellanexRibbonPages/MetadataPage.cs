/*
 * A ribbon page for setting six PDF metadata fields (author, title, subject, keywords, creator,
 * producer), each typed into its own text box. The page turns the trimmed text into a PdfMetadata
 * option for PdfMetadataAdder. It saves and loads the same six values as attributes of one
 * Metadata element in the action-clip XML. The text boxes are created in NewUpObjects and placed
 * into _metadataGroup in InitializeComponent. Both ReadyToAct and InstallEventHandlers walk that
 * group's children, so they rely on the boxes already being added.
 */
using System.Linq;
using System.Xml;
using BatchPDFPro.Actors;
using BatchPDFPro.Properties;
using TeltaDex;

namespace BatchPDFPro.SellanexRibbonPages
{
    internal class MetadataPage : DestinationPage<PdfMetadata>
    {
        /// <summary>
        /// These strings are the element and attribute names shared by Import and Export; renaming
        /// one stops older saved clips from loading that field.
        /// </summary>
        private readonly string _metadataTag = "Metadata";
        private readonly string _authorAttr = "Author";
        private readonly string _subjectAttr = "Subject";
        private readonly string _titleAttr = "Title";
        private readonly string _keywordsAttr = "Keywords";
        private readonly string _creatorAttr = "Creator";
        private readonly string _producerAttr = "Producer";

        private Elegant.Ui.RibbonGroup _metadataGroup;
        private Elegant.Ui.TextBox _author;
        private Elegant.Ui.TextBox _title;
        private Elegant.Ui.TextBox _subject;
        private Elegant.Ui.TextBox _keywords;
        private Elegant.Ui.TextBox _creator;
        private Elegant.Ui.TextBox _producer;

        /// <summary>
        /// The check uses the raw, untrimmed text, so a field holding only spaces still counts as
        /// filled, even though PageOption trims it to empty.
        /// </summary>
        public override bool ReadyToAct =>
            base.ReadyToAct && _metadataGroup.Controls.Cast<Elegant.Ui.Control>().Any(control => !string.IsNullOrEmpty(control.Text));

        public override string ActionName => Resources.MetadataPage_ActionName;

        /// <summary>
        /// A new option is built on every read, so it always reflects the boxes' current text.
        /// </summary>
        protected override PdfMetadata PageOption => new PdfMetadata
        {
            Author = _author.Text.Trim(),
            Title = _title.Text.Trim(),
            Subject = _subject.Text.Trim(),
            Keywords = _keywords.Text.Trim(),
            Creator = _creator.Text.Trim(),
            Producer = _producer.Text.Trim()
        };

        public override bool ActionClipEnabled => true;

        protected override void InitializeActor()
        {
            Actor = new PdfMetadataAdder();
        }

        public override void UpdatePage()
        {
            // While the main window is busy, the group is disabled and the base update is skipped.
            if (!ComponentsInitialized) return;
            if (Global.MainWindow.IsBusy)
            {
                _metadataGroup.Enabled = false;
                return;
            }
            Utilities.Helper.EnableControl(_metadataGroup, true);
            base.UpdatePage();
        }

        protected override void NewUpObjects()
        {
            base.NewUpObjects();
            _metadataGroup = new Elegant.Ui.RibbonGroup();
            _author = new Elegant.Ui.TextBox();
            _title = new Elegant.Ui.TextBox();
            _subject = new Elegant.Ui.TextBox();
            _keywords = new Elegant.Ui.TextBox();
            _creator = new Elegant.Ui.TextBox();
            _producer = new Elegant.Ui.TextBox();
        }

        /// <summary>
        /// Lays the boxes out in two columns of three, at x 4 and 182 and y 2, 26 and 50.
        /// </summary>
        protected override void InitializeComponent()
        {
            base.InitializeComponent();
            ((System.ComponentModel.ISupportInitialize)(_metadataGroup)).BeginInit();
            _metadataGroup.SuspendLayout();
            SuspendLayout();
            // 
            // _metadataGroup
            // 
            Controls.Add(_metadataGroup);
            _metadataGroup.Controls.Add(_author);
            _metadataGroup.Controls.Add(_title);
            _metadataGroup.Controls.Add(_subject);
            _metadataGroup.Controls.Add(_keywords);
            _metadataGroup.Controls.Add(_creator);
            _metadataGroup.Controls.Add(_producer);
            _metadataGroup.DialogLauncherButtonVisible = false;
            _metadataGroup.Id = "d52be312-65ec-4368-8039-52641dde29eb";
            _metadataGroup.Location = new System.Drawing.Point(0, 0);
            _metadataGroup.Name = "_metadataGroup";
            _metadataGroup.Size = new System.Drawing.Size(623, 108);
            _metadataGroup.TabIndex = 20;
            _metadataGroup.Text = Resources.SignPage_Metadata;
            // 
            // _author
            // 
            _author.Id = "9c8dff86-2466-4547-ab91-b47aea319e88";
            _author.BannerText = Resources.SignPage_Author;
            _author.Location = new System.Drawing.Point(4, 2);
            _author.Name = "_author";
            _author.Size = new System.Drawing.Size(176, 24);
            _author.TabIndex = 21;
            _author.TextEditorWidth = 300;
            // 
            // _title
            // 
            _title.Id = "735e5a33-e856-468c-8188-1b1b95c02b13";
            _title.BannerText = Resources.SignPage_Title;
            _title.Location = new System.Drawing.Point(4, 26);
            _title.Name = "_title";
            _title.Size = new System.Drawing.Size(176, 24);
            _title.TabIndex = 22;
            _title.TextEditorWidth = 300;
            // 
            // _subject
            // 
            _subject.Id = "a5fdb69b-ded4-45cd-a411-4843219a649c";
            _subject.BannerText = Resources.SignPage_Subject;
            _subject.Location = new System.Drawing.Point(4, 50);
            _subject.Name = "_subject";
            _subject.Size = new System.Drawing.Size(176, 24);
            _subject.TabIndex = 23;
            _subject.TextEditorWidth = 300;
            // 
            // _keywords
            // 
            _keywords.Id = "050a3e99-2262-458b-864a-9c1395d54245";
            _keywords.BannerText = Resources.SignPage_Keywords;
            _keywords.Location = new System.Drawing.Point(182, 2);
            _keywords.Name = "_keywords";
            _keywords.Size = new System.Drawing.Size(176, 24);
            _keywords.TabIndex = 24;
            _keywords.TextEditorWidth = 300;
            // 
            // _creator
            // 
            _creator.Id = "a9ca221e-56d3-4e9a-ac9d-80b101b2df18";
            _creator.BannerText = Resources.SignPage_Creator;
            _creator.Location = new System.Drawing.Point(182, 26);
            _creator.Name = "_creator";
            _creator.Size = new System.Drawing.Size(176, 24);
            _creator.TabIndex = 25;
            _creator.TextEditorWidth = 300;
            // 
            // _producer
            // 
            _producer.Id = "7b5621e7-1343-4905-9d44-cce1620e5e76";
            _producer.BannerText = Resources.SignPage_Producer;
            _producer.Location = new System.Drawing.Point(182, 50);
            _producer.Name = "_producer";
            _producer.Size = new System.Drawing.Size(176, 24);
            _producer.TabIndex = 26;
            _producer.TextEditorWidth = 300;
            ((System.ComponentModel.ISupportInitialize)(_metadataGroup)).EndInit();
            _metadataGroup.ResumeLayout(false);
            _metadataGroup.PerformLayout();
            ResumeLayout(false);
        }

        protected override void InstallEventHandlers()
        {
            // Every keystroke in any box refreshes the act button, so ReadyToAct is checked again
            // as the user types.
            foreach (var control in _metadataGroup.Controls.Cast<Elegant.Ui.Control>())
                control.TextChanged += (b, e) => Global.MainWindow.UpdateActButton();
        }

        public override void ImportActionClip(XmlElement actionClipNode)
        {
            base.ImportActionClip(actionClipNode);
            // GetElementsByTagName searches all descendants and takes the first match. If a clip
            // has no Metadata element, metadataNode is null and the next line throws. A missing
            // attribute reads back as an empty string.
            var metadataNode = (XmlElement)actionClipNode.GetElementsByTagName(_metadataTag)[0];
            _author.Text = metadataNode.GetAttribute(_authorAttr);
            _title.Text = metadataNode.GetAttribute(_titleAttr);
            _subject.Text = metadataNode.GetAttribute(_subjectAttr);
            _keywords.Text = metadataNode.GetAttribute(_keywordsAttr);
            _creator.Text = metadataNode.GetAttribute(_creatorAttr);
            _producer.Text = metadataNode.GetAttribute(_producerAttr);
        }

        public override void ExportActionClip(XmlElement actionClipNode)
        {
            base.ExportActionClip(actionClipNode);
            var document = actionClipNode.OwnerDocument;
            var metadataNode = document.CreateElement(_metadataTag);
            // PageOption is read once, so all six attributes come from one trimmed snapshot. Empty
            // values are still written.
            var opt = PageOption;
            metadataNode.SetAttribute(_authorAttr, opt.Author);
            metadataNode.SetAttribute(_titleAttr, opt.Title);
            metadataNode.SetAttribute(_subjectAttr, opt.Subject);
            metadataNode.SetAttribute(_keywordsAttr, opt.Keywords);
            metadataNode.SetAttribute(_creatorAttr, opt.Creator);
            metadataNode.SetAttribute(_producerAttr, opt.Producer);
            actionClipNode.AppendChild(metadataNode);
        }
    }
}
