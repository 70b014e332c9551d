/*
 * Represents one layout entry as a list of item indexes, together with a repeat count, a data
 * field index and an item type, and writes it as an i element. AppendItem fills _itemIndexes as a
 * growable buffer. Export writes only the first _itemIndexLength entries, so spare capacity never
 * reaches the output.
 */
using System;
using System.Xml;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet.PivotTables
{
	internal sealed class PivotItem
	{
		internal int _repeatedItemCount;

		internal int _dataFieldIndex;

		internal int[] _itemIndexes;

		/// <summary>
		/// Count of used slots in _itemIndexes; the array may be longer.
		/// </summary>
		internal int _itemIndexLength;

		internal PivotItemType _itemType;

		internal void Export(XmlWriter writer)
		{
			var culture = SpreadsheetHelper.InvariantCultureInfo;
			writer.WriteStartElement("i");
			WriteTypeAsAttribute(writer, _itemType);
			// Zero counts and a zero data field index are omitted, and an index of 0 is written as
			// a bare x without v. For example, indexes [0, 2] with repeat count 1 give r="1", then
			// x, then x v="2".
			if (_repeatedItemCount != 0)
			{
				writer.WriteAttributeString("r", _repeatedItemCount.ToString(culture));
			}
			if (_dataFieldIndex != 0)
			{
				writer.WriteAttributeString("i", _dataFieldIndex.ToString(culture));
			}
			for (var i = 0; i < _itemIndexLength; ++i)
			{
				var tempItemIndex = _itemIndexes[i];
				if (tempItemIndex == 0)
				{
					OpenXmlHelper.WriteSelfCloseElement(writer, "x");
				}
				else
				{
					writer.WriteStartElement("x");
					writer.WriteAttributeString("v", tempItemIndex.ToString(culture));
					writer.WriteEndElement();
				}
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Item types without a case here, such as Data, write no t attribute.
		/// </summary>
		internal static void WriteTypeAsAttribute(XmlWriter writer, PivotItemType type)
		{
			switch (type)
			{
				case PivotItemType.Default:
					writer.WriteAttributeString("t", "default");
					break;
				case PivotItemType.Sum:
					writer.WriteAttributeString("t", "sum");
					break;
				case PivotItemType.CountA:
					writer.WriteAttributeString("t", "countA");
					break;
				case PivotItemType.Average:
					writer.WriteAttributeString("t", "avg");
					break;
				case PivotItemType.Max:
					writer.WriteAttributeString("t", "max");
					break;
				case PivotItemType.Min:
					writer.WriteAttributeString("t", "min");
					break;
				case PivotItemType.Product:
					writer.WriteAttributeString("t", "product");
					break;
				case PivotItemType.Count:
					writer.WriteAttributeString("t", "count");
					break;
				case PivotItemType.StdDev:
					writer.WriteAttributeString("t", "stdDev");
					break;
				case PivotItemType.StdDevP:
					writer.WriteAttributeString("t", "stdDevP");
					break;
				case PivotItemType.Var:
					writer.WriteAttributeString("t", "var");
					break;
				case PivotItemType.VarP:
					writer.WriteAttributeString("t", "varP");
					break;
				case PivotItemType.GrandTotalItem:
					writer.WriteAttributeString("t", "grand");
					break;
				case PivotItemType.BlankPivotItem:
					writer.WriteAttributeString("t", "blank");
					break;
			}
		}

		internal void AppendItem(int itemIndex)
		{
			// Capacity doubles when full, starting at one (1, 2, 4, 8 slots), so each append costs
			// amortised constant time.
			if (_itemIndexes == null || _itemIndexes.Length == _itemIndexLength)
			{
				Array.Resize(ref _itemIndexes, _itemIndexLength == 0 ? 1 : _itemIndexLength << 1);
			}
			_itemIndexes[_itemIndexLength++] = itemIndex;
		}
	}
}
