/*
 * Builds the designer smart-panel wizards for a list report item. CreateHomePageWizard fills a
 * WizardGroup with seven steps, and CreateFiltersPageWizard builds a group with only the filters
 * step. Each page binds property editors to the designer's List, mostly through
 * ListWizardPageBase, which captures the designer, the item and a property provider. The
 * detail-grouping step hosts a nested panel with its own five-step group for the list's Grouping.
 * Pages built with a title through DetailGroupingPageBase run the virtual InitializeComponent from
 * the base constructor, so those subclasses set their fields there and not in their own
 * constructors.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;

using Res = GrapeCity.QuaveRen.Design.Resources.CommonSmartPanel;
using SPRes = GrapeCity.QuaveRen.Design.Resources.ListSmartPanel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	internal static class ListWizard
	{
		#region ListWizard

		/// <summary>
		/// Steps go into group.Steps in the order added here: general, detail grouping, visibility,
		/// navigation, filters, sorting, data output. Each page is created at once with the same
		/// designer, and the item's Site is the group's service provider.
		/// </summary>
		public static IWizardNavigator CreateHomePageWizard(ListDesigner designer)
		{
			var provider = designer.ReportItem.Site;
			var group = new WizardGroup(null, null, provider);
			group.Steps.Add(new WizardStep(group, new GeneralPage(designer), SPRes.ListSmartPanelGeneralPageTitle,
				SPRes.ListSmartPanelGeneralTitle, SPRes.General_16));

			group.Steps.Add(new WizardStep(group, new ListDetailGroupsPage(designer),
				SPRes.ListSmartPanelDetailGroupingPageTitle, SPRes.ListSmartPanelDetailGroupingTitle,
				SPRes.DetailGrouping_16));

			group.Steps.Add(new WizardStep(group, new VisibilityPage(designer), SPRes.ListSmartPanelVisiblityPageTitle,
				SPRes.ListSmartPanelVisibilityTitle, SPRes.Visibility_16));

			group.Steps.Add(new WizardStep(group, new NavigationPage(designer),
				SPRes.ListSmartPanelNavigationPageTitle, SPRes.ListSmartPanelNavigationTitle, SPRes.Navigation_16));

			group.Steps.Add(new WizardStep(group, new FiltersPage(designer), SPRes.ListSmartPanelFiltersPageTitle,
				SPRes.ListSmartPanelFiltersTitle, SPRes.Filters_16));

			group.Steps.Add(new WizardStep(group, new SortingPage(designer), SPRes.ListSmartPanelSortingPageTitle,
				SPRes.ListSmartPanelSortingTitle, SPRes.Sorting_16));

			group.Steps.Add(new WizardStep(group, new DataOutputPage(designer), SPRes.ListSmartPanelDataOutputPageTitle,
				SPRes.ListSmartPanelDataOutputTitle, SPRes.DataOutput_16));

			return group;
		}

		private sealed class GeneralPage : ListWizardPageBase
		{
			public GeneralPage(ListDesigner designer) : base(designer)
			{
				using (new SuspendLayoutTransaction(this, true))
				{
					Controls.Add(new ReportItemNameAndToolTipEditor(ServiceProvider, ReportItem));

					Controls.Add(new DataSetNameEditor(ServiceProvider, ReportItem));
					Controls.Add(new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel, Res.NewSectionGeneralTab,
						ReportItem, "NewSection"));

					// The ConsumeWhiteSpace editor is hidden only when the PageReport service
					// exists, has a body, and that body holds a FixedPage item. If the service
					// returns nothing, or Report or Body is null, the test inside the negation is
					// false and the editor is shown.
					if (!(ServiceProvider.GetService(typeof(PageReport)) is PageReport r &&
					    r.Report?.Body != null &&
					    r.Report.Body.ReportItems.Any(x => x is PageReportModel.FixedPage)))
					{
						var consumeWhitespaceEditor = new TypedValueEditor(ServiceProvider,
							LayoutStyle.NoLabel, Res.ConsumeWhiteSpace, ReportItem, "ConsumeWhiteSpace");
						Controls.Add(consumeWhitespaceEditor);
					}

					// Page break and keep-together options are offered only when Utils.IsFplReport
					// returns false for this item.
					if (!Utils.IsFplReport(ReportItem))
					{
						Controls.Add(
							new PageBreaksEditor(ServiceProvider, ReportItem,
								SPRes.ListSmartPanelPageBreakAtStartLabel,
								SPRes.ListSmartPanelPageBreakAtEndLabel,
								SPRes.ListSmartPanelKeepTogetherLabel));
					}
				}
			}

			public override Guid UserContext => SmartPanelHelpConstants.ListSPGeneralContext;
		}

		/// <summary>
		/// Uses the one-argument base constructor, so no heading label is added and the base never
		/// calls InitializeComponent. The page's content is the nested panel built below.
		/// </summary>
		private sealed class ListDetailGroupsPage : DetailGroupingPageBase
		{
			private SmartPanelControl _childPanel;

			public ListDetailGroupsPage(ListDesigner designer) : base(designer)
			{
				InitializeComponents();
			}

			private void InitializeComponents()
			{
				_childPanel = new SmartPanelControl(ServiceProvider);
				using (new SuspendLayoutTransaction(this))
				{
					// Clears whatever is already on the page so the docked child panel is the only
					// control and fills the whole page.
					Controls.Clear();
					_childPanel.WizardGroup = BuildDetailGroupChildSmartPanel(Designer);
					_childPanel.Dock = DockStyle.Fill;
					_childPanel.Style = SmartPanelStyle.DocumentView;
					Controls.Add(_childPanel);
				}
			}

			/// <summary>
			/// Disposes the nested group, which holds the child pages, before the base dispose.
			/// _childPanel is always set because the constructor creates it.
			/// </summary>
			protected override void Dispose(bool disposing)
			{
				if (_childPanel.WizardGroup != null)
				{
					_childPanel.WizardGroup.Dispose();
				}
				base.Dispose(disposing);
			}

			/// <summary>
			/// The help context follows whichever child page the nested panel currently shows, not
			/// a fixed value.
			/// </summary>
			public override Guid UserContext => _childPanel.WizardGroup.CurrentStep.Page.UserContext;
		}

		private sealed class DetailGroupingGeneralPage : DetailGroupingPageBase
		{
			private GeneralGroupsEditor editor;

			public DetailGroupingGeneralPage(ListDesigner designer)
				: base(designer, SPRes.DetailGroupingGeneralTitle) { }

			/// <summary>
			/// Called from the DetailGroupingPageBase constructor before this class's constructor
			/// body runs, which is why editor is assigned here. For a list named List1 the
			/// suggested group name is List1_Detail_Group.
			/// </summary>
			protected override void InitializeComponent()
			{
				base.InitializeComponent();
				editor = new GeneralGroupsEditor(
					ServiceProvider, new GroupingWrapper(Grouping, Designer.Component as ReportItem), true);
				editor.SetInitialGroupName(string.Format(CultureInfo.InvariantCulture,
					"{0}_Detail_Group", ReportItem.Name));
				Controls.Add(editor);
			}

			/// <summary>
			/// The null check covers a dispose before InitializeComponent ran, or a second dispose,
			/// since the field is cleared after use.
			/// </summary>
			protected override void Dispose(bool disposing)
			{
				if (disposing && editor != null)
				{
					editor.Dispose();
					editor = null;
				}

				base.Dispose(disposing);
			}

			public override Guid UserContext => SmartPanelHelpConstants.ListDetailGroupingSPGeneralContext;
		}

		private sealed class DetailGroupingFiltersPage : FiltersPageBase
		{
			/// <summary>
			/// Points the filter editor at the list's Grouping.Filters rather than the list's own
			/// filters. It supplies no property descriptor, and Update does nothing.
			/// </summary>
			private sealed class GroupingFiltersProvider : IFiltersPropertyProvider
			{
				private readonly ListDesigner _listDesigner;

				public GroupingFiltersProvider(ListDesigner listDesigner)
				{
					_listDesigner = listDesigner;
				}

				public IComponent Owner => _listDesigner.ReportItem;
				public PropertyDescriptor PropertyDescriptor => null;

				public System.Collections.Generic.IList<Filter> Filters => _listDesigner.ReportItem.Grouping.Filters;

				public void Update() { }
			}

			public DetailGroupingFiltersPage(ListDesigner designer) : base(designer.ReportItem.Site,
				new GroupingFiltersProvider(designer))
			{ }

			public override Guid UserContext => SmartPanelHelpConstants.ListDetailGroupingSPFiltersContext;
		}

		private sealed class DetailGroupingSortingPage : DetailGroupingPageBase
		{
			public DetailGroupingSortingPage(ListDesigner designer) : base(designer, SPRes.DetailGroupingSortingTitle)
			{
			}

			protected override void InitializeComponent()
			{
				base.InitializeComponent();
				var sortingEditor = new SortingEditor(ServiceProvider,
					new SortingPropertyProvider
					{
						Owner = ReportItem,
						PropertyDescriptor = TypeDescriptor.GetProperties(typeof(List))["Sorting"],
						Sorting = ReportItem.Sorting
					});

				Controls.Add(sortingEditor);
			}

			public override Guid UserContext => SmartPanelHelpConstants.ListSPDetailGroupingContext;
		}

		private sealed class DetailGroupingDataOutputPage : DetailGroupingPageBase
		{
			public DetailGroupingDataOutputPage(ListDesigner designer) : base(designer,
				SPRes.DetailGroupingDataOutputTitle)
			{ }

			/// <summary>
			/// Grouping comes from the page's property provider by name, looked up when this runs
			/// during base construction.
			/// </summary>
			protected override void InitializeComponent()
			{
				base.InitializeComponent();
				Controls.Add(new GroupingDataOutputEditor(ServiceProvider, Grouping));
			}

			public override Guid UserContext => SmartPanelHelpConstants.ListDetailGroupingSPDataOutputContext;
		}


		/// <summary>
		/// Has two constructors. The one without a title adds nothing. The one with a title stores
		/// it, then builds the heading and the subclass editors while layout is suspended.
		/// </summary>
		private class DetailGroupingPageBase : ListWizardPageBase
		{
			private readonly string title;

			protected DetailGroupingPageBase(ListDesigner designer) : base(designer) { }

			/// <summary>
			/// Read by name through PropertyItemProvider on each access. The as cast gives null if
			/// the value isn't a Grouping.
			/// </summary>
			protected Grouping Grouping => Properties["Grouping"] as Grouping;

			protected DetailGroupingPageBase(ListDesigner designer, string title) : base(designer, true)
			{
				// Must be assigned before InitializeComponent, because the heading label reads
				// title.
				this.title = title;
				using (new SuspendLayoutTransaction(this))
				{
					InitializeComponent();
				}
			}

			/// <summary>
			/// Overrides call this first, so the heading label is added before their own editors.
			/// </summary>
			protected virtual void InitializeComponent()
			{
				var label = new ChildPanelHeadingLabel(ServiceProvider) {Text = title, Dock = DockStyle.Top};
				Controls.Add(label);
			}
		}

		private sealed class SortingPage : ListWizardPageBase
		{
			public SortingPage(ListDesigner designer) : base(designer)
			{
				var sortingEditor = new SortingEditor(ServiceProvider,
					new SortingPropertyProvider
					{
						Owner = designer.ReportItem,
						PropertyDescriptor = TypeDescriptor.GetProperties(typeof(List))["Sorting"],
						Sorting = designer.ReportItem.Sorting
					});

				Controls.Add(sortingEditor);
			}

			public override Guid UserContext => SmartPanelHelpConstants.ListSPSortingContext;
		}


		private sealed class DataOutputPage : ListWizardPageBase
		{
			/// <summary>
			/// Two radio buttons mirror the DataInstanceElementOutput value: Yes maps to Output and
			/// No to NoOutput. When the property holds any other value, neither button starts
			/// checked.
			/// </summary>
			private sealed class InstanceElementOutputEditor : DesignerActionContainer
			{
				private ComponentProperty elementOutput;
				private readonly TypedValueEditor nameEditor;
				private readonly RadioButtonEx yesOutputButton;
				private readonly RadioButtonEx noOutputButton;

				private DataElementOutput Output
				{
					get => (DataElementOutput) elementOutput.GetValue();
					set => elementOutput.SetValue(value);
				}

				public InstanceElementOutputEditor(IServiceProvider provider, object component) : base(provider)
				{
					elementOutput = ComponentProperty.Create(component, "DataInstanceElementOutput");
					using (new SuspendLayoutTransaction(this, true))
					{
						nameEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove,
							SPRes.InstanceElementName, component, "DataInstanceName");
						var outputLabel = new LabelEx(ServiceProvider, null)
						{
							Text = SPRes.InstanceElementOutput
						};
						// Checked is set in the initializer before the handler is attached, so the
						// initial sync does not write the value back.
						yesOutputButton = new RadioButtonEx(ServiceProvider)
						{
							Text = Res.Yes,
							Checked = Output == DataElementOutput.Output,
							Indentions = 1
						};
						yesOutputButton.CheckedChanged += OutputChangedHandler;

						noOutputButton = new RadioButtonEx(ServiceProvider)
						{
							Text = Res.No,
							Checked = Output == DataElementOutput.NoOutput,
							Indentions = 1
						};
						noOutputButton.CheckedChanged += OutputChangedHandler;
						Controls.Add(nameEditor);
						Controls.Add(outputLabel);
						Controls.Add(yesOutputButton);
						Controls.Add(noOutputButton);
					}
				}

				/// <summary>
				/// Reads both buttons' current state instead of the sender, so the result is the
				/// same whichever button raised the event. If neither is checked, nothing is
				/// written.
				/// </summary>
				private void OutputChangedHandler(object sender, EventArgs e)
				{
					if (yesOutputButton.Checked)
					{
						Output = DataElementOutput.Output;
					}
					else if (noOutputButton.Checked)
					{
						Output = DataElementOutput.NoOutput;
					}
				}
			}

			public DataOutputPage(ListDesigner designer) : base(designer)
			{
				using (new SuspendLayoutTransaction(this, true))
				{
					Controls.Add(new ElementNameAndOutputEditor(ServiceProvider, ReportItem, true, true));
					Controls.Add(new InstanceElementOutputEditor(ServiceProvider, ReportItem));
				}
			}

			public override Guid UserContext => SmartPanelHelpConstants.ListSPDataOutputContext;
		}


		#endregion

		#region SmartPanelCreation

		/// <summary>
		/// Reuses the same FiltersPage as the home wizard, as a group with one step.
		/// </summary>
		public static IWizardNavigator CreateFiltersPageWizard(ListDesigner designer)
		{
			var provider = designer.ReportItem.Site;
			var group = new WizardGroup(null, null, provider);
			group.Steps.Add(new WizardStep(group, new FiltersPage(designer), SPRes.ListSmartPanelFiltersPageTitle,
				SPRes.ListSmartPanelFiltersTitle, SPRes.Filters_16));
			return group;
		}

		private sealed class FiltersPage : FiltersPageBase
		{
			public FiltersPage(ListDesigner designer) : base(designer.ReportItem.Site,
				new DefaultFiltersPropertyProvider(designer.ReportItem))
			{
			}

			public override Guid UserContext => SmartPanelHelpConstants.ListSPFiltersContext;
		}

		private sealed class VisibilityPage : ListWizardPageBase
		{
			public VisibilityPage(ListDesigner designer) : base(designer)
			{
				using (new SuspendLayoutTransaction(this, true))
				{
					Controls.Add(new VisibilityEditor(ServiceProvider,
						new VisibilityWrapper(ReportItem.Visibility, designer.ReportItem)));
				}
			}

			public override Guid UserContext => SmartPanelHelpConstants.ListSPVisibilityContext;
		}

		private sealed class NavigationPage : ListWizardPageBase
		{
			public NavigationPage(ListDesigner designer) : base(designer)
			{
				Controls.Add(new DocumentMapLabelAndBookmarkId(ServiceProvider, ReportItem));
			}

			public override Guid UserContext => SmartPanelHelpConstants.ListSPNavigationContext;
		}

		/// <summary>
		/// Builds the nested group shown by ListDetailGroupsPage in this order: general, filters,
		/// sorting, data output, layout. These steps pass one title and an icon, where the home
		/// page steps pass two titles.
		/// </summary>
		private static WizardGroup BuildDetailGroupChildSmartPanel(ListDesigner designer)
		{
			var group = new WizardGroup(null, null, designer.ReportItem.Site);
			group.Steps.Add(new WizardStep(group, new DetailGroupingGeneralPage(designer),
				SPRes.ListSmartPanelDetailGroupingGeneralPageTitle, SPRes.DetailGrouping_16));

			group.Steps.Add(new WizardStep(group, new DetailGroupingFiltersPage(designer),
				SPRes.ListSmartPanelDetailGroupingFiltersPageTitle, SPRes.Filters_16));

			group.Steps.Add(new WizardStep(group, new DetailGroupingSortingPage(designer),
				SPRes.ListSmartPanelDetailGroupingSortingPageTitle, SPRes.Sorting_16));

			group.Steps.Add(new WizardStep(group, new DetailGroupingDataOutputPage(designer),
				SPRes.ListSmartPanelDetailGroupingDataOutputPageTitle,
				SPRes.DataOutput_16));

			group.Steps.Add(new WizardStep(group, new DetailGroupingLayoutPage(designer),
				SPRes.ListSmartPanelDetailGroupingLayoutPageTitle,
				SPRes.DataOutput_16));
			return group;
		}

		/// <summary>
		/// Uses the base constructor without a title, so it has no heading and InitializeComponent
		/// isn't called. Its editor is built in the constructor body, where Grouping is read once.
		/// </summary>
		private sealed class DetailGroupingLayoutPage : DetailGroupingPageBase
		{
			private readonly LayoutCheckBoxGroup _layoutCheckBoxGroup;
			public DetailGroupingLayoutPage(ListDesigner designer) : base(designer)
			{
				_layoutCheckBoxGroup = new LayoutCheckBoxGroup(ServiceProvider,
					new GroupingWrapper(Grouping, Designer.Component as ReportItem), true, true);
				Controls.Add(_layoutCheckBoxGroup);
			}
		}

		/// <summary>
		/// Shared base for the list pages. It keeps the designer, its List and a
		/// PropertyItemProvider for the page's lifetime, and optionally adds a vertical stack
		/// layout.
		/// </summary>
		private class ListWizardPageBase : DesignerActionPage
		{
			private readonly ListDesigner designer;
			private readonly List reportItem;
			private readonly PropertyItemProvider _properties;

			/// <summary>
			/// Defaults to the stack layout, so every page built through this constructor stacks
			/// its controls vertically.
			/// </summary>
			protected ListWizardPageBase(ListDesigner designer) : this(designer, true)
			{
			}

			protected ListWizardPageBase(ListDesigner designer, bool useStackLayoutManager) :
				base(designer.ReportItem.Site, "")
			{
				this.designer = designer;
				reportItem = designer.ReportItem;
				// Created once per page from the item captured above. Properties and Grouping read
				// through it.
				_properties = PropertyItemProvider.Create(reportItem);
				if (useStackLayoutManager)
				{
					var stackLayoutManager = new StackLayoutManager(this, ServiceProvider)
						{Direction = StackLayoutDirection.Vertical};
					// The layout manager is kept in ComponentsToDispose, so it stays tied to this
					// page.
					ComponentsToDispose.Add(stackLayoutManager);
				}
			}

			protected List ReportItem => reportItem;
			protected ListDesigner Designer => designer;
			protected PropertyItemProvider Properties => _properties;
		}

		#endregion
	}
}
