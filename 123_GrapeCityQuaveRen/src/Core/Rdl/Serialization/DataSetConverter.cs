/*
 * Translates data set definitions between the page report model and the JSON design model. The
 * page model keeps query parameters, fields and filters in lists, and the design model keeps them
 * in arrays. Name, collation and the sensitivity flags are copied directly. Parameter and field
 * objects are placed in the new container as the same instances, while filters go through
 * ReportConverter.ConvertFilters. The page-to-design direction expects a query to be present,
 * while the reverse direction accepts a missing query, shared data set or collection.
 */
using System.Collections.Generic;
using System.Linq;
using PageReportModel = GrapeCity.QuaveRen.PageReportModel;
using ReportDesignModel = GrapeCity.QuaveRen.Rdl.Json.Design;
using GrapeCity.QuaveRen.Rdl.Tools;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal static class DataSetConverter
    {
        /// <summary>
        /// Each parameter array is allocated at its source list's length and filled by index below,
        /// so it gets exactly one slot per parameter; romDataSet.Query is dereferenced without a
        /// null check.
        /// </summary>
        public static ReportDesignModel.DataSet ConvertDataSet(PageReportModel.DataSet romDataSet)
        {
            var dataSet = new ReportDesignModel.DataSet
            {
                Query = new ReportDesignModel.Query()
                {
                    QueryParameters = new PageReportModel.QueryParameter[romDataSet.Query.QueryParameters.Count],
                    DataSourceName = romDataSet.Query.DataSourceName,
                    CommandType = romDataSet.Query.CommandType,
                    CommandText = romDataSet.Query.CommandText,
                    Timeout = romDataSet.Query.Timeout,
                },
                AccentSensitivity = romDataSet.AccentSensitivity,
                CaseSensitivity = romDataSet.CaseSensitivity,
                Collation = romDataSet.Collation,
                KanatypeSensitivity = romDataSet.KanatypeSensitivity,
                Name = romDataSet.Name,
                WidthSensitivity = romDataSet.WidthSensitivity
            };

            // A shared data set is created only when the source has one; otherwise SharedDataSet
            // keeps whatever value the new design DataSet was constructed with.
            if (romDataSet.SharedDataSet != null)
            {
                dataSet.SharedDataSet = new ReportDesignModel.SharedDataSet()
                {
                    SharedDataSetReference = romDataSet.SharedDataSet.SharedDataSetReference,
                    QueryParameters = new PageReportModel.QueryParameter[romDataSet.SharedDataSet.QueryParameters.Count]
                };
                for (var i = 0; i < romDataSet.SharedDataSet.QueryParameters.Count; i++)
                {
                    dataSet.SharedDataSet.QueryParameters[i] = romDataSet.SharedDataSet.QueryParameters[i];
                }
            }

            for (var i = 0; i < romDataSet.Query.QueryParameters.Count; i++)
            {
                dataSet.Query.QueryParameters[i] = romDataSet.Query.QueryParameters[i];
            }
            // ToArray copies the field references into a new array, so later adding or removing
            // fields on one side does not change the other, though both hold the same Field
            // objects.
            dataSet.Fields = romDataSet.Fields.ToArray();
            dataSet.Filters = ReportConverter.ConvertFilters(romDataSet.Filters);

            return dataSet;
        }

        public static PageReportModel.DataSet ConvertDataSet(ReportDesignModel.DataSet dataSet)
        {
            var romDataSet = new PageReportModel.DataSet
            {
                AccentSensitivity = dataSet.AccentSensitivity,
                CaseSensitivity = dataSet.CaseSensitivity,
                Collation = dataSet.Collation,
                KanatypeSensitivity = dataSet.KanatypeSensitivity,
                Name = dataSet.Name,
                WidthSensitivity = dataSet.WidthSensitivity
            };

            // Each optional part is checked for null. A null SharedDataSet or Query leaves that
            // property as the new DataSet constructed it, and a null parameter array adds nothing.
            if (dataSet.SharedDataSet != null)
            {
                romDataSet.SharedDataSet = new PageReportModel.SharedDataSet()
                {
                    SharedDataSetReference = dataSet.SharedDataSet.SharedDataSetReference,
                };
                if (dataSet.SharedDataSet.QueryParameters != null)
                {
                    foreach (var queryParameter in dataSet.SharedDataSet.QueryParameters)
                    {
                        romDataSet.SharedDataSet.QueryParameters.Add(queryParameter);
                    }
                }
            }
            if (dataSet.Query != null)
            {
                romDataSet.Query = new PageReportModel.Query()
                {
                    DataSourceName = dataSet.Query.DataSourceName,
                    CommandType = dataSet.Query.CommandType,
                    CommandText = dataSet.Query.CommandText,
                    Timeout = dataSet.Query.Timeout,
                };
                if (dataSet.Query.QueryParameters != null)
                {
                    foreach (var queryParameter in dataSet.Query.QueryParameters)
                    {
                        romDataSet.Query.QueryParameters.Add(queryParameter);
                    }
                }
            }

            // Null Fields or Filters are replaced by empty arrays, so AddRange and ConvertFilters
            // always receive a sequence; entries are appended to the collections the new DataSet
            // already holds.
            romDataSet.Fields.AddRange(dataSet.Fields ?? new PageReportModel.Field[0]);
            romDataSet.Filters.AddRange(ReportConverter.ConvertFilters(dataSet.Filters ?? new ReportDesignModel.Filter[0]));
            return romDataSet;
        }
    }
}
