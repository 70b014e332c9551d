/*
 * Supplies the fixed list of query command types shown for a data set's query in a property grid.
 * GetStandardValues reads the data set being edited and finds the report data source whose name
 * matches the query's data source name, ignoring case. It then asks GetDataProvider for that
 * source's provider name, which resolves a shared reference when there is one. JSON and XML
 * providers get only Json, and other matches get Text and StoredProcedure.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;

using GrapeCity.QuaveRen.Design.ReportExplorer;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	internal sealed class CommandTypeConverter : EnumConverter
	{
		public CommandTypeConverter() : this(typeof(QueryCommandType))
		{
		}

		public CommandTypeConverter(Type type) : base(type)
		{
		}

		/// <summary>
		/// Exclusive means the user can only pick from the list and cannot type another value.
		/// </summary>
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return true;
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			if (context != null)
			{
				if (context.Container != null)
				{
					var dataSet = (DataSet)context.Instance;
					var query = dataSet.Query;
					if (query != null)
					{
						var designerHost = Utils.GetServiceFromTypeDescriptorContext(typeof(IDesignerHost), context) as IDesignerHost;
						var dataSources = Utils.GetReportFromServiceProvider(designerHost).DataSources;
						foreach (DataSource dataSource in dataSources)
						{
							// A source whose name does not match is skipped, so only a data source
							// that shares the query's data source name decides the list.
							if (string.Compare(query.DataSourceName, dataSource.Name, true) != 0)
								continue;
							var dataProvider = GetDataProvider(dataSource, designerHost);
							// A null provider name compares as unequal to both strings, so it
							// falls through to the Text/StoredProcedure list.
							if (string.Compare(dataProvider, "JSON", true) == 0 || string.Compare(dataProvider, "XML", true) == 0)
								return new StandardValuesCollection (new[] { QueryCommandType.Json });

							// An OLEDB match is skipped and the loop keeps looking at later
							// sources with the same name. If none fits, the base enum list is
							// returned.
							if (string.Compare(dataProvider, "OLEDB", true) == 0)
								continue;

							return new StandardValuesCollection (new[] { QueryCommandType.Text, QueryCommandType.StoredProcedure });
						}
					}
					return base.GetStandardValues(context);
				}
			}
			return null;
		}

		private string GetDataProvider(DataSource dataSource, IServiceProvider serviceProvider)
		{
			// An inline data source carries its own provider. Otherwise the shared data source is
			// loaded by reference, and a failed load gives null.
			if (string.IsNullOrEmpty(dataSource.DataSourceReference))
				return dataSource.ConnectionProperties.DataProvider;

			string errorMsg;
			var ds = DdrExplorerModel.LoadSharedDataSource(serviceProvider, dataSource.DataSourceReference, out errorMsg);
			if (ds == null)
				return null;
			return ds.ConnectionProperties.DataProvider;
		}
	}
}
