/*
 * Builds the smart-panel wizard groups for a formatted-text report item. The full group has six
 * steps: general, visibility, navigation, appearance, data output and mail merge. The second group
 * holds only the mail-merge step. Each step wraps a page built from the same designer. Pages other
 * than the mail-merge list derive from a private base that fixes their help context. Each page
 * constructor adds its editors inside a SuspendLayoutTransaction, so the page lays out once after
 * all its controls are in place.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.CustomReportItems;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.FormattedText
{
    static class FormattedTextWizard
    {
        /// <summary>
        /// The order of the Steps.Add calls is the order in which steps appear. Each page creates
        /// its editors in its constructor, so building the group builds every page's controls up
        /// front. WizardGroup gets null for its first two arguments and only the service provider.
        /// </summary>
        public static WizardGroup CreatePropertiesListWizardGroup(IServiceProvider serviceProvider, CustomReportItemDesigner designer)
        {
            var wizardGroup = new WizardGroup(null, null, serviceProvider);

            wizardGroup.Steps.Add(new WizardStep(wizardGroup, new GeneralPage(designer),
                FormattedTextSmartPanel.FormattedTextSmartPanelGeneralPageTitle,
                FormattedTextSmartPanel.FormattedTextSmartPanelGeneralTitle, FormattedTextSmartPanel.General_16));

            wizardGroup.Steps.Add(new WizardStep(wizardGroup, new VisibilityPage(designer),
                FormattedTextSmartPanel.FormattedTextSmartPanelVisibilityPageTitle,
                FormattedTextSmartPanel.FormattedTextSmartPanelVisibilityTitle, FormattedTextSmartPanel.Visibility_16));

            wizardGroup.Steps.Add(new WizardStep(wizardGroup, new NavigationPage(designer),
                FormattedTextSmartPanel.FormattedTextSmartPanelNavigationPageTitle,
                FormattedTextSmartPanel.FormattedTextSmartPanelNavigationTitle, FormattedTextSmartPanel.Navigation_16));

            wizardGroup.Steps.Add(new WizardStep(wizardGroup, new AppearancePage(designer),
                FormattedTextSmartPanel.FormattedTextSmartPanelAppearancePageTitle,
                FormattedTextSmartPanel.FormattedTextSmartPanelAppearanceTitle, FormattedTextSmartPanel.General_16));
            wizardGroup.Steps.Add(new WizardStep(wizardGroup, new DataOutputPage(designer),
                FormattedTextSmartPanel.FormattedTextSmartPanelDataOutputPageTitle,
                FormattedTextSmartPanel.FormattedTextSmartPanelDataOutputTitle, FormattedTextSmartPanel.DataOutput_16));
            // The mail-merge page is MailMergeFieldsListPage, which takes a
            // CustomReportItemDesigner rather than the ReportItemDesigner the other pages accept.
            // That is why this method's parameter has the narrower type.
            wizardGroup.Steps.Add(new WizardStep(wizardGroup,new MailMergeFieldsListPage(designer),
                FormattedTextSmartPanel.FormattedTextSmartPanelMailMergePageTitle,
                FormattedTextSmartPanel.FormattedTextSmartPanelMailMergeTitle,
                CommonResources.ReportSmartPanelParametersIconSmall));
            return wizardGroup;
        }

        /// <summary>
        /// Builds a group for callers that need the mail-merge fields page alone. It uses the same
        /// titles and icon as the last step of the full group.
        /// </summary>
        public static WizardGroup CreateMailMergePage(IServiceProvider serviceProvider, CustomReportItemDesigner designer)
        {
            var wizardGroup = new WizardGroup(null, null, serviceProvider);

            wizardGroup.Steps.Add(new WizardStep(wizardGroup, new MailMergeFieldsListPage(designer),
                FormattedTextSmartPanel.FormattedTextSmartPanelMailMergePageTitle,
                FormattedTextSmartPanel.FormattedTextSmartPanelMailMergeTitle,
                CommonResources.ReportSmartPanelParametersIconSmall));

            return wizardGroup;
        }

        /// <summary>
        /// Forwards the designer and the panel name to ReportItemPageBase, passing true as the
        /// second argument. Every page derived from it shares the same user context.
        /// </summary>
        private class FormattedTextPageBase : ReportItemPageBase
        {
            protected FormattedTextPageBase(ReportItemDesigner designer, string panelName) : base(designer, true, panelName)
            {
            }

            /// <summary>
            /// The same formatted-text context guid is returned for every page in this wizard, so
            /// the context does not differ by page.
            /// </summary>
            public override Guid UserContext
            {
                get { return SmartPanelHelpConstants.FormattedTextSPContext; }
            }
        }

        private sealed class GeneralPage : FormattedTextPageBase
        {
            public GeneralPage(ReportItemDesigner designer) : base(designer,"General_Panel")
            {
                // The transaction wraps the Add calls so layout is deferred until the using block
                // ends, rather than running once per added control.
                using (new SuspendLayoutTransaction(this, true))
                {
                    Controls.Add(new ReportItemNameAndToolTipEditor(ServiceProvider, ReportItem));
                }
            }
        }

        private sealed class VisibilityPage : FormattedTextPageBase
        {
            public VisibilityPage(ReportItemDesigner designer) : base(designer,"Visibility_Panel")
            {
                using (new SuspendLayoutTransaction(this, true))
                {
                    // The visibility editor works on a VisibilityWrapper built from the item's
                    // Visibility together with the item itself, not on Visibility directly.
                    Controls.Add(new VisibilityEditor(ServiceProvider, new VisibilityWrapper(ReportItem.Visibility, ReportItem)));
                }
            }
        }

        private sealed class NavigationPage : FormattedTextPageBase
        {
            public NavigationPage(ReportItemDesigner designer) : base(designer,"Navigation_Panel")
            {
                using (new SuspendLayoutTransaction(this, true))
                {
                    Controls.Add(new DocumentMapLabelAndBookmarkId(ServiceProvider, ReportItem));
                }
            }
        }

        private sealed class AppearancePage : FormattedTextPageBase
        {
            public AppearancePage(ReportItemDesigner designer) : base(designer, "Appearance_Panel")
            {
                using (new SuspendLayoutTransaction(this, true))
                {
                    // Both style editors share the designer's StyleDesigner and its ReportItem.
                    // Background is added before border, which fixes their order in Controls.
                    Controls.Add(new StyleBackgroundEditor(ServiceProvider, designer.StyleDesigner, designer.ReportItem));

                    Controls.Add(new StyleBorderEditor(ServiceProvider, designer.StyleDesigner, designer.ReportItem));
                }
            }
        }

        private sealed class DataOutputPage : FormattedTextPageBase
        {
            public DataOutputPage(ReportItemDesigner designer) : base(designer, "DataOutput_Panel")
            {
                using (new SuspendLayoutTransaction(this, true))
                {
                    Controls.Add(new ElementNameAndOutputEditor(ServiceProvider, ReportItem, true, true));
                }
            }
        }
    }
}
