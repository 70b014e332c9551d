using System;
using System.ComponentModel.Design;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Dashboard.Design.SmartPanels.Controls;
using GrapeCity.QuaveRen.Dashboard.Design.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources.Dashboard;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Dashboard.Design.SmartPanels.Sparkline
{
	using Resources = GrapeCity.QuaveRen.Design.Resources.Dashboard.Resources;
	/// <summary>
	/// This class represents the smart panel data output page. This page contains controls to set the data presentation for the sparkline chart.
	/// </summary>
	internal sealed class ChartDataOutputPage : ChartPageBase
	{
		/// <summary>
		/// Constructs a new instance of <see cref="ChartDataOutputPage"/>
		/// </summary>
		/// <param name="designer"><see cref="SparklineChartDesigner"/> that hosts the <see cref="ChartDataOutputPage"/>.</param>
		public ChartDataOutputPage(SparklineChartDesigner designer) : base(designer, "DataOutput_Panel") {
			InitializeControls();
		}

		/// <summary>
		/// Initializes the editor controls.
		/// </summary>
		private void InitializeControls() {
			using (new SuspendLayoutTransaction(this)) {
				ElementNameAndOutputEditor focusedEditor = new ElementNameAndOutputEditor(ServiceProvider, this.Designer, true, true);
				Controls.Add(focusedEditor);
			}
		}

		/// <summary>
		/// Lists the output choices as radio buttons, always including Yes and No; Auto and
		/// Contents Only appear only when the matching constructor flags are set.
		/// </summary>
		private sealed class ElementNameAndOutputEditor : VerticalPanel {
			RadioButtonEx autoOutputButton;
			RadioButtonEx yesOutputButton;
			RadioButtonEx noOutputButton;
			RadioButtonEx _contentsOnlyButton;
			TypedValueEditor nameEditor;

			readonly IServiceProvider _serviceProvider;
			readonly SparklineChartDesigner _designer;
			readonly ComponentProperty elementOutput;
			readonly bool hasAuto;
			readonly bool _hasContentsOnly;
			public ElementNameAndOutputEditor(IServiceProvider serviceProvider, SparklineChartDesigner designer, bool hasAutoOption, bool hasContentsOnlyOption) {
				if (serviceProvider == null) {
					throw new ArgumentNullException(nameof(serviceProvider));
				}

				if (designer == null) {
					throw new ArgumentNullException(nameof(designer));
				}

				_serviceProvider = serviceProvider;
				_designer = designer;
				hasAuto = hasAutoOption;
				_hasContentsOnly = hasContentsOnlyOption;
				// Reads and writes go through this wrapper rather than the item's property
				// directly, so every radio change is stored on the report item straight away.
				elementOutput = ComponentProperty.Create(_designer.ReportItem, "DataElementOutput");
				InitializeComponent();
			}

			private void InitializeComponent() {
				using (new SuspendLayoutTransaction(this)) {
					AutoSize = true;
					nameEditor = new TypedValueEditor(_serviceProvider, LayoutStyle.LabelAbove, Resources.ElementNameCaption, _designer.ReportItem, "DataElementName") {
						Dock = DockStyle.Top
					};
					Controls.Add(nameEditor);
					LabelEx outputLabel = new LabelEx(_serviceProvider) {
						Text = Resources.OutputCaption,
						Dock = DockStyle.Top
					};
					Controls.Add(outputLabel);
					if (hasAuto) {
						autoOutputButton = new RadioButtonEx(_serviceProvider) {
							Text = Resources.AutoLabel,
							Checked = Output == DataElementOutput.Auto
						};
						autoOutputButton.CheckedChanged += OutputChangedHandler;
						autoOutputButton.Margin = Utils.UpdateMarginByIndent(Padding.Empty, autoOutputButton.ControlInfo, 1);
						autoOutputButton.Dock = DockStyle.Top;
						Controls.Add(autoOutputButton);
					}

					yesOutputButton = new RadioButtonEx(_serviceProvider) {
						Text = Resources.YesLabel,
						Checked = Output == DataElementOutput.Output
					};
					yesOutputButton.CheckedChanged += OutputChangedHandler;
					yesOutputButton.Margin = Utils.UpdateMarginByIndent(Padding.Empty, yesOutputButton.ControlInfo, 1);
					yesOutputButton.Dock = DockStyle.Top;
					Controls.Add(yesOutputButton);
					noOutputButton = new RadioButtonEx(_serviceProvider) {
						Text = Resources.NoLabel,
						Checked = Output == DataElementOutput.NoOutput
					};
					noOutputButton.CheckedChanged += OutputChangedHandler;
					noOutputButton.Margin = Utils.UpdateMarginByIndent(Padding.Empty, noOutputButton.ControlInfo, 1);
					noOutputButton.Dock = DockStyle.Top;
					Controls.Add(noOutputButton);
					if (!_hasContentsOnly) return;
					_contentsOnlyButton = new RadioButtonEx(_serviceProvider) {
						Text = Resources.ContentOnlyButton,
						Checked = Output == DataElementOutput.ContentsOnly
					};
					_contentsOnlyButton.CheckedChanged += OutputChangedHandler;
					_contentsOnlyButton.Margin = Utils.UpdateMarginByIndent(Padding.Empty, _contentsOnlyButton.ControlInfo, 1);
					_contentsOnlyButton.Indentions = 1;
					_contentsOnlyButton.Dock = DockStyle.Top;
					Controls.Add(_contentsOnlyButton);
				}
			}

			/// <summary>
			/// Casts whatever the wrapper returns to DataElementOutput, so the stored value must be
			/// one of that enum's members or the cast throws.
			/// </summary>
			private DataElementOutput Output {
				get {
					return (DataElementOutput)elementOutput.GetValue();
				}
				set {
					elementOutput.SetValue(value);
				}
			}

			/// <summary>
			/// Shared by every button, and it runs both for the button being cleared and for the
			/// one being checked. Yes and No are tested first, and the optional buttons are
			/// null-checked because they exist only when their flags were set. If no button is
			/// checked, nothing is written.
			/// </summary>
			void OutputChangedHandler(object sender, EventArgs e) {
				if (yesOutputButton.Checked) {
					Output = DataElementOutput.Output;
				} else if (noOutputButton.Checked) {
					Output = DataElementOutput.NoOutput;
				} else if (autoOutputButton != null && autoOutputButton.Checked) {
					Output = DataElementOutput.Auto;
				} else if (_contentsOnlyButton != null && _contentsOnlyButton.Checked) {
					Output = DataElementOutput.ContentsOnly;
				}
			}
		}
	}

	/// <summary>
	/// This class represents the smart panel data page. This page contains controls to set series and groups for the sparkline chart.
	/// </summary>
	internal sealed class ChartDataPage : ChartPageBase {
		/// <summary>
		/// Constructs a new instance of <see cref="ChartDataPage"/>
		/// </summary>
		/// <param name="designer"><see cref="SparklineChartDesigner"/> that hosts the <see cref="ChartDataPage"/>.</param>
		public ChartDataPage(SparklineChartDesigner designer) : base(designer, "Data_Panel") {
			InitializeControls();
		}

		/// <summary>
		/// Initializes the editor controls.
		/// </summary>
		void InitializeControls() {
			// Always takes the first row grouping, so CustomData must hold at least one
			// DataRowGrouping before this page is built, or indexing throws.
			Grouping grouping = Designer.ReportItem.CustomData.DataRowGroupings[0].Grouping;

			using (new SuspendLayoutTransaction(this, true)) {
				this.Controls.Add(
					new TypedValueEditor(
						this.ServiceProvider,
						LayoutStyle.LabelAbove,
						Resources.SparklineSmartPanelSeriesValueLabel,
						this.Designer.ReportItem,
						"SeriesValue"));

				// The groups editor edits the first row grouping in place, so group changes go
				// straight to the report item.
				Control groupsEditor = DesignerActionContainersFactory.CreateGroupsEditor(
						this.ServiceProvider, grouping, this.Designer.ReportItem, Resources.SparklineSmartPanelGroupEditorLabel);
				// Fill lets the groups editor take up the space left below the series value
				// editor.
				groupsEditor.Dock = DockStyle.Fill;
				this.Controls.Add(groupsEditor);
			}
		}
	}

	/// <summary>
	/// This class represents the smart panel filters page. This page contains controls to set filters for the sparkline chart.
	/// </summary>
	internal sealed class ChartFiltersPage : FiltersPageBase {

		/// <summary>
		/// Constructs a new instance of <see cref="ChartFiltersPage"/>.
		/// </summary>
		/// <param name="designer"><see cref="SparklineChartDesigner"/> that hosts the <see cref="ChartFiltersPage"/>.</param>
		public ChartFiltersPage(SparklineChartDesigner designer) : base(designer.ReportItem.Site, new CustomDataFiltersPropertyProvider(designer.ReportItem)) {
		}
	}

	/// <summary>
	/// This class represents the smart panel general page. This page contains controls to set general settings for the sparkline chart.
	/// </summary>
	internal class ChartGeneralPage : ChartPageBase {
		/// <summary>
		/// Constructs a new instance of <see cref="ChartGeneralPage"/>
		/// </summary>
		/// <param name="designer"><see cref="SparklineChartDesigner"/> that hosts the <see cref="ChartGeneralPage"/>.</param>
		public ChartGeneralPage(SparklineChartDesigner designer) : base(designer, "General_Panel") {
			InitializeControls();
		}

		/// <summary>
		/// Initializes the editor controls.
		/// </summary>
		private void InitializeControls() {
			using (new SuspendLayoutTransaction(this, true)) {
				Control nameEditor = CreateReportItemNameEditor(this.Designer.ReportItem);
				nameEditor.Dock = DockStyle.Fill;
				this.Controls.Add(nameEditor);
				this.Controls.Add(new TypedValueEditor(this.ServiceProvider,
					LayoutStyle.LabelAbove,
					Resources.SparklineSmartPanelTooltipLabel,
					this.Designer.ReportItem,
					"ToolTip") {
				});
				this.Controls.Add(new DataSetNameEditor(this.ServiceProvider, Designer.ReportItem));
			}
		}

		private sealed class DataSetNameEditor : VerticalPanel {
			LabelEx lblDataSetName;
			ComboBoxEx cbDataSetName;

			readonly IServiceProvider _serviceProvider;
			readonly CustomReportItem _reportItem;

			/// <summary>
			/// Constructs a new instance of <see cref="DataSetNameEditor"/> class.
			/// </summary>
			public DataSetNameEditor(IServiceProvider serviceProvider, CustomReportItem reportItem) {
				if (serviceProvider == null) {
					throw new ArgumentNullException(nameof(serviceProvider));
				}
				if (reportItem == null) {
					throw new ArgumentNullException(nameof(reportItem));
				}
				_serviceProvider = serviceProvider;
				_reportItem = reportItem;

				InitializeComponent();
				InitializeDataSetsCombo();
			}

			void InitializeComponent() {
				using (new SuspendLayoutTransaction(this)) {
					AutoSize = true;

					lblDataSetName = new LabelEx(_serviceProvider) { Dock = DockStyle.Top };
					lblDataSetName.Text = Resources.SparklineSmartPanelDatasetNameLabel;

					cbDataSetName = new ComboBoxEx(_serviceProvider) { Dock = DockStyle.Fill };
					cbDataSetName.Validated += cbDataSetName_Validated;
					cbDataSetName.SelectedIndexChanged += cbDataSetName_SelectedIndexChanged;
					Controls.Add(lblDataSetName);
					Controls.Add(cbDataSetName);
				}
			}

			/// <summary>
			/// Lists every data set in the host report and then shows the item's current data-set
			/// name. A null name becomes an empty string, and a name that matches no data set still
			/// appears as typed text.
			/// </summary>
			void InitializeDataSetsCombo() {
				string currentDataSetName = _reportItem.CustomData.DataSetName;
				PageReport currentReport = GetCurrentReport();

				using (new SuspendLayoutTransaction(cbDataSetName)) {

					// When there is no host, no root PageReport, or no DataSets collection, the
					// list stays empty and only the current name is shown.
					if (currentReport != null && currentReport.Report != null && currentReport.Report.DataSets != null) {
						for (int i = 0; i < currentReport.Report.DataSets.Count; i++) {
							IDataSet currentDataSet = currentReport.Report.DataSets[i];
							cbDataSetName.Items.Add(currentDataSet.Name);
						}
					}

					// The handlers are already attached by now, so setting Text here can raise
					// SelectedIndexChanged and write the same name back.
					cbDataSetName.Text = currentDataSetName ?? "";
				}
			}

			/// <summary>
			/// Handles <see cref="ComboBoxEx.Validated"/> event.
			/// </summary>
			void cbDataSetName_Validated(object sender, EventArgs e) {
				// Validated catches names typed by hand, which SelectedIndexChanged would not
				// raise.
				SetDataSetNameOnChart();
			}

			/// <summary>
			/// Handles <see cref="ComboBoxEx.SelectedIndexChanged"/> event.
			/// </summary>
			void cbDataSetName_SelectedIndexChanged(object sender, EventArgs e) {
				SetDataSetNameOnChart();
			}

			/// <summary>
			/// Writes the combo text exactly as shown, so an empty box sets the name to an empty
			/// string rather than null.
			/// </summary>
			void SetDataSetNameOnChart() {
				_reportItem.CustomData.DataSetName = cbDataSetName.Text;
			}

			/// <summary>
			/// Returns null when the designer host is missing or its root component is not a
			/// PageReport.
			/// </summary>
			PageReport GetCurrentReport() {
				var host = _serviceProvider.GetService(typeof(IDesignerHost)) as IDesignerHost;
				if (host == null)
					return null;

				var report = host.RootComponent as PageReport;
				if (report == null)
					return null;
				return report;
			}
		}
	}

	/// <summary>
	/// This class represents the smart panel navigation page. This page contains controls to set document map for the sparkline chart. 
	/// </summary>
	internal class ChartNavigationPage : ChartPageBase {
		/// <summary>
		/// Constructs a new instance of <see cref="ChartNavigationPage"/>
		/// </summary>
		/// <param name="designer"><see cref="SparklineChartDesigner"/> that hosts the <see cref="ChartNavigationPage"/>.</param>
		public ChartNavigationPage(SparklineChartDesigner designer) : base(designer, "Navigation_Panel") {
			InitializeControls();
		}

		/// <summary>
		/// Initializes the editor controls.
		/// </summary>
		private void InitializeControls() {
			using (new SuspendLayoutTransaction(this, true)) {
				this.Controls.Add(new TypedValueEditor(this.ServiceProvider,
					LayoutStyle.LabelAbove,
					Resources.SparklineSmartPanelDocumentMapLabel,
					this.Designer.ReportItem,
					"Label"));
				this.Controls.Add(new TypedValueEditor(this.ServiceProvider,
					LayoutStyle.LabelAbove,
					Resources.SparklineSmartPanelBookmarkIDLabel,
					this.Designer.ReportItem,
					"Bookmark"));
			}
		}
	}

	/// <summary>
	/// The base class for the Smart Panel pages of the sparkline chart.
	/// </summary>
	internal class ChartPageBase : DesignerActionPage {

		private readonly SparklineChartDesigner _designer;

		/// <summary>
		/// Creates an instance of <see cref="ChartPageBase"/> using <see cref="SparklineChartDesigner"/> and helpId.
		/// </summary>
		/// <param name="designer"><see cref="SparklineChartDesigner"/> that hosts the <see cref="ChartPageBase"/> pages.</param>
		/// <param name="panelName">The help id for pages which is used as help context ids.</param>
		protected ChartPageBase(SparklineChartDesigner designer, string panelName)
			: base(designer.ReportItem.Site, panelName) {
			_designer = designer;
		}

		/// <summary>
		/// Gets <see cref="SparklineChartDesigner"/> that hosts the pages.
		/// </summary>
		public SparklineChartDesigner Designer => _designer;

		/// <summary>
		/// Every page stacks its child controls with the vertical flow layout, whatever layout the
		/// base page would otherwise use.
		/// </summary>
		public override System.Windows.Forms.Layout.LayoutEngine LayoutEngine
		{
			get { return VerticalFlowLayoutEngine.Instance; }
		}

	}

	/// <summary>
	/// Class with methods to construct wizard (smart panel) for <see cref="SparklineChartDesigner"/>.
	/// </summary>
	internal static class ChartSmartPanelBuilder {
		/// <summary>
		/// Creates a wizard for <see cref="SparklineChartDesigner"/> to be used in the SmartPanel.
		/// </summary>
		/// <param name="designer"><see cref="SparklineChartDesigner"/> the wizard to be created for.</param>
		/// <returns>An instance of <see cref="IWizardNavigator"/> that contains general settings pages
		/// for the designer.</returns>
		public static IWizardNavigator CreateHomePageWizard(SparklineChartDesigner designer) {
			// The item's Site serves as the service provider for the wizard and all its pages, so
			// the item must be sited.
			IServiceProvider serviceProvider = designer.ReportItem.Site;
			// Pages appear in the order they are added below, so reordering these calls reorders
			// the wizard.
			IWizardNavigator result = WizardStep.CreateaWizardNavigator(null, null, serviceProvider);

			result.Steps.Add(new WizardStep(result, new ChartGeneralPage(designer),
				Resources.SparklineSmartPanelGeneralPageTitle, Resources.SparklineSmartPanelGeneralTitle,
				Resources.General_16));

			result.Steps.Add(new WizardStep(result, new ChartDataPage(designer),
				Resources.SparklineSmartPanelDataPageTitle, Resources.SparklineSmartPanelDataTitle,
				Resources.Data_16));
			result.Steps.Add(new WizardStep(result, new ChartAppearancePage(designer),
				Resources.SparklineSmartPanelAppearancePageTitle, Resources.SparklineSmartPanelAppearanceTitle,
				Resources.Appearance_16));
			result.Steps.Add(new WizardStep(result, new ChartVisibilityPage(designer),
				Resources.SparklineSmartPanelVisibilityPageTitle, Resources.SparklineSmartPanelVisibilityTitle,
				Resources.Visibility_16));
			result.Steps.Add(new WizardStep(result, new ChartNavigationPage(designer),
				Resources.SparklineSmartPanelNavigationPageTitle, Resources.SparklineSmartPanelNavigationTitle,
				Resources.Navigation_16));
			result.Steps.Add(new WizardStep(result, new ChartFiltersPage(designer),
				Resources.SparklineSmartPanelFiltersPageTitle, Resources.SparklineSmartPanelFiltersTitle,
				Resources.Filters_16));
			result.Steps.Add(new WizardStep(result, new ChartSortingPage(designer),
				Resources.SparklineSmartPanelSortingPageTitle, Resources.SparklineSmartPanelSortingTitle,
				Resources.Sorting_16));
			result.Steps.Add(new WizardStep(result, new ChartDataOutputPage(designer),
				Resources.SparklineSmartPanelDataOutputPageTitle, Resources.SparklineSmartPanelDataOutputTitle,
				Resources.Data_Output_16));
			return result;
		}

		/// <summary>
		/// Creates a wizard with one page for <see cref="SparklineChartDesigner"/> to be used in the SmartPanel.
		/// </summary>
		/// <param name="designer"><see cref="SparklineChartDesigner"/> the wizard to be created for.</param>
		/// <returns>An instance of <see cref="IWizardNavigator"/> that contains data settings page
		/// for the designer.</returns>
		public static IWizardNavigator CreateGroupEditPageWizard(SparklineChartDesigner designer) {
			IServiceProvider serviceProvider = designer.ReportItem.Site;
			var wizard = WizardStep.CreateaWizardNavigator(null, null, serviceProvider);
			wizard.Steps.Add(new WizardStep(wizard, new ChartDataPage(designer),
				Resources.SparklineSmartPanelDataPageTitle, Resources.SparklineSmartPanelDataTitle,
				Resources.Data_16));
			return wizard;
		}

		/// <summary>
		/// This single-page wizard reuses the Data_16 icon, not Filters_16 as the home wizard does.
		/// </summary>
		public static IWizardNavigator CreateFiltersPageWizard(SparklineChartDesigner designer) {
			IServiceProvider serviceProvider = designer.ReportItem.Site;
			var wizard = WizardStep.CreateaWizardNavigator(null, null, serviceProvider);
			wizard.Steps.Add(new WizardStep(wizard, new ChartFiltersPage(designer),
				Resources.SparklineSmartPanelFiltersPageTitle, Resources.SparklineSmartPanelFiltersTitle,
				Resources.Data_16));
			return wizard;
		}
	}

	/// <summary>
	/// This class represents the smart panel sorting page. This page contains controls to set sorting options for the sparkline chart.
	/// </summary>
	internal sealed class ChartSortingPage : ChartPageBase {
		/// <summary>
		/// Constructs a new instance of <see cref="ChartSortingPage"/>
		/// </summary>
		/// <param name="designer"><see cref="SparklineChartDesigner"/> that hosts the <see cref="ChartSortingPage"/>.</param>
		public ChartSortingPage(SparklineChartDesigner designer) : base(designer, "Sorting_Panel") {
			InitializeControls();
		}

		/// <summary>
		/// Initializes the editor controls.
		/// </summary>
		private void InitializeControls() {
			// Edits the sorting of the first row grouping, so at least one grouping must exist, as
			// on the data page.
			SortByCollection sorting = Designer.ReportItem.CustomData.DataRowGroupings[0].Sorting;
			using (new SuspendLayoutTransaction(this)) {
				// Create sorting editor
				Control sortingContainer =
					DesignerActionContainersFactory.CreateSortingEditor(ServiceProvider, sorting, Designer.ReportItem);

				// Layout is suspended while Dock changes, so the editor is laid out once after it
				// is added.
				using (new SuspendLayoutTransaction(sortingContainer)) {
					// Take editor and scroll area fill up available space
					sortingContainer.Dock = DockStyle.Fill;
				}

				// Add sorting editor to scrollable area
				Controls.Add(sortingContainer);
			}
		}
	}

	/// <summary>
	/// This class represents the smart panel visibility page. This page contains controls to set conditions to visibility the sparkline chart.
	/// </summary>
	internal class ChartVisibilityPage : ChartPageBase {
		/// <summary>
		/// Constructs a new instance of <see cref="ChartVisibilityPage"/>
		/// </summary>
		/// <param name="designer"><see cref="SparklineChartDesigner"/> that hosts the <see cref="ChartVisibilityPage"/>.</param>
		public ChartVisibilityPage(SparklineChartDesigner designer) : base(designer, "Visibility_Panel") {
			InitializeControls();
		}

		/// <summary>
		/// Initializes the editor controls.
		/// </summary>
		private void InitializeControls() {
			using (new SuspendLayoutTransaction(this, true)) {
				Controls.Add(new VisibilityEditor(ServiceProvider, new GrapeCity.QuaveRen.Design.DdrDesigner.Tools.VisibilityWrapper(Designer.ReportItem.Visibility, Designer.ReportItem)));
			}
		}
	}
}
