/*
 * Lets the user pick a master report file, attaches it to the page report being designed, and
 * reloads the designer from the updated definition. SetMasterReport runs the steps in order: the
 * file dialog, loading the file, a section-count check, a placeholder comparison with a confirm
 * prompt, renaming of clashing content data, and then writing the MasterReport path and reloading.
 * When the user refuses or cancels at any step, the method returns early and the out flag stays
 * false, so callers must check it.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner
{
    using GrapeCity.QuaveRen.Design.ArDesigner;
    using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
    using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
    using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
    using GrapeCity.QuaveRen.Design.Resources;
    using GrapeCity.QuaveRen.PageReportModel;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;

    internal static class SetMasterImpl
    {
        /// <summary>
        /// isSuccess becomes true only after the path is written and Reload has run. If the
        /// IUIService or ReportDesigner cannot be found, the method throws NullReferenceException.
        /// </summary>
        public static void SetMasterReport(ReportDefinitionDesigner definitionDesigner, Designer designer, Action<HostingDesignerLoader> loadFunc, out bool isSuccess)
        {
            isSuccess = false;
            IDesignerHost designerHost = definitionDesigner.DesignerHost;
            IUIService uiService = designerHost.GetService(typeof(IUIService)) as IUIService;
            if (uiService == null)
            {
                throw new NullReferenceException("IUIService is not found");
            }

            OpenFileDialog dialog = new OpenFileDialog() { Filter = CommonResources.MasterFilesFilter };
            if (dialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            var masterRptFileName = dialog.FileName;
            // GetNewMasterReport returns null on any load failure, and that null is reported here
            // as an unreadable master.
            Report newMasterReport = GetNewMasterReport(masterRptFileName);
            if (newMasterReport == null)
            {
                uiService.ShowError(CommonResources.UnableOpenMasterReport);
                return;
            }

            Report rpt = definitionDesigner.PageReport.Report;
            // The section counts must agree. A master with no sections is accepted only when the
            // content report has at most one section, and a master with sections must match the
            // count exactly. For example, master 0 with content 1 passes, master 0 with content 2
            // fails, and master 2 with content 3 fails.
            if (newMasterReport.ReportSections.Count == 0 && rpt.ReportSections.Count > 1 ||
                newMasterReport.ReportSections.Count > 0 && newMasterReport.ReportSections.Count != rpt.ReportSections.Count)
            {
                uiService.ShowError(CommonResources.MasterReportInvalidNumberOfSections);
                return;
            }

            // A report with no previous master always asks for confirmation. A report that already
            // has a master asks only when the ContentPlaceHolder names differ.
            bool isNewReport = string.IsNullOrEmpty(rpt.MasterReport);
            if (isNewReport || !ComparePlaceHolders(newMasterReport, rpt))
            {
                string message = isNewReport ? CommonResources.NewMasterReportDialogText : CommonResources.InvalidMasterReportDialogText;
                if (uiService.ShowMessage(message, CommonResources.InvalidMasterReportDialogCaption, MessageBoxButtons.OKCancel) != DialogResult.OK)
                {
                    return;
                }
            }

            // A true result means the user declined the renaming, which cancels everything before
            // any path is written.
            if (RenameExistingDataSources(rpt, newMasterReport, uiService, designerHost))
            {
                return;
            }

            var designer2 = designerHost.GetDesigner(rpt) as ReportDesigner;
            if (designer2 == null)
            {
                throw new NullReferenceException("Can't find ReportDesigner in DesignerHost");
            }

            // This path is empty for a report that has not been saved. It decides between a
            // relative and an absolute master path below, and it is also passed to Reload.
            var fileName = designer2.DocData.Path;
            using (new ComponentUpdate(rpt, TypeDescriptor.GetProperties(typeof(Report))["CustomProperties"]))
            {
                if (!string.IsNullOrEmpty(fileName))
                {
                    // We needn't use GetFullPath, because we know that fileName contains full path
                    string masterRelativePath = Utils.GetPathRelativeTo(Path.GetDirectoryName(masterRptFileName), Path.GetDirectoryName(fileName));
                    // The stored value is the master's directory relative to the report's
                    // directory, combined with the master's file name.
                    rpt.MasterReport = Path.Combine(masterRelativePath, Path.GetFileName(masterRptFileName));
                }
                else
                {
                    // An unsaved report has no directory to be relative to, so the full path from
                    // the dialog is stored.
                    rpt.MasterReport = masterRptFileName;
                }
            }

            Reload(fileName, definitionDesigner.PageReport, designer, loadFunc);
            isSuccess = true;
        }

        public static void SetMasterReportFromServer(ReportDefinitionDesigner definitionDesigner, Designer designer, Action<HostingDesignerLoader> loadFunc, out bool isReportReload)
        {
            isReportReload = false;
            IDesignerHost designerHost = definitionDesigner.DesignerHost;
            IUIService uiService = designerHost.GetService(typeof(IUIService)) as IUIService;
            if (uiService == null)
            {
                throw new NullReferenceException("IUIService is not found");
            }
        }

        /// <summary>
        /// Finds content data sources and data sets whose names also appear in the new master,
        /// skipping any that the IMasterContentService marks as owned by ItemOwners.Module. Returns
        /// true only when the user refuses the rename; otherwise it renames the items and returns
        /// false.
        /// </summary>
        private static bool RenameExistingDataSources(Report currentContentReport, Report newMasterReport, IUIService uiService, IDesignerHost host)
        {
            IMasterContentService masterContentService = host.GetService(typeof(IMasterContentService)) as IMasterContentService;
            if (masterContentService == null)
            {
                throw new NullReferenceException("IMasterContentService is not found");
            }

            DataSource[] dataSourcesWithEqualNames = currentContentReport.DataSources.OfType<DataSource>().Where(
                dataSource => newMasterReport.DataSources.OfType<DataSource>().Any(
                    masterDataSource => masterDataSource.Name == dataSource.Name) &&
                                masterContentService.GetOwner(dataSource) != ItemOwners.Module).ToArray();

            DataSet[] dataSetsWithEqualNames = currentContentReport.DataSets.OfType<DataSet>().Where(
                dataSet => newMasterReport.DataSets.OfType<DataSet>().Any(
                    masterDataSet => masterDataSet.Name == dataSet.Name) &&
                                masterContentService.GetOwner(dataSet) != ItemOwners.Module).ToArray();

            if (dataSourcesWithEqualNames.Length != 0 || dataSetsWithEqualNames.Length != 0)
            {
                if (uiService.ShowMessage(CommonResources.SetMasterReprot_RenameDataSourcesQuestion,
                    CommonResources.InvalidMasterReportDialogCaption,
                    MessageBoxButtons.YesNo) != DialogResult.Yes)
                {
                    return true;
                }

                foreach (DataSource dataSource in dataSourcesWithEqualNames)
                {
                    string newName = dataSource.Name;
                    // The prefix is added repeatedly until the name no longer matches a master
                    // data source. For example, "Sales" becomes "Content_Sales", or
                    // "Content_Content_Sales" if the master already has "Content_Sales".
                    do
                    {
                        newName = "Content_" + newName;
                    }
                    while (newMasterReport.DataSources.OfType<DataSource>().Any(mds => mds.Name == newName));

                    // Queries are repointed before the rename, because the match uses the data
                    // source's old name.
                    foreach (DataSet dataSet in currentContentReport.DataSets.OfType<DataSet>())
                    {
                        if (dataSet.Query.DataSourceName == dataSource.Name)
                        {
                            dataSet.Query.DataSourceName = newName;
                        }
                    }

                    dataSource.Name = newName;
                }

                foreach (DataSet dataSet in dataSetsWithEqualNames)
                {
                    string newName = dataSet.Name;
                    // Data sets get the same repeated prefixing, checked against the master's data
                    // set names.
                    do
                    {
                        newName = "Content_" + newName;
                    }
                    while (newMasterReport.DataSets.OfType<DataSet>().Any(mds => mds.Name == newName));

                    dataSet.Name = newName;
                }
            }

            return false;
        }

        /// <summary>
        /// Two reports match when their section counts are equal and, in every section, the page
        /// header, body and page footer hold the same ContentPlaceHolder names, regardless of order
        /// and letter case.
        /// </summary>
        internal static bool ComparePlaceHolders(Report report1, Report report2)
        {
            if (report1.ReportSections.Count != report2.ReportSections.Count)
            {
                return false;
            }

            for (int i = 0; i < report1.ReportSections.Count; ++i)
            {
                List<string> nameListPageHeader1 = GetContentPlaceHolderNames(report1.ReportSections[i].Page.PageHeader);
                List<string> nameListPageHeader2 = GetContentPlaceHolderNames(report2.ReportSections[i].Page.PageHeader);
                bool resultPageHeader = ListsAreEqual(nameListPageHeader1, nameListPageHeader2);

                List<string> nameListBody1 = GetContentPlaceHolderNames(report1.ReportSections[i].Body);
                List<string> nameListBody2 = GetContentPlaceHolderNames(report2.ReportSections[i].Body);
                bool resultBody = ListsAreEqual(nameListBody1, nameListBody2);

                List<string> nameListPageFooter1 = GetContentPlaceHolderNames(report1.ReportSections[i].Page.PageFooter);
                List<string> nameListPageFooter2 = GetContentPlaceHolderNames(report2.ReportSections[i].Page.PageFooter);
                bool resultPageFooter = ListsAreEqual(nameListPageFooter1, nameListPageFooter2);


                if (!resultPageHeader || !resultBody || !resultPageFooter)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Collects the names of CustomReportItems whose Type is "ContentPlaceHolder", compared
        /// case-insensitively. It recurses into every component that is itself a container, so
        /// nested placeholders count too. A null container, or null Components, yields an empty
        /// list.
        /// </summary>
        private static List<string> GetContentPlaceHolderNames(GrapeCity.QuaveRen.PageReportModel.IReportComponentContainer container)
        {
            List<string> resultList = new List<string>();
            if (container?.Components == null)
            {
                return resultList;
            }

            foreach (var component in container.Components)
            {
                var customReportItem = component as GrapeCity.QuaveRen.PageReportModel.CustomReportItem;

                if (customReportItem !=  null && string.Compare("ContentPlaceHolder", customReportItem.Type, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
                {
                    resultList.Add(customReportItem.Name);
                }

                if (component is GrapeCity.QuaveRen.PageReportModel.IReportComponentContainer)
                {
                    List<string> componentList = GetContentPlaceHolderNames(component as GrapeCity.QuaveRen.PageReportModel.IReportComponentContainer);
                    resultList.AddRange(componentList);
                }
            }

            return resultList;
        }

        /// <summary>
        /// Both lists are sorted with the same case-insensitive comparer before comparison, so
        /// order does not matter. For example, ["b","A"] and ["a","B"] compare equal. The lists
        /// passed in are reordered in place.
        /// </summary>
        private static bool ListsAreEqual(List<string> list1, List<string> list2)
        {
            // If both lists are null, they are considered equal
            if (list1 == null && list2 == null)
            {
                return true;
            }

            // If only one list is null, they are not equal
            if (list1 == null || list2 == null)
            {
                return false;
            }

            // Check if lists have the same number of elements
            if (list1.Count != list2.Count)
            {
                return false;
            }

            list1.Sort(StringComparer.InvariantCultureIgnoreCase);
            list2.Sort(StringComparer.InvariantCultureIgnoreCase);

            // Compare each element in the lists
            return list1.SequenceEqual(list2, StringComparer.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Serializes the PageReport, wraps the UTF-8 bytes in a memory stream, and passes a new
        /// HostingDesignerLoader to loadFunc. It then signals a ReportLoad layout change. The
        /// stream is disposed afterwards, so loadFunc must finish reading before it returns.
        /// </summary>
        private static void Reload(string rptPath, PageReport pageReport, Designer designer, Action<HostingDesignerLoader> loadFunc)
        {
            string rptName = pageReport.Report.Name;
            string rptContent = ReportConverter.SaveToString(pageReport);

            using (Stream rptStream = new MemoryStream(Encoding.UTF8.GetBytes(rptContent)))
            {
                HostingDesignerLoader loader = new HostingDesignerLoader(designer.DesignerHost, rptName, rptStream);
                // FullName is set only when the report has a saved path.
                if (!string.IsNullOrEmpty(rptPath))
                    loader.FullName = rptPath;

                loadFunc(loader);

                ((IARDesignerService)designer).OnLayoutChanged(LayoutChangeType.ReportLoad);
            }
        }

        /// <summary>
        /// Any exception while reading or parsing the file is caught here, and null is returned
        /// instead.
        /// </summary>
        private static Report GetNewMasterReport(string masterReportFileName)
        {
            try
            {
                var masterReport = new PageReport(new System.IO.FileInfo(masterReportFileName));
                return masterReport.Report;
            }
            catch (Exception)
            {
            }

            return null;
        }
    }
}
