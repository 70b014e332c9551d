/*
 * A drop-down-only combo box of themes, built on ThemeListHelper, that can also serve as a
 * DataGridView editing control. Its items are built in the constructor when the control is not
 * sited, and rebuilt when ShowDefaultTheme changes. OnDropDown sets a flag, and the next list
 * colour message resizes the list window to fit all variable-height rows. When the control is
 * hosted in a grid, a selection change marks the current cell dirty.
 */
using System;
using System.Windows.Forms;
using C1.Util.Win;

namespace C1.Win.C1Themes.Design
{
	internal class ThemeComboBox : ComboBox, System.Windows.Forms.IDataGridViewEditingControl
	{
		private const int WM_CTLCOLORLISTBOX = 0x0134;
		private const uint SWP_NOZORDER = 0x0004;
		private const uint SWP_NOACTIVATE = 0x0010;
		private const uint SWP_FRAMECHANGED = 0x0020;
		private const uint SWP_NOOWNERZORDER = 0x0200;

		private bool showDefaultTheme;
		/// <summary>
		/// Set on each opening and cleared by the first WM_CTLCOLORLISTBOX, so the list is resized
		/// once per opening rather than on every repaint.
		/// </summary>
		private bool isDroppingDown;

		private DataGridView dataGridView;
		private int rowIndex;
		private bool valueChanged;

		public ThemeComboBox()
		{
			this.DrawMode = DrawMode.OwnerDrawVariable;
			this.DropDownStyle = ComboBoxStyle.DropDownList;
			this.IntegralHeight = false;

			if (Site == null)
				RepopulateItems();
		}

		protected override void OnDropDown(EventArgs e)
		{
			base.OnDropDown(e);
			this.isDroppingDown = true;
		}
		
		protected override void WndProc(ref Message m)
		{
			if (m.Msg == WM_CTLCOLORLISTBOX && this.isDroppingDown)
			{
				this.isDroppingDown = false;

				// For this message, lParam is the handle of the drop-down list window.
				IntPtr listHandle = m.LParam;

				Win32.RECT listRect = new Win32.RECT();
				Win32.GetWindowRect(listHandle, ref listRect);

				// The height starts at 2 and adds each row's measured height. For example, (none)
				// 15 + header row 32 + two rows of 15 gives 79.
				int height = 2;
				for (int i = 0; i < this.ThemeItems().Count; i++)
				{
					height += ThemeListHelper.MeasureItemHeight((ComboItem)this.ThemeItems()[i], Font);
				}

				var screenBounds = System.Windows.Forms.Screen.FromHandle(Handle).Bounds;

				// The height is capped at the space between the list top and the screen bottom:
				// with the top at 900, the bottom at 1080 and 300 needed, the height becomes 180.
				if (height > screenBounds.Bottom - listRect.top)
				{
					height = screenBounds.Bottom - listRect.top;
				}

				Win32.SetWindowPos(listHandle, IntPtr.Zero, listRect.left, listRect.top, DropDownWidth, height, SWP_NOZORDER | SWP_NOACTIVATE | SWP_FRAMECHANGED | SWP_NOOWNERZORDER);
			}

			base.WndProc(ref m);
		}

		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			// dataGridView is set only while the control is a grid editing control; outside a grid
			// it stays null.
			if (dataGridView != null)
			{
				dataGridView.NotifyCurrentCellDirty(true);
				valueChanged = true;
			}
			
			base.OnSelectedIndexChanged(e);
		}

		protected override void OnMeasureItem(MeasureItemEventArgs e)
		{
			ThemeListHelper.HandleMeasureItem((System.Collections.IList)this.ThemeItems(), this.Font, e);
			base.OnMeasureItem(e);
		}

		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			ThemeListHelper.HandleDrawItem((System.Collections.IList)this.ThemeItems(), this.Font, e);
			base.OnDrawItem(e);
		}

		internal void RepopulateItems()
		{
			this.BeginUpdate();

			ThemeListHelper.PopulateThemeList(this.ThemeItems(), this.showDefaultTheme);
			
			this.EndUpdate();
		}

		internal bool GetShowDefaultTheme()
		{
			return this.showDefaultTheme;
		}
		internal void SetShowDefaultTheme(bool value)
		{
			// Returns early when the value is unchanged. A real change rebuilds the items, which
			// clears them first and so drops the current selection.
			if (this.showDefaultTheme == value)
				return;

			this.showDefaultTheme = value;

			this.RepopulateItems();
		}

		internal string GetSelectedTheme()
		{
			return ThemeListHelper.GetItemValue(this.ThemeItems(), this.SelectedIndex);
		}

		/// <summary>
		/// An unknown, null or empty name gives -1, which clears the selection.
		/// </summary>
		internal void SetSelectedTheme(string themeName)
		{
			this.SelectedIndex = ThemeListHelper.FindItemIndex(this.ThemeItems(), themeName);
		}

		internal ObjectCollection ThemeItems()
		{
			return this.Items;
		}

		void IDataGridViewEditingControl.ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
		{
		}

		DataGridView System.Windows.Forms.IDataGridViewEditingControl.EditingControlDataGridView
		{
			get
			{
				return dataGridView;
			}
			set
			{
				dataGridView = value;
			}
		}

		/// <summary>
		/// The formatted value is the selected theme name; a non-string value becomes null and
		/// clears the selection.
		/// </summary>
		object System.Windows.Forms.IDataGridViewEditingControl.EditingControlFormattedValue
		{
			get
			{
				return this.GetSelectedTheme();
			}
			set
			{
				this.SetSelectedTheme(value as string);
			}
		}

		int System.Windows.Forms.IDataGridViewEditingControl.EditingControlRowIndex
		{
			get
			{
				return rowIndex;
			}
			set
			{
				rowIndex = value;
			}
		}

		bool System.Windows.Forms.IDataGridViewEditingControl.EditingControlValueChanged
		{
			get
			{
				return valueChanged;
			}
			set
			{
				valueChanged = value;
			}
		}

		bool System.Windows.Forms.IDataGridViewEditingControl.EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey)
		{
			if (keyData == (Keys.Back | Keys.Space | Keys.Alt))
			{
				return true;
			}

			return !dataGridViewWantsInputKey;
		}

		Cursor System.Windows.Forms.IDataGridViewEditingControl.EditingPanelCursor
		{
			get
			{
				return this.Cursor;
			}
		}

		/// <summary>
		/// The context is ignored; the value is always the selected name, or null when nothing is
		/// selected.
		/// </summary>
		object System.Windows.Forms.IDataGridViewEditingControl.GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
		{
			return this.GetSelectedTheme();
		}

		void System.Windows.Forms.IDataGridViewEditingControl.PrepareEditingControlForEdit(bool selectAll)
		{
		}

		bool System.Windows.Forms.IDataGridViewEditingControl.RepositionEditingControlOnValueChange
		{
			get
			{
				return false;
			}
		}
	}
}
