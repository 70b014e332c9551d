/*
 * Builds the smart-panel wizards that edit a fixed-page report item in the designer. Three static
 * builders create WizardGroup instances and fill them with WizardStep entries, each wrapping one
 * of the private page classes below. The home wizard offers general, grouping, sorting, filters
 * and data output pages. The grouping page embeds a child panel whose wizard holds the group-level
 * pages. Most pages derive from FixedPageSmartPanelPageBase, which holds the designer, the fixed
 * page and a property provider. The two filters pages instead pass FiltersPageBase a small
 * provider that targets either the page's own filters or its grouping's filters.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.FixedPage
{
	using FixedPage = GrapeCity.QuaveRen.PageReportModel.FixedPage;

	internal sealed class FixedPageWizard
	{
		/// <summary>
		/// Builds FixedPage wizard home page
		/// </summary>
		/// <param name="designer">FixedPage designer</param>
		/// <returns>FixedPage wizard home page</returns>
		public static IWizardNavigator BuildFixedPageHomePage(FixedPageDesigner designer)
		{
			// The report item's site is the service provider for the group and for every page
			// created from it.
			var serviceProvider = designer.ReportItem.Site;
			var wizardGroup = new WizardGroup(null, null, serviceProvider);
			// Each step pairs a freshly created page with resource titles and an icon; the boolean
			// given to the pages asks the base class to stack child controls vertically.
			wizardGroup.Steps.Add(new WizardStep(wizardGroup, new GeneralPage(designer, true), CommonSmartPanel.FixedPageSmartPanelGeneralPageTitle, CommonSmartPanel.FixedPageSmartPanelGeneralTitle, ListSmartPanel.General_16));
			// GroupingPage always passes true for the stack layout, and it hosts the child wizard
			// returned by BuildFixedPageGroupChildSmartPanel.
			wizardGroup.Steps.Add(new WizardStep(wizardGroup, new GroupingPage(designer), CommonSmartPanel.FixedPageSmartPanelGroupingMainPageTitle, CommonSmartPanel.FixedPageSmartPanelGroupingMainName, TextBoxSmartPanel.Navigation_16));
			wizardGroup.Steps.Add(new WizardStep(wizardGroup, new SortingPage(designer, true), CommonSmartPanel.FixedPageSmartPanelSortingPageTitle, CommonSmartPanel.FixedPageSmartPanelSortingTitle, ListSmartPanel.Sorting_16));
			wizardGroup.Steps.Add(new WizardStep(wizardGroup, new FiltersPage(designer), CommonSmartPanel.FixedPageSmartPanelFiltersPageTitle, CommonSmartPanel.FixedPageSmartPanelFiltersTitle, ListSmartPanel.Filters_16));
			wizardGroup.Steps.Add(new WizardStep(wizardGroup, new DataOutputPage(designer, true), CommonSmartPanel.FixedPageSmartPanelDataOutputPageTitle, CommonSmartPanel.FixedPageSmartPanelDataOutputTitle, ListSmartPanel.DataOutput_16));
			return wizardGroup;
		}

		/// <summary>
		/// Builds a wizard with only the grouping step, configured as it is in the home wizard.
		/// </summary>
		public static IWizardNavigator BuildFixedPageGroupSmartPanel(FixedPageDesigner designer)
		{
			var serviceProvider = designer.ReportItem.Site;
			var wizardGroup = new WizardGroup(null, null, serviceProvider);
			wizardGroup.Steps.Add(new WizardStep(wizardGroup, new GroupingPage(designer), CommonSmartPanel.FixedPageSmartPanelGroupingMainPageTitle, CommonSmartPanel.FixedPageSmartPanelGroupingMainName, TextBoxSmartPanel.Navigation_16));
			return wizardGroup;
		}

		/// <summary>
		/// Builds the group-level wizard that GroupingPage embeds; each call creates new page
		/// instances, so every GroupingPage gets its own set.
		/// </summary>
		public static WizardGroup BuildFixedPageGroupChildSmartPanel(FixedPageDesigner designer)
		{
			var wizardGroup = new WizardGroup(null, null, designer.ReportItem.Site);
			wizardGroup.Steps.Add(new WizardStep(wizardGroup, new FixedPageGroupGeneralPage(designer, true), CommonSmartPanel.FixedPageSmartPanelGroupingGeneralPageTitle, TableSmartPanel.Detail_Grouping_16));
			wizardGroup.Steps.Add(new WizardStep(wizardGroup, new FixedPageGroupFiltersPage(designer), CommonSmartPanel.FixedPageSmartPanelDetailGroupingFiltersPageTitle, CommonSmartPanel.Filters_16));
			wizardGroup.Steps.Add(new WizardStep(wizardGroup, new FixedPageGroupDataOutputPage(designer, true), CommonSmartPanel.FixedPageSmartPanelGroupingDataOutputPageTitle, CommonSmartPanel.Data_Output_16));
			wizardGroup.Steps.Add(new WizardStep(wizardGroup, new FixedPageGroupLayoutPage(designer, true), CommonSmartPanel.FixedPageSmartPanelGroupingLayoutPageTitle, CommonSmartPanel.Data_Output_16));
			return wizardGroup;
		}

		/// <summary>
		/// Shared base for the smart-panel pages; it stores the designer and its fixed page so
		/// subclasses can reach them through protected properties.
		/// </summary>
		private class FixedPageSmartPanelPageBase : DesignerActionPage
		{
			private readonly FixedPageDesigner _designer;
			private readonly FixedPage _reportItem;
			private readonly PropertyItemProvider _properties;

			protected FixedPageSmartPanelPageBase(FixedPageDesigner designer, bool useStackLayoutManager, string panelName) : base(designer.ReportItem.Site, panelName)
			{
				_designer = designer;
				_reportItem = designer.FixedPage;

				// One provider is created per page over the fixed page; the Grouping property
				// reads from it by name.
				_properties = PropertyItemProvider.Create(_reportItem);

				// When false, no StackLayoutManager is created for this page.
				if (!useStackLayoutManager)
					return;

				var layoutManager = new StackLayoutManager(this, ServiceProvider)
				{
					Direction = StackLayoutDirection.Vertical
				};
				// The page keeps no field for the manager, so this ComponentsToDispose entry is
				// its only reference from here.
				ComponentsToDispose.Add(layoutManager);
			}

			protected FixedPage ReportItem => _reportItem;

			protected FixedPageDesigner Designer => _designer;

			/// <summary>
			/// Looked up by the key "Grouping"; the as cast yields null when the entry is missing
			/// or is not a Grouping.
			/// </summary>
			protected Grouping Grouping => _properties["Grouping"] as Grouping;
		}

		private sealed class GeneralPage : FixedPageSmartPanelPageBase
		{
			public GeneralPage(FixedPageDesigner designer, bool useStackLayoutManager) : base(designer, useStackLayoutManager, "General_Panel")
			{
				// Both editors are added inside one layout-suspension scope: the name editor
				// first, then a labelled editor bound to DataSetName.
				using (new SuspendLayoutTransaction(this, true))
				{
					this.Controls.Add(new ReportItemNameEditor(ServiceProvider, ReportItem));
					this.Controls.Add(new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, DataSetSmartPanel.DataSetNameLabelText, ReportItem, nameof(ReportItem.DataSetName)));
				}
			}
			public override Guid UserContext => SmartPanelHelpConstants.ListSPGeneralContext;
		}

		private sealed class SortingPage : FixedPageSmartPanelPageBase
		{
			public SortingPage(FixedPageDesigner designer, bool useStackLayoutManager) : base(designer, useStackLayoutManager, "Sorting_Panel")
			{
				// The descriptor is looked up by name through TypeDescriptor, so it is null if
				// FixedPage has no public property named Sorting.
				var sortingEditor = new SortingEditor(ServiceProvider, new SortingPropertyProvider()
				{
					Owner = designer.FixedPage,
					PropertyDescriptor = TypeDescriptor.GetProperties(typeof(FixedPage))["Sorting"],
					Sorting = designer.FixedPage.Sorting,
				});

				// The sorting editor fills the whole page.
				sortingEditor.Dock = DockStyle.Fill;
				this.Controls.Add(sortingEditor);
			}
		}

		private sealed class FixedPageGroupDataOutputPage : FixedPageSmartPanelPageBase
		{
			private ChildPanelHeadingLabel _headingLabel;
			private GroupingDataOutputEditor _dataOutputEditor;

			public FixedPageGroupDataOutputPage(FixedPageDesigner designer, bool useStackLayoutManager) : base(designer, useStackLayoutManager, "DataOutput_Panel")
			{
				InitializeComponent();
			}

			/// <summary>
			/// Wraps ReportItem.Grouping directly, not the provider-based Grouping property;
			/// Controls.Clear runs before the heading label and editor are added in that order.
			/// </summary>
			private void InitializeComponent()
			{
				_headingLabel = new ChildPanelHeadingLabel(ServiceProvider);
				_dataOutputEditor = new GroupingDataOutputEditor(ServiceProvider, new Tools.GroupingWrapper(ReportItem.Grouping, ReportItem));

				using (new SuspendLayoutTransaction(this, true))
				{
					Controls.Clear();

					_headingLabel.TabIndex = 0;
					_headingLabel.Text = ChartDataSmartPanel.DataOutput;
					Controls.Add(_headingLabel);

					Controls.Add(_dataOutputEditor);
				}
			}
		}

		private sealed class DataOutputPage : FixedPageSmartPanelPageBase
		{
			public DataOutputPage(FixedPageDesigner designer, bool useStackLayoutManager) : base(designer, useStackLayoutManager, "DataOutput_Panel")
			{
				using (new SuspendLayoutTransaction(this, true))
				{
					this.Controls.Add(new ElementNameAndOutputEditor(ServiceProvider, ReportItem));
				}
			}
		}

		private sealed class GroupingPage : FixedPageSmartPanelPageBase
		{
			/// <summary>
			/// Kept in a field so Dispose can release the nested panel.
			/// </summary>
			private SmartPanelControl _childPanel;

			public GroupingPage(FixedPageDesigner designer) : base(designer, true, "Grouping_Panel")
			{
				InitializeComponents();
			}

			private void InitializeComponents()
			{
				_childPanel = new SmartPanelControl(this.ServiceProvider);
				using (new SuspendLayoutTransaction(this))
				{
					Controls.Clear();

					// Each GroupingPage gets its own child wizard, built from the current
					// designer.
					_childPanel.WizardGroup = BuildFixedPageGroupChildSmartPanel(Designer);
					_childPanel.Dock = DockStyle.Fill;
					_childPanel.Style = SmartPanelStyle.DocumentView;

					Controls.Add(_childPanel);
				}
			}

			/// <summary>
			/// Disposes the child panel only on explicit disposal, then clears the field so a
			/// repeated call skips it, and finally lets the base class clean up.
			/// </summary>
			protected override void Dispose(bool disposing)
			{
				if (disposing && _childPanel != null)
				{
					_childPanel.Dispose();
					_childPanel = null;
				}

				base.Dispose(disposing);
			}
			public override Guid UserContext => SmartPanelHelpConstants.ListDetailGroupingSPGeneralContext;
		}

		private sealed class FixedPageGroupGeneralPage : FixedPageSmartPanelPageBase
		{
			private ChildPanelHeadingLabel _headingLabel;
			private GeneralGroupsEditor _groupsGeneralEditor;
			private bool _suspendEvents;
			private string _currentName = string.Empty;

			public FixedPageGroupGeneralPage(FixedPageDesigner designer, bool useStackLayoutManager) : base(designer, useStackLayoutManager, "General_Panel")
			{
				InitializeComponent();
			}

			/// <summary>
			/// The initial group name comes from the page name with invariant formatting; for
			/// example, a page named FixedPage1 gives FixedPage1_Group.
			/// </summary>
			private void InitializeComponent()
			{
				_headingLabel = new ChildPanelHeadingLabel(ServiceProvider);
				_groupsGeneralEditor = new GeneralGroupsEditor(ServiceProvider, new Tools.GroupingWrapper(Grouping, ReportItem), CommonSmartPanel.DocumentMapLabel, true, true, false);
				_groupsGeneralEditor.SetInitialGroupName(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}_Group", ReportItem.Name));

				using (new SuspendLayoutTransaction(this))
				{
					Controls.Clear();

					_headingLabel.Dock = DockStyle.Top;
					_headingLabel.TabIndex = 0;
					_headingLabel.Text = CommonSmartPanel.General;
					Controls.Add(_headingLabel);

					Controls.Add(_groupsGeneralEditor);
				}
			}
		}

		private sealed class FixedPageGroupLayoutPage : FixedPageSmartPanelPageBase
		{
			public FixedPageGroupLayoutPage(FixedPageDesigner designer, bool useStackLayoutManager) : base(designer, useStackLayoutManager, "Layout_Panel")
			{
				using (new SuspendLayoutTransaction(this, true))
				{
					// Designer.Component is cast directly to ReportItem, so a component of any
					// other type throws InvalidCastException here.
					this.Controls.Add(new LayoutCheckBoxGroup(ServiceProvider, new Tools.GroupingWrapper(Grouping, (PageReportModel.ReportItem)Designer.Component), false, true));
				}
			}
		}

		/// <summary>
		/// Edits the fixed page's own filter list through FiltersPageBase.
		/// </summary>
		private sealed class FiltersPage : FiltersPageBase
		{
			public FiltersPage(FixedPageDesigner designer) : base(designer.ReportItem.Site, new FplFiltersPropertyProvider(designer))
			{
			}

			private sealed class FplFiltersPropertyProvider : IFiltersPropertyProvider
			{
				private readonly FixedPageDesigner _fixedPageDesigner;

				public FplFiltersPropertyProvider(FixedPageDesigner fixedPageDesigner)
				{
					_fixedPageDesigner = fixedPageDesigner;
					Owner = fixedPageDesigner.FixedPage;
					// The descriptor is resolved by the name "Filters" on FixedPage.
					PropertyDescriptor = TypeDescriptor.GetProperties(typeof(FixedPage))["Filters"];
				}

				public IComponent Owner { get; private set; }

				public PropertyDescriptor PropertyDescriptor { get; private set; }

				/// <summary>
				/// Read through the designer on every access, so it always returns the page's
				/// current filter list.
				/// </summary>
				public IList<Filter> Filters => _fixedPageDesigner.FixedPage.Filters;

				public void Update()
				{
				}
			}
		}

		/// <summary>
		/// Same shape as FiltersPage, but it edits the filters held inside the page's grouping.
		/// </summary>
		private sealed class FixedPageGroupFiltersPage : FiltersPageBase
		{
			public FixedPageGroupFiltersPage(FixedPageDesigner designer) : base(designer.ReportItem.Site, new FplFiltersPropertyProvider(designer))
			{
			}

			private sealed class FplFiltersPropertyProvider : IFiltersPropertyProvider
			{
				private readonly FixedPageDesigner _fixedPageDesigner;

				public FplFiltersPropertyProvider(FixedPageDesigner fixedPageDesigner)
				{
					_fixedPageDesigner = fixedPageDesigner;
					Owner = fixedPageDesigner.FixedPage;
					// The descriptor points at the Grouping property, because these filters belong
					// to the grouping object.
					PropertyDescriptor = TypeDescriptor.GetProperties(typeof(FixedPage))["Grouping"];
				}

				public IComponent Owner { get; private set; }

				public PropertyDescriptor PropertyDescriptor { get; private set; }

				/// <summary>
				/// Every access dereferences FixedPage.Grouping, so the grouping must be non-null
				/// whenever the editor reads filters.
				/// </summary>
				public IList<Filter> Filters => _fixedPageDesigner.FixedPage.Grouping.Filters;

				public void Update()
				{
				}
			}
		}
	}
}
