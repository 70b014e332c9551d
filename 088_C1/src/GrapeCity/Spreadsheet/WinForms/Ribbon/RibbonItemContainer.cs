using GrapeCity.Spreadsheet.Win;
using winf = System.Windows.Forms;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
	/// <summary>
	/// Base class for ribbon controls that contain collection of other controls.
	/// </summary>
	public abstract class RibbonItemContainer : RibbonItem
	{
		private RibbonItemCollection _items;

		/// <summary>
		/// Derived classes supply the native element here. It serves both as NativeItem and as the
		/// source of Items.
		/// </summary>
		internal abstract RibbonElementBase ItemContainerCore { get; }

		/// <summary>
		/// Initializes a new instance of the <see cref="RibbonItemContainer"/>.
		/// </summary>
		public RibbonItemContainer()
		{
		}

		#region Ribbon item implementation

		/// <summary>
		/// Gets an instance of <see cref="T:GrapeCity.Spreadsheet.WinForms.Ribbon.RibbonItemCollection"/> type.
		/// Returns the part of the major control that contains child elements of the ribbon controls:
		/// - qick access ribbon button;
		/// - ribbon button;
		/// - ribbon label;
		/// - ribbon toggle button;
		/// - ribbon menu;
		/// - ribbon separator;
		/// - ribbon button combo;
		/// - ribbon list;
		/// - ribbon check box.
		/// </summary>
		public RibbonItemCollection Items
		{
			// Wrapped on first access and reused. ItemContainerCore must return the element by then.
			get { return _items ?? (_items = new RibbonItemCollection(ItemContainerCore.Items)); }
		}

		internal sealed override RibbonItem2 NativeItem
		{
			get { return ItemContainerCore; }
		}

		#endregion
	}
}
