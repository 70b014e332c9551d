/*
 * Keeps an ordered list of StyleProperty name-value pairs; it starts empty rather than null and
 * can be replaced.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Core.Style
{
	internal class StylePropertyList
	{
		private List<StyleProperty> _items = new List<StyleProperty>();

		public List<StyleProperty> Items
		{
			get
			{
				return this._items;
			}
			set
			{
				this._items = value;
			}
		}
	}
}
