/*
 * Reads and writes one tab stop as a DrawingML tab element with a pos attribute and an algn code.
 * Export maps the alignment to l, ctr, r or dec. Import maps back by the code's first letter, so
 * the four values round-trip.
 */
using System;
using System.Xml;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Drawing
{
    internal struct TabStop
    {
        internal TabAlignment _type;
        /// <summary>
        /// Written and read as a raw integer in the invariant culture, with no unit conversion on
        /// either side.
        /// </summary>
        internal int _position;

        internal void Export(XmlWriter writer, PackagePart packagePart, ExportContext context)
        {
            writer.WriteStartElement("a", "tab", null);
            writer.WriteAttributeString("pos", this._position.ToString(SpreadsheetHelper.InvariantCultureInfo));
            // An alignment outside the four cases leaves this empty, so algn is written with an
            // empty value.
            string alignType = string.Empty;
            switch (_type)
            {
                case TabAlignment.Left:
                    alignType = "l";
                    break;
                case TabAlignment.Center:
                    alignType = "ctr";
                    break;
                case TabAlignment.Right:
                    alignType = "r";
                    break;
                case TabAlignment.Decimal:
                    alignType = "dec";
                    break;
            }
            writer.WriteAttributeString("algn", alignType);
            writer.WriteEndElement();
        }

        internal void Import(XmlReader reader, PackagePart packagePart, UnitConverter unitConverter)
        {
            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    // Attribute names are matched on their first letter only: a is algn and p is
                    // pos.
                    switch (reader.LocalName[0])
                    {
                        case 'a':
                            // Only the first letter of the value is checked, so ctr sets Center.
                            // Any other letter keeps the previous alignment.
                            switch (reader.Value[0])
                            {
                                case 'l':
                                    this._type = TabAlignment.Left;
                                    break;
                                case 'c':
                                    this._type = TabAlignment.Center;
                                    break;
                                case 'r':
                                    this._type = TabAlignment.Right;
                                    break;
                                case 'd':
                                    this._type = TabAlignment.Decimal;
                                    break;
                            }
                            break;
                        case 'p':
                            this._position = int.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo);
                            break;
                    }
                } while (reader.MoveToNextAttribute());
            }
        }
    }
}
