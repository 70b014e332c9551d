/*
 * Holds one SVG page: the GcSvgGraphics that drawing goes into, the page size, an optional comment
 * and the interactivity elements. Save fixes the final size and builds the SVG document from the
 * graphics. It then appends the interactivity elements and the comment after the drawn content and
 * writes unindented UTF-8 XML.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Drawing;
using GrapeCity.Documents.Svg;
using GrapeCity.Documents.Text;

namespace GrapeCity.QuaveRen.Core.Export.Svg.Internal
{
    internal class SvgPage : IDisposable
    {
        private const string LicenseKey = "YOUR_LICENSE_KEY";

        public readonly GcSvgGraphics Graphics;
        public SizeF Size;

        public string Comment { get; set; }

        public readonly List<SvgElement> InteractivityElements = new List<SvgElement>();

        public SvgPage(bool drawTextAsPath, SizeF size, FontCollection fonts)
        {
            // The 1x1 size is provisional; Save overwrites Width and Height from Size.
            Graphics = new GcSvgGraphics(1f, 1f)
            {
                DrawTextAsPath = drawTextAsPath
            };

            // A null or empty collection leaves the graphics' own default fonts in place.
            if (fonts != null && fonts.Count > 0)
                Graphics.FontCollection = fonts;

            Graphics.ApplyLicenseKey(LicenseKey);
            Size = size;
        }

        public void Dispose()
        {
            Graphics.Dispose();
        }

        public void Save(Stream stream)
        {
            if ( stream == null ) throw new ArgumentNullException(nameof(stream));

            Graphics.Width = Size.Width;
            Graphics.Height = Size.Height;
            // A fresh GUID suffix on every save makes element IDs from separate saves differ.
            Graphics.IDSuffix = "_" + Guid.NewGuid().ToString();
            GcSvgDocument doc = Graphics.ToSvgDocument();
            // These are appended after the drawing, so in SVG paint order the hit areas sit on top
            // of it.
            doc.RootSvg.Children.AddRange(InteractivityElements);
            if (Comment != null)
                doc.RootSvg.Children.Add(new SvgCommentElement { Comment = Comment });

            doc.Save(stream, CreateXmlWriterSettings());
        }

        private static System.Xml.XmlWriterSettings CreateXmlWriterSettings()
        {
            bool indent = false;
            return new System.Xml.XmlWriterSettings()
            {
                Encoding = Encoding.UTF8,
                Indent = indent,
            };
        }
    }
}
