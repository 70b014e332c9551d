using FarPoint.Win;
using System;
using System.Collections.Generic;
using System.Linq;
using winf = System.Windows.Forms;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
	/// <summary>
	/// Collection of <see cref="T:GrapeCity.Spreadsheet.WinForms.Ribbon.RibbonItem"/> objects.
	/// </summary>
	public class RibbonItemCollection : IEnumerable<RibbonItem>, System.Collections.IEnumerable
	{
		private RibbonItemCollection2 _items;

		internal RibbonItemCollection(RibbonItemCollection2 items)
		{
			_items = items;
		}

		/// <summary>
		/// Gets the ribbon item by index.
		/// <param name="index">Index of the ribbon item.</param>
		/// </summary>
		/// <returns><b>RibbonItem</b> type.</returns>
		public RibbonItem this[int index]
		{
			// A native item whose Tag is not a RibbonItem throws InvalidCastException; a null Tag
			// yields null.
			get { return (RibbonItem)_items[ index ].Tag; }
			set { _items[ index ] = value.NativeItem; }
		}

		/// <summary>
		/// Gets the ribbon item by name.
		/// <param name="name">Name of the ribbon item.</param>
		/// </summary>
		/// <returns><b>RibbonItem</b> type.</returns>
		public RibbonItem this[string name]
		{
			get
			{
				// Unlike the index indexer and IndexOf, this searches nested unnamed toolbars too,
				// and returns null when nothing matches.
				if (TryFindByName<RibbonItem2>( _items, name, out var wrapped ))
					return ( RibbonItem )( wrapped.Tag );
				return null;
			}
		}

		/// <summary>
		/// Gets the number of ribbon items  contained in the collection.
		/// </summary>
		public int Count
		{
			get { return _items.Count; }
		}

		/// <summary>
		/// Adds the ribbon object to the collection.
		/// </summary>
		/// <param name="item"><b>RibbonItem</b> type.</param>
		public void Add(RibbonItem item)
		{
			_items.Add(item.NativeItem);
		}

		/// <summary>
		/// Removes the ribbon item from the collection.
		/// </summary>
		/// <param name="item"><b>RibbonItem</b> type.</param>
		public void Remove(RibbonItem item)
		{
			_items.Remove(item.NativeItem);
		}

		/// <summary>
		/// Removes all items from the collection.
		/// </summary>
		public void ClearAndDisposeItems()
		{
			_items.ClearAndDisposeItems();
		}

		/// <summary>
		/// Adds ribbon button.
		/// </summary>
		/// <param name="text">Text of the button.</param>
		public void Add(string text)
		{
			RibbonButton button = new RibbonButton();
			button.Text = text;
			_items.Add(button.NativeButton);
		}

		/// <summary>
		/// Inserts the ribbon item to the specified position (index).
		/// </summary>
		/// <param name="index">Position in the ribbon item collection to insert.</param>
		/// <param name="item"><b>RibbonItem</b> type.</param>
		public void Insert(int index, RibbonItem item)
		{
			_items.Insert(index, item.NativeItem);
		}

		/// <summary>
		/// Returns the index of the item in ribbon item collection by its name of the item. 
		/// </summary>
		/// <param name="name">Name of the item to search for.</param>
		/// <returns><b>Integer</b> type - index of the found item.</returns>
		public int IndexOf(string name)
		{
			// Top level only, exact and case-sensitive. Returns -1 when missing.
			for (var i = 0; i< _items.Count; ++i)
			{
				var item = _items[i];
				if ( item.Name == name)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Returned so that callers can adjust the new separator, such as its visibility.
		/// </summary>
		internal RibbonSeparator AddSeparator()
		{
			RibbonSeparator space = new RibbonSeparator();
			_items.Add(space.Core);
			return space;
		}

		internal RibbonSeparator InsertSeparator( int index )
		{
			RibbonSeparator space = new RibbonSeparator();
			_items.Insert(index, space.Core);
			return space;
		}

		IEnumerator<RibbonItem> GetEnumeratorCore()
		{
			// Each element must be a RibbonItem2, or the foreach cast throws.
			foreach (RibbonItem2 item in _items)
			{
				yield return (RibbonItem)item.Tag;
			}
		}

		IEnumerator<RibbonItem> IEnumerable<RibbonItem>.GetEnumerator()
		{
			return GetEnumeratorCore();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumeratorCore();
		}

		/// <summary>
		/// Depth-first, and the first match in list order wins. An item matches by Name. An unnamed
		/// ToolBarItem can also match by its wrapper's TagData string, and its own items are
		/// searched next. Named toolbars are never descended into.
		/// </summary>
		internal static bool TryFindByName<B>( RibbonItemCollection2 collection, string name, out B found ) where B : RibbonItem2
		{
			for ( int i = 0, endUp = collection.Count; i < endUp; ++i )
			{
				if ( collection[ i ].Name == name )
				{
					// The match must be a B, or the cast throws.
					found = ( B )( collection[ i ] );
					return true;
				}
				if ( string.IsNullOrEmpty( collection[ i ].Name ) )
				{
					if ( collection[ i ] is ToolBarItem strip )
					{
						// Requires the unnamed toolbar's Tag to be its RibbonItem wrapper.
						var tooltipValue = ( ( RibbonItem )strip.Tag ).TagData;
						if ( ( tooltipValue is string value ) && ( value == name ) )
						{
							found = ( B )( collection[ i ] );
							return true;
						}
						if ( TryFindByName<B>( strip.Items, name, out found ) )
						{
							return true;
						}
					}
				}
			}
			found = null;
			return false;
		}
	}
}
