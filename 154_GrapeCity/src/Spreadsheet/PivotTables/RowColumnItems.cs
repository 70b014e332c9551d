/*
 * Keeps a pivot table's row or column items: an ordered list of PivotItem entries. The list is
 * built either by the Add methods or by Import reading an items element, and Export writes it back
 * with a count attribute. Each item stores only the indexes that differ from the previous item and
 * a count of leading positions it repeats. GetFilterIndexes replays that compressed form to find
 * which items of one field appear.
 */
using GrapeCity.Spreadsheet.IO.OpenXml;
using System;
using System.Linq;
using System.Security;
using System.Xml;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.IO.OpenXml.Readers;

namespace GrapeCity.Spreadsheet.PivotTables
{
    internal sealed class RowColumnItems
    {
        /// <summary>
        /// Only the first _items._size entries of _innerArray are live. GetItem and the loops below
        /// read the inner array directly.
        /// </summary>
        private GrapeCity.CalcEngine.DynamicArray<PivotItem> _items;

        public RowColumnItems()
        {
            _items = new GrapeCity.CalcEngine.DynamicArray<PivotItem>(0);
        }

        internal void Add( PivotItem item )
        {
            _items.Add( item );
        }

        /// <summary>
        /// Builds a subtotal item that holds one item index. The function picks the item type, with
        /// CountNumbers mapped to CountA and any function without a case giving Default.
        /// repeatedItemCount and dataFieldIndex are stored as given.
        /// </summary>
        internal void AddSubTotal( int index, int repeatedItemCount, ConsolidationFunction function, int dataFieldIndex )
        {
            var item = new PivotItem
            {
                _dataFieldIndex = dataFieldIndex,
            };
            item.AppendItem( index );
            switch( function )
            {
                case ConsolidationFunction.Sum:
                    item._itemType = PivotItemType.Sum;
                    break;
                case ConsolidationFunction.Count:
                    item._itemType = PivotItemType.Count;
                    break;
                case ConsolidationFunction.Average:
                    item._itemType = PivotItemType.Average;
                    break;
                case ConsolidationFunction.Max:
                    item._itemType = PivotItemType.Max;
                    break;
                case ConsolidationFunction.Min:
                    item._itemType = PivotItemType.Min;
                    break;
                case ConsolidationFunction.Product:
                    item._itemType = PivotItemType.Product;
                    break;
                case ConsolidationFunction.CountNumbers:
                    item._itemType = PivotItemType.CountA;
                    break;
                case ConsolidationFunction.StdDev:
                    item._itemType = PivotItemType.StdDev;
                    break;
                case ConsolidationFunction.StdDevP:
                    item._itemType = PivotItemType.StdDevP;
                    break;
                case ConsolidationFunction.Var:
                    item._itemType = PivotItemType.Var;
                    break;
                case ConsolidationFunction.VarP:
                    item._itemType = PivotItemType.VarP;
                    break;
                default:
                    item._itemType = PivotItemType.Default;
                    break;
            }
            item._repeatedItemCount = repeatedItemCount;
            Add( item );
        }

        /// <summary>
        /// A blank item carries one index and the repeat count, with no data field index set.
        /// </summary>
        internal void AddBlank( int index, int repeatedItemCount )
        {
            var item = new PivotItem
            {
                _itemType = PivotItemType.BlankPivotItem,
            };

            item.AppendItem( index );
            item._repeatedItemCount = repeatedItemCount;
            Add( item );
        }

        /// <summary>
        /// A grand total always holds the single index 0 and, unless told otherwise, data field 0.
        /// </summary>
        internal void AddGrandTotal( int dataFieldIndex = 0 )
        {
            var item = new PivotItem
            {
                _itemType = PivotItemType.GrandTotalItem,
                _dataFieldIndex = dataFieldIndex,
            };

            item.AppendItem( 0 );
            Add( item );
        }

        /// <summary>
        /// Callers must keep index below ItemCount, because the backing array is read without that
        /// check.
        /// </summary>
        internal PivotItem GetItem( int index )
        {
            return _items._innerArray[index];
        }

        internal int ItemCount
        {
            get { return _items.Length; }
        }

        /// <summary>
        /// Expects the reader on the items element. A count attribute starts a fresh list, dropping
        /// anything already added; without one, items read are appended. The method returns true
        /// when the last item is a grand total. buffer must hold at least 32767 chars for
        /// ReadValueChunk, and characters must point at buffer's contents, because the parser reads
        /// each chunk through it.
        /// </summary>
        [SecuritySafeCritical]
        internal unsafe bool Import( XmlReader reader, char[] buffer, char* characters, bool isRowItems )
        {
            if( reader.MoveToAttribute( "count" ) )
            {
                _items = new GrapeCity.CalcEngine.DynamicArray<PivotItem>( 0 );
            }
            // Each child element is one item. The loop ends at the first node that is not an
            // element, such as the closing tag.
            while( reader.Read() && reader.NodeType == XmlNodeType.Element )
            {
                var item = ReadPivotItem( reader, buffer, characters );
                _items.Add( item );
            }
            var n = _items._size;
            return n > 0 && _items._innerArray[n - 1]._itemType == PivotItemType.GrandTotalItem;
        }

        [SecuritySafeCritical]
        private unsafe PivotItem ReadPivotItem( XmlReader reader, char[] buffer, char* characters )
        {
            var item = new PivotItem();
            // This is captured before moving to the attributes, because IsEmptyElement is false
            // while the reader sits on an attribute.
            bool isEmptyElement = reader.IsEmptyElement;
            if( reader.MoveToFirstAttribute() )
            {
                do
                {
                    // Attributes are told apart by first letter only: t sets the item type, r the
                    // repeated count, and any other attribute is taken as the data field index.
                    switch( reader.LocalName[0] )
                    {
                        case 't':
                            item._itemType = PivotTableReader.ReadItemType( reader, buffer );
                            break;
                        case 'r':
                            item._repeatedItemCount = Converter.ParseUInt32AsInt32Fast( characters, reader.ReadValueChunk( buffer, 0, 32767 ) );
                            break;
                        default:
                            item._dataFieldIndex = Converter.ParseUInt32AsInt32Fast( characters, reader.ReadValueChunk( buffer, 0, 32767 ) );
                            break;
                    }
                }
                while( reader.MoveToNextAttribute() );
            }

            if( !isEmptyElement )
            {
                int n = 0;
                int size = 0;
                int[] indexes = null;
                while( reader.Read() && reader.NodeType != XmlNodeType.EndElement )
                {
                    if( reader.NodeType == XmlNodeType.Element )
                    {
                        isEmptyElement = reader.IsEmptyElement;
                        var name = reader.LocalName;
                        if( name == "x" )
                        {
                            // An x element without a v attribute counts as index 0.
                            var itemIndex = reader.MoveToAttribute( "v" ) ? Converter.ParseUInt32AsInt32Fast( characters, reader.ReadValueChunk( buffer, 0, 32767 ) ) : 0;
                            if( n == size )
                            {
                                // The index array doubles as it fills (1, 2, 4, 8), so n can be
                                // less than its length. _itemIndexLength records the real count.
                                size = Math.Max( 1, size << 1 );
                                Array.Resize( ref indexes, size );
                            }
                            indexes[n++] = itemIndex;
                            if( !isEmptyElement )
                            {
                                reader.IgnoreReadingElement();
                            }
                        }
                    }
                }
                // An item with no x children keeps null indexes and length 0.
                item._itemIndexes = indexes;
                item._itemIndexLength = n;
            }
            return item;
        }

        /// <summary>
        /// Writes nothing for an empty list. Otherwise it writes the caller-named element with
        /// count equal to the item count, followed by each item.
        /// </summary>
        internal void Export( XmlWriter writer, string name )
        {
            int n = _items._size;
            if( n > 0 )
            {
                writer.WriteStartElement( name );
                writer.WriteAttributeString( "count", n.ToString( SpreadsheetHelper.InvariantCultureInfo ) );
                var items = _items._innerArray;
                for( int i = 0; i < n; i++ )
                {
                    items[i].Export( writer );
                }
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Returns the ascending, distinct item indexes of the field at fieldPosition that appear
        /// in Default items. It returns default when every item of the field appears, and in two
        /// layouts where exactly one is missing. Only Default items are replayed; subtotal, blank
        /// and grand total items are passed over.
        /// </summary>
        internal GrapeCity.CalcEngine.DynamicArray<int> GetFilterIndexes( int fieldPosition, PivotField field )
        {
            var indexes = new GrapeCity.CalcEngine.DynamicArray<int>(0);
            var dataFieldItemCount = field.GetDataFieldItemCount();
            var fieldCount = field.Orientation == PivotFieldOrientation.Row ? field.PivotTable.RowFieldCount : field.PivotTable.ColumnFieldCount;
            var keys = new int[fieldCount];
            int n = _items._size;
            var flags = new System.Collections.BitArray(dataFieldItemCount, false);
            var itemsArray = _items._innerArray;
            for(int itemIndex = 0; itemIndex < n; itemIndex++)
            {
                var item = itemsArray[itemIndex];
                if (item._itemType == PivotItemType.Default)
                {
                    // The first _repeatedItemCount positions repeat the previous item's key, so
                    // the item's own indexes fill keys from there, and keys keeps earlier values
                    // in the repeated positions. Example with two fields: r=0 x=[0,3] then r=1
                    // x=[5] give keys [0,3] and then [0,5].
                    int start = item._repeatedItemCount;
                    int end = start + item._itemIndexLength;
                    for(int i=start; i<end; i++)
                    {
                        keys[i] = item._itemIndexes[i - start];
                    }
                    // Only items whose key reaches fieldPosition name an item of that field.
                    if(fieldPosition < end)
                    {
                        int index = keys[fieldPosition];
                        // An index equal to 1048832 is skipped. flags stops repeats, and each
                        // index must be below dataFieldItemCount, or BitArray throws.
                        if (index != 1048832 && !flags.Get(index))
                        {
                            flags.Set(index, true);
                            // flags has already ruled out a match, so the complement of the search
                            // result is used as the insert position, keeping indexes ascending.
                            int searchIndex = indexes.BinarySearch(index);
                            indexes.Insert(~searchIndex, index);
                        }
                        
                    }
                }
            }
            // Every item of the field appears, so default is returned instead of a list.
            if (indexes._size == dataFieldItemCount)
                return default(DynamicArray<int>);

            int lastItemIndex = dataFieldItemCount - 1;
            // With exactly one item missing, the list is also dropped in two cases. In the first,
            // the item count equals dataFieldItemCount and the item at lastItemIndex is not
            // Default. In the second, the item count is one less and the last item is Default.
            if(indexes._size == lastItemIndex)
            {
                if ((n == dataFieldItemCount && itemsArray[lastItemIndex]._itemType != PivotItemType.Default)
                    || (n == dataFieldItemCount - 1 && itemsArray[n-1]._itemType == PivotItemType.Default))
                {
                    return default(DynamicArray<int>);
                }
                    
            }
            return indexes;
        }
    }
}
