using System;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GrapeCity.QuaveRen.Rdl.Json
{
    /// <summary>
    /// Converter DataSetArray to convert DataSet objects to JSON format and read the converted content
    /// </summary>
    internal sealed class DataSetArrayConverter : JsonConverter
    {
        /// <summary>
        /// Local class DataSet wrapper to add some property to serialize
        /// </summary>
        public sealed class DataSet
        {
            /// <summary>
            /// Gets or sets definitions of the fields that will be retrieved by the report processor from the data source.
            /// </summary>
            [ConverterMarker]
            public Field[] Fields { get; set; }

            /// <summary>
            /// Gets or sets the Query used to retrieve data for the DataSet.
            /// </summary>
            public Query Query { get; set; }

            /// <summary>
            /// Gets or sets the SharedDataSet to use to create a dataset (only limited DataSet properties are used of the report level DataSet object).
            /// </summary>
            public SharedDataSet SharedDataSet { get; set; }

            /// <summary>
            /// CaseSensitivity
            /// </summary>
            public CaseSensitivity CaseSensitivity { get; set; }

            /// <summary>
            /// Collation
            /// </summary>
            public string Collation { get; set; }

            /// <summary>
            /// AccentSensitivity
            /// </summary>
            public AccentSensitivity AccentSensitivity { get; set; }

            /// <summary>
            /// Kanatype sensitivity
            /// </summary>
            public KanatypeSensitivity KanatypeSensitivity { get; set; }

            /// <summary>
            /// Width sensitivity
            /// </summary>
            public WidthSensitivity WidthSensitivity { get; set; }

            /// <summary>
            /// fields of Filters
            /// </summary>
            public Design.Filter[] Filters { get; set; }

            /// <summary>
            /// Gets or sets the name (key) for the DataSet object.
            /// </summary>
            public string Name { get; set; }
        }

        /// <summary>
        /// Local class SharedDataSet wrapper to add some property to serialize
        /// </summary>
        public sealed class SharedDataSet
        {
            /// <summary>
            /// fields of SharedDataSet
            /// </summary>
            public string SharedDataSetReference { get; set; }

            /// <summary>
            /// Object captured SharedDataSet property
            /// </summary>
            public QueryParameter[] QueryParameters { get; set; }
        }

        /// <summary>
        /// Local class Query wrapper to add some property to serialize
        /// </summary>
        public sealed class Query
        {
            /// <summary>
            /// fields of Query
            /// </summary>
            public string DataSourceName {get; set;}

            /// <summary>
            /// fields of Query
            /// </summary>
            public QueryCommandType CommandType {get; set;}

            /// <summary>
            /// fields of Query
            /// </summary>
            public ExpressionInfo CommandText {get; set;}

            /// <summary>
            /// Object captured Query property
            /// </summary>
            public QueryParameter[] QueryParameters { get; set; }

            /// <summary>
            /// Object captured Query property
            /// </summary>
            public int Timeout { get; set; }
        }

        /// <summary>
        /// Copies a report-model data set into the serializable wrapper. romDataSet.Query is read
        /// unconditionally, so it must be set; SharedDataSet is optional.
        /// </summary>
        private static DataSet ConvertDataSet(PageReportModel.DataSet romDataSet)
        {
            // The parameter array is only sized here. The loop after the SharedDataSet block fills
            // it.
            DataSet dataSet = new DataSet
            {
                Query = new Query
                {
                    QueryParameters = new QueryParameter[romDataSet.Query.QueryParameters.Count],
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
                WidthSensitivity = romDataSet.WidthSensitivity
            };
            // Without a shared data set, the wrapper's SharedDataSet stays null.
            if (romDataSet.SharedDataSet != null)
            {
                dataSet.SharedDataSet = new SharedDataSet
                {
                    SharedDataSetReference = romDataSet.SharedDataSet.SharedDataSetReference,
                    QueryParameters = new QueryParameter[romDataSet.SharedDataSet.QueryParameters.Count]
                };
                // Parameter objects are copied by reference into a new array, so wrapper and model
                // share the same QueryParameter instances.
                for (var i = 0; i < romDataSet.SharedDataSet.QueryParameters.Count; i++)
                    dataSet.SharedDataSet.QueryParameters[i] = romDataSet.SharedDataSet.QueryParameters[i];
            }

            for (var i = 0; i < romDataSet.Query.QueryParameters.Count; i++)
                dataSet.Query.QueryParameters[i] = romDataSet.Query.QueryParameters[i];
            // This is a new array, but the Field objects in it are the model's own.
            dataSet.Fields = romDataSet.Fields.ToArray();
            // Filters are stored in their Design.Filter form. The reverse conversion maps them
            // back with ConvertFilters.
            dataSet.Filters = ReportConverter2.ConvertFilters(romDataSet.Filters);
            return dataSet;
        }

        /// <summary>
        /// Rebuilds a report-model data set from the deserialized wrapper. Every nested part may be
        /// absent in the JSON, so each is null-checked or defaulted instead of assumed.
        /// </summary>
        private static PageReportModel.DataSet ConvertDataSet(DataSet dataSet)
        {
            var r = new PageReportModel.DataSet
            {
                AccentSensitivity = dataSet.AccentSensitivity,
                CaseSensitivity = dataSet.CaseSensitivity,
                Collation = dataSet.Collation,
                KanatypeSensitivity = dataSet.KanatypeSensitivity,
                Name = dataSet.Name,
                WidthSensitivity = dataSet.WidthSensitivity
            };
            if (dataSet.SharedDataSet != null)
            {
                r.SharedDataSet = new PageReportModel.SharedDataSet
                {
                    SharedDataSetReference = dataSet.SharedDataSet.SharedDataSetReference
                };
                if (dataSet.SharedDataSet.QueryParameters != null)
                    foreach (var p in dataSet.SharedDataSet.QueryParameters)
                        r.SharedDataSet.QueryParameters.Add(p);
            }
            // When the JSON has no Query, r.Query keeps whatever the DataSet constructor gives it.
            if (dataSet.Query != null)
            {
                r.Query = new PageReportModel.Query
                {
                    DataSourceName = dataSet.Query.DataSourceName,
                    CommandType = dataSet.Query.CommandType,
                    CommandText = dataSet.Query.CommandText,
                    Timeout = dataSet.Query.Timeout
                };
                if (dataSet.Query.QueryParameters != null)
                    foreach (var p in dataSet.Query.QueryParameters)
                        r.Query.QueryParameters.Add(p);
            }
            // Missing Fields or Filters become empty arrays, so the result has empty collections
            // rather than an exception.
            r.Fields.AddRange(dataSet.Fields ?? new Field[0]);
            r.Filters.AddRange(ReportConverter2.ConvertFilters(dataSet.Filters ?? new Design.Filter[0]));
            return r;
        }

        /// <summary>
        /// Writes JSON to stream
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="value"></param>
        /// <param name="serializer"></param>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Each model data set is mapped to the wrapper, and the wrapper array is written with
            // the given serializer, so its settings and registered converters also apply to nested
            // values. The cast relies on value being a DataSet array, the only type CanConvert
            // admits.
            JArray.FromObject(((PageReportModel.DataSet[])value).Select(ConvertDataSet).ToArray(), serializer).WriteTo(writer);
        }

        /// <summary>
        /// Returns actual object of DataSetArray
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="objectType"></param>
        /// <param name="existingValue"></param>
        /// <param name="serializer"></param>
        /// <returns></returns>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Reads an array of wrappers and maps each back. existingValue is ignored, so a new
            // array is always returned.
            return serializer.Deserialize<DataSet[]>(reader).Select(ConvertDataSet).ToArray();
        }

        /// <summary>
        /// Determines whether the type is an array of DataSet objects
        /// </summary>
        /// <param name="objectType"></param>
        /// <returns></returns>
        public override bool CanConvert(Type objectType)
        {
            // This is an exact type match only: lists, other collections or arrays of derived
            // types are not handled by this converter.
            return typeof(PageReportModel.DataSet[]) == objectType;
        }
    }
}
