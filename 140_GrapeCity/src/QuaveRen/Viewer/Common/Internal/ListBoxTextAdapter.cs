/*
 * Binds a ListBox's selected item to a string. A selection change reports the item's ToString
 * text, or null when nothing is selected. Setting a value assigns the string as the selected item.
 */
using System;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
	public sealed class ListBoxTextAdapter : ControlAdapter<string>
	{
		private readonly ListBox _listBox;

		public ListBoxTextAdapter(ListBox listBox)
		{
			if (listBox == null)
			{
				throw new ArgumentNullException(nameof(listBox));
			}

			_listBox = listBox;
			
			_listBox.SelectedValueChanged += _listBox_SelectedValueChanged; ;
		}

		private void _listBox_SelectedValueChanged(object sender, EventArgs e)
		{
			OnContentChanged(_listBox.SelectedItem?.ToString());
		}

		protected override void SetValueImpl(string value)
		{
			// The cast to object makes this a reference comparison, so an equal string held in a
			// different instance is still assigned.
			if((object)value != _listBox.SelectedItem)
				_listBox.SelectedItem = value;
		}

		public override void Dispose()
		{
			_listBox.SelectedValueChanged -= _listBox_SelectedValueChanged; ;
		}
	}
}
