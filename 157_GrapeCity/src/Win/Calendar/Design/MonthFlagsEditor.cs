using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using MonthFlags = GrapeCity.Win.Spread.InputMan.CellType.MonthFlags;

namespace GrapeCity.Win.Calendar.Design
{
	/// <summary>
	/// MonthFlagsEditor 
	/// </summary>
	internal class MonthFlagsEditor : UITypeEditor
	{
		/// <summary>
		/// MonthFlagsEditor 
		/// </summary>
		public MonthFlagsEditor()
		{
		}

		/// <summary>
		/// initialize is to set values for the value parameter after the EditValue method of 
		/// a UITypeEditor class is called
		/// </summary>
		/// <param name="context"> contains contextual information about a component, such as 
		/// its container and property descriptor</param>
		/// <param name="provider"> object may be queried for optional editor services as well 
		/// as the IWindowsFormsEditorService that actually provides the ability to show 
		/// the editor as a drop-down list or modal dialog</param>
		/// <param name="value"> The new property value, if the value is set</param>
		/// <returns> The new property value, if a new value is set</returns>
		public override object EditValue(ITypeDescriptorContext context,
			IServiceProvider provider, object value)
		{
			// Without a service provider there is no editor service to show the drop-down, so the
			// incoming value is returned unchanged.
			if (provider != null)
			{
				IWindowsFormsEditorService
					editorService = (IWindowsFormsEditorService)
					provider.GetService(typeof(IWindowsFormsEditorService));

				if (editorService != null)
				{
					// One list box is created on first use and reused for every later edit by this
					// editor instance; Editor may name a derived type, which must take this editor
					// as its only constructor argument.
					if (_UIEditor == null)
						_UIEditor = (MonthCheckedListBoxUI)Activator.CreateInstance(Editor, new Object[] { this });

					MonthCheckedListBoxUI UIEditor = _UIEditor;
					// Pass input list box to the editService.
					if (UIEditor != null)
					{
						// Start must run before the drop-down opens so the check marks reflect the
						// current value when the list appears.
						UIEditor.Start(editorService, value);
						// DropDownControl blocks until the drop-down closes, so the value read on
						// the next line is the user's final choice.
						editorService.DropDownControl(UIEditor);
						// The result is read before End, which clears the stored value and editor
						// service.
						value = UIEditor.Value;
						UIEditor.End();
					}
				}
			}
			// Returns the value passed in when no editor service is available, otherwise the flags
			// built from the checked items.
			return value;
		}

		private MonthCheckedListBoxUI _UIEditor = null;

		/// <summary>
		/// editing style of a UITypeEditor in the Properties window is called
		/// </summary>
		/// <param name="context"> contains contextual information about a component, such as 
		/// its container and property descriptor</param>
		/// <returns> UITypeEditorEditStyle </returns>
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{ return UITypeEditorEditStyle.DropDown; }

		/// <summary>
		/// Editor Type
		/// </summary>
		public virtual Type Editor
		{ get { return typeof(MonthCheckedListBoxUI); } }

		
		/// <summary>
		/// MonthCheckedListBoxUI
		/// </summary>
		[ToolboxItem(false)]
		internal class MonthCheckedListBoxUI : CheckedListBox
		{
			/// <summary>
			/// MonthCheckedListBoxUI
			/// </summary>
			public MonthCheckedListBoxUI(MonthFlagsEditor editor)
			{
				this.BorderStyle = BorderStyle.None;
				this.CheckOnClick = true;

				// Drops the first and last enum names, so the twelve remaining names must be the
				// months in order; item index 0 is January through index 11 December, matching
				// Start and GetValue.
				string[] items = new string[_items.Length - 2];
				Array.Copy(_items, 1, items, 0, items.Length);
				this.Items.AddRange(items);
			}

			public object Value
			{ get { return _value = GetValue(); } }

			private string[] _items = Enum.GetNames(typeof(MonthFlags));

			/// <summary>
			/// Begin used for the current editor
			/// </summary>
			public void Start(IWindowsFormsEditorService editorService, object value)
			{
				try
				{
					_editorService = editorService;

					// Sizes the list to show every item without scrolling; with 12 items and an
					// ItemHeight of 16 the height is 17 * 12 = 204.
					this.Height = (ItemHeight + 1) * (this.Items.Count);

					// A value that is not MonthFlags leaves the check marks as they were from the
					// previous edit, because this list box is reused.
					_value = value;

					// set the initial value of check items
					if (value is MonthFlags)
					{
						MonthFlags flags = (MonthFlags)value;

						// Each index must match the item order built in the constructor;
						// reordering MonthFlags names changes which month each row shows.
						this.SetItemChecked(0, (flags & MonthFlags.January) != 0);
						this.SetItemChecked(1, (flags & MonthFlags.February) != 0);
						this.SetItemChecked(2, (flags & MonthFlags.March) != 0);
						this.SetItemChecked(3, (flags & MonthFlags.April) != 0);
						this.SetItemChecked(4, (flags & MonthFlags.May) != 0);
						this.SetItemChecked(5, (flags & MonthFlags.June) != 0);
						this.SetItemChecked(6, (flags & MonthFlags.July) != 0);
						this.SetItemChecked(7, (flags & MonthFlags.August) != 0);
						this.SetItemChecked(8, (flags & MonthFlags.September) != 0);
						this.SetItemChecked(9, (flags & MonthFlags.October) != 0);
						this.SetItemChecked(10, (flags & MonthFlags.November) != 0);
						this.SetItemChecked(11, (flags & MonthFlags.December) != 0);
					}
				}
				catch (Exception ex)
				{
					MessageBox.Show(ex.StackTrace);
				}
			}

			/// <summary>
			/// End used for the current editor
			/// </summary>
			public void End()
			{
				// Releases the editor service so a key press after closing does not refer to a
				// stale drop-down.
				_editorService = null;
				_value = null;
			}

			private MonthFlags GetValue()
			{
				// With nothing checked the result is NotSet.
				MonthFlags resultFlags = MonthFlags.NotSet;

				if (this.GetItemChecked(0)) resultFlags |= MonthFlags.January;
				if (this.GetItemChecked(1)) resultFlags |= MonthFlags.February;
				if (this.GetItemChecked(2)) resultFlags |= MonthFlags.March;
				if (this.GetItemChecked(3)) resultFlags |= MonthFlags.April;
				if (this.GetItemChecked(4)) resultFlags |= MonthFlags.May;
				if (this.GetItemChecked(5)) resultFlags |= MonthFlags.June;
				if (this.GetItemChecked(6)) resultFlags |= MonthFlags.July;
				if (this.GetItemChecked(7)) resultFlags |= MonthFlags.August;
				if (this.GetItemChecked(8)) resultFlags |= MonthFlags.September;
				if (this.GetItemChecked(9)) resultFlags |= MonthFlags.October;
				if (this.GetItemChecked(10)) resultFlags |= MonthFlags.November;
				if (this.GetItemChecked(11)) resultFlags |= MonthFlags.December;
				return resultFlags;
			}

			/// <summary>
			/// OnKeyPress
			/// </summary>
			/// <param name="e"></param>
			protected override void OnKeyPress(KeyPressEventArgs e)
			{
				base.OnKeyPress(e);

				// Enter closes the drop-down, which lets DropDownControl return and the checked
				// months be committed.
				if( e.KeyChar == '\r' )
				{
					_editorService.CloseDropDown();
				}

			}

			private IWindowsFormsEditorService _editorService = null;
			/// <summary>
			/// _value
			/// </summary>
			protected object _value = null;
		}

	}

}
