/*
 * Assigns a master report to the content report open in the designer; TRACE is defined so the
 * Trace.TraceError call in GetNewMasterReport is compiled in. SetMasterReport asks for a file and
 * loads it, and on a load failure it traces the error and shows a message. It asks the user to
 * confirm when no master is set yet or when the ContentPlaceHolder names of the page header, body
 * and footer differ. It then renames content data sources and data sets whose names clash with the
 * master's, stores the master path, and serializes and reloads the page report into the designer.
 * A cancel at any prompt leaves the report unchanged and the out flag false.
 */
#define TRACE
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.Design.ArDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;
namespace GrapeCity.QuaveRen.Design.DdrDesigner
{
    /// <summary>
    ///     Contains methods necessary for correct assigning master report.
    /// </summary>
    internal static class SetMasterImpl
    {
        public static void SetMasterReport(ReportDefinitionDesigner definitionDesigner, Designer designer, Action<HostingDesignerLoader> loadFunc, out bool isSuccess)
        {
            // Set first so that each early return reports failure.
            isSuccess = false;

            var designerHost = definitionDesigner.DesignerHost;

            // get service to show MessageBox to user
            var uiService = designerHost.GetService(typeof(IUIService)) as IUIService;
            if (uiService == null)
                throw new NullReferenceException("IUIService is not found");

            var dlgOpenReport = new OpenFileDialog
            {
                Filter = CommonResources.MasterFilesFilter
            };
            // Closing the file dialog without OK leaves everything unchanged.
            if (dlgOpenReport.ShowDialog() != DialogResult.OK)
                return; // we didn't select file

            var fileName = dlgOpenReport.FileName;

            // Null means the chosen file could not be opened as a page report; the exception has
            // already been traced.
            var masterReport = GetNewMasterReport(fileName);
            if (masterReport == null)
            {
                uiService.ShowError(CommonResources.UnableOpenMasterReport);
                return;
            }

            var currentContentReport = definitionDesigner.PageReport.Report;
            // A prompt is shown on the first assignment or when the placeholder layouts differ;
            // replacing a master with one that has matching placeholders needs no confirmation.
            if (string.IsNullOrEmpty(currentContentReport.MasterReport) || !ComparePlaceHolders(masterReport, currentContentReport))
            {
                var questionText = string.IsNullOrEmpty(currentContentReport.MasterReport)
                                       ? CommonResources.NewMasterReportDialogText
                                       : CommonResources.InvalidMasterReportDialogText;

                if (uiService.ShowMessage(questionText, CommonResources.InvalidMasterReportDialogCaption, MessageBoxButtons.OKCancel) != DialogResult.OK)
                    return;
            }

            // True means the user declined renaming, so the operation stops before MasterReport is
            // touched and before any item has been renamed.
            if (RenameExistingDataSources(currentContentReport, masterReport, uiService, designerHost))
                return;

            var reportDesigner = definitionDesigner.DesignerHost.GetDesigner(currentContentReport) as ReportDesigner;
            if (reportDesigner == null)
                throw new NullReferenceException("Can't find ReportDesigner in DesignerHost");
            // This path is empty for a report that has not been saved yet, and that case picks
            // which form of the master path is stored.
            string rptFilePath = reportDesigner.DocData.Path;
            using (new ComponentUpdate(currentContentReport, TypeDescriptor.GetProperties(typeof(Report))["CustomProperties"]))
            {
                if (!string.IsNullOrEmpty(rptFilePath))
                {
                    var relativePath = Utils.GetPathRelativeTo(Path.GetDirectoryName(fileName),
                                                               Path.GetDirectoryName(rptFilePath));
                    currentContentReport.MasterReport = Path.Combine(relativePath, Path.GetFileName(fileName));
                }
                else
                {
                    // An unsaved report has no folder to be relative to, so the full file name is
                    // stored.
                    currentContentReport.MasterReport = fileName;
                }
            }

            // Reload report designer to show modifications
            Reload(rptFilePath, definitionDesigner.PageReport, designer, loadFunc);

            isSuccess = true;
        }

        /// <summary>
        /// Only checks that IUIService exists and throws if it is missing; isReportReload is always
        /// false on return.
        /// </summary>
        public static void SetMasterReportFromServer(ReportDefinitionDesigner definitionDesigner,
            Designer designer, Action<HostingDesignerLoader> loadFunc, out bool isReportReload)
        {
            isReportReload = false;
            var uiService = definitionDesigner.DesignerHost.GetService(typeof(IUIService)) as IUIService;
            if (uiService == null)
            {
                throw new NullReferenceException("IUIService is not found");
            }
        }

        /// <summary>
        ///     Renames the existing(in the content) datasources and datasets with names, which are used in master report.
        /// </summary>
        /// <param name="currentContentReport">Current content report. Rename actions are applied to it.</param>
        /// <param name="newMasterReport">New master report to assign.</param>
        /// <param name="uiService">The UI service.</param>
        /// <param name="host"></param>
        /// <returns><value>true</value> if user cancel set_MasterReport operation; otherwise <value>false</value>.</returns>
        private static bool RenameExistingDataSources(Report currentContentReport, Report newMasterReport, IUIService uiService, IDesignerHost host)
        {
            // The owner lookup tells items that already belong to the master apart from content
            // items that only share a name with one.
            var masterContentService = host.GetService(typeof(IMasterContentService)) as IMasterContentService;
            if (masterContentService == null)
                throw new NullReferenceException("IMasterContentService is not found");

            // A clash is a content item whose name matches a master item and which the master does
            // not own; data sources and data sets are matched separately.
            var existingDataSources =
                currentContentReport.DataSources.OfType<DataSource>().Where(
                    dataSource => newMasterReport.DataSources.OfType<DataSource>().Any(
                        masterDataSource => masterDataSource.Name == dataSource.Name) &&
                    masterContentService.GetOwner(dataSource) != ItemOwners.Master).ToArray();

            var existingDataSets =
                currentContentReport.DataSets.OfType<DataSet>().Where(
                    dataSet => newMasterReport.DataSets.OfType<DataSet>().Any(
                        masterDataSet => masterDataSet.Name == dataSet.Name) &&
                    masterContentService.GetOwner(dataSet) != ItemOwners.Master).ToArray();

            // With no clashes the operation goes ahead without asking.
            if (existingDataSources.Length == 0 && existingDataSets.Length == 0)
                return false;

            // Any answer other than Yes returns true, which cancels the whole master assignment.
            if (uiService.ShowMessage(CommonResources.SetMasterReprot_RenameDataSourcesQuestion, CommonResources.InvalidMasterReportDialogCaption, MessageBoxButtons.YesNo) !=
                DialogResult.Yes)
                return true;

            foreach (var existingDataSource in existingDataSources)
            {
                string newName = existingDataSource.Name;
                // The prefix is repeated until the name is free in the master; for example, DS1
                // becomes Content_Content_DS1 if the master has both DS1 and Content_DS1. Only
                // master names are checked.
                do
                {
                    newName = "Content_" + newName;
                }
                while (newMasterReport.DataSources.OfType<DataSource>().Any(mds => mds.Name == newName));

                // Data sets are pointed at the new name before the source is renamed, because the
                // match uses the old name still held by existingDataSource.
                foreach (var dataSet in currentContentReport.DataSets.OfType<DataSet>())
                {
                    if (dataSet.Query.DataSourceName == existingDataSource.Name)
                        dataSet.Query.DataSourceName = newName;
                }

                existingDataSource.Name = newName;
            }

            foreach (var existingDataSet in existingDataSets)
            {
                // Same prefixing as for data sources; no references to data set names are updated.
                string newName = existingDataSet.Name;
                do
                {
                    newName = "Content_" + newName;
                }
                while (newMasterReport.DataSets.OfType<DataSet>().Any(mds => mds.Name == newName));

                existingDataSet.Name = newName;
            }
            return false;
        }

        /// <summary>
        ///     Compares the content placeholder collections of two report instances.
        ///     The lists contains the strings with the <see cref="CustomReportItem.Name" /> properties of all
        ///     CustomReportItems of the type "ContentPlaceHolder" defined in the report.
        /// </summary>
        /// <param name="report1">The report1.</param>
        /// <param name="report2">The report2.</param>
        /// <returns><value>true</value> if collections are equal; otherwise <value>false</value>.</returns>
        internal static bool ComparePlaceHolders(Report report1, Report report2)
        {
            List<string> report1ContentPlaceHolders;
            List<string> report2ContentPlaceHolders;
            // Each region is compared on its own, so a placeholder moved from header to body
            // counts as a difference; the non-short-circuit & evaluates all three comparisons.
            var comparePlaceHolders1 = ListsAreEqual(
                report1ContentPlaceHolders = GetContentPlaceHolderNames(report1.PageHeader),
                report2ContentPlaceHolders = GetContentPlaceHolderNames(report2.PageHeader));

            var comparePlaceHolders2 = ListsAreEqual(
                report1ContentPlaceHolders = GetContentPlaceHolderNames(report1.Body),
                report2ContentPlaceHolders = GetContentPlaceHolderNames(report2.Body));
            var comparePlaceHolders3 = ListsAreEqual(
                report1ContentPlaceHolders = GetContentPlaceHolderNames(report1.PageFooter),
                report2ContentPlaceHolders = GetContentPlaceHolderNames(report2.PageFooter));

            return comparePlaceHolders1 & comparePlaceHolders2 & comparePlaceHolders3;
        }

        /// <summary>
        /// Collects placeholder names depth-first through nested containers, matching the type
        /// "ContentPlaceHolder" without regard to case; a null container or component list gives an
        /// empty list.
        /// </summary>
        private static List<string> GetContentPlaceHolderNames(IReportComponentContainer container)
        {
            var ret = new List<string>();
            if (container == null || container.Components == null)
                return ret;

            foreach (var component in container.Components)
            {
                var cri = component as CustomReportItem;
                if (cri != null && string.Compare("ContentPlaceHolder", cri.Type, true, CultureInfo.InvariantCulture) == 0)
                    ret.Add(cri.Name);

                // A placeholder that is also a container contributes its own name and the names of
                // placeholders inside it.
                if (component is IReportComponentContainer)
                {
                    var containedPlaceHolders = GetContentPlaceHolderNames(component as IReportComponentContainer);
                    ret.AddRange(containedPlaceHolders);
                }
            }

            return ret;
        }

        /// <summary>
        /// Sorts both lists in place and compares them without regard to case, keeping duplicates;
        /// for example, [B, a] and [A, b] are equal, but [a, a] and [a] are not.
        /// </summary>
        private static bool ListsAreEqual(List<string> list1, List<string> list2)
        {
            if (list1 == null && list2 == null)
                return true;

            if (list1 == null || list2 == null)
                return false;

            if (list1.Count != list2.Count)
                return false;

            list1.Sort(StringComparer.InvariantCultureIgnoreCase);
            list2.Sort(StringComparer.InvariantCultureIgnoreCase);

            return list1.SequenceEqual(list2, StringComparer.InvariantCultureIgnoreCase);
        }

        private static void Reload(string rptPath, PageReport pageReport, Designer designer, Action<HostingDesignerLoader> loadFunc)
        {
            string rptName = pageReport.Report.Name;

            // The in-memory page report is serialized to UTF-8 and loaded through a new
            // HostingDesignerLoader, so unsaved edits, including the new MasterReport, reach the
            // designer.
            string strReport = ReportConverter.SaveToString(pageReport);
            using (Stream srConvertedReport = new MemoryStream(Encoding.UTF8.GetBytes(strReport)))
            {
                var loader = new HostingDesignerLoader(designer.DesignerHost, rptName, srConvertedReport);
                // FullName is set only for a saved report and keeps the loader tied to the file on
                // disk.
                if (!string.IsNullOrEmpty(rptPath))
                    loader.FullName = rptPath;
                // The stream is disposed when this block ends, so loadFunc must finish reading it
                // before it returns.
                loadFunc.Invoke(loader);

                ((IARDesignerService)designer).OnLayoutChanged(LayoutChangeType.ReportLoad);
            }
        }

        private static Report GetNewMasterReport(string masterReportFileName)
        {
            try
            {
                // Any failure while opening or parsing the file is caught below, and null is
                // returned so the caller can show its own error.
                var master = new PageReport(new FileInfo(masterReportFileName));
                return master.Report;
            }
            catch (Exception e)
            {
                Trace.TraceError(e.Message);
            }

            return null;
        }
    }
}
