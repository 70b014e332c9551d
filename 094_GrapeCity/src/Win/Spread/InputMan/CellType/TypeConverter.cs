/*
 * Supplies design-time property support and decimal formatting for the input cell types.
 * CommonTypeConverter lets derived converters decide create-instance support by walking nested
 * property converters. Its SupportDefaultValue wraps child property descriptors so that reset and
 * serialization compare each value against an object returned by the owner's
 * GetDefaultValueOf<PropertyName> method. DecimalGeneralFormatTranslator and
 * MoneyPatternTranslator both turn a decimal into display text: the first picks a DBNum translator
 * for Japanese or Chinese cultures, and the second applies a bracketed pattern parsed once in its
 * constructor. The two display-field converters offer pick lists of patterns.
 */
namespace GrapeCity.Win.Spread.InputMan.CellType
{
	using System;
	using System.Text;
	using System.Globalization;
	using System.ComponentModel;
	using System.Reflection;
	using System.Runtime.CompilerServices;

	/// <summary>
	/// 格式类型转换支持
	/// </summary>
	class CommonTypeConverter : TypeConverter
	{
		/// <summary>
		/// 指定对象是否支持新数组
		/// </summary>
		protected bool CanGetCreateInstanceSupported(ITypeDescriptorContext context)
		{
			// Decides create-instance support from the property being edited. It returns true with
			// no context and false for a context without a property. It returns true when this
			// converter gives no properties or the property is a value type. Otherwise the answer
			// comes from the recursive search below.
			if (context == null) return true;
			if (context.PropertyDescriptor == null) return false;
			if (!GetPropertiesSupported(context)) return true;
			if (context.PropertyDescriptor.PropertyType.IsValueType) return true;
                
			// Reads the current value from context.Instance and inverts the search result, so any
			// nested converter that creates instances makes this return false.
			return !SubPropertyGetCreateInstanceSupported(this, context.PropertyDescriptor.GetValue(context.Instance), context.PropertyDescriptor.PropertyType);
		}

        
		/// <summary>
		/// Depth-first search over property values, one nesting level per call, returning true at
		/// the first converter whose GetCreateInstanceSupported() is true.
		/// </summary>
		private bool SubPropertyGetCreateInstanceSupported(TypeConverter converter, object instance, Type type)
		{
			// The descent stops at a level with no converter or with a converter that gives no
			// properties. With no value to inspect, the result is whether the declared type is a
			// value type.
			if (converter == null) return false;
			if (!converter.GetPropertiesSupported()) return false;
			if (instance == null) return type.IsValueType;

			PropertyDescriptorCollection subPropertieDescriptors = converter.GetProperties(instance);
			for (int i = 0; i < subPropertieDescriptors.Count; i++)
			{
				try
				{
					// Each child's converter is built from the type name in its
					// TypeConverterAttribute. A missing attribute or an empty name gives no
					// converter. A name that Type.GetType cannot resolve makes
					// Activator.CreateInstance throw, and the empty catch then skips that child.
					TypeConverterAttribute typeConverterAttribute = subPropertieDescriptors[i].Attributes[typeof(TypeConverterAttribute)] as TypeConverterAttribute;
					TypeConverter converterInfo = typeConverterAttribute == null || typeConverterAttribute.ConverterTypeName == null || typeConverterAttribute.ConverterTypeName.Length == 0 ? null : Activator.CreateInstance(Type.GetType(typeConverterAttribute.ConverterTypeName)) as TypeConverter;
					if (converterInfo != null && converterInfo.GetCreateInstanceSupported()) return true;
					// Recurses into the child's value with the child's converter; when that
					// converter is null the call returns false at once.
					if (SubPropertyGetCreateInstanceSupported(converterInfo, instance == null ? null : subPropertieDescriptors[i].GetValue(instance), subPropertieDescriptors[i].PropertyType)) return true;
				}catch
				{
				}
			}
			return false;
		}

                
		/// <summary>
		/// Pass-through descriptor that forwards every member to the wrapped descriptor. Public
		/// members are called directly, and protected ones (AttributeArray, NameHashCode,
		/// CreateAttributeCollection, FillAttributes, OnValueChanged) are reached by reflection, so
		/// a subclass can override single members and inherit the rest.
		/// </summary>
		internal class CustomerPropertyDescriptor : PropertyDescriptor
		{
			/// <summary>
			/// 初始化对象实例
			/// </summary>
			public CustomerPropertyDescriptor(PropertyDescriptor originalPropertyDescriptor) : base (originalPropertyDescriptor)
			{
			    // The base constructor has already copied name and attributes from the argument;
			    // the field set here is what every override forwards to.
			    if (originalPropertyDescriptor == null) throw new ArgumentNullException("originalPropertyDescriptor");
				_originalPropertyDescriptor = originalPropertyDescriptor;
			}

			private PropertyDescriptor _originalPropertyDescriptor;
			
			private PropertyDescriptor OriginalPropertyDescriptor
			{
				get
				{
					return _originalPropertyDescriptor;
				}
			}

			private object GetOriginalPropertyDescriptorNonPublicPropertyValue(string propertyName)
			{
				// Looks the member up on PropertyDescriptor itself, so invoking it dispatches to
				// the wrapped object's own override. A member that is not found gives null.
				PropertyInfo propertyInfo = typeof(PropertyDescriptor).GetProperty(propertyName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetProperty);
				if (propertyInfo != null)
				    return propertyInfo.GetValue(_originalPropertyDescriptor, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetProperty, null, new object[0], CultureInfo.CurrentCulture);
				return null;
			}

			private void SetOriginalPropertyDescriptorNonPublicPropertyValue(string propertyName, object value)
			{
				// Does nothing when the property is not found.
				PropertyInfo propertyInfo = typeof(PropertyDescriptor).GetProperty(propertyName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.SetProperty);
				if (propertyInfo != null) 
					propertyInfo.SetValue(_originalPropertyDescriptor, value, BindingFlags.Instance |  BindingFlags.NonPublic | BindingFlags.SetProperty, null, new object[0], CultureInfo.CurrentCulture);
			}

			private object InvokeOriginalPropertyDescriptorNonPublicMethod(string methodName, object[] paramters)
			{
				// Matches by name only, so the argument array must fit that method's parameters.
				// Returns null when no such method exists.
				MethodInfo methodInfo = typeof(PropertyDescriptor).GetMethod(methodName, BindingFlags.Instance | BindingFlags.NonPublic);
                if (methodInfo != null) 
					return methodInfo.Invoke(_originalPropertyDescriptor, BindingFlags.Instance | BindingFlags.NonPublic, null, paramters, CultureInfo.CurrentCulture);
				return null;
			}

			public override void AddValueChanged(object component, EventHandler handler) 
			{
				OriginalPropertyDescriptor.AddValueChanged(component, handler);
			}

			protected override Attribute[] AttributeArray 
			{
				get 
				{
					return GetOriginalPropertyDescriptorNonPublicPropertyValue("AttributeArray") as Attribute[];
				}
				set 
				{
					SetOriginalPropertyDescriptorNonPublicPropertyValue("AttributeArray", value);
				}
			}

			public override string Category
			{
				get
				{
					return OriginalPropertyDescriptor.Category;
				}
			}

			public override Type ComponentType
			{
				get
				{
					return OriginalPropertyDescriptor.ComponentType;
				}
			}

			public override TypeConverter Converter
			{
				get
				{
					return OriginalPropertyDescriptor.Converter;
				}
			}

			protected override AttributeCollection CreateAttributeCollection()
			{
				return InvokeOriginalPropertyDescriptorNonPublicMethod("CreateAttributeCollection", new object[0]) as AttributeCollection;
			}

			public override string Description
			{
				get
				{
					return OriginalPropertyDescriptor.Description;
				}
			}

			public override bool DesignTimeOnly
			{
				get
				{
					return OriginalPropertyDescriptor.DesignTimeOnly;
				}
			}

			public override string DisplayName
			{
				get
				{
					return OriginalPropertyDescriptor.DisplayName;
				}
			}

			/// <summary>
			/// Equality and hash code are those of the wrapped descriptor.
			/// </summary>
			public override bool Equals(object obj)
			{
				return OriginalPropertyDescriptor.Equals(obj);
			}

			protected override void FillAttributes(System.Collections.IList attributeList) 
			{
				InvokeOriginalPropertyDescriptorNonPublicMethod("FillAttributes", new object[0]);
			}

			public override PropertyDescriptorCollection GetChildProperties(object instance, Attribute[] filter)
			{
				return OriginalPropertyDescriptor.GetChildProperties(instance, filter);
			}

			public override object GetEditor(Type editorBaseType)
			{
				return OriginalPropertyDescriptor.GetEditor(editorBaseType);
			}

			public override int GetHashCode()
			{
				return OriginalPropertyDescriptor.GetHashCode();
			}

			public override object GetValue(object component)
			{
				return OriginalPropertyDescriptor.GetValue(component);
			}

			public override bool IsBrowsable
			{
				get
				{
					return OriginalPropertyDescriptor.IsBrowsable;
				}
			}

			public override bool IsLocalizable
			{
				get
				{
					return OriginalPropertyDescriptor.IsLocalizable;
				}
			}

			public override bool IsReadOnly
			{
				get
				{
					return OriginalPropertyDescriptor.IsReadOnly;
				}
			}

			public override string Name
			{
				get
				{
					return OriginalPropertyDescriptor.Name;
				}
			}

			protected override int NameHashCode
			{
				get 
				{
					return (int) GetOriginalPropertyDescriptorNonPublicPropertyValue("NameHashCode");
				}
			}

			protected override void OnValueChanged(object component, EventArgs e) 
			{
				// Raises the change notification on the wrapped descriptor, which is where
				// AddValueChanged registered the handlers.
				InvokeOriginalPropertyDescriptorNonPublicMethod("OnValueChanged", new object[]{component, e});
			}

			public override Type PropertyType 
			{
				get
				{
					return OriginalPropertyDescriptor.PropertyType;
				}
			}

			public override void RemoveValueChanged(object component, EventHandler handler) 
			{
				OriginalPropertyDescriptor.RemoveValueChanged(component, handler);
			}

			public override string ToString() 
			{
				return OriginalPropertyDescriptor.ToString();
			}

			public override void SetValue(object component, object value)
			{
				OriginalPropertyDescriptor.SetValue(component, value);
			}

			public override AttributeCollection Attributes 
			{
				get 
				{
					return OriginalPropertyDescriptor.Attributes;
				}
			}

			public override bool CanResetValue(object component)
			{
				return OriginalPropertyDescriptor.CanResetValue(component);
			}

			public override void ResetValue(object component)
			{
				OriginalPropertyDescriptor.ResetValue(component);
			}

			public override bool ShouldSerializeValue(object component)
			{
				return OriginalPropertyDescriptor.ShouldSerializeValue(component);
			}
		}

		/// <summary>
		/// Returns the collection untouched unless every input is present and the owner supplies a
		/// non-null default object.
		/// </summary>
		protected PropertyDescriptorCollection SupportDefaultValue(ITypeDescriptorContext context, PropertyDescriptorCollection propertyDescriptors)
		{
			if (propertyDescriptors == null || propertyDescriptors.Count == 0 || context == null || context.Instance == null || context.PropertyDescriptor == null) return propertyDescriptors;
			object defaultInstance = null;
			// Looks for a parameterless instance method, public or not, named GetDefaultValueOf
			// plus the property name. For a property Format that is GetDefaultValueOfFormat().
			MethodInfo methodInfo = context.Instance.GetType().GetMethod("GetDefaultValueOf"+context.PropertyDescriptor.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new Type[0], null);
			if (methodInfo != null) defaultInstance = methodInfo.Invoke(context.Instance, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[0], CultureInfo.CurrentCulture);
			if (defaultInstance == null) 
			    return propertyDescriptors;
			// Every child descriptor is wrapped with the same default object, so each sub-property
			// is compared with its counterpart read from that object.
			PropertyDescriptor[] returnPropertyDescriptors = new PropertyDescriptor[propertyDescriptors.Count];
			for (int i = 0; i < propertyDescriptors.Count; i++)
			    returnPropertyDescriptors[i] = new ResetablePropertyDescriptor(propertyDescriptors[i], defaultInstance);
			return new PropertyDescriptorCollection(returnPropertyDescriptors);
		}

		/// <summary>
		/// Makes reset, serialization and the advertised default of a sub-property follow the
		/// default object: a value equal to the one read from it counts as the default.
		/// </summary>
		internal sealed class ResetablePropertyDescriptor : CustomerPropertyDescriptor
		{
			
			private object _defaultInstance;

			public ResetablePropertyDescriptor(PropertyDescriptor originalPropertyDescriptor, object defaultInstance) : base (originalPropertyDescriptor)
			{
				_defaultInstance = defaultInstance;
			}

			public override AttributeCollection Attributes
			{
				get 
				{
					AttributeCollection attributeCollection = base.Attributes;
					// Reference-type properties keep their attributes unchanged. For value types,
					// any DefaultValueAttribute is dropped and one holding the value read from the
					// default object is added.
					if (PropertyType.IsValueType == false || _defaultInstance == null)
						return attributeCollection;
					System.Collections.ArrayList attributeArrayList = new System.Collections.ArrayList();
					for (int i = 0; i < attributeCollection.Count; i++)
					{
						if (typeof(DefaultValueAttribute).IsInstanceOfType(attributeCollection[i]) == false)
							attributeArrayList.Add(attributeCollection[i]);
					}
					attributeArrayList.Add(new DefaultValueAttribute(GetValue(_defaultInstance)));
					return new AttributeCollection((Attribute[]) attributeArrayList.ToArray(typeof(Attribute)));
				}
			}

			public override bool CanResetValue(object component)
			{
				// With no component, no default object or a read-only property, the wrapped
				// descriptor decides.
				if (component == null || _defaultInstance == null || IsReadOnly) return base.CanResetValue(component);
				try
				{
					// Resettable only when the current and default values differ; a read that
					// throws makes the property not resettable.
					return object.Equals(GetValue(component), GetValue(_defaultInstance)) == false;
				}
				catch{}
				return false;
			}

			public override void ResetValue(object component)
			{
				if (component == null || _defaultInstance == null || IsReadOnly) base.ResetValue(component);
				try
				{
					// Copies the default object's value into the component; a failing read or
					// write is ignored.
					SetValue(component, GetValue(_defaultInstance));
				}
				catch{}
			}

			public override bool ShouldSerializeValue(object component)
			{
				if (component == null || _defaultInstance == null) return base.ShouldSerializeValue(component);
				try
				{
					// Serialized only when the value differs from the default object's. If reading
					// throws, the value is serialized, so a failed comparison keeps it in the
					// output.
					return object.Equals(GetValue(component), GetValue(_defaultInstance)) == false;
				}
				catch{}
				return true;
			}
		}
	}

	/// <summary>
	/// 小数部分格式化类
	/// </summary>
	static class DecimalGeneralFormatTranslator
	{
		/// <summary>
		/// 初始化对象实例
		/// </summary>
		static DecimalGeneralFormatTranslator()
		{
		}

		/// <summary>
		/// 格式化一个数值为字符串
		/// </summary>
		/// <param name="value">需要格式化的数值</param>
		/// <param name="format">格式</param>
		/// <returns>格式化后的字符串</returns>
		public static string Translate(Decimal value, DecimalGeneralFormat format)
		{
			// Uses the calling thread's current culture.
			return Translate(value, format, System.Threading.Thread.CurrentThread.CurrentCulture);
		}

		/// <summary>
		/// 格式化一个数值为字符串
		/// </summary>
		/// <param name="value">需要格式化的数值</param>
		/// <param name="format">格式</param>
		/// <param name="cultureInfo">区域信息</param>
		/// <returns>格式化后的字符串</returns>
		public static string Translate(Decimal value, DecimalGeneralFormat format, CultureInfo cultureInfo)
		{
			// Takes the decimal point from the culture's NumberDecimalSeparator; cultureInfo must
			// not be null.
			return Translate(value, format, cultureInfo, cultureInfo.NumberFormat.NumberDecimalSeparator);
		}
	
		/// <summary>
		/// 格式化一个数值为字符串
		/// </summary>
		/// <param name="value">需要格式化的数值</param>
		/// <param name="format">格式</param>
		/// <param name="cultureInfo">区域信息</param>
		/// <param name="decimalPoint">小数点符号</param>
		/// <returns>格式化后的字符串</returns>
		public static string Translate(Decimal value, DecimalGeneralFormat format, CultureInfo cultureInfo, string decimalPoint)
		{
			// A null or empty decimalPoint falls back to the culture's separator, so all three
			// overloads share that default.
			if (string.IsNullOrEmpty(decimalPoint)) decimalPoint = cultureInfo.NumberFormat.NumberDecimalSeparator;
			// Only ja-JP and zh-CN combined with one of DBNum1_G to DBNum4_G get a translator.
			// Every other culture or format falls through to plain ToString.
			if (cultureInfo.Name == "ja-JP" ||
				cultureInfo.Name == "zh-CN")
			{
				GrapeCity.Framework.Spread.InputMan.CellType.Text.NumberTranslations.DecimalNumberTranslator decimalNumberTranslator = null;
				if (cultureInfo.Name == "ja-JP")
				{
					switch (format)
					{
						case DecimalGeneralFormat.DBNum1_G:
							decimalNumberTranslator = DBNumFormatTranslatorHelper.CreateDBNum1_JpTranslator();
							break;
						case DecimalGeneralFormat.DBNum2_G:
							decimalNumberTranslator = DBNumFormatTranslatorHelper.CreateDBNum2_JpTranslator();
							break;
						case DecimalGeneralFormat.DBNum3_G:
							decimalNumberTranslator = DBNumFormatTranslatorHelper.CreateDBNum3_JpTranslator();
							break;
						case DecimalGeneralFormat.DBNum4_G:
							decimalNumberTranslator = DBNumFormatTranslatorHelper.CreateDBNum4_JpTranslator();
							break;
					}
				}
				else if (cultureInfo.Name == "zh-CN")
				{
					switch (format)
					{
						case DecimalGeneralFormat.DBNum1_G:
							decimalNumberTranslator = DBNumFormatTranslatorHelper.CreateDBNum1_ChTranslator();
							break;
						case DecimalGeneralFormat.DBNum2_G:
							decimalNumberTranslator = DBNumFormatTranslatorHelper.CreateDBNum2_ChTranslator();
							break;
						case DecimalGeneralFormat.DBNum3_G:
							decimalNumberTranslator = DBNumFormatTranslatorHelper.CreateDBNum3_ChTranslator();
							break;
						case DecimalGeneralFormat.DBNum4_G:
							decimalNumberTranslator = DBNumFormatTranslatorHelper.CreateDBNum4_ChTranslator();
							break;
					}
				}
				if (decimalNumberTranslator != null)
				{
					// The point is set on the translator before Translate, and only this path uses
					// decimalPoint.
					decimalNumberTranslator.DecimalPoint = decimalPoint;
					return decimalNumberTranslator.Translate(value);
				}
			}
			// The fallback ignores decimalPoint and shows the culture's own separator, so 1.5m
			// under de-DE gives "1,5".
			return value.ToString(cultureInfo.NumberFormat);
		}
	}
	
	/// <summary>
	/// Formats decimals with a pattern of the form digits[digits:text]: the bracketed digits are
	/// dropped from the output and text is appended instead. For example, "#,##0[,000:K]" shows
	/// 1234567 as "1,235K" where the decimal separator is '.'. Use Translate only when IsActive is
	/// true.
	/// </summary>
	class MoneyPatternTranslator
	{
		public const char LEFT_BRACKET = '[';
		public const char RIGHT_BRACKET = ']';
		public const char COLON = ':';
		internal const char REQUEST_CHAR = '0';
		internal const char OPTION_CHAR = '#';
		internal const char DECIMALPOINT_CHAR = '.';
		internal const char THOUSAND_CHAR = ',';
		/// <summary>
		/// Its length, 28, equals MAX_LENGTH; ParseFormat pads the integer format with '#' up to
		/// this many places.
		/// </summary>
		internal const string DEFAULT_DIGIT = "############################";
		/// <summary>
		/// Upper bound on digit characters before the colon, with commas and points not counted.
		/// </summary>
		internal const int MAX_LENGTH = 28;
		private string _remainFormat = string.Empty;
		private bool _active;
		private string _decimalPoint = DECIMALPOINT_CHAR.ToString();
		/// <summary>
		/// Offsets where a separator stands, counted from the right end of the format's integer
		/// part with its commas still in it. The offsets are ascending and are set only by a
		/// successful parse.
		/// </summary>
		private int[] _separatorPos;
		private string _separator = THOUSAND_CHAR.ToString();
		/// <summary>
		/// When positive, it is the number of places the value is divided by 10 before rounding to
		/// an integer. When zero or negative, its absolute value is the number of decimals to round
		/// to.
		/// </summary>
		private int _replacePos = -1;
		private string _replaceString = string.Empty;

		/// <summary>
		/// 初始化对象实例
		/// </summary>
		/// <param name="format">格式</param>
		public MoneyPatternTranslator(string format)
		{
			// On failure IsActive is false, and every other field keeps its initial value because
			// each early return comes before any assignment.
			_active = ParseFormat(format);
		}

		/// <summary>
		/// 获取转换是否有效
		/// </summary>
		public bool IsActive
		{
			get
			{
				return _active;
			}
		}

		/// <summary>
		/// 获取或设置小数点
		/// </summary>
		public string DecimalPoint
		{
			get
			{
				return _decimalPoint;
			}
			set
			{
				_decimalPoint = value;
			}
		}

		/// <summary>
		/// 获取或设置千份符
		/// </summary>
		public string Separator
		{
			get
			{
				return _separator;
			}
			set
			{
				_separator = value;
			}
		}

		/// <summary>
		/// 解析格式
		/// </summary>
		/// <param name="format">格式</param>
		/// <returns>若成功返回true否则返回false</returns>
		protected virtual bool ParseFormat(string format)
		{
			if (format == null || format.Length == 0) return false;
			int leftBracketIndex = format.IndexOf(LEFT_BRACKET);
			int rightBracketIndex = format.LastIndexOf(RIGHT_BRACKET);
			int colonIndex = format.IndexOf(COLON);
			// Structure check: a '[' must be present, there must be exactly one ']' and it must be
			// the last character, and the first ':' must lie between them with at least one
			// character after '['. "0[0:X]" passes, while "0[:X]" and "0[0:X]Y" fail.
			if (leftBracketIndex == -1 ||
				rightBracketIndex != format.Length - 1 ||
				colonIndex == -1 ||
				colonIndex <= leftBracketIndex ||
				colonIndex >= rightBracketIndex ||
				format.IndexOf(RIGHT_BRACKET) != rightBracketIndex  ||
				colonIndex - leftBracketIndex <= 1) return false;
			
			// The digit pattern checked is everything before the colon with '[' removed, so
			// bracketed digits count toward MAX_LENGTH and must follow the same rules.
			// "#,##0[,000" becomes "#,##0,000".
			string originalFormat = format.Substring(0, colonIndex);
			originalFormat = originalFormat.Replace(LEFT_BRACKET.ToString(), string.Empty);
			if (!IsValidOriginalFormat(originalFormat))
				return false;

			CalcReplacePos(format, leftBracketIndex, colonIndex);

			// The text between ':' and the final ']'; it may be empty.
			_replaceString = format.Substring(colonIndex + 1, rightBracketIndex - colonIndex - 1);

			//构造剩余的格式化字符串
			_remainFormat = format.Substring(0, leftBracketIndex);
			// Only the part before '[' is rendered, and its integer part, up to the first '.',
			// supplies the separator offsets.
			int pointIndex = _remainFormat.IndexOf(DECIMALPOINT_CHAR);
			string integerFormat = string.Empty;
			if (pointIndex == -1)
			{
				integerFormat = _remainFormat;
			}
			else
			{
				integerFormat = _remainFormat.Substring(0, pointIndex);
			}
			System.Collections.Generic.List<int> separatorPos = new System.Collections.Generic.List<int>();
			// Scanning from the right yields ascending offsets that include the commas to their
			// right. For "#,###,##0" the commas give 3 and 7.
			for (int i = integerFormat.Length - 1; i >= 0; i--)
			{
				if (integerFormat[i] == THOUSAND_CHAR)
				{
					separatorPos.Add(integerFormat.Length - 1 - i);
				}
			}
			
			_separatorPos = new int[separatorPos.Count];
			separatorPos.CopyTo(_separatorPos);

			// Commas are stripped from the format because separators are inserted afterwards at
			// the recorded offsets, not by ToString.
			integerFormat = integerFormat.Replace(THOUSAND_CHAR.ToString(), string.Empty);
			_remainFormat = _remainFormat.Replace(THOUSAND_CHAR.ToString(), string.Empty);

			// Prepends '#' until the integer part has 28 places, so "###0" gets 24 more.
			for (int i = 0; i < DEFAULT_DIGIT.Length - integerFormat.Length; i++)
				_remainFormat = OPTION_CHAR + _remainFormat;
			
			return true;
		}

		private void CalcReplacePos(string format, int leftBracket, int colon)
		{
			int pointIndex = format.IndexOf('.', 0, colon);
			// A '.' before '[' gives a value of zero or less. For "0.0[0:X]" (point at 1, bracket
			// at 3) it is 1-3+1 = -1, so Translate rounds to one decimal.
			if (pointIndex != -1)
			{
				_replacePos = (pointIndex < leftBracket ? pointIndex - leftBracket + 1 : pointIndex - leftBracket - 1);
				// A '.' inside the brackets counts the characters between '[' and the point, less
				// commas. For "0[.00:X]" that is 2-1-1 = 0.
				if (pointIndex > leftBracket)
				{
					string sub = format.Substring(leftBracket+1, pointIndex - leftBracket);
					int thousandCharCount = 0;
					for (int i=0; i<sub.Length; i++)
					{
						if (sub[i] == THOUSAND_CHAR)
						{
							thousandCharCount++;
						}
					}
					_replacePos = _replacePos - thousandCharCount;
				}
			}
			else
			{
				// Without a '.', every digit between '[' and ':' is shifted off. For
				// "#,##0[,000:K]" that is 10-5-1 = 4 characters minus one comma = 3, a division by
				// 1000.
				_replacePos = colon - leftBracket -1;
				string sub = format.Substring(leftBracket+1, colon - leftBracket);
				int thousandCharCount = 0;
				for (int i=0; i<sub.Length; i++)
				{
					if (sub[i] == THOUSAND_CHAR)
					{
						thousandCharCount++;
					}
				}
				_replacePos = _replacePos - thousandCharCount;
			}
		}

		private string InsertSeparators(string text)
		{
			// A null text becomes empty, and an empty Separator disables grouping. Offsets are
			// applied smallest first, and each insert lengthens the text, which is why the offsets
			// count commas: "1234567" with 3 and 7 becomes "1234,567" and then "1,234,567".
			text = (text == null ? string.Empty : text);
			if (Separator == string.Empty)
				return text;
			for (int i = 0; i < _separatorPos.Length; i++)
			{
				// Stops at the first offset outside the text, so short numbers get fewer
				// separators and digits left of the last recorded offset get none.
				if (_separatorPos[i] >= text.Length)
					break;
				text = text.Insert(text.Length - _separatorPos[i], Separator);
			}
			return text;
		}


		/// <summary>
		/// 判断输入的格式是否有效
		/// </summary>
		/// <returns>是则返回true, 否则返回false</returns>
		private bool IsValidOriginalFormat(string originalFormat)
		{
			// Only digit characters are counted; more than 28 is rejected.
			if ( originalFormat.Replace(THOUSAND_CHAR.ToString(), string.Empty).Replace(DECIMALPOINT_CHAR.ToString(), string.Empty).Length > MAX_LENGTH)
			{
				return false;
			}

			int pointIndex = originalFormat.IndexOf(DECIMALPOINT_CHAR);
			// A pattern ending in '.' is rejected. Otherwise the text before the first '.' must
			// pass the integer rules and the rest the decimal rules, so a second '.' fails as an
			// unknown character.
			if (pointIndex == originalFormat.Length - 1 )
				return false;
			bool validPattern = false;
			if (pointIndex == -1)
			{
				validPattern = AnalyseIntegerFormat(originalFormat);
			}
			else
			{
				validPattern = AnalyseIntegerFormat(originalFormat.Substring(0, pointIndex));
				validPattern &= AnalyseDecimalFormat(originalFormat.Substring(pointIndex+1));
			}
			return validPattern;
		}

		/// <summary>
		/// 格式化一个数值为字符串
		/// </summary>
		/// <param name="value">需要格式化的数值</param>
		public string Translate(Decimal value)
		{
			// The separator offsets exist only after a successful parse. Scaling comes first: a
			// positive _replacePos divides by 10 that many times and rounds to an integer, and
			// otherwise the value is rounded to -_replacePos decimals with the framework's Round.
			decimal decValue = value;
			string finalResult = string.Empty;
			if (_replacePos <= 0) decValue = GrapeCity.Framework.Spread.InputMan.CellType.Mathematics.Math.Round(decValue, Math.Abs(_replacePos));
			else
			{
				for (int i=0; i<_replacePos; i++)
				{
					decValue = decValue/(new Decimal(10));
				}
				decValue = GrapeCity.Framework.Spread.InputMan.CellType.Mathematics.Math.Round(decValue, 0);
			}

			int pointIndex = _remainFormat.IndexOf('.');

			// Zero under a custom format ending in '#' gives an empty string in .NET, so "0" is
			// used instead.
			if (decValue == Decimal.Zero)
				if (_remainFormat.EndsWith(OPTION_CHAR.ToString()))
					finalResult = '0'.ToString();
				else
					finalResult = decValue.ToString(_remainFormat, CultureInfo.CurrentCulture);
			else
				finalResult = decValue.ToString(_remainFormat, CultureInfo.CurrentCulture);
			// The integer part is the text before the current culture's currency decimal
			// separator; it is replaced by a copy with separators inserted.
			int decimalSeparator = finalResult.IndexOf(CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator);
			string integer = string.Empty;
			if (decimalSeparator != -1)
			{
				integer = finalResult.Substring(0, decimalSeparator);
			}
			else
			{
				integer = finalResult;
			}
			if (!string.IsNullOrEmpty(integer))
			{
				finalResult = finalResult.Replace(integer, InsertSeparators(integer));
			}

			// A rendered format ending in '.' keeps the point explicitly, so "0.[0:X]" shows 12 as
			// "12.X".
			if (pointIndex == _remainFormat.Length - 1)
			{
				finalResult += DecimalPoint;
			}

			// The culture's currency decimal separator is swapped for DecimalPoint, then the
			// replacement text is appended.
			return finalResult.Replace(CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator, DecimalPoint) + _replaceString;
		}

		/// <summary>
		/// 判断一个指定的整数格式是否有效
		/// </summary>
		/// <param name="pattern">格式</param>
		/// <returns>有效返回true, 否则返回false</returns>
		internal bool AnalyseIntegerFormat(string pattern)
		{
			// Empty is valid. Only '#', '0' and ',' are accepted, every '#' must come before the
			// first '0', and a ',' may not start, end or follow another ','. "#,##0" passes, while
			// "0#" and "#,,0" fail.
			if (pattern == null || pattern.Length == 0) {return true;}
			int requestCount = 0;
			int optionCount = 0;
			int thousandCount = 0;
			bool isFirstCharCode = true;
			for (int index=0; index<pattern.Length; index++)
			{
				switch (pattern[index])
				{
					case OPTION_CHAR:
						if (requestCount != 0)
							return false;
						optionCount++;
						isFirstCharCode = false;
						break;
					case REQUEST_CHAR:
						requestCount++;
						isFirstCharCode = false;
						break;
					case THOUSAND_CHAR:
						if (isFirstCharCode)
							return false;
						isFirstCharCode = true;
						thousandCount++;
						break;
					default:
						return false;
				}
			}
			if (isFirstCharCode)
				return false;
			return true;
		}
		
		/// <summary>
		/// 判断一个指定的小数格式是否有效
		/// </summary>
		/// <param name="pattern">格式</param>
		/// <returns>有效返回true, 否则返回false</returns>
		internal bool AnalyseDecimalFormat( string pattern)
		{
			// Empty is valid. Only '0' and '#' are accepted, with every '0' before the first '#',
			// so "00#" passes and "#0" fails.
			if (pattern == null || pattern.Length == 0) {return true;}
			int requestCharCount = 0;
			int optionCharCount = 0;
			for (int index=0; index<pattern.Length; index++)
			{
				switch (pattern[index])
				{
					case OPTION_CHAR:
						optionCharCount++;
						break;
					case REQUEST_CHAR:
						if (optionCharCount != 0)						
							return false;
						requestCharCount++;
						break;
					default:
						return false;
				}
			}
			return true;
		}

	}

	/// <summary>
	/// Offers a drop-down of the patterns returned by SR.GetString for the date key, split at each
	/// ';'. Exclusivity is left to the base, so other typed strings are accepted too.
	/// </summary>
	class DateSystemFormatDisplayFieldTypeConverter : TypeConverter
	{
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}
		
		public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			StandardValuesCollection standardValuesCollection = new StandardValuesCollection(SR.GetString("FormatList.DateSystemFormatDisplayField.Pattern").Split(';'));
			return standardValuesCollection;
		}
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof(string)) return true;
			return base.CanConvertFrom (context, sourceType);
		}
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			// Strings pass through unchanged with no check against the list; other types are left
			// to the base converter.
			if (value.GetType() == typeof(string))return value;
			return base.ConvertFrom (context, culture, value);
		}
	}

	/// <summary>
	/// Behaves like the date converter, with the list taken from the number money pattern key.
	/// </summary>
	class NumberMoneyPatternDisplayFieldTypeConverter : TypeConverter
	{
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}
		
		public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			StandardValuesCollection standardValuesCollection = new StandardValuesCollection(SR.GetString("FormatList.NumberMoneyPatternDisplayField.Pattern").Split(';'));
			return standardValuesCollection;
		}
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof(string)) return true;
			return base.CanConvertFrom (context, sourceType);
		}
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value.GetType() == typeof(string))return value;
			return base.ConvertFrom (context, culture, value);
		}
	}
}
