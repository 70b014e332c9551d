/*
 * Shows editors for a control's background style, back colors, gradient style and pattern, and
 * enables each dependent editor only when the chosen background style uses it.
 */
using System;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.SectionReportModel;
using Resources = GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog.Editor
{
    class BackgroundEditor : SmartPanelControlWithColumn
    {
        private TypedValueEditor _backgroundStyleEditor;
        private TypedValueEditor _backColorEditor;
        private TypedValueEditor _backColor2Editor;
        private TypedValueEditor _gradientStyleEditor;
        private TypedValueEditor _backgroundPatternEditor;

        public BackgroundEditor(IServiceProvider serviceProvider, ARControl component)
            : base(serviceProvider, component, 2)
        {
        }

        protected override void InitializeComponent()
        {
            base.InitializeComponent();
            _backgroundStyleEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove,
                Resources.CommonSmartPanel.SectionBasedBackgroundStyleLabel, Component, "BackgroundStyle");
            _backgroundStyleEditor.ValueChanged += BackgroundStyle_ValueChanged;
            Controls.Add(_backgroundStyleEditor);

            _backColorEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove,
                Resources.CommonSmartPanel.SectionBasedBackgroundColorLabel, Component, "BackColor");
            Controls.Add(_backColorEditor);

            _gradientStyleEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove,
                Resources.CommonSmartPanel.SectionBasedGradientStyleLabel, Component, "GradientStyle");
            _gradientStyleEditor.Enabled = IsGradient;
            Controls.Add(_gradientStyleEditor);

            _backColor2Editor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove,
                Resources.CommonSmartPanel.SectionBasedBackgroundColor2Label, Component, "BackColor2");
            _backColor2Editor.Enabled = IsGradient || IsPattern;
            Controls.Add(_backColor2Editor);

            _backgroundPatternEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove,
                Resources.CommonSmartPanel.SectionBasedBackgroundPatternLabel, Component, "BackgroundPattern");
            _backgroundPatternEditor.Enabled = IsPattern;
            Controls.Add(_backgroundPatternEditor);
        }

        /// <summary>
        /// Both checks read the style editor's current property value, so _backgroundStyleEditor
        /// must be created before they are evaluated.
        /// </summary>
        private bool IsGradient => (BackgroundStyle)_backgroundStyleEditor.ComponentProperty.GetValue() == BackgroundStyle.Gradient;
        
        private bool IsPattern => (BackgroundStyle)_backgroundStyleEditor.ComponentProperty.GetValue() == BackgroundStyle.Pattern;

        /// <summary>
        /// Re-evaluated on each style change: the second color is enabled for gradient or pattern,
        /// the gradient style only for gradient, and the pattern only for pattern.
        /// </summary>
        private void BackgroundStyle_ValueChanged(object sender, EventArgs e)
        {
            _backColor2Editor.Enabled = IsGradient || IsPattern;
            _gradientStyleEditor.Enabled = IsGradient;
            _backgroundPatternEditor.Enabled = IsPattern;
        }
    }
}
