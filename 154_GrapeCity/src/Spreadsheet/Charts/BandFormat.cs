/*
 * Stores a list of per-band shape formats, each with a numeric index and optional shape
 * properties, and converts them to and from OpenXML chart markup. BandFormats.Import reads every
 * bandFmt child into a new BandFormat, and BandFormat.Import fills in that item's idx and spPr.
 * Export writes the items back inside one bandFmts element and passes the item count to each one,
 * so a band using an automatic color gets its color from the chart's color style. Clone copies
 * each item in turn, and ReplaceChartStyleColor recolors the items by their position in the list.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Writers;
using System;

namespace GrapeCity.Spreadsheet.Charts
{
    internal class BandFormats:ICloneable<BandFormats>
    {
        /// <summary>
        /// Items are kept in insertion order; GetBandFormat and ReplaceChartStyleColor address them
        /// by list position, not by their stored idx.
        /// </summary>
        DynamicArray<BandFormat> _items;
        internal int ItemCount => _items.Length;

        internal BandFormats()
        {
            this._items = new DynamicArray<BandFormat>(0);
        }

        internal void Add(BandFormat item)
        {
            this._items.Add(item);
        }

        internal BandFormat GetBandFormat(int index)
        {
            return this._items[index];
        }

        internal void Import(System.Xml.XmlReader reader, GrapeCity.IO.Packaging.PackagePart packagePart, ImportContext context)
        {
            // An empty bandFmts element has no end tag, so without this return the Read loop would
            // treat the following sibling elements as children and consume them.
            if(reader.IsEmptyElement) return;
            // The reader starts on the bandFmts start tag. Each child is fully consumed by
            // BandFormat.Import or IgnoreReadingElement, so the first EndElement reached here is
            // the closing tag of bandFmts.
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case System.Xml.XmlNodeType.Element:
                        switch (reader.LocalName)
                        {
                            case "bandFmt":
                                var item = new BandFormat();
                                item.Import(reader, packagePart, context);
                                this.Add(item);
                                continue;
                            default:
                                // Unknown children are skipped whole, so their inner elements are
                                // not read as band formats.
                                OpenXmlHelper.IgnoreReadingElement(reader);
                                continue;
                        }
                    case System.Xml.XmlNodeType.EndElement:
                        return;
                }
            }
        }

        /// <summary>
        /// An empty list still writes an empty bandFmts element.
        /// </summary>
        internal void Export(System.Xml.XmlWriter writer, GrapeCity.IO.Packaging.PackagePart packagePart, ExportContext context, GrapeCity.Spreadsheet.Drawing.GraphicFrame parent, string prefix = "c")
        {
            writer.WriteStartElement(prefix, "bandFmts", null);
            var count = this._items.Length;
            for (var i = 0; i < count; i++)
            {
                // The total count goes to every item so each can pick its automatic color out of
                // the full set; for example, with three bands, idx 1 gets the color for position 1
                // of 3.
                this._items[i].Export(writer, packagePart, context, parent, count, prefix);
            }
            writer.WriteEndElement();
        }

        public BandFormats Clone()
        {
            var dst = new BandFormats();
            var count = this._items.Length;
            for (var i = 0; i < count; i++)
            {
                dst.Add(this._items[i].Clone());
            }
            return dst;
        }

        internal void ReplaceChartStyleColor(ChartObject chartObject, ShapeProperties defaultSpPr)
        {
            var count = ItemCount;
            // Reads the backing array directly; only the first ItemCount slots hold live items.
            var items = _items._innerArray;
            for (var i = 0; i < count; i++)
            {
                // The list position i, not the stored idx, is used as the vary-color index here,
                // while Export uses idx.
                items[i].ReplaceChartStyleColor(chartObject, defaultSpPr, i, count);
            }
        }

        internal void Clear()
        {
            _items.Clear();

        }
    }

    /// <summary>
    /// One band's format: its idx and, when present, its shape properties. It takes part in the
    /// chart format-owner contract but has no parent, no text and no shape-type changes.
    /// </summary>
    internal class BandFormat : ICloneable<BandFormat>, IChartFormatOwner
    {
        uint _idx;
        ShapeProperties _spPr;

        internal uint Index
        {
            get => _idx;
            set => _idx = value;
        }

        public ShapeProperties ShapeProperties
        {
            get => _spPr;
            set => _spPr = value;
        }

        public TextDocument TextDocument { get; set; }

        /// <summary>
        /// Null parent: no format settings are inherited from an enclosing element.
        /// </summary>
        public IChartFormatOwner Parent => null;

        public bool CanChangeShapeType => false;

        /// <summary>
        /// Has no effect, which matches CanChangeShapeType returning false.
        /// </summary>
        void IChartFormatOwner.ChangeShapeType(AutoShapeType type)
        {
        }

        public BandFormat Clone()
        {
            var dst = new BandFormat();
            dst._idx = this._idx;
            // A missing spPr stays null in the copy. TextDocument is not carried into the clone.
            dst._spPr = this._spPr?.Clone(false);
            return dst;
        }

        internal void Import(System.Xml.XmlReader reader, GrapeCity.IO.Packaging.PackagePart packagePart, ImportContext context)
        {
            // The loop runs until the closing bandFmt tag; every child element is consumed, so the
            // first EndElement seen belongs to bandFmt itself.
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case System.Xml.XmlNodeType.Element:
                        switch (reader.LocalName)
                        {
                            case "idx":
                                // A repeated idx child overwrites the earlier value.
                                _idx = reader.GetValAttributeAsUInt();
                                continue;
                            case "spPr":
                                // A fresh ShapeProperties is built for each spPr child, so the
                                // last one read is the one kept.
                                _spPr = new ShapeProperties(false);
                                _spPr.Import(reader, packagePart, context, null);
                                continue;
                            default:
                                OpenXmlHelper.IgnoreReadingElement(reader);
                                continue;
                        }
                    case System.Xml.XmlNodeType.EndElement:
                        return;
                }
            }
        }

        internal void Export(System.Xml.XmlWriter writer, GrapeCity.IO.Packaging.PackagePart packagePart, ExportContext context, GrapeCity.Spreadsheet.Drawing.GraphicFrame parent, int count, string prefix = "c")
        {
            writer.WriteStartElement(prefix, "bandFmt", null);
            OpenXmlHelper.WritePropertyWithVal(writer, "idx", _idx, prefix);
            // When the shape properties call for an automatic color, the export context is given
            // the scheme color chosen from the chart's color style for this idx out of count
            // bands.
            if (ChartHelper.IsAutoColor(_spPr))
            {
                var chartObject = parent.GraphicObject as ChartObject;
                context.ChartContext.SetAutoColor(chartObject.ColorStyle.GetSchemeColor((int)_idx, count));
            }
            int rImageId = 0;
            if (_spPr != null)
            {
                // An image id is reserved only when shape properties are written; without spPr
                // nothing but idx is written.
                rImageId = context.RequestExportedBlipId();
                _spPr.Export(writer, packagePart, context, ref rImageId, parent, false, "spPr", prefix);
            }
            writer.WriteEndElement();
        }

        public void SetText(string text, ChartObject chartObject)
        {
        }

        /// <summary>
        /// Returns fixed values: the default scheme color here and null below, so no automatic
        /// color, text or format comes from this owner.
        /// </summary>
        public SchemeColor GetAutoColor(ChartObject chartObject)
        {
            return SchemeColor.Default;
        }

        public TextDocument GetAutoTextDocument(ChartObject chartObject)
        {
            return null;
        }

        public void OnUpdatedText()
        {
        }

        public ShapeProperties GetAutoFormat(Theme theme, ChartObject chartObject)
        {
            return null;
        }

        /// <summary>
        /// Does nothing when there are no shape properties; otherwise varyColorIndex and
        /// varyColorCount choose this band's color out of the style's set.
        /// </summary>
        internal void ReplaceChartStyleColor(ChartObject chartObject, ShapeProperties defaultSpPr, int varyColorIndex, int varyColorCount)
        {
            if(_spPr != null)
            {
                ChartHelper.ReplaceChartStyleColor(_spPr, defaultSpPr, chartObject.ColorStyle, varyColorIndex, varyColorCount);
            }
        }
    }
}
