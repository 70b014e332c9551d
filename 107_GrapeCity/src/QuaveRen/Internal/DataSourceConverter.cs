/*
 * Lets designers serialize and rebuild report data sources of four kinds. ConvertTo turns an OLE
 * DB, ODBC, SQL or XML source into a constructor call built from its property values.
 * CreateInstance rebuilds a source from edited property values, choosing the kind by the report's
 * current DataSource.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.Data;

namespace GrapeCity.QuaveRen.Internal
{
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

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(InstanceDescriptor) && value != null)
			{
				PropertyDescriptorCollection props = TypeDescriptor.GetProperties(value);
				// The three database kinds share a (string, string, int) constructor, fed with
				// ConnectionString, SQL and CommandTimeout in that order. If that constructor is
				// not found, base conversion is used instead.
				if (value is OleDBDataSource || value is OdbcDataSource || value is SqlDBDataSource)
				{
					ConstructorInfo ctor = value.GetType().GetConstructor(new Type[] { typeof(string), typeof(string), typeof(int) });
					if (ctor != null)
					{
						return new InstanceDescriptor(ctor, new object[] { props["ConnectionString"].GetValue(value), props["SQL"].GetValue(value), props["CommandTimeout"].GetValue(value) });
					}
				}
				else if (value is XMLDataSource)
				{
					// XML sources are rebuilt from FileURL and RecordsetPattern through a
					// two-string constructor.
					ConstructorInfo ctor = value.GetType().GetConstructor(new Type[] { typeof(string), typeof(string) });
					if (ctor != null)
					{
						return new InstanceDescriptor(ctor, new object[] { props["FileURL"].GetValue(value), props["RecordsetPattern"].GetValue(value) });
					}
				}
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			// Works only when the grid is editing a SectionReport that already has a data source;
			// otherwise no instance is made.
			SectionReport report = context.Instance as SectionReport;
			if (report == null || report.DataSource == null)
			{
				return null;
			}

			object datasource = report.DataSource;
			if (datasource is OleDBDataSource)
			{
				// propertyValues must hold CommandTimeout as a boxed int, or the cast throws.
				// Missing strings simply become null.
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
				string fileUrl = propertyValues["FileURL"] as string;
				string recordsetPattern = propertyValues["RecordsetPattern"] as string;
				return new XMLDataSource(fileUrl, recordsetPattern);
			}
			// Any other data source kind falls to the base converter, which returns null.
			return base.CreateInstance(context, propertyValues);
		}
	}
}
