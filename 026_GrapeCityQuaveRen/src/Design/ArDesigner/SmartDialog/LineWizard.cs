/*
 * Builds the smart-panel wizard for line controls and serves both line designers and cross-section
 * control designers through one private builder. Both kinds get a General and an Appearance page.
 * Only the page titles and help contexts differ, chosen by whether the designer is a
 * ReportLineDesigner. Only line controls get an extra AnchorBottom editor on the Appearance page.
 */
namespace GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog
{
	using GrapeCity.QuaveRen.Design.ArDesigner.Designers;
	using GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog.Editor;
	using GrapeCity.QuaveRen.Design.Controls;
	using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
	using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
	using GrapeCity.QuaveRen.Design.Resources;
	using GrapeCity.QuaveRen.Tools;
	using System;
	using System.Windows.Forms;

	static class LineWizard
	{
		static LineWizard()
		{
			EmbeddedResourceManager.InjectTo(typeof(LineSmartPanel), typeof(CommonSmartPanel));
		}

		/// <summary>
		/// The cast sends the call to the private overload; without it, this overload would select
		/// itself and recurse. The cross-section overload below casts for the same reason.
		/// </summary>
		public static IWizardNavigator CreateWizard(ReportLineDesigner designer)
		{
			return CreateWizard((ReportControlDesigner)designer);
		}

		public static IWizardNavigator CreateWizard(CrossSectionControlDesigner designer)
		{
			return CreateWizard((ReportControlDesigner) designer);
		}

		private static IWizardNavigator CreateWizard(ReportControlDesigner designer)
		{
			IServiceProvider provider = designer.Component.Site;
			WizardGroup group = new WizardGroup(null, null, provider);
			// A designer that is not a ReportLineDesigner, as passed through the cross-section
			// overload, gets the CrossSection page titles.
			if (designer is ReportLineDesigner)
			{
				group.Steps.Add(new WizardStep(group, new GeneralPage(designer), LineSmartPanel.LineSmartPanelGeneralPageTitle,
					LineSmartPanel.LineSmartPanelGeneralTitle, LineSmartPanel.General_16));
				group.Steps.Add(new WizardStep(group, new AppearancePage(designer), LineSmartPanel.LineSmartPanelAppearancePageTitle,
					LineSmartPanel.LineSmartPanelAppearanceTitle, LineSmartPanel.Appearance_16));
			}
			else
			{
				group.Steps.Add(new WizardStep(group, new GeneralPage(designer), LineSmartPanel.CrossSectionLineSmartPanelGeneralPageTitle,
					LineSmartPanel.LineSmartPanelGeneralTitle, LineSmartPanel.General_16));
				group.Steps.Add(new WizardStep(group, new AppearancePage(designer), LineSmartPanel.CrossSectionLineSmartPanelAppearancePageTitle,
					LineSmartPanel.LineSmartPanelAppearanceTitle, LineSmartPanel.Appearance_16));
			}
			return group;
		}

		class LinePageBase : ReportControlPageBase
		{
			/// <summary>
			/// Set once from the designer's runtime type; the pages read it to pick their help
			/// context and, on the Appearance page, the extra editor.
			/// </summary>
			private readonly bool _isForLineControl;

			/// <summary>
			/// Passes true for useStackLayoutManager; both pages use this constructor.
			/// </summary>
			protected LinePageBase(ReportControlDesigner designer ) : this(designer, true)
			{
			}
			protected LinePageBase(ReportControlDesigner designer, bool useStackLayoutManager) 
				: base(designer, useStackLayoutManager)
			{
				_isForLineControl = designer is ReportLineDesigner;
			}

			protected bool IsForLineControl => _isForLineControl;
		}

		sealed class GeneralPage : LinePageBase
		{
			private readonly NameVisibilityTagEnabledEditor _nameVisibleTagEditor;

			public GeneralPage(ReportControlDesigner designer) : base(designer)
			{
				using (var tran = new SuspendLayoutTransaction(this))
				{
					_nameVisibleTagEditor = new NameVisibilityTagEnabledEditor(ServiceProvider, ARControl, false);
					Controls.Add(_nameVisibleTagEditor);
				}
			}

			/// <summary>
			/// Help context GUID chosen by control kind, matching the split made in CreateWizard.
			/// </summary>
			public override Guid UserContext =>
				IsForLineControl ? SmartPanelHelpConstants.SRLineSPGeneralContext :
					SmartPanelHelpConstants.SRCrossSectionLineSPGeneralContext;
		}

		sealed class AppearancePage : LinePageBase
		{
			private readonly LineSettingEditor _lineSettingEditor;

			public AppearancePage(ReportControlDesigner designer) : base(designer)
			{
				using (var tran = new SuspendLayoutTransaction(this))
				{
					// The AnchorBottom editor is added into the LineSettingEditor, not onto the
					// page, and is bound by the literal property name "AnchorBottom".
					_lineSettingEditor = new LineSettingEditor(ServiceProvider, ARControl);
					if (IsForLineControl)
					{
						var chbAnchorBottom = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel,
							LineSmartPanel.AnchorBottom, ARControl, "AnchorBottom");
						_lineSettingEditor.Controls.Add(chbAnchorBottom);
					}
					Controls.Add(_lineSettingEditor);
				}
			}

			public override Guid UserContext =>
				IsForLineControl ? SmartPanelHelpConstants.SRLineSPAppearanceContext : 
					SmartPanelHelpConstants.SRCrossSectionLineSPAppearanceContext;
		}
	}
}
