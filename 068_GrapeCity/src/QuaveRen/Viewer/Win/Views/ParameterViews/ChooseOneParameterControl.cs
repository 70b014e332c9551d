/*
 * Edits a single-choice parameter with a drop-down list whose items are the model's
 * ParameterOptionViewModel options. The nested adapter translates between the list's selected
 * index and the option's Value for the two-way Value binding. Options are bound one-way: each
 * change refills the list and then reapplies the last value the model pushed. Inside Visual Studio
 * a ColorableComboBox is used, and a change of enabled state asks the host to reapply colors.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Common.Internal;
using GrapeCity.QuaveRen.Viewer.Win.Theming;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Viewer.Win.Views.ParameterViews
{
	internal class ChooseOneParameterControl : ParameterControlBase, IColorableControl
	{
		public ChooseOneParameterControl(ParameterViewModel model)
			: base(model)
		{
		}

		private ComboBox _cbValues;

		protected override IDisposable BindContentControls(ParameterViewModel model, Panel contentHolder)
		{
			// DropDownList forbids typed text, so only existing items can be chosen.
			_cbValues = (model.IsRunningInsideVisualStudio?.Invoke() == true)
				? new ColorableComboBox(() => model.IsRunningInsideFlatEUD?.Invoke() == true)
					{ Dock = DockStyle.Fill, Margin = new Padding(0), DropDownStyle = ComboBoxStyle.DropDownList }
				: new ComboBox
					{ Dock = DockStyle.Fill, Margin = new Padding(0), DropDownStyle = ComboBoxStyle.DropDownList };
			_cbValues.EnabledChanged += (sender, args) =>
			{
				// ReApplyColors may be unset, in which case nothing happens.
				ReApplyColors?.Invoke(this);
			};
			contentHolder.Controls.Add(_cbValues);
			// hack for high dpi: use Height to enlarge dropdown cell
			contentHolder.Height = _cbValues.Height;

			var comboBoxIndexAdapter = new ComboBoxIndexAdapter(_cbValues);
			var col = new DisposablesCollection();
			col.Add(model.TwoWayBind(_cbValues, m => m.Value, (m, v) => m.Value = v, comboBoxIndexAdapter));
			col.Add(model.Bind(m => m.Options, _cbValues, (comboBox, options) =>
			{
				FillValidValues(comboBox, options);
				// Clearing the items drops the selection, so the cached value is matched again
				// against the new items to restore it.
				comboBoxIndexAdapter.SetLastValue();
			}));
			return col;
		}

		public IEnumerable<ColorableElement> GetElements()
		{
			return _cbValues.GetComponentElements();
		}

		public IEnumerable<IColorableControl> GetChildControls()
		{
			yield break;
		}

		public Action<IColorableControl> ReApplyColors { get; set; }

		private static void FillValidValues(ComboBox cb, IEnumerable<ParameterOptionViewModel> options)
		{
			cb.BeginUpdate();
			cb.Items.Clear();
			foreach (var value in options)
			{
				cb.Items.Add(value);
			}

			cb.EndUpdate();
		}

		private class ComboBoxIndexAdapter : ControlAdapter<object>
		{
			private readonly ComboBox _cb;
			private object _cachedValue;

			public ComboBoxIndexAdapter(ComboBox cb)
			{
				_cb = cb;
				_cb.SelectedIndexChanged += IndexChanged;
			}

			private void IndexChanged(object a, object __)
			{
				// An index of -1 (empty list, cleared items or a null value) is not reported, so
				// UI resets never write null into the model.
				if (_cb.SelectedIndex != -1)
				{
					OnContentChanged(((ParameterOptionViewModel) _cb.Items[_cb.SelectedIndex]).Value);
				}
			}

			protected override void SetValueImpl(object val)
			{
				// The value is cached even when no item matches yet, so SetLastValue can select it
				// once the options arrive.
				_cachedValue = val;
				if (val == null)
				{
					_cb.SelectedIndex = -1;
					return;
				}

				// Linear search on the options' Value with Equals, where the first match wins. For
				// example, 3 against values 1, 2, 3 selects index 2. With no match, the current
				// selection is left as it is.
				for (var i = 0; i < _cb.Items.Count; i++)
				{
					if (val.Equals(((ParameterOptionViewModel)_cb.Items[i]).Value))
					{
						// Skips a redundant assignment that would raise SelectedIndexChanged
						// again.
						if (_cb.SelectedIndex != i)
						{
							_cb.SelectedIndex = i;
						}

						break;
					}
				}
			}

			internal void SetLastValue()
			{
				SetValueImpl(_cachedValue);
			}

			public override void Dispose()
			{
				// Only the event handler is detached; the combo box itself is not disposed here.
				_cb.SelectedIndexChanged -= IndexChanged;
			}
		}
	}
}
