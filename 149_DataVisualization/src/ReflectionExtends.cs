/*
 * Reads and writes named values in the same way across Json.NET tokens, string-keyed dictionaries
 * (ExpandoObject included) and ordinary objects, testing for them in that order. Ordinary objects
 * go through reflection over their public properties. GetProperty<T> converts with
 * Convert.ChangeType, gives default(T) for missing or null values and hands MultiType values to
 * GetMultiProperty. The untyped GetProperty returns the raw value or null. SetProperty writes a
 * dictionary entry or an existing property.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
namespace DataVisualization
{
	/// <summary>
	/// 对象类型解析扩展函数，支持各种脚本格式的参数解析
	/// </summary>
	internal static class ReflectionExtends
	{
		/// <summary>
		/// 获取参数列表
		/// </summary>
		/// <param name="obj">参数对象</param>
		/// <returns>参数名称的列表</returns>
		public static IEnumerable<string> GetProperties(this object obj)
		{
			if (obj is JToken jtokenObj)
			{
				// Each child is cast to JProperty, so this lists the key names of a JSON object;
				// the sequence is evaluated lazily.
				return jtokenObj.Children().Select(p => (p as JProperty).Name);
			}
			// ExpandoObject implements IDictionary<string, object>, so one cast serves both cases.
			if (obj is ExpandoObject || obj is IDictionary<string, object>)
			{
				return (obj as IDictionary<string, object>).Keys;
			}
			else
			{
				return obj.GetType().GetProperties().Select(p => p.Name);
			}
		}

		/// <summary>
		/// 获取对象参数
		/// </summary>
		/// <typeparam name="T">返回参数类型</typeparam>
		/// <param name="obj">参数对象</param>
		/// <param name="propertyName">参数名称</param>
		/// <returns>按指定参数名称返回对象参数值，如果参数不存在或为空则返回指定类型的默认值</returns>
		public static T GetProperty<T>(this object obj, string propertyName)
		{
			if (obj is JToken jtokenObj)
			{
				var jvalue = jtokenObj[propertyName];
				// A JSON null arrives as a JValue whose Value is null, not as a C# null, so both
				// count as absent and give default(T).
				if (jvalue != null && !(jvalue is JValue jv && jv.Value == null))
				{
					return (T)Convert.ChangeType(jvalue, typeof(T));
				}
				else { return default(T); }
			}
			if (obj is ExpandoObject || obj is IDictionary<string, object>)
			{
				var expandobj = obj as IDictionary<string, object>;
				if (expandobj.ContainsKey(propertyName))
				{
					// ChangeType cannot target Nullable<T> itself, so for T = int? the value is
					// converted to int and then cast; a stored 5L gives (int?)5.
					var underlyingType = Nullable.GetUnderlyingType(typeof(T));
					if (underlyingType != null)
					{
						//针对Nullable<T>的转换，避免异常
						if (expandobj[propertyName] == null)
							return default(T);
						else
							return (T)Convert.ChangeType(expandobj[propertyName], Nullable.GetUnderlyingType(typeof(T)));
					}
					else
					{
						// A null stored value returns default(T) without reaching
						// Convert.ChangeType.
						if (expandobj[propertyName] == null)
							return default(T);
						return (T)Convert.ChangeType(expandobj[propertyName], typeof(T));
					}
				}
				else
				{
					return default(T);
				}
			}
			else
			{
				var pinfo = obj.GetType().GetProperty(propertyName);
				if (pinfo == null)
				{
					return default(T);
				}

				object value = pinfo.GetValue(obj, null);
				// MultiType values skip the conversions below and are unwrapped by
				// GetMultiProperty.
				if (value is MultiType mv)//针对MulitiType的类型进行解析，避免异常
				{
					return GetMultiProperty<T>(mv);
				}

				//针对Nullable<T>的转换，避免异常
				if (Nullable.GetUnderlyingType(typeof(T)) != null)
				{
					if (value == null)
						return default(T);
					else
						return (T)Convert.ChangeType(value, Nullable.GetUnderlyingType(typeof(T)));
				}
				else if (value is IConvertible)
				{
					if (value != null)
						return (T)Convert.ChangeType(value, typeof(T));
					else
						return default(T);
				}
				else
				{
					if (value != null)
						return (T)value;
					else
						return default(T);
				}
			}
		}

		/// <summary>
		/// Unwraps nested MultiType values through GetValue&lt;object&gt;() until a plain value
		/// remains. That value is returned as is when its type equals T exactly and otherwise
		/// converted by ChangeType; null gives default(T).
		/// </summary>
		public static T GetMultiProperty<T>(object obj)
		{
			if (obj == null)
				return default(T);

			if (obj is MultiType mt)
			{
				return GetMultiProperty<T>(mt.GetValue<object>());
			}
			else
			{
				if (obj.GetType() == typeof(T))
				{
					return (T)obj;
				}
				else
				{
					var value = Convert.ChangeType(obj, typeof(T));
					if (value != null)
						return (T)value;
					else
						return default(T);
				}
			}
		}

		/// <summary>
		/// 获取对象参数
		/// </summary>
		/// <param name="obj">参数对象</param>
		/// <param name="propertyName">参数名称</param>
		/// <returns>按指定参数名称返回对象参数值，如果参数不存在则返回null</returns>
		public static object GetProperty(this object obj, string propertyName)
		{
			if (obj is JObject jobj)
			{
				// Only JObject is handled here; a missing key yields null through ?., otherwise
				// the token becomes a .NET value via ToObject<object>().
				return jobj.GetValue(propertyName)?.ToObject<object>();
			}
			if (obj is ExpandoObject || obj is IDictionary<string, object>)
			{
				var expandobj = obj as IDictionary<string, object>;
				if (expandobj.ContainsKey(propertyName))
				{
					return expandobj[propertyName];
				}
				else
				{
					return null;
				}
			}
			else
			{
				var pinfo = obj.GetType().GetProperty(propertyName);
				if (pinfo == null)
				{
					return null;
				}
				else { return pinfo.GetValue(obj, null); }
			}
		}
		/// <summary>
		/// 高级属性设置
		/// </summary>
		/// <param name="propertyName">属性名称</param>
		/// <param name="value">属性值</param>
		public static void SetProperty(this object obj, string propertyName, object value)
		{
			// Dictionaries get the key added or overwritten; on other objects a name with no
			// matching property leaves the object unchanged.
			if (obj is ExpandoObject || obj is IDictionary<string, object>)
			{
				var expandobj = obj as IDictionary<string, object>;
				expandobj[propertyName] = value;
			}
			else
			{
				var pinfo = obj.GetType().GetProperty(propertyName);
				if (pinfo != null)
					pinfo.SetValue(obj, value);
			}
		}

	}
}
