/*
 * A drop-down property editor that lets the user pick one character from a fixed list and returns
 * it as a string. EditValue stores the editor service, shows the lazily built ListBox as a
 * drop-down, and the list's MouseUp handler uses that stored service to close the drop-down. The
 * selected item, if there is one, replaces the value.
 */
#region using
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.Drawing.Design;
#endregion

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
	public class FormatEditor : UITypeEditor
	{
		// Fields
		private ListBox _list;
		/// <summary>
		/// Set on each EditValue call; the MouseUp handler relies on it to close the drop-down.
		/// </summary>
		private IWindowsFormsEditorService _service;

		// Methods
		public FormatEditor()
		{
		}

		// Properties

		public ListBox Control
		{
			get
			{
				// The list is created on first access and reused by every later edit.
				if( this._list == null )
				{
					this._list = new ListBox();
					this._list.Items.AddRange( new object[] 
						{ '^', 'Ａ', 'A', 'ａ', 'a', 'Ｋ', 'K', '９', '9', '＃', '#', '＠', '@', 'Ｂ', 'B', 'Ｘ', 'X', 'Ｊ', 'Ｚ', 'H', 'N', 'Ｎ', 'Ｇ' } );
				}

				this._list.MouseUp += new MouseEventHandler( this._list_MouseUp );

				return this._list;
			}
		}

		private void _list_MouseUp( object sender, MouseEventArgs e )
		{
			// Before any EditValue call the service is null, so a click on the list closes
			// nothing.
			if( this._service != null )
			{
				this._service.CloseDropDown();
			}
		}

		public override UITypeEditorEditStyle GetEditStyle( ITypeDescriptorContext context )
		{
			return UITypeEditorEditStyle.DropDown;
		}

		public override object EditValue( ITypeDescriptorContext context, IServiceProvider provider, object value )
		{
			if( provider != null )
			{
				IWindowsFormsEditorService windowsFormsEditorService = ( IWindowsFormsEditorService )
					provider.GetService( typeof( IWindowsFormsEditorService ) );
				this._service = windowsFormsEditorService;

				// Without a drop-down service no UI can be shown, so the value passes through
				// unchanged.
				if( this._service == null )
				{
					return value;
				}

				ListBox list = this.Control;
				// Clearing first means a selection from an earlier edit does not count as a new
				// pick. If the drop-down is closed without a click, SelectedItem stays null and
				// the value is returned unchanged.
				list.ClearSelected();
				windowsFormsEditorService.DropDownControl( list );
				if( this.Control.SelectedItem != null )
				{
					// Items are chars, so a pick of '9' is returned as the one-character string
					// "9".
					value = this.Control.SelectedItem.ToString();
				}
			}

			return value;
		}
	}
}
