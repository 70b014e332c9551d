/*
 * Builds a data set that points at a shared data set by loading the referenced definition through
 * the resource locator and merging it with the report's own data set. The report's data set keeps
 * its name, fields and explicit collation settings. The query comes from the shared definition.
 * Filters from both are combined. ResolveSharedDataSet checks the reference and loads it, and
 * MergeDataSets combines the two results.
 */
using System;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Tools;
using DataSet = GrapeCity.QuaveRen.PageReportModel.DataSet;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal class SharedDataSetResolver
    {
        /// <summary>
        /// The result is a new DataSet, and neither input is changed. A collation setting is taken
        /// from the shared definition only when the main data set leaves it at Auto, or empty for
        /// Collation. For example, main CaseSensitivity Auto with shared True gives True.
        /// </summary>
        private static IDataSet MergeDataSets(IDataSet mainDataSet, IDataSet sharedDataSet)
        {
            var ds = new DataSet()
            {
                Name = mainDataSet.Name,
                CaseSensitivity = mainDataSet.CaseSensitivity == CaseSensitivity.Auto ? sharedDataSet.CaseSensitivity : mainDataSet.CaseSensitivity,
                Collation = String.IsNullOrEmpty(mainDataSet.Collation) ? sharedDataSet.Collation : mainDataSet.Collation,
                KanatypeSensitivity = mainDataSet.KanatypeSensitivity == KanatypeSensitivity.Auto ? sharedDataSet.KanatypeSensitivity : mainDataSet.KanatypeSensitivity,
                WidthSensitivity = mainDataSet.WidthSensitivity == WidthSensitivity.Auto ? sharedDataSet.WidthSensitivity : mainDataSet.WidthSensitivity,
                AccentSensitivity = mainDataSet.AccentSensitivity == AccentSensitivity.Auto ? sharedDataSet.AccentSensitivity : mainDataSet.AccentSensitivity,
            };
            ds.Query.DataSourceName = sharedDataSet.Query.DataSourceName;
            ds.Query.CommandType = sharedDataSet.Query.CommandType;
            ds.Query.CommandText = sharedDataSet.Query.CommandText;
            // Parameter values come from the main data set's shared reference and not from the
            // loaded definition, so each report can bind its own values to the shared query.
            foreach (QueryParameter queryParameter in mainDataSet.SharedDataSet.QueryParameters.Cast<QueryParameter>())
                ds.Query.QueryParameters.Add(queryParameter);

            // The shared definition's filters come first, then the report's own filters.
            ds.Filters.AddRange(sharedDataSet.Filters.Concat(mainDataSet.Filters));
            // Only the main data set's fields are copied, so fields declared only in the shared
            // definition do not appear in the result.
            foreach (var field in mainDataSet.Fields)
                ds.Fields.Add(field);
            return ds;
        }

        public static IDataSet ResolveSharedDataSet(IDataSet originalDataSet, ResourceLocator resourceLocator)
        {
            // Both a missing SharedDataSet and an empty reference fail here, before any loading is
            // attempted.
            if (originalDataSet.SharedDataSet == null || String.IsNullOrEmpty(originalDataSet.SharedDataSet.SharedDataSetReference))
            {
                throw new ArgumentException("Unable to resolve shared data set reference");
            }
            var sharedDataSet = LoadHelper.LoadDataSet(resourceLocator, originalDataSet.SharedDataSet.SharedDataSetReference);
            if (sharedDataSet == null)
            {
                throw new ArgumentException("Unable to resolve shared data set reference");
            }
            return MergeDataSets(originalDataSet, sharedDataSet);
        }
    }
}
