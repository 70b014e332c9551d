/*
 * Builds the smart-panel wizard for a rich text box report control as three steps: General,
 * Appearance and Format. Each step is a page of property editors bound to the designer's
 * ARControl. CreateWizard takes the service provider from the control's Site, gives it to a new
 * WizardGroup and adds the steps in the order they are shown. Each page adds its editors inside a
 * SuspendLayoutTransaction, so layout waits until all of them are in place. The two hand-arranged
 * parts place their children again on every resize or layout pass.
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
	internal static class RichTextBoxWizard
	{
		/// <summary>
		/// Runs once, before the first CreateWizard call reads any RichTextBoxSmartPanel title or
		/// icon. It passes that resource type and the shared CommonSmartPanel type to
		/// EmbeddedResourceManager.InjectTo.
		/// </summary>
		static RichTextBoxWizard()
		{
			EmbeddedResourceManager.InjectTo(typeof (RichTextBoxSmartPanel), typeof (CommonSmartPanel));
		}
		/// <summary>
		/// The order of the Steps.Add calls is the page order. Each step gets its page, a page
		/// title, a heading and an icon from RichTextBoxSmartPanel.
		/// </summary>
		public static IWizardNavigator CreateWizard(ReportRichEditDesigner designer)
		{
			var serviceProvider = ((System.ComponentModel.IComponent)designer.Control).Site;
			var group = new WizardGroup(null, null, serviceProvider);

			group.Steps.Add(new WizardStep(group,
				new GeneralPage(designer),
				RichTextBoxSmartPanel.RichTextBoxSmartPanelGeneralPageTitle,
				RichTextBoxSmartPanel.RichTextBoxSmartPanelGeneralTitle,
				RichTextBoxSmartPanel.General_16));

			group.Steps.Add(new WizardStep(group,
				new AppearancePage(designer),
				RichTextBoxSmartPanel.RichTextBoxSmartPanelAppearancePageTitle,
				RichTextBoxSmartPanel.RichTextBoxSmartPanelAppearanceTitle,
				RichTextBoxSmartPanel.Appearance_16));

			group.Steps.Add(new WizardStep(group,
				new FormatPage(designer),
				RichTextBoxSmartPanel.RichTextBoxSmartPanelFormatPageTitle,
				RichTextBoxSmartPanel.RichTextBoxSmartPanelFormatTitle,
				RichTextBoxSmartPanel.Format_16));
			return group;
		}

		private sealed class GeneralPage : ReportControlPageBase
		{
			public GeneralPage(ReportRichEditDesigner designer) : base(designer)
			{
				using (new SuspendLayoutTransaction(this, true))
				{
					Controls.Add(new NameVisibilityTagDataFieldEditor(ServiceProvider, ARControl));
					Controls.Add(new AutoReplaceFieldsMaxLengthEditor(ServiceProvider, ARControl));
				}
			}

			/// <summary>
			/// Help context reported for the General page.
			/// </summary>
			public override Guid UserContext => SmartPanelHelpConstants.SRRichTextBoxSPGeneralContext;

			/// <summary>
			/// Puts the MaxLength box and the AutoReplaceFields checkbox side by side in one row,
			/// each taking half of the container's width.
			/// </summary>
			sealed class AutoReplaceFieldsMaxLengthEditor : DesignerActionContainer
			{
				private TypedValueEditor _autoReplaceFields;
				private TypedValueEditor _maxLength;

				public AutoReplaceFieldsMaxLengthEditor(IServiceProvider provider, ARControl arControl) : base(provider, false)
				{
					_maxLength = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, RichTextBoxSmartPanel.MaxLengthLabel, arControl, nameof(SectionReportModel.RichTextBox.MaxLength));
					_autoReplaceFields = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel, RichTextBoxSmartPanel.AutoReplaceFieldsText, arControl, nameof(SectionReportModel.RichTextBox.AutoReplaceFields));

					Controls.Add(_maxLength);
					Controls.Add(_autoReplaceFields);

					ArrangeItems();
				}

				/// <summary>
				/// Example: with Width 300 and a gutter of 8, each editor is 146 wide. MaxLength
				/// spans 0 to 146, and AutoReplaceFields starts at 154 and ends at 300. Integer
				/// division drops odd pixels, so Width 301 also gives 146. The checkbox Top is the
				/// vertical midpoint of the labelled editor, which lines it up with the input
				/// rather than the label. The container height follows only the labelled editor.
				/// </summary>
				private void ArrangeItems()
				{
					var gap = LayoutUtils.GetGutter(ControlRendering, _maxLength, _autoReplaceFields);
					var width = Width / 2 - gap / 2;
					_maxLength.Width = width;
					_autoReplaceFields.Left = _maxLength.Right + gap;
					_autoReplaceFields.Width = width;
					_autoReplaceFields.Top = (_maxLength.Top + _maxLength.Bottom) / 2;
					Height = _maxLength.Bottom;
				}

				/// <summary>
				/// Splits the row again whenever the container's width changes.
				/// </summary>
				protected override void OnResize(EventArgs eventargs)
				{
					base.OnResize(eventargs);
					ArrangeItems();
				}
			}
		}
		private sealed class AppearancePage : ReportControlPageBase
		{
			public AppearancePage(ReportRichEditDesigner designer) : base(designer)
			{
				using (new SuspendLayoutTransaction(this, true))
				{
					Controls.Add(new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.SectionBasedBackgroundColorLabel, ARControl, nameof(SectionReportModel.RichTextBox.BackColor)));
				}
			}
			/// <summary>
			/// Help context reported for the Appearance page.
			/// </summary>
			public override Guid UserContext => SmartPanelHelpConstants.SRRichTextBoxSPAppearanceContext;
		}
		private sealed class FormatPage : ReportControlPageBase
		{
			private CanGrowShrinkEditor _canGrowShrinkEditor;
			private TypedValueEditor _multiline;
			public FormatPage(ReportRichEditDesigner designer) : base(designer)
			{
				using (new SuspendLayoutTransaction(this, true))
				{
					_canGrowShrinkEditor = new CanGrowShrinkEditor(ServiceProvider, ARControl, RichTextBoxSmartPanel.RichTextBoxTextHeightGroupHeading);
					_multiline = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel, CommonSmartPanel.Multiline, ARControl, nameof(SectionReportModel.RichTextBox.Multiline));

					Controls.Add(_canGrowShrinkEditor);
					Controls.Add(_multiline);
					ArrangeItems();
				}
			}
			/// <summary>
			/// Stacks the Multiline checkbox under the grow/shrink group, spaced by
			/// LayoutUtils.GetGap. This runs on every layout pass, so the checkbox follows any
			/// change in the group's height.
			/// </summary>
			private void ArrangeItems()
			{
				if (_canGrowShrinkEditor == null && _multiline == null)
				{
					return;
				}
				var gap = LayoutUtils.GetGap(ControlRendering, _multiline, _canGrowShrinkEditor);
				_multiline.Top = _canGrowShrinkEditor.Bottom + gap;
			}
			protected override void OnLayout(LayoutEventArgs levent)
			{
				base.OnLayout(levent);
				ArrangeItems();
			}
			/// <summary>
			/// Help context reported for the Format page.
			/// </summary>
			public override Guid UserContext => SmartPanelHelpConstants.SRRichTextBoxSPFormatContext;
		}
	}
}
