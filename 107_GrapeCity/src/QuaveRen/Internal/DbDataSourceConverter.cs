/*
 * Gives designer serialization a DbDataSource built by its parameterless constructor. It also
 * claims string conversion, which the base converter performs.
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
	internal sealed class DbDataSourceConverter : TypeConverter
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
				ConstructorInfo ctor = typeof(GrapeCity.QuaveRen.Data.DbDataSource).GetConstructor(Type.EmptyTypes);
				// Passing false marks the descriptor as incomplete, so the serializer also writes
				// the object's property values after constructing it. The value argument itself is
				// not read here.
				return new InstanceDescriptor(ctor, null, false);
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
