/*
 * Builds the two-step smart-panel wizard for a shape report control. The General step holds the
 * name, visibility and tag editors. The Appearance step holds the shape style, line, background
 * and corner-rounding editors. CreateWizard takes the service provider from the designed
 * component's Site and adds the steps in the order they are shown. The Appearance page ties the
 * rounding editor's visibility to the selected Style: it checks once when the page is built and
 * again on each style change.
 */
using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.ArDesigner.Designers;
using GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog.Editor;
using GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog.Rectangle;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.QuaveRen.Tools;

namespace GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog
{
	internal static class ShapeWizard
	{
		/// <summary>
		/// Runs once, before the first CreateWizard call reads any ShapeSmartPanel resource. It
		/// passes that type and CommonSmartPanel to EmbeddedResourceManager.InjectTo.
		/// </summary>
		static ShapeWizard()
		{
			EmbeddedResourceManager.InjectTo(typeof(ShapeSmartPanel), typeof(CommonSmartPanel));
		}
		public static IWizardNavigator CreateWizard(ReportControlDesigner designer)
		{
			var serviceProvider = designer.Component.Site;
			var group = new WizardGroup(null, null, serviceProvider);

			group.Steps.Add(new WizardStep(group,
				new GeneralPage(designer),
				ShapeSmartPanel.ShapeSmartPanelGeneralPageTitle,
				ShapeSmartPanel.ShapeSmartPanelGeneralTitle,
				ShapeSmartPanel.General_16));

			group.Steps.Add(new WizardStep(group,
				new AppearancePage(designer),
				ShapeSmartPanel.ShapeSmartPanelAppearancePageTitle,
				ShapeSmartPanel.ShapeSmartPanelAppearanceTitle,
				ShapeSmartPanel.General_16));

			return group;
		}
		/// <summary>
		/// Common base for both shape pages. The one-argument constructor always passes true, so
		/// each page asks the base for its stack layout manager.
		/// </summary>
		private class ShapePageBase : ReportControlPageBase
		{
			protected ShapePageBase(ReportControlDesigner designer) : this(designer, true)
			{

			}

			protected ShapePageBase(ReportControlDesigner designer, bool useStackLayoutManager) : base(designer, useStackLayoutManager)
			{
			}
		}
		private class GeneralPage : ShapePageBase
		{
			private readonly NameVisibilityTagEnabledEditor _nameVisibleTagEditor;
			public GeneralPage(ReportControlDesigner designer) : base(designer)
			{
				using (new SuspendLayoutTransaction(this, true))
				{
					_nameVisibleTagEditor =
						new NameVisibilityTagEnabledEditor(ServiceProvider, ARControl, false);
					Controls.Add(_nameVisibleTagEditor);
				}
			}
			/// <summary>
			/// Help context reported for the General page.
			/// </summary>
			public override Guid UserContext => SmartPanelHelpConstants.SRShapeSPGeneralContext;
		}
		private class AppearancePage : ShapePageBase
		{
			private readonly LineSettingEditor _lineSettingEditor;
			private readonly BackgroundEditor _backgroundEditor;

			private readonly TypedValueEditor _styleEditor;
			private readonly RectangleRoundingsEditor _rectanlgeRoundingsEditor;
			private readonly ControlGroupHeadingLabel _backgroundLabel;
			public AppearancePage(ReportControlDesigner designer) : base(designer)
			{
				using (new SuspendLayoutTransaction(this, true))
				{
					// Style decides whether corner roundings apply, so this editor's ValueChanged
					// event drives the rounding editor's visibility.
					_styleEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, ShapeSmartPanel.ShapeType, ARControl, nameof(Shape.Style));
					Controls.Add(_styleEditor);
					_styleEditor.ValueChanged += StyleEditor_ValueChanged;

					_lineSettingEditor = new LineSettingEditor(ServiceProvider, ARControl);
					Controls.Add(_lineSettingEditor);

					_backgroundLabel = new ControlGroupHeadingLabel(ServiceProvider);
					_backgroundLabel.Text = CommonSmartPanel.BackgroundLabel;
					Controls.Add(_backgroundLabel);

					_backgroundEditor = new BackgroundEditor(ServiceProvider, ARControl);
					Controls.Add(_backgroundEditor);

					// Unlike the other editors, this one takes the designer rather than ARControl.
					// It starts visible only when the current Style is RoundRect.
					_rectanlgeRoundingsEditor = new RectangleRoundingsEditor(ServiceProvider, designer);
					_rectanlgeRoundingsEditor.Visible = IsRoundRect;
					Controls.Add(_rectanlgeRoundingsEditor);
				}
			}

			/// <summary>
			/// Reads the live Style value through the component property, not the editor's display.
			/// For example, Style RoundRect gives true, and any other ShapeType gives false and
			/// hides the rounding editor.
			/// </summary>
			private bool IsRoundRect => (ShapeType)_styleEditor.ComponentProperty.GetValue() == ShapeType.RoundRect;

			/// <summary>
			/// Keeps the rounding editor's visibility in step with each Style edit made in this
			/// page.
			/// </summary>
			private void StyleEditor_ValueChanged(object sender, EventArgs e)
			{
				_rectanlgeRoundingsEditor.Visible = IsRoundRect;
			}

			/// <summary>
			/// Help context reported for the Appearance page.
			/// </summary>
			public override Guid UserContext => SmartPanelHelpConstants.SRShapeSPAppearanceContext;
		}
	}
}
