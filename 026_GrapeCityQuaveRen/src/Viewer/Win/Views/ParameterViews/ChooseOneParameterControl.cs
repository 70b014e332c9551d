/*
 * Shows a single-choice parameter as a drop-down list of the model's options and keeps the
 * selection in step with the model Value. A nested adapter turns a change of selected index into
 * the chosen option's Value, and maps a Value back to an index. It also remembers the last Value
 * it was given. Whenever the Options binding fires, the items are refilled and that remembered
 * Value is applied again. This way a Value set before its option exists, or one that outlives a
 * refill, still ends up selected.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Win.Controls;
using GrapeCity.QuaveRen.Viewer.Win.Theming;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Viewer.Win.Views.ParameterViews
{
    internal class ChooseOneParameterControl : ParameterControlBase, IColorableControl
    {
        private ComboBox _cbValues;

        public ChooseOneParameterControl(ParameterViewModel model) : base(model)
        {

        }

        /// <summary>
        /// Links the combo box's selected index to an option Value, and keeps the last value pushed
        /// from the model so it can be applied again after the items change.
        /// </summary>
        private class ComboBoxIndexAdapter : ControlAdapter<object>
        {
            private readonly ComboBox _cb;
            private object _cachedValue;

            public ComboBoxIndexAdapter(ComboBox cb)
            {
                _cb = cb;

                _cb.SelectedIndexChanged += IndexChanged;
            }

            private void IndexChanged(object b, object __)
            {
                // Clearing the items or setting the index to -1 raises this event with no
                // selection; that case is not reported, so the model Value stays as it was.
                if (_cb.SelectedIndex != -1)
                {
                    OnContentChanged(((ParameterOptionViewModel)_cb.Items[_cb.SelectedIndex]).Value);
                }
            }

            protected override void SetValueImpl(object val)
            {
                // Cached even when no item matches, so SetLastValue can select it once the options
                // arrive.
                _cachedValue = val;
                if (val == null)
                {
                    _cb.SelectedIndex = -1;
                    return;
                }

                // Linear search comparing option Values with Equals; when nothing matches, the
                // current selection is left alone. Example: value 3 against options with Values 1,
                // 2 and 3 selects index 2.
                for (int i = 0; i < _cb.Items.Count; i++)
                {
                    if (val.Equals(((ParameterOptionViewModel)_cb.Items[i]).Value))
                    {
                        // Skipping an unchanged index avoids raising SelectedIndexChanged and
                        // sending the same value back to the model.
                        if (_cb.SelectedIndex != i)
                            _cb.SelectedIndex = i;
                        return;
                    }
                }
            }

            internal void SetLastValue()
            {
                SetValueImpl(_cachedValue);
            }

            public override void Dispose()
            {
                _cb.SelectedIndexChanged -= IndexChanged;
            }
        }

        protected override System.IDisposable BindContentControls(ParameterViewModel model, Panel contentHolder)
        {
            // Inside Visual Studio a ColorableComboBox is used instead of the plain one, and the
            // lambda lets it ask for the flat EUD mode when needed; a null delegate counts as
            // false in both checks.
            _cbValues = !(model.IsRunningInsideVisualStudio?.Invoke() ?? false)
                ? new ComboBox
                {
                    Dock = DockStyle.Fill,
                    Margin = new Padding(0),
                    DropDownStyle = ComboBoxStyle.DropDownList
                }
                : new ColorableComboBox(() => model.IsRunningInsideFlatEUD?.Invoke() ?? false)
                {
                    Dock = DockStyle.Fill,
                    Margin = new Padding(0),
                    DropDownStyle = ComboBoxStyle.DropDownList
                };

            // Asks the theming host to apply colors again whenever the enabled state flips.
            _cbValues.EnabledChanged += (sender, args) => { ReApplyColors?.Invoke(this); };

            contentHolder.Controls.Add(_cbValues);
            // The holder takes the height of the single-line combo box.
            contentHolder.Height = _cbValues.Height;

            var cbIndexAdapter = new ComboBoxIndexAdapter(_cbValues);

            var collection = new DisposablesCollection();

            collection.Add(model.TwoWayBind(m => m.Value, _cbValues,
                (m, v) => m.Value = v,
                cbIndexAdapter));

            collection.Add(model.Bind(m => m.Options, _cbValues, (comboBox, options) =>
            {
                FillValidValues(comboBox, options);
                // Items.Clear leaves no selection, so the cached Value is applied again to select
                // the matching new option.
                cbIndexAdapter.SetLastValue();
            }));

            return collection;
        }


        private static void FillValidValues(ComboBox cb, IEnumerable<ParameterOptionViewModel> options)
        {
            // BeginUpdate and EndUpdate stop repainting while the whole item list is replaced.
            cb.BeginUpdate();
            cb.Items.Clear();
            foreach (var option in options)
            {
                cb.Items.Add(option);
            }
            cb.EndUpdate();
        }

        public System.Collections.Generic.IEnumerable<ColorableElement> GetElements()
        {
            return _cbValues.GetComponentElements();
        }

        public System.Collections.Generic.IEnumerable<IColorableControl> GetChildControls()
        {
            return System.Linq.Enumerable.Empty<IColorableControl>();
        }

        public System.Action<IColorableControl> ReApplyColors { get; set; }
    }
}
