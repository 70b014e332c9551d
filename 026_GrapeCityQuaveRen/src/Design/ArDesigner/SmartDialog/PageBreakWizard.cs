/*
 * Builds the smart-dialog wizard for a page break control. CreateWizard takes the designer, uses
 * the site of its control as the service provider, and returns a single-step wizard. Its General
 * page holds a name/visibility/tag/enabled editor and a Location editor, both bound to the same
 * control.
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
using System.ComponentModel;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog
{
    internal static class PageBreakWizard
    {
        /// <summary>
        /// Runs once, before the first access to CreateWizard, so the resource types are handed to
        /// EmbeddedResourceManager before any title, label or icon below is read.
        /// </summary>
        static PageBreakWizard()
        {
            EmbeddedResourceManager.InjectTo(typeof(PageBreakSmartPanel), typeof(CommonSmartPanel));
        }

        public static IWizardNavigator CreateWizard(ReportPageBreakDesigner designer)
        {
            // The cast to IComponent is needed to reach Site, and that site is the service
            // provider the wizard is built with.
            var provider = ((IComponent)designer.Control).Site;
            var wizard = new WizardGroup(null, null, provider);

            wizard.Steps.Add(new WizardStep(wizard, new GeneralPage(designer),
                PageBreakSmartPanel.PageBreakGeneralPageTitle, PageBreakSmartPanel.PageBreakGeneralTitle,
                PageBreakSmartPanel.General_16));

            return wizard;
        }

        private sealed class GeneralPage : ReportControlPageBase
        {
            public GeneralPage(ReportControlDesigner designer)
                : base(designer)
            {
                using (new SuspendLayoutTransaction(this, true))
                {
                    this.Controls.Add(new NameVisibilityTagEnabledEditor(ServiceProvider, ARControl, true, false));
                    // Location is bound by property name, so the string must match the control's
                    // property exactly.
                    this.Controls.Add(new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.Location, ARControl,
                        "Location"));
                }
            }

            /// <summary>
            /// Returns the page-break help context id no matter what state the control is in.
            /// </summary>
            public override Guid UserContext
            {
                get { return SmartPanelHelpConstants.SRPageBreakSPGeneralContext; }
            }
        }
    }
}
