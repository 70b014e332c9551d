/*
 * Implements ICsvCore for the CSV editor: it owns a resource provider for reading files, maps CLR
 * types through ColumnTypeConverter, and produces column names. GenerateColumnNames keeps every
 * non-empty header as given and fills blank headers with numbered names built from a default
 * template. Numbers that collide with names already in use are skipped. LocalizeDefaultColumnName
 * can later swap the "Column" prefix of such generated names for a localized resource string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using GrapeCity.BI.Data.DataProviders.Csv;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.Controls.CsvDataSourceEditor.Core
{
    internal sealed class CsvCoreImplementation : ICsvCore
    {
        internal const int MaxPreviewColCount = 500;
        internal const int MaxPreviewRowCount = 20;

        internal const string DefaultColumnName = "Column";
        /// <summary>
        /// Matches "Column" followed only by digits, in any letter case: "column12" matches,
        /// "Column" and "Column1a" do not.
        /// </summary>
        internal static readonly Regex DefaultColumnNameRegex = new Regex("^Column\\d+$", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        public CsvCoreImplementation(ResourceLocator resourceLocator)
        {
            // A null locator is replaced by a DefaultResourceLocator, so the provider is always
            // given a locator.
            ResourceProvider = resourceLocator != null ? new CsvFileResourceProvider(resourceLocator) : new CsvFileResourceProvider(new DefaultResourceLocator());
        }

        public ICsvResourceProvider ResourceProvider { get; set; }

        public CsvConnectionString.ColumnType ConvertType(Type dataType)
        {
            return ColumnTypeConverter.ConvertType(dataType);
        }

        /// <summary>
        /// Duplicate non-empty headers are kept unchanged, not made unique. headerColNames must not
        /// be null. Example with default "Column": ["Id", "", "Column1"] keeps Id and Column1, then
        /// tries Column1 for the blank, finds it taken and yields ["Id", "Column2", "Column1"].
        /// </summary>
        public IEnumerable<string> GenerateColumnNames(string defaultColumnName, string[] headerColNames)
        {
            string[] resultNames = new string[headerColNames.Length];

            var templates = new HashSet<string>();

            var indexNames = new HashSet<int>();

            for (int i = 0; i < resultNames.Length; i++)
            {
                if (!string.IsNullOrEmpty(resultNames[i]))
                {
                    continue;
                }

                var headerColName = headerColNames.Length > i ? headerColNames[i] : string.Empty;

                if (!string.IsNullOrEmpty(headerColName))
                {
                    resultNames[i] = headerColName;
                    templates.Add(headerColName);
                }
                else
                {
                    indexNames.Add(i);
                }
            }

            var history = new Dictionary<string, int>();
            foreach (var index in indexNames)
            {
                var headerColName = headerColNames.Length > index ? headerColNames[index] : string.Empty;
                // Only blank headers were queued, so the template used here is defaultColumnName.
                var colName = GenerateColumnName(string.IsNullOrEmpty(headerColName) ? defaultColumnName : headerColName, templates, history);
                resultNames[index] = colName;
                // Adding each generated name makes later generations skip it.
                templates.Add(colName);
            }

            return resultNames;
        }

        /// <summary>
        /// Counts up from the last suffix stored for this template and appends the next number
        /// until the result is not in existingNames. Example: for template "Column" with history 2
        /// and existing {"Column3"}, it tries Column3, which is taken, and returns Column4, storing
        /// 4.
        /// </summary>
        private static string GenerateColumnName(string template, HashSet<string> existingNames, Dictionary<string, int> history)
        {
            int start = 0;

            if (history.ContainsKey(template))
            {
                start = history[template];
            }

            int index = start;
            string result;

            do
            {
                result = $"{template}{++index}";
            } while (existingNames.Contains(result));

            // Storing the last suffix lets the next call for the same template resume there rather
            // than starting again from 1.
            history[template] = index;

            return result;
        }

        /// <summary>
        /// Renames only when four conditions all hold: the localized default differs from "Column",
        /// the file has no headers, the binding source has fewer columns than the preview table,
        /// and the name fits the default pattern. If the resource were "Field", "Column3" would
        /// become "Field3".
        /// </summary>
        public string LocalizeDefaultColumnName(
            string columnName,
            CsvConnectionString connectionString,
            int countColumnsPreviewtable,
            int countColumnsBindingSource)
        {
            var replacement = CommonResources.CsvColumnDefaultName;
            if (replacement != DefaultColumnName &&
                !connectionString.HasHeaders &&
                countColumnsBindingSource < countColumnsPreviewtable &&
                DefaultColumnNameRegex.IsMatch(columnName))
            {
                // Replace is case-sensitive while the regex is not, so a name such as "column3"
                // passes the check but comes back unchanged.
                columnName = columnName.Replace(DefaultColumnName, replacement);
            }

            return columnName;
        }
    }
}
