using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Rdl.Persistence
{
    /// <summary>
    /// Implements loading and saving report
    /// </summary>
    public sealed class PersistenceFilter
    {
        private IMasterContentService _masterContentService;

        private readonly ResourceLocator _resourceLocator;

        private readonly IReportComponentFactory _factory;

        private PageReportModel.Report _report;

        /// <summary>
        /// When true, saving skips separating the report from its master.
        /// </summary>
        private bool _isSnapShotFilter;
        /// <summary>
        /// Initializes a new instance of the <see cref="PersistenceFilter" /> class.
        /// </summary>
        /// <param name="factory">The component factory.</param>
        /// <param name="report">An instance of report.</param>
        public PersistenceFilter(IReportComponentFactory factory, PageReportModel.Report report, ResourceLocator resourceLocator, IMasterContentService masterContentService = null, bool isSnapShotFilter = false)
        {
            _factory = factory ?? throw new ArgumentNullException(nameof(factory));
            _report = report;
            _resourceLocator = resourceLocator;
            _masterContentService = masterContentService;
            _isSnapShotFilter = isSnapShotFilter;
        }

        /// <summary>
        /// Gets the master content service.
        /// </summary>
        /// <value>
        /// The master content service.
        /// </value>
        public IMasterContentService MasterContentService => _masterContentService;

        /// <summary>
        /// Before saving, a merged report is split back into its own content so the master layout
        /// is not written into the file.
        /// </summary>
        private PageReportModel.Report PreSerialization(PageReportModel.Report report)
        {
            if (!string.IsNullOrWhiteSpace(report?.MasterReport))
            {
                if (report.IsMerged)
                {
                    // The master is loaded once and the service is cached for later saves through
                    // this filter.
                    if (_masterContentService == null)
                    {
                        using (var masterReportStream = LocateMasterReport(report.MasterReport, _resourceLocator))
                        {
                            var masterReport = GetMasterReport(masterReportStream);
                            _masterContentService = new MasterContentService(masterReport, report);
                        }
                    }

                    return MasterMerge.UnmergeCombinedReport(report, _masterContentService);
                }
            }

            return report;
        }

        /// <summary>
        /// Makes DataElementName unique among siblings of the same parent container; the first item
        /// keeps its name and later duplicates are renamed.
        /// </summary>
        private static void PostDeserialization(PageReportModel.Report report, ResourceLocator resourceLocator)
        {
            if (!string.IsNullOrEmpty(report.MasterReport))
            {
                if (resourceLocator != null)
                {
                    // Called only to check that the master can be found; it throws
                    // MasterReportNotFoundException when it cannot, and the stream is then disposed.
                    LocateMasterReport(report.MasterReport, resourceLocator).Dispose();
                }
            }

            var reportItems = ReportItemExtensions2.AllReportItems(report);
            var containerNames = new Dictionary<IReportComponentContainer, HashSet<string>>();
            foreach (var item in reportItems)
            {
                if (!string.IsNullOrEmpty(item.DataElementName))
                {
                    string dataElementName = item.DataElementName;

                    if (!containerNames.ContainsKey(item.Parent))
                    {
                        containerNames[item.Parent] = new HashSet<string>();
                    }

                    if (containerNames[item.Parent].Contains(dataElementName))
                    {
                        dataElementName = CreateDataElementName(containerNames[item.Parent], item);
                    }

                    containerNames[item.Parent].Add(dataElementName);
                    item.DataElementName = dataElementName;
                }
            }
        }

        /// <summary>
        /// Creates <see cref="IReportItem.DataElementName">a safe element name</see> for item based on the specified item
        /// </summary>
        /// <param name="names">A collection of existing names.</param>
        /// <param name="item">A report item to create name for.</param>
        /// <returns>A new, unique name conforming to CLR identifier specification.</returns>
        public static string CreateDataElementName(HashSet<string> names, ReportItem item)
        {
            if (names == null)
                throw new ArgumentNullException(nameof(names));

            if (item == null)
                throw new ArgumentNullException(nameof(item));

            string type = item.GetType().Name;
            if (item is CustomReportItem customReportItem)
            {
                // CustomReportItem.Type returns a string with an element name (e.g. ASRRectangle), while
                // DataElementName is expected to contain a type name (e.g. Rectangle) and a number
                type = ExtractType(customReportItem.Type);
            }
            // Numbering starts at the trailing digits of the item name, for example "TextBox12"
            // with name taken "TextBox12" yields "TextBox13" if that is free.
            long sequenceNumber = ExtractID(item.Name);

            string result;
            do
            {
                // The loop always terminates with a name not in names; the caller is responsible
                // for adding it.
                result = $"{type}{sequenceNumber++}";
            } while (names.Contains(result));

            return result;
        }
        /// <summary>
        /// Returns the number made of trailing digits, or 1 when there are none. Very long digit
        /// runs overflow long.Parse and throw.
        /// </summary>
        internal static long ExtractID(string name)
        {
            long id = 1;
            if (string.IsNullOrEmpty(name))
                return id;
            var match = regExID.Match(name);
            var idValue = match.Value;
            if (!string.IsNullOrEmpty(idValue))
                return long.Parse(idValue);
            return id;
        }
        /// <summary>
        /// Strips an assembly part after the first comma and a namespace before the last dot; for
        /// example "A.B.Chart, Lib" becomes "Chart".
        /// </summary>
        internal static string ExtractType(string type)
        {
            if (string.IsNullOrEmpty(type))
                return string.Empty;
            var typeName = type;
            var namespaceIndex = typeName.IndexOf(",");
            if (namespaceIndex > 0)
                typeName = typeName.Substring(0, namespaceIndex).Trim();
            var typeNameStartAt = typeName.LastIndexOf(".");
            if (typeNameStartAt > 0)
                typeName = typeName.Substring(typeNameStartAt + 1);
            return typeName;
        }

        private static bool IsValidCLRIdentifier(string identifier)
        {
            if (string.IsNullOrEmpty(identifier))
                return false;
            if (char.IsDigit(identifier, 0) || identifier[0] == '_')
                return false;
            for (int i = 0; i < identifier.Length; i++)
            {
                if (!char.IsLetterOrDigit(identifier, i) && identifier[i] != '_')
                    return false;
            }
            return true;
        }
        private PageReportModel.Report GetMasterReport(Stream stream)
        {
            // The master stream is rewound because it may already have been read, such as in
            // MergeWithMaster where it is read twice.
            stream.Position = 0;
            // mergeWithMaster is false so loading a master does not in turn merge with its own
            // master.
            return Load(new StreamReader(stream, Encoding.UTF8), _resourceLocator, false);
        }

        /// <summary>
        /// Loads a report definition from a text file.
        /// </summary>
        /// <param name="streamReader">A <see cref="TextReader" /> with an opened file containing report definition.</param>
        /// <param name="resourceLocator">A <see cref="ResourceLocator" /> class</param>
        /// <param name="mergeWithMaster">A <see langword="bool"/> parameter that indicates to apply merging with master or not</param>
        /// <returns>An instance of <see cref="PageReportModel.Report" />.</returns>
        public static PageReportModel.Report Load(TextReader streamReader, ResourceLocator resourceLocator = null, bool mergeWithMaster = true)
        {
            if (resourceLocator == null)
            {
                resourceLocator = new DefaultResourceLocator();
            }
            var persistenceFilter = new PersistenceFilter(new ReportComponentFactory(), new PageReportModel.Report(), resourceLocator);
            persistenceFilter.DeserializeRoot(streamReader, (report) => persistenceFilter._report = report);

            // A file stored already merged is returned as is.
            if (!persistenceFilter._report.IsMerged && mergeWithMaster)
            {
                return persistenceFilter.MergeWithMaster();
            }

            return persistenceFilter._report;
        }

        private static Stream LocateMasterReport(string masterReportUri, ResourceLocator resourceLocator)
        {
            var memoryStream = default(MemoryStream);
            Stream stream = null;
            if (string.IsNullOrEmpty(masterReportUri))
                throw new MasterReportNotFoundException();

            try
            {
                // A DefaultResourceLocator remembers where the master was found, so later relative
                // lookups resolve from there.
                var resource = resourceLocator.GetResource(new ResourceInfo(masterReportUri, ResourceType.MasterReport));

                if (resource.Value != null)
                {
                    if (resourceLocator is DefaultResourceLocator defaultResourceLocator)
                        defaultResourceLocator.MasterReportUri = resource.ParentUri;
                }

                stream = resource.Value;
                // Non-seekable streams are copied into memory because GetMasterReport needs to
                // rewind to position 0.
                if (stream != null && !stream.CanSeek)
                {
                    memoryStream = new MemoryStream();
                    stream.CopyTo(memoryStream);
                    stream = memoryStream;
                }
            }
            catch (Exception exception)
            {
                throw new MasterReportNotFoundException(exception);
            }

            if (stream == null)
                throw new MasterReportNotFoundException();

            return stream;
        }

        private void UpdateMasterContentService(Stream masterReportStream, PageReportModel.Report combinedReport)
        {
            var masterReport = GetMasterReport(masterReportStream);
            if (_masterContentService == null)
            {
                _masterContentService = new MasterContentService(masterReport, combinedReport);
            }
            else
            {
                _masterContentService.UpdateReports(masterReport, combinedReport);
            }
        }

        /// <summary>
        /// Saves a report definition to a text file.
        /// </summary>
        /// <param name="report">A report object</param>
        /// <param name="file">A <see cref="FileInfo" /> object, containing information about a file path where report will be saved.</param>
        public void SerializeRoot(
          PageReportModel.Report report,
          FileInfo file)
        {
            if (!_isSnapShotFilter)
            {
                report = PreSerialization(report);
            }
            var serializer = new ReportSerializer(_factory);
            serializer.SerializeRoot(report, file);
        }

        /// <summary>
        /// Saves a report definition using a specified XmlWriter
        /// </summary>
        /// <param name="report">A report object</param>
        /// <param name="writer"><see cref="System.Xml.XmlWriter" /> object, that should be used to serialize report.</param>
        public void SerializeRoot(
          PageReportModel.Report report,
          System.Xml.XmlWriter writer)
        {
            if (!_isSnapShotFilter)
            {
                report = PreSerialization(report);
            }
            var serializer = new ReportSerializer(_factory);
            serializer.SerializeRoot(report, writer);
        }

        /// <summary>
        /// Merges a report with its master report if master exists.
        /// </summary>
        /// <returns>
        /// Combined report
        /// </returns>
        public PageReportModel.Report MergeWithMaster()
        {
            PageReportModel.Report combinedReport = _report;

            // Throws NullReferenceException if MasterReport is null. Without a resource locator
            // the report is returned unmerged.
            if (combinedReport.MasterReport.Length > 0 && !combinedReport.IsMerged)
            {
                var masterPath = combinedReport.MasterReport;

                if (_resourceLocator != null)
                {
                    using (var masterReportStream = LocateMasterReport(masterPath, _resourceLocator))
                    {
                        var masterReport = GetMasterReport(masterReportStream);
                        // Content is merged into the master copy, which then becomes the returned
                        // report; the original _report is left as the source.
                        MasterMerge.MergeSourceIntoTarget(masterReport, combinedReport);
                        // The stream is loaded again to give the service a separate, unmerged master
                        // alongside the combined report.
                        UpdateMasterContentService(masterReportStream, masterReport);
                        combinedReport = masterReport;
                    }
                }
            }

            return combinedReport;
        }

        /// <summary>
        /// Loads report definition from a text file and sets the values using specified setter
        /// </summary>
        /// <param name="reader">A <see cref="TextReader" /> with an opened file containing report definition.</param>
        /// <param name="setter">A setter of the report</param>
        public void DeserializeRoot(TextReader reader, Action<PageReportModel.Report> setter)
        {
            var serializer = new ReportSerializer(_factory);
            var result = serializer.DeserializeRoot(reader);
            setter.Invoke(result);

            PostDeserialization(result, _resourceLocator);
        }

        /// <summary>
        /// Loads a report definition from a text file.
        /// </summary>
        public static PageReportModel.Report DeserializeRoot(
          TextReader reader,
          ResourceLocator resourceLocator, IReportComponentFactory reportComponentFactory = null)
        {
            var serializer = new ReportSerializer(reportComponentFactory ?? ReportComponentFactory.Instance);
            var result = serializer.DeserializeRoot(reader);
            PostDeserialization(result, resourceLocator);
            return result;
        }

        /// <summary>
        /// Loads a report definition from a text file.
        /// </summary>
        /// <param name="file">A <see cref="FileInfo"/> object, containing information about a file path where report is saved.</param>
        /// <returns>An instance of <see cref="PageReportModel.Report" />.</returns>
        public PageReportModel.Report DeserializeRoot(FileInfo file)
        {
            var serializer = new ReportSerializer(_factory);
            var result = serializer.DeserializeRoot(file);
            PostDeserialization(result, _resourceLocator);
            return result;
        }

        /// <summary>
        /// Merges a report with its master report if master exists.
        /// </summary>
        /// <returns>
        /// Merged report or original report if the master report was not found
        /// </returns>
        public PageReportModel.Report CreateFromMaster()
        {
            PageReportModel.Report combinedReport = _report;
            // Unlike MergeWithMaster, this copies only content placeholders into the original
            // report and returns that report.
            if (combinedReport.MasterReport.Length > 0 && !combinedReport.IsMerged)
            {
                var masterPath = combinedReport.MasterReport;

                if (_resourceLocator != null)
                {
                    using (var masterReportStream = LocateMasterReport(masterPath, _resourceLocator))
                    {
                        var masterReport = GetMasterReport(masterReportStream);
                        MasterMerge.CopyContentPlaceHolders(masterReport, combinedReport);
                    }
                }
            }

            return combinedReport;
        }

        /// <summary>
        /// Matches the digit run at the very end of a name only.
        /// </summary>
        static Regex regExID = new Regex(@"\d+$", RegexOptions.Compiled);
    }
}
