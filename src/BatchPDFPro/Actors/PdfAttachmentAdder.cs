using iTextSharp.text.pdf;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BatchPDFPro.Utilities;
using ZetaLongPaths;
using TeltaDex;

namespace BatchPDFPro.Actors
{
    class PdfAttachmentAdder : SinglePdfManipulator<BaseOption>
    {
        private List<byte[]> _fileContents;
        private List<string> _fileNames;

        /// <summary>
        /// Asks on the UI thread for files to attach. Missing files are dropped, and contents are
        /// read once here and then embedded in every PDF of the batch. If no file is left, or the
        /// dialog is cancelled, it throws, so no PDF is processed.
        /// </summary>
        protected override void Prepare()
        {
            _fileNames = new List<string>();
            Helper.ActOnControl(Global.MainWindow, () => FilesSelectorWrapper.GetFiles(FileFormat.AllFiles.SimpleFilterString,
                    true,
                    files =>
                    {
                        var validFiles = files.Where(IoUtils.FileExists).ToArray();
                        _fileContents = validFiles.Select(IoUtils.ReadAllBytes).ToList();
                        _fileNames = validFiles.Select(ZlpPathHelper.GetFileNameFromFilePath).ToList();
                    }));

            if (!_fileNames.Any())
            {
                throw new Exception("You have to choose at least one file to attach");
            }
        }

        protected override void Manipulate()
        {
            // Deferred query: each specification is created as the loop enumerates it, in the same
            // order as _fileNames, which keeps i paired with the right name.
            var fileSpecifications = _fileContents.Select(
                (fileContent, index) =>
                    PdfFileSpecification.FileEmbedded(Stamper.Writer, _fileNames[index], _fileNames[index],
                                                      fileContent));

            var i = 0;
            foreach (var fileSpecification in fileSpecifications)
            {
                Stamper.AddFileAttachment("Content of " + _fileNames[i], fileSpecification);
                i++;
            }
        }
    }
}
