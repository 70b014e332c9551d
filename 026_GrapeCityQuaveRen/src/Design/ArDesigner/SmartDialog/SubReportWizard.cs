/*
 * Builds the two-step smart-panel wizard for a subreport control. The General step holds the name,
 * visibility and tag editors plus a report name box. The Format step holds the grow/shrink height
 * group. The service provider comes from the control's Site, and the steps are added in the order
 * they are shown. ReportNameEditor is a container that stretches its single editor to its own
 * width and takes its height from that editor, recomputing both on each resize.
 */
using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.ArDesigner.Designers;
using GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog.Editor;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.QuaveRen.Tools;

namespace GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog
{
	internal static class SubReportWizard
	{
		/// <summary>
		/// Runs once, before the first CreateWizard call reads any SubreportSmartPanel title or
		/// icon.
		/// </summary>
		static SubReportWizard()
		{
			EmbeddedResourceManager.InjectTo(typeof(SubreportSmartPanel), typeof(CommonSmartPanel));
		}

		public static IWizardNavigator CreateWizard(ReportControlDesigner designer)
		{
			var serviceProvider = ((System.ComponentModel.IComponent)designer.Control).Site;
			var group = new WizardGroup(null, null, serviceProvider);

			group.Steps.Add(new WizardStep(group,
				new GeneralPage(designer),
				SubreportSmartPanel.SubReportGeneralPageTitle,
				SubreportSmartPanel.SubReportGeneralTitle,
				SubreportSmartPanel.General_16));

			group.Steps.Add(new WizardStep(group,
				new FormatPage(designer),
				SubreportSmartPanel.SubReportFormatPageTitle,
				SubreportSmartPanel.SubReportFormatTitle,
				SubreportSmartPanel.Format_16));

			return group;
		}
		private sealed class GeneralPage : ReportControlPageBase
		{
			public GeneralPage(ReportControlDesigner designer) : base(designer)
			{
				using (new SuspendLayoutTransaction(this, true))
				{
					Controls.Add(new NameVisibilityTagEnabledEditor(ServiceProvider, ARControl, false));
					Controls.Add(
						new ReportNameEditor(ServiceProvider, ARControl));
				}
			}

			/// <summary>
			/// Help context reported for the General page.
			/// </summary>
			public override Guid UserContext => SmartPanelHelpConstants.SRSubReportSPGeneralContext;
		}
		/// <summary>
		/// Wraps the ReportName editor, with its label above, so the page's layout treats it as one
		/// full-width block.
		/// </summary>
		private sealed class ReportNameEditor : DesignerActionContainer
		{
			private readonly TypedValueEditor _reportNameEditor;
			private readonly ButtonEx _openFromServerBtn;

			public ReportNameEditor(IServiceProvider provider, ARControl arControl) : base(provider, false)
			{
				_reportNameEditor = new TypedValueEditor(ServiceProvider,
					LayoutStyle.LabelAbove,
					SubreportSmartPanel.ReportNameLabel,
					arControl,
					nameof(SubReport.ReportName));
				// Adds one pixel to the bottom of the editor's existing padding; the other sides
				// stay unchanged.
				_reportNameEditor.Padding += new Padding(0, 0, 0, 1);

				Controls.Add(_reportNameEditor);

				ArrangeItems();
			}

			/// <summary>
			/// Example: a container 280 wide makes the editor 280 wide. The container's height then
			/// becomes the editor's Bottom, so no empty space is left below it.
			/// </summary>
			private void ArrangeItems()
			{
				_reportNameEditor.Width = Width;
				Height = _reportNameEditor.Bottom;
			}

			protected override void OnResize(EventArgs eventargs)
			{
				base.OnResize(eventargs);
				ArrangeItems();
			}
		}
		private sealed class FormatPage : ReportControlPageBase
		{
			public FormatPage(ReportControlDesigner designer) : base(designer)
			{
				using (new SuspendLayoutTransaction(this, true))
				{
					// Only the grow/shrink group appears on this page, headed by the shared
					// CommonSmartPanel.SubReportHeight text.
					Controls.Add(new CanGrowShrinkEditor(ServiceProvider, ARControl, CommonSmartPanel.SubReportHeight));
				}
			}
			/// <summary>
			/// Help context reported for the Format page.
			/// </summary>
			public override Guid UserContext => SmartPanelHelpConstants.SRSubReportSPFormatContext;
		}
	}
}
