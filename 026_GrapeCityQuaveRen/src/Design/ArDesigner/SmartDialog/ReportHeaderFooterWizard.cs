/*
 * Builds the three-step smart-panel wizard for a report header or footer section. CreateWizard
 * checks once whether the designer's component is a ReportHeader and picks header or footer titles
 * and headings to match; any section that is not a ReportHeader gets the footer strings. Each step
 * wraps one nested page class. Every page reads the section through ReportSectionPageBase, edits
 * its properties through editor controls bound by property name, and reports a help context Guid
 * chosen by the same header test.
 */
using GrapeCity.QuaveRen.Design.ArDesigner.Designers;
using GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog;
using GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog.Editor;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Tools;
using System;
using System.ComponentModel;
using System.Windows.Forms;


namespace GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog
{
	static class ReportHeaderFooterWizard
	{
		/// <summary>
		/// The runtime runs this static constructor once, before CreateWizard is first used, so the
		/// InjectTo call always comes before any page is built.
		/// </summary>
		static ReportHeaderFooterWizard()
		{
			EmbeddedResourceManager.InjectTo(typeof(ReportHeaderFooterSmartPanel), typeof(CommonSmartPanel));
		}

		public static IWizardNavigator CreateWizard(ReportSectionDesigner designer)
		{
			// The section's Site is the wizard group's service provider; each page gets its own
			// provider from the same component in ReportSectionPageBase.
			var serviceProvider = designer.Component.Site;
			var wizard = new WizardGroup(null, null, serviceProvider);
			// Any section other than ReportHeader, such as a footer, falls through to the footer
			// titles, headings and help contexts.
			var isReportHeader = designer.Component is SectionReportModel.ReportHeader;

			var generalPageTitle = isReportHeader ? ReportHeaderFooterSmartPanel.ReportHeaderGeneralPageTitle : ReportHeaderFooterSmartPanel.ReportFooterGeneralPageTitle;
			var appearancePageTitle = isReportHeader ? ReportHeaderFooterSmartPanel.ReportHeaderAppearancePageTitle : ReportHeaderFooterSmartPanel.ReportFooterAppearancePageTitle;
			var layoutPageTitle = isReportHeader ? ReportHeaderFooterSmartPanel.ReportHeaderLayoutPageTitle : ReportHeaderFooterSmartPanel.ReportFooterLayoutPageTitle;

			var generalHeading = isReportHeader ? ReportHeaderFooterSmartPanel.ReportHeaderGeneralTitle : ReportHeaderFooterSmartPanel.ReportFooterGeneralTitle;
			var appearanceHeading = isReportHeader ? ReportHeaderFooterSmartPanel.ReportHeaderAppearanceTitle : ReportHeaderFooterSmartPanel.ReportFooterAppearanceTitle;
			var layoutHeading = isReportHeader ? ReportHeaderFooterSmartPanel.ReportHeaderLayoutTitle : ReportHeaderFooterSmartPanel.ReportFooterLayoutTitle;

			// Steps are appended in the order General, Appearance, Layout, and that is their order
			// in the group's Steps list.
			wizard.Steps.Add(new WizardStep(wizard, new GeneralPage(designer), generalPageTitle, generalHeading, ReportHeaderFooterSmartPanel.General_16));
			wizard.Steps.Add(new WizardStep(wizard, new AppearancePage(designer), appearancePageTitle, appearanceHeading, ReportHeaderFooterSmartPanel.Appearance_16));
			wizard.Steps.Add(new WizardStep(wizard, new LayoutPage(designer), layoutPageTitle, layoutHeading, ReportHeaderFooterSmartPanel.Layout_16));
			return wizard;
		}

		sealed class GeneralPage : ReportSectionPageBase
		{
			public GeneralPage(ReportSectionDesigner designer)
				: base(designer)
			{
				// The using block disposes the SuspendLayoutTransaction once the editor is added,
				// even if the editor constructor throws.
				using (new SuspendLayoutTransaction(this))
				{
					Controls.Add(new NameVisibilityTagEnabledEditor(ServiceProvider, Section, false));
				}
			}

			/// <summary>
			/// The section type is tested on every read, but the answer never changes because
			/// Section is a readonly field set in the base constructor.
			/// </summary>
			public override Guid UserContext
			{
				get
				{
					if (Section is SectionReportModel.ReportHeader)
					{
						return SmartPanelHelpConstants.SRReportHeaderSPGeneralContext;
					}
					return SmartPanelHelpConstants.SRReportFooterSPGeneralContext;
				}
			}
		}

		sealed class AppearancePage : ReportSectionPageBase
		{
			public AppearancePage(ReportSectionDesigner designer)
				: base(designer)
			{
				using (new SuspendLayoutTransaction(this))
				{
					// BackColor is bound by a string name, so the compiler will not catch a rename
					// of that section property.
					Controls.Add(new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.SectionBasedBackgroundColorLabel, Section, "BackColor"));
				}
			}

			public override Guid UserContext
			{
				get
				{
					if (Section is SectionReportModel.ReportHeader)
					{
						return SmartPanelHelpConstants.SRReportHeaderSPAppearanceContext;
					}
					return SmartPanelHelpConstants.SRReportFooterSPAppearanceContext;
				}
			}
		}

		sealed class LayoutPage : ReportSectionPageBase
		{
			// Fields
			bool _isReportHeader;
			/// <summary>
			/// A header gets only a NewPage editor. Any other section gets NewPage, KeepTogether
			/// and PrintAtBottom editors inside one column container, and that container is then
			/// added to the page.
			/// </summary>
			public LayoutPage(ReportSectionDesigner designer)
				: base(designer)
			{
				using (new SuspendLayoutTransaction(this))
				{
					_isReportHeader = Section is SectionReportModel.ReportHeader;
					if (_isReportHeader)
					{
						Controls.Add(new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.NewPage, Section, "NewPage"));
					}
					else
					{
						var collectionControl = new SmartPanelControlWithColumn(ServiceProvider, Section, 3);
						collectionControl.Controls.Add(new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.NewPage, Section, "NewPage"));
						collectionControl.Controls.Add(new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel, CommonSmartPanel.SectionKeepTogether, Section, "KeepTogether"));
						collectionControl.Controls.Add(new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel, ReportHeaderFooterSmartPanel.PrintAtBottomText, Section, "PrintAtBottom"));
						Controls.Add(collectionControl);
					}
				}
			}

			/// <summary>
			/// This getter uses the flag cached in the constructor, while the other pages test
			/// Section again on each read; both ways give the same result.
			/// </summary>
			public override Guid UserContext
			{
				get
				{
					if (_isReportHeader)
					{
						return SmartPanelHelpConstants.SRReportHeaderSPLayoutContext;
					}
					return SmartPanelHelpConstants.SRReportFooterSPLayoutContext;
				}
			}
		}
	}
}
