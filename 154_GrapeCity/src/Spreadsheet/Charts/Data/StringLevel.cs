/*
 * Holds the points of one label level in a growable array, where a position with no point reads as
 * an empty value with index 0. Import places each pt at its own idx and pads the array to ptCount;
 * Export writes back only the points that have text. StringDimension fills levels with Add while
 * collecting values from several references.
 */
using System.Xml;
using GrapeCity.CalcEngine;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet.Charts.Data
{
    internal class StringLevel
    {
        private DynamicArray<StringValue> _pt;
        private string _name;

        internal int Size { get { return _pt._size; } }

        internal StringValue this[int index]
        {
            get
            {
                // An index past the end returns an empty point instead of throwing.
                if (index >= _pt._size)
                    return new StringValue(0, null);
                else
                    return _pt._innerArray[index];
            }
        }

        internal StringLevel()
        {
            _pt = new DynamicArray<StringValue>(0);
        }

        /// <summary>
        /// Pads with empty points up to the index, then overwrites that slot. For example, with
        /// size 1 and index 3, slots 1-3 are added and slot 3 is replaced. An existing point at the
        /// index is replaced.
        /// </summary>
        internal void Add(StringValue stringValue, int index)
        {
            while (_pt._size <= index)
                _pt.Add(new StringValue(0, null));

            _pt._innerArray[index] = stringValue;
        }

        internal StringLevel(StringValue[] stringValues)
        {
            int length = stringValues.Length;
            _pt = new DynamicArray<StringValue>(length);
            for (int i = 0; i < length; i++)
            {
                _pt.Add(stringValues[i]);
            }
        }

        internal void Add(StringValue stringValue)
        {
            _pt.Add(stringValue);
        }

        internal void Add(StringValue[] stringValues)
        {
            _pt.Add(stringValues, 0, stringValues.Length);
        }

        internal void Import(XmlReader reader)
        {
            // Read before the attribute moves, because those moves leave the reader on an
            // attribute node instead of the element.
            bool isEmpty = reader.IsEmptyElement;
            int count = 0;
            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    switch (reader.LocalName)
                    {
                        case "ptCount":
                            // Parsed with the invariant culture; a value that is not an integer
                            // makes int.Parse throw.
                            count = int.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo);
                            break;
                        case "name":
                            _name = reader.Value;
                            break;
                    }
                }
                while (reader.MoveToNextAttribute());
            }
            // ptCount sets the final size; the points grow the array as they are read.
            _pt = new DynamicArray<StringValue>(0);

            if (!isEmpty)
            {
                // Points are placed by their own idx values, so gaps stay as empty points.
                while (reader.Read())
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            switch (reader.LocalName)
                            {
                                case "pt":
                                    var point = reader.ReadStringValue();
                                    Add(point, point.Index);
                                    break;

                                default:
                                    reader.IgnoreReadingElement();
                                    break;
                            }
                            break;

                        case XmlNodeType.EndElement:
                            // Pads up to ptCount but never trims, so more points than ptCount
                            // keeps them all.
                            while (_pt._size < count)
                                _pt.Add(new StringValue(0, null));
                            return;
                    }
                }
            }
        }

        internal void Export(XmlWriter writer, GrapeCity.IO.Packaging.PackagePart packagePart, ExportContext context, string prefix = "c")
        {
            writer.WriteStartElement(prefix, "lvl", null);
            // The count written is the level's size; the empty points that fill gaps are not
            // written.
            writer.WriteAttributeString("ptCount", _pt.Length.ToString(SpreadsheetHelper.InvariantCultureInfo));
            writer.WriteAttributeString("name", _name);
            for (int i = 0, length = _pt.Length; i < length; i++)
            {
                // Points with null text are skipped, and the others are written with their text
                // directly inside pt.
                if (_pt._innerArray[i].Text != null)
                    _pt._innerArray[i].Export(writer, prefix, false);
            }
            writer.WriteEndElement();
        }
    }
}
