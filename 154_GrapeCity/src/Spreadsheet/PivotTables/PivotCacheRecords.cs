/*
 * Keeps the cached source rows of a pivot table as an array of records, each an array of
 * PivotValue cells, and reads and writes them as pivotCacheRecords XML. On import, each
 * PivotCacheRecord pulls its values through ImportPivotValues and passes along a size hint, so the
 * next record starts with a buffer as large as the last one found. Export writes the whole part
 * with its namespace declarations and one r element per record. SaveRecord edits one cell in
 * place, and Clone gives every record a new array.
 */
using System;
using System.Xml;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using GrapeCity.Spreadsheet.IO;

namespace GrapeCity.Spreadsheet.PivotTables
{
    sealed class PivotCacheRecords
    {
        private PivotCacheRecord[] _items;

        internal PivotCacheRecords(PivotCacheRecord[] items)
        {
            _items = items;
        }

        public int Count => _items.Length;

        public PivotCacheRecord this[int index] => _items[index];

        /// <summary>
        /// Reads consecutive element nodes into a buffer of arrayLength slots, doubling it when
        /// full and trimming it to the number read at the end; for arrayLength 2 and five elements
        /// it grows to 4, then 8, and returns an array of 5. Reading stops at the first node that
        /// isn't an element. Doubling only makes room when arrayLength is positive, which Import
        /// keeps by holding its hint at 1 or more.
        /// </summary>
        internal static PivotValue[] ImportPivotValues(XmlReader reader, int arrayLength)
        {
            var length = 0;
            var arr = new PivotValue[arrayLength];
            while (reader.Read() && reader.NodeType == XmlNodeType.Element)
            {
                if (length == arrayLength)
                {
                    Array.Resize(ref arr, arrayLength <<= 1);
                }
                arr[length++].Import(reader, out var _);
            }
            if (length != arrayLength)
            {
                Array.Resize(ref arr, length);
            }

            return arr;
        }
        internal void Export(System.Xml.XmlWriter writer)
        {
            var invariantCultureInfo = SpreadsheetHelper.InvariantCultureInfo;
            var itemCount = _items.Length;
            writer.WriteStartDocument();
            writer.WriteStartElement("pivotCacheRecords", "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
            writer.WriteAttributeString("xmlns", "r", null, "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
            writer.WriteAttributeString("xmlns", "mc", null, "http://schemas.openxmlformats.org/markup-compatibility/2006");
            writer.WriteAttributeString("xmlns", "xr", null, "http://schemas.microsoft.com/office/spreadsheetml/2014/revision");
            // Marks the xr namespace as ignorable for readers that do not understand it.
            writer.WriteAttributeString("mc", "Ignorable", null, "xr");
            writer.WriteAttributeString("count", itemCount.ToString(invariantCultureInfo));
            for (int i = 0; i < itemCount; i++)
            {
                writer.WriteStartElement("r");
                _items[i].Export(writer);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteEndDocument();
        }
        internal void SaveRecord(int row, int column, PivotValue pivotValue)
        {
            _items[row].SetPivotValue(column, pivotValue);
        }

        /// <summary>
        /// Every record is cloned into a new array, so SaveRecord on the copy leaves this
        /// instance's arrays untouched.
        /// </summary>
        internal PivotCacheRecords Clone()
        {
            var length = Count;
            var values = new PivotCacheRecord[Count];
            for (int i = 0; i < length; i++)
            {
                values[i] = _items[i].Clone();
            }
            return new PivotCacheRecords(values);
        }
    }

    sealed class PivotCacheRecord
    {
        private PivotValue[] _items;

        internal PivotCacheRecord()
        {
        }

        internal PivotCacheRecord(PivotValue[] items)
        {
            _items = items;
        }

        /// <summary>
        /// An empty element gets the shared empty array. Otherwise preferItemCount is set to the
        /// number of values read, at least 1, to size the buffer for the next record.
        /// </summary>
        internal void Import(XmlReader reader, ref int preferItemCount)
        {
            if (reader.IsEmptyElement)
            {
                _items = GrapeCity.CalcEngine.EmptyArray<PivotValue>.Instance;
            }
            else
            {
                preferItemCount = Math.Max((_items = PivotCacheRecords.ImportPivotValues(reader, preferItemCount)).Length, 1);
            }
        }

        public PivotValue this[int index] => _items[index];

        internal void Export(System.Xml.XmlWriter writer)
        {
            for (int itemCount = _items.Length, i = 0; i < itemCount; i++)
            {
                _items[i].Export(writer);
            }
        }

        internal void SetPivotValue(int index, PivotValue pivotValue)
        {
            _items[index] = pivotValue;
        }

        internal PivotCacheRecord Clone()
        {
            var length = _items.Length;
            var items = new PivotValue[length];
            for (int i = 0; i < length; i++)
            {
                items[i] = _items[i];
            }
            return new PivotCacheRecord(items);
        }
    }
}
