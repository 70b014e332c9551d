/*
 * Adapts a ListBox to a nullable selected index, mapping between null and the control's -1 for no
 * selection.
 */
using System;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
	internal sealed class ListBoxAdapter : ControlAdapter<int?>
	{
		private readonly ListBox _listBox;

		public ListBoxAdapter(ListBox listBox)
		{
			if (listBox == null)
			{
				throw new ArgumentNullException("listBox");
			}

			_listBox = listBox;

			_listBox.SelectedIndexChanged += OnSelectedIndexChanged;
		}

		private void OnSelectedIndexChanged(object sender, EventArgs e)
		{
			// An index of -1 is reported as null.
			OnContentChanged(_listBox.SelectedIndex != -1 ? _listBox.SelectedIndex : default(int?));
		}

		protected override void SetValueImpl(int? value)
		{
			// null becomes -1, which clears the selection; 3 selects index 3.
			var index = value ?? -1;
			if (index != _listBox.SelectedIndex)
			{
				_listBox.SelectedIndex = index;
			}
		}

		public override void Dispose()
		{
			_listBox.SelectedIndexChanged -= OnSelectedIndexChanged;
		}
	}
}
