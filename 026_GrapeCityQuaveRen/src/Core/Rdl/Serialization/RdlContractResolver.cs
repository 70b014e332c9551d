using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using JsonDesign = GrapeCity.QuaveRen.Rdl.Json.Design;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal sealed class RdlContractResolver : DefaultContractResolver
	{
		private static readonly HashSet<Type> ExcludedTypes = new HashSet<Type>
		{
			typeof(IReportComponent), typeof(ReportComponentCollection), typeof(StyleType)
		};

		private static readonly HashSet<string> ExcludedPropertyNames = new HashSet<string>
		{
			"Parent", "ParentStyle", "Site", "Container",
			"ScopeName", "ParentScope", "ChildScopes", "ReportItemsInScope"
		};

		private static readonly HashSet<Type> StyleTypes = new HashSet<Type>
		{
			typeof(Style), typeof(Border), typeof(BorderColor), typeof(BorderWidth), typeof(BorderStyle),
			typeof(BackgroundImage)
		};

		private static readonly IDictionary<Type, IDictionary<string, object>> DefaultValues =
			new Dictionary<Type, IDictionary<string, object>>
			{
				{typeof(JsonDesign.Report), new Dictionary<string, object> {{"DataElementStyle", DataElementStyle.AttributeNormal}}},
				{typeof(JsonDesign.Page), new Dictionary<string, object> {{"Columns", 1}, {"ColumnSpacing", Length.Zero}}},
				{
					typeof(TextItem),
					new Dictionary<string, object>
					{
						{"DataElementStyle", DataElementStyle.Auto},
						{"DataElementOutput", DataElementOutput.Auto}
					}
				},
				{
					typeof(ReportItem),
					new Dictionary<string, object>
					{
						{"DataElementStyle", DataElementStyle.Auto},
						{"DataElementOutput", DataElementOutput.Auto}
					}
				},
				{typeof(Visibility), new Dictionary<string, object> {{"Hidden", false}}},
				{typeof(ToggleImage), new Dictionary<string, object> {{"InitialState", false}}}
			};

		private readonly IDictionary<Type, IList<JsonProperty>> propertiesCache =
			new Dictionary<Type, IList<JsonProperty>>();

		protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
		{
			var list = base.CreateProperties(type, memberSerialization)
				.Select(p => new {p, prop = FilterProperty(p)})
				.Where(b => b.prop != null).Select(b => b.prop).ToList();
			if ((typeof(ReportItem).IsAssignableFrom(type) ||
			     typeof(JsonDesign.ReportItem).IsAssignableFrom(type)) && !list.Exists(prop => prop.PropertyName == "Type"))
			{
				list.Insert(0, new JsonProperty
				{
					PropertyName = "Type", PropertyType = typeof(string), DeclaringType = type, Readable = true,
					ValueProvider = new DelegateValueProvider(b => type.Name.ToLowerInvariant())
				});
			}
			return list;
		}

		private JsonProperty FilterProperty(JsonProperty property)
		{
			var propName = property.PropertyName;
			if (ExcludedPropertyNames.Contains(propName) || ExcludedTypes.Contains(property.PropertyType) ||
			    property.AttributeProvider.GetAttributes(typeof(ObsoleteAttribute), true).Any())
				return null;

			var defaultValueAttribute = (DefaultValueAttribute)property.AttributeProvider
				.GetAttributes(typeof(DefaultValueAttribute), true).FirstOrDefault();
			string defval = null;
			if (defaultValueAttribute != null)
			{
				defval = Convert.ToString(defaultValueAttribute.Value, CultureInfo.InvariantCulture);
			}
			else if (DefaultValues.TryGetValue(property.DeclaringType, out var propDefaults) &&
			         propDefaults.TryGetValue(property.PropertyName, out var defaultValue))
			{
				defval = Convert.ToString(defaultValue, CultureInfo.InvariantCulture);
			}

			var isPrimitiveNullable = property.PropertyType.IsGenericType &&
			                          property.PropertyType.GetGenericTypeDefinition() == typeof(Nullable<>) &&
			                          IsPrimitive(property.PropertyType.GetGenericArguments()[0]);
			if (IsPrimitive(property.PropertyType) || isPrimitiveNullable)
			{
				property.ShouldSerialize = target =>
				{
					var propValue = property.ValueProvider.GetValue(target);
					if (isPrimitiveNullable && propValue == null)
						return false;
					var strValue = Convert.ToString(propValue, CultureInfo.InvariantCulture);
					if (property.PropertyType == typeof(string))
					{
						if (string.IsNullOrEmpty(strValue))
							return false;
					}

					if (defval == null)
						return true;
					return !string.Equals(strValue, defval, StringComparison.InvariantCulture);
				};
				return property;
			}

			if (property.PropertyType == typeof(ExpressionInfo))
			{
				if (StyleTypes.Contains(property.DeclaringType))
				{
					if (
						string.Equals(propName, "PaddingLeft", StringComparison.OrdinalIgnoreCase) ||
						string.Equals(propName, "PaddingTop", StringComparison.OrdinalIgnoreCase) ||
						string.Equals(propName, "PaddingRight", StringComparison.OrdinalIgnoreCase) ||
						string.Equals(propName, "PaddingBottom", StringComparison.OrdinalIgnoreCase)
					)
					{
						property.ShouldSerialize = target =>
						{
							var style = (Style)target;
							if (!IsSpecified((ExpressionInfo)property.ValueProvider.GetValue(style)))
								return false;
							return !(Equals(style.PaddingLeft, style.PaddingTop) &&
							         Equals(style.PaddingLeft, style.PaddingRight) &&
							         Equals(style.PaddingLeft, style.PaddingBottom));
						};
					}
					else
					{
						property.ShouldSerialize = target =>
						{
							var propertyStyle = property.ValueProvider.GetValue(target);
							return IsSpecified((ExpressionInfo)propertyStyle);
						};
					}
				}
				else if (property.DeclaringType == typeof(CustomPropertyDefinition))
				{
					property.ShouldSerialize = target => true;
				}
				else
				{
					property.ShouldSerialize = target =>
					{
						var expr = (ExpressionInfo)property.ValueProvider.GetValue(target);
						if (!expr.IsNullOrEmpty())
						{
							if (!string.IsNullOrEmpty(defval) && expr.IsConstant)
								return !string.Equals(expr.EvalConstString(), defval, StringComparison.OrdinalIgnoreCase);
							return true;
						}
						if (property.DeclaringType == typeof(TextItem))
							return true;
						return false;
					};
				}

				return property;
			}

			if (property.PropertyType == typeof(Length))
			{
				property.ShouldSerialize = target => ((Length)property.ValueProvider.GetValue(target)).IsValid;
				return property;
			}

			if (property.PropertyType == typeof(Length?))
			{
				property.ShouldSerialize = target =>
					((Length?)property.ValueProvider.GetValue(target) ?? Length.Empty).IsValid;
				return property;
			}

			if (typeof(System.Collections.IEnumerable).IsAssignableFrom(property.PropertyType))
			{
				var keepEmpty = property.AttributeProvider.GetAttributes(typeof(ConverterMarkerAttribute), true).Any();
				property.ShouldSerialize = target =>
				{
					var value = (System.Collections.IEnumerable)property.ValueProvider.GetValue(target);
					if (keepEmpty)
						return true;
					return value != null && value.Cast<object>().Any();
				};
				return property;
			}

			property.ShouldSerialize = target =>
			{
				var v = property.ValueProvider.GetValue(target);
				if (v == null)
					return false;
				return GetTypeProperties(property.PropertyType)
				       .Any(p => p.ShouldSerialize == null || p.ShouldSerialize(v)) ||
				       property.PropertyType == typeof(Style);
			};
			return property;
		}

		private IEnumerable<JsonProperty> GetTypeProperties(Type type)
		{
			if (!propertiesCache.TryGetValue(type, out var props))
			{
				props = CreateProperties(type, MemberSerialization.OptOut);
				propertiesCache[type] = props;
			}

			return props;
		}

		private static bool IsSpecified(ExpressionInfo e)
		{
			return !e.IsNullOrEmpty() && !e.IsInheritedValue();
		}

		private static bool IsPrimitive(Type type)
		{
			switch (Type.GetTypeCode(type))
			{
				case TypeCode.Boolean:
				case TypeCode.Char:
				case TypeCode.SByte:
				case TypeCode.Byte:
				case TypeCode.Int16:
				case TypeCode.UInt16:
				case TypeCode.Int32:
				case TypeCode.UInt32:
				case TypeCode.Int64:
				case TypeCode.UInt64:
				case TypeCode.Single:
				case TypeCode.Double:
				case TypeCode.Decimal:
				case TypeCode.DateTime:
				case TypeCode.String:
					return true;
			}

			return false;
		}
	}

	internal sealed class DelegateValueProvider : IValueProvider
	{
		private readonly Func<object, object> valueGetter;

		public DelegateValueProvider(Func<object, object> getter)
		{
			valueGetter = getter;
		}

		public object GetValue(object target)
		{
			return valueGetter(target);
		}

		public void SetValue(object target, object value)
		{
			throw new NotSupportedException();
		}
	}
}
