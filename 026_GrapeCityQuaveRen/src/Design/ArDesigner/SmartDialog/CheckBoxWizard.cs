/*
 * Builds the four-step smart-panel wizard for a check box report control: General, Appearance,
 * Font and Alignment. CreateWizard takes the control's site from the TextEditDesigner as the
 * service provider. It builds one page per step and wraps each in a WizardStep of a shared
 * WizardGroup. Every page derives from ReportControlPageBase and fills itself inside a
 * SuspendLayoutTransaction. Its editors receive the ARControl and ServiceProvider it inherits, and
 * each page reports its own help-context Guid through UserContext.
 */
using System;
using System.ComponentModel;
using System.Drawing;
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
	internal static class CheckBoxWizard
	{
		/// <summary>
		/// C# runs this once, before CreateWizard's first call, handing InjectTo the two resource
		/// classes whose titles, labels and icons the pages read.
		/// </summary>
		static CheckBoxWizard()
		{
			EmbeddedResourceManager.InjectTo(new[]
			{
				typeof (CheckBoxSmartPanel),
				typeof (CommonSmartPanel),
			});
		}

		public static IWizardNavigator CreateWizard(TextEditDesigner designer)
		{
			// The designer's control, seen as an IComponent, supplies its Site, and that site is
			// the service provider the wizard group and its pages get.
			var provider = ((IComponent) designer.Control).Site;
			var navigator = new WizardGroup(null, null, provider);

			// Steps are added in the order the wizard lists them; each pairs a page with its page
			// title, heading and icon resource.
			navigator.Steps.Add(new WizardStep(navigator, new GeneralPage(designer), CheckBoxSmartPanel.CheckBoxSmartPanelGeneralPageTitle,
				CheckBoxSmartPanel.CheckBoxSmartPanelGeneralTitle, CheckBoxSmartPanel.General_16));
			navigator.Steps.Add(new WizardStep(navigator, new AppearancePage(designer), CheckBoxSmartPanel.CheckBoxSmartPanelAppearancePageTitle,
				CheckBoxSmartPanel.CheckBoxSmartPanelAppearanceTitle, CheckBoxSmartPanel.Appearance_16));
			navigator.Steps.Add(new WizardStep(navigator, new FontPage(designer), CheckBoxSmartPanel.CheckBoxSmartPanelFontPageTitle,
				CheckBoxSmartPanel.CheckBoxSmartPanelFontTitle, CheckBoxSmartPanel.Font_16));
			navigator.Steps.Add(new WizardStep(navigator, new AlignmentPage(designer), CheckBoxSmartPanel.CheckBoxSmartPanelAlignmentPageTitle,
				CheckBoxSmartPanel.CheckBoxSmartPanelAlignmentTitle, CheckBoxSmartPanel.Alignment_16));

			return navigator;
		}

		private sealed class GeneralPage : ReportControlPageBase
		{
			public GeneralPage(TextEditDesigner designer)
				: base(designer)
			{
				using (new SuspendLayoutTransaction(this, true))
				{
					Controls.Add(new NameVisibilityTagDataFieldEditor(ServiceProvider, ARControl));
					// nameof ties this name to CheckBox.Text, so a rename breaks the build,
					// whereas the string literals in CheckEditor are not checked by the compiler.
					Controls.Add(new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.TextLabel, ARControl, nameof(SectionReportModel.CheckBox.Text)));
					Controls.Add(new CheckEditor(ServiceProvider, ARControl));
				}
			}

			public override Guid UserContext => SmartPanelHelpConstants.SRCheckBoxSPGeneralContext;

			/// <summary>
			/// Two-column row: the CheckAlignment editor with its label above on the left, the
			/// label-less Checked editor on the right.
			/// </summary>
			private sealed class CheckEditor : DesignerActionContainer
			{
				private readonly TypedValueEditor _checkAlignmentEditor;
				private readonly TypedValueEditor _checkedEditor;

				public CheckEditor(IServiceProvider provider, ARControl arControl)
					: base(provider, false)
				{
					_checkAlignmentEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, CheckBoxSmartPanel.CheckAlignmentLabel, arControl, "CheckAlignment");
					_checkedEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel, CheckBoxSmartPanel.CheckedText, arControl, "Checked");

					Controls.Add(_checkAlignmentEditor);
					Controls.Add(_checkedEditor);
					ArrangeItems();
				}

				/// <summary>
				/// Splits the current width into two equal columns around the gutter. With Width
				/// 300 and a gutter of 10, each column is 145 wide and the Checked editor starts 10
				/// past the alignment editor's right edge. Integer division drops any odd pixel.
				/// </summary>
				private void ArrangeItems()
				{
					var gutter = LayoutUtils.GetGutter(ControlRendering, _checkAlignmentEditor, _checkedEditor);
					var colWidth = Width / 2 - gutter / 2;

					_checkAlignmentEditor.Width = colWidth;
					_checkedEditor.Left = _checkAlignmentEditor.Right + gutter;
					_checkedEditor.Width = colWidth;
					// The Checked editor has no label, so its top is set to the vertical middle of
					// the labelled alignment editor.
					_checkedEditor.Top = (_checkAlignmentEditor.Top + _checkAlignmentEditor.Bottom) / 2;

					// The row's height follows the alignment editor's bottom only.
					Height = _checkAlignmentEditor.Bottom;
				}

				/// <summary>
				/// Recomputes the columns whenever the container is resized, after the base class
				/// has handled the resize.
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
			public AppearancePage(TextEditDesigner designer)
				: base(designer)
			{
				using (new SuspendLayoutTransaction(this, true))
				{
					Controls.Add(new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.SectionBasedBackgroundColorLabel, ARControl, nameof(SectionReportModel.CheckBox.BackColor)));
				}
			}

			public override Guid UserContext => SmartPanelHelpConstants.SRCheckBoxSPAppearanceContext;
		}

		private sealed class FontPage : ReportControlPageBase
		{
			public FontPage(TextEditDesigner designer)
				: base(designer)
			{
				using (new SuspendLayoutTransaction(this, true))
				{
					// When the control's Font reads back as null or not a Font, the constructor
					// returns with no editor, leaving the Font step empty; the using block still
					// disposes the transaction.
					var currentFont = ComponentProperty.Create(ARControl, nameof(SectionReportModel.CheckBox.Font)).GetValue() as Font;
					if (currentFont == null)
						return;

					// The font editor fills the page and starts from the control's current font.
					var fontEditor = new FontEditor(ServiceProvider, ARControl, currentFont)
					{
						Dock = DockStyle.Fill
					};
					Controls.Add(fontEditor);
				}
			}

			public override Guid UserContext => SmartPanelHelpConstants.SRCheckBoxSPFontContext;
		}

		private sealed class AlignmentPage : ReportControlPageBase
		{
			private readonly AlignmentEditor _alignmentEditor;
			private readonly PaddingEditor _paddingEditor;

			public AlignmentPage(TextEditDesigner designer)
				: base(designer)
			{
				using (new SuspendLayoutTransaction(this, true))
				{
					// The current Padding value is cast straight to PaddingEx and given to the
					// padding editor as its starting value.
					var padding = (PaddingEx) ComponentProperty.Create(ARControl, nameof(SectionReportModel.CheckBox.Padding)).GetValue();

					var alignmentHeadingLabel = new ControlGroupHeadingLabel(ServiceProvider);
					alignmentHeadingLabel.Text = CommonSmartPanel.AlignmentGroupHeadingLabel;
					_alignmentEditor = new AlignmentEditor(ServiceProvider, ARControl, null, null, false, false);

					var paddingHeadingLabel = new ControlGroupHeadingLabel(ServiceProvider);
					paddingHeadingLabel.Text = CommonSmartPanel.PaddingGroupHeadingLabel;
					_paddingEditor = new PaddingEditor(ServiceProvider, ARControl, padding);

					// Each heading is added directly before the editor it introduces.
					Controls.Add(alignmentHeadingLabel);
					Controls.Add(_alignmentEditor);
					Controls.Add(paddingHeadingLabel);
					Controls.Add(_paddingEditor);
				}
			}

			public override Guid UserContext => SmartPanelHelpConstants.SRCheckBoxSPAlignmentContext;
		}
	}
}
