/*
 * Keeps images for HTML export, each stored once and known by its index in insertion order. Add
 * keys or hashes the stream and returns the existing index for a known hash; otherwise it converts
 * the image to PNG or JPEG through the converter service. SetFileName records file names per index
 * separately. A lazily created CheckBoxRenderer draws check box images and caches them as PNG
 * streams.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Document.Drawing.Imaging;
using GrapeCity.QuaveRen.Rendering.Tools;

using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Drawing;
using Pen = GrapeCity.Documents.Drawing.Pen;
using ImageFormat = GrapeCity.QuaveRen.Document.Drawing.Imaging.ImageFormat;

namespace GrapeCity.QuaveRen.Export.Html.Section
{
    internal class HtmlImageCache
    {
        private const float DefaultResolution = 96;
        private static readonly float _dpiX = 96F;
        private static readonly float _dpiY = 96F;

        private readonly IDictionary<string, int> _imageHash;
        private readonly IDictionary<int, string> _fileNames;
        private readonly IList<ImageData> _imageInfo;

        private CheckBoxRenderer _renderer;
        private readonly IImageConverterService _imageConverterService;

        public HtmlImageCache(IImageConverterService imageConverterService)
        {
            _imageConverterService = imageConverterService;
            _imageInfo = new List<ImageData>();
            _imageHash = new Dictionary<string, int>();
            _fileNames = new Dictionary<int, string>();
        }

        public int Add(MemoryStream imageStream, string key)
        {
            // A key from the caller replaces the content hash. After hashing, the stream is
            // rewound so the converter reads it from the start.
            string hash = key ?? HashCalculator.ComputeSimpleStringHash(imageStream);
            imageStream.Position = 0;
            if (_imageHash.ContainsKey(hash))
                return _imageHash[hash];
            
            ImageData data = _imageConverterService.Convert(imageStream, new []{ImageFormat.Png, ImageFormat.Jpeg}, false);

            // Indexes match list positions, so they stay valid for GetImageData for as long as the
            // cache lives.
            int ind = _imageInfo.Count;
            _imageInfo.Add(data);
            _imageHash[hash] = ind;


            return ind;
        }

        public ImageData GetImageData(int imageIndex)
        {
            return _imageInfo[imageIndex];
        }

        public string GetFileName(int imageIndex)
        {
            // Null means no file name has been set for that index yet.
            if (!_fileNames.ContainsKey(imageIndex))
                return null;
            return _fileNames[imageIndex];
        }

        public void SetFileName(int imageIndex, string fileName)
        {
            _fileNames[imageIndex] = fileName;
        }

        public CheckBoxRenderer Renderer
        {
            get
            {
                if (_renderer == null)
                    _renderer = new CheckBoxRenderer();

                return _renderer;
            }
        }

        public class CheckBoxRenderer
        {
            private static string GetHashcode(SizeF size, Color color, bool isChecked)
            {
                return string.Format("{0},{1},{2},{3}", size.Width.ToString(), size.Height.ToString(),
                    color.ToString(), isChecked.ToString());
            }
            /// <summary>
            /// A cached stream is returned as the same instance for equal arguments, so its callers
            /// share its Position.
            /// </summary>
            readonly IDictionary<string, MemoryStream> _rendered = new Dictionary<string, MemoryStream>();
            public MemoryStream Render(SizeF size, Color color, bool isChecked)
            {
                string hash = GetHashcode(size, color, isChecked);

                if (_rendered.ContainsKey(hash))
                    return _rendered[hash];

                // Size is multiplied by 96 to get pixels; for example, 0.15 by 0.15 gives a 14 by
                // 14 bitmap after truncation.
                var bmp = new GcBitmap((int)(size.Width * _dpiX), (int)(size.Height * _dpiY), false, DefaultResolution, DefaultResolution, false);
                bmp.ApplyLicenseKey(@"YOUR-LICENSE-KEY");
                GcBitmapGraphics g = bmp.CreateGraphics(Color.Transparent);
                Pen pen = new Pen(color, 1);
                // Using width and height minus one keeps the one-pixel border inside the bitmap.
                g.DrawRectangle(new RectangleF(0, 0, bmp.Width - 1, bmp.Height - 1), pen);
                RectangleF rect = new RectangleF(0, 0, bmp.Width, bmp.Height);
                if (isChecked)
                {
                    // Three passes shift the tick up by one pixel each, which thickens it. Example
                    // for a 14 px box: the inset rectangle is 2,2,10,10, and the first pass draws
                    // from 4,10 to 6,12 to 11,7.
                    rect.Inflate(-2, -2);
                    for (int i = 0; i < 3; i++)
                    {
                        Point p1 = new Point( (int)(1 + rect.Left + rect.Width / 3 - 2), 3 + (int)(rect.Bottom - 4 - 1 - i));
                        Point p2 = new Point((int)(1 + rect.Left + rect.Width / 3), 3 + (int)(rect.Bottom - 3 - i));
                        Point p3 = new Point(p2.X + (int)rect.Width / 2, p2.Y - (int)rect.Width / 2);
                        g.DrawLine(p1, p2, pen);
                        g.DrawLine(p2, p3, pen);
                    } 
                }

                g.Dispose();
                MemoryStream stream = new MemoryStream();
                bmp.SaveAsPng(stream);
                // Rewound so that the first reader gets the image from its start.
                stream.Position = 0;
                return _rendered[hash] = stream;
            }
        }
    }
}
