/*
 * Builds the two-step smart-panel wizard for a cross-section box, General and Appearance, using
 * the designer component's site as service provider. Both pages derive from
 * CrossSectionBoxPageBase, whose single-argument constructor passes true for useStackLayoutManager
 * to ReportControlPageBase. Each page fills itself inside a SuspendLayoutTransaction. The
 * Appearance page nests its back-color and close-border editors inside the line-setting editor and
 * adds the rounding editor beside it.
 */
using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog.Editor;
using GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog.Rectangle;
using GrapeCity.QuaveRen.Design.ArDesigner.Designers;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.QuaveRen.Tools;

namespace GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog
{
	internal static class CrossSectionBoxWizard
	{

		/// <summary>
		/// Runs once, before the first CreateWizard call, passing InjectTo the resource classes
		/// this wizard's texts and icons come from.
		/// </summary>
		static CrossSectionBoxWizard()
		{
			EmbeddedResourceManager.InjectTo(new[]
			{
				typeof (CrossSectionBoxSmartPanel),
				typeof (CommonSmartPanel)
			});
		}

		public static IWizardNavigator CreateWizard(CrossSectionBoxDesigner designer)
		{
			var provider = designer.Component.Site;
			var navigator = new WizardGroup(null, null, provider);


			navigator.Steps.Add(new WizardStep(navigator, new GeneralPage(designer), CrossSectionBoxSmartPanel.CrossSectionBoxSmartPanelGeneralPageTitle, CrossSectionBoxSmartPanel.CrossSectionBoxSmartPanelGeneralTitle, CrossSectionBoxSmartPanel.General_16));
			// The Appearance step reuses the General_16 icon resource.
			navigator.Steps.Add(new WizardStep(navigator, new AppearancePage(designer), CrossSectionBoxSmartPanel.CrossSectionBoxSmartPanelAppearancePageTitle, CrossSectionBoxSmartPanel.CrossSectionBoxSmartPanelAppearanceTitle, CrossSectionBoxSmartPanel.General_16));

			return navigator;
		}

		private class CrossSectionBoxPageBase : ReportControlPageBase
		{
			/// <summary>
			/// Defaults useStackLayoutManager to true; the two-argument form lets a subclass
			/// choose.
			/// </summary>
			protected CrossSectionBoxPageBase(CrossSectionBoxDesigner designer)
				: this(designer, true)
			{
			}

			protected CrossSectionBoxPageBase(CrossSectionBoxDesigner designer, bool useStackLayoutManager)
				: base(designer, useStackLayoutManager)
			{
			}
		}

		private class GeneralPage : CrossSectionBoxPageBase
		{
			private readonly NameVisibilityTagEnabledEditor _nameVisibleTagEditor;

			public GeneralPage(CrossSectionBoxDesigner designer)
				: base(designer)
			{
				using (new SuspendLayoutTransaction(this, true))
				{
					_nameVisibleTagEditor = new NameVisibilityTagEnabledEditor(ServiceProvider, ARControl, false);
					Controls.Add(_nameVisibleTagEditor);
				}
			}

			public override Guid UserContext => SmartPanelHelpConstants.SRCrossSectionBoxSPGeneralContext;
		}

		private class AppearancePage : CrossSectionBoxPageBase
		{
			private readonly LineSettingEditor _lineSettingEditor;


			public AppearancePage(CrossSectionBoxDesigner designer)
				: base(designer)
			{
				using (new SuspendLayoutTransaction(this, true))
				{
					_lineSettingEditor = new LineSettingEditor(ServiceProvider, ARControl);
					var backColorEditor = new TypedValueEditor(ServiceProvider,
						LayoutStyle.LabelAbove,
						CommonSmartPanel.SectionBasedBackgroundColorLabel,
						ARControl, "BackColor");
					// The back-color editor becomes a child of the line-setting editor, not of the
					// page.
					_lineSettingEditor.Controls.Add(backColorEditor);
					Controls.Add(_lineSettingEditor);

					// CloseBorder is offered only when the box's parent section is neither a
					// PageHeader nor a ReportHeader.
					if (!(ARControl.Parent is PageHeader) &&
						!(ARControl.Parent is ReportHeader))
						_lineSettingEditor.Controls.Add(new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, 
							CrossSectionBoxSmartPanel.CrossSectionBoxSmartPanelAppearanceCloseBorder, ARControl, "CloseBorder"));

					// The rounding editor receives the designer itself rather than the ARControl.
					var rectangleRoundingsEditor = new RectangleRoundingsEditor(ServiceProvider, designer);
					Controls.Add(rectangleRoundingsEditor);
				}
			}

			public override Guid UserContext => SmartPanelHelpConstants.SRCrossSectionBoxSPAppearanceContext;

		}
	}
}
