/*
 * Converts an evaluated value to T, returning defval for null or DBNull and otherwise trying the
 * type-specific routes in order.
 */
#region Using directives

using System;
using System.Globalization;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;

#endregion

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <exclude/>
	internal static class ValueConverter
	{
		public static T ChangeType<T>(this object value, T defval)
		{
			if (value == null)
				return defval;
			if (object.Equals(value, DBNull.Value))
				return defval;
			var type = typeof(T);
			Type requiredType = type;

			if (requiredType == typeof(object))
				return (T)value;
			// An exact runtime type match is returned without conversion.
			if (value.GetType() == type)
				return (T)value;
			var svalue = value as string;
			// Strings are parsed as enum names, and other values such as integers are mapped with
			// Enum.ToObject.
			if (requiredType.IsEnum)
			{
				if (svalue == null)
					return (T)Enum.ToObject(type, value);
				return (T)Enum.Parse(type, svalue);
			}
			// A string like "2mm" uses Length's explicit string conversion.
			if (svalue != null && requiredType == typeof(Length))
				return (T)(object)((Length)svalue);
			if (svalue != null && !typeof(IConvertible).IsAssignableFrom(requiredType))
				return (T)System.ComponentModel.TypeDescriptor.GetConverter(type).ConvertFromString(svalue);
			if (requiredType == typeof(string))
				return (T)(object)Convert.ToString(value, CultureInfo.InvariantCulture);
			// The invariant culture keeps parsing stable, so "1.5" becomes 1.5 whatever the thread
			// culture.
			return (T)Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}
	}
}
