/*
 * Shows a multi-value parameter as a checked list box of the model's options, inside a panel with
 * a minimum size. Each item's check mark is kept in step with its option's Selected flag in both
 * directions. Checking an item writes Selected on the option, and observed changes to Selected
 * update the matching check mark. Hovering over an item shows its text in a tooltip. Disposing the
 * returned collection removes the bindings, the event handlers and the tooltip.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Win.Theming;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Viewer.Win.Views.ParameterViews
{
    internal class MultivalueParameterControl : ParameterControlBase, IColorableControl
    {
        private ToolTip _toolTip;
        private Panel _panel;
        private CheckedListBox _clbValues;
        /// <summary>
        /// Index of the item whose text the tooltip holds; -1 until the pointer first rests over an
        /// item.
        /// </summary>
        private int _currentItemIndex = -1;

        public MultivalueParameterControl(ParameterViewModel model) : base(model)
        {

        }
        protected override System.IDisposable BindContentControls(ParameterViewModel model, Panel contentHolder)
        {
            Padding padding = new Padding(0);
            // CheckOnClick makes a single click toggle an item instead of first selecting it.
            _clbValues = new CheckedListBox
            {
                Margin = padding,
                CheckOnClick = true,
                Dock = DockStyle.Fill
            };
            _clbValues.ItemCheck += HandleItemCheckChange;
            _clbValues.MouseMove += this.HandleMouseMove;

            _panel = new Panel
            {
                Dock = DockStyle.Fill,
                MinimumSize = new System.Drawing.Size(100, 118)
            };
            _panel.Controls.Add(_clbValues);

            contentHolder.Controls.Add(_panel);

            _toolTip = new ToolTip();
            var collection = new DisposablesCollection();
            collection.Add(model.Bind(m => m.Options, _clbValues, FillValues));

            collection.Add(() => { _clbValues.ItemCheck -= HandleItemCheckChange; });
            collection.Add(() => { _clbValues.MouseMove -= this.HandleMouseMove; });
            collection.Add(_toolTip);

            // For each option in Options, watches its Selected flag and forwards changes to
            // SetChecked, so selection changes made in the model reach the list.
            collection.Add(model.Observe(m => m.Options, options => options.ObserveList(o => o.Observe(_ => _.Selected, null, b => SetChecked(o, b, _clbValues)))));

            return collection;
        }

        public System.Collections.Generic.IEnumerable<ColorableElement> GetElements()
        {
            return _panel.GetComponentElements().Concat(_clbValues.GetComponentElements());
        }

        public System.Collections.Generic.IEnumerable<IColorableControl> GetChildControls()
        {
            return System.Linq.Enumerable.Empty<IColorableControl>();
        }

        public System.Action<IColorableControl> ReApplyColors { get; set; }

        private static void HandleItemCheckChange(object s, ItemCheckEventArgs e)
        {
            // ItemCheck fires before the check state changes, so NewValue is read instead of the
            // current state; Indeterminate counts as not selected.
            var newValue = e.NewValue == CheckState.Checked;
            ((ParameterOptionViewModel)((CheckedListBox)s).Items[e.Index]).Selected = newValue;
        }

        private static void FillValues(CheckedListBox clb, IList<ParameterOptionViewModel> options)
        {
            clb.BeginUpdate();
            clb.Items.Clear();
            foreach (var option in options)
            {
                // Each item starts out checked according to its option's current Selected value.
                clb.Items.Add(option, option.Selected);
            }
            clb.EndUpdate();
        }

        private void HandleMouseMove(object sender, MouseEventArgs e)
        {
            var list = (CheckedListBox)sender;
            var index = list.IndexFromPoint(e.X, e.Y);
            // Tooltip text is set only when the pointer reaches a different item, not on every
            // move over the same one. Off any item IndexFromPoint returns a negative value, and
            // the tooltip is hidden.
            if (index != _currentItemIndex && index >= 0)
            {
                _currentItemIndex = index;
                var text = list.GetItemText(list.Items[_currentItemIndex]);
                _toolTip.SetToolTip(list, text);
            }
            else if (index < 0)
            {
                _toolTip.Hide(list);
            }
        }

        private static void SetChecked(
            ParameterOptionViewModel option,
            bool isChecked,
            CheckedListBox checkedListBox)
        {
            // Checks the item only while the list still holds this option at its Index, so a
            // notification about an option that is no longer at that position does not tick the
            // wrong item. SetItemChecked raises ItemCheck, which writes the same value back to
            // Selected.
            if (Equals(option, checkedListBox.Items[option.Index]))
                checkedListBox.SetItemChecked(option.Index, isChecked);
        }
    }
}
