/*
 * Converts arrays of the page report model's data sets to and from JSON through the nested
 * DataSet, Query and SharedDataSet shapes, which hold only the properties that go into the JSON.
 * WriteJson maps each model data set into that shape and serializes the result with the caller's
 * serializer, so its settings and converters also reach fields, filters and parameters. ReadJson
 * deserializes the shape and maps each element back. The two ConvertDataSet overloads are the only
 * place where the model and JSON shapes meet, so a property added to one side must be copied in
 * both.
 */
using System;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel.Json.Mapper;
using GrapeCity.QuaveRen.Types;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GrapeCity.QuaveRen.PageReportModel.Json
{
	internal sealed class DataSetArrayConverter : JsonConverter
	{
		/// <summary>
		/// JSON form of one data set: the model's query and shared data set become nested objects,
		/// and its collections become arrays.
		/// </summary>
		public sealed class DataSet
		{
			[KeepEmpty]
			public Field[] Fields { get; set; }
			public Query Query { get; set; }
			public SharedDataSet SharedDataSet { get; set; }

			public CaseSensitivity CaseSensitivity { get; set; }
			public string Collation { get; set; }
			public AccentSensitivity AccentSensitivity { get; set; }
			public KanatypeSensitivity KanatypeSensitivity { get; set; }
			public WidthSensitivity WidthSensitivity { get; set; }
			public Design.Filter[] Filters { get; set; }
			public string Name { get; set; }
		}

		public sealed class SharedDataSet
		{
			public string SharedDataSetReference { get; set; }
			public QueryParameter[] QueryParameters { get; set; }
		}

		public sealed class Query
		{
			public string DataSourceName { get; set; }
			public QueryCommandType CommandType { get; set; }
			public ExpressionInfo CommandText { get; set; }
			public QueryParameter[] QueryParameters { get; set; }
			public int Timeout { get; set; }
		}

		/// <summary>
		/// Builds the JSON shape from a model data set. Query is dereferenced without a check, so
		/// the model must carry a Query here; SharedDataSet is copied only when present and
		/// otherwise stays null. Parameter arrays are sized to the source Count and filled by
		/// index, so a query with three parameters yields an array of length three in the same
		/// order.
		/// </summary>
		private static DataSet ConvertDataSet( GrapeCity.QuaveRen.PageReportModel.DataSet romDataSet )
		{
			var dsJson = new DataSet()
			{
				Query = new Query
				{
					QueryParameters = new QueryParameter[romDataSet.Query.QueryParameters.Count],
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
			if ( romDataSet.SharedDataSet != null )
			{
				dsJson.SharedDataSet = new SharedDataSet()
				{
					SharedDataSetReference = romDataSet.SharedDataSet.SharedDataSetReference,
					QueryParameters = new QueryParameter[romDataSet.SharedDataSet.QueryParameters.Count],
				};
				for ( int i = 0; i < romDataSet.SharedDataSet.QueryParameters.Count; i++ )
					dsJson.SharedDataSet.QueryParameters[ i ] = romDataSet.SharedDataSet.QueryParameters[ i ];
			}
			for ( int i = 0; i < romDataSet.Query.QueryParameters.Count; i++ )
				dsJson.Query.QueryParameters[ i ] = romDataSet.Query.QueryParameters[ i ];

			// ToArray makes a new array, so later changes to the model's field list do not reach
			// the JSON object, though the Field objects themselves are shared.
			dsJson.Fields = romDataSet.Fields.ToArray();
			dsJson.Filters = MapHelper.ConvertFilters( romDataSet.Filters );
			return dsJson;
		}

		/// <summary>
		/// Builds a model data set from the JSON shape, where every nested part is optional: a
		/// missing SharedDataSet or Query leaves that model property as constructed, and missing
		/// parameter arrays add nothing. Items are appended with Add and AddRange to the
		/// collections the new model object exposes, not assigned over them.
		/// </summary>
		private static GrapeCity.QuaveRen.PageReportModel.DataSet ConvertDataSet( DataSet dataSet )
		{
			var psDataSet = new GrapeCity.QuaveRen.PageReportModel.DataSet()
			{
				AccentSensitivity = dataSet.AccentSensitivity,
				CaseSensitivity = dataSet.CaseSensitivity,
				Collation = dataSet.Collation,
				KanatypeSensitivity = dataSet.KanatypeSensitivity,
				Name = dataSet.Name,
				WidthSensitivity = dataSet.WidthSensitivity
			};
			if ( dataSet.SharedDataSet != null )
			{
				psDataSet.SharedDataSet = new GrapeCity.QuaveRen.PageReportModel.SharedDataSet()
				{
					SharedDataSetReference = dataSet.SharedDataSet.SharedDataSetReference,
				};
				if ( dataSet.SharedDataSet.QueryParameters != null )
					foreach ( var param in dataSet.SharedDataSet.QueryParameters )
						psDataSet.SharedDataSet.QueryParameters.Add(param);
			}
			if ( dataSet.Query != null )
			{
				psDataSet.Query = new GrapeCity.QuaveRen.PageReportModel.Query
				{
					DataSourceName = dataSet.Query.DataSourceName,
					CommandType = dataSet.Query.CommandType,
					CommandText = dataSet.Query.CommandText,
					Timeout = dataSet.Query.Timeout,
				};
				if ( dataSet.Query.QueryParameters != null )
				{
					foreach ( var param in dataSet.Query.QueryParameters )
						psDataSet.Query.QueryParameters.Add( param );
				}
			}

			// Null Fields or Filters fall back to empty arrays, so AddRange and ConvertFilters are
			// never given null.
			psDataSet.Fields.AddRange( dataSet.Fields ?? new Field[ 0 ] );
			psDataSet.Filters.AddRange( MapHelper.ConvertFilters( dataSet.Filters ?? new Design.Filter[0] ) );
			return psDataSet;
		}

		public override void WriteJson( JsonWriter writer, object value, JsonSerializer serializer )
		{
			// The cast throws unless value is a model DataSet array, the only type CanConvert
			// accepts.
			var dataSets = ( GrapeCity.QuaveRen.PageReportModel.DataSet[] )value;
			var jDataSets = dataSets.Select( ConvertDataSet ).ToArray();

			// Passing the serializer to FromObject keeps the caller's settings and converters for
			// the nested shapes.
			var jsonData = JArray.FromObject( jDataSets, serializer );
			jsonData.WriteTo( writer );
		}

		public override object ReadJson( JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer )
		{
			// Deserializes into the JSON shape first, then maps each element, so the result has
			// one model data set per JSON element, in the same order.
			var jsonData = serializer.Deserialize<DataSet[]>( reader );
			var dataSets = jsonData.Select( ConvertDataSet ).ToArray();
			return dataSets;
		}

		public override bool CanConvert( Type objectType )
		{
			// Exact type match: a List of data sets or any other collection type is not handled by
			// this converter.
			return typeof( GrapeCity.QuaveRen.PageReportModel.DataSet[] ) == objectType;
		}
	}
}
