using System.ComponentModel;
using GrapeCity.Spreadsheet.Win;
using winf = System.Windows.Forms;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
	/// <summary>
	/// Represents a permanently visible element of a ribbon list.
	/// The next ribbon item can be placed to the list.
	/// </summary>
	public sealed class RibbonListItem : RibbonItem
	{
		private RibbonItemCollection _items;

		/// <summary>
		/// Initializes a new instance of the <see cref="RibbonListItem"/>.
		/// </summary>
		/// <param name="item">Ribbon item.</param>
		public RibbonListItem(RibbonItem item)
		{
			// The native list element is built around the given item's native element. This
			// wrapper's Tag back-reference sits on the list element.
			var list = new GroupOwner( item.NativeItem );
			list.Tag = this;
			LegacyName = list;
		}

		#region Properties

		/// <summary>
		/// Gets or sets a value indicating whether the selection is allowed.
		/// </summary>
		[DefaultValue(true)]
		public bool AllowSelection
		{
			get { return LegacyName.AllowSelection; }
			set { LegacyName.AllowSelection = value; }
		}

		/// <summary>
		/// Gets an instance of <see cref="T:GrapeCity.Spreadsheet.WinForms.Ribbon.RibbonItemCollection"/> type.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public RibbonItemCollection Items
		{
			get { return _items ?? (_items = new RibbonItemCollection(LegacyName.Items)); }
		}

		/// <summary>
		/// Gets or sets the key tip.
		/// </summary>
		[DefaultValue("")]
		[Localizable(true)]
		public string KeyTip
		{
			get { return LegacyName.KeyTip; }
			set { LegacyName.KeyTip = value; }
		}
		#endregion

		#region private class members

		/// <summary>
		/// Click is hooked only while a CommandName is set. The CommandName setter calls these two
		/// only on transitions, so the handler is never attached twice.
		/// </summary>
		internal override void OnCommandNameSet()
		{
			LegacyName.Click += OnNativeClick;
		}

		internal override void OnCommandNameCleared()
		{
			LegacyName.Click -= OnNativeClick;
		}

		internal new GroupOwner LegacyName { get; private set; }

		/// <summary>
		/// Resolves to the list element, not to the item it was built around.
		/// </summary>
		internal override RibbonItem2 NativeItem
		{
			get { return LegacyName; }
		}
		#endregion
	}
}
