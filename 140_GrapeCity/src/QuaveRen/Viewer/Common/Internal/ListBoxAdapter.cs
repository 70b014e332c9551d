/*
 * Binds a ListBox's selected index to a nullable int in both directions, with null standing for no
 * selection (index -1).
 */
using System;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
	public sealed class ListBoxAdapter : ControlAdapter<int?>
	{
		private readonly ListBox _listBox;

		public ListBoxAdapter(ListBox listBox)
		{
			if (listBox == null)
			{
				throw new ArgumentNullException(nameof(listBox));
			}

			_listBox = listBox;
			
			_listBox.SelectedIndexChanged += OnSelectedIndexChanged;
		}

		private void OnSelectedIndexChanged(object sender, EventArgs e)
		{
			var selectedIndex = _listBox.SelectedIndex;
			// An index of -1 means nothing is selected, so it is reported as null.
			OnContentChanged(selectedIndex == -1 ? (int?)null : selectedIndex);
		}

		protected override void SetValueImpl(int? value)
		{
			// Null maps back to -1, which clears the selection; for example, a value of 2 selects
			// the third item.
			var selectedIndex = value ?? -1;
			if (selectedIndex != _listBox.SelectedIndex)
			{
				_listBox.SelectedIndex = selectedIndex;
			}
		}


		public override void Dispose()
		{
			_listBox.SelectedIndexChanged -= OnSelectedIndexChanged;
		}
	}
}
