/*
 * Builds a two-column panel of background property editors for a control. The editors are created
 * in InitializeComponent, not in the constructor. The background style drives which of the other
 * editors are enabled: gradient style only for Gradient, pattern only for Pattern, and the second
 * color for either one. The enabled states are set when the editors are created and set again
 * whenever the style changes.
 */
using System;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.SectionReportModel;

namespace GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog.Editor
{
	internal class BackgroundEditor : SmartPanelControlWithColumn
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

			_backgroundStyleEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.SectionBasedBackgroundStyleLabel, Component, "BackgroundStyle");
			_backgroundStyleEditor.ValueChanged += BackgroundStyle_ValueChanged;

			_backColorEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.SectionBasedBackgroundColorLabel, Component, "BackColor");

			foreach (var control in new []{_backgroundStyleEditor, _backColorEditor })
			{
				Controls.Add(control);
			}

			_gradientStyleEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.SectionBasedGradientStyleLabel, Component, "GradientStyle");
			_gradientStyleEditor.Enabled = IsGradient;
			Controls.Add(_gradientStyleEditor);

			_backColor2Editor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.SectionBasedBackgroundColor2Label, Component, "BackColor2");
			_backColor2Editor.Enabled = IsGradient || IsPattern;
			Controls.Add(_backColor2Editor);

			_backgroundPatternEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.SectionBasedBackgroundPatternLabel, Component, "BackgroundPattern");
			_backgroundPatternEditor.Enabled = IsPattern;
			Controls.Add(_backgroundPatternEditor);
		}

		/// <summary>
		/// Both properties read and cast the component's current value on every access, so they
		/// always reflect the latest edit.
		/// </summary>
		private bool IsGradient => (BackgroundStyle)_backgroundStyleEditor.ComponentProperty.GetValue() == BackgroundStyle.Gradient;
		private bool IsPattern => (BackgroundStyle)_backgroundStyleEditor.ComponentProperty.GetValue() == BackgroundStyle.Pattern;

		/// <summary>
		/// Applies the same enabling rules as InitializeComponent, so the two places must stay in
		/// step.
		/// </summary>
		private void BackgroundStyle_ValueChanged(object sender, EventArgs e)
		{
			_backColor2Editor.Enabled = IsGradient || IsPattern;
			_gradientStyleEditor.Enabled = IsGradient;
			_backgroundPatternEditor.Enabled = IsPattern;
		}
	}
}
