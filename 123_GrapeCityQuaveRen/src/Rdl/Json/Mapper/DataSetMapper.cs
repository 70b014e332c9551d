/*
 * Translates a data set between the page report model and the designer model, including its query,
 * its optional shared data set reference, its fields and its filters. The model-to-designer
 * direction requires romDataSet.Query to be non-null, because it reads it unconditionally. The
 * designer-to-model direction tolerates a null Query, SharedDataSet, parameter array, Fields or
 * Filters by skipping it or substituting an empty array.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Tools;
using System.Linq;

namespace GrapeCity.QuaveRen.Rdl.Json.Mapper
{
	internal static class DataSetMapper
	{
		public static Design.DataSet ConvertDataSet(DataSet romDataSet)
		{
			var designerDataSet = new Design.DataSet()
			{
				Query = new Design.Query()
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

			// The designer SharedDataSet stays null when the model has none, so the reverse
			// mapping can tell the two cases apart.
			if (romDataSet.SharedDataSet != null)
			{
				designerDataSet.SharedDataSet = new Design.SharedDataSet()
				{
					SharedDataSetReference = romDataSet.SharedDataSet.SharedDataSetReference,
					QueryParameters = new QueryParameter[romDataSet.SharedDataSet.QueryParameters.Count]
				};

				for (int i = 0; i < romDataSet.SharedDataSet.QueryParameters.Count; i++)
				{
					designerDataSet.SharedDataSet.QueryParameters[i] = romDataSet.SharedDataSet.QueryParameters[i];
				}
			}

			for (int i = 0; i < romDataSet.Query.QueryParameters.Count; i++)
			{
				designerDataSet.Query.QueryParameters[i] = romDataSet.Query.QueryParameters[i];
			}

			// ToArray takes a snapshot, so fields added to the model's list later do not appear in
			// this designer array.
			designerDataSet.Fields = romDataSet.Fields.ToArray();
			designerDataSet.Filters = MapHelper.ConvertFilters(romDataSet.Filters);
			return designerDataSet;
		}

		public static DataSet ConvertDataSet(Design.DataSet dataSet)
		{
			var dataSetPageModel = new DataSet()
			{
				AccentSensitivity = dataSet.AccentSensitivity,
				CaseSensitivity = dataSet.CaseSensitivity,
				Collation = dataSet.Collation,
				KanatypeSensitivity = dataSet.KanatypeSensitivity,
				Name = dataSet.Name,
				WidthSensitivity = dataSet.WidthSensitivity,
			};

			if (dataSet.SharedDataSet != null)
			{
				dataSetPageModel.SharedDataSet = new PageReportModel.SharedDataSet();
				dataSetPageModel.SharedDataSet.SharedDataSetReference = dataSet.SharedDataSet.SharedDataSetReference;
				// Null parameter arrays are skipped, which leaves the new model collection as
				// constructed.
				if (dataSet.SharedDataSet.QueryParameters != null)
					foreach (var qParam in dataSet.SharedDataSet.QueryParameters)
						dataSetPageModel.SharedDataSet.QueryParameters.Add(qParam);
			}

			if (dataSet.Query != null)
			{
				dataSetPageModel.Query = new PageReportModel.Query();
				dataSetPageModel.Query.DataSourceName = dataSet.Query.DataSourceName;
				dataSetPageModel.Query.CommandType = dataSet.Query.CommandType;
				dataSetPageModel.Query.CommandText = dataSet.Query.CommandText;
				dataSetPageModel.Query.Timeout = dataSet.Query.Timeout;
				if (dataSet.Query.QueryParameters != null)
					foreach (var qParam in dataSet.Query.QueryParameters)
						dataSetPageModel.Query.QueryParameters.Add(qParam);
			}

			// Null designer Fields or Filters become empty arrays so AddRange never receives null.
			// The model's collections are appended to, not replaced.
			dataSetPageModel.Fields.AddRange(dataSet.Fields ?? new PageReportModel.Field[0]);
			dataSetPageModel.Filters.AddRange(MapHelper.ConvertFilters(dataSet.Filters ?? new Design.Filter[0]));
			return dataSetPageModel;
		}
	}
}
