/*
 * Keeps a pivot table's five display switches as bits of one int and writes them, with an optional
 * style name, as a pivotTableStyleInfo element. Each bool property reads or changes a single bit
 * of _options. Save emits every switch as "1" or "0", so the written element always carries all
 * five flags, whatever their state.
 */
using GrapeCity.Spreadsheet.IO.OpenXml;
using System.Runtime.InteropServices;
using System.Xml;

namespace GrapeCity.Spreadsheet.PivotTables
{
    [StructLayout(LayoutKind.Auto)]
    internal struct PivotTableStyle
    {
        /// <summary>
        /// Each constant is a separate bit of _options. For example, SHOW_ROW_HEADERS |
        /// SHOW_ROW_STRIPES = 0x5 means row headers and row stripes are on and the other three
        /// switches are off.
        /// </summary>
        internal const int SHOW_ROW_HEADERS = 0x1;
        internal const int SHOW_COLUMN_HEADERS = 0x2;
        internal const int SHOW_ROW_STRIPES = 0x4;
        internal const int SHOW_COLUMN_STRIPES = 0x8;
        internal const int SHOW_LAST_COLUMN = 0x10;

        internal string _name;
        /// <summary>
        /// Bit set of the SHOW_* constants. A default struct holds 0, so every switch reads false
        /// until a setter turns it on.
        /// </summary>
        private int _options;

        public bool ShowRowHeaders
        {
            get { return (_options & SHOW_ROW_HEADERS) != 0; }
            set
            {
                if (value)
                {
                    _options |= SHOW_ROW_HEADERS;
                }
                else
                {
                    // Clearing ANDs with the complement so the other bits survive: 0x5 & ~0x1 =
                    // 0x4 leaves only row stripes on.
                    _options &= ~SHOW_ROW_HEADERS;
                }
            }
        }

        public bool ShowColumnHeaders
        {
            get { return (_options & SHOW_COLUMN_HEADERS) != 0; }
            set
            {
                if (value)
                {
                    _options |= SHOW_COLUMN_HEADERS;
                }
                else
                {
                    _options &= ~SHOW_COLUMN_HEADERS;
                }
            }
        }

        public bool ShowRowStripes
        {
            get { return (_options & SHOW_ROW_STRIPES) != 0; }
            set
            {
                if (value)
                {
                    _options |= SHOW_ROW_STRIPES;
                }
                else
                {
                    _options &= ~SHOW_ROW_STRIPES;
                }
            }
        }

        public bool ShowColumnStripes
        {
            get { return (_options & SHOW_COLUMN_STRIPES) != 0; }
            set
            {
                if (value)
                {
                    _options |= SHOW_COLUMN_STRIPES;
                }
                else
                {
                    _options &= ~SHOW_COLUMN_STRIPES;
                }
            }
        }

        public bool ShowLastColumn
        {
            get { return (_options & SHOW_LAST_COLUMN) != 0; }
            set
            {
                if (value)
                {
                    _options |= SHOW_LAST_COLUMN;
                }
                else
                {
                    _options &= ~SHOW_LAST_COLUMN;
                }
            }
        }

        /// <summary>
        /// The name attribute comes from the passed tableStyle, not from this struct's own _name.
        /// With no style, or a style whose name is null or empty, the attribute is left out and the
        /// five switches are still written.
        /// </summary>
        internal void Save(XmlWriter writer, TableStyle tableStyle = null)
        {
            writer.WriteStartElement("pivotTableStyleInfo");

            string name = tableStyle == null ? null : tableStyle._name;
            if (!string.IsNullOrEmpty(name))
            {
                writer.WriteAttributeString("name", name);
            }

            writer.WriteAttributeString("showRowHeaders", ShowRowHeaders ? "1" : "0");
            writer.WriteAttributeString("showColHeaders", ShowColumnHeaders ? "1" : "0");
            writer.WriteAttributeString("showRowStripes", ShowRowStripes ? "1" : "0");
            writer.WriteAttributeString("showColStripes", ShowColumnStripes ? "1" : "0");
            writer.WriteAttributeString("showLastColumn", ShowLastColumn ? "1" : "0");

            writer.WriteEndElement();
        }
    }
}
