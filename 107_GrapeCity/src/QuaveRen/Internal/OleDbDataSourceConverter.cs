/*
 * Serializes an OLE DB data source as a parameterless constructor call and shows it as a one-line
 * summary of its settings.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.Data;

namespace GrapeCity.QuaveRen.Internal
{
	/// <summary>
	/// Internal class that exists to convert the Data Connector to something consumable.
	/// </summary>
	internal sealed class OleDbDataSourceConverter : TypeConverter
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
			if (destinationType == typeof(InstanceDescriptor))
			{
				ConstructorInfo ctor = typeof(GrapeCity.QuaveRen.Data.OleDBDataSource).GetConstructor(Type.EmptyTypes);
				// False marks the descriptor incomplete, so the serializer writes the object's
				// property values separately after constructing it.
				return new InstanceDescriptor(ctor, null, false);
			}

			if (destinationType == typeof(string))
			{
				// Expects value to be an OleDBDataSource. With connection string "X", SQL "SELECT
				// 1" and timeout 30, the text is "Connection String: X SQL: SELECT 1 Timeout: 30".
				OleDBDataSource source = value as OleDBDataSource;
				return $"Connection String: {source.ConnectionString} SQL: {source.SQL} Timeout: { source.CommandTimeout}";
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
