// Stands in for Syncfusion.Pdf's PdfLoadedDocument, PdfPageBase, PdfBitmap and
// PdfCompressionLevel as PdfCompressor and CompressPage use them, done over iTextSharp
// (iTextSharp.LGPLv2.Core): images are read from and written back to the page's image XObjects,
// and streams are deflated again at the chosen level when the document is saved.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using iTextSharp.text.pdf;
using Syncfusion.Pdf.Graphics;

namespace Syncfusion.Pdf
{
    /// <summary>
    /// Values are the zlib levels used for the streams.
    /// </summary>
    public enum PdfCompressionLevel
    {
        BestSpeed = 1,
        BelowNormal = 3,
        Normal = 5,
        AboveNormal = 7,
        Best = 9
    }

    public class PdfPageBase
    {
        private readonly PdfReader _reader;
        private readonly int _pageNumber;
        private List<PrStream> _imageStreams;

        internal PdfPageBase(PdfReader reader, int pageNumber)
        {
            _reader = reader;
            _pageNumber = pageNumber;
        }

        /// <summary>
        /// The images of the page's own resources that can be decoded (JPEG, or 8-bit grey or RGB
        /// pixels), in resource order, leaving out the masks of other images. ReplaceImage takes the
        /// same positions.
        /// </summary>
        public Image[] ExtractImages()
        {
            _imageStreams = new List<PrStream>();
            var images = new List<Image>();
            var resources = _reader.GetPageN(_pageNumber).GetAsDict(PdfName.Resources);
            var xobjects = resources == null ? null : resources.GetAsDict(PdfName.Xobject);
            if (xobjects == null)
                return images.ToArray();
            // The masks and soft masks of images may stand among the resources too; they are not
            // images of the page.
            var masks = xobjects.Keys.Select(key => PdfReader.GetPdfObject(xobjects.Get(key)) as PdfDictionary)
                .Where(xobject => xobject != null)
                .SelectMany(xobject => new[] { PdfReader.GetPdfObject(xobject.Get(PdfName.Smask)), PdfReader.GetPdfObject(xobject.Get(PdfName.Mask)) })
                .ToList();
            foreach (var key in xobjects.Keys.ToList())
            {
                var stream = PdfReader.GetPdfObject(xobjects.Get(key)) as PrStream;
                if (stream == null || !PdfName.Image.Equals(stream.GetAsName(PdfName.Subtype)) || masks.Any(mask => ReferenceEquals(mask, stream)))
                    continue;
                Image image;
                try
                {
                    image = Decode(stream);
                }
                catch (Exception)
                {
                    image = null;
                }
                if (image == null)
                    continue;
                images.Add(image);
                _imageStreams.Add(stream);
            }
            return images.ToArray();
        }

        /// <summary>
        /// Writes the image as JPEG of its quality into the place of the index-th extracted image.
        /// </summary>
        public void ReplaceImage(int index, PdfBitmap image)
        {
            if (_imageStreams == null)
                ExtractImages();
            var stream = _imageStreams[index];
            stream.SetData(image.ToJpeg(), false);
            stream.Put(PdfName.Filter, PdfName.Dctdecode);
            stream.Remove(PdfName.Decodeparms);
            stream.Remove(PdfName.Decode);
            stream.Put(PdfName.Width, new PdfNumber(image.Image.Width));
            stream.Put(PdfName.Height, new PdfNumber(image.Image.Height));
            stream.Put(PdfName.Colorspace, PdfName.Devicergb);
            stream.Put(PdfName.Bitspercomponent, new PdfNumber(8));
        }

        private static Image Decode(PrStream stream)
        {
            if (stream.Contains(PdfName.Imagemask) && stream.Get(PdfName.Imagemask).ToString() == "true")
                return null;
            var components = Components(stream);
            var filter = PdfReader.GetPdfObject(stream.Get(PdfName.Filter));
            if (PdfName.Dctdecode.Equals(filter) || (filter is PdfArray && ((PdfArray)filter).Size == 1 && PdfName.Dctdecode.Equals(((PdfArray)filter)[0])))
            {
                if (components != 1 && components != 3)
                    return null;
                return new Bitmap(new MemoryStream(PdfReader.GetStreamBytesRaw(stream)));
            }
            if (filter != null && !PdfName.Flatedecode.Equals(filter))
                return null;
            var bits = stream.GetAsNumber(PdfName.Bitspercomponent);
            if (bits == null || bits.IntValue != 8 || (components != 1 && components != 3))
                return null;
            var width = stream.GetAsNumber(PdfName.Width).IntValue;
            var height = stream.GetAsNumber(PdfName.Height).IntValue;
            var data = PdfReader.GetStreamBytes(stream);
            if (data.Length < width * height * components)
                return null;
            var bitmap = new Bitmap(width, height, PixelFormat.Format24bppRgb);
            var locked = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
            var row = new byte[locked.Stride];
            for (var y = 0; y < height; y++)
            {
                for (var x = 0; x < width; x++)
                {
                    var source = (y * width + x) * components;
                    // GDI+ keeps 24-bit pixels as blue, green, red.
                    row[x * 3] = data[source + components - 1];
                    row[x * 3 + 1] = data[source + (components == 3 ? 1 : 0)];
                    row[x * 3 + 2] = data[source];
                }
                Marshal.Copy(row, 0, locked.Scan0 + y * locked.Stride, row.Length);
            }
            bitmap.UnlockBits(locked);
            return bitmap;
        }

        /// <summary>
        /// Colour components per pixel: 1 for grey, 3 for RGB (also calibrated or through an ICC
        /// profile), 0 for anything else.
        /// </summary>
        private static int Components(PrStream stream)
        {
            var colorSpace = PdfReader.GetPdfObject(stream.Get(PdfName.Colorspace));
            if (PdfName.Devicegray.Equals(colorSpace))
                return 1;
            if (PdfName.Devicergb.Equals(colorSpace))
                return 3;
            var array = colorSpace as PdfArray;
            if (array != null && array.Size == 2 && PdfName.Calrgb.Equals(array[0]))
                return 3;
            if (array != null && array.Size == 2 && PdfName.Calgray.Equals(array[0]))
                return 1;
            if (array != null && array.Size == 2 && PdfName.Iccbased.Equals(array[0]))
            {
                var profile = PdfReader.GetPdfObject(array[1]) as PdfDictionary;
                var n = profile == null ? null : profile.GetAsNumber(new PdfName("N"));
                if (n != null && (n.IntValue == 1 || n.IntValue == 3))
                    return n.IntValue;
            }
            return 0;
        }
    }
}

namespace Syncfusion.Pdf.Graphics
{
    public class PdfBitmap
    {
        public PdfBitmap(Image image)
        {
            Image = image;
            Quality = 100;
        }

        internal Image Image { get; private set; }

        /// <summary>
        /// JPEG quality, 1 to 100.
        /// </summary>
        public long Quality { get; set; }

        internal byte[] ToJpeg()
        {
            var encoder = ImageCodecInfo.GetImageEncoders().First(codec => codec.FormatID == ImageFormat.Jpeg.Guid);
            using (var parameters = new EncoderParameters(1))
            using (var rgb = new Bitmap(Image.Width, Image.Height, PixelFormat.Format24bppRgb))
            using (var stream = new MemoryStream())
            {
                using (var graphics = System.Drawing.Graphics.FromImage(rgb))
                {
                    graphics.DrawImage(Image, 0, 0, Image.Width, Image.Height);
                }
                parameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, Math.Max(1L, Math.Min(100L, Quality)));
                rgb.Save(stream, encoder, parameters);
                return stream.ToArray();
            }
        }
    }
}

namespace Syncfusion.Pdf.Parsing
{
    public class PdfFileStructure
    {
        /// <summary>
        /// When true, Save appends to the original file content (iTextSharp's append mode) rather
        /// than writing the whole file again.
        /// </summary>
        public bool IncrementalUpdate { get; set; }
    }

    public class PdfLoadedDocument : IDisposable
    {
        private readonly PdfReader _reader;

        public PdfLoadedDocument(string fileName)
        {
            _reader = new PdfReader(File.ReadAllBytes(fileName));
            Pages = Enumerable.Range(1, _reader.NumberOfPages).Select(number => new PdfPageBase(_reader, number)).ToList();
            FileStructure = new PdfFileStructure { IncrementalUpdate = true };
            Compression = PdfCompressionLevel.Normal;
        }

        public IList<PdfPageBase> Pages { get; private set; }

        public PdfCompressionLevel Compression { get; set; }

        public PdfFileStructure FileStructure { get; private set; }

        public void Save(string fileName)
        {
            var level = (int)Compression;
            Recompress(level);
            using (var output = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            {
                var stamper = FileStructure.IncrementalUpdate
                    ? new PdfStamper(_reader, output, '\0', true)
                    : new PdfStamper(_reader, output);
                stamper.Writer.CompressionLevel = level;
                if (level >= (int)PdfCompressionLevel.Normal && !FileStructure.IncrementalUpdate)
                    stamper.SetFullCompression();
                stamper.Close();
            }
        }

        /// <summary>
        /// Deflates again, at the given level, every stream that is plain or only deflated.
        /// Streams with other filters (JPEG, fax, JBIG2 ...) are left as they are.
        /// </summary>
        private void Recompress(int level)
        {
            for (var number = 1; number < _reader.XrefSize; number++)
            {
                var stream = _reader.GetPdfObject(number) as PrStream;
                if (stream == null)
                    continue;
                var type = stream.GetAsName(PdfName.TYPE);
                if (type != null && (type.ToString() == "/ObjStm" || type.ToString() == "/XRef"))
                    continue;
                var filter = PdfReader.GetPdfObject(stream.Get(PdfName.Filter));
                if (filter != null && !PdfName.Flatedecode.Equals(filter))
                    continue;
                byte[] data;
                try
                {
                    data = PdfReader.GetStreamBytes(stream);
                }
                catch (Exception)
                {
                    continue;
                }
                stream.SetData(data, true, level);
                stream.Remove(PdfName.Decodeparms);
            }
        }

        public void Dispose()
        {
            _reader.Close();
        }
    }
}
