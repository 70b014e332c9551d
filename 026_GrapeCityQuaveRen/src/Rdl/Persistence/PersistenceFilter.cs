using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Text;
using System.Xml;

namespace GrapeCity.QuaveRen.Rdl.Persistence
{
    /// <summary>
    /// Class that represents a persistence exception
    /// </summary>
    public sealed class PersistanceException : System.Exception
    {
        /// <summary>
        /// Error codes for PersistanceExceptions
        /// </summary>
        public enum ErrorCodes
        {
            /// <summary>
            /// Persistance exception code returned when the persistence filter does not recognize the format of the 
            /// file it is being passed
            /// </summary>
            UnrecognizedFileFormat = 0,
            ///<summary>
            /// The persistence filter could not determine the namespace to use for the serailzation format
            ///</summary>
            MissingNamespaceURI = 1
        }

        /// <summary>
        /// Return the code associated with the PersistanceException
        /// </summary>
        public  ErrorCodes ErrorCode
        {
            get
            {
                // The code is stored as text in Data and parsed back on read, so it survives
                // wherever Data is kept; a missing entry would throw here.
                return (ErrorCodes)System.Enum.Parse(typeof(ErrorCodes), this.Data["ErrorCode"].ToString());
            }
        }

        /// <summary>
        /// Create a new persistence exception
        /// </summary>
        /// <param name="errorCode">The persistence exception code</param>
        /// <param name="message">The message to include</param>
        public PersistanceException(ErrorCodes errorCode, string message) : base(message)
        {
            this.Data["ErrorCode"] = errorCode.ToString();
        }
    }
}

namespace GrapeCity.QuaveRen.Rdl.Persistence
{
    using PageReportModel;
    using GrapeCity.QuaveRen.Core.Rdl.Serialization;

    /// <summary>
    /// Class for serializing and deserializing QuaveRen Pages Report Format 
    /// </summary>
    public sealed class PersistenceFilter
    {
        /// <summary>
        /// Not readonly: created lazily by PreSerialization or UpdateMasterContentService when none
        /// was passed in.
        /// </summary>
        private IMasterContentService _masterContentService;
        private readonly ResourceLocator _resourceLocator;
        private readonly IReportComponentFactory _factory;
        private Report _report;
        /// <summary>
        /// A snapshot filter writes the report as it is, without splitting it from its master
        /// first.
        /// </summary>
        private readonly bool _isSnapShotFilter;


        /// <summary>
        /// Persistence filter constructor
        /// </summary>
        /// <param name="factory">
        /// A <see cref="IReportComponentFactory"/> object that will be responsible to create report objects
        /// during serialization and deserialization.
        /// </param>

        public PersistenceFilter(IReportComponentFactory factory, Report report, ResourceLocator resourceLocator,
			IMasterContentService masterContentService = null, bool isSnapShotFilter = false)
        {
            _factory = factory ?? throw new System.ArgumentNullException(nameof(factory));
            _report = report;
            _resourceLocator = resourceLocator;
            _masterContentService = masterContentService;
            _isSnapShotFilter = isSnapShotFilter;
        }

        /// <summary>
        /// Gets the master content service if the instance is not a slave instance; null otherwise.
        /// </summary>
        public IMasterContentService MasterContentService => _masterContentService;

        /// <summary>
		/// Process the report just before serialization
		/// </summary>
		/// <param name="report">The report being serialized</param>
		/// <returns>
		/// Returns the unmerged copy of report if it is merged
        /// with master; otherwise the same report.
		/// </returns>
		private Report PreSerialization(Report report)
        {
            // Only a report that names a master and is currently merged needs splitting; all
            // others are written as they are.
            string masterReport = report?.MasterReport;
            if (string.IsNullOrWhiteSpace(masterReport) || !report.IsMerged)
            {
                return report;
            }

            if (_masterContentService == null)
            {
                // Without a service from the constructor, the master is loaded from the locator;
                // this throws if it cannot be found.
                var master = GetMasterReport(LocateMasterReport(
                    report.MasterReport, _resourceLocator));

                _masterContentService = new MasterContentService(master, report);
            }

            // Strips the master's content so only the child's own parts are written.
            return MasterMerge.UnmergeCombinedReport(report, _masterContentService);
        }

        /// <summary>
        /// Perform post report loading operations
        /// </summary>
        /// <param name="report">The report that was just loaded</param>
        private static void PostDeserialization(Report report, ResourceLocator resourceLocator)
        {
            // Only checks that the master can be located, throwing if not; the stream returned is
            // not used here.
            if (!string.IsNullOrEmpty(report.MasterReport))
            {
                if (resourceLocator != null)
                {
                    LocateMasterReport(report.MasterReport, resourceLocator);
                }
            }

            // Data element names must be unique only among siblings, so names are tracked per
            // parent container.
            var reportItems = report.AllReportItems();
            var dataElementNames = new Dictionary<IReportComponentContainer, HashSet<string>>();
            foreach (var reportItem in reportItems)
            {
                if (!string.IsNullOrEmpty(reportItem.DataElementName))
                {
					string dataElementName = reportItem.DataElementName;
					if (!dataElementNames.ContainsKey(reportItem.Parent))
					{
						dataElementNames[reportItem.Parent] = new HashSet<string>();
					}
					// A duplicate is renamed from the item's type and name; the first holder of a
					// name keeps it.
					if (dataElementNames[reportItem.Parent].Contains(dataElementName))
					{
						dataElementName = CreateDataElementName(dataElementNames[reportItem.Parent], reportItem);
					}
					// The new name is recorded too, so later siblings cannot take it.
					dataElementNames[reportItem.Parent].Add(dataElementName);
					reportItem.DataElementName = dataElementName;
				}
            }
        }

		/// <summary>
		/// Creates a new report item name that is not contained in the <see cref="HashSet{T}"/>.
		/// </summary>
		/// <param name="names">A collection of report item names.</param>
		/// <param name="item">Using this <see cref="ReportItem"/> item to create a new name.</param>
		/// <returns>Unique report item name.</returns>		
		/// <remarks>
		/// The index is extracted with regular expression \d+$ from the item name (1 if there is none)
		/// and incremented until the name is not in use.
		/// </remarks>
		/// <exception cref="System.ArgumentNullException">If <paramref name="names"/>, and/or <paramref name="item"/> is null.</exception>
		public static string CreateDataElementName(HashSet<string> names, ReportItem item)
        {
            if (names == null)
                throw new System.ArgumentNullException(nameof(names));

            if (item == null)
                throw new System.ArgumentNullException(nameof(item));

            // Names are built from the runtime type name, except for custom items, which use their
            // declared type.
            string typeName = item.GetType().Name;
            if (item is CustomReportItem customReportItem)
            {
                typeName = ExtractType(customReportItem.Type);
            }

            // Counting starts from the trailing number of the item's name, e.g. item "TextBox7" of
            // type TextBox tries "TextBox7", then "TextBox8", until one is free.
            long newId = ExtractID(item.Name);

            string itemName;
            do
            {
                //try to find unused index
                itemName = $"{typeName}{checked(newId++)}";

            } while (names.Contains(itemName));

            return itemName;
        }

        internal static long ExtractID(string name)
        {
            // Items with no name or no trailing digits start at 1.
            long id = 1;

            if (string.IsNullOrEmpty(name))
            {
                return id;
            }

            string resultValue = regExID.Match(name).Value;

            // A very long run of digits exceeds long and makes Parse throw.
            return !string.IsNullOrEmpty(resultValue) ? long.Parse(resultValue) : id;
        }

        /// <summary>
        /// Reduces a type name to its short form: "A.B.Gauge, Lib" gives "Gauge". A separator at
        /// position 0 is left in place.
        /// </summary>
        internal static string ExtractType(string type)
        {
            if (!string.IsNullOrEmpty(type))
            {
                string result = type;
                int index = result.IndexOf(",");
                if (index > 0)
                {
                    result = result.Substring(0, index).Trim();
                }
                index = result.LastIndexOf(".");
                if (index > 0)
                {
                    result = result.Substring(index + 1);
                }
                return result;
            }
            return string.Empty;
        }

        private static bool IsValidCLRIdentifier(string identifier)
        {
            if (string.IsNullOrEmpty(identifier))
            {
                return false;
            }
            if (char.IsDigit(identifier, 0))
            {
                return false;
            }
            switch (identifier[0])
            {
                case '_':
                    return false;
            }
            for (int i = 0; i < identifier.Length; i++)
            {
                if (!char.IsLetterOrDigit(identifier, i) && identifier[i] != '_')
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Matches only the digits at the very end, so "Item12a" has no index and "Item3x12" gives
        /// 12.
        /// </summary>
        private static readonly Regex regExID = new Regex(@"\d+$", RegexOptions.Compiled);

        /// <summary>
        /// Read the master report for a combined report and return the Report object
        /// </summary>
        /// <param name="stream">The stream containing the master report</param>
        /// <returns>The master report</returns>
        Report GetMasterReport(Stream stream)
        {
            // Rewinds because the stream may have been read before; LocateMasterReport makes sure
            // it is seekable.
            stream.Position = 0;
            // The master is read with merging off so it is not itself merged with a master.
            return Load(new StreamReader(stream, Encoding.UTF8), _resourceLocator, false);
        }

        ///<summary>
        /// Deserialize an RPL file into a Page Report
        ///</summary>
        ///<param name="streamReader">Text reader containing the report</param>
        ///<returns>The report definition</returns>
        public static Report Load(TextReader streamReader, ResourceLocator resourceLocator = null, bool mergeWithMaster = true)
        {
            if (resourceLocator == null)
            {
                resourceLocator = new DefaultResourceLocator();
            }

            // A fresh filter is used, so its report is set through the callback while reading.
            var filter = new PersistenceFilter(new ReportComponentFactory(), new Report(), resourceLocator);
            filter.DeserializeRoot(streamReader, report => filter._report = report);

            // Reports that were already saved merged are returned as they are.
            if (!filter._report.IsMerged && mergeWithMaster)
            {
                return filter.MergeWithMaster();
            }

            return filter._report;
        }

        private static Stream LocateMasterReport(string masterReportUri, ResourceLocator resourceLocator)
        {
            if (string.IsNullOrEmpty(masterReportUri))
            {
                throw new MasterReportNotFoundException();
            }

            Stream value;
            try
            {
                var resource = resourceLocator.GetResource(new ResourceInfo(masterReportUri));
                // Remembers where the master came from, so resources it references are found
                // relative to it.
                if (resource.Value != null && resourceLocator is DefaultResourceLocator defaultResourceLocator)
                {
                    defaultResourceLocator.MasterReportUri = resource.ParentUri;
                }

                value = resource.Value;

                // Copied to memory because GetMasterReport has to rewind the stream.
                if (value != null && !value.CanSeek)
                {
                    var masterStream = new MemoryStream();
                    value.CopyTo(masterStream);
                    value = masterStream;
                }
            }
            catch (System.Exception ex)
            {
                // Any failure while locating is reported as the same not-found exception, with the
                // cause kept inside.
                throw new MasterReportNotFoundException(ex);
            }

            if (value == null)
            {
                throw new MasterReportNotFoundException();
            }

            return value;
        }

        private void UpdateMasterContentService(Stream masterReportStream,
            Report combinedReport)
        {
            // Reads the master a second time, so the service holds an unmerged master separate
            // from the merged target.
            var masterReport = GetMasterReport(masterReportStream);

            if (_masterContentService == null)
                _masterContentService = new MasterContentService(masterReport, combinedReport);
            else
                _masterContentService.UpdateReports(masterReport, combinedReport);
        }

        /// <summary>
        /// Serialize a report to a file
        /// </summary>
        /// <param name="report">The report to serialize</param>
        /// <param name="file">The file</param>
        public void SerializeRoot(Report report, FileInfo file)
        {
            if (!_isSnapShotFilter)
            {
                report = PreSerialization(report);
            }

            var engine = new ReportSerializer(_factory);
            engine.SerializeRoot(report, file);
        }

        /// <summary>
        /// Serialize a report to a stream.
        /// </summary>
        /// <param name="report">The report to serialize</param>
        /// <param name="writer">The stream to which the report should be serialized.</param>
        public void SerializeRoot(Report report, XmlWriter writer)
        {
            if (!_isSnapShotFilter)
            {
                report = PreSerialization(report);
            }

            var engine = new ReportSerializer(_factory);
            engine.SerializeRoot(report, writer);
        }

        /// <summary>
        /// Merge the current report with its master if it is not merged yet.
        /// </summary>
        public Report MergeWithMaster()
        {
            var report = _report;
            // Expects MasterReport to be non-null; a null value throws here.
            if (report.MasterReport.Length > 0 && !report.IsMerged)
            {
                // Without a locator the master cannot be found, so the child is returned unmerged.
                if (_resourceLocator == null) return report;

                Stream sourceReport = LocateMasterReport(report.MasterReport,
                    _resourceLocator);

                Report target = GetMasterReport(sourceReport);
                // The child's content goes into the master copy; the result is the master object,
                // not the original report.
                MasterMerge.MergeSourceIntoTarget(target, report);
                UpdateMasterContentService(sourceReport, target);

                report = target;
            }

            return report;
        }

        /// <summary>
        /// Deserialize a report from a text reader
        /// </summary>
        /// <param name="reader">Text reader containing the report</param>
        /// <param name="setter">Delegate to set the report property on the filter</param>
        public void DeserializeRoot(TextReader reader, Action<Report> setter)
        {
            var engine = new ReportSerializer(_factory);
            var report = engine.DeserializeRoot(reader);

            // The setter runs before the post step so the filter already holds the report if the
            // post step throws.
            setter(report);
            PostDeserialization(report, _resourceLocator);
        }

        /// <summary>
        /// Deserializes a stream into a report definition.
        /// </summary>
        /// <param name="reader">Text reader containing the report</param>
        /// <returns>The report definition</returns>
        public static Report DeserializeRoot(TextReader reader, ResourceLocator resourceLocator, IReportComponentFactory reportComponentFactory = null)
        {
            var engine = new ReportSerializer(reportComponentFactory ?? ReportComponentFactory.Instance);
            var report = engine.DeserializeRoot(reader);
            PostDeserialization(report, resourceLocator);
            return report;
        }

        /// <summary>
        /// Deserialize a report from a file
        /// </summary>
        /// <param name="file">The file to deserialize a report from</param>
        /// <returns>The report definition</returns>
        public Report DeserializeRoot(FileInfo file)
        {
            var engine = new ReportSerializer(_factory);
            var report = engine.DeserializeRoot(file);
            PostDeserialization(report, _resourceLocator);
            return report;
        }

        /// <summary>
        /// Create child report from master report. This method will transfer report items from master
        /// report to child report through report content placeholders.
        /// </summary>
        /// <returns>The child report</returns>
        public Report CreateFromMaster()
        {
            var report = _report;
            // Expects MasterReport to be non-null, as in MergeWithMaster.
            if (report.MasterReport.Length > 0 && !report.IsMerged)
            {
                if (_resourceLocator == null) return report;

                var sourceReport =
                    LocateMasterReport(report.MasterReport, _resourceLocator);

                // Unlike merging, this fills the child from the master's placeholders and returns
                // the child itself.
                MasterMerge.CopyContentPlaceHolders(GetMasterReport(sourceReport), report);
            }

            return report;
        }
    }
}
