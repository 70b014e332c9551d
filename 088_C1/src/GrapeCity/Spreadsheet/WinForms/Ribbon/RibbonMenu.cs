using System.ComponentModel;
using GrapeCity.Spreadsheet.Win;
using C1.Win.Ribbon;
using winf = System.Windows.Forms;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
	/// <summary>
	/// Button wth pane panel that is displayed below this button when it clicked.
	/// When the user clicks down on a ribbon menu, a menu is displayed providing 
	/// options for the user to choose. Ribbon menu items can be displayed 
	/// at the same time as ribbon menu.
	/// </summary>
	public class RibbonMenu : RibbonDropDownBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="RibbonMenu"/>.
		/// </summary>
		public RibbonMenu()
		{
			// The Tag back-reference lets collections map the native menu back to this wrapper.
			var menu = new RibbonMenuItem();
			menu.Tag = this;
			NativeMenu = menu;
		}

		/// <summary>
		/// Sets the name on the native element only. CommandName stays unset, unlike the public
		/// Name setter.
		/// </summary>
		internal RibbonMenu( string name ) : this()
		{
			NativeMenu.Name = name;
		}

		#region Properties

		/// <summary>
		/// Gets or sets the text of the button.
		/// </summary>
		[DefaultValue("")]
		[Localizable(true)]
		public string Text
		{
			get { return NativeMenu.Text; }
			set { NativeMenu.Text = value; }
		}

		/// <summary>
		/// Gets or sets the alignment of the drop down list relative to this control.
		/// </summary>
		[DefaultValue(typeof(DropDownAlignment), "Default")]
		[Localizable(true)]
		public DropDownAlignment DropDownAlign
		{
			get { return (DropDownAlignment)NativeMenu.DropDownAlign; }
			// Both enum casts map by numeric value, so the two enums must keep the same values.
			set { NativeMenu.DropDownAlign = ( C1.Win.Ribbon.DropDownAlignment )value; }
		}

		/// <summary>
		/// Gets or sets the flag whether the grip is visible or not.
		/// </summary>
		[DefaultValue(false)]
		public bool GripHandleVisible
		{
			get { return NativeMenu.GripHandleVisible; }
			set { NativeMenu.GripHandleVisible = value; }
		}

		/// <summary>
		/// Gets or sets the key tip.
		/// </summary>
		[DefaultValue("")]
		[Localizable(true)]
		public string KeyTip
		{
			get { return NativeMenu.KeyTip; }
			set { NativeMenu.KeyTip = value; }
		}

		/// <summary>
		/// Gets or sets the width in pixels for the drop down items in the ribbon menu.
		/// </summary>
		[DefaultValue(0)]
		public int LargeItemDropDownWidth
		{
			get { return NativeMenu.LargeItemDropDownWidth; }
			set { NativeMenu.LargeItemDropDownWidth = value; }
		}

		/// <summary>
		/// Gets or sets the maximum drop down items.
		/// </summary>
		[DefaultValue(0)]
		public int MaxDropDownItems
		{
			get { return NativeMenu.MaxDropDownItems; }
			set { NativeMenu.MaxDropDownItems = value; }
		}

		/// <summary>
		/// Gets or sets the size of the preferred item.
		/// </summary>
		[DefaultValue(0)]
		public ItemSize PreferredItemSize
		{
			get { return (ItemSize)NativeMenu.PreferredItemSize; }
			set { NativeMenu.PreferredItemSize = ( C1.Win.Ribbon.ItemSize )value; }
		}
		#endregion

		/// <summary>
		/// Adds the native element directly. The wrapper is found again later through that
		/// element's Tag.
		/// </summary>
		internal void AddItem( RibbonItem item )
		{
			NativeMenu.Items.Add(item.NativeItem);
		}

		internal void AddSeparator()
		{
			// Each call adds a new, unnamed separator.
			AddItem(new RibbonSeparator());
		}

		internal RibbonMenuItem NativeMenu { get; private set; }

		/// <summary>
		/// Exposes the native menu element as the drop-down element the base class works with.
		/// </summary>
		internal override DropDownBase DropDownCore
		{
			get { return NativeMenu; }
		}
	}
}
