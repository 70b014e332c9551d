/*
 * Builds and refreshes report explorer nodes for data-visualization charts, data sets and their
 * fields, and reacts to component changes raised by the designer. A chart node's children come
 * from its designer's parts, and the plot area carries its own axis and legend children. A data
 * set node is returned at once with a busy indicator while a thread-pool worker fetches the
 * schema, caches it and then builds typed field nodes from that cache; if the work cannot be
 * queued it runs on the calling thread. OnComponentChangedHandler inspects each change and either
 * rebuilds a subtree, queues an update, defers a page, or moves the selection after a collection
 * edit.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;
using System.Linq;
using System.Threading;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using DataSetDesigner = GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSet.DataSetDesigner;
using SlicersCollection = GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DesignReportSlicersCollection;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart;
using DvChart = GrapeCity.QuaveRen.PageReportModel.DV;

namespace GrapeCity.QuaveRen.Design.ReportExplorer
{
	internal partial class DdrExplorerModel : ExplorerModelBase
	{
#region ---------------------------- Component ----------------------------

		#region Methods

		/// <summary>
		/// Children are added in a fixed order: header, plot area, plots, global legend, footer.
		/// Missing parts are skipped, so a chart with only plots yields just the plot nodes. The
		/// list is returned read-only.
		/// </summary>
		private IEnumerable<IExplorerItem> CreateDvChartSubtree(DvChartDesigner designer)
		{
			List<IExplorerItem> result = new List<IExplorerItem>();
			if (designer.Header != null)
			{
				result.Add(WrapHeaderFooterFromDvChart(designer.Header, CommonResources.DvChartHeader, DvChartHeaderNodeImage));
			}
			if (designer.PlotArea != null)
			{
				result.Add(WrapPlotAreaFromDvChart(designer.PlotArea));
			}
			// An empty plot list adds nothing, and no placeholder node is created for it.
			List<PlotDesigner> plots = designer.Plots.ToList();
			if (plots != null && plots.Any())
			{
				result.AddRange(WrapPlotCollectionFromDvChart(plots));
			}
			if (designer.GlobalLegend != null)
			{
				result.Add(WrapGlobalLegendFromDvChart(designer.GlobalLegend));
			}
			if (designer.Footer != null)
			{
				result.Add(WrapHeaderFooterFromDvChart(designer.Footer, CommonResources.DvChartFooter, DvChartFooterNodeImage));
			}

			return result.AsReadOnly();
		}

		/// <summary>
		/// Header and footer nodes are leaves that share this helper; only the label and image
		/// passed in tell them apart.
		/// </summary>
		private IExplorerItem WrapHeaderFooterFromDvChart(HeaderFooterDesigner designer, string label, System.Drawing.Image image)
		{
			return CreateExplorerItem(label, NoItems, designer, false, image, true);
		}

		/// <summary>
		/// The plot area node holds axis nodes followed by legend nodes. It auto-expands only when
		/// at least one of them exists, so an empty plot area stays collapsed.
		/// </summary>
		private IExplorerItem WrapPlotAreaFromDvChart(PlotAreaDesigner designer)
		{
			List<IExplorerItem> plotAreaResult = new List<IExplorerItem>();
			List<AxisDesigner> axes = designer.Axes.ToList();
			if (axes != null && axes.Any())
			{
				plotAreaResult.AddRange(WrapAxisCollectionFromDvChart(axes));
			}
			List<LegendDesigner> legends = designer.Legends.ToList();
			if (legends != null && legends.Any())
			{
				plotAreaResult.AddRange(WrapLegendCollectionFromDvChart(legends));
			}
			var plotArea = CreateExplorerItem(CommonResources.DvChartPlotArea, plotAreaResult, designer, true, DvChartPlotAreaNodeImage, true);
			plotArea.AutoExpand = plotAreaResult.Any();
			return plotArea;
		}

		/// <summary>
		/// ToList forces every axis node to be built here, once, rather than again each time the
		/// result is enumerated.
		/// </summary>
		private IEnumerable<IExplorerItem> WrapAxisCollectionFromDvChart(IEnumerable<AxisDesigner> designers)
		{
			return designers.Cast<AxisDesigner>().Select(item =>
			{
				return WrapAxisFromDvChart(item);
			}).ToList().AsReadOnly();
		}
		/// <summary>
		/// The label comes from the axis designer's display name, so two axes with the same display
		/// name get the same label.
		/// </summary>
		private IExplorerItem WrapAxisFromDvChart(AxisDesigner axis)
		{
			return CreateExplorerItem(axis.GetDisplayName(), NoItems, axis, false, DvChartAxisNodeImage, true);
		}

		private IEnumerable<IExplorerItem> WrapLegendCollectionFromDvChart(IEnumerable<LegendDesigner> designers)
		{
			return designers.Cast<LegendDesigner>().Select(item =>
			{
				return WrapLegendFromDvChart(item);
			}).ToList().AsReadOnly();
		}
		private IExplorerItem WrapLegendFromDvChart(LegendDesigner legend)
		{
			return CreateExplorerItem(legend.GetDisplayName(), NoItems, legend, false, DvChartLegendNodeImage, true);
		}
		/// <summary>
		/// The global legend reuses the legend image and gets a fixed resource label rather than a
		/// display name.
		/// </summary>
		private IExplorerItem WrapGlobalLegendFromDvChart(GlobalLegendDesigner designer)
		{
			return CreateExplorerItem(CommonResources.DvChartGlobalLegend, NoItems, designer, false, DvChartLegendNodeImage, true);
		}

		/// <summary>
		/// Plot nodes are built eagerly and returned as a read-only list, like axes and legends.
		/// </summary>
		private IEnumerable<IExplorerItem> WrapPlotCollectionFromDvChart(IEnumerable<PlotDesigner> designers)
		{
			return designers.Cast<PlotDesigner>().Select(item =>
			{
				return WrapPlotFromDvChart(item);
			}).ToList().AsReadOnly();
		}
		private IExplorerItem WrapPlotFromDvChart(PlotDesigner plot)
		{
			return CreateExplorerItem(plot.GetDisplayName(), NoItems, plot, false, DvChartPlotNodeImage, true);
		}

		/// <summary>
		/// The node is returned before its fields exist. The busy indicator is set first, so the
		/// node shows as loading until PopulateFields, or the worker's error path, clears it.
		/// </summary>
		private IExplorerItem WrapDataSet(DataSource dataSource, IDataSet dataSet)
		{
			FOR_TESTS_ONLY_DataSetWrappingCount++;

			var dataSetItem = WrapDataSet(dataSet);

			dataSetItem.ShowBusyIndicator = true;

			AsyncPopulateFields(dataSetItem, dataSource, dataSet);

			return dataSetItem;
		}

		private void AsyncPopulateFields(ExplorerItemBase dataSetItem, DataSource dataSource, IDataSet dataSet)
		{
			// The caller's culture and UI culture are captured here and applied on the worker, so
			// schema lookup and field creation run under the same cultures as the thread that
			// started them.
			var cultureInfo = CultureInfo.CurrentCulture;
			var cultureInfoUI = CultureInfo.CurrentUICulture;
			bool isSuccess = false;
			try
			{
                // It is important to put ThreadPool.QueueUserWorkItem in try/catch block to handle the NotSupportedException.
                // This exception could occur when application (designer process) goes to shut down.
                // In such case it could be "Unable to queue items during shutdown". 
				// See more details in https://msdn.microsoft.com/en-us/library/system.threading.threadpool.queueuserworkitem(v=vs.110).aspx
				isSuccess = ThreadPool.QueueUserWorkItem(
					(o) =>
					{
						// The pooled thread's own cultures are saved so the finally block can
						// restore them before the thread goes back to the pool.
						var localCultureInfo = CultureInfo.CurrentCulture;
						var localCultureInfoUI = CultureInfo.CurrentUICulture;
						try
						{
							Thread.CurrentThread.CurrentCulture = cultureInfo;
							Thread.CurrentThread.CurrentUICulture = cultureInfoUI;

							PopulateFields(dataSetItem, dataSource, dataSet);
						}
						catch (Exception)
						{
							// Any failure while populating leaves the node without fields. Once
							// the model is disposed the node is left untouched; otherwise the
							// indicator is cleared so the node stops showing as busy.
							if (_isDisposed)
								// Anyway the worker thread has to stop as soon as possible.
								return;
							dataSetItem.ShowBusyIndicator = false;
						}
						finally
						{
							Thread.CurrentThread.CurrentCulture = localCultureInfo;
							Thread.CurrentThread.CurrentUICulture = localCultureInfoUI;
						}

					});
			}
			catch (NotSupportedException)
			{
			}
			// isSuccess stays false when queuing threw NotSupportedException or returned false.
			// The synchronous call below has no catch, so an exception there reaches the caller of
			// WrapDataSet.
			if (!isSuccess)
			{
				// Quering a schema from the data source might perform a long running task.
				// In this case using async approach is prefarable.
				// If async operation could not be initiated, do it inside this (UI) thread.
				PopulateFields(dataSetItem, dataSource, dataSet);
			}
		}
		
		/// <summary>
		/// The order matters. Credentials are read first, with an empty pair when none are cached.
		/// The schema is then fetched and stored in the cache, which can store null when no
		/// provider exists. WrapFields reads the schema back from that cache, not from the local
		/// variable. Children are assigned before the indicator is cleared. This can run on a
		/// worker thread.
		/// </summary>
		private void PopulateFields(ExplorerItemBase dataSetItem, DataSource dataSource, IDataSet dataSet)
		{
			if (_isDisposed)
				return;

			var credentials = CredentialsCacheService.GetCredentials(dataSource) ?? new Credentials(null, null);
			var dataSourceSchema = SchemaProvider?.GetSchema(dataSource, dataSet, credentials);

			SchemaCacheService?.SetSchema(dataSet, dataSourceSchema);

			dataSetItem.Children = WrapFields(dataSet);
            dataSetItem.ShowBusyIndicator = false;
        }

		/// <summary>
		/// With no cache service the node gets no children. Otherwise every field in the data set
		/// becomes one node, in field order. For example, a field "Amount" matched to a schema
		/// field "amount" of type decimal is typed decimal, and an unmatched field is typed object.
		/// </summary>
		private IEnumerable<IExplorerItem> WrapFields(IDataSet dataSet)
		{
			var cachedSchemaProvider = SchemaCacheService;
			if (cachedSchemaProvider == null)
				return new IExplorerItem[] { };

			var schema = cachedSchemaProvider.GetSchema(dataSet);
			return ((IBaseDataSet)dataSet).Fields.Cast<PageReportModel.Field>().Select(field =>
			{
				ISchemaField schemaField;
				SchemaFieldImp dataSetField;
				if ((schema != null) && ((schemaField = FindSchemaField(schema, field)) != null))
				{
					dataSetField = new SchemaFieldImp(dataSet, field.Name, schemaField.DataType);
				}
				else
				{
					dataSetField = new SchemaFieldImp(dataSet, field.Name, typeof(object));
				}

				// Each field node gets its own transparent copy of the field image rather than
				// sharing one instance.
				return CreateExplorerItem(field.Name, NoItems, dataSetField, true, FieldNodeImage.MakeTransparentCopy(), true);
			}).ToList().AsReadOnly();
		}

		/// <summary>
		/// Matching is case-insensitive under the invariant culture, null schema entries are
		/// skipped, and the first match wins. Any null input gives null, which the caller treats as
		/// unmatched.
		/// </summary>
		private static ISchemaField FindSchemaField(ISchemaView schema, PageReportModel.Field field)
		{
			if (schema == null || field == null || schema.Fields == null)
				return null;

			IEnumerable<ISchemaField> fields = schema.Fields.Cast<ISchemaField>();
			return fields.FirstOrDefault(schemaField => (schemaField != null) && string.Compare(schemaField.Name, field.Name, true, CultureInfo.InvariantCulture) == 0);
		}

		private void OnComponentChangedHandler(object sender, ComponentChangedEventArgs e)
		{
			// Renaming a data set, or changing its fields, rebuilds the whole data sources subtree
			// and ends the handler, so none of the checks below run for that change.
			if (IsDataUpdatesEnabled)
			{
				var designFieldCollection = e.Component as DataSetDesigner.DesignFieldCollection;
				if ((e.Component is IDataSet || designFieldCollection != null) && e.Member != null
					&& (string.Equals(e.Member.Name, "ComponentName")
						|| string.Equals(e.Member.Name, "Fields")))
				{
					RebuildDataSourcesSubtree();
					return;
				}
			}

			// A change to report sections rebuilds a fresh outline from the report and merges its
			// children into the existing outline root.
			if (string.Equals(e.Member?.Name, "ReportSections"))
			{
				UpdateDescendants(_outlineRoot, WrapComponent(Report).Children.Cast<ExplorerItemBase>());
			}

			// When an undo service exists, the page is only recorded here for later handling;
			// otherwise it is handled now. Either way the handler ends.
			var fixedPage = e.Component as FixedPage;
			if (fixedPage != null)
			{
				if (UndoService != null)
					_fixedPageToUpdate = fixedPage;
				else
					HandlePages(fixedPage);
				return;
			}
			// Any change to an axes, legend or plot collection re-wraps the whole report outline.
			// In batch mode the work is queued instead of done now.
			if (e.Component is AxesCollection || e.Component is LegendCollection || e.Component is PlotCollection)
			{
				if (_batchMode)
				{
					EnqueueUpdateAction("Update children", () => _outlineRoot.Children = WrapComponent(PageReport.Report).Children);
				}
				else
				{
					_outlineRoot.Children = WrapComponent(PageReport.Report).Children;
				}
			}

			// A change to an axis, plot or legend designer refreshes the subtree of the chart that
			// owns it.
			var chartAxisDesigner = e.Component as AxisDesigner;
			if (chartAxisDesigner != null)
			{
				HandleDvChart((chartAxisDesigner as AxisDesigner)?.Parent as GrapeCity.QuaveRen.PageReportModel.DV.Chart);
			}
			var chartPlotDesigner = e.Component as PlotDesigner;
			if (chartPlotDesigner != null)
			{
				HandleDvChart((chartPlotDesigner as PlotDesigner)?.Parent as GrapeCity.QuaveRen.PageReportModel.DV.Chart);
			}
			var chartLegendDesigner = e.Component as LegendDesigner;
			if (chartLegendDesigner != null)
			{
				HandleDvChart((chartLegendDesigner as LegendDesigner)?.Parent as GrapeCity.QuaveRen.PageReportModel.DV.Chart);
			}

			// For a sited component inside a tablix, layout-only member changes return from the
			// whole handler, so grid, header/footer, slicer and report checks are skipped for that
			// event. Any other member refreshes the tablix node.
			var componentInternal = e.Component as IComponentInternal;
			if (componentInternal != null && componentInternal.Site != null)
			{
				var parent = ResolveParentComponent(componentInternal);
				var tablix = parent as GrapeCity.QuaveRen.PageReportModel.Tablix;
				if (tablix != null)
				{
					if (e.Member != null && (
							string.Equals(e.Member.Name, "ComponentLocation") ||
							string.Equals(e.Member.Name, "ComponentSize") ||
							string.Equals(e.Member.Name, "Size") ||
							string.Equals(e.Member.Name, "Width") ||
							string.Equals(e.Member.Name, "Height")))
						return;
					HandleTablix(tablix);
				}
			}

			// A change to the tablix itself ignores only location and size, a narrower list than
			// for its child components.
			var reportTablix = e.Component as GrapeCity.QuaveRen.PageReportModel.Tablix;
			if (reportTablix != null)
			{
				if (e.Member != null && (
						string.Equals(e.Member.Name, "ComponentLocation") ||
						string.Equals(e.Member.Name, "ComponentSize")))
					return;
				HandleTablix(e.Component as GrapeCity.QuaveRen.PageReportModel.Tablix);
			}

			var gridRowColumn = e.Component as GridRowColumn;
			if (gridRowColumn != null)
				HandleGridRowColumn(e.Component as GridRowColumn);

			if( e.NewValue is PageReportModel.PageHeaderFooter)
			{
				HandleHeaderFooter(e);
			}

			if (e.Component is SlicersCollection)
			{
				HandleReportSlicersCollectionChanged(e);
			}

			if (e.Component is DesignReportSlicer)
			{
				HandleReportSlicerChanged(e);
			}

			var report = e.Component as PageReportModel.Report;
			if (report != null && e.Member != null)
			{
				var reportParam = string.Equals(e.Member.Name, "ReportParameters");
				if (reportParam)
				{
					HandleReportParameters(e);
				}
				if ("EmbeddedImages".Equals(e.Member.Name) || "Themes".Equals(e.Member.Name))
				{
					// The images subtree is rebuilt before any selection is made, so label lookups
					// below search the new nodes.
					_imagesRoot.Children = CreateEmbeddedImagesSubtree(Report);
					if (e.NewValue is Collection<EmbeddedImage>)
					{
						var newList = e.NewValue as Collection<EmbeddedImage>;
						var oldList = e.OldValue as Collection<EmbeddedImage>;

						// deleting the EmbeddedImage element in ReportExplorer
						if (oldList != null && newList.Count < oldList.Count)
						{
							_selectedItem = _imagesRoot;
							RaiseSelectionChangedEvent();
						}
						// adding or replacing the EmbeddedImage node in ReportExplorer
						else if (oldList != null && (newList.Count > oldList.Count || (newList.Count > 0 && newList.Count == oldList.Count)))
						{
							var newImage = newList.Except(oldList, EmbeddedImageComparer.Instance).FirstOrDefault();
							_selectedItem = newImage == null ? _imagesRoot : _imagesRoot.Children.FirstOrDefault(x => x.Label == newImage.Name);
							UpdateCommandsState();
							RaiseSelectionChangedEvent();
						}
					}
				}
				if ("EmbeddedStyleSheets".Equals(e.Member.Name))
				{
					_styleSheetsRoot.Children = CreateEmbeddedStyleSheetsSubtree(Report);
				}
				// Data source and data set edits change the selection only while data updates are
				// enabled.
				if (IsDataUpdatesEnabled)
				{
					if ((e.NewValue is DataSourceCollection) || (e.NewValue is DataSetCollection))
					{
						_dataSourcesRoot.Children = CreateDataSourcesSubtree(Report);
						if (e.NewValue is Collection<DataSource>)
						{
							var newList = e.NewValue as Collection<DataSource>;
							var oldList = e.OldValue as Collection<DataSource>;
							// deleting the DataSource element in ReportExplorer
							if (oldList != null && newList.Count < oldList.Count)
							{
								SelectedItem = _dataSourcesRoot;
							}
							// adding or replacing the DataSource element in ReportExplorer
							else if (oldList != null && (newList.Count > oldList.Count || (newList.Count > 0 && newList.Count == oldList.Count)))
							{
								var newDataSource = newList.Except(oldList, DataSourceComparer.Instance).FirstOrDefault();
								SelectedItem = newDataSource == null
									? _dataSourcesRoot
									: _dataSourcesRoot.Children.FirstOrDefault(x => x.Label == newDataSource.Name);
							}

						}
						else if (e.NewValue is Collection<IDataSet>)
						{
							var newList = e.NewValue as Collection<IDataSet>;
							var oldList = e.OldValue as Collection<IDataSet>;
							// removing the DataSet element in ReportExplorer
							if (oldList != null && newList.Count < oldList.Count)
							{
								// After a data set is removed, the node for its data source, found
								// through the removed set's query data source name, is selected,
								// or the root if there is no such node.
								var deletedDataSet = oldList.Except(newList, DataSetComparer.Instance).FirstOrDefault();
								if (deletedDataSet == null)
								{
									SelectedItem = _dataSourcesRoot;
								}
								else
								{
									var deletedNode = _dataSourcesRoot.Children.FirstOrDefault(x => x.Label == deletedDataSet.Query.DataSourceName);
									SelectedItem = deletedNode ?? _dataSourcesRoot;
								}
							}
							// adding or replacing the DataSet element in ReportExplorer
							else if (oldList != null && (newList.Count > oldList.Count || (newList.Count > 0 && newList.Count == oldList.Count)))
							{
								// Data set nodes sit one level below their data sources, so the
								// lookup flattens that level and matches by the data set's name.
								var newDataSet = newList.Except(oldList, DataSetComparer.Instance).FirstOrDefault();
								SelectedItem = newDataSet == null
									? _dataSourcesRoot
									: _dataSourcesRoot.Children.SelectMany(o => o.Children).FirstOrDefault(x => x.Label == ((IBaseDataSet)newDataSet).Name);

							}
						}

					}
				}
			}
		}

		/// <summary>
		/// The parent name is the site name up to the first dot. For example, "Table1.TextBox3"
		/// gives "Table1", and a name with no dot gives itself. Returns null when no sited
		/// component has that name.
		/// </summary>
		private IComponent ResolveParentComponent(IComponentInternal component)
		{
			var parentName = component.Site.Name.Split(new[] { '.' })[0];
			return DesignerHost.Container.Components.Cast<IComponent>().FirstOrDefault(x => x.Site != null && x.Site.Name == parentName);
		}

		/// <summary>
		/// Nothing is queued unless both the chart's designer and its explorer node exist. The
		/// update merges a freshly built chart subtree into the existing node, keyed by the chart's
		/// string form.
		/// </summary>
		private void HandleDvChart(DvChart.Chart dvChart)
		{
			var dvChartDesigner = DesignerHost.GetDesigner(dvChart) as DvChartDesigner;
			var explItem = FindElementByTag(dvChart);
			if (dvChartDesigner == null || explItem == null)
			{
				return;
			}

			EnqueueUpdateAction(dvChart.ToString(), () => UpdateDescendants(explItem, CreateDvChartSubtree(dvChartDesigner).Cast<ExplorerItemBase>()), true, false);
		}

		/// <summary>
		/// Tablix updates replace the node's children outright with freshly wrapped tablix content,
		/// queued under the tablix's string form.
		/// </summary>
		private void HandleTablix(GrapeCity.QuaveRen.PageReportModel.Tablix tablix)
		{
			var explItem = FindElementByTag(tablix);
			if (explItem == null)
				return;
			
			EnqueueUpdateAction(tablix.ToString(), () => explItem.Children = WrapTablixContent(tablix), true, false);
		}

		/// <summary>
		/// A row or column is resolved to its owning report item through its designer. If either
		/// the designer or the item's node is missing, nothing happens; otherwise the grid content
		/// is re-wrapped in a queued update.
		/// </summary>
		private void HandleGridRowColumn(GridRowColumn gridRowColumn)
		{
			var reportItemDesigner = gridRowColumn.Designer as ReportItemDesigner;
			if (reportItemDesigner == null)
				return;
			var reportItem = reportItemDesigner.ReportItem;
			var explItem = FindElementByTag(reportItem);
			if (explItem == null)
				return;

			EnqueueUpdateAction(reportItem.ToString(), () => explItem.Children = WrapGridContent(reportItem as DataRegion));
		}

#endregion

#endregion
	}
}
