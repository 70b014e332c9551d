/*
 * Shows a parameter with a fixed list of options as a drop-down list and two-way binds the
 * selected option's Value to the model. A private adapter converts between the combo box's
 * selected index and the option value, and it keeps the last value pushed in. When the model's
 * Options change, the list is refilled and that cached value is selected again, so the selection
 * survives a refill. The combo box is a themed ColorableComboBox when the model reports it runs
 * inside Visual Studio, and a plain ComboBox otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Common.Configuration.Localization;
using GrapeCity.QuaveRen.Viewer.Common.Internal;
using GrapeCity.QuaveRen.Viewer.Win.Theming;
using GrapeCity.QuaveRen.Viewer.Win.Views.Services.ControlLocalization;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Viewer.Win.Views.ParameterViews
{
	internal class ChooseOneParameterControl : ParameterControlBase, IColorableControl
	{
		/// <summary>
		/// Maps the model value to a combo box index by matching it against each item's
		/// ParameterOptionViewModel.Value, and turns user selections back into values.
		/// </summary>
		private class ComboBoxIndexAdapter : ControlAdapter<object>
		{
			private readonly ComboBox _cb;

			/// <summary>
			/// Remembers the last value set from the model, even one with no matching item, so
			/// SetLastValue can apply it after the items are replaced.
			/// </summary>
			private object _cachedValue;

			public ComboBoxIndexAdapter(ComboBox cb)
			{
				_cb = cb;
				_cb.SelectedIndexChanged += IndexChanged;
			}

			private void IndexChanged(object sender, object args)
			{
				// An index of -1 means nothing is selected, for example after the items are
				// cleared, so no null value is pushed to the model in that case.
				if (_cb.SelectedIndex != -1)
				{
					OnContentChanged(((ParameterOptionViewModel)_cb.Items[_cb.SelectedIndex]).Value);
				}
			}

			protected override void SetValueImpl(object val)
			{
				// The value is cached before any matching, so a value that matches nothing now can
				// still be selected after a later refill.
				_cachedValue = val;
				if (val == null) 
				{
					_cb.SelectedIndex = -1;
					return;
				}

				// The first item whose Value equals val wins. If no item matches, the current
				// selection is left unchanged.
				for (int i = 0; i < _cb.Items.Count; ++i)
				{
					if (val.Equals(((ParameterOptionViewModel) _cb.Items[i]).Value))
					{
						// Setting the index only when it differs avoids raising
						// SelectedIndexChanged and echoing the same value back to the model.
						if (_cb.SelectedIndex != i)
						{
							_cb.SelectedIndex = i;
						}
						break;
					}
				}
			}

			/// <summary>
			/// Reselects the cached value. For example, with a cached value of 5 and new options
			/// [3, 5], index 1 is selected and IndexChanged reports 5.
			/// </summary>
			internal void SetLastValue()
			{
				SetValueImpl(_cachedValue);
			}

			public override void Dispose()
			{
				_cb.SelectedIndexChanged -= IndexChanged;
			}
		}

		private ComboBox _cbValues;

		public ChooseOneParameterControl(ParameterViewModel model) : base(model)
		{
		}

		protected override IDisposable BindContentControls(ParameterViewModel model, Panel contentHolder)
		{
			_cbValues = ((model.IsRunningInsideVisualStudio?.Invoke() ?? false)
				? new ColorableComboBox(() => model.IsRunningInsideFlatEUD?.Invoke() ?? false) as ComboBox
				: new ComboBox())
				.Set(c => c.Dock = DockStyle.Fill)
				.Set(c => c.Margin=new Padding(0))
				.Set(c => c.DropDownStyle=ComboBoxStyle.DropDownList);
			// Colors depend on the enabled state, so the owner's callback is asked to repaint
			// whenever that state flips.
			_cbValues.EnabledChanged += (sender, args) => ReApplyColors?.Invoke(this);
			_cbValues.AccessibleName = "ChooseOneParameter";
			contentHolder.Controls.Add(_cbValues);
			// The panel takes the combo box's own height, because Fill docking would otherwise
			// stretch the box to whatever height the panel had.
			contentHolder.Height = _cbValues.Height;
			ComboBoxIndexAdapter comboBoxIndexAdapter = new ComboBoxIndexAdapter(_cbValues);
			return new DisposablesCollection {
				model.TwoWayBind(
					_cbValues, 
					m => m.Value, 
					(m, v) => m.Value = v, 
					comboBoxIndexAdapter),
				model.Bind(
					m => m.Options, 
					_cbValues, 
					(comboBox, options) =>
					{
						FillValidValues(comboBox, options);
						// Clearing the items drops the selection, so the cached model value has to
						// be applied again once the new items are in.
						comboBoxIndexAdapter.SetLastValue();
					})
			};
		}

		#region IColorableControl implementation
		public IEnumerable<ColorableElement> GetElements()
		{
			return _cbValues.GetComponentElements();
		}

		public IEnumerable<IColorableControl> GetChildControls()
		{
			return Enumerable.Empty<IColorableControl>();
		}

		public Action<IColorableControl> ReApplyColors { get; set; }
		#endregion

		private static void FillValidValues(ComboBox cb, IEnumerable<ParameterOptionViewModel> options)
		{
			// BeginUpdate and EndUpdate stop the box from repainting after each added item.
			cb.BeginUpdate();
			cb.Items.Clear();

			foreach (ParameterOptionViewModel option in options)
			{
				cb.Items.Add(option);
			}
			cb.EndUpdate();
		}
	}
}
