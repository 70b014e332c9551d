/*
 * Keeps the report explorer's data part in step with the report it edits: it shows or hides the
 * parameter, data source and common value nodes, and adds, removes, shares and edits data sources
 * and data sets. Each edit to the report is wrapped in ComponentUpdate scopes on the report or one
 * of its collection properties. The add and edit paths select the new node, turn data updates off
 * and open the smart panel. Afterwards LastTransactionCommitted decides whether the pending
 * updates are committed or rolled back, and the data sources subtree is rebuilt to match. Shared
 * data sources are written to an XML file by SaveSharedDataSource and read back through the
 * ResourceLocator service.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSet.SmartPanel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.Design.ReportExplorer.Designers;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Services;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Core.Rendering.Tools;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.QuaveRen.Rendering.Tools;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Xml;
using MessageBoxCompat = GrapeCity.QuaveRen.Design.Controls.ArMessageBox;
using PrBox = GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.ReportExplorer
{
    internal partial class DdrExplorerModel : ExplorerModelBase
    {
        /// <summary>
        /// Rebuilds the optional top-level nodes from VisibleNodes and does nothing while the
        /// contents are hidden.
        /// </summary>
        protected override void OnNodesVisibilityChanged()
        {
            if (!ContentsVisible)
                return;

            // All three optional roots are stripped out first, so each call starts from the same
            // child list and a node shown twice in a row is not added twice.
            _structureRoot.Children = _structureRoot.Children.Where(
                item => !RootTag.Parameters.Equals(item.Tag)).ToArray();
            _structureRoot.Children = _structureRoot.Children.Where(
                item => !RootTag.DataSources.Equals(item.Tag)).ToArray();
            _structureRoot.Children = _structureRoot.Children.Where(
                item => !RootTag.CommonValues.Equals(item.Tag)).ToArray();

            // Each shown root is inserted by InsertOrAppend at position 2, in the order
            // parameters, data sources, common values.
            if (VisibleNodes.HasFlag(ReportExplorerNodes.Parameters))
                _structureRoot.Children = _structureRoot.Children.InsertOrAppend(_parametersRoot, 2).ToArray();
            if (VisibleNodes.HasFlag(ReportExplorerNodes.DataSourceAndFields))
                _structureRoot.Children = _structureRoot.Children.InsertOrAppend(_dataSourcesRoot, 2).ToArray();
            if (VisibleNodes.HasFlag(ReportExplorerNodes.CommonValues))
                _structureRoot.Children = _structureRoot.Children.InsertOrAppend(_commonValuesRoot, 2).ToArray();

            Refresh();
        }

        #region IDisposable implementation

        /// <summary>
        /// The flag is set before any teardown, so a second or re-entrant call returns at once and
        /// nothing is disposed twice.
        /// </summary>
        public override void Dispose()
        {
            if (_isDisposed)
                return;
            _isDisposed = true;

            UnsubscribeDesignerEvents();
            Demolish();

            // The dispatcher is nulled after disposal so later code sees that it is gone.
            if (CommandDispatcher != null)
            {
                CommandDispatcher.Dispose();
                CommandDispatcher = null;
            }
        }

        #endregion

        /// <summary>
        /// These service properties look the service up again on each access; none of them caches
        /// the result.
        /// </summary>
        private ICredentialsCacheService CredentialsCacheService =>
            GetService<ICredentialsCacheService>("Unable to retrieve cache credentials service");

        private IDataSourceSchemaCacheService SchemaCacheService =>
            GetService<IDataSourceSchemaCacheService>("Unable to retrieve schema cache service");

        private IDataSourceSchemaProvider SchemaProvider =>
            GetService<IDataSourceSchemaProvider>("Failed to obtain IDataSourceSchemaProvider");

        /// <summary>
        /// These descriptors name the single report property a ComponentUpdate covers, so the
        /// change is reported on DataSets or DataSources rather than on the whole report.
        /// </summary>
        private static PropertyDescriptor DataSetsDescriptor =>
            TypeDescriptor.GetProperties(typeof(PrBox.Report))["DataSets"];

        private static PropertyDescriptor DataSourcesDescriptor =>
            TypeDescriptor.GetProperties(typeof(PrBox.Report))["DataSources"];

        /// <summary>
        /// Finds the data source that owns the selected node by walking up the explorer tree from
        /// wherever the selection sits.
        /// </summary>
        private PrBox.DataSource GetSelectedDataSource()
        {
            if (_selectedItem == null) return null;
            if (_selectedItem.Tag == null) return null;

            if (_selectedItem.Tag is PrBox.DataSource)
                return (PrBox.DataSource)_selectedItem.Tag;

            // A data set node sits directly under its data source, so the parent's tag is used;
            // the cast expects that nesting.
            if (_selectedItem.Tag is PrBox.DataSet)
                return (PrBox.DataSource)_selectedItem.Parent.Tag;

            // A schema field sits under a data set, which sits under the data source, hence two
            // steps up.
            if (_selectedItem.Tag is SchemaFieldImp)
                return (PrBox.DataSource)_selectedItem.Parent.Parent.Tag;

            return null;
        }

        private bool IsServerDataSource(PrBox.DataSource dataSource)
        {
            return dataSource != null && !string.IsNullOrEmpty(dataSource.DataSourceReference) && dataSource.DataSourceReference.StartsWith("server://");
        }

        /// <summary>
        /// Deletes the selected data source together with every data set whose query names it,
        /// inside one outer report update.
        /// </summary>
        internal void RemoveDataSource()
        {
            if (!EnabledNodes.HasFlag(ReportExplorerEnabledNodes.DataSources)) return;

            PrBox.DataSource dataSource = GetSelectedDataSource();
            if (dataSource == null) return;

            using (new ComponentUpdate(Report))
            {
                using (var dataSetsUpdate = new ComponentUpdate(Report, DataSetsDescriptor))
                {
                    // Data sets are matched to the source by name. Bound report items are unbound
                    // before each removal, and i-- keeps the loop on the element that shifts into
                    // the freed index.
                    for (int i = 0; i < Report.DataSets.Count; i++)
                    {
                        if (Report.DataSets[i].Query.DataSourceName == dataSource.Name)
                        {
                            RemoveReportItemsDataSet(Report.DataSets[i]);
                            Report.DataSets.RemoveAt(i--);
                        }
                    }
                }

                using (var dataSourcesUpdate = new ComponentUpdate(Report, DataSourcesDescriptor))
                {
                    // Only the first data source with the matching name is removed.
                    for (int i = 0; i < Report.DataSources.Count; i++)
                    {
                        if (Report.DataSources[i].Name == dataSource.Name)
                        {
                            Report.DataSources.RemoveAt(i);
                            break;
                        }
                    }
                }
            }
            // Runs after every update scope has been disposed, so cached credentials for the
            // removed source are dropped last.
            CredentialsCacheService.ClearCredentials(dataSource);
        }

        /// <summary>
        /// Unbinds the data regions and custom report items that name the data set by setting their
        /// data set name to an empty string.
        /// </summary>
        private void RemoveReportItemsDataSet(PrBox.IDataSet dataSet)
        {
            var reportItems = Report.GetAllReportItems();
            reportItems.Where(r => r is PrBox.DataRegion dataRegion && dataRegion.DataSetName == dataSet.Name).
                Select(r => r as PrBox.DataRegion).ForEach(dataRegion =>
                {
                    // Each change is wrapped in its own ComponentUpdate on the item. When the item
                    // has no site, the report's site is used instead.
                    using (new ComponentUpdate(dataRegion, dataRegion.Site ?? Report.Site))
                    {
                        dataRegion.DataSetName = string.Empty;
                    }
                });

            // Custom report items are bound through CustomData, so an item whose CustomData is
            // null gives a null name and is not matched.
            reportItems.Where(r => r is PrBox.CustomReportItem customReportItem && customReportItem.CustomData?.DataSetName == dataSet.Name).
                Select(r => r as PrBox.CustomReportItem).ForEach(customReportItem =>
                {
                    using (new ComponentUpdate(customReportItem, customReportItem.Site ?? Report.Site))
                    {
                        customReportItem.CustomData.DataSetName = string.Empty;
                    }
                });
        }
        /// <summary>
        /// Sets the reference string on the report's data source with the same name as the selected
        /// one.
        /// </summary>
        internal void UpdateDataSourceReference(string str)
        {
            if (!EnabledNodes.HasFlag(ReportExplorerEnabledNodes.DataSources)) return;

            var dataSource = GetSelectedDataSource();
            if (dataSource == null) return;

            using (new ComponentUpdate(Report))
            {
                using (new ComponentUpdate(Report, DataSourcesDescriptor))
                {
                    for (int i = 0; i < Report.DataSources.Count; i++)
                    {
                        if (Report.DataSources[i].Name == dataSource.Name)
                        {
                            Report.DataSources[i].DataSourceReference = str;
                            // Returning here leaves both using blocks, which still disposes their
                            // ComponentUpdate scopes.
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds a data source and then a data set for it. The data set is added only when the count
        /// is unchanged by the first step: for example 2 data sets before and 2 after leads to
        /// AddDataSet, but 2 before and 3 after does not.
        /// </summary>
        internal void RunDataWizard()
        {
            int dataSetCount = Report.DataSets.Count;
            var dataSource = AddDataSource();
            if (dataSource != null && dataSetCount == Report.DataSets.Count)
            {
                AddDataSet(dataSource);
            }
        }

        /// <summary>
        /// Returns the new data source, or null when data sources are disabled or the user's
        /// transaction was not committed.
        /// </summary>
        private PrBox.DataSource AddDataSource()
        {
            if (!EnabledNodes.HasFlag(ReportExplorerEnabledNodes.DataSources)) return null;
            var newDataSource = new PrBox.DataSource { Name = GetDefaultDataSourceName(Report) };
            var sourcesService = GetService<IDataSourceSchemaProvider>("Unable to get SchemaProvider");
            if (sourcesService != null && sourcesService.AvailableDataProviders != null && sourcesService.AvailableDataProviders.Length > 0)
            {
                // The first provider the schema provider lists becomes the default; with none
                // listed, DataProvider keeps its initial value.
                newDataSource.ConnectionProperties.DataProvider = sourcesService.AvailableDataProviders[0].InvariantName;
            }
            // These two outer updates stay open while the smart panel runs and are only committed
            // or rolled back in the finally block.
            var reportUpdate = new ComponentUpdate(Report);
            var dataSourceUpdate = new ComponentUpdate(Report, DataSourcesDescriptor);

            // The previous selection's tag is kept so the rollback path can select the same item
            // again.
            var lastSelectedNodeTag = SelectedItem == null ? null : SelectedItem.Tag;
            try
            {
                using (new ComponentUpdate(Report, DataSourcesDescriptor))
                {
                    Report.DataSources.Add(newDataSource);
                }

                // The subtree is rebuilt so a node for the new source exists and can be found and
                // selected before the panel opens.
                _dataSourcesRoot.Children = CreateDataSourcesSubtree(Report);
                ExplorerItemBase newDsNode = BreadthFirstFind(_dataSourcesRoot.Children, newDataSource);
                SelectedItem = newDsNode;

                // Data updates stay off while the smart panel is open, and the finally block
                // switches them back on whatever the outcome.
                DisableDataUpdates();
                OpenSmartPanel();
            }
            finally
            {
                EnableDataUpdates();
                if (LastTransactionCommitted)
                {
                    dataSourceUpdate.Commit();
                    reportUpdate.Commit();

                    // The subtree may have changed while the panel was open, so the node is
                    // searched for again.
                    SelectedItem = BreadthFirstFind(_dataSourcesRoot.Children, newDataSource);
                }
                else
                {
                    dataSourceUpdate.Rollback();
                    reportUpdate.Rollback();

                    // After rollback the subtree is rebuilt from the restored report. The earlier
                    // selection is looked up across all roots, and the data sources root is chosen
                    // when that item no longer exists.
                    _dataSourcesRoot.Children = CreateDataSourcesSubtree(Report);
                    var itemToSelect = BreadthFirstFind(Roots, lastSelectedNodeTag);
                    if (itemToSelect == null)
                    {
                        itemToSelect = _dataSourcesRoot;
                    }
                    SelectedItem = itemToSelect;
                    // Setting this to null makes a cancelled add return null, which is how
                    // RunDataWizard skips adding a data set.
                    newDataSource = null;
                }
            }
            return newDataSource;
        }

        /// <summary>
        /// Adds a data set under the given data source, or under the one chosen by
        /// GetDataSourceForNewDataSet when none is given, and opens the smart panel on it.
        /// </summary>
        private void AddDataSet(PrBox.DataSource ds = null)
        {
            PrBox.DataSource parentDataSource = ds ?? GetDataSourceForNewDataSet();
            var newDataSet = new PrBox.DataSet
            {
                Query = { DataSourceName = parentDataSource.Name },
                Name = DataSetUtils.GetDefaultDataSetName(Report),
            };

            // For a CSV source, fields are filled from its schema before the data set is added. If
            // that fails, an error dialog is shown and the method returns without changing the
            // report.
            if (DataSetUtils.IsCsvDataSource(ServiceProvider, parentDataSource))
            {
                try
                {
                    DataSetUtils.AddFieldsInDataSetFromSchema(ServiceProvider, newDataSet, parentDataSource);
                }
                catch (Exception ex)
                {
                    var uiService = ServiceProvider.GetService<IUIService>();
                    uiService.ShowDialog(new MessageBoxCompat(ex.Message,
                        string.Format(CommonResources.FailedToCreateDataSet, "CSV"),
                        CommonResources.CanNotCreateDataSet,
                        MessageBoxIcon.Error));
                    return;
                }
            }

            var lastSelectedNodeTag = SelectedItem == null ? null : SelectedItem.Tag;
            // This single update on the DataSets property stays open across the smart panel and is
            // settled in the finally block.
            var reportUpdate = new ComponentUpdate(Report, DataSetsDescriptor);
            try
            {
                Report.DataSets.Add(newDataSet);

                _dataSourcesRoot.Children = CreateDataSourcesSubtree(Report);
                ExplorerItemBase newDsNode = BreadthFirstFind(_dataSourcesRoot.Children, newDataSet);
                SelectedItem = newDsNode;

                DisableDataUpdates();
                OpenSmartPanel();
            }
            finally
            {
                EnableDataUpdates();
                if (LastTransactionCommitted)
                {
                    reportUpdate.Commit();

                    SelectedItem = BreadthFirstFind(_dataSourcesRoot.Children, newDataSet);
                }
                else
                {
                    // The rollback path rebuilds the tree and restores the earlier selection the
                    // same way AddDataSource does.
                    reportUpdate.Rollback();

                    _dataSourcesRoot.Children = CreateDataSourcesSubtree(Report);
                    var itemToSelect = BreadthFirstFind(Roots, lastSelectedNodeTag);
                    if (itemToSelect == null)
                    {
                        itemToSelect = _dataSourcesRoot;
                    }
                    SelectedItem = itemToSelect;
                }
            }
        }

        /// <summary>
        /// Adds a data set without the smart panel, with its command text set and its fields read
        /// from the source's schema using the given credentials.
        /// </summary>
        internal void AddDataSet(PrBox.DataSource parentDataSource, string comandText, DdrDesigner.Services.Infrastructure.ReportData.Credentials credentials)
        {
            var newDataSet = new PrBox.DataSet
            {
                Query = { DataSourceName = parentDataSource.Name, CommandText = comandText },
                Name = DataSetUtils.GetDefaultDataSetName(Report),
            };
            var reportUpdate = new ComponentUpdate(Report, DataSetsDescriptor);
            try
            {
                // Fields are generated before the data set joins the report, so an exception from
                // the schema lookup leaves the collection untouched.
                GenerateFields(parentDataSource, newDataSet, credentials);
                Report.DataSets.Add(newDataSet);
                _dataSourcesRoot.Children = CreateDataSourcesSubtree(Report);
            }
            finally
            {
                reportUpdate.Commit();
                if (!LastTransactionCommitted)
                {
                    reportUpdate.Rollback();
                    _dataSourcesRoot.Children = CreateDataSourcesSubtree(Report);
                }

            }
        }

        /// <summary>
        /// Asks the schema provider for the data set's schema and appends the resulting fields to
        /// any fields already on the data set.
        /// </summary>
        private void GenerateFields(PrBox.DataSource parentDataSource, PrBox.DataSet dataSet, DdrDesigner.Services.Infrastructure.ReportData.Credentials credentials)
        {
            var schema = SchemaProvider.GetSchema(parentDataSource, dataSet, credentials);
            var fields = Utils.GetFieldsFromSchema(schema?.Fields);
            dataSet.Fields.AddRange(fields);
        }
        /// <summary>
        /// A data source tied to the current selection wins; otherwise a lone data source is used;
        /// with zero or several, the result is null.
        /// </summary>
        private PrBox.DataSource GetDataSourceForNewDataSet()
        {
            PrBox.DataSource rDataSource = GetSelectedDataSource();
            if (rDataSource != null) return rDataSource;

            // if there is only one datasource, use it.
            else if (_dataSourcesRoot.Children.Count() == 1)
            {
                return _dataSourcesRoot.Children.First().Tag as PrBox.DataSource;
            }
            return null;
        }

        /// <summary>
        /// Removes the selected data set after clearing every report item bound to it, then drops
        /// its cached schema.
        /// </summary>
        private void RemoveDataSet()
        {
            PrBox.DataSet dataSet = SelectedItem.Tag as PrBox.DataSet;
            if (dataSet == null) return;

            // Data updates are switched on before the removal inside the update scope.
            EnableDataUpdates();
            using (new ComponentUpdate(Report))
            {
                RemoveReportItemsDataSet(dataSet);

                using (new ComponentUpdate(Report, DataSetsDescriptor))
                {
                    Report.DataSets.Remove(dataSet);
                }
            }
            SchemaCacheService.Remove(dataSet);
        }

        /// <summary>
        /// Writes the selected local data source to a shared file the user picks, then makes the
        /// report point at that file.
        /// </summary>
        private void ShareSelectedDataSource()
        {
            if (!EnabledNodes.HasFlag(ReportExplorerEnabledNodes.DataSources)) return;

            PrBox.DataSource ds = GetSelectedDataSource();
            if (ds == null) return;

            if (ds.DataSourceReference.Length > 0) return; // it is already shared, so action not available

            var saveFileDialog = new SaveFileDialog
            {
                Filter = CommonResources.DdrExplorerModel_ShareSelectedDataSource_Shared_Data_Source_File_rdsx,
                Title = SharedDataSourceFileDialogTitle,
            };

            // Cancelling the save dialog leaves the report unchanged.
            if (saveFileDialog.ShowDialog() != DialogResult.OK) return;
            var file = new FileInfo(saveFileDialog.FileName);

            try
            {
                // Save the shared data source to the target location
                SaveSharedDataSource(file, ds);

                // Update report to reflect the new shared data source
                using (new ComponentUpdate(Report, DataSourcesDescriptor))
                {
                    // The report keeps only the full path of the file. Its connection properties
                    // are replaced with a fresh object because the file now holds them.
                    ds.DataSourceReference = file.FullName;
                    ds.ConnectionProperties = new PrBox.ConnectionProperties();
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        #region Sync properties for grid and dialog
        /// <summary>
        /// Set to false only while a smart panel opened by the add and edit methods is showing;
        /// each of those methods sets it back to true in its finally block.
        /// </summary>
        private bool IsDataUpdatesEnabled { get; set; }
        #endregion

        private void EnableDataUpdates()
        {
            IsDataUpdatesEnabled = true;
        }

        private void DisableDataUpdates()
        {
            IsDataUpdatesEnabled = false;
        }

        /// <summary>
        /// Holds the data source loaded from the shared file only while EditSharedDataSource runs;
        /// it is null before and after.
        /// </summary>
        public PrBox.DataSource SharedDataSource { get; private set; }

        /// <summary>
        /// Edits a shared data source read from its file reference through the smart panel, and
        /// writes it back to the same file when the edit is committed.
        /// </summary>
        private void EditSharedDataSource()
        {
            if (SelectedItem == null) return;
            if (!EnabledNodes.HasFlag(ReportExplorerEnabledNodes.DataSources)) return;

            PrBox.DataSource ds = SelectedItem.Tag as PrBox.DataSource;
            if (ds == null) return;
            // Server references are skipped, so only file references are loaded and saved here.
            if (ds.DataSourceReference.StartsWith("server://")) return;

            // Update report to reflect. Revert if dialog cancelled or error
            var dataSourcesUpdate = new ComponentUpdate(Report, DataSourcesDescriptor);

            SharedDataSource = null;
            try
            {
                // When loading fails this is null, the panel still opens, and nothing is written
                // back afterwards.
                SharedDataSource = LoadSharedDataSource(ServiceProvider, ds.DataSourceReference, out string errorMessage);
                DisableDataUpdates();
                OpenSmartPanel();
            }
            finally
            {
                EnableDataUpdates();
                if (LastTransactionCommitted)
                {
                    // Save the shared data source again
                    if (SharedDataSource != null)
                    {
                        var file = new FileInfo(ds.DataSourceReference);
                        try
                        {
                            // A write refused for access reasons is shown in a message box, and
                            // the report update below is still committed.
                            SaveSharedDataSource(file, SharedDataSource);
                        }
                        catch (UnauthorizedAccessException ex)
                        {
                            MessageBox.Show(ex.Message, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }

                    dataSourcesUpdate.Commit();
                }
                else
                {
                    dataSourcesUpdate.Rollback();
                }

                SharedDataSource = null;
            }
        }

        /// <summary>
        /// Writes the data source as an indented UTF-8 XML document with an RptDataSource root
        /// holding Name, ConnectionProperties and an optional Transaction element. Opening the
        /// writer on the path creates the file or overwrites an existing one.
        /// </summary>
        public static void SaveSharedDataSource(FileInfo file, PrBox.DataSource sharedDataSource)
        {
            XmlTextWriter dshWriter = new XmlTextWriter(file.FullName, System.Text.Encoding.UTF8)
            {
                Formatting = Formatting.Indented,
                Indentation = 4
            };
            dshWriter.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"UTF-8\"");
            dshWriter.WriteStartElement("RptDataSource");
            dshWriter.WriteAttributeString("xmlns:xsd", "http://www.w3.org/2001/XMLSchema");
            dshWriter.WriteAttributeString("xmlns:xsi", "http://www.w3.org/2001/XMLSchema-instance");
            dshWriter.WriteElementString("Name", sharedDataSource.Name);

            PrBox.ConnectionProperties connectionProperties = sharedDataSource.ConnectionProperties;

            // Save connection properties
            dshWriter.WriteStartElement("ConnectionProperties");
            dshWriter.WriteElementString("ConnectString", connectionProperties.ConnectString);
            // An empty provider is saved as the "SQL" extension, so the file always has an
            // Extension element.
            if (connectionProperties.DataProvider.Length > 0)
                dshWriter.WriteElementString("Extension", connectionProperties.DataProvider);
            else
                dshWriter.WriteElementString("Extension", "SQL");

            // IntegratedSecurity and Transaction are written only when true, as "true"; Prompt is
            // written only when it is non-empty.
            if (connectionProperties.IntegratedSecurity)
                dshWriter.WriteElementString("IntegratedSecurity", XmlConvert.ToString(connectionProperties.IntegratedSecurity));
            if (connectionProperties.Prompt.Length > 0)
                dshWriter.WriteElementString("Prompt", connectionProperties.Prompt);
            dshWriter.WriteEndElement();

            if (sharedDataSource.Transaction)
                dshWriter.WriteElementString("Transaction", XmlConvert.ToString(sharedDataSource.Transaction));

            // End the root element and close
            dshWriter.WriteEndElement();
            dshWriter.Flush();
            dshWriter.Close();
        }

        /// <summary>
        /// Resolves a shared data source reference through the ResourceLocator service. It returns
        /// null and sets the message when the reference is empty, when loading throws
        /// ReportException, or when nothing is found.
        /// </summary>
        public static PrBox.DataSource LoadSharedDataSource(IServiceProvider serviceProvider, string dataSourceReference, out string errorMessage)
        {
            if (string.IsNullOrEmpty(dataSourceReference))
            {
                errorMessage = CommonResources.ErrorSharedDataSourceReferenceEmpty;
                return null;
            }
            var newDataSource = new PrBox.DataSource();

            var resourceLocator = serviceProvider.GetService(typeof(ResourceLocator)) as ResourceLocator;
            // A missing locator service is treated as a programming error and thrown rather than
            // reported through the message.
            if (resourceLocator == null)
                throw new InvalidOperationException("resource locator service is not available");
            PrBox.DataSource sharedDataSource;
            try
            {
                sharedDataSource = resourceLocator.LoadSharedDataSource(dataSourceReference);
            }
            catch (ReportException ex)
            {
                errorMessage = ex.Message;
                return null;
            }

            if (sharedDataSource == null)
            {
                errorMessage = CommonResources.ErrorSharedDataSourceNotFound;
                return null;
            }

            // Only the name and the connection properties are copied into a new data source; the
            // message is empty on success.
            newDataSource.Name = sharedDataSource.Name;
            newDataSource.ConnectionProperties = sharedDataSource.ConnectionProperties;
            errorMessage = string.Empty;

            return newDataSource;
        }

        private static bool DataSourceExists(PrBox.Report report, string name)
        {
            // The comparison ignores case under the current culture, so an existing "datasource2"
            // also blocks the name "DataSource2".
            return report.DataSources.Cast<PrBox.DataSource>().Any(dataSource => string.Compare(dataSource.Name, name, true, System.Globalization.CultureInfo.CurrentCulture) == 0);
        }

        /// <summary>
        /// Counts up from the data source count plus one until a free name is found. With sources
        /// named DataSource1 and DataSource3, i starts at 3: "DataSource3" is taken, so the result
        /// is "DataSource4".
        /// </summary>
        private static string GetDefaultDataSourceName(PrBox.Report report)
        {
            int i = report.DataSources.Count + 1;
            string retVal;
            do
            {
                retVal = string.Format("DataSource{0}", i++);
            }
            while (DataSourceExists(report, retVal));

            return retVal;
        }

        /// <summary>
        /// Compares the file extension with ".rds" ignoring case, so "conn.RDS" gives true, while a
        /// null or empty name gives false.
        /// </summary>
        private static bool EndsWithRds(string dataSourceName)
        {
            if (string.IsNullOrEmpty(dataSourceName)) return false;
            return string.Compare(".rds", System.IO.Path.GetExtension(dataSourceName), true, System.Globalization.CultureInfo.InvariantCulture) == 0;
        }
    }
}
