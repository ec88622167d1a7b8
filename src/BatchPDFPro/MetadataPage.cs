/*
 * Collects six PDF metadata values (author, title, subject, keywords, creator and producer) in one
 * ribbon group and passes them to a metadata adder actor. The page is ready only when the base
 * page is ready and at least one box in the group holds text; every text change asks the main
 * window to refresh its act button so that readiness is checked again. PageOption trims the boxes
 * into a PdfMetadata object. ExportActionClip writes that object as attributes of a Metadata
 * element, and ImportActionClip reads those attributes back into the boxes. While the main window
 * is busy, the group is disabled.
 */
using BatchPDFPro.Actors;
using BatchPDFPro.Properties;
using Elegant.Ui;
using System;
using System.ComponentModel;
using System.Linq;
using System.Xml;

namespace BatchPDFPro
{
    /// <summary>
    /// 元数据页面
    /// </summary>
    class MetadataPage : DestinationPage<PdfMetadata>
    {
        /// <summary>
        /// 元数据组
        /// </summary>
        RibbonGroup _metadataGroup;
        /// <summary>
        /// 作者文本框
        /// </summary>
        TextBox _author;
        /// <summary>
        /// 标题文本框
        /// </summary>
        TextBox _title;
        /// <summary>
        /// 主题文本框
        /// </summary>
        TextBox _subject;
        /// <summary>
        /// 关键词文本框
        /// </summary>
        TextBox _keywords;
        /// <summary>
        /// 设计者文本框
        /// </summary>
        TextBox _creator;
        /// <summary>
        /// 制造商
        /// </summary>
        TextBox _producer;

        /// <summary>
        /// Element and attribute names of the saved XML; import and export must use the same names
        /// for a saved node to load back correctly.
        /// </summary>
        const string metadataTag = "Metadata";
        const string authorAttr = "Author";
        const string subjectAttr = "Subject";
        const string titleAttr = "Title";
        const string keywordsAttr = "Keywords";
        const string creatorAttr = "Creator";
        const string producerAttr = "Producer";

        /// <summary>
        /// 执行准备就绪
        /// </summary>
        public override bool ReadyToAct
        {
            get
            {
                // Any one non-empty box is enough: filling only Keywords with "pdf" makes the page
                // ready, provided the base page is ready too.
                return base.ReadyToAct && _metadataGroup.Controls.Cast<Control>().Any(control => !string.IsNullOrEmpty(control.Text));
            }
        }


        public override string ActionName
        {
            get
            {
                return Resources.MetadataPage_ActionName;
            }
        }

        /// <summary>
        /// 相应的元数据实例
        /// </summary>
        protected override PdfMetadata PageOption
        {
            get
            {
                return new PdfMetadata()
                {
                    Author = _author.Text.Trim(),
                    Title = _title.Text.Trim(),
                    Subject = _subject.Text.Trim(),
                    Keywords = _keywords.Text.Trim(),
                    Creator = _creator.Text.Trim(),
                    Producer = _producer.Text.Trim()
                };
            }
        }

        /// <summary>
        /// 允许加入备选项
        /// </summary>
        public override bool ActionClipEnabled
        {
            get
            {
                return true;
            }
        }

        protected override void InitializeActor()
        {
            Actor = new PdfMetadataAdder();
        }

        public override void UpdatePage()
        {
            // Returning early avoids touching _metadataGroup before NewUpObjects and
            // InitializeComponent have built it.
            if (!ComponentsInitialized)     // 开始更新时组件可能还没初始化
                return;

            // In the busy branch base.UpdatePage is not called, so only the metadata group
            // changes; otherwise the group is re-enabled first and the base page then updates.
            if (Global.MainWindow.IsBusy)  // 处理工作时锁定界面
            {
                _metadataGroup.Enabled = false;
            }
            else
            {
                Helper.EnableControl(_metadataGroup, true);
                base.UpdatePage();
            }
        }

        protected override void NewUpObjects()
        {
            base.NewUpObjects();
            // These seven objects are used later by InitializeComponent, which adds them to the
            // page, and by InstallEventHandlers, so both must run after this method.
            _metadataGroup = new RibbonGroup();
            _author = new TextBox();
            _title = new TextBox();
            _subject = new TextBox();
            _keywords = new TextBox();
            _creator = new TextBox();
            _producer = new TextBox();
        }

        protected override void InitializeComponent()
        {
            base.InitializeComponent();

            ((ISupportInitialize)(_metadataGroup)).BeginInit();
            _metadataGroup.SuspendLayout();
            this.SuspendLayout();

            this.Controls.Add(_metadataGroup);

            this._metadataGroup.Controls.Add(this._author);
            this._metadataGroup.Controls.Add(this._title);
            this._metadataGroup.Controls.Add(this._subject);
            this._metadataGroup.Controls.Add(this._keywords);
            this._metadataGroup.Controls.Add(this._creator);
            this._metadataGroup.Controls.Add(this._producer);

            this._metadataGroup.DialogLauncherButtonVisible = false;
            this._metadataGroup.Id = "d52be312-65ec-4368-8039-52641dde29eb";
            this._metadataGroup.Location = new System.Drawing.Point(0, 0);
            this._metadataGroup.Name = "_metadataGroup";
            this._metadataGroup.Size = new System.Drawing.Size(623, 108);
            this._metadataGroup.TabIndex = 20;
            this._metadataGroup.Text = Resources.SignPage_Metadata;
            // 
            // author
            // 
            this._author.Id = "9c8dff86-2466-4547-ab91-b47aea319e88";
            this._author.BannerText = Resources.SignPage_Author;
            this._author.Location = new System.Drawing.Point(4, 2);
            this._author.Name = "_author";
            this._author.Size = new System.Drawing.Size(176, 24);
            this._author.TabIndex = 21;
            this._author.TextEditorWidth = 300;
            // 
            // title
            // 
            this._title.Id = "735e5a33-e856-468c-8188-1b1b95c02b13";
            this._title.BannerText = Resources.SignPage_Title;
            this._title.Location = new System.Drawing.Point(4, 26);
            this._title.Name = "_title";
            this._title.Size = new System.Drawing.Size(176, 24);
            this._title.TabIndex = 22;
            this._title.TextEditorWidth = 300;
            // 
            // subject
            // 
            this._subject.Id = "a5fdb69b-ded4-45cd-a411-4843219a649c";
            this._subject.BannerText = Resources.SignPage_Subject;
            this._subject.Location = new System.Drawing.Point(4, 50);
            this._subject.Name = "_subject";
            this._subject.Size = new System.Drawing.Size(176, 24);
            this._subject.TabIndex = 23;
            this._subject.TextEditorWidth = 300;
            // 
            // keywords
            // 
            this._keywords.Id = "050a3e99-2262-458b-864a-9c1395d54245";
            this._keywords.BannerText = Resources.SignPage_Keywords;
            this._keywords.Location = new System.Drawing.Point(182, 2);
            this._keywords.Name = "_keywords";
            this._keywords.Size = new System.Drawing.Size(176, 24);
            this._keywords.TabIndex = 24;
            this._keywords.TextEditorWidth = 300;
            // 
            // creator
            // 
            this._creator.Id = "a9ca221e-56d3-4e9a-ac9d-80b101b2df18";
            this._creator.BannerText = Resources.SignPage_Creator;
            this._creator.Location = new System.Drawing.Point(182, 26);
            this._creator.Name = "_creator";
            this._creator.Size = new System.Drawing.Size(176, 24);
            this._creator.TabIndex = 25;
            this._creator.TextEditorWidth = 300;
            // 
            // producer
            // 
            this._producer.Id = "7b5621e7-1343-4905-9d44-cce1620e5e76";
            this._producer.BannerText = Resources.SignPage_Producer;
            this._producer.Location = new System.Drawing.Point(182, 50);
            this._producer.Name = "_producer";
            this._producer.Size = new System.Drawing.Size(176, 24);
            this._producer.TabIndex = 26;
            this._producer.TextEditorWidth = 300;

            ((ISupportInitialize)(this._metadataGroup)).EndInit();
            this._metadataGroup.ResumeLayout(false);
            this._metadataGroup.PerformLayout();
            this.ResumeLayout(false);
        }

        protected override void InstallEventHandlers()
        {
            // Handlers attach only to the controls the group holds at call time, so this must run
            // after InitializeComponent has added the six boxes; a box added later would not
            // refresh the act button.
            foreach (Control c in _metadataGroup.Controls)
                c.TextChanged += (object sender, EventArgs e) => { Global.MainWindow.UpdateActButton(); };
        }

        /// <summary>
        /// 导入备选项节点
        /// </summary>
        /// <param name="actionClipNode">备选项节点</param>
        public override void ImportActionClip(XmlElement actionClipNode)       
        {
            base.ImportActionClip(actionClipNode);
            // GetAttribute returns an empty string for a missing attribute, so that box is
            // cleared; each assignment also raises TextChanged, which refreshes the act button
            // once handlers are installed.
            XmlElement metadataElem = actionClipNode.GetElementsByTagName(metadataTag)[0] as XmlElement;
            _author.Text = metadataElem.GetAttribute(authorAttr);
            _title.Text = metadataElem.GetAttribute(titleAttr);
            _subject.Text = metadataElem.GetAttribute(subjectAttr);
            _keywords.Text = metadataElem.GetAttribute(keywordsAttr);
            _creator.Text = metadataElem.GetAttribute(creatorAttr);
            _producer.Text = metadataElem.GetAttribute(producerAttr);
        }

        /// <summary>
        /// 导出备选项节点
        /// </summary>
        /// <param name="actionClipNode">备选项节点</param>
        public override void ExportActionClip(XmlElement actionClipNode)      
        {
            base.ExportActionClip(actionClipNode);
            XmlElement metadataElem = actionClipNode.OwnerDocument.CreateElement(metadataTag);
            // Going through PageOption saves trimmed values, so a title typed as " report " is
            // stored as "report".
            PdfMetadata metadata = PageOption;
            metadataElem.SetAttribute(authorAttr, metadata.Author);
            metadataElem.SetAttribute(titleAttr, metadata.Title);
            metadataElem.SetAttribute(subjectAttr, metadata.Subject);
            metadataElem.SetAttribute(keywordsAttr, metadata.Keywords);
            metadataElem.SetAttribute(creatorAttr, metadata.Creator);
            metadataElem.SetAttribute(producerAttr, metadata.Producer);
            actionClipNode.AppendChild(metadataElem);
        }
    }
}
