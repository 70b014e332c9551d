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
                // Reading past the end returns an empty point at index 0 rather than throwing.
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
        /// Writes to an exact position, padding any gap with empty points so that earlier positions
        /// are kept.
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
            // This is read before moving through the attributes, because the reader no longer
            // reports it for the element afterwards.
            bool isEmpty = reader.IsEmptyElement;
            int count = 0;
            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    switch (reader.LocalName)
                    {
                        case "ptCount":
                            // Parsed with the invariant culture, so a malformed count throws here.
                            count = int.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo);
                            break;
                        case "name":
                            _name = reader.Value;
                            break;
                    }
                }
                while (reader.MoveToNextAttribute());
            }
            // ptCount is read for format checking only; the points grow the array as they are read.
            _pt = new DynamicArray<StringValue>(0);

            if (!isEmpty)
            {
                // Points are added in document order, and their own idx values are not used to
                // place them.
                while (reader.Read())
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            switch (reader.LocalName)
                            {
                                case "pt":
                                    _pt.Add(reader.ReadStringValue());
                                    break;

                                default:
                                    reader.IgnoreReadingElement();
                                    break;
                            }
                            break;

                        case XmlNodeType.EndElement:
                            return;
                    }
                }
            }
        }

        internal void Export(XmlWriter writer, GrapeCity.IO.Packaging.PackagePart packagePart, ExportContext context, string prefix = "c")
        {
            writer.WriteStartElement(prefix, "lvl", null);
            // The count written is the actual number of points, so it always matches the pt
            // elements that follow.
            writer.WriteAttributeString("ptCount", _pt.Length.ToString(SpreadsheetHelper.InvariantCultureInfo));
            writer.WriteAttributeString("name", _name);
            for (int i = 0, length = _pt.Length; i < length; i++)
            {
                // Level points are written without a v wrapper.
                _pt._innerArray[i].Export(writer, prefix, false);
            }
            writer.WriteEndElement();
        }
    }
}
