/*
 * Holds a list of rich values: each entry names a structure by index and carries an ordered list
 * of cell values whose types come from that structure. Load fills the list from the rvData part,
 * typing each v element by its position in the structure, and Save writes the list back in the
 * same shape. GetData finds a value by key through the structures, while the spill and error
 * helpers append entries and return their indexes, so the list can grow between load and save.
 * Four index fields cache error entries so that repeated errors reuse one entry.
 */
using GrapeCity.CalcEngine;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Readers;
using GrapeCity.Spreadsheet.IO.OpenXml.Writers;
using System;
using System.Globalization;
using System.Xml;
using CellValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.Metadata
{
    // NOTE: rvData has no ext so regard as error/string
    // https://docs.microsoft.com/en-us/dotnet/api/documentformat.openxml.linq.xml_namespaces.rd
    // https://docs.microsoft.com/en-us/dotnet/api/documentformat.openxml.linq.xml_namespaces.rel
    // https://docs.microsoft.com/en-us/dotnet/api/documentformat.openxml.linq.xml_namespaces.rdrichvalue
    // https://docs.microsoft.com/en-us/dotnet/api/documentformat.openxml.linq.xml_namespaces.rdrichvaluestructure
    internal sealed class RichValueData
    {
        private RichValueStructures _richValueStructures;
        internal DynamicArray<RichValue> _items;
        /// <summary>
        /// Cached entry indexes for error rich values, where -1 means none has been made yet; the
        /// common slot serves any error without a slot of its own.
        /// </summary>
        private int _referenceErrorIndex;
        private int _commonErrorIndex;
        private int _divideByZeroErrorIndex;
        private int _divideByZeroRefErrorIndex;

        internal RichValueData(RichValueStructures richValueStructures)
        {
            _richValueStructures = richValueStructures;
            _items = new DynamicArray<RichValue>(0);
            _referenceErrorIndex = _commonErrorIndex = _divideByZeroErrorIndex = _divideByZeroRefErrorIndex = -1;
        }

        internal RichValueStructures RichValueStructures => _richValueStructures;

        /// <summary>
        /// Returns a reference into the entry's value array, so assignments through it change the
        /// stored value; when the entry's structure has no such key, the reference points to the
        /// shared CellValue.InvalidInternal instead.
        /// </summary>
        internal ref CellValue GetData(int richValueIndex, string key)
        {
            // richValueIndex has to be below _items._size, since the backing array is read
            // directly.
            RichValue richValue = _items._innerArray[richValueIndex];
            int dataIndex = _richValueStructures.GetDataIndex(richValue.RichValueStructureId, key);
            if (dataIndex >= 0)
            {
                return ref richValue.Datas._innerArray[dataIndex];
            }
            return ref CellValue.InvalidInternal;
        }

        internal void Load(PackagePart packagePart, ImportContext context)
        {
            CultureInfo culture = SpreadsheetHelper.InvariantCultureInfo;
            using (XmlReader reader = PackagePartReaderBase.GetReader(packagePart, true))
            {
                // int.Parse throws on a missing or malformed count; a count of 0 ends the load
                // with the list left as it was.
                int count = int.Parse(reader.GetAttribute("count"), culture);
                if (count == 0)
                {
                    return; // no items
                }

                // Structures are taken before any rv is read so that each s can be checked and its
                // value types looked up.
                RichValueStructure[] richValueStructures = _richValueStructures._items._innerArray;
                int structureCount = _richValueStructures._items._size;
                // Stops at the first node that is not an element, which for rvData's children is
                // its closing tag.
                while (reader.Read()
                    && reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.LocalName == Literal.rv)
                    {
                        // load rv
                        int s = int.Parse(reader.GetAttribute(Literal.s), culture);
                        // With 3 structures, s must be 0, 1 or 2; anything else rejects the whole
                        // part with FormatException.
                        if (s < 0 || s >= structureCount)
                        {
                            throw new FormatException();
                        }
                        RichValue richValue = new RichValue(s);
                        // Position of the current v within its rv, used to fetch that slot's type
                        // from the structure.
                        int d = 0;
                        // Ends at the rv closing tag, the first non-element node after its last v.
                        while (reader.Read()
                            && reader.NodeType == XmlNodeType.Element)
                        {
                            if (reader.LocalName == Literal.v)
                            {
                                // load v
                                CellValue cellValue = new CellValue();
                                string value;
                                // A self-closing v gives an empty string, so when its slot is
                                // typed Number or Integer the parse below throws.
                                if (reader.IsEmptyElement)
                                {
                                    value = "";
                                }
                                else
                                {
                                    // Moves onto the text node and then past it to the v end tag,
                                    // so the Read in the loop condition reaches the following
                                    // sibling.
                                    reader.Read(); // text
                                    value = reader.Value;
                                    reader.Read();
                                }

                                // Numbers and integers use the invariant culture, so "1.5" parses
                                // the same under any current culture.
                                switch (richValueStructures[s].GetValueType(d))
                                {
                                    case RichValueValueType.Number:
                                        cellValue.SetValue(double.Parse(value, culture));
                                        break;
                                    case RichValueValueType.Integer:
                                        cellValue.SetIntegerValue(int.Parse(value, culture));
                                        break;
                                    case RichValueValueType.Boolean:
                                        // Only "1" and "true" give true; "0", "false" or any other
                                        // text gives false.
                                        cellValue.SetValue(value == "1" || value == "true");
                                        break;
                                    case RichValueValueType.Error:
                                        cellValue.SetValue(FormulaEngine.ParseCalcError(value));
                                        break;
                                    // Any other structure type, strings included, keeps the raw
                                    // text.
                                    default:
                                        cellValue.SetValue(value);
                                        break;
                                }

                                richValue.Datas.Add(ref cellValue);
                                d++;
                            }
                            else
                            {
                                // Children of an rv other than v add no value, so d counts only v
                                // elements.
                                reader.IgnoreReadingElement();
                            }
                        }

                        _items.Add(ref richValue);
                    }
                    else
                    {
                        // Children of rvData other than rv add no entry.
                        reader.IgnoreReadingElement();
                    }
                }
            }
        }

        /// <summary>
        /// Appends a new entry on every call, with no cache; for 3 rows and 2 columns the four
        /// integers are 1, 8, 2 and 1.
        /// </summary>
        internal int GetSpillErrorRichValueIndex(int rowCount, int columnCount)
        {
            RichValue richValue = new RichValue(_richValueStructures.GetSpillErrorStructureIndex());
            CellValue data = new CellValue();

            // rect
            data.SetIntegerValue(columnCount - 1);
            // After the first SetIntegerValue only _integer changes, so each later value keeps the
            // type SetIntegerValue set.
            richValue.Datas.Add(ref data);
            data._integer = 8; // R2C1
            richValue.Datas.Add(ref data);
            data._integer = rowCount - 1;
            richValue.Datas.Add(ref data);
            data._integer = 1;
            richValue.Datas.Add(ref data);

            // The new entry's index is the size before Add, for example 4 when four entries
            // already exist.
            int richValueIndex = _items._size;
            _items.Add(ref richValue);
            return richValueIndex;
        }

        /// <summary>
        /// Returns a shared rich value index for the error, making it on first use. Reference,
        /// DivideByZeroReference and DivideByZero each get their own cached entry; all other errors
        /// share one cached entry while their codes match.
        /// </summary>
        internal int GetErrorRichValueIndex(CalcError calcError)
        {
            int errorIndex;
            switch (calcError)
            {
                case CalcError.Reference:
                    errorIndex = _referenceErrorIndex;
                    if (errorIndex >= 0)
                    {
                        return errorIndex;
                    }
                    break;
                case CalcError.DivideByZeroReference:
                    errorIndex = _divideByZeroRefErrorIndex;
                    if (errorIndex >= 0)
                    {
                        return errorIndex;
                    }
                    break;
                case CalcError.DivideByZero:
                    errorIndex = _divideByZeroErrorIndex;
                    if (errorIndex >= 0)
                    {
                        return errorIndex;
                    }
                    break;
                // Every other error reuses the latest common entry made when its stored code
                // matches; otherwise a new entry is made for this code.
                default:
                    errorIndex = _commonErrorIndex;
                    // The stored code is (byte)calcError - 1, so the match applies the same
                    // offset: an error whose byte value is 7 matches an entry holding 6. When the
                    // codes differ a new entry is made and takes over the slot, so alternating
                    // between two such errors makes a new entry each time.
                    if (errorIndex >= 0 && _items._innerArray[errorIndex].Datas._innerArray[0]._integer == (byte)calcError - 1)
                    {
                        return errorIndex;
                    }
                    break;
            }

            RichValue richValue;
            CellValue data;
            // Both reference errors use the structure from GetErrorStructureIndex(true) and carry
            // a second value, 0, after the code.
            if (calcError == CalcError.Reference || calcError == CalcError.DivideByZeroReference)
            {
                richValue = new RichValue(_richValueStructures.GetErrorStructureIndex(true));
                data = new CellValue();

                data.SetIntegerValue((byte)calcError - 1);
                richValue.Datas.Add(ref data);
                data._integer = 0; // types.FlagList(R3:R0C1)
                richValue.Datas.Add(ref data);

                // Taken before Add so it names the entry about to be appended.
                errorIndex = _items._size;
                _items.Add(ref richValue);
                if (calcError == CalcError.Reference)
                {
                    _referenceErrorIndex = errorIndex;
                }
                else
                {
                    _divideByZeroRefErrorIndex = errorIndex;
                }
                return errorIndex;
            }

            // All other errors use the structure from GetErrorStructureIndex(false), with the code
            // as the only value.
            richValue = new RichValue(_richValueStructures.GetErrorStructureIndex(false));
            data = new CellValue();

            data.SetIntegerValue((byte)calcError - 1);
            richValue.Datas.Add(ref data);

            errorIndex = _items._size;
            _items.Add(ref richValue);
            if (calcError == CalcError.DivideByZero)
            {
                _divideByZeroErrorIndex = errorIndex;
            }
            else
            {
                // Overwrites the common slot, so only the most recent error outside the three
                // dedicated cases is reused.
                _commonErrorIndex = errorIndex;
            }
            return errorIndex;
        }

        internal void Save(PackagePart rdPackagePart)
        {
            CultureInfo culture = SpreadsheetHelper.InvariantCultureInfo;
            using (XmlWriter writer = PackagePartWriterBase.GetWriter(rdPackagePart))
            {
                // WriteStartDocument(true) writes an XML declaration with standalone="yes".
                writer.WriteStartDocument(true);

                int count = _items._size;
                writer.WriteStartElement("rvData", "http://schemas.microsoft.com/office/spreadsheetml/2017/richdata");
                // count comes from _items._size, so entries appended by the spill and error
                // helpers are included.
                writer.WriteAttributeString("count", count.ToString(culture));
                RichValue[] items = _items._innerArray;

                for (int i = 0; i != count; i++)
                {
                    writer.WriteStartElement(Literal.rv);
                    // Each entry is written with the structure index it was created with.
                    writer.WriteAttributeString(Literal.s, items[i].RichValueStructureId.ToString(culture));
                    int vCount = items[i].Datas._size;
                    CellValue[] datas = items[i].Datas._innerArray;
                    for (int j = 0; j != vCount; j++)
                    {
                        // Each value is written by its own cell type, not the structure's type:
                        // error codes made by GetErrorRichValueIndex are Integer values and go out
                        // through the Integer branch.
                        switch (datas[j]._valueType)
                        {
                            case CellValueType.Error:
                                // Error cells, such as those Load makes from Error slots, are
                                // written as their byte value minus 1, the same offset
                                // GetErrorRichValueIndex stores.
                                writer.WriteElementString(Literal.v, ((byte)datas[j]._error - 1).ToString(culture));
                                break;
                            case CellValueType.Boolean:
                                // Booleans become "1" or "0", which Load reads back through its
                                // "1" test.
                                writer.WriteElementString(Literal.v, datas[j]._boolean ? "1" : "0");
                                break;
                            case CellValueType.Text:
                                writer.WriteElementString(Literal.v, datas[j]._text);
                                break;
                            case CellValueType.Number:
                                writer.WriteElementString(Literal.v, datas[j]._number.ToString(culture));
                                break;
                            case CellValueType.Integer:
                                writer.WriteElementString(Literal.v, datas[j]._integer.ToString(culture));
                                break;
                            // Any other cell type becomes a self-closing v, which Load reads as an
                            // empty string.
                            default:
                                OpenXmlHelper.WriteSelfCloseElement(writer, Literal.v);
                                break;
                        }
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }
    }
}
