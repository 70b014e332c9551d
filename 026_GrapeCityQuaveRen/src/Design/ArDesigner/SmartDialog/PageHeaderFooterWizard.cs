/*
 * Builds a two-step smart-dialog wizard, General then Appearance, for a page header or page footer
 * section. CreateWizard checks once whether the designer's component is a PageHeader and picks
 * header or footer strings for both page titles and headings. The pages make the same check on
 * their Section to pick help contexts. The General page edits name, visibility, tag and enabled
 * state, and the Appearance page edits the section's BackColor.
 */
using GrapeCity.QuaveRen.Design.ArDesigner.Designers;
using GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog.Editor;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.QuaveRen.Tools;
using System;

namespace GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog
{
    internal static class PageHeaderFooterWizard
    {
        /// <summary>
        /// Runs once before the first CreateWizard call, so the resource types are given to
        /// EmbeddedResourceManager before any string below is read.
        /// </summary>
        static PageHeaderFooterWizard()
        {
            EmbeddedResourceManager.InjectTo(typeof(PageHeaderFooterSmartPanel), typeof(CommonSmartPanel));
        }

        public static IWizardNavigator CreateWizard(ReportSectionDesigner designer)
        {
            var provider = designer.Component.Site;
            var wizard = new WizardGroup(null, null, provider);

            // Only a PageHeader gets header text; any other section, not just a PageFooter, falls
            // through to the footer titles.
            var isPageHeader = designer.Component is GrapeCity.QuaveRen.SectionReportModel.PageHeader;
            var generalPageTitle = isPageHeader ? PageHeaderFooterSmartPanel.PageHeaderGeneralPageTitle : PageHeaderFooterSmartPanel.PageFooterGeneralPageTitle;
            var appearancePageTitle = isPageHeader ? PageHeaderFooterSmartPanel.PageHeaderAppearancePageTitle : PageHeaderFooterSmartPanel.PageFooterAppearancePageTitle;
            var generalTitle = isPageHeader ? PageHeaderFooterSmartPanel.PageHeaderGeneralTitle : PageHeaderFooterSmartPanel.PageFooterGeneralTitle;
            var appearanceTitle = isPageHeader ? PageHeaderFooterSmartPanel.PageHeaderAppearanceTitle : PageHeaderFooterSmartPanel.PageFooterAppearanceTitle;

            wizard.Steps.Add(new WizardStep(wizard, new GeneralPage(designer),
                generalPageTitle,
                generalTitle,
                PageHeaderFooterSmartPanel.General_16));

            // Appearance is added after General, which makes it the second step.
            wizard.Steps.Add(new WizardStep(wizard, new AppearancePage(designer),
                appearancePageTitle,
                appearanceTitle,
                PageHeaderFooterSmartPanel.Appearance_16));
            return wizard;
        }

        private sealed class GeneralPage : ReportSectionPageBase
        {
            public GeneralPage(ReportSectionDesigner designer)
                : base(designer)
            {
                // The editor is added inside the suspend-layout transaction, which is disposed
                // when the block ends.
                using (new SuspendLayoutTransaction(this, true))
                {
                    this.Controls.Add(new NameVisibilityTagEnabledEditor(ServiceProvider, Section, false));
                }
            }

            public override Guid UserContext
            {
                // Makes the same header-or-footer test as CreateWizard, but on the page's Section,
                // so the help context matches the titles chosen there.
                get { return Section is GrapeCity.QuaveRen.SectionReportModel.PageHeader ? SmartPanelHelpConstants.SRPageHeaderSPGeneralContext : SmartPanelHelpConstants.SRPageFooterSPGeneralContext; }
            }
        }

        private sealed class AppearancePage : ReportSectionPageBase
        {
            public AppearancePage(ReportSectionDesigner designer)
                : base(designer)
            {
                using (new SuspendLayoutTransaction(this, true))
                {
                    // BackColor is edited by property name through TypedValueEditor, so the string
                    // must match the section's property name.
                    this.Controls.Add(new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.SectionBasedBackgroundColorLabel, Section,
                        "BackColor"));
                }
            }

            public override Guid UserContext
            {
                get { return Section is GrapeCity.QuaveRen.SectionReportModel.PageHeader ? SmartPanelHelpConstants.SRPageHeaderSPAppearanceContext : SmartPanelHelpConstants.SRPageFooterSPAppearanceContext; }
            }
        }
    }
}
