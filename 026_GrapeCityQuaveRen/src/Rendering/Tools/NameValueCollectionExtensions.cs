/*
 * Copies settings between an object's members and a NameValueCollection keyed by member name.
 * UpdateSettings writes readable properties and public fields of a few simple types as strings.
 * ApplyTo reads them back, first into properties and then into public fields, through
 * ConvertValue, which falls back to a DefaultValue attribute and then to the current value. With
 * setInnerSetting, class-typed member values receive the same collection one level deep.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.ComponentModel;
using System.Reflection;
using System.Text;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;

namespace GrapeCity.QuaveRen.Rendering.Tools
{
	public static class NameValueCollectionExtensions
	{
		public static void UpdateSettings(this NameValueCollection settings, object data)
		{
			// A null collection or object makes the call a no-op.
			if (settings == null)
				return;
			if (data == null)
				return;

			var properties = data.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			// Indexers and write-only properties are skipped because GetValue here needs a getter
			// and no index arguments.
			foreach (var property in properties)
				if (property.CanRead && property.GetIndexParameters().Length == 0)
					SetValue(settings, property.PropertyType, property.Name, property.GetValue(data, null));

			//only public non-constant fields
			var fields = data.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public);
			foreach (var field in fields)
				SetValue(settings, field.FieldType, field.Name, field.GetValue(data));
		}

		private static void SetValue(NameValueCollection settings, Type type, string name, object value)
		{
			// Only bool, int, enum and string members are written; nullable and other types are
			// ignored, and a null value is stored as an empty string.
			if (type == typeof(bool) || type == typeof(int))
				settings.Set(name, Convert.ToString(value ?? string.Empty));
			else if (type.IsEnum)
				settings.Set(name, Convert.ToString(value ?? string.Empty));
			else if (type == typeof(string))
				settings.Set(name, (string)value ?? string.Empty);
		}

		public static T ApplyTo<T>(this NameValueCollection settings, T target, bool setInnerSetting = false, bool suppressExceptions = true)
		{
			var targetType = target.GetType();
			var properties = targetType.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			SetProperties(properties, settings, target, setInnerSetting, suppressExceptions);

			//only public non-constant fields
			var fields = targetType.GetFields(BindingFlags.Instance | BindingFlags.Public);
			SetFields(fields, settings, target, setInnerSetting, suppressExceptions);
			return target;
		}

		private static void SetProperties<T>(PropertyInfo[] properties, NameValueCollection settings, T target, bool setInnerSetting, bool suppressExceptions)
		{
			foreach (var property in properties)
			{
				//do not write indexers properties
				if (property.GetIndexParameters().Length != 0) continue;

				try
				{
					var propVal = ConvertValue(settings, property, property.PropertyType, () => property.GetValue(target, null));
					// The inner object gets the same flat collection with setInnerSetting off and
					// exceptions suppressed, so nesting stops after one level and its members are
					// matched by name alone.
					if (setInnerSetting && propVal != null && propVal.GetType().IsClass && !(propVal is string))
					{
						settings.ApplyTo(propVal, false, true);
					}
					// Read-only properties still go through conversion and the inner pass but are
					// not assigned.
					if (property.GetSetMethod() != null)
						property.SetValue(target, propVal, null);
				}
				catch (TargetInvocationException e)
				{
					// An exception thrown by a getter or setter is rethrown unwrapped whatever
					// suppressExceptions says; one without an inner exception is ignored.
					if (e.InnerException != null)
						throw e.InnerException;
				}
				catch (Exception)
				{
					if (!suppressExceptions)
						throw;
				}
			}
		}

		private static void SetFields<T>(FieldInfo[] fields, NameValueCollection settings, T target, bool setInnerSetting, bool suppressExceptions)
		{
			foreach (var field in fields)
			{
				try
				{
					var fieldVal = ConvertValue(settings, field, field.FieldType, () => field.GetValue(target));
					if (setInnerSetting && fieldVal != null)
					{
						if (fieldVal.GetType().IsClass)
							settings.ApplyTo(fieldVal, false, true);
					}

					field.SetValue(target, fieldVal);
				}
				catch (TargetInvocationException e)
				{
					if (e.InnerException != null)
						throw e.InnerException;
				}
				catch (Exception)
				{
					if (!suppressExceptions)
						throw;
				}
			}
		}

		//Perform the following lookups to get the value:
		//1. The value stored in the settings under the member name
		//2. If the member has a DefaultValue attribute, the value for the attribute's constructor
		//3. If all of the above fails, return the current value
		private static object ConvertValue(NameValueCollection settings, MemberInfo member, Type type, Func<object> getCurrentValue)
		{
			var val = settings.Get(member.Name);
			// An empty entry counts as missing. For example, with no "Count" entry and
			// [DefaultValue(3)] on an int member, val becomes "3" and the member gets 3.
			if (string.IsNullOrEmpty(val))
			{
				var defaultValue =
					member.CustomAttributes.FirstOrDefault(
						ca => ca.AttributeType == typeof(DefaultValueAttribute))
						.IfNotNull(attr =>
							attr.ConstructorArguments.FirstOrDefault().Value);

				if (defaultValue == null)
				{
					return getCurrentValue.Invoke();
				}

				val = Convert.ToString(defaultValue);
			}

			// A default that formats to an empty string is returned as that string, whatever the
			// member type.
			if (string.IsNullOrEmpty(val))
				return val;

			if (type == typeof(bool)) return Convert.ToBoolean(val);
			if (type == typeof(int)) return Convert.ToInt32(val);
			if (type == typeof(short)) return Convert.ToInt16(val);
			if (type == typeof(char)) return Convert.ToChar(val);
			if (type == typeof(float)) return Convert.ToSingle(val);
			if (type == typeof(double)) return Convert.ToDouble(val);
			// A numeric string is taken as a code page, so "65001" gives UTF-8; anything else is
			// looked up as an encoding name.
			if (type == typeof(Encoding))
			{
				int codePage;
				if (int.TryParse(val, out codePage))
					return Encoding.GetEncoding(codePage);
				return Encoding.GetEncoding(val);
			}
			// Enum parsing ignores case and also accepts numeric strings.
			if (type.IsEnum)
				return Enum.Parse(type, val, true);

			return val;
		}
	}
}
