/*
 * Converts a data set between the page report model and the JSON designer form, in both
 * directions. The model-to-designer path always builds a Query and, when the data set refers to a
 * shared data set, also a SharedDataSet that holds the reference and its parameters. The reverse
 * path accepts a null Query, SharedDataSet, parameter array, Fields or Filters from the designer
 * and treats missing collections as empty. Filters go through ReportItemConverter.ConvertFilters
 * in both directions.
 */
using GrapeCity.QuaveRen.Rdl.Json.Design;
using System.Collections.Generic;
using System.Linq;
using GCRom = GrapeCity.QuaveRen.PageReportModel;
using GCRdl = GrapeCity.QuaveRen.Rdl.Json.Design;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal static class DataSetConverter
    {
        public static GCRdl.DataSet ConvertDataSet(GCRom.DataSet romDataSet)
        {
            // The model's Query is read unconditionally, so it must be non-null. The parameter
            // array is sized from the query's parameters even when the data set is shared.
            GCRdl.DataSet dataSet = new GCRdl.DataSet
            {
                Query = new GCRdl.Query
                {
                    QueryParameters =
                        new GCRom.QueryParameter[romDataSet.Query.QueryParameters.Count],
                    DataSourceName = romDataSet.Query.DataSourceName,
                    CommandType = romDataSet.Query.CommandType,
                    CommandText = romDataSet.Query.CommandText,
                    Timeout = romDataSet.Query.Timeout
                },
                AccentSensitivity = romDataSet.AccentSensitivity,
                CaseSensitivity = romDataSet.CaseSensitivity,
                Collation = romDataSet.Collation,
                KanatypeSensitivity = romDataSet.KanatypeSensitivity,
                Name = romDataSet.Name,
                WidthSensitivity = romDataSet.WidthSensitivity,
            };
            // Only one set of parameters is copied: the query's when there is no shared data set,
            // otherwise the shared data set's. For example, a shared data set whose query has 2
            // parameters yields a Query.QueryParameters array of length 2 whose slots remain null.
            if (romDataSet.SharedDataSet == null)
            {
                for (int i = 0; i < romDataSet.Query.QueryParameters.Count; i++)
                {
                    // The same QueryParameter instances are placed in the array; the loop copies
                    // no parameter objects.
                    dataSet.Query.QueryParameters[i] = romDataSet.Query.QueryParameters[i];
                }
            }
            else
            {
                dataSet.SharedDataSet = new GCRdl.SharedDataSet
                {
                    SharedDataSetReference = romDataSet.SharedDataSet.SharedDataSetReference,
                    QueryParameters =
                        new GCRom.QueryParameter[romDataSet.SharedDataSet.QueryParameters.Count],
                };

                for (int i = 0; i < romDataSet.SharedDataSet.QueryParameters.Count; i++)
                {
                    dataSet.SharedDataSet.QueryParameters[i] = romDataSet.SharedDataSet.QueryParameters[i];
                }
            }

            // Fields go into a new array, but the Field objects in it are the model's own
            // instances.
            dataSet.Fields = romDataSet.Fields.ToArray();
            dataSet.Filters = ReportItemConverter.ConvertFilters(romDataSet.Filters);
            return dataSet;
        }

        public static GCRom.DataSet ConvertDataSet(GCRdl.DataSet dataSet)
        {
            GCRom.DataSet romDataSet = new GCRom.DataSet
            {
                AccentSensitivity = dataSet.AccentSensitivity,
                CaseSensitivity = dataSet.CaseSensitivity,
                Collation = dataSet.Collation,
                KanatypeSensitivity = dataSet.KanatypeSensitivity,
                Name = dataSet.Name,
                WidthSensitivity = dataSet.WidthSensitivity
            };
            // A model shared data set is created only when the designer supplied one. Its
            // parameters are appended in array order, and a null array leaves the collection
            // untouched.
            if (dataSet.SharedDataSet != null)
            {
                romDataSet.SharedDataSet = new GCRom.SharedDataSet
                {
                    SharedDataSetReference = dataSet.SharedDataSet.SharedDataSetReference
                };
                if (dataSet.SharedDataSet.QueryParameters != null)
                {
                    var parameters = dataSet.SharedDataSet.QueryParameters;
                    for (int i = 0; i < parameters.Length; i++)
                    {
                        var queryParameter = parameters[i];
                        romDataSet.SharedDataSet.QueryParameters.Add(queryParameter);
                    }
                }
            }

            // Without a designer Query, the model keeps whatever Query its constructor set. The
            // Add calls below rely on a new GCRom.Query exposing a non-null QueryParameters
            // collection.
            if (dataSet.Query != null)
            {
                romDataSet.Query = new GCRom.Query
                {
                    DataSourceName = dataSet.Query.DataSourceName,
                    CommandType = dataSet.Query.CommandType,
                    CommandText = dataSet.Query.CommandText,
                    Timeout = dataSet.Query.Timeout
                };

                if (dataSet.Query.QueryParameters != null)
                {
                    var queryParameters = dataSet.Query.QueryParameters;
                    for (int i = 0; i < queryParameters.Length; i++)
                    {
                        var queryParameter = queryParameters[i];
                        romDataSet.Query.QueryParameters.Add(queryParameter);
                    }
                }
            }

            // A null Fields or Filters array is replaced by an empty one, so AddRange and
            // ConvertFilters always receive a sequence. Both calls append to the model's existing
            // lists rather than replacing them.
            romDataSet.Fields.AddRange(dataSet.Fields ?? new GCRom.Field[0]);
            romDataSet.Filters.AddRange(ReportItemConverter.ConvertFilters(dataSet.Filters ?? new GCRdl.Filter[0]));

            return romDataSet;
        }
    }
}
