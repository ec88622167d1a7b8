using System;
using System.IO;
using BatchPDFPro.Actors;
using BatchPDFPro.Utilities;
using iTextSharp.text.pdf;

namespace BatchPDFPro
{
    internal partial class SimpleActor<TItemType, TOptionType> : Actor<TItemType, TOptionType>
        where TItemType : ActionItem
        where TOptionType : BaseOption
    {
        protected PdfReader Reader;

        protected virtual void NullfyObjects()
        {
            Reader = null;
        }

        protected virtual void ReadPdf(string fileName)
        {
            Reader = SharpHelper.GetPdfReader(fileName);
        }

        protected void ReadPdf()
        {
            ReadPdf(WorkItem.Source);
        }

        protected virtual void PreProcess()
        {
        }

        protected virtual void Manipulate()
        {
        }

        protected virtual void PostProcess()
        { }

        protected virtual void ClosePdf()
        {
            SharpHelper.ClosePdf(Reader, (Stream)null);
            Reader = null;
        }

        protected override void Work()
        {
            Helper.VerifyFile(WorkItem.Source);
            NullfyObjects();
            try
            {
                PreProcess();
                Manipulate();
                ClosePdf();
                NullfyObjects();
                PostProcess();
            }
            finally
            {
                try
                {
                    ClosePdf();
                }
                catch (Exception exception)
                {
                    Logger.ErrorException("Error while closing file", exception);
                }
            }
        }
    }

    internal partial class SinglePdfManipulator<TOptionType> : SimpleActor<DestinationItem, TOptionType>
        where TOptionType : BaseOption
    {
        protected FileStream DestFileStream;
        protected PdfStamper Stamper;

        protected override void NullfyObjects()
        {
            base.NullfyObjects();
            DestFileStream = null;
            Stamper = null;
        }

        protected virtual void OpenStamper()
        {
            Stamper = new PdfStamper(Reader, DestFileStream);
        }

        protected override void PreProcess()
        {
            Helper.VerifyItem(WorkItem.Source, ref WorkItem.Destination);
            DestFileStream = IoUtils.OpenWrite(WorkItem.Destination);
            ReadPdf();
            OpenStamper();
        }

        protected override void ClosePdf()
        {
            SharpHelper.ClosePdf(
                Stamper, DestFileStream,
                Reader, (Stream)null);
            NullfyObjects();
        }
    }
}
