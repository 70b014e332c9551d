/*
 * Adds design-surface support for a chart report control. Initialize wraps the control in four
 * designer-owned collections. PreFilterProperties then swaps the control's Series, ChartAreas,
 * Legends and Titles entries for descriptors that read those wrappers. The context-menu verbs and
 * the internal Open methods all go through ShowChartUI, which runs one UI command on a fresh
 * SharpGraph. Every caller except save wraps that call in change notifications so the host records
 * the edit. Customize and clear also listen for the chart's dirty event while the UI runs, so the
 * root report designer refreshes.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Chart;
using GrapeCity.QuaveRen.Chart.Win;
using GrapeCity.QuaveRen.Design.ArDesigner.Dialogs;
using GrapeCity.QuaveRen.Data;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Win.Services;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Designers
{
	/// <summary>
	/// Represents custom designer for <see cref="ChartControl"/> report control.
	/// </summary>
	[EditorBrowsableAttribute(EditorBrowsableState.Never)]
	public sealed class ReportChartDesigner : ReportControlDesigner
	{
		/// <summary>
		/// Built once, on the first read of Verbs, and reused by every later read.
		/// </summary>
		DesignerVerbCollection verbs;

		#region Service Properties
		private IARDesignerService _eudService;
		/// <summary>
		/// The service is cached only once found: if GetService returns null, the field stays null
		/// and the next access asks the site again.
		/// </summary>
		private IARDesignerService EudService
		{
			get
			{
				if (_eudService == null)
					_eudService = GetService(typeof(IARDesignerService)) as IARDesignerService;
				return _eudService;
			}
		}
		#endregion Service Properties

		#region Open Dialog in Code
		/// <summary>
		/// Subscribes to SetDirtyFired only while the customize UI is open, so each dirty signal
		/// from inside the dialog refreshes the report designer.
		/// </summary>
		internal void OpenCustomize()
		{
			IComponentChangeService service = GetService(typeof(IComponentChangeService)) as IComponentChangeService;
			ChartControl chart = this.Component as ChartControl;

			if (chart != null)
			{
				// Removing with a new delegate instance later still works, because delegate
				// equality compares the target and the method.
				chart.SetDirtyFired += new EventHandler(OnChartDirtyFired);

				if (service != null)
					service.OnComponentChanging(chart, null);

				ShowChartUI(chart, null, UICommand.Customize);

				if (service != null)
					service.OnComponentChanged(chart, null, null, null);

				chart.SetDirtyFired -= new EventHandler(OnChartDirtyFired);
			}
		}
		/// <summary>
		/// Unlike customize, the wizard gets the designer host and runs with no dirty-event
		/// subscription.
		/// </summary>
		internal void OpenWizard()
		{
			IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;
			IComponentChangeService service = GetService(typeof(IComponentChangeService)) as IComponentChangeService;
			ChartControl chart = this.Component as ChartControl;

			if (chart != null)
			{
				if (service != null)
					service.OnComponentChanging(chart, null);

				ShowChartUI(chart, host, UICommand.Wizard);

				if (service != null)
					service.OnComponentChanged(chart, null, null, null);
			}
		}
		#endregion Open Dialog in Code

		/// <summary>
		/// Runs when a new chart is placed on the surface; the SetDesignMode command is wrapped in
		/// change notifications, like the other edits.
		/// </summary>
		public override void InitializeNewComponent(IDictionary defaultValues)
		{
			base.InitializeNewComponent(defaultValues);

			IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;
			IComponentChangeService service = GetService(typeof(IComponentChangeService)) as IComponentChangeService;
			ChartControl chart = this.Component as ChartControl;

			if (chart != null)
			{
				if (service != null)
					service.OnComponentChanging(chart, null);

				ShowChartUI(chart, host, UICommand.SetDesignMode);

				if (service != null)
					service.OnComponentChanged(chart, null, null, null);
			}
		}
		/// <summary>
		/// Each call builds a new SharpGraph over the control's core chart, so no UI state is kept
		/// between commands.
		/// </summary>
		private static void ShowChartUI(ChartControl control, IDesignerHost host, UICommand command)
		{
			SharpGraph graph = new SharpGraph(control.CoreChart);
			// The canvas factory gets true for its second argument only when the control's
			// compatibility mode is QuaveRen14.
			graph.SetCanvasFactory(graphics => new ChartCanvasFactory().CreateCanvas(graphics,
				control.CompatibilityMode == CompatibilityModes.QuaveRen14, null
			));

			// ParentHost is set before DoCommand, so the command runs against this control.
			graph.ParentHost = control;
			// A null host selects the DoCommand overload without a host, which every verb except
			// the wizard and design-mode setup uses.
			if (host != null)
				graph.DoCommand(command, host);
			else
				graph.DoCommand(command);

			// Repaints the chart after the command has changed it.
			graph.Invalidate();
		}
		/// <summary>
		/// The wrappers are built before base.Initialize. If the component is not a ChartControl,
		/// they are built around null.
		/// </summary>
		public override void Initialize(IComponent component)
		{
			var control = component as ChartControl;
			seriesCollection = new SeriesCollection(control);
			chartAreasCollection = new ChartAreasCollection(control);
			legendsCollection = new LegendsCollection(control);
			titlesCollection = new TitlesCollection(control);
			base.Initialize(component);
		}
		/// <summary>
		/// Each of the four blocks copies the category and description from the existing
		/// descriptor, then replaces it. The category and description variables are not reset
		/// between blocks, so a value found earlier stays in place when a later property lacks that
		/// attribute.
		/// </summary>
		protected override void PreFilterProperties(IDictionary properties)
		{
			base.PreFilterProperties(properties);

			Attribute category = null, description = null;
			if (properties.Contains("Series"))
			{
				foreach (Attribute at in ((PropertyDescriptor)properties["Series"]).Attributes)
				{
					if (at is CategoryAttribute)
						category = at;
					if (at is DescriptionAttribute)
						description = at;
				}
				// The old entry is removed first, so the same key now holds the designer-built
				// descriptor.
				properties.Remove("Series");
				// The descriptor is bound to the designer type, so it reads the designer's private
				// Series wrapper. BrowsableAttribute.Yes shows it in the grid despite the private
				// property's Browsable(false). Content visibility makes the serializer write the
				// items rather than the reference.
				properties["Series"] = TypeDescriptor.CreateProperty(typeof(ReportChartDesigner), "Series", typeof(SeriesCollection),
					new Attribute[] {
						BrowsableAttribute.Yes,
						new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Content),
						category,
						description
					});
			}

			if (properties.Contains("ChartAreas"))
			{
				foreach (Attribute at in ((PropertyDescriptor)properties["ChartAreas"]).Attributes)
				{
					if (at is CategoryAttribute)
						category = at;
					if (at is DescriptionAttribute)
						description = at;
				}
				properties.Remove("ChartAreas");
				properties["ChartAreas"] = TypeDescriptor.CreateProperty(typeof(ReportChartDesigner), "ChartAreas", typeof(ChartAreasCollection),
					new Attribute[] {
						BrowsableAttribute.Yes,
						new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Content),
						category,
						description
					});
			}

			if (properties.Contains("Legends"))
			{
				foreach (Attribute at in ((PropertyDescriptor)properties["Legends"]).Attributes)
				{
					if (at is CategoryAttribute)
						category = at;
					if (at is DescriptionAttribute)
						description = at;
				}
				properties.Remove("Legends");
				properties["Legends"] = TypeDescriptor.CreateProperty(typeof(ReportChartDesigner), "Legends", typeof(LegendsCollection),
					new Attribute[] {
						BrowsableAttribute.Yes,
						new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Content),
						category,
						description
					});
			}

			if (properties.Contains("Titles"))
			{
				foreach (Attribute at in ((PropertyDescriptor)properties["Titles"]).Attributes)
				{
					if (at is CategoryAttribute)
						category = at;
					if (at is DescriptionAttribute)
						description = at;
				}
				properties.Remove("Titles");
				properties["Titles"] = TypeDescriptor.CreateProperty(typeof(ReportChartDesigner), "Titles", typeof(TitlesCollection),
					new Attribute[] {
						BrowsableAttribute.Yes,
						new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Content),
						category,
						description
					});
			}
		}
		/// <summary>
		/// Gets a collection of designer actions (context menu commands) supported by this designer.
		/// </summary>
		public override DesignerVerbCollection Verbs
		{
			get
			{
				// The order of the Add calls sets the menu order: clear, load, save as, customize,
				// wizard, data source.
				if (verbs == null)
				{
					verbs = new DesignerVerbCollection();
					DesignerVerb verb;
					verb = new DesignerVerb(CommonResources.CHARTVERBCLEARCHART, OnNewChart);
					verbs.Add(verb);
					verb = new DesignerVerb(CommonResources.CHARTVERBLOAD, OnLoadXML);
					verbs.Add(verb);
					verb = new DesignerVerb(CommonResources.CHARTVERBSAVEAS, OnSaveXML);
					verbs.Add(verb);
					verb = new DesignerVerb(CommonResources.CHARTVERBCUSTOMIZE, OnCustomize);
					verbs.Add(verb);
					verb = new DesignerVerb(CommonResources.CHARTVERBWIZARD, OnWizard);
					verbs.Add(verb);
					verb = new DesignerVerb(CommonResources.CHARTVERBDATASOURCE, OnDataSource);
					verbs.Add(verb);
				}
				return verbs;
			}
		}
		/// <summary>
		/// After loading a file, it raises an extra changing/changed pair naming the AutoRefresh
		/// property, then a general changed event, and finally refreshes the root report designer.
		/// </summary>
		private void OnLoadXML(object sender, EventArgs e)
		{
			ChartControl chart = this.Component as ChartControl;
			IComponentChangeService service = GetService(typeof(IComponentChangeService)) as IComponentChangeService;

			if (chart != null)
			{
				if (service != null)
				{
					service.OnComponentChanging(chart, null);
				}

				ShowChartUI(chart, null, UICommand.LoadXmlFile);

				if (service != null)
				{
					// The AutoRefresh descriptor may be null, in which case the pair is raised
					// with no property named.
					PropertyDescriptor prop = TypeDescriptor.GetProperties(chart)["AutoRefresh"];
					service.OnComponentChanging(chart, prop);
					service.OnComponentChanged(chart, prop, null, null);

					service.OnComponentChanged(chart, null, null, null);
				}
				IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;
				if (host != null)
				{
					IDesigner designer = host.GetDesigner(host.RootComponent);
					var rptDesigner = designer as ReportDesigner.ReportDesigner;
					if (rptDesigner != null)
						rptDesigner.RefreshDesigner();
				}
			}
		}
		/// <summary>
		/// Clears the chart after a confirmation whose default button is Cancel; any answer other
		/// than OK returns before any change notification.
		/// </summary>
		private void OnNewChart(object sender, EventArgs e)
		{
			ChartControl chart = this.Component as ChartControl;
			IComponentChangeService service = GetService(typeof(IComponentChangeService)) as IComponentChangeService;

			if (chart != null)
			{
				if (
					MessageBox.Show(CommonResources.CLEARCHARTMESSAGEBOX,
										CommonResources.CLEARCHARTCAPTION,
										MessageBoxButtons.OKCancel,
										MessageBoxIcon.Warning,
										MessageBoxDefaultButton.Button2) != System.Windows.Forms.DialogResult.OK
					)
					return;

				chart.SetDirtyFired += new EventHandler(OnChartDirtyFired);

				if (service != null)
					service.OnComponentChanging(chart, null);

				ShowChartUI(chart, null, UICommand.New);

				if (service != null)
					service.OnComponentChanged(chart, null, null, null);

				chart.SetDirtyFired -= new EventHandler(OnChartDirtyFired);
			}
		}
		/// <summary>
		/// Saving only writes the chart out, so no change notifications are raised.
		/// </summary>
		private void OnSaveXML(object sender, EventArgs e)
		{
			ChartControl chart = this.Component as ChartControl;
			if (chart != null)
				ShowChartUI(chart, null, UICommand.SaveXmlFile);
		}
		/// <summary>
		/// Refreshes the root report designer whenever the chart reports itself dirty. It is
		/// attached only while customize or clear is running.
		/// </summary>
		private void OnChartDirtyFired(object sender, EventArgs e)
		{
			IDesignerHost host = base.Component.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
			if (host != null)
			{
				IDesigner designer = host.GetDesigner(host.RootComponent);
				var rptDesigner = designer as ReportDesigner.ReportDesigner;
				if (rptDesigner != null)
					rptDesigner.RefreshDesigner();
			}
		}
		private void OnCustomize(object sender, EventArgs e)
		{
			OpenCustomize();
		}
		private void OnWizard(object sender, EventArgs e)
		{
			OpenWizard();
		}
		/// <summary>
		/// The EudService gets the first chance to handle the click. Only if it is missing or
		/// leaves isHandled false does the built-in dialog open.
		/// </summary>
		private void OnDataSource(object sender, EventArgs e)
		{
			ChartControl chart = this.Component as ChartControl;
			if (chart == null) return;

			bool isHandled = false;
			if (EudService != null)
				EudService.OnChartDataSourceClicked(chart, out isHandled);

			if (isHandled) return;

			// Without an IUIService on the site, no dialog can be shown, so the click does
			// nothing.
			IUIService window = base.Component.Site.GetService(typeof(IUIService)) as IUIService;
			if (window == null) return;

			IARDesignerService cultureService = base.Component.Site.GetService(typeof(IARDesignerService)) as IARDesignerService;
			// The third argument is true only when the site has no IARDesignerService. The dialog
			// starts from the chart's current data source.
			DatasourceDialog dialog = new DatasourceDialog(chart, window, cultureService == null)
			{
				Text = CommonResources.CHARTDATASOURCETITLE,
				DataSource = chart.DataSource
			};

			if (window.ShowDialog(dialog) == DialogResult.OK)
			{
				// The value is set through the property descriptor rather than directly, so the
				// designer host is notified of the change.
				PropertyDescriptor prop = TypeDescriptor.GetProperties(chart)["DataSource"];
				if (prop == null) return;
				prop.SetValue(chart, dialog.DataSource);

				// Only a SQL data source with a non-empty connection string leads to a credentials
				// prompt; every other source stops after the assignment.
				if (!(chart.DataSource is SqlDBDataSource dataSource)) return;
				if (string.IsNullOrEmpty(dataSource.ConnectionString)) return;
				// The provider gets a temporary page-report data source named "SQL DataSource"
				// that carries only the connection string.
				var credentials = (GetService(typeof(ICredentialsProvider)) as ICredentialsProvider).GetCredentials(
					new PageReportModel.DataSource
					{
						Name = "SQL DataSource",
						ConnectionProperties = new PageReportModel.ConnectionProperties
						{
							ConnectString = dataSource.ConnectionString
						}
					});
				// A null result from the provider leaves no credentials saved on the chart.
				if (credentials == null) return;
				chart.SaveDataSourceCredentials(credentials?.UserName, credentials?.Password);
			}
		}
		#region Properties
		/// <summary>
		/// Private and hidden here; the grid reaches it only through the descriptor that
		/// PreFilterProperties creates on the designer type.
		/// </summary>
		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Content)]
		[Browsable(false)]
		private SeriesCollection Series
		{
			get { return seriesCollection; }
		}
		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Content)]
		[Browsable(false)]
		private ChartAreasCollection ChartAreas
		{
			get { return chartAreasCollection; }
		}
		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Content)]
		[Browsable(false)]
		private LegendsCollection Legends
		{
			get { return legendsCollection; }
		}
		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Content)]
		[Browsable(false)]
		private TitlesCollection Titles
		{
			get { return titlesCollection; }
		}
		#endregion Properties
		#region Properties Collections
		/// <summary>
		/// Wrappers over the chart control, set once in Initialize and returned unchanged by the
		/// private properties above.
		/// </summary>
		private SeriesCollection seriesCollection;
		private ChartAreasCollection chartAreasCollection;
		private LegendsCollection legendsCollection;
		private TitlesCollection titlesCollection;
		#endregion Properties Collections
	}
}
