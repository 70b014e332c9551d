/*
 * Builds the three-step smart-panel wizard for a group header section, following the same pattern
 * as the footer wizard but with header strings and help contexts. The General page uses a
 * NameVisibilityTagDataFieldEditor. The Layout page adds a three-editor panel, then a nested
 * LayoutEditor that stacks five keep-together and layout flags, then a CanGrowShrinkEditor.
 * LayoutEditor keeps its five editors as fields so that ArrangeItems can reposition them whenever
 * the container is resized.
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
	using System.ComponentModel;
	using System.Windows.Forms;

	static class GroupHeaderWizard
	{
		/// <summary>
		/// Runs once, before the first CreateWizard call, so the injection precedes building any
		/// page.
		/// </summary>
		static GroupHeaderWizard()
		{
			EmbeddedResourceManager.InjectTo(typeof(GroupHeaderSmartPanel), typeof(CommonSmartPanel));
		}

		/// <summary>
		/// Steps are added General, Appearance, Layout; each WizardStep takes the page, a page
		/// title, a title and an icon resource.
		/// </summary>
		public static IWizardNavigator CreateWizard(ReportSectionDesigner designer)
		{
			IServiceProvider provider = designer.Component.Site;
			WizardGroup group = new WizardGroup(null, null, provider);
			group.Steps.Add(new WizardStep(group, new GeneralPage(designer), GroupHeaderSmartPanel.GroupHeaderGeneralPageTitle,
				GroupHeaderSmartPanel.GroupHeaderGeneralTitle, GroupHeaderSmartPanel.General_16));
			group.Steps.Add(new WizardStep(group, new AppearancePage(designer), GroupHeaderSmartPanel.GroupHeaderAppearancePageTitle,
				GroupHeaderSmartPanel.GroupHeaderAppearanceTitle, GroupHeaderSmartPanel.Appearance_16));
			group.Steps.Add(new WizardStep(group, new LayoutPage(designer), GroupHeaderSmartPanel.GroupHeaderLayoutPageTitle,
				GroupHeaderSmartPanel.GroupHeaderLayoutTitle, GroupHeaderSmartPanel.Layout_16));
			return group;
		}

		sealed class GeneralPage : ReportSectionPageBase
		{
			public GeneralPage(ReportSectionDesigner designer) : base(designer)
			{
				using (var tran = new SuspendLayoutTransaction(this))
				{
					Controls.Add(new NameVisibilityTagDataFieldEditor(ServiceProvider, Section));
				}
			}

			public override Guid UserContext => SmartPanelHelpConstants.SRGroupHeaderSPGeneralContext;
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

			public override Guid UserContext => SmartPanelHelpConstants.SRGroupHeaderSPAppearanceContext;
		}

		sealed class LayoutPage : ReportSectionPageBase
		{
			public LayoutPage(ReportSectionDesigner designer) : base(designer)
			{
				using (var tran = new SuspendLayoutTransaction(this))
				{
					// The panel is given 3 and receives the NewPage, NewColumn and RepeatStyle
					// editors; the remaining layout editors sit on the page itself.
					var panel = new SmartPanelControlWithColumn(ServiceProvider, Section, 3);
					panel.Controls.Add(new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove,
						CommonSmartPanel.NewPage, Section, nameof(SectionReportModel.GroupHeader.NewPage)));
					panel.Controls.Add(new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove,
						GroupHeaderSmartPanel.InsertNewColumn, Section, nameof(SectionReportModel.GroupHeader.NewColumn)));
					panel.Controls.Add(new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove,
						GroupHeaderSmartPanel.RepeatSection, Section, nameof(SectionReportModel.GroupHeader.RepeatStyle)));
					Controls.Add(panel);

					// LayoutEditor is added after the panel and before CanGrowShrinkEditor, which
					// fixes their order on the page.
					Controls.Add(new LayoutEditor(ServiceProvider, Section));
					Controls.Add(new CanGrowShrinkEditor(ServiceProvider, Section, GroupHeaderSmartPanel.SectionHeightLabel));
				}
			}

			public override Guid UserContext => SmartPanelHelpConstants.SRGroupHeaderSPLayoutContext;

			/// <summary>
			/// Container that positions its five editors by hand. The first editor takes part of
			/// the width, and the others stack beneath it at full width.
			/// </summary>
			sealed class LayoutEditor : DesignerActionContainer
			{
				private readonly TypedValueEditor _groupKeepTogetherEditor;
				private readonly TypedValueEditor _keepTogetherEditor;
				private readonly TypedValueEditor _columnGroupKeepTogetherEditor;
				private readonly TypedValueEditor _underlayNextEditor;
				private readonly TypedValueEditor _columnLayoutEditor;

				/// <summary>
				/// Each editor is bound to the section argument by the member name nameof gives.
				/// ArrangeItems runs once here so the container has a height before its first
				/// resize.
				/// </summary>
				public LayoutEditor(IServiceProvider provider, IComponent section) : base(provider, false)
				{
					_groupKeepTogetherEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove,
						GroupHeaderSmartPanel.KeepSectionAndItsFooterOnSinglePage, section, nameof(SectionReportModel.GroupHeader.GroupKeepTogether));
					_keepTogetherEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel,
						GroupHeaderSmartPanel.KeepSectionOnSinglePage, section, nameof(SectionReportModel.GroupHeader.KeepTogether));
					_columnGroupKeepTogetherEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel,
						GroupHeaderSmartPanel.KeepSectionAndItsFooterOnSingleColumn, section, nameof(SectionReportModel.GroupHeader.ColumnGroupKeepTogether));
					_underlayNextEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel,
						GroupHeaderSmartPanel.KeepSectionUnderNeathFollowingSection, section, nameof(SectionReportModel.GroupHeader.UnderlayNext));
					_columnLayoutEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel,
						GroupHeaderSmartPanel.UseColumnLayout, section, nameof(SectionReportModel.GroupHeader.ColumnLayout));

					Controls.Add(_groupKeepTogetherEditor);
					Controls.Add(_keepTogetherEditor);
					Controls.Add(_columnGroupKeepTogetherEditor);
					Controls.Add(_underlayNextEditor);
					Controls.Add(_columnLayoutEditor);

					ArrangeItems();
				}

				/// <summary>
				/// Sizes the first editor to 4/7 of the width, then places each other editor at the
				/// previous one's Bottom with full width. It sets Height to the last Bottom so the
				/// container fits its content. Integer arithmetic truncates: Width 350 gives 1400 /
				/// 7 = 200, and Width 100 gives 400 / 7 = 57. The first editor's Top is left as it
				/// is.
				/// </summary>
				private void ArrangeItems()
				{
					_groupKeepTogetherEditor.Width = (Width * 4 / 7);

					_keepTogetherEditor.Top = _groupKeepTogetherEditor.Bottom;
					_keepTogetherEditor.Width = Width;
					_columnGroupKeepTogetherEditor.Top = _keepTogetherEditor.Bottom;
					_columnGroupKeepTogetherEditor.Width = Width;
					_underlayNextEditor.Top = _columnGroupKeepTogetherEditor.Bottom;
					_underlayNextEditor.Width = Width;
					_columnLayoutEditor.Top = _underlayNextEditor.Bottom;
					_columnLayoutEditor.Width = Width;
					Height = _columnLayoutEditor.Bottom;
				}

				/// <summary>
				/// Base handling runs first, then the editors are recomputed from the new Width.
				/// The Height set by ArrangeItems comes from the stacked editors, not from the
				/// resize.
				/// </summary>
				protected override void OnResize(EventArgs eventargs)
				{
					base.OnResize(eventargs);
					ArrangeItems();
				}
			}
		}
	}
}
