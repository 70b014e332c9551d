/*
 * Lets the property grid show a report data source as an expandable object and rebuild it from its
 * sub-property values. CreateInstance is offered because GetCreateInstanceSupported returns true;
 * it picks the type to build from the report's current DataSource, not from the values, and passes
 * the edited values to that type's constructor. It returns null when the context instance is not a
 * SectionReport or has no data source, and defers to the base converter for types it does not
 * test.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Windows.Forms.Design;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;

namespace GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors
{
	public class DataSourceTypeConverter : ExpandableObjectConverter
	{
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			// ConvertTo is not overridden here, so the actual conversion to either type is left to
			// ExpandableObjectConverter.
			if (destinationType == typeof(InstanceDescriptor))
				return true;
			if (destinationType == typeof(string))
				return true;
			return base.CanConvertTo(context, destinationType);
		}
		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
		{
			return true;
		}
		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			SectionReport section = context.Instance as SectionReport;
			if (section == null)
				return null;

			if (section.DataSource == null)
				return null;

			// OleDBDataSource
			if (section.DataSource is GrapeCity.QuaveRen.Data.OleDBDataSource)
			{
				// The unboxing cast throws if CommandTimeout is missing or not an int, while SQL
				// and ConnectionString simply become null when absent.
				int commandTimeout = (int)propertyValues["CommandTimeout"];
				string sql = propertyValues["SQL"] as string;
				return new GrapeCity.QuaveRen.Data.OleDBDataSource(
														propertyValues["ConnectionString"] as string,
														sql,
														commandTimeout);
			}
			// OdbcDataSource
			else if (section.DataSource is GrapeCity.QuaveRen.Data.OdbcDataSource)
			{
				int commandTimeout = (int)propertyValues["CommandTimeout"];
				string sql = propertyValues["SQL"] as string;
				return new GrapeCity.QuaveRen.Data.OdbcDataSource(
														propertyValues["ConnectionString"] as string,
														sql,
														commandTimeout);
			}
			// SqlDBDataSource
			else if (section.DataSource is GrapeCity.QuaveRen.Data.SqlDBDataSource)
			{
				int commandTimeout = (int)propertyValues["CommandTimeout"];
				string sql = propertyValues["SQL"] as string;
				return new GrapeCity.QuaveRen.Data.SqlDBDataSource(
														propertyValues["ConnectionString"] as string,
														sql,
														commandTimeout);
			}
			// XmlDataSource
			else if (section.DataSource is GrapeCity.QuaveRen.Data.XMLDataSource)
			{
				GrapeCity.QuaveRen.Data.XMLDataSource oldDataSource = new GrapeCity.QuaveRen.Data.XMLDataSource();

				string recordsetPattern = propertyValues["RecordsetPattern"] as string;
				string fileURL = propertyValues["FileURL"] as string;
				// Only FileURL and RecordsetPattern are carried into the new XML source.
				return new GrapeCity.QuaveRen.Data.XMLDataSource(fileURL, recordsetPattern);
			}

			return base.CreateInstance(context, propertyValues);
		}
	}
}
