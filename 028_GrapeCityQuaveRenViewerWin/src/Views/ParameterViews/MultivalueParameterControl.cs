/*
 * Shows a multi-value report parameter as a checked list of its options and keeps check marks and
 * each option's Selected flag in step both ways. BindContentControls, called from the base
 * constructor, builds the list, fills it from Options and observes every option's Selected value.
 * Ticking a row writes Selected back through the ItemCheck handler. A tooltip shows the text of
 * the row under the mouse.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Common.Internal;
using GrapeCity.QuaveRen.Viewer.Win.Theming;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Viewer.Win.Views.ParameterViews
{
	/// <summary>
	/// Multivalue parameter control.
	/// </summary>
	[ToolboxItem(false)]
	internal class MultivalueParameterControl : ParameterControlBase, IColorableControl
	{
		private CheckedListBox _clbValues;

		private ToolTip _toolTip;
		private Panel _panel;

		/// <summary>
		/// Index of the row whose text the tooltip last showed, with -1 meaning none. C# runs this
		/// initializer before the base constructor, so it already holds -1 when BindContentControls
		/// runs from there.
		/// </summary>
		private int _currentItemIndex = -1;

		public MultivalueParameterControl(ParameterViewModel model) : base(model)
		{
		}

		/// <summary>
		/// Binds control's content to view-model.
		/// </summary>
		protected override IDisposable BindContentControls(ParameterViewModel model, Panel contentHolder)
		{
			_clbValues = new CheckedListBox
			{
				Margin = new Padding(0),
				CheckOnClick = true,
				Dock = DockStyle.Fill,
				AccessibleName = "MultiValueParameters"
			};
			_clbValues.ItemCheck += HandleItemCheckChange;
			_clbValues.MouseMove += HandleMouseMove;
			_panel = new Panel { Dock = DockStyle.Fill, MinimumSize = new Size(100, 118) };
			_panel.Controls.Add(_clbValues);
			contentHolder.Controls.Add(_panel);

			_toolTip = new ToolTip();

			var disposables = new DisposablesCollection();

			disposables.Add(model.Bind(m => m.Options, _clbValues, FillValues));

			disposables.Add(() => _clbValues.ItemCheck -= HandleItemCheckChange);
			disposables.Add(() => _clbValues.MouseMove -= HandleMouseMove);

			disposables.Add(_toolTip);

			// Watches every option's Selected value so that changes made in the view-model reach
			// the list's check marks.
			disposables.Add(model.Observe(m => m.Options, options => options.ObserveList(o =>
				o.Observe(_ => _.Selected, null, b => SetChecked(o, b, _clbValues)))));

			return disposables;
		}

		/// <summary>
		/// Returns controls appearance elements.
		/// </summary>
		public IEnumerable<ColorableElement> GetElements()
		{
			return _panel.GetComponentElements().Concat(_clbValues.GetComponentElements());
		}

		public IEnumerable<IColorableControl> GetChildControls()
		{
			return Enumerable.Empty<IColorableControl>();
		}

		public Action<IColorableControl> ReApplyColors { get; set; }

		private static void HandleItemCheckChange(object s, ItemCheckEventArgs e)
		{
			var isChecked = e.NewValue == CheckState.Checked;
			// Items hold the option view-models themselves, as FillValues adds them, so this cast
			// recovers the option behind the clicked row.
			var option = (ParameterOptionViewModel)((CheckedListBox)s).Items[e.Index];

			option.Selected = isChecked;
		}

		private static void FillValues(CheckedListBox clb, IList<ParameterOptionViewModel> options)
		{
			clb.BeginUpdate();
			clb.Items.Clear();
			foreach (var option in options)
			{
				clb.Items.Add(option, option.Selected);
			}
			clb.EndUpdate();
		}

		private void HandleMouseMove(object sender, MouseEventArgs e)
		{
			CheckedListBox checkedListBox = (CheckedListBox)sender;
			int itemIndex = checkedListBox.IndexFromPoint(e.X, e.Y);
			// The tooltip is reset only when the pointer moves onto a different row.
			// IndexFromPoint returns -1 over empty space, which hides it.
			if (itemIndex != _currentItemIndex && itemIndex >= 0)
			{
				_currentItemIndex = itemIndex;
				_toolTip.SetToolTip(checkedListBox, checkedListBox.GetItemText(checkedListBox.Items[_currentItemIndex]));
			}
			else if (itemIndex < 0)
				_toolTip.Hide(checkedListBox);
		}

		private static void SetChecked(ParameterOptionViewModel option, bool isChecked, CheckedListBox checkedListBox)
		{
			// The row is updated only if it still holds this option at its Index, so a stale
			// option cannot mark an unrelated row.
			if (Equals(option, checkedListBox.Items[option.Index]))
				checkedListBox.SetItemChecked(option.Index, isChecked);
		}
	}
}
