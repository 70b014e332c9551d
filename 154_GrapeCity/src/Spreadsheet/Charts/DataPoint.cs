/*
 * Holds per-point formatting overrides for a chart series and moves them to and from chart XML.
 * Import reads the point's idx attribute and child elements into fields where null, or -1 for
 * explosion, means "not given". Export writes back only the values that are set, so a point read
 * and then written keeps the same set of children. Clone copies every field into an object made by
 * the virtual CreateInstance, so DataPointEx clones stay DataPointEx. DataPointEx writes a
 * different element, with idx as an attribute and only shape properties. The two ClearToMatch
 * methods ask the chart for style-based shape properties for this point's index.
 */
using System;
using System.Xml;
using GrapeCity.Core;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Writers;

namespace GrapeCity.Spreadsheet.Charts
{
    internal class DataPoint : IComparable<int>, GrapeCity.CalcEngine.ICloneable<DataPoint>
    {
        /// <summary>
        /// Explosion is stored in whole percent, with -1 meaning unset: a value of 25 gives 0.25,
        /// and -1 gives NaN.
        /// </summary>
        internal double ExplosionPercentage => _explosion==-1
            ? double.NaN
            : _explosion * 0.01;

        /// <summary>
        /// Raw value; both constructors set -1 as the unset sentinel, and Export writes the value
        /// only when it is 0 or more.
        /// </summary>
        internal int Explosion { get => _explosion; set => _explosion = value; }
        internal Marker Marker { get => _marker; set => _marker = value; }

        /// <summary>
        /// Returns a marker that can be changed without touching the shared Marker.NoMarker. When
        /// there is no marker, or the shared one is held, a new default Marker is created, stored
        /// and returned.
        /// </summary>
        internal Marker MutableMarker
        {
            get
            {
                // The object casts force a reference comparison, so only the shared instance
                // itself is replaced, not a marker that merely looks the same.
                if (_marker == null || (object)_marker == (object)Marker.NoMarker)
                    return _marker = new Marker();
                return _marker;
            }
        }

        internal int Index { get => _idx; set => _idx = value; }

        /// <summary>
        /// An unset (null) value reads as true; InvertIfNegativeValue exposes the raw three-state
        /// value so callers can tell "unset" from an explicit true.
        /// </summary>
        internal bool InvertIfNegative
        {
            get => !_invertIfNegative.HasValue || _invertIfNegative.Value;
            set => _invertIfNegative = value;
        }

        internal bool? InvertIfNegativeValue { get => _invertIfNegative; set => _invertIfNegative = value; }

        /// <summary>
        /// Uses the same rule as InvertIfNegative: null reads as true, backed by the bubble3D
        /// value.
        /// </summary>
        internal bool Effect3D
        {
            get => !_bubble3D.HasValue || _bubble3D.Value;
            set => _bubble3D = value;
        }

        #region CommonImpl

        /// <summary>
        /// Null means the element was absent from the XML; Export skips null values so that absence
        /// survives a round trip.
        /// </summary>
        private bool? _bubble3D, _invertIfNegative;
        int _explosion;
        private protected int _idx;
        private Marker _marker;
        private PictureOptions _pictureOptions;
        private protected ShapeProperties _spPr;

        internal ShapeProperties ShapeProperties { get => _spPr; set => _spPr = value; }

        /// <summary>
        /// -1 marks explosion as unset, so ExplosionPercentage yields NaN and Export omits the
        /// element.
        /// </summary>
        public DataPoint()
        =>_explosion = -1;

        public DataPoint(bool? invertIfNegative)
        {
            _bubble3D = null;
            _invertIfNegative = invertIfNegative;
            _explosion = -1;
        }

        /// <summary>
        /// isEmptyElement is captured before moving to the attributes, because XmlReader reports
        /// IsEmptyElement as false once it is positioned on an attribute node.
        /// </summary>
        internal virtual void Import(XmlReader reader, PackagePart packagePart, ImportContext context)
        {
            bool isEmptyElement = reader.IsEmptyElement;
            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    var localName = reader.LocalName;
                    if (localName == OpenXmlAttributes.idx)
                    {
                        // int.Parse throws on a non-numeric idx; an idx child element read later
                        // overwrites this value.
                        _idx = int.Parse(reader.Value);
                    }
                } while (reader.MoveToNextAttribute());
            }
            if (!isEmptyElement)
            {
                // An EndElement here is taken as the end of the point, so each child import and
                // IgnoreReadingElement must consume its own subtree, including its end tag.
                while (reader.Read())
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            var localName = reader.LocalName;
                            switch (localName)
                            {
                                case OpenXmlElements.bubble3D:
                                    _bubble3D = reader.GetValAttributeAsBoolean(true);
                                    break;
                                case OpenXmlElements.explosion:
                                    _explosion = reader.GetValAttributeAsInt();
                                    break;
                                case OpenXmlElements.idx:
                                    _idx =reader.GetValAttributeAsInt();
                                    break;
                                case OpenXmlElements.invertIfNegative:
                                    _invertIfNegative = reader.GetValAttributeAsBoolean(true);
                                    break;
                                case OpenXmlElements.marker:
                                    _marker = Marker.Import(reader, packagePart, context);
                                    break;
                                case OpenXmlElements.pictureOptions:
                                    (_pictureOptions = new PictureOptions()).Import(reader);
                                    break;
                                case OpenXmlElements.spPr:
                                    (_spPr = new ShapeProperties(false)).Import(reader, packagePart, context, null);
                                    break;
                                default:
                                    OpenXmlHelper.IgnoreReadingElement(reader);
                                    break;
                            }
                            break;
                        case XmlNodeType.EndElement:
                            return;
                    }
                }
            }
        }

        /// <summary>
        /// Children are written in a fixed order (idx, invertIfNegative, marker, bubble3D,
        /// explosion, spPr, pictureOptions), which follows the DrawingML dPt sequence. Keep that
        /// order when adding properties.
        /// </summary>
        internal virtual void Export(XmlWriter writer, PackagePart packagePart, ExportContext context, GraphicFrame parent, Chart chart, Series series, ref int rId, string prefix = OpenXmlPrefix.Chart)
        {
            writer.WriteStartElement(prefix, OpenXmlElements.dPt, null);
            // idx is always written, even when it is 0; the other values only when set.
            OpenXmlHelper.WritePropertyWithVal(writer, OpenXmlElements.idx, _idx, prefix);
            if(_invertIfNegative.HasValue)
                OpenXmlHelper.WritePropertyWithVal(writer, OpenXmlElements.invertIfNegative, _invertIfNegative.Value, prefix);
            if(_marker!=null)
                _marker.Export(writer, packagePart, context, parent, prefix);
            if(_bubble3D.HasValue)
                OpenXmlHelper.WritePropertyWithVal(writer, OpenXmlElements.bubble3D, _bubble3D.Value, prefix);
            if(_explosion>=0)
                OpenXmlHelper.WritePropertyWithVal(writer, OpenXmlElements.explosion, _explosion, prefix);
            if (_spPr!=null)
                _spPr.Export(writer, packagePart, context, ref rId, parent, false, OpenXmlElements.spPr, prefix);
            if(_pictureOptions!=null)
                _pictureOptions.Export(writer, packagePart, context, prefix);
            writer.WriteEndElement();
        }
        #endregion

        /// <summary>
        /// Lets points be compared or searched against a plain index; the sign follows _idx -
        /// other, so idx 3 against 5 gives -2.
        /// </summary>
        int IComparable<int>.CompareTo(int other)
            => _idx - other;

        /// <summary>
        /// Replaces the shape properties with whatever the chart computes for this point's index.
        /// keepCustomSettingsOnly is passed through to the chart.
        /// </summary>
        internal void ClearToMatchStyle(ChartObject chartObject, Chart chart, Series series, bool keepCustomSettingsOnly)
            => _spPr = chart.ClearToMatchStyle(chartObject, series, _idx, _spPr, keepCustomSettingsOnly);

        /// <summary>
        /// Factory hook used by Clone so the copy has the runtime subtype.
        /// </summary>
        private protected virtual DataPoint CreateInstance()
            => new DataPoint();

        /// <summary>
        /// Marker.Clone returns the shared NoMarker unchanged, so a point holding it still holds
        /// the same instance after cloning.
        /// </summary>
        public DataPoint Clone()
        {
            var newDataPoint = CreateInstance();
            newDataPoint._bubble3D = _bubble3D;
            newDataPoint._explosion = _explosion;
            newDataPoint._idx = _idx;
            newDataPoint._invertIfNegative = _invertIfNegative;
            newDataPoint._marker = _marker?.Clone();
            newDataPoint._pictureOptions = _pictureOptions?.Clone();
            newDataPoint._spPr = _spPr?.Clone(false);
            return newDataPoint;
        }

        /// <summary>
        /// Unlike ClearToMatchStyle, this keeps the point's existing shape properties and
        /// overwrites only fill and line with the recomputed ones. A null result from the chart
        /// clears the properties entirely.
        /// </summary>
        internal void ClearToMatchColorStyle(ChartObject chartObject, Chart chart, Series series)
        {
            var spPr = _spPr;
            var newSpPr = chart.ClearToMatchStyle(chartObject, series, _idx, spPr, false);
            if (newSpPr == null)
            {
                _spPr = null;
                return;
            }
            // When the point had no properties, a new ShapeProperties is created to receive the
            // fill and line.
            if (spPr == null)
                spPr = new ShapeProperties(false);
            spPr._fill = newSpPr._fill;
            spPr._lineProperties = newSpPr._lineProperties;
            _spPr = spPr;
        }
    }

    /// <summary>
    /// Exports as a dataPt element with idx as an attribute and only shape properties. Other fields
    /// read through the inherited Import are not written by this Export.
    /// </summary>
    internal class DataPointEx : DataPoint, GrapeCity.CalcEngine.ICloneable<DataPointEx>
    {
        private protected override DataPoint CreateInstance()
            => new DataPointEx();

        internal override void Export(XmlWriter writer, PackagePart packagePart, ExportContext context, GraphicFrame parent, Chart chart, Series series, ref int rId, string prefix = OpenXmlPrefix.Chart)
        {
            writer.WriteStartElement(prefix, OpenXmlElements.dataPt, null);
            // Invariant culture keeps the digits independent of the current locale.
            writer.WriteAttributeString(OpenXmlAttributes.idx, _idx.ToString(SpreadsheetHelper.InvariantCultureInfo));
            if(_spPr!=null)
                _spPr.Export(writer, packagePart, context, ref rId, parent, false,OpenXmlElements.spPr         , prefix);
            writer.WriteEndElement();
        }

        /// <summary>
        /// The cast holds because CreateInstance is overridden, so the base Clone builds a
        /// DataPointEx.
        /// </summary>
        DataPointEx GrapeCity.CalcEngine.ICloneable<DataPointEx>.Clone()
        {
            var newObj = (DataPointEx)Clone();
            return newObj;
        }
    }
}
