/*
 * Holds the layout settings of a chart series and converts them to and from a layoutPr XML
 * element. Import walks the element's children and hands each known one to its own reader, such as
 * Binning.Import for binning and ReadSubtotals for subtotals. Export writes the same settings back
 * in a fixed order and omits those left at their defaults or unset. Clone gives a copy whose
 * binning and subtotal list are separate objects. Element visibility is a flag set that starts
 * from DEFAULT_VISIBILITIES, and both reading and writing record only the flags that differ from
 * that default.
 */
using GrapeCity.Spreadsheet.IO.OpenXml;
using System.Collections.Generic;
using System.Xml;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.IO.OpenXml.Writers;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
    internal sealed class SeriesLayoutProperties
    {
        /// <summary>
        /// Four flags are on by default and MeanLine is off; an absent visibility attribute keeps
        /// this value, and Export writes an attribute only where a flag differs from it.
        /// </summary>
        private const SeriesElementVisibilities DEFAULT_VISIBILITIES =
            SeriesElementVisibilities.ConnectorLines
            | SeriesElementVisibilities.MeanMarker
            | SeriesElementVisibilities.NonOutliers
            | SeriesElementVisibilities.Outliers;

        internal ParentLabelLayout _parentLabelLayout;
        private RegionLabelLayout _regionLabelLayout;
        private SeriesElementVisibilities _visibility;
        internal Binning _binning;
        /// <summary>
        /// Null when no subtotals element was read or it was empty; otherwise the idx values in
        /// document order.
        /// </summary>
        internal List<int> _subtotals;
        /// <summary>
        /// Only presence is tracked: Import sets it when an aggregation element is seen and Export
        /// writes an empty aggregation element, so that element's contents are not kept.
        /// </summary>
        private bool _hasAggregation;

        public SeriesLayoutProperties()
        {
            _visibility = DEFAULT_VISIBILITIES;
        }

        internal List<int> SubTotals
        {
            get { return _subtotals; }
        }

        internal SeriesElementVisibilities Visibility
        {
            get { return _visibility; }
        }

        internal QuartileMethod? QuartileMethod { get; set; }

        /// <summary>
        /// Null until a binning element is imported or MutableBinning is used, so callers that only
        /// read settings must handle null.
        /// </summary>
        internal Binning Binning
        {
            get { return _binning; }
        }

        /// <summary>
        /// Creates a Binning on first use and keeps it, so later calls return the same object, and
        /// Export then writes a binning element.
        /// </summary>
        internal Binning MutableBinning
        {
            get { return _binning ?? (_binning = new Binning()); }
        }

        internal bool HasAggregation
        {
            get { return _hasAggregation; }
            set { _hasAggregation = value; }
        }

        /// <summary>
        /// Turns the given flags on when value is true and off otherwise; for example, clearing
        /// Outliers from the default leaves ConnectorLines, MeanMarker and NonOutliers.
        /// </summary>
        internal void Set(SeriesElementVisibilities visibility, bool value)
        {
            if (value)
            {
                _visibility |= visibility;
            }
            else
            {
                _visibility = (SeriesElementVisibilities)((int)_visibility & (~(int)visibility));
            }
        }

        internal void Import(XmlReader reader, PackagePart packagePart, ImportContext context)
        {
            // An empty layoutPr element has no children, so nothing is read and every field keeps
            // its current value.
            if (!reader.IsEmptyElement)
            {
                while (reader.Read())
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            switch (reader.LocalName)
                            {
                                case "parentLabelLayout":
                                    _parentLabelLayout = reader.GetAttribute("val").ParseParentLabelLayout();
                                    reader.IgnoreReadingElement();
                                    break;
                                case "regionLabelLayout":
                                    _regionLabelLayout = reader.GetAttribute("val").ParseRegionLabelLayout();
                                    reader.IgnoreReadingElement();
                                    break;
                                case "visibility":
                                    _visibility = ReadSeriesElementVisibilities(reader);
                                    break;
                                case "binning":
                                    // A fresh Binning replaces any earlier one, so a second
                                    // binning element overwrites the first rather than merging
                                    // with it.
                                    _binning = new Binning();
                                    _binning.Import(reader, packagePart, context);
                                    break;
                                case "subtotals":
                                    _subtotals = ReadSubtotals(reader, packagePart, context);
                                    break;
                                case "aggregation":
                                    _hasAggregation = true;
                                    reader.IgnoreReadingElement();
                                    break;
                                case "statistics":
                                    // Any quartileMethod other than "inclusive", including a
                                    // missing attribute, is read as Exclusive.
                                    QuartileMethod = reader.GetAttribute("quartileMethod") == "inclusive"
                                        ? Spreadsheet.Charts.QuartileMethod.Inclusive
                                        : Spreadsheet.Charts.QuartileMethod.Exclusive;
                                    reader.IgnoreReadingElement();
                                    break;
                                default:
                                    reader.IgnoreReadingElement();
                                    break;
                            }
                            break;
                        // Returns at the first end element met at this level, which ends the loop
                        // over layoutPr's children.
                        case XmlNodeType.EndElement:
                            return;
                    }
                }
            }
        }

        private List<int> ReadSubtotals(XmlReader reader, PackagePart packagePart, ImportContext context)
        {
            // An empty subtotals element gives null rather than an empty list, the same state as
            // when the element is absent.
            if (!reader.IsEmptyElement)
            {
                List<int> subtotal = new List<int>();
                while (reader.Read())
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            string name = reader.LocalName;
                            switch (name)
                            {
                                case "idx":
                                    subtotal.Add(reader.GetValAttributeAsInt());
                                    break;
                                default:
                                    reader.IgnoreReadingElement();
                                    break;
                            }
                            break;
                        case XmlNodeType.EndElement:
                            // Returns the idx values collected so far, in document order, at the
                            // first end element; for example, idx 0 then idx 3 give [0, 3].
                            return subtotal;
                    }
                }
            }
            return null;
        }

        internal void Export(XmlWriter writer, PackagePart packagePart, ExportContext context, GraphicFrame parent, string prefix = "c")
        {
            // Children are written in this order: parentLabelLayout, regionLabelLayout,
            // visibility, aggregation, binning, statistics, subtotals; Import accepts them in any
            // order.
            writer.WriteStartElement(prefix, "layoutPr", null);
            // Only Banner and Overlapping have XML names here; any other value leaves value null,
            // and no parentLabelLayout element is written.
            string value = null;
            switch (_parentLabelLayout)
            {
                case ParentLabelLayout.Banner:
                    value = "banner";
                    break;
                case ParentLabelLayout.Overlapping:
                    value = "overlapping";
                    break;
            }
            if (value != null)
            {
                OpenXmlHelper.WritePropertyWithVal(writer, "parentLabelLayout", value, prefix);
            }
            value = null;
            switch (_regionLabelLayout)
            {
                case RegionLabelLayout.BestFitOnly:
                    value = "bestFitOnly";
                    break;
                case RegionLabelLayout.None:
                    value = "none";
                    break;
                case RegionLabelLayout.ShowAll:
                    value = "showAll";
                    break;
            }
            // The enum's default (zero) value is never written, even when it has a name above,
            // which matches what this class holds when the element is absent on import.
            if (_regionLabelLayout != default(RegionLabelLayout) && !string.IsNullOrEmpty(value))
            {
                OpenXmlHelper.WritePropertyWithVal(writer, "regionLabelLayout", value, prefix);
            }
            // Written only when some flag differs from the default, and then only the differing
            // flags: turning MeanLine on gives a visibility element with just meanLine="1", while
            // turning Outliers off gives just outliers="0".
            if (_visibility != DEFAULT_VISIBILITIES)
            {
                writer.WriteStartElement(prefix, "visibility", null);
                if ((_visibility & SeriesElementVisibilities.ConnectorLines) == 0)
                {
                    writer.WriteAttributeString("connectorLines", "0");
                }
                if ((_visibility & SeriesElementVisibilities.MeanLine) != 0)
                {
                    writer.WriteAttributeString("meanLine", "1");
                }
                if ((_visibility & SeriesElementVisibilities.MeanMarker) == 0)
                {
                    writer.WriteAttributeString("meanMarker", "0");
                }
                if ((_visibility & SeriesElementVisibilities.NonOutliers) == 0)
                {
                    writer.WriteAttributeString("nonoutliers", "0");
                }
                if ((_visibility & SeriesElementVisibilities.Outliers) == 0)
                {
                    writer.WriteAttributeString("outliers", "0");
                }
                writer.WriteEndElement();
            }
            if (_hasAggregation)
            {
                writer.WriteStartElement(prefix, "aggregation", null);
                writer.WriteEndElement();
            }
            // Binning.Export writes its own binning element with the same prefix, so a
            // MutableBinning created but left unset still yields an empty binning element.
            if (_binning != null)
            {
                _binning.Export(writer, packagePart, context, parent, prefix);
            }

            if (QuartileMethod.HasValue)
            {
                writer.WriteStartElement(prefix, "statistics", null);
                writer.WriteAttributeString("quartileMethod", QuartileMethod.Value == Charts.QuartileMethod.Inclusive ? "inclusive" : "exclusive");
                writer.WriteEndElement();
            }

            // A null list and an empty list both write nothing, matching ReadSubtotals, which
            // turns an empty element into null.
            if (_subtotals != null)
            {
                int itemCount = _subtotals.Count;
                if (itemCount > 0)
                {
                    writer.WriteStartElement(prefix, "subtotals", null);
                    for (int i = 0; i < itemCount; i++)
                    {
                        OpenXmlHelper.WritePropertyWithVal(writer, "idx", _subtotals[i], prefix);
                    }
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
        }

        private SeriesElementVisibilities ReadSeriesElementVisibilities(XmlReader reader)
        {
            bool reachedEnd = reader.IsEmptyElement;
            // Starts from the default flags, and each attribute can only move its flag away from
            // the default: false clears ConnectorLines, MeanMarker, NonOutliers or Outliers, and
            // true sets MeanLine. Any other value leaves the flag as it is.
            SeriesElementVisibilities value = DEFAULT_VISIBILITIES;
            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    switch (reader.LocalName)
                    {
                        case "connectorLines":
                            if (!reader.ReadAttributeAsBoolean())
                            {
                                value &= ~SeriesElementVisibilities.ConnectorLines;
                            }
                            break;
                        case "meanLine":
                            if (reader.ReadAttributeAsBoolean())
                            {
                                value |= SeriesElementVisibilities.MeanLine;
                            }
                            break;
                        case "meanMarker":
                            if (!reader.ReadAttributeAsBoolean())
                            {
                                value &= ~SeriesElementVisibilities.MeanMarker;
                            }
                            break;
                        case "nonoutliers":
                            if (!reader.ReadAttributeAsBoolean())
                            {
                                value &= ~SeriesElementVisibilities.NonOutliers;
                            }
                            break;
                        case "outliers":
                            if (!reader.ReadAttributeAsBoolean())
                            {
                                value &= ~SeriesElementVisibilities.Outliers;
                            }
                            break;
                    }
                } while (reader.MoveToNextAttribute());
            }

            // The content of a non-empty visibility element is skipped through
            // IgnoreReadingElement; an empty one needs no further read.
            if (!reachedEnd)
            {
                reader.IgnoreReadingElement();
            }
            return value;
        }

        internal SeriesLayoutProperties Clone()
        {
            // The constructor sets the default visibility, which is then overwritten with this
            // object's flags.
            SeriesLayoutProperties cloned = new SeriesLayoutProperties();
            cloned._parentLabelLayout = _parentLabelLayout;
            cloned._regionLabelLayout = _regionLabelLayout;
            cloned._visibility = _visibility;
            cloned.QuartileMethod = QuartileMethod;
            // Binning is cloned and the subtotals are copied into a new list, so changing the
            // copy's binning or subtotal list leaves this object unchanged.
            cloned._binning = _binning?.Clone();
            if (_subtotals != null)
            {
                cloned._subtotals = new List<int>();
                cloned._subtotals.AddRange(_subtotals);
            }
            cloned._hasAggregation = _hasAggregation;
            return cloned;
        }
    }
}
