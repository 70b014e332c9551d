/*
 * Holds one item of a pivot field: the cache item it points to, an optional user caption, its item
 * type and a flags word for the hidden, missing, detail and calculated states. The boolean
 * properties read and toggle single bits of _options. Export turns the caption, type, flags and
 * index into the attributes of an item element, so any flag change shows up in the next export.
 */
using GrapeCity.Spreadsheet.IO.OpenXml;
using System;
using System.Runtime.InteropServices;
using System.Xml;

namespace GrapeCity.Spreadsheet.PivotTables
{
	[StructLayout(LayoutKind.Auto)]
	internal struct PivotFieldItem
	{
		private string _itemUserCaption;
		private int _itemIndex;

		/// <summary>
		/// New items start with only DrillAcrossAttributes set, and Export writes e="0" only when
		/// that bit is cleared, so a default item writes no e attribute.
		/// </summary>
		internal const PivotFieldItemOptions DEFAULT_OPTIONS = PivotFieldItemOptions.DrillAcrossAttributes;

		internal PivotFieldItemOptions _options;

		private PivotItemType _itemType;

		/// <summary>
		/// Instances made with default, or as array elements, skip this constructor and have no
		/// options set, so they export e="0" and x="0".
		/// </summary>
		public PivotFieldItem()
		{
			_itemUserCaption = null;
			_itemType = PivotItemType.Data;
			_itemIndex = -1;
			_options = DEFAULT_OPTIONS;
		}

		public PivotFieldItem(PivotItemType itemType, int cacheItemIndex) : this()
		{
			_itemType = itemType;
			_itemIndex = cacheItemIndex;
		}

		/// <summary>
		/// A subtotal or grand-total item: it stands for no cache item.
		/// </summary>
		public PivotFieldItem(PivotItemType itemType) : this(itemType, -1)
		{
		}

		/// <summary>
		/// Does not chain to the parameterless constructor, so options replace DEFAULT_OPTIONS
		/// entirely; pass DrillAcrossAttributes in if it is wanted.
		/// </summary>
		public PivotFieldItem(PivotItemType itemType, int cacheItemIndex, PivotFieldItemOptions options)
		{
			_itemUserCaption = null;
			_itemType = itemType;
			_itemIndex = cacheItemIndex;
			_options = options;
		}

		internal PivotItemType Type
		{
			get => _itemType;
			set => _itemType = value;
		}

		/// <summary>
		/// Written inverted on export: a set HideDetails bit becomes sd="0".
		/// </summary>
		internal bool HideDetail
		{
			get => (_options & PivotFieldItemOptions.HideDetails) != 0;
			set
			{
				if (value)
				{
					_options |= PivotFieldItemOptions.HideDetails;
				}
				else
				{
					_options &= ~PivotFieldItemOptions.HideDetails;
				}
			}
		}

		internal bool IsCalculatedItem => (_options & PivotFieldItemOptions.CalculatedMember) != 0;

		internal int CacheItemIndex
		{
			get => _itemIndex;
			set => _itemIndex = value;
		}

		/// <summary>
		/// Visible is the inverse of the Hidden bit, and clearing it makes Export write h="1".
		/// </summary>
		internal bool Visible
		{
			get => (_options & PivotFieldItemOptions.Hidden) == 0;
			set
			{
				if (value)
				{
					_options &= ~PivotFieldItemOptions.Hidden;
				}
				else
				{
					_options |= PivotFieldItemOptions.Hidden;
				}
			}
		}

		internal bool Missing
		{
			get => (_options & PivotFieldItemOptions.Missing) != 0;
			set
			{
				if (value)
				{
					_options |= PivotFieldItemOptions.Missing;
				}
				else
				{
					_options &= ~PivotFieldItemOptions.Missing;
				}
			}
		}

		public string Caption
		{
			get => _itemUserCaption;
			set => _itemUserCaption = value;
		}

		internal void Export(XmlWriter writer)
		{
			var culture = SpreadsheetHelper.InvariantCultureInfo;

			writer.WriteStartElement("item");
			if (_itemUserCaption != null)
			{
				writer.WriteAttributeString("n", _itemUserCaption);
			}
			PivotItem.WriteTypeAsAttribute(writer, _itemType);
			if ((_options & PivotFieldItemOptions.Hidden) != 0)
			{
				writer.WriteAttributeString("h", "1");
			}
			if ((_options & PivotFieldItemOptions.Character) != 0)
			{
				writer.WriteAttributeString("s", "1");
			}
			if ((_options & PivotFieldItemOptions.HideDetails) != 0)
			{
				writer.WriteAttributeString("sd", "0");
			}
			if ((_options & PivotFieldItemOptions.CalculatedMember) != 0)
			{
				writer.WriteAttributeString("f", "1");
			}
			if ((_options & PivotFieldItemOptions.Missing) != 0)
			{
				writer.WriteAttributeString("m", "1");
			}
			if ((_options & PivotFieldItemOptions.ChildItems) != 0)
			{
				writer.WriteAttributeString("c", "1");
			}
			if ((_options & PivotFieldItemOptions.Expanded) != 0)
			{
				writer.WriteAttributeString("d", "1");
			}
			if ((_options & PivotFieldItemOptions.DrillAcrossAttributes) == 0)
			{
				writer.WriteAttributeString("e", "0");
			}
			// Subtotal and grand-total items keep index -1 and so write no x. For example, a
			// hidden Data item for cache item 3 exports as item h="1" x="3", with no t, because
			// the Data type writes none.
			if (_itemIndex >= 0)
			{
				writer.WriteAttributeString("x", _itemIndex.ToString(culture));
			}
			writer.WriteEndElement();
		}
	}
}
