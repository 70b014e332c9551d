/*
 * Builds the report's style-sheet section: a heading label followed by two indented editors bound
 * to the designer's StyleSheet Source and Value properties. The Value editor is told to refresh
 * whenever Source changes. Layout stacks the three controls top to bottom and caches the resulting
 * size, which GetDesiredSize reuses until the next layout pass clears it.
 */
#nullable disable
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
    internal sealed class StyleSheetEditor : ReportPageBase, ILayoutElement
    {
        ControlGroupHeadingLabel _editorLabel;
        TypedValueEditor _typedValueStyleSheetSource;
        TypedValueEditor _typedValueStyleSheetValue;
        /// <summary>
        /// Stays false while the child controls are being created, so DoLayout returns the cached
        /// (empty) size instead of touching unassigned fields.
        /// </summary>
        private bool _isInitialized;
        private Size _cachedLayoutSize = Size.Empty;

        public StyleSheetEditor(ReportDesigner reportDesigner)
            : base(reportDesigner, true)
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            _isInitialized = false;
            _editorLabel = new ControlGroupHeadingLabel(ServiceProvider);
            _typedValueStyleSheetSource = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, ReportSmartPanel.StyleSheetSource, ReportDesigner.StyleSheet, "Source");
            var cdStyleSheetValue = ComponentProperty.Create(ReportDesigner.StyleSheet, "Value");
            cdStyleSheetValue.AddComponentUpdateNotification(ReportDesigner.StyleSheet, ReportDesigner.StyleSheet.GetProperties()["Source"]);
            _typedValueStyleSheetValue = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, ReportSmartPanel.StyleSheetValue, cdStyleSheetValue);
            using (SuspendLayoutTransaction.Create(this))
            {
                _editorLabel.Text = CommonSmartPanel.StyleSheetSection;

                _typedValueStyleSheetSource.Indentions = 1;
                _typedValueStyleSheetValue.Indentions = 1;

                Controls.Add(_editorLabel);
                Controls.Add(_typedValueStyleSheetSource);
                Controls.Add(_typedValueStyleSheetValue);
            }

            _isInitialized = true;
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            // Clearing the cache forces DoLayout to recompute positions on every layout pass
            // instead of returning the previous size.
            _cachedLayoutSize = Size.Empty;
            DoLayout();
        }

        private Size DoLayout()
        {
            if (!_isInitialized || !_cachedLayoutSize.IsEmpty)
                return _cachedLayoutSize;

            using (new SuspendLayoutTransaction(this, true))
            {
                int indention = ControlRendering.GetIndention(_editorLabel);
                var clientSize = ClientSize;
                // Height is passed as 0 but excluded from BoundsSpecified, so each control keeps
                // its own height and only position and width change.
                _editorLabel.SetBounds(indention, 0, clientSize.Width - indention, 0, BoundsSpecified.Location | BoundsSpecified.Width);
                int gap = ControlRendering.GetGap(_editorLabel, _typedValueStyleSheetSource);
                int y = _editorLabel.Bottom + gap;
                indention = ControlRendering.GetIndention(_typedValueStyleSheetSource);
                _typedValueStyleSheetSource.SetBounds(indention, y, Width - indention, 0, BoundsSpecified.Location | BoundsSpecified.Width);
                gap = ControlRendering.GetGap(_typedValueStyleSheetSource, _typedValueStyleSheetValue);
                y = _typedValueStyleSheetSource.Bottom + gap;
                indention = ControlRendering.GetIndention(_typedValueStyleSheetValue);
                _typedValueStyleSheetValue.SetBounds(indention, y, Width - indention, 0, BoundsSpecified.Location | BoundsSpecified.Width);

                // The desired height is the bottom edge of the last editor, e.g. Value.Bottom =
                // 120 gives Size(Width, 120).
                _cachedLayoutSize = new Size(Width, _typedValueStyleSheetValue.Bottom);
            }
            return _cachedLayoutSize;
        }
        Size ILayoutElement.GetDesiredSize(Size availableSize) => DoLayout();
    }
}
