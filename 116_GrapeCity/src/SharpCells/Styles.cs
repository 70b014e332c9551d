using System;
using GrapeCity.SharpCells.Implementation;

namespace GrapeCity.SharpCells
{
	/// <summary>
	/// Collection of styles
	/// </summary>
	internal sealed class Styles
	{
		/// <summary>
		/// Owns no styles; all lookups go to the workbook's style table.
		/// </summary>
		private WorkbookData workbookData;
		private Workbook workbook;

		internal Styles(WorkbookData workbookData, Workbook workbook)
		{
			this.workbookData = workbookData;
			this.workbook = workbook;
		}

		/// <summary>
		/// Gets style with specified index.
		/// </summary>
		public Style this[int index]
		{
			// One-based: index 1 reads style table entry 0.
			get { return new Style(this.workbookData.StyleTable[index - 1]); }
		}

		/// <summary>
		/// Gets style with specified name.
		/// </summary>
		public Style this[string name]
		{
			get
			{
				StyleData result = this.workbookData.StyleTable[name];
				// A missing name throws here instead of returning null.
				if (result == null)
					throw new ArgumentOutOfRangeException("name");
				return new Style(result);
			}

		}

		/// <summary>
		/// Creates new Style using specified name.
		/// </summary>
		/// <param name="name">Name of created style.</param>
		/// <returns>Created style.</returns>
		public Style Add(string name)
		{
			// Creates the entry, then reads it back by name, so the returned style is whatever the
			// table holds under that name.
			workbookData.StyleTable.Create(name);
			return new Style(workbookData.StyleTable[name]);
		}

		/// <summary>
		/// Creates new style by given name based on basedOn Range style
		/// </summary>
		/// <param name="name">Name of created style.</param>
		/// <param name="basedOn">BasedOn Range.</param>
		/// <returns>Created style.</returns>
		public Style Add(string name, Range basedOn)
		{
			// Throws InvalidCastException if the range's Style is not a Style wrapper.
			workbookData.StyleTable.Create(name, ((Style)basedOn.Style).impl);
			return new Style(workbookData.StyleTable[name]);
		}

		/// <summary>
		/// Creates new style by given name based on another style.
		/// </summary>
		/// <param name="name">Name of created style.</param>
		/// <param name="basedOn">Style which specifies the base of the created style.</param>
		/// <returns>Created style.</returns>
		public Style Add(string name, Style basedOn)
		{
			workbookData.StyleTable.Create(name, basedOn.impl);
			return new Style(workbookData.StyleTable[name]);
		}

		/// <summary>
		/// Gets count of styles.
		/// </summary>
		public long Count
		{
			get { return this.workbookData.StyleTable.Count; }
		}

		/// <summary>
		/// Gets parent workbook.
		/// </summary>
		public Workbook Parent
		{
			get { return this.workbook; }
		}
	}
}
