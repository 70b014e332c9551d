using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.Data;

namespace GrapeCity.QuaveRen.Internal
{
	/// <summary>
	/// Expands the report's data source in the property grid and rebuilds it from the edited
	/// sub-property values.
	/// </summary>
	internal sealed class DataSourceConverter : ExpandableObjectConverter
	{
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(InstanceDescriptor))
			{
				return true;
			}

			if (destinationType == typeof(string))
			{
				return true;
			}

			return base.CanConvertTo(context, destinationType);
		}

		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		/// <summary>
		/// The kind of source to build comes from the report's current DataSource, not from
		/// propertyValues. With no report or no source, the result is null.
		/// </summary>
		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			SectionReport report = context.Instance as SectionReport;
			if (report == null || report.DataSource == null)
			{
				return null;
			}

			object datasource = report.DataSource;
			if (datasource is OleDBDataSource)
			{
				// The unboxing cast throws if CommandTimeout is missing or is not an int.
				int timeout = (int)propertyValues["CommandTimeout"];
				string sql = propertyValues["SQL"] as string;
				return new OleDBDataSource(propertyValues["ConnectionString"] as string, sql, timeout);
			}
			else if (datasource is OdbcDataSource)
			{
				int timeout = (int)propertyValues["CommandTimeout"];
				string sql = propertyValues["SQL"] as string;
				return new OdbcDataSource(propertyValues["ConnectionString"] as string, sql, timeout);
			}
			else if (datasource is SqlDBDataSource)
			{
				int timeout = (int)propertyValues["CommandTimeout"];
				string sql = propertyValues["SQL"] as string;
				return new SqlDBDataSource(propertyValues["ConnectionString"] as string, sql, timeout);
			}
			else if (datasource is XMLDataSource)
			{
				// XML sources are rebuilt from only the file URL and the recordset pattern.
				string fileUrl = propertyValues["FileURL"] as string;
				string recordsetPattern = propertyValues["RecordsetPattern"] as string;
				return new XMLDataSource(fileUrl, recordsetPattern);
			}
			return base.CreateInstance(context, propertyValues);
		}
	}
}
