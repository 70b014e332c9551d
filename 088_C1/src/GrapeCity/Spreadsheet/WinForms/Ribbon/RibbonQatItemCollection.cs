namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
	/// <summary>
	/// Represents a collection of items in the ribbon's quick access toolbar.
	/// </summary>
	public sealed class RibbonQatItemCollection : RibbonItemCollection
	{
		/// <summary>
		/// Holds the same native list that was passed to the base collection, so both refer to one
		/// underlying list.
		/// </summary>
		internal global::RibbonItemList Core { get; private set; }

		internal RibbonQatItemCollection(global::RibbonItemList p) : base(p)
		{
			Core = p;
		}
	}
}
