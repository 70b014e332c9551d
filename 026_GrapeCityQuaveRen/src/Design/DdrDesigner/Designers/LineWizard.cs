/*
 * Builds the smart-panel wizard for a line report item. CreateHomePageWizard creates a WizardGroup
 * and adds three steps in a fixed order: general, visibility and navigation. Each step holds a
 * page built around the same designer. Each page adds one editor control while layout is
 * suspended, and it reports its own help-context Guid through UserContext.
 */
using System;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	internal class LineWizard
	{
		public static IWizardNavigator CreateHomePageWizard(LineDesigner designer)
		{
			// The report item's site is passed to the group as its service provider.
			var serviceProvider = designer.ReportItem.Site;
			
			// Each local function is called right away in the Add call below, so all three pages
			// are built when the wizard is created, not when a step is first opened.
			LinePageBase GetGeneralPage()
			{
				return new GeneralPage(designer);
			}

			var wizardProvider = new WizardGroup(null, null, serviceProvider);
			// Steps are shown in the order they are added here, so the general page comes first.
			wizardProvider.Steps.Add(new WizardStep(wizardProvider, GetGeneralPage(), LineSmartPanel.LineSmartPanelGeneralPageTitle, LineSmartPanel.LineSmartPanelGeneralTitle, LineSmartPanel.General_16));

			LinePageBase GetVisibilityPage() { return new VisibilityPage(designer); }
			wizardProvider.Steps.Add(new WizardStep(wizardProvider, GetVisibilityPage(), LineSmartPanel.LineSmartPanelVisibilityPageTitle, LineSmartPanel.LineSmartPanelVisibilityTitle, LineSmartPanel.Visibility_16));

			// NavigationPage derives from ReportItemPageBase directly rather than LinePageBase,
			// which is why this function returns the base type.
			ReportItemPageBase getNavigationPage() { return new NavigationPage(designer); }
			wizardProvider.Steps.Add(new WizardStep(wizardProvider, getNavigationPage(), LineSmartPanel.LineSmartPanelNavigationPageTitle, LineSmartPanel.LineSmartPanelNavigationTitle, LineSmartPanel.Navigation_16));


			return wizardProvider;
		}

		private class LinePageBase : ReportItemPageBase
		{
			/// <summary>
			/// This overload always passes true for useStackLayoutManager.
			/// </summary>
			protected LinePageBase(LineDesigner designer, string panelName) : this(designer, true, panelName)
			{
			}

			protected LinePageBase(LineDesigner designer, bool useStackLayoutManager, string panelName) : base(designer, useStackLayoutManager, panelName)
			{
			}
		}

		private sealed class GeneralPage : LinePageBase
		{
			private readonly ReportItemNameEditor _reportItemNameRepeatWithEditor;

			public GeneralPage(LineDesigner designer) : base(designer, "General_Panel")
			{
				_reportItemNameRepeatWithEditor = new ReportItemNameEditor(ServiceProvider, ReportItem);
				// Layout stays suspended only for the using block, so the editor is added without
				// an intermediate layout pass.
				using (new SuspendLayoutTransaction(this, true))
				{
					Controls.Add(_reportItemNameRepeatWithEditor);
				}
			}

			public override Guid UserContext
			{
				get
				{
					return SmartPanelHelpConstants.LineSPGeneralContext;
				}
			}
		}

		private class VisibilityPage : LinePageBase
		{
			private VisibilityEditor _visibilityEditor;

			public VisibilityPage(LineDesigner designer) : base(designer, "Visibility_Panel")
			{
				// The editor gets a wrapper that pairs the item's Visibility with the item itself,
				// not the raw Visibility object.
				_visibilityEditor = new VisibilityEditor(ServiceProvider, new VisibilityWrapper(ReportItem.Visibility, ReportItem));
				using (new SuspendLayoutTransaction(this, true))
				{
					Controls.Add(_visibilityEditor);
				}
			}

			public override Guid UserContext
			{
				get
				{
					return SmartPanelHelpConstants.LineSPVisibilityContext;
				}
			}
		}

		private class NavigationPage : ReportItemPageBase
		{
			private DocumentMapLabelAndBookmarkId _documentMapLabelAndBookmarkId;
			/// <summary>
			/// This constructor accepts any ReportItemDesigner, not only a LineDesigner.
			/// </summary>
			public NavigationPage(ReportItemDesigner designer) : base(designer, true, "Navigation_Panel")
			{
				_documentMapLabelAndBookmarkId = new DocumentMapLabelAndBookmarkId(ServiceProvider, ReportItem);
				using (new SuspendLayoutTransaction(this, true))
				{
					Controls.Add(_documentMapLabelAndBookmarkId);
				}
			}
			public override Guid UserContext
			{
				get
				{
					return SmartPanelHelpConstants.LineSPNavigationContext;
				}
			}
		}
	}
}
