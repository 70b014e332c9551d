/*
 * Wraps a CLR object of type T so the calc engine can read it both as a rich value with named
 * fields and as a single primitive value. The static constructor reflects once per closed T over
 * its readable, browsable public properties. It builds the field name arrays, a display-name
 * lookup and a getter cache that is filled lazily, and it picks a default field whose type decides
 * the primitive value type. Instance members read fields through GetValue, which compiles and
 * caches getter delegates. Serialization, comparison, media and attribute queries go to the
 * wrapped instance or to typeof(T).
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.Serialization;

namespace GrapeCity.CalcEngine
{
	/// <summary>
	/// Represents a CLR object as a rich data.
	/// </summary>
	/// <typeparam name="T">
	/// The type of the wrapped CLR object.
	/// </typeparam>
	[System.Serializable]
	public sealed class RichValue<T> : IRichValue, IReadonlyPrimitiveValue, ISerializable, GrapeCity.Spreadsheet.IMedia, System.IComparable, System.IComparable<RichValue<T>>, System.Reflection.ICustomAttributeProvider
	{
		/// <summary>
		/// Keys in the SerializationInfo. GetObjectData writes these three names and the
		/// serialization constructor reads them, so renaming one breaks round trips of stored data.
		/// </summary>
		private const string _valueSerializedField = "v";
		private const string _tagSerializedField = "tag";
		private const string _showDetailsIconSerializedField = "ico";

		//==========================================================
		// static

		static RichValue()
		{
			// Runs once per closed generic type, so every RichValue<T> with the same T shares all
			// the reflection results below.
			var type = typeof(T);

			_isIComparable = typeof(System.IComparable).IsAssignableFrom(type);
			_isIComparable_T = typeof(System.IComparable<T>).IsAssignableFrom(type);

			// T counts as serializable when it implements ISerializable or carries [Serializable];
			// GetObjectData stores the wrapped value only in that case.
			_isSerializable = typeof(ISerializable).IsAssignableFrom(type)
				|| type.GetCustomAttribute(typeof(SerializableAttribute)) != null;

			var properties = type.GetProperties();

			if (properties != null)
			{
				// Keyed by display name rather than property name, so TryGetFieldValue(string)
				// matches the DisplayName text when one is set.
				_fieldNameToIndex = new Dictionary<string, int>(StringComparer.Ordinal);

				var len = properties.Length;
				DynamicArray<string> tmpNames = new DynamicArray<string>(len);
				DynamicArray<string> tmpDisplayNames = new DynamicArray<string>(len);

				int fieldCount = 0;
				// The field index counts only kept properties. Example: properties A with
				// [Browsable(false)], B, and C with [DisplayName("Cee")] give _propNames {B, C},
				// _propDisplayNames {B, Cee} and the lookup {B:0, Cee:1}.
				for (int i = 0; i < len; i++)
				{
					var prop = properties[i];

					BrowsableAttribute browsable = (BrowsableAttribute)prop.GetCustomAttribute(typeof(BrowsableAttribute), false);
					if (browsable != null && !browsable.Browsable)
					{
						// ブラウザブルでないのは除外
						continue;
					}
					if (!prop.CanRead)
					{
						// 読み取り出来ないのは除外
						continue;
					}

					var name = prop.Name;
					tmpNames.Add(name);

					DisplayNameAttribute displayName = (DisplayNameAttribute)prop.GetCustomAttribute(typeof(DisplayNameAttribute), false);
					if (displayName != null)
					{
						tmpDisplayNames.Add(name = displayName.DisplayName);
					}
					else
					{
						tmpDisplayNames.Add(name);
					}

					// Dictionary.Add throws on a duplicate key, so two properties that share a
					// display name make the type initializer fail.
					_fieldNameToIndex.Add(name, fieldCount++);
				}

				_propNames = tmpNames.ToArray();
				_propDisplayNames = tmpDisplayNames.ToArray();
				// One slot per field, filled on first read by GetValue, which also uses this array
				// as its lock object.
				_getters = new System.Func<T, object>[fieldCount];

				_fieldCount = fieldCount;
				// With no fields, the default index and data type keep their initial values.
				if (fieldCount == 0)
					return;

				_defaultFieldIndex = 0;

				// A [DefaultMember] on the type selects the default field by property name;
				// without one, the first kept field is the default.
				DefaultMemberAttribute defaultMember = (DefaultMemberAttribute)type.GetCustomAttribute(typeof(DefaultMemberAttribute), true);
				if (defaultMember != null)
				{
					var defMemberName = defaultMember.MemberName;
					for (int i = 0; i < fieldCount; i++)
					{
						if (_propNames[i] == defMemberName)
						{
							_defaultFieldIndex = i;
							break;
						}
					}
				}

				PropertyInfo prop2 = properties[_defaultFieldIndex];

				// A CellValueDataTypeAttribute on the default property overrides the type that
				// would be inferred from its CLR type below.
				var dataType = (CellValueDataTypeAttribute)prop2.GetCustomAttribute(typeof(CellValueDataTypeAttribute), true);
				if (dataType != null)
				{
					_defaultDataType = dataType._type;
					return;
				}

				type = prop2.PropertyType;

				// An enum reports the type code of its underlying type, which is why the Byte case
				// tests for CalcError before byte. Example: an int property gives Number and a
				// DateTime gives Date, while TimeSpan has no type code of its own, reaches the
				// default branch and gives Time.
				switch (Type.GetTypeCode(type))
				{
					case TypeCode.Empty:
						_defaultDataType = PrimitiveValueType.Empty;
						return;

					case TypeCode.Boolean: // Logical
						if (type == typeof(bool))
						{
							_defaultDataType = PrimitiveValueType.Logical;
							return;
						}
						break;

					case TypeCode.Char: // Text
						if (type == typeof(char))
						{
							_defaultDataType = PrimitiveValueType.Text;
							return;
						}
						break;

					case TypeCode.String: // Text
						if (type == typeof(string))
						{
							_defaultDataType = PrimitiveValueType.Text;
							return;
						}
						break;

					case TypeCode.SByte: // Number
						if (type == typeof(sbyte)) // excelの構造的に、bytes は Error
						{
							_defaultDataType = PrimitiveValueType.Number;
							return;
						}
						break;

					case TypeCode.Byte:  // Error
						if (type == typeof(CalcError))
						{
							_defaultDataType = PrimitiveValueType.Error;
							return;
						}
						// Number
						if (type == typeof(byte))
						{
							_defaultDataType = PrimitiveValueType.Number;
							return;
						}
						break;

					case TypeCode.Int16:
						if (type == typeof(short))
						{
							_defaultDataType = PrimitiveValueType.Number;
							return;
						}
						break;

					case TypeCode.UInt16:
						if (type == typeof(ushort))
						{
							_defaultDataType = PrimitiveValueType.Number;
							return;
						}
						break;

					case TypeCode.Int32:
						if (type == typeof(int))
						{
							_defaultDataType = PrimitiveValueType.Number;
							return;
						}
						break;

					case TypeCode.UInt32:
						if (type == typeof(uint))
						{
							_defaultDataType = PrimitiveValueType.Number;
							return;
						}
						break;

					case TypeCode.Int64:
						if (type == typeof(long))
						{
							_defaultDataType = PrimitiveValueType.Number;
							return;
						}
						break;

					case TypeCode.UInt64:
						if (type == typeof(ulong))
						{
							_defaultDataType = PrimitiveValueType.Number;
							return;
						}
						break;

					case TypeCode.Single:
						if (type == typeof(float))
						{
							_defaultDataType = PrimitiveValueType.Number;
							return;
						}
						break;

					case TypeCode.Double:
						if (type == typeof(double))
						{
							_defaultDataType = PrimitiveValueType.Number;
							return;
						}
						break;

					case TypeCode.Decimal:
						if (type == typeof(decimal))
						{
							_defaultDataType = PrimitiveValueType.Number;
							return;
						}
						break;

					case TypeCode.DateTime:
						if (type == typeof(DateTime))
						{
							_defaultDataType = PrimitiveValueType.Date;
							return;
						}
						break;

					default:
						if (type == typeof(TimeSpan))
						{
							_defaultDataType = PrimitiveValueType.Time;
							return;
						}
						break;
				}

				// Reached for any property type not matched above, such as a nested object or an
				// enum other than CalcError.
				_defaultDataType = PrimitiveValueType.Any;
			}
		}

		//==========================================================
		// ISerializable

		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Each part is written only when it can be restored: the value only for a serializable
			// T, the tag only if its runtime type is serializable, and ShowDetailsIcon only when
			// it has a value.
			if (_isSerializable)
			{
				info.AddValue(_valueSerializedField, _instance, typeof(T));
			}

			object tag = this.Tag;

			if (tag != null)
			{
				if (tag is ISerializable || tag.GetType().GetCustomAttribute(typeof(SerializableAttribute)) != null)
				{
					info.AddValue(_tagSerializedField, tag);
				}
			}

			if (this.ShowDetailsIcon != null)
			{
				info.AddValue(_showDetailsIconSerializedField, ShowDetailsIcon.Value);
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="RichValue&lt;T&gt;"/> class.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public RichValue(SerializationInfo info, StreamingContext context)
		{
			// Entries are matched by name and unknown names are ignored, so any part that is
			// absent leaves the instance value, Tag or ShowDetailsIcon at its default.
			foreach (var entry in info)
			{
				switch (entry.Name)
				{
					case _valueSerializedField:
						_instance = (T)entry.Value;
						break;

					case _tagSerializedField:
						this.Tag = entry.Value;
						break;

					case _showDetailsIconSerializedField:
						this.ShowDetailsIcon = (bool)entry.Value;
						break;
				}
			}
		}

		//==========================================================
		// instance method

		/// <summary>
		/// Initializes a new instance of the <see cref="RichValue&lt;T&gt;"/> class.
		/// </summary>
		public RichValue(T obj, object tag = null)
		{
			_instance = obj;
			this.Tag = tag;
		}

		/// <summary>
		/// Tag
		/// </summary>
		public object Tag
		{
			get
			{
				return _tag;
			}
			private set
			{
				_tag = value;
			}
		}

		/// <summary>
		/// ShowDetailsIcon
		/// </summary>
		public bool? ShowDetailsIcon
		{
			get
			{
				return _showDetailsIcon;
			}
			set
			{
				_showDetailsIcon = value;
			}
		}

		//==========================================================
		// IRichValue

		/// <summary>
		/// Gets the number of fields.
		/// </summary>
		public int FieldCount
		{
			get
			{
				return _fieldCount;
			}
		}

		/// <summary>
		/// Returns the name of the field at the specified index.
		/// </summary>
		public string GetFieldName(int index)
		{
			return _propDisplayNames[index];
		}

		/// <summary>
		/// Gets the value of the field with the specified name.
		/// </summary>
		public bool TryGetFieldValue(string name, out object value)
		{
			int fieldIndex;
			// The name is compared ordinally against display names; a miss sets value to null and
			// returns false.
			if (_fieldNameToIndex.TryGetValue(name, out fieldIndex))
			{
				value = GetValue(fieldIndex);
				return true;
			}

			value = null;
			return false;
		}

		/// <summary>
		/// Stores the value of the field at the specified index into a <see cref="CellValue"/>.
		/// </summary>
		public bool TryGetFieldValue(int index, ref CellValue result)
		{
			// An out-of-range index, including a negative one, returns false and leaves result
			// untouched.
			if (index >= 0 && index < _fieldCount)
			{
				result.SetValue(GetValue(index), true);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Stores the value of the field at the specified index into a primitive value.
		/// </summary>
		public bool TryGetFieldValue(int index, IPrimitiveValue result)
		{
			if (index >= 0 && index < _fieldCount)
			{
				result.SetValue(GetValue(index), true);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Determines whether the specified rich value has the same fields.
		/// </summary>
		public bool IsSameField(IRichValue value)
		{
			// The same closed type means the same field list, because fields come from the static
			// reflection of T.
			return value is RichValue<T>;
		}

		private object GetValue(int fieldIndex)
		{
			// A null instance yields null for every field without touching the getter cache.
			if (ReferenceEquals(_instance, null))
			{
				return null;
			}

			var getter = _getters[fieldIndex];
			if (getter == null)
			{
				// Double-checked: the unlocked read avoids taking the lock once a getter exists,
				// and the second read under the lock stops two threads from both compiling and
				// storing a delegate for the same slot.
				lock (_getters)
				{
					getter = _getters[fieldIndex];

					if (getter == null)
					{
						var type = typeof(T);

						// Builds and compiles x => (object)x.Prop using the real property name,
						// not the display name; the Convert boxes value-type results.
						var parameter = System.Linq.Expressions.Expression.Parameter(type);
						getter = System.Linq.Expressions.Expression.Lambda<System.Func<T, object>>(
							System.Linq.Expressions.Expression.Convert(
								System.Linq.Expressions.Expression.Call(
									parameter,
									type.GetProperty(_propNames[fieldIndex]).GetGetMethod()),
								typeof(object)),
							parameter).Compile();

						_getters[fieldIndex] = getter;
					}
				}
			}

			return getter(_instance);
		}

		//==========================================================
		// IMedia

		string GrapeCity.Spreadsheet.IMedia.ContentType
		{
			get
			{
				// Media content comes from the wrapped instance when it implements IMedia;
				// otherwise both members return null.
				GrapeCity.Spreadsheet.IMedia media = _instance as GrapeCity.Spreadsheet.IMedia;
				return media != null ? media.ContentType : null;
			}
		}

		global::System.IO.Stream GrapeCity.Spreadsheet.IMedia.Data
		{
			get
			{
				GrapeCity.Spreadsheet.IMedia media = _instance as GrapeCity.Spreadsheet.IMedia;
				return media != null ? media.Data : null;
			}
		}

		//==========================================================
		// IReadonlyPrimitiveValue

		PrimitiveValueType IReadonlyPrimitiveValue.ValueType
		{
			get
			{
				// A null instance reads as Empty; any other instance of T reports the same type,
				// chosen from the default field by the static constructor.
				if (!object.ReferenceEquals(_instance, null))
				{
					return _defaultDataType;
				}

				return PrimitiveValueType.Empty;
			}
		}

		DateTime IReadonlyPrimitiveValue.GetDate(IEvaluationContext context, bool catchError)
		{
			// These getters unbox the default field directly, so callers are expected to check
			// ValueType first: a mismatched type throws InvalidCastException, and a null field
			// value also throws.
			return (DateTime)GetValue(_defaultFieldIndex);
		}

		CalcError IReadonlyPrimitiveValue.GetError(IEvaluationContext context)
		{
			return (CalcError)GetValue(_defaultFieldIndex);
		}

		bool IReadonlyPrimitiveValue.GetLogical(IEvaluationContext context, bool catchError)
		{
			return (bool)GetValue(_defaultFieldIndex);
		}

		double IReadonlyPrimitiveValue.GetNumber(IEvaluationContext context, bool catchError)
		{
			object obj = GetValue(_defaultFieldIndex);
			// Fast path for a double default field. Other values go through
			// CalcHelper.TryConvertToNumber, with the 1904 and date-compatibility flags set to
			// false when no context is given.
			if (obj is double)
			{
				return (double)obj;
			}

			if (CalcHelper.TryConvertToNumber(obj, context != null && context.Date1904, context != null && context.ExcelDateTimeCompatible, out var final))
			{
				return final;
			}

			// With catchError the failure is reported as CalcError.Number on the context and 0 is
			// returned; without it, NaN marks the failure.
			if (catchError)
			{
				context.Error = CalcError.Number;
				return 0;
			}

			return double.NaN;
		}

		string IReadonlyPrimitiveValue.GetText(IEvaluationContext context, bool catchError)
		{
			// A null field value yields null rather than an empty string.
			return GetValue(_defaultFieldIndex)?.ToString();
		}

		object IReadonlyPrimitiveValue.GetObject(IEvaluationContext context, bool catchError)
		{
			return GetValue(_defaultFieldIndex);
		}

		TimeSpan IReadonlyPrimitiveValue.GetTime(IEvaluationContext context, bool catchError)
		{
			return (TimeSpan)GetValue(_defaultFieldIndex);
		}

		//==========================================================
		// object

		/// <summary>
		/// Returns the string representation of the wrapped object.
		/// </summary>
		public override string ToString()
		{
			// Unlike GetText, a null instance gives an empty string here.
			return _instance != null ? _instance.ToString() : "";
		}

		//==========================================================
		// IComparable

		int System.IComparable.CompareTo(object o)
		{
			// Any argument that is not a RichValue<T>, including null, compares as equal.
			RichValue<T> val = o as RichValue<T>;
			if (val != null)
			{
				return this.CompareTo(val);
			}

			return 0;
		}

		/// <summary>
		/// Compares this instance with the specified <see cref="RichValue&lt;T&gt;"/>.
		/// </summary>
		public int CompareTo(RichValue<T> other)
		{
			// similar Excel
			if (_isIComparable_T)
			{
				// Comparison prefers IComparable<T>, then the non-generic IComparable, then
				// reference identity; a null other is compared as default(T) or null.
				if (!ReferenceEquals(_instance, null))
				{
					return ((System.IComparable<T>)_instance).CompareTo(other != null ? other._instance : default(T));
				}
				else
				{
					return other != null ? -((IComparable<T>)other._instance).CompareTo(default(T)) : 0;
				}
			}

			// though not similar
			if (_isIComparable)
			{
				if (!ReferenceEquals(_instance, null))
				{
					return ((IComparable)_instance).CompareTo(other != null ? other._instance : null);
				}
				else
				{
					return other != null ? -((IComparable)other).CompareTo(null) : 0;
				}
			}

			// similar Excel
			if (!ReferenceEquals(_instance, other != null ? other._instance : default(T)))
				return -1;
			// When T has no comparison interface, two different instances order as -1 whichever
			// way they are compared, and only the same reference or two nulls give 0.
			return 0;
		}

		//==========================================================
		// ICustomAttributeProvider

		object[] System.Reflection.ICustomAttributeProvider.GetCustomAttributes(System.Type attributeType, bool inherit)
		{
			// Attribute queries report the attributes of T itself, not those of RichValue<T>.
			System.Type origin = typeof(T);
			return origin.GetCustomAttributes(attributeType, inherit);
		}

		object[] System.Reflection.ICustomAttributeProvider.GetCustomAttributes(bool inherit)
		{
			System.Type origin = typeof(T);
			return origin.GetCustomAttributes(inherit);
		}

		bool System.Reflection.ICustomAttributeProvider.IsDefined(System.Type attributeType, bool inherit)
		{
			System.Type origin = typeof(T);
			return origin.IsDefined(attributeType, inherit);
		}

		/// <summary>
		/// Only the static constructor writes the static state below, apart from the _getters slots
		/// that GetValue fills lazily.
		/// </summary>
		private static int _fieldCount;

		private static string[] _propNames;
		private static string[] _propDisplayNames;
		private static System.Func<T, object>[] _getters;
		private static Dictionary<string, int> _fieldNameToIndex;
		private static int _defaultFieldIndex;
		private static PrimitiveValueType _defaultDataType;

		private static bool _isSerializable;
		private static bool _isIComparable;
		private static bool _isIComparable_T;

		/// <summary>
		/// Per-instance state: the wrapped object, a tag set only at construction or
		/// deserialization, and the nullable icon flag.
		/// </summary>
		private T _instance;
		private object _tag;
		private bool? _showDetailsIcon;
	}
}
