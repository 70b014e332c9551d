/*
 * Holds the histogram binning settings of a chart series and moves them between the object and its
 * binning XML element. Import reads the interval-closed side and the underflow and overflow limits
 * from attributes, then binSize and binCount from child elements. Export writes them back in that
 * same order and leaves out anything unset. Clone copies every value. Unset doubles are kept as
 * NaN and the automatic limit as infinity, so one double can mean unset, automatic or a fixed
 * number.
 */
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Writers;
using System.Xml;

namespace GrapeCity.Spreadsheet.Charts
{
    internal sealed class Binning
    {
        /// <summary>
        /// Stored for an "auto" underflow or overflow; any infinity, of either sign, is read back
        /// as automatic by the properties below and is written as "auto" by Export.
        /// </summary>
        private const double AUTO_UNDER_OVERFLOW = double.PositiveInfinity;

        /// <summary>
        /// Null means the attribute was absent, and then Export writes no intervalClosed attribute;
        /// on import any value other than "l" becomes Right.
        /// </summary>
        internal Position? _intervalClosed;

        public bool IsAutoUnderflow
        {
            get { return double.IsInfinity(Underflow); }
        }

        public bool IsAutoOverflow
        {
            get { return double.IsInfinity(Overflow); }
        }

        /// <summary>
        /// NaN when unset (the constructor's value), infinity when automatic, otherwise the fixed
        /// limit; Overflow follows the same rule.
        /// </summary>
        public double Underflow { get; set; }

        public double Overflow { get; set; }

        public double BinSize { get; set; }

        /// <summary>
        /// Zero, the int default, counts as unset: Export writes binCount only when it is above
        /// zero, so zero or a negative count is dropped.
        /// </summary>
        public int BinCount { get; set; }

        internal Binning()
        {
            // NaN marks all three doubles as unset, so Export skips them until Import or a caller
            // gives them a value.
            Overflow = BinSize = Underflow = double.NaN;
        }

        internal void Import(XmlReader reader, PackagePart packagePart, ImportContext context)
        {
            // Taken before moving to the attributes, because IsEmptyElement describes the element
            // node and is false once the reader sits on an attribute.
            bool reachedEnd = reader.IsEmptyElement;
            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    switch (reader.LocalName)
                    {
                        case "intervalClosed":
                            switch (reader.Value)
                            {
                                case "l":
                                    _intervalClosed = Position.Left;
                                    break;
                                default:
                                    _intervalClosed = Position.Right;
                                    break;
                            }
                            break;
                        case "underflow":
                            switch (reader.Value)
                            {
                                case "auto":
                                    Underflow = AUTO_UNDER_OVERFLOW;
                                    break;
                                default:
                                    // Parsed with the invariant culture so "1.5" reads the same on
                                    // every machine; a value that is neither "auto" nor a number
                                    // makes double.Parse throw.
                                    Underflow = double.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo);
                                    break;
                            }
                            break;
                        case "overflow":
                            switch (reader.Value)
                            {
                                case "auto":
                                    Overflow = AUTO_UNDER_OVERFLOW;
                                    break;
                                default:
                                    Overflow = double.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo);
                                    break;
                            }
                            break;
                    }
                } while (reader.MoveToNextAttribute());
            }
            if (!reachedEnd)
            {
                // Reads child elements, taking binSize and binCount by name, and returns at the
                // first end element met.
                while (reader.Read())
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            switch (reader.LocalName)
                            {
                                case "binSize":
                                    BinSize = reader.ReadValAttributeAsDouble();
                                    break;
                                case "binCount":
                                    BinCount = reader.GetValAttributeAsInt();
                                    break;
                            }
                            break;
                        case XmlNodeType.EndElement:
                            return;
                    }
                }
            }
        }

        internal void Export(XmlWriter writer, PackagePart packagePart, ExportContext context, GraphicFrame parent, string prefix = "c")
        {
            writer.WriteStartElement(prefix, "binning", null);
            // All attributes are written before any child element, because XmlWriter accepts
            // attributes only before the element's content.
            if (_intervalClosed != null)
            {
                switch (_intervalClosed.Value)
                {
                    case Position.Left:
                        writer.WriteAttributeString("intervalClosed", "l");
                        break;
                    default:
                        writer.WriteAttributeString("intervalClosed", "r");
                        break;
                }
            }
            // NaN writes nothing, an infinity writes "auto", and any other value, say 2.5, writes
            // "2.5" in invariant format.
            if (!double.IsNaN(Underflow))
            {
                double underflow = Underflow;
                writer.WriteAttributeString("underflow", double.IsInfinity(underflow)
                    ? "auto"
                    : underflow.ToString(SpreadsheetHelper.InvariantCultureInfo));
            }
            if (!double.IsNaN(Overflow))
            {
                double overflow = Overflow;
                writer.WriteAttributeString("overflow", double.IsInfinity(overflow)
                    ? "auto"
                    : overflow.ToString(SpreadsheetHelper.InvariantCultureInfo));
            }
            if (!double.IsNaN(BinSize))
            {
                OpenXmlHelper.WritePropertyWithVal(writer, "binSize", BinSize, prefix);
            }
            if (BinCount > 0)
            {
                OpenXmlHelper.WritePropertyWithVal(writer, "binCount", BinCount, prefix);
            }
            writer.WriteEndElement();
        }

        internal Binning Clone()
        {
            Binning binning = new Binning();
            binning._intervalClosed = _intervalClosed;
            binning.Underflow = Underflow;
            binning.Overflow = Overflow;
            binning.BinSize = BinSize;
            binning.BinCount = BinCount;
            return binning;
        }
    }
}
