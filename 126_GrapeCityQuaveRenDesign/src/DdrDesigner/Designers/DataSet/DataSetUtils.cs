/*
 * Static helpers that keep a report's data sets in step with their data sources: they fill field
 * lists from a data source schema, choose unique names for data sets and fields, and keep the
 * parent and child links between nested data sets. For CSV sources,
 * CreateOrUpdateDataSetForDataSource creates a data set if none exists, naming it from the CSV
 * file path, and then reloads fields for every data set that uses that source. Schema field names
 * pass through GetUniqueValidName, and the original name is kept as the field's data field. Nested
 * data sets are linked by their parent data set name, and CreateChildDataSets builds them
 * recursively from schema source fields.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.BI.Data.DataProviders.Csv;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData;
using IBaseDataSet = GrapeCity.QuaveRen.PageReportModel.IDataSet;
using QuaveRenService = GrapeCity.QuaveRen.Design.ReportExplorer.DdrExplorerModel;
using ReportDefinitionProperties = GrapeCity.QuaveRen.Design.Utils;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSet
{
    using DataSource = GrapeCity.QuaveRen.PageReportModel.DataSource;
    internal static class DataSetUtils
    {
        public const string DefaultDataSetNamePrefix = "DataSet";
        public const string DefaultFieldNamePrefix = "Field";

        /// <summary>
        /// Appends to the existing fields without clearing them. If no schema provider service is
        /// registered, the schema is null and GetFieldsFromSchema returns an empty list, so nothing
        /// is added. Credentials come from the cache service, or are an empty pair when that
        /// service is missing.
        /// </summary>
        public static void AddFieldsInDataSetFromSchema(IServiceProvider serviceProvider,
            IDataSet dataSet, DataSource dataSource)
        {
            var dataService = serviceProvider.GetService(typeof(IDataSourceSchemaProvider)) as IDataSourceSchemaProvider;
            var credentials = (serviceProvider.GetService(typeof(ICredentialsCacheService)) as ICredentialsCacheService)?.GetCredentials(dataSource) ?? new Credentials(null, null);
            var schema = dataService?.GetSchema(dataSource, dataSet, credentials);
            var fields = GetFieldsFromSchema(schema?.Fields);

            foreach (var field in fields)
                dataSet.Fields.Add(field);
        }

        public static bool IsCsvDataSource(IServiceProvider serviceProvider, DataSource dataSource)
        {
            if (dataSource == null)
                return false;

            // An ordinal, case-sensitive match against "CSV". A shared data source reference
            // overrides this value only when it loads; if loading returns null, the local provider
            // decides.
            var isCsv = dataSource.ConnectionProperties.DataProvider == "CSV";

            if (!string.IsNullOrEmpty(dataSource.DataSourceReference))
            {
                var sharedDataSource = QuaveRenService.LoadSharedDataSource(serviceProvider,
                    dataSource.DataSourceReference,
                    out _);

                if (sharedDataSource != null)
                    isCsv = sharedDataSource.ConnectionProperties.DataProvider == "CSV";
            }

            return isCsv;
        }

        /// <summary>
        /// Parent names are matched ignoring case. Non-nested sets are skipped by
        /// SetSourceDataSetName, and each child keeps its parent field name.
        /// </summary>
        public static void UpdateChildSources(string oldName, string name,
            IEnumerable<IDataSet> dataSetCollection)
        {
            foreach (var dataSet in dataSetCollection)
            {
                if (string.Equals(dataSet.GetParentDataSetName(), oldName,
                    StringComparison.InvariantCultureIgnoreCase))
                    SetSourceDataSetName(dataSet, name);
            }
        }

        /// <summary>
        /// Depth-first: each direct child is yielded, then all of its descendants, before the next
        /// direct child. Unlike FindParentDataSet, the name comparison here is ordinal and
        /// case-sensitive.
        /// </summary>
        public static IEnumerable<IDataSet> GetNestedDataSets(this IDataSet dataSet,
            IEnumerable<IDataSet> dataSetCollection)
        {
            if (dataSetCollection != null)
            {
                foreach (var ds in dataSetCollection)
                {
                    if (string.Equals(ds.GetParentDataSetName(), dataSet.Name))
                    {
                        yield return ds;
                        foreach (var nestedDataSet in ((IDataSet)ds).GetNestedDataSets(dataSetCollection))
                        {
                            yield return nestedDataSet;
                        }
                    }
                }
            }
        }

        public static IDataSet FindParentDataSet(this IDataSet dataSet,
            IEnumerable<IDataSet> dataSetCollection)
        {
            if (dataSetCollection == null || !dataSet.IsNested())
                return null;

            var parentName = dataSet.GetParentDataSetName();

            // The first data set whose name equals the parent name ignoring case, or null when
            // none matches.
            return dataSetCollection.FirstOrDefault(ds => ((IBaseDataSet)ds).Name.Equals(parentName,
                StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Returns the top level data set in a data set hierarchy.
        /// </summary>
        /// <param name="dataSet">The data set from which the search starts.</param>
        /// <param name="dataSetCollection">The data set collection.</param>
        /// <returns>The root data set in a data set hierarchy or null if there is a circular dependency in relations between data sets.</returns>
        public static IDataSet FindRootDataSet(this IDataSet dataSet,
            IEnumerable<IDataSet> dataSetCollection)
        {
            IDataSet parentDataSet;
            // A data set that is not nested gives null, not itself.
            if (dataSetCollection == null || !dataSet.IsNested())
                return null;

            // The visited list detects loops. For example, with A's parent B and B's parent A,
            // starting at A adds B, then finds A already visited and returns null.
            var visitedDataSets = new List<IDataSet>();
            visitedDataSets.Add(dataSet);

            while ((parentDataSet = dataSet.FindParentDataSet(dataSetCollection)) != null)
            {
                if (visitedDataSets.Any(ds => ds == parentDataSet))
                    return null;

                dataSet = parentDataSet;
                visitedDataSets.Add(dataSet);
            }

            return dataSet;
        }

        public static void CreateOrUpdateDataSetForDataSource(Report report, DataSource dataSource)
        {
            // Only CSV sources are handled; any other source leaves the report unchanged.
            if (!IsCsvDataSource(report.Site, dataSource))
                return;

            // All changes to the report's DataSets property happen inside this ComponentUpdate
            // scope, which is disposed when the block ends.
            using (new ComponentUpdate(report, TypeDescriptor.GetProperties(typeof(Report))["DataSets"]))
            {

                // Data sets are tied to the source by an exact, case-sensitive match on the data
                // source name.
                var dataSetCollection =
                    report.DataSets.Where(ds => ds.Query.DataSourceName == dataSource.Name).ToList();

                if (!dataSetCollection.Any())
                {
                    // The name comes from the CSV file path, or becomes the next free "DataSetN"
                    // when the path gives no usable name.
                    var dataSet = new GrapeCity.QuaveRen.PageReportModel.DataSet
                    {
                        Name = GetCsvDataSetName(report, dataSource) ?? GetDefaultDataSetName(report),
                        Query = { DataSourceName = dataSource.Name }
                    };

                    report.DataSets.Add(dataSet);

                    dataSetCollection.Add(dataSet);
                }

                foreach (var dataSet in dataSetCollection)
                {
                    // Clearing is needed because AddFieldsInDataSetFromSchema only appends;
                    // without it, every refresh would duplicate the fields.
                    dataSet.Fields.Clear();
                    AddFieldsInDataSetFromSchema(report.Site, dataSet, dataSource);
                }
            }
        }

        internal static string GetCsvDataSetName(Report report, DataSource dataSource)
        {
            var csvConnectionString = new CsvConnectionString((string)dataSource.ConnectionProperties.ConnectString);

            return GetCsvDataSetName(report, csvConnectionString);
        }

        /// <summary>
        /// Example: "my sales-2020.csv" becomes "my sales-2020", which splits at spaces into "My"
        /// and "Sales-2020", joins as "MySales-2020", and becomes "MySales_2020" once '-' and '.'
        /// are replaced. "2020 report.csv" gives "2020Report" and then "ds2020Report". Remaining
        /// characters that are not letters, digits or '_' are dropped, and null is returned if the
        /// result is empty or not a valid identifier.
        /// </summary>
        internal static string GetCsvDataSetNameFromFile(CsvConnectionString csvConnectionString)
        {
            if (csvConnectionString == null || string.IsNullOrEmpty(csvConnectionString.Path))
            {
                return null;
            }

            string name = Path.GetFileNameWithoutExtension(csvConnectionString.Path);

            name =
                string.Join("", name
                    .Split(new string[] {" "}, StringSplitOptions.RemoveEmptyEntries)
                    .Select(UppercaseFirst)).Replace('-', '_').Replace('.', '_');

            if (name.Length > 0 && (char.IsDigit(name[0]) || name[0] == '_'))
                name = "ds" + name;

            name = new string(name.Where(x => char.IsLetterOrDigit(x) || x == '_').ToArray());

            if (name == string.Empty || !ReportDefinitionProperties.IsValidCLRIdentifier(name))
            {
                return null;
            }

            return name;
        }

        internal static string GetCsvDataSetName(Report report, CsvConnectionString csvConnectionString)
        {
            if (csvConnectionString == null || string.IsNullOrEmpty(csvConnectionString.Path))
            {
                return null;
            }

            string name = GetCsvDataSetNameFromFile(csvConnectionString);

            string baseName = name;
            int i = 2;
            // Names are compared ignoring case under the current culture. If "Sales" is taken,
            // "Sales2" is tried next, then "Sales3", and so on.
            while (DataSetExists(report, name))
            {
                name = baseName + i++;
            }

            return name;
        }

        /// <summary>
        /// Uses the current culture's upper case. The split above removes empty pieces, so the
        /// empty-string branch only serves direct callers.
        /// </summary>
        private static string UppercaseFirst(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return string.Empty;
            }

            return char.ToUpper(s[0]) + s.Substring(1);
        }

        public static string GetDefaultDataSetName(Report report)
        {
            // Counting starts at the data set count plus one. With two data sets, "DataSet3" is
            // tried first, so a free lower number such as "DataSet1" is not reused.
            for (int i = report.DataSets.Count + 1; ; i++)
            {
                var dataSetName = $"{DefaultDataSetNamePrefix}{i}";
                if (!DataSetExists(report, dataSetName))
                    return dataSetName;
            }
        }

        private static bool DataSetExists(Report report, string name)
        {
            return report.DataSets.FirstOrDefault(dataSet =>
                string.Equals(dataSet.Name, name, StringComparison.CurrentCultureIgnoreCase)) != null;
        }

        /// <summary>
        /// Only nested data sets are re-pointed, and the existing parent field name is kept.
        /// </summary>
        private static void SetSourceDataSetName(this IDataSet dataSet, string sourceDataSetName)
        {
            if (!dataSet.IsNested())
                return;

            var parentFieldName = dataSet.GetParentFieldName();
            dataSet.SetParentDataSet(sourceDataSetName, parentFieldName);
        }

        /// <summary>
        /// Each field's Name is a unique valid identifier, while its DataField keeps the raw schema
        /// name. Example: "Order Date" then "Order-Date" give "Order_Date" and "Order_Date1". An
        /// invalid name such as "123" becomes "Field", and the next invalid one becomes "Field1",
        /// because no counter is added to the first default. A null input gives an empty list.
        /// </summary>
        internal static List<Field> GetFieldsFromSchema(IEnumerable<ISchemaField> schemaFields)
        {
            var result = new List<Field>();

            if (schemaFields == null)
                return result;

            List<string> existingNames = new List<string>();

            foreach (var schemaField in schemaFields)
            {
                var fieldName = GetUniqueValidName(existingNames, schemaField.Name, DefaultFieldNamePrefix, false);
                existingNames.Add(fieldName);
                result.Add(new Field(fieldName, schemaField.Name,
                    GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.EmptyString));
            }

            return result;
        }

        public static string GetUniqueValidName(List<string> existingNames, string prefix,
            string defaultPrefix = null,
            bool addCounterToDefaultPrefix = true)
        {
            // Invalid characters become '_', and underscores at either end are trimmed, so "#"
            // reduces to an empty string and falls back to defaultPrefix.
            prefix = ReplaceInvalidCharacters(prefix, '_').Trim('_');

            string name;
            bool isInvalid = !ReportDefinitionProperties.IsValidCLRIdentifier(prefix);
            if (isInvalid)
                prefix = defaultPrefix;

            name = prefix;
            int counter = 1;
            // With the counter flag set, an invalid name starts as, for example, "DataSet1". If
            // that is taken, the loop first retries "DataSet1" with counter 1 and then moves on to
            // "DataSet2".
            if (addCounterToDefaultPrefix && isInvalid)
                name = prefix + counter;

            // Matching ignores case. Example: "Amount" taken gives "Amount1", then "Amount2".
            while (existingNames.Any(existingName =>
                       string.Equals(existingName, name, StringComparison.InvariantCultureIgnoreCase)))
            {
                name = prefix + counter;
                counter++;
            }

            return name;
        }

        /// <summary>
        /// Each schema source field that matches a parent field gets its own child data set. The
        /// child is added to the collection and its name is recorded, so later names stay unique.
        /// The method then recurses into the child's own schema fields.
        /// </summary>
        public static void CreateChildDataSets(DataSetCollection dataSets, IDataSet parentDataSet,
            IEnumerable<ISchemaField> fields,
            List<Field> dbFields)
        {
            var dataSetNames = dataSets.Select(x => x.Name).ToList();
            foreach (var sourceField in fields.OfType<ISchemaSourceField>())
            {
                string fieldPath = ((ISchemaField) sourceField).Name;
                // Parent fields are found through DataField, which holds the raw schema name,
                // because their Name may have been renamed. Source fields with no match are
                // skipped.
                var parentDataSetFieldName = dbFields.FirstOrDefault(x => x.DataField == fieldPath)?.Name;

                if (parentDataSetFieldName == null)
                    continue;

                var nestedDataSetName = GetUniqueNestedDataSetName(fieldPath, dataSetNames);

                var nestedDataSet = CreateChildDataSet(parentDataSet, sourceField.Fields, parentDataSetFieldName,
                    nestedDataSetName);
                dataSets.Add(nestedDataSet);
                dataSetNames.Add(nestedDataSet.Name);

                CreateChildDataSets(dataSets, nestedDataSet, sourceField.Fields, nestedDataSet.Fields.ToList());
            }
        }

        private static string GetUniqueNestedDataSetName(string fieldName, List<string> existingNames)
        {
            return GetUniqueValidName(existingNames, fieldName, DefaultDataSetNamePrefix);
        }

        private static IDataSet CreateChildDataSet(IDataSet parentDataSet,
            IEnumerable<ISchemaField> schemaFields,
            string parentDataSetFieldName,
            string dataSetName)
        {
            // The child copies the parent's collation and case, accent, kana-type and width
            // sensitivity settings, so it compares text the same way as its parent.
            var result = new GrapeCity.QuaveRen.PageReportModel.DataSet
            {
                Name = dataSetName, CaseSensitivity = parentDataSet.CaseSensitivity,
                Collation = parentDataSet.Collation,
                AccentSensitivity = parentDataSet.AccentSensitivity,
                KanatypeSensitivity = parentDataSet.KanatypeSensitivity,
                WidthSensitivity = parentDataSet.WidthSensitivity,
            };
            // The link records the parent data set name and the parent field that holds the nested
            // rows.
            result.SetParentDataSet(parentDataSet.Name, parentDataSetFieldName);
            var fields = GetFieldsFromSchema(schemaFields);

            result.Fields.AddRange(fields);

            return result;
        }

        /// <summary>
        /// Example: "a-b c" becomes "a_b_c". A null or empty value gives an empty string.
        /// </summary>
        private static string ReplaceInvalidCharacters(string value, char replaceBy)
        {
            if (string.IsNullOrEmpty(value))
                return string.Empty;

            StringBuilder result = new StringBuilder();

            foreach (var c in value)
            {
                result.Append(char.IsLetterOrDigit(c) || c == '_' ? c : replaceBy);
            }

            return result.ToString();
        }
    }
}
