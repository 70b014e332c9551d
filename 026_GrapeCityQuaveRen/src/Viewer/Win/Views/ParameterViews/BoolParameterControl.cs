/*
 * Shows a boolean parameter as a pair of radio buttons, True and False, inside the content panel
 * the base class passes in. Both buttons are two-way bound to the same model Value, each through a
 * RadioAdapter given the value that button stands for. The returned collection holds both
 * bindings, so disposing it detaches them. The theming members expose the colorable parts of both
 * buttons and report no child controls.
 */
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Win.Controls;
using GrapeCity.QuaveRen.Viewer.Win.Theming;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Viewer.Win.Views.ParameterViews
{
    // The engine's own GrapeCity.QuaveRen.Resources would be found first.
    using Resources = GrapeCity.QuaveRen.Viewer.Win.Properties.Resources;
    internal class BoolParameterControl : ParameterControlBase, IColorableControl
    {
        private RadioButton _rbTrue;
        private RadioButton _rbFalse;

        public BoolParameterControl(ParameterViewModel model) : base(model)
        {

        }

        protected override System.IDisposable BindContentControls(ParameterViewModel model, Panel contentHolder)
        {
            _rbTrue = new RadioButton { Dock = DockStyle.Left, Text = Resources.True, AutoSize = true };
            _rbFalse = new RadioButton { Dock = DockStyle.Left, Text = Resources.False, AutoSize = true };
            // With both buttons docked Left, WinForms docks the control added last first, so
            // adding False before True puts True at the left edge.
            contentHolder.Controls.AddRange(new Control[] { _rbFalse, _rbTrue });

            var collection = new DisposablesCollection();
            // Each binding pairs one button with its own constant, so the two adapters map a
            // single bool onto the two buttons.
            collection.Add(model.TwoWayBind(m => m.Value, _rbTrue,
                (m, v) => m.Value = v,
                new RadioAdapter(_rbTrue, true)));

            collection.Add(model.TwoWayBind(m => m.Value, _rbFalse,
                (m, v) => m.Value = v,
                new RadioAdapter(_rbFalse, false)));

            return collection;
        }

        public System.Collections.Generic.IEnumerable<ColorableElement> GetElements()
        {
            // Needs BindContentControls to have run first, because the buttons are created only
            // there.
            return _rbTrue.GetComponentElements().Concat(_rbFalse.GetComponentElements());
        }

        public System.Collections.Generic.IEnumerable<IColorableControl> GetChildControls()
        {
            return System.Linq.Enumerable.Empty<IColorableControl>();
        }

        public System.Action<IColorableControl> ReApplyColors { get; set; }
    }
}
