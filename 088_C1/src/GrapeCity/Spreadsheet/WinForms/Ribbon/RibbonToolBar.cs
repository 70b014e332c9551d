namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
	/// <summary>
	/// Represents a group of two or more items inline with each other.
	/// </summary>
	public sealed class RibbonToolBar : RibbonItemContainer
	{
		/// <summary>
		/// Creates a new instance of the <see cref="RibbonToolBar"/> class.
		/// </summary>
		public RibbonToolBar()
		{
			var toolBar = new global::ToolBarItem();
			toolBar.Tag = this;
			Core = toolBar;
		}

		internal global::ToolBarItem Core { get; private set; }

		internal sealed override global::RibbonElementBase ItemContainerCore { get { return Core; } }

		/// <summary>
		/// Adds a new separator as the next toolbar item, using the same path as any other item.
		/// </summary>
		internal void AddSeparator()
		{
			Add(new RibbonSeparator());
		}

		/// <summary>
		/// Adds a <see cref="RibbonItem"/> to the toolbar.
		/// </summary>
		/// <param name="item"><see cref="RibbonItem"/> to add.</param>
		public void Add(RibbonItem item)
		{
			// Only the item's native part is added to the native items.
			Core.Items.Add(item.NativeItem);
		}
	}
}
