/*
 * Edits a multi-value parameter with a CheckedListBox of options inside a panel of at least
 * 100x118. Checking an item sets that option's Selected. Changes to Selected are observed per
 * option and mirrored back into the list, and the items are refilled whenever Options changes. A
 * tooltip shows the text of the item under the mouse. The returned collection unhooks both list
 * events, disposes the tooltip and ends the bindings.
 */
using System;
using System.Collections.Generic;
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
	internal class MultivalueParameterControl : ParameterControlBase, IColorableControl
	{
		public MultivalueParameterControl(ParameterViewModel model) : base(model)
		{
		}

		private ToolTip _toolTip;
		private Panel _panel;
		private CheckedListBox _clbValues;

		/// <summary>
		/// Index of the item whose text the tooltip currently holds; -1 until the mouse first
		/// hovers an item.
		/// </summary>
		private int _currentItemIndex = -1;

		protected override IDisposable BindContentControls(ParameterViewModel model, Panel contentHolder)
		{
			var zeroPadding = new Padding(0);
			// CheckOnClick toggles an item on a single click instead of select-then-click.
			_clbValues = new CheckedListBox{Margin = zeroPadding, CheckOnClick = true, Dock = DockStyle.Fill};
			_clbValues.ItemCheck += HandleItemCheckChange;
			_clbValues.MouseMove += HandleMouseMove;

			_panel = new Panel{Dock = DockStyle.Fill, MinimumSize = new Size(100, 118)};
			_panel.Controls.Add(_clbValues);

			contentHolder.Controls.Add(_panel);
			_toolTip = new ToolTip();

			var col = new DisposablesCollection();

			col.Add(model.Bind(m => m.Options, _clbValues, FillValues));

			col.Add(() =>
			{
				_clbValues.ItemCheck -= HandleItemCheckChange;
			});

			col.Add(() =>
			{
				_clbValues.MouseMove -= HandleMouseMove;
			});

			col.Add(_toolTip);

			col.Add(model.Observe(m => m.Options, options =>
			{
				// For every option in the current list, observes Selected and pushes each change
				// into the matching check box.
				return options.ObserveList(o => o.Observe(_ => _.Selected, null, b =>
				{
					SetChecked(o, b, _clbValues);
				}));
			}));

			return col;
		}

		public IEnumerable<ColorableElement> GetElements()
		{
			return _panel.GetComponentElements()
				.Concat(_clbValues.GetComponentElements());
		}

		public IEnumerable<IColorableControl> GetChildControls()
		{
			yield break;
		}

		public Action<IColorableControl> ReApplyColors { get; set; }

		private static void HandleItemCheckChange(object s, ItemCheckEventArgs e)
		{
			// ItemCheck fires before the state changes, so NewValue rather than the current check
			// state gives the new state.
			var isChecked = e.NewValue == CheckState.Checked;
			((ParameterOptionViewModel)((CheckedListBox)s).Items[e.Index]).Selected = isChecked;
		}

		private static void FillValues(CheckedListBox clb, IList<ParameterOptionViewModel> options)
		{
			clb.BeginUpdate();
			clb.Items.Clear();
			foreach (var value in options)
			{
				// Items are added with their current Selected state as the initial check.
				clb.Items.Add(value, value.Selected);
			}

			clb.EndUpdate();
		}

		private void HandleMouseMove(object sender, MouseEventArgs e)
		{
			var clb = (CheckedListBox)sender;
			var itemIndex = clb.IndexFromPoint(e.X, e.Y);
			// The tooltip text is replaced only when the pointer moves onto a different item; over
			// empty space the tooltip is hidden but the index is kept.
			if (itemIndex != _currentItemIndex && itemIndex >= 0)
			{
				_currentItemIndex = itemIndex;
				var valueForTooltip = clb.GetItemText(clb.Items[_currentItemIndex]);
				_toolTip.SetToolTip(clb, valueForTooltip);
			}
			else if (itemIndex < 0)
			{
				_toolTip.Hide(clb);
			}
		}

		private static void SetChecked(ParameterOptionViewModel option, bool isChecked, CheckedListBox checkedListBox)
		{
			// option.Index is used as the item's position, and the check is set only if that slot
			// still holds the same option; otherwise the change is ignored.
			if (Equals(option, (ParameterOptionViewModel)checkedListBox.Items[option.Index]))
			{
				checkedListBox.SetItemChecked(option.Index, isChecked);
			}
		}
	}
}
