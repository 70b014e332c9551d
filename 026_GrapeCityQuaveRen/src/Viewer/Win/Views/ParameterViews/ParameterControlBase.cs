/*
 * Base editor for one report parameter, made of a prompt label, an optional null check box and a
 * content panel that subclasses fill by overriding BindContentControls. The constructor binds the
 * view model once. Every handler and binding goes into _disposables and is released when Disposed
 * fires. Height follows the label and content sizes.
 */
using GrapeCity.QuaveRen.Viewer.Win.Controls;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using System;
using System.Windows.Forms;

using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Viewer.Win.Views.ParameterViews
{
    partial class ParameterControlBase : UserControl
    {
        public const int MULTILINE_HEIGHT = 100;
        private readonly DisposablesCollection _disposables =  new DisposablesCollection();

        public ParameterControlBase(ParameterViewModel model)
        {
            InitializeComponent();
            lblPrompt.SizeChanged += LblPromptOnSizeChanged;
            Disposed += OnDisposed;
            _disposables.Add(() =>
            {
                Disposed -= OnDisposed;
                lblPrompt.SizeChanged -= LblPromptOnSizeChanged;
            });

            // Sizes the control once up front, because the handler only fires on later label
            // resizes.
            LblPromptOnSizeChanged(null, EventArgs.Empty);
            BindToModel(model);
        }

        private void OnDisposed(object sender, EventArgs args)
        {
            _disposables.Dispose();
        }

        private void LblPromptOnSizeChanged(object sender, EventArgs args)
        {
            SuspendLayout();
            Height = contentPanel.Height + lblPrompt.Height;
            ResumeLayout(false);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Limits the label to the control's own size; if the label resizes as a result,
            // LblPromptOnSizeChanged recomputes Height.
            lblPrompt.MaximumSize = Size;
        }

        private void BindToModel(ParameterViewModel model)
        {
            var oldContentHeight = contentPanel.Height;

            lblPrompt.Text = model.Prompt;

            cbNull.Visible = model.Nullable;

            SuspendLayout();
            _disposables.Add(model.Bind(m => m.Enabled, this, (me, v) => me.Enabled = v),
                model.Bind(m => m.ValueEnabled, contentPanel, (panel, b) => panel.Enabled = b),
                model.Bind(m => m.ErrorText, errorProvider, (provider, err) => provider.SetError(contentPanel, err)),

                BindContentControls(model, contentPanel)
                );
            if (model.Nullable)
            {
                // Toggling null on a DateTime parameter first sets Value to the current time, then
                // applies the check box state.
                _disposables.Add(model.TwoWayBind(cbNull, m => m.IsValueNull, (m, v) => { if (m.ParameterType == ReportParameterType.DateTime) m.Value = DateTime.Now; m.IsValueNull = v; },
                    new CheckBoxAdapter(cbNull)));
            }

            // The outer panel takes the lowest bottom edge among the content controls, or 0 when
            // there are none. Height then shifts by the content panel's change; for example, going
            // from 20 to 120 pixels adds 100.
            var maxControlBottom = 0;
            foreach (var control in contentPanel.Controls)
            {
                maxControlBottom = Math.Max(maxControlBottom, ((Control)control).Bottom);
            }

            outerPanel.Height = maxControlBottom;
            Height += contentPanel.Height - oldContentHeight;
            ResumeLayout(false);
        }

        protected virtual IDisposable BindContentControls(ParameterViewModel model, Panel contentHolder)
        {
            // Each concrete subclass must override this, and the base disposes the returned object
            // along with the control.
            throw new NotImplementedException("You must implement this method.");
        }

        /// <summary>
        /// A negative value shrinks both the control and the outer panel, keeping their difference
        /// fixed.
        /// </summary>
        protected void ChangeContentPanelHeight(int height)
        {
            SuspendLayout();
            Height += height;
            outerPanel.Height += height;
            ResumeLayout(false);
        }

        internal Panel ContentPanel => contentPanel;
    }
}
