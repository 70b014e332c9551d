/*
 * Builds the three-step smart-panel wizard for a group footer section: General, Appearance and
 * Layout. Each page is a nested ReportSectionPageBase that fills itself with property editors
 * bound to the designer's Section. CreateWizard creates each page and wraps it in a WizardStep
 * with GroupFooterSmartPanel titles and an icon. It adds the steps in that order, which is the
 * order the group holds them.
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

	static class GroupFooterWizard
	{
		/// <summary>
		/// As a static constructor this runs once, before the first call to CreateWizard, so the
		/// InjectTo call has already happened when any page is built.
		/// </summary>
		static GroupFooterWizard()
		{
			EmbeddedResourceManager.InjectTo(typeof(GroupFooterSmartPanel), typeof(CommonSmartPanel));
		}

		public static IWizardNavigator CreateWizard(ReportSectionDesigner designer)
		{
			// The section component's Site is the service provider handed to the WizardGroup.
			IServiceProvider provider = designer.Component.Site;
			WizardGroup group = new WizardGroup(null, null, provider);
			group.Steps.Add(new WizardStep(group, new GeneralPage(designer), GroupFooterSmartPanel.GroupFooterGeneralPageTitle,
				GroupFooterSmartPanel.GroupFooterGeneralTitle, GroupFooterSmartPanel.General_16));
			group.Steps.Add(new WizardStep(group, new AppearancePage(designer), GroupFooterSmartPanel.GroupFooterAppearancePageTitle,
				GroupFooterSmartPanel.GroupFooterAppearanceTitle, GroupFooterSmartPanel.Appearance_16));
			group.Steps.Add(new WizardStep(group, new LayoutPage(designer), GroupFooterSmartPanel.GroupFooterLayoutPageTitle,
				GroupFooterSmartPanel.GroupFooterLayoutTitle, GroupFooterSmartPanel.Layout_16));
			return group;
		}

		sealed class GeneralPage : ReportSectionPageBase
		{
			public GeneralPage(ReportSectionDesigner designer) : base(designer)
			{
				// Editors are added inside the transaction, which is disposed when the block ends,
				// including when an editor constructor throws.
				using (var tran = new SuspendLayoutTransaction(this))
				{
					Controls.Add(new NameVisibilityTagEnabledEditor(ServiceProvider, Section, false));
				}
			}

			/// <summary>
			/// Help context GUID reported for this page; each page in the wizard returns its own.
			/// </summary>
			public override Guid UserContext => SmartPanelHelpConstants.SRGroupFooterSPGeneralContext;
		}

		sealed class AppearancePage : ReportSectionPageBase
		{
			public AppearancePage(ReportSectionDesigner designer) : base(designer)
			{
				using (var tran = new SuspendLayoutTransaction(this))
				{
					Controls.Add(new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.SectionBasedBackgroundColorLabel,
						Section, nameof(Section.BackColor)));
				}
			}

			public override Guid UserContext => SmartPanelHelpConstants.SRGroupFooterSPAppearanceContext;
		}

		sealed class LayoutPage : ReportSectionPageBase
		{
			public LayoutPage(ReportSectionDesigner designer) : base(designer)
			{
				using (var tran = new SuspendLayoutTransaction(this))
				{
					// The panel is given 2, and the two editors below are placed in it rather than
					// on the page. nameof yields only the last identifier, so each editor receives
					// just "NewPage" or "NewColumn" as the member name on Section.
					var panel = new SmartPanelControlWithColumn(ServiceProvider, Section, 2);
					panel.Controls.Add(new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove,
						CommonSmartPanel.NewPage, Section, nameof(SectionReportModel.GroupFooter.NewPage)));
					panel.Controls.Add(new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove,
						GroupFooterSmartPanel.InsertNewColumn, Section, nameof(SectionReportModel.GroupFooter.NewColumn)));
					Controls.Add(panel);

					// These editors, with NoLabel, go directly on the page below the panel, in the
					// order they are added.
					Controls.Add(new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel,
						GroupFooterSmartPanel.KeepSectionOnSinglePage, Section, nameof(SectionReportModel.GroupFooter.KeepTogether)));
					Controls.Add(new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel,
						GroupFooterSmartPanel.UseColumnLayout, Section, nameof(SectionReportModel.GroupFooter.ColumnLayout)));
					Controls.Add(new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel,
						GroupFooterSmartPanel.PrintAtBottom, Section, nameof(SectionReportModel.GroupFooter.PrintAtBottom)));
					Controls.Add(new CanGrowShrinkEditor(ServiceProvider, Section, GroupFooterSmartPanel.SectionHeightLabel));
				}
			}

			public override Guid UserContext => SmartPanelHelpConstants.SRGroupFooterSPLayoutContext;
		}
	}
}
