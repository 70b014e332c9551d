/*
 * Builds the three-step smart-panel wizard for a detail section: General, Appearance and Layout.
 * Each page derives from DetailPageBase, which passes true for useStackLayoutManager to
 * ReportSectionPageBase. Each page binds its editors to the inherited Section, with the designer's
 * site as service provider. Editors are created inside a SuspendLayoutTransaction and added in the
 * order shown.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.ArDesigner.Designers;
using GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog.Editor;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.QuaveRen.Tools;

namespace GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog
{
	internal static class DetailWizard
	{
		/// <summary>
		/// Runs once before CreateWizard is first used, giving InjectTo the resource classes for
		/// the detail wizard's texts and icons.
		/// </summary>
		static DetailWizard()
		{

			EmbeddedResourceManager.InjectTo(new[]
			{
				typeof (DetailSmartPanel),
				typeof (CommonSmartPanel)
			});
		}

		public static IWizardNavigator CreateWizard(ReportSectionDesigner designer)
		{
			var provider = designer.Component.Site;
			var navigator = new WizardGroup(null, null, provider);

			// Steps are added in this order: General, Appearance, Layout.
			navigator.Steps.Add(new WizardStep(navigator, new GeneralPage(designer), DetailSmartPanel.DetailSmartPanelGeneralPageTitle, DetailSmartPanel.DetailSmartPanelGeneralTitle, DetailSmartPanel.General_16));
			navigator.Steps.Add(new WizardStep(navigator, new AppearancePage(designer), DetailSmartPanel.DetailSmartPanelAppearancePageTitle, DetailSmartPanel.DetailSmartPanelAppearanceTitle, DetailSmartPanel.Appearance_16));
			navigator.Steps.Add(new WizardStep(navigator, new LayoutPage(designer), DetailSmartPanel.DetailSmartPanelLayoutPageTitle, DetailSmartPanel.DetailSmartPanelLayoutTitle, DetailSmartPanel.Layout_16));
			return navigator;
		}

		private class DetailPageBase : ReportSectionPageBase
		{
			protected DetailPageBase(ReportSectionDesigner designer)
				: this(designer, true)
			{
			}

			/// <summary>
			/// Lets a subclass choose the layout manager; the single-argument constructor always
			/// picks the stack layout.
			/// </summary>
			protected DetailPageBase(ReportSectionDesigner designer, bool useStackLayoutManager)
				: base(designer, useStackLayoutManager)
			{
			}
		}

		private sealed class GeneralPage : DetailPageBase
		{
			public GeneralPage(ReportSectionDesigner designer)
				: base(designer)
			{
				using (new SuspendLayoutTransaction(this, true))
				{
					Controls.Add(new NameVisibilityTagEnabledEditor(ServiceProvider, Section, false));
				}
			}

			public override Guid UserContext => SmartPanelHelpConstants.SRDetailSPGeneralContext;
		}

		private sealed class AppearancePage : DetailPageBase
		{
			public AppearancePage(ReportSectionDesigner designer)
				: base(designer)
			{
				using (new SuspendLayoutTransaction(this, true))
				{
					// nameof(Section.BackColor) yields the text BackColor, the property name this
					// editor is bound to on the Section.
					Controls.Add(new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.SectionBasedBackgroundColorLabel, Section, nameof(Section.BackColor)));
				}
			}

			public override Guid UserContext => SmartPanelHelpConstants.SRDetailSPAppearanceContext;
		}

		private sealed class LayoutPage : DetailPageBase
		{
			public LayoutPage(ReportSectionDesigner designer)
				: base(designer)
			{
				using (new SuspendLayoutTransaction(this, true))
				{
					// Three editors share this row, matching the 3 passed in: column count,
					// spacing and direction. ColumnCount and ColumnSpacing are named through
					// nameof on Detail, so the compiler checks them. ColumnDirection and the later
					// names are string literals it does not check.
					var columnLayoutContainer = new SmartPanelControlWithColumn(ServiceProvider, Section, 3);
					columnLayoutContainer.Controls.Add(new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, DetailSmartPanel.ColumnCount, Section, nameof(Detail.ColumnCount)));
					columnLayoutContainer.Controls.Add(new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, DetailSmartPanel.ColumnSpacing, Section, nameof(Detail.ColumnSpacing)));
					columnLayoutContainer.Controls.Add(new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, DetailSmartPanel.ColumnDirection, Section, "ColumnDirection"));
					Controls.Add(columnLayoutContainer);

					// NewPage and NewColumn share a two-slot row, each with its label above.
					var pageColumnLayoutContainer = new SmartPanelControlWithColumn(ServiceProvider, Section, 2);

					pageColumnLayoutContainer.Controls.Add(new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.NewPage, Section, "NewPage"));
					pageColumnLayoutContainer.Controls.Add(new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, DetailSmartPanel.NewColumn, Section, "NewColumn"));
					Controls.Add(pageColumnLayoutContainer);

					// KeepTogether and RepeatToFill use NoLabel and share the third row.
					var pageLayoutContainer = new SmartPanelControlWithColumn(ServiceProvider, Section, 2);
					pageLayoutContainer.Controls.Add(new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel, CommonSmartPanel.SectionKeepTogether, Section, "KeepTogether"));
					pageLayoutContainer.Controls.Add(new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel, DetailSmartPanel.RepeatToFill, Section, "RepeatToFill"));
					Controls.Add(pageLayoutContainer);
					// The grow and shrink settings come last, with the section-height text as the
					// label argument.
					var canGrowShrinkEditor = new CanGrowShrinkEditor(ServiceProvider, Section, DetailSmartPanel.SectionHeight);
					Controls.Add(canGrowShrinkEditor);
				}
			}

			public override Guid UserContext => SmartPanelHelpConstants.SRDetailSPLayoutContext;
		}
	}
}
