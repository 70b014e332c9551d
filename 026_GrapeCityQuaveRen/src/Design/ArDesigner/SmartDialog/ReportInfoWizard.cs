/*
 * Builds the six-step smart-panel wizard for a report info control: General, Appearance, Font,
 * Format, Alignment and Summary. CreateWizard takes the service provider from the control's Site
 * and passes the same designer to every nested page, and each page reaches the control through
 * ARControl from ReportControlPageBase. Every page fills itself inside a SuspendLayoutTransaction
 * with editors bound to control properties by name, and returns a fixed help context Guid from
 * UserContext. A static constructor runs the resource injection once, before the wizard is first
 * built.
 */
using GrapeCity.QuaveRen.Design.ArDesigner.Designers;
using GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog.Editor;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Tools;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog
{
	internal static class ReportInfoWizard
	{
		static ReportInfoWizard()
		{
			EmbeddedResourceManager.InjectTo(typeof(ReportInfoSmartPanel), typeof(CommonSmartPanel));
		}

		public static IWizardNavigator CreateWizard(ReportControlDesigner designer)
		{
			// The cast to IComponent throws InvalidCastException if designer.Control is not a
			// component, and a null Control makes reading Site throw NullReferenceException.
			var serviceProvider = ((System.ComponentModel.IComponent)designer.Control).Site;
			var wizard = new WizardGroup(null, null, serviceProvider);

			// Each WizardStep pairs a page with its title, heading and icon from
			// ReportInfoSmartPanel, and the six Add calls fix the order of the steps.
			wizard.Steps.Add(new WizardStep(wizard, new GeneralPage(designer), ReportInfoSmartPanel.ReportInfoGeneralPageTitle,
				ReportInfoSmartPanel.ReportInfoGeneralTitle, ReportInfoSmartPanel.General_16));
			wizard.Steps.Add(new WizardStep(wizard, new AppearancePage(designer), ReportInfoSmartPanel.ReportInfoAppearancePageTitle,
				ReportInfoSmartPanel.ReportInfoAppearanceTitle, ReportInfoSmartPanel.Appearance_16));
			wizard.Steps.Add(new WizardStep(wizard, new FontPage(designer), ReportInfoSmartPanel.ReportInfoFontPageTitle,
				ReportInfoSmartPanel.ReportInfoFontTitle, ReportInfoSmartPanel.Font_16));
			wizard.Steps.Add(new WizardStep(wizard, new FormatPage(designer), ReportInfoSmartPanel.ReportInfoFormatPageTitle,
				ReportInfoSmartPanel.ReportInfoFormatTitle, ReportInfoSmartPanel.Format_16));
			wizard.Steps.Add(new WizardStep(wizard, new AlignmentPage(designer), ReportInfoSmartPanel.ReportInfoAlignmentPageTitle,
				ReportInfoSmartPanel.ReportInfoAlignmentTitle, ReportInfoSmartPanel.Alignment_16));
			wizard.Steps.Add(new WizardStep(wizard, new SummaryPage(designer), ReportInfoSmartPanel.ReportInfoSummaryPageTitle,
				ReportInfoSmartPanel.ReportInfoSummaryTitle, ReportInfoSmartPanel.Summary_16));
			return wizard;
		}

		private sealed class GeneralPage : ReportControlPageBase
		{
			public GeneralPage(ReportControlDesigner designer)
				: base(designer)
			{
				using (new SuspendLayoutTransaction(this))
				{
					Controls.Add(new NameVisibilityTagEnabledEditor(ServiceProvider, ARControl, false));
				}
			}

			public override Guid UserContext
			{
				get
				{
					return SmartPanelHelpConstants.SRReportInfoSPGeneralContext;
				}
			}
		}

		private sealed class AppearancePage : ReportControlPageBase
		{
			public AppearancePage(ReportControlDesigner designer)
				: base(designer)
			{
				using (new SuspendLayoutTransaction(this))
				{
					Controls.Add(new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.SectionBasedBackgroundColorLabel, ARControl, "BackColor"));
				}
			}

			public override Guid UserContext
			{
				get
				{
					return SmartPanelHelpConstants.SRReportInfoSPAppearanceContext;
				}
			}
		}

		private sealed class FontPage : ReportControlPageBase
		{
			public FontPage(ReportControlDesigner designer)
				: base(designer)
			{
				using (new SuspendLayoutTransaction(this))
				{
					// The Font value is read once, when the page is built. If it is null or not a
					// Font, the constructor returns and the page stays empty; the using block
					// still disposes the transaction on that early return.
					var fontProperty = ComponentProperty.Create(ARControl, "Font").GetValue() as Font;
					if (fontProperty == null)
						return;
					var fontEditor = new FontEditor(ServiceProvider, ARControl, fontProperty);
					// DockStyle.Fill makes the font editor stretch over the page's free client
					// area.
					fontEditor.Dock = DockStyle.Fill;
					Controls.Add(fontEditor);
				}
			}

			public override Guid UserContext
			{
				get
				{
					return SmartPanelHelpConstants.SRReportInfoSPFontContext;
				}
			}
		}

		private sealed class FormatPage : ReportControlPageBase
		{
			public FormatPage(ReportControlDesigner designer)
				: base(designer)
			{
				using (new SuspendLayoutTransaction(this))
				{
					// Editors are added in this order: the format string box, the format editor,
					// the grow and shrink group under its own heading, then text direction.
					Controls.Add(new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, ReportInfoSmartPanel.FormatStringLabel, ARControl, "FormatString"));
					Controls.Add(new FormatEditor(ServiceProvider, ARControl, false));
					Controls.Add(new CanGrowShrinkEditor(ServiceProvider, ARControl, ReportInfoSmartPanel.ReportInfoTextHeightGroupHeading));

					Controls.Add(new TextDirectionEditor(ServiceProvider, ARControl, false));
				}
			}

			public override Guid UserContext
			{
				get
				{
					return SmartPanelHelpConstants.SRReportInfoSPFormatContext;
				}
			}
		}

		private sealed class AlignmentPage : ReportControlPageBase
		{
			public AlignmentPage(ReportControlDesigner designer)
				: base(designer)
			{
				using (new SuspendLayoutTransaction(this))
				{
					// The group heading label is added first, ahead of the alignment editor it
					// titles.
					var labelAlignment = new ControlGroupHeadingLabel(ServiceProvider)
					{
						Text = CommonSmartPanel.AlignmentGroupHeadingLabel
					};
					Controls.Add(labelAlignment);
					// This one editor covers both the Alignment and VerticalAlignment properties,
					// each named by a string.
					Controls.Add(new AlignmentEditor(ServiceProvider, ARControl, "Alignment", "VerticalAlignment", true, false));
				}
			}

			public override Guid UserContext
			{
				get
				{
					return SmartPanelHelpConstants.SRReportInfoSPAlignmentContext;
				}
			}
		}
		private sealed class SummaryPage : ReportControlPageBase
		{
			public SummaryPage(ReportControlDesigner designer)
				: base(designer)
			{
				using (new SuspendLayoutTransaction(this))
				{
					// The labels come from TextEditSmartPanel resources rather than
					// ReportInfoSmartPanel, while the SummaryGroup and SummaryRunning values are
					// read from ARControl.
					Controls.Add(new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, TextEditSmartPanel.SummaryGroupLabel, ARControl, "SummaryGroup"));
					Controls.Add(new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, TextEditSmartPanel.SummaryRunningLabel, ARControl, "SummaryRunning"));
				}
			}

			/// <summary>
			/// As on every page in this wizard, the help context is a constant that does not depend
			/// on the control.
			/// </summary>
			public override Guid UserContext
			{
				get
				{
					return SmartPanelHelpConstants.SRReportInfoSPSummaryContext;
				}
			}
		}
	}
}
