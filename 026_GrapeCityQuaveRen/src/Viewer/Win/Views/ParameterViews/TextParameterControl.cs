/*
 * Edits a text parameter with one docked text box in the base content panel, two-way bound to
 * StringValue and exposed for theme coloring.
 */
using GrapeCity.QuaveRen.Viewer.Win.Controls;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.ViewModel;
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Win.Theming;

namespace GrapeCity.QuaveRen.Viewer.Win.Views.ParameterViews
{
    using Size = System.Drawing.Size;
    internal class TextParameterControl : ParameterControlBase, IColorableControl
    {
        private TextBox _tbValue;

        public TextParameterControl(ParameterViewModel model) : base(model)
        {
        }

        protected override IDisposable BindContentControls(ParameterViewModel model, Panel contentHolder)
        {
            // TextBox is used when IsRunningInsideVisualStudio is null or returns false; only a
            // true result selects ColorableTextBox.
            _tbValue = !model.IsRunningInsideVisualStudio?.Invoke() ?? true ? new TextBox() { Dock = DockStyle.Fill, Margin = new Padding(0) } : new ColorableTextBox() { Dock = DockStyle.Fill, Margin = new Padding(0) };
            if (model.MultiLine)
            {
                _tbValue.Multiline = true;
                // Keeps the current width and enforces at least MULTILINE_HEIGHT pixels.
                _tbValue.MinimumSize = new Size(_tbValue.Width, MULTILINE_HEIGHT);
                _tbValue.ScrollBars = ScrollBars.Vertical;
            }

            contentHolder.Controls.Add(_tbValue);

            return model.TwoWayBind(_tbValue, m => m.StringValue, (a, b) => a.StringValue = b, 
                new TextBoxAdapter(_tbValue, false));
        }

        public System.Collections.Generic.IEnumerable<ColorableElement> GetElements()
        {
            // _tbValue exists only after BindContentControls, which the base constructor calls.
            return _tbValue.GetComponentElements();
        }

        public System.Collections.Generic.IEnumerable<IColorableControl> GetChildControls()
        {
            yield break;
        }

        public Action<IColorableControl> ReApplyColors { get; set; }
    }
}
