/*
 * Builds a smart-panel group of editors for one component's text alignment and wrap mode, laid out
 * as two side-by-side columns. The constructor flags decide which editors exist: vertical and
 * horizontal alignment only when hasAlignment is true, a justify-method editor only when
 * hasJustify is also true, and a wrap-mode editor in every case. ArrangeItems positions whatever
 * exists and sets the container height, and it runs again on every resize. The justify editor's
 * Enabled state follows the horizontal alignment value through the ValueChanged handler.
 */
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.SectionReportModel;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Resources = GrapeCity.QuaveRen.Design.Resources;


namespace GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog.Editor
{
    internal sealed class AlignmentEditor : DesignerActionContainer
    {
        /// <summary>
        /// These two stay null when hasAlignment is false, so ArrangeItems and the change handler
        /// check them before use.
        /// </summary>
        private readonly TypedValueEditor _verticalAlignmentEditor;
        private readonly TypedValueEditor _horizontalAlignmentEditor;
        /// <summary>
        /// Null unless both hasAlignment and hasJustify are true.
        /// </summary>
        private readonly TypedValueEditor _justifyMethodEditor;
        private readonly TypedValueEditor _wrapmodeEditor;

        public AlignmentEditor(IServiceProvider provider, object component, string hAlignName, string vAlignName,
            bool hasAlignment, bool hasJustify)
            : base(provider, false)
        {
            if (hasAlignment)
            {
                _verticalAlignmentEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove,
                    Resources.CommonSmartPanel.VerticalAlignmentLabel, component, vAlignName);
                _horizontalAlignmentEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove,
                    Resources.CommonSmartPanel.HorizontalAlignmentLabel, component, hAlignName);
                _horizontalAlignmentEditor.ValueChanged += OnHorizontalAlignmentValueChanged;
                Controls.Add(_verticalAlignmentEditor);
                Controls.Add(_horizontalAlignmentEditor);
                if (hasJustify)
                {
                    _justifyMethodEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove,
                        Resources.CommonSmartPanel.JustifyMethodLabel, component, "TextJustify");
                    // Called once directly so the justify editor starts enabled or disabled to
                    // match the current horizontal alignment, before any change event fires.
                    OnHorizontalAlignmentValueChanged(null, null);
                    Controls.Add(_justifyMethodEditor);
                }
            }

            _wrapmodeEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, Resources.CommonSmartPanel.WrapMode, component, "WrapMode");
            Controls.Add(_wrapmodeEditor);

            ArrangeItems();
        }

        private void ArrangeItems()
        {
            if (_verticalAlignmentEditor != null && _horizontalAlignmentEditor != null)
            {
                // Each editor gets half the width minus half the gutter. With Width 200 and gutter
                // 10, both are 95 wide, at Left 0 and Left 105.
                int gutter = LayoutUtils.GetGutter(ControlRendering, _verticalAlignmentEditor, _horizontalAlignmentEditor);
                _verticalAlignmentEditor.Top = 0;
                _verticalAlignmentEditor.Width = Width / 2 - gutter / 2;
                _verticalAlignmentEditor.Left = 0;

                _horizontalAlignmentEditor.Top = 0;
                _horizontalAlignmentEditor.Width = Width / 2 - gutter / 2;
                _horizontalAlignmentEditor.Left = Width / 2 + gutter / 2;
            }

            // Justify and wrap mode share the second row. Otherwise wrap mode spans the full
            // width, either below the alignment row or at the top when there is no alignment row.
            if (_horizontalAlignmentEditor != null && _justifyMethodEditor != null)
            {
                int gutter = LayoutUtils.GetGutter(ControlRendering, _justifyMethodEditor, _wrapmodeEditor);

                _justifyMethodEditor.Top = _horizontalAlignmentEditor.Bottom;
                _justifyMethodEditor.Width = Width / 2 - gutter / 2;
                _justifyMethodEditor.Left = 0;

                _wrapmodeEditor.Top = _horizontalAlignmentEditor.Bottom;
                _wrapmodeEditor.Width = Width / 2 - gutter / 2;
                _wrapmodeEditor.Left = Width / 2 + gutter / 2;
            }
            else
            {
                _wrapmodeEditor.Top = _verticalAlignmentEditor == null ? 0 : _verticalAlignmentEditor.Bottom;
                _wrapmodeEditor.Width = Width;
                _wrapmodeEditor.Left = 0;
            }
            // The container height follows the bottom of the wrap-mode editor, which is always in
            // the last row.
            Height = _wrapmodeEditor.Bottom;
        }

        private void OnHorizontalAlignmentValueChanged(object sender, EventArgs e)
        {
            if (_horizontalAlignmentEditor == null || _justifyMethodEditor == null)
                return;
            // Enabled only when the string form of the horizontal alignment contains "Justify".
            // The value is read from the property because the event arguments are null on the
            // first call.
            _justifyMethodEditor.Enabled =
                _horizontalAlignmentEditor.ComponentProperty.GetValue().ToString().Contains("Justify");
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            ArrangeItems();
        }
    }
}
