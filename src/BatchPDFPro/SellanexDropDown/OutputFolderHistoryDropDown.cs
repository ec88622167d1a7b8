/*
 * Keeps a persisted history of output folders in a split button and tracks which one is the
 * default. The history is read at most once from an XML file in the roaming application data
 * directory. That read happens on the first menu refresh, on the first read of
 * DefaultOutputFolder, or before a folder picked through the main button is added. Save writes the
 * valid entries back. Folders that no longer exist are dropped on load, and a missing default
 * falls back to the Documents folder.
 */
namespace BatchPDFPro.SellanexDropDown
{
    using System;
    using System.Collections.Generic;
    using System.Xml;
    using Properties;
    using Utilities;
    using ZetaLongPaths;
    using Control = System.Windows.Forms.Control;
    using TeltaDex;

    class OutputFolderHistoryDropDown : SellanexSplitButton
    {
        string _defaultOutputFolder;


        const string OutputFolderTag = "OutputFolder";
        const string DefaultOutputFolderAttr = "Default";
        /// <summary>
        /// Guards Load so the file is parsed at most once per instance; later calls return
        /// immediately.
        /// </summary>
        private bool _historyLoaded;

        readonly string _outputFolderHistoryPath = ZlpPathHelper.Combine(Helper.RoamingAppDataDirectory, "OutputFolderHistory.xml");

        public OutputFolderHistoryDropDown()
        {
            ButtonClick += OutputFolderHistoryDropDownButtonClick;
        }

        /// <summary>
        /// Reading may load the history. If the default folder has since been deleted, the getter
        /// reports it and switches to the Documents folder. The setter only accepts existing
        /// directories and adds one to the menu when it is not already listed.
        /// </summary>
        public string DefaultOutputFolder
        {
            get
            {
                if (null == _defaultOutputFolder)
                {
                    Load();
                }

                if(null == _defaultOutputFolder)
                {
                    return null;
                }
                
                if (!ZlpIOHelper.DirectoryExists(_defaultOutputFolder))
                {
                    Global.MainWindow.ShowError(Resources.OutputFolderHistoryDropDown_FolderDoesNotExist);
                    _defaultOutputFolder = Helper.MyDocuments;
                    AddItem(_defaultOutputFolder, OutputFolderHistoryDropDownItemClick);
                    SelectedItem = _defaultOutputFolder;
                }

                return _defaultOutputFolder;
                
                
            }
            private set
            {
                if (!ZlpIOHelper.DirectoryExists(value))
                {
                    return;
                }


                if ( _defaultOutputFolder != value && !Contains(value))
                {
                    AddItem(value, OutputFolderHistoryDropDownItemClick);
                }
                _defaultOutputFolder = value;
                SelectedItem = _defaultOutputFolder;
            }
        }

        public override void RefreshMenuItems()
        {
            Load();
            base.RefreshMenuItems();

        }

        void Load()
        {
            if (_historyLoaded)
            {
                return;
            }
            _historyLoaded = true;

            // Starts from the Documents folder, so when no entry is flagged, Documents becomes the
            // default and is appended to the list.
            _defaultOutputFolder = Helper.MyDocuments;

            var historyFileExists = FileStatus.Normal == Helper.CheckFileStatus(_outputFolderHistoryPath);
            var outputFolders = new List<string>();
            if (historyFileExists)
            {
                var doc = new XmlDocument();
                // With no resolver, external resources referenced by the file are not fetched
                // while it loads.
                doc.XmlResolver = null;
                doc.Load(_outputFolderHistoryPath);
                var outputFolderHistory = doc.GetElementsByTagName(OutputFolderTag);
                // An entry is kept only when it is non-empty, not already shown and still on disk,
                // and the last kept entry flagged Default="true" wins. Example: A exists, B was
                // deleted, and C exists with the flag; the menu gets A and C, with C as default.
                // Without any flag it gets A, C and Documents.
                foreach (XmlElement outputFolderHistoryAttr in outputFolderHistory)
                {
                    var item = outputFolderHistoryAttr.InnerText;
                    if ( false == String.IsNullOrEmpty(item) && false==Contains(item) && ZlpIOHelper.DirectoryExists(item) )
                    {
                        outputFolders.Add(item);
                        if (outputFolderHistoryAttr.GetAttribute(DefaultOutputFolderAttr) == "true")
                        {
                            _defaultOutputFolder = item;
                        }
                    }
                }
            }

            if (!outputFolders.Contains(_defaultOutputFolder))
            {
                outputFolders.Add(_defaultOutputFolder);
            }

            // Entries repeated within the file are dropped here by the label check in
            // CreatePopupMenuItem. Setting SelectedItem then rebuilds the menu with the default
            // pressed.
            AddStringArray(outputFolders.ToArray(), OutputFolderHistoryDropDownItemClick);
            SelectedItem = _defaultOutputFolder;
        }

        public void Save()
        {
            var outputFolders = ToStringArray();

            // skip if there are no valid attach items.
            if (0 == outputFolders.Length)
            {
                return;
            }

            // Writes a Sellanex root holding OutputFolderHistory, with one OutputFolder element
            // per valid entry and the current default flagged. This is the layout Load reads back,
            // and the file is overwritten on every save.
            var doc = Helper.CreateXmlDocument();
            var ele = doc.CreateElement("Sellanex");
            doc.AppendChild(ele);

            var outputFolderNode = doc.CreateElement("OutputFolderHistory");
            ele.AppendChild(outputFolderNode);
            foreach (string outputFolder in outputFolders)
            {
                XmlElement outputFolderAttr = doc.CreateElement(OutputFolderTag);
                outputFolderAttr.InnerText = outputFolder;
                if (outputFolder == _defaultOutputFolder)
                {

                    outputFolderAttr.SetAttribute(DefaultOutputFolderAttr, "true");
                }
                outputFolderNode.AppendChild(outputFolderAttr);
            }
            if (false == ZlpIOHelper.DirectoryExists(Helper.RoamingAppDataDirectory))
            {
                ZlpIOHelper.CreateDirectory(Helper.RoamingAppDataDirectory);
            }

            doc.Save(_outputFolderHistoryPath);
        }

        void OutputFolderHistoryDropDownItemClick(object sender, EventArgs e)
        {

            // Reading DefaultOutputFolder in the comparison below may itself report a missing
            // default and reset it to Documents.
            var item = ((Control)(Elegant.Ui.ToggleButton)sender).Text;
            if (!ZlpIOHelper.DirectoryExists(item))
            {
                if (item == DefaultOutputFolder)
                {
                    RefreshMenuItems();

                }
                Global.MainWindow.ShowError(Resources.ItemNotFound.Replace("{item}", item));
                
                return;
            }
            DefaultOutputFolder = item;

        }

        void OutputFolderHistoryDropDownButtonClick(object sender, EventArgs e)
        {
            FolderSelectorWrapper.GetFolder(delegate(string[] items)
                                                {
                                                    var outputFolder = items[0];
                                                    if (String.IsNullOrEmpty(outputFolder) || false == ZlpIOHelper.DirectoryExists(outputFolder))
                                                    {
                                                        return;
                                                    }
                                                    // Loading first places the stored history ahead of
                                                    // the new folder. The setter then selects the folder
                                                    // without adding it twice.
                                                    Load();
                                                    AddItem(outputFolder, OutputFolderHistoryDropDownItemClick);
                                                    DefaultOutputFolder = outputFolder;
                                                });


        }
    }
}
