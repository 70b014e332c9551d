/*
 * Exposes an enumerable of plain objects as a forward-only data reader whose columns are property
 * names resolved by reflection. The constructor peeks at the first item to fix the item type and
 * HasRows, and Read then hands out items one step behind the enumerator. Each column name must
 * first go through GetOrdinal: BuildUpOrdinal records an OrdinalMapEntry2 for it, and
 * GetFieldType, GetName and GetValue look that entry up by ordinal. GetValue reads a property
 * directly, walks a property path, returns the item itself, or wraps the value in ValueConverter
 * when the property carries a TypeConverterAttribute.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using GrapeCity.BI.Data.DataProviders;
using GrapeCity.BI.Data.DataProviders.ObjectDataSource;

namespace GrapeCity.QuaveRen.Core.DataProviders.Compression
{
	/// <summary>
	/// Describes one resolved column. PropertyOnly entries use Property, NestedProperty entries use
	/// the NestedProperties path, and BaseObjectOnly entries use neither. Name keeps the text that
	/// was passed to GetOrdinal.
	/// </summary>
	internal struct OrdinalMapEntry2
	{
		private readonly OrdinalMapKind _kind;
		private readonly PropertyInfo _property;
		private readonly PropertyInfo[] _propertyPath;
		private readonly string _fieldName;

		public OrdinalMapEntry2(OrdinalMapKind kind, PropertyInfo property, PropertyInfo[] propertyPath, string fieldName)
		{
			_kind = kind;
			_property = property;
			_propertyPath = propertyPath;
			_fieldName = fieldName;
		}

		public OrdinalMapKind Kind
		{
			get { return _kind; }
		}

		public PropertyInfo Property
		{
			get { return _property; }
		}

		public PropertyInfo[] NestedProperties
		{
			get { return _propertyPath; }
		}

		public string Name
		{
			get { return _fieldName; }
		}
	}

	internal sealed class ObjectDataReader : DbDataReader
	{
		/// <summary>
		/// Returned for a property that has no getter; such ordinals never enter _ordinalMap, so
		/// GetFieldType answers object and GetValue answers null before any lookup.
		/// </summary>
		private const int UnmatchedOrdinal = -2;

		private IEnumerator _itr;
		private bool _endReached;
		/// <summary>
		/// Per-property cache of the converter chosen by NeedsConversion; a null value means the
		/// property is read as is.
		/// </summary>
		private Dictionary<PropertyInfo, TypeConverter> _propertyConverters = new Dictionary<PropertyInfo, TypeConverter>();
		/// <summary>
		/// Name-to-ordinal cache, UnmatchedOrdinal results included, so each name is resolved by
		/// reflection only once.
		/// </summary>
		private IDictionary<string, int> _ordinalCache = new Dictionary<string, int>();
		/// <summary>
		/// Ordinal-to-entry map filled by BuildUpOrdinal; keys run 1, 2, 3 in the order that new
		/// names are first resolved.
		/// </summary>
		private IDictionary<int, OrdinalMapEntry2> _ordinalMap= new Dictionary<int, OrdinalMapEntry2>();
		private object _currentObject;
		private readonly Type _itemType;
		private readonly int _depth;
		private readonly bool _isClosed;
		private readonly int _recordsAffected;
		private readonly bool _hasRows;

		public ObjectDataReader(IEnumerable dataList)
		{
			if (dataList == null)
			{
				throw new ArgumentNullException(nameof(dataList));
			}

			_itr = dataList.GetEnumerator();

			// A null enumerator makes the reader behave as empty: Read returns false and _itemType
			// stays null, so the metadata methods fall back to their no-type answers.
			if (_itr == null)
			{
				_endReached = true;
				Trace.TraceInformation(ResourceStrings.GetString(21827));
				return;
			}

			// The enumerator is advanced once here so the first item can fix _itemType and
			// HasRows; as a result, Read works one item behind the enumerator.
			_endReached = !_itr.MoveNext();
			_hasRows = !_endReached;

			if (!_endReached)
			{
				// Only the first item's runtime type is used; every later item is read through
				// property metadata of this type.
				_itemType = _itr.Current.GetType();
			}
		}

		public override bool NextResult()
		{
			throw new NotImplementedException();
		}

		public override bool Read()
		{                         
			if (_endReached)
			{
				return false;
			}

			// Example with items a and b: the constructor left Current at a. The first Read takes
			// a and moves to b. The second takes b, finds the end and sets _endReached. The third
			// returns false.
			_currentObject = _itr.Current;
			_endReached = !_itr.MoveNext();
			return true;
		}

		public override int Depth
		{
			get
			{
				return _depth;
			}
		}

		public override bool IsClosed
		{
			get
			{
				return _isClosed;
			}
		}

		public override int RecordsAffected
		{
			get
			{
				return _recordsAffected;
			}
		}

		public override string GetDataTypeName(int ordinal)
		{
			throw new NotImplementedException();
		}

		public override IEnumerator GetEnumerator()
		{
			throw new NotImplementedException();
		}

		public override Type GetFieldType(int ordinal)
		{
			if (_itemType == null)
			{
				Trace.TraceInformation(ResourceStrings.GetString(21982));
				return typeof(object);
			}

			// An unmatched ordinal is answered with object before the map lookup, because it is
			// never stored in _ordinalMap.
			if (ordinal == UnmatchedOrdinal)
			{
				Trace.TraceWarning(ResourceStrings.GetString(22026));
				return typeof(object);
			}

			OrdinalMapEntry2 omd;
			if (!_ordinalMap.TryGetValue(ordinal, out omd))
			{
				throw new ArgumentOutOfRangeException("ordinal", "ordinal: " + ordinal + " not in internal ordinal map");
			}

			// For a path such as "Engine.Power" the type is that of the last segment;
			// BaseObjectOnly falls to default and reports the item type itself.
			switch (omd.Kind)
			{
				case OrdinalMapKind.PropertyOnly:
					return omd.Property.PropertyType;

				case OrdinalMapKind.NestedProperty:
					return omd.NestedProperties[omd.NestedProperties.Length - 1].PropertyType;

				default:
					return _itemType;
			}
		}

		public override string GetName(int ordinal)
		{
			if (_itemType == null)
			{
				Trace.TraceInformation(ResourceStrings.GetString(22156));
				return string.Empty;
			}

			OrdinalMapEntry2 omd;
			// Unlike GetFieldType, this has no UnmatchedOrdinal shortcut, so -2 ends in
			// ArgumentOutOfRangeException.
			if (!_ordinalMap.TryGetValue(ordinal, out omd))
			{
				throw new ArgumentOutOfRangeException("ordinal", "ordinal: " + ordinal + " not in internal ordinal map");
			}

			return omd.Name;
		}

		public override int GetValues(object[] values)
		{
			throw new NotImplementedException();
		}

		public override bool IsDBNull(int ordinal)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Gets the column ordinal, given the name of the column.
		/// </summary>
		/// <param name="name">
		/// The specified name may be simple (property name only) or qualified
		/// (property names joined with period character).
		/// For the case where:
		/// (1) obj is of type Car
		/// (2) the property name "Wheels" is wanted,
		/// (3) the Wheels property is of type Wheel[], and
		/// (4) each Wheel has a String Width property
		/// the qualified name "Wheels.Width" may be provided.
		/// </param>
		public override int GetOrdinal(string name)
		{
			// With no item type (an empty source or a null enumerator), -1 is returned, a value
			// that no map entry uses.
			if (_itemType == null)
			{
				Trace.TraceInformation(ResourceStrings.GetString(22312));
				return -1;
			}

			if (name == null)
			{
				throw new ArgumentNullException("name");
			}

			// Return a cached ordinal if any, to speed up subsequent calls
			int cachedOrdinal;
			if (_ordinalCache.TryGetValue(name, out cachedOrdinal))
			{
				return cachedOrdinal;
			}

			// Now, build up cache
			int o = BuildUpOrdinal(name);
			// The result is stored even when it is UnmatchedOrdinal, so a property without a
			// getter is traced and resolved only once.
			_ordinalCache[name] = o;
			return o;
		}

		public override bool GetBoolean(int ordinal)
		{
			throw new NotImplementedException();
		}

		public override byte GetByte(int ordinal)
		{
			throw new NotImplementedException();
		}

		public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
		{
			throw new NotImplementedException();
		}

		public override char GetChar(int ordinal)
		{
			throw new NotImplementedException();
		}

		public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length)
		{
			throw new NotImplementedException();
		}

		public override Guid GetGuid(int ordinal)
		{
			throw new NotImplementedException();
		}

		public override Int16 GetInt16(int ordinal)
		{
			throw new NotImplementedException();
		}

		public override Int32 GetInt32(int ordinal)
		{
			throw new NotImplementedException();
		}

		public override Int64 GetInt64(int ordinal)
		{
			throw new NotImplementedException();
		}

		public override DataTable GetSchemaTable()
		{
			throw new NotImplementedException();
		}

		#region Private Methods

		/// <summary>
		/// Descends into the structure of a TypeInfo and stores the
		/// ordinal numbers and their associated field names (that is, property paths).
		/// </summary>
		/// <returns>
		/// actual ordinal value that was created. A negative value indicates
		/// failure.
		/// </returns>
		private int BuildUpOrdinal(string fieldName)
		{
			// Create an internal ordinal map from a property path

			OrdinalMapEntry2 omd;
			// No dot means a single name: either the item type's own Name, which selects the whole
			// item, or one property of that type.
			int idx = fieldName.IndexOf('.');
			if (idx == -1)
			{
				// It's a simple type, primitive or not
				if (_itemType.Name == fieldName)
				{
					// If the name is the same with the type name itself, that means
					// obj itself is a IEnumerable<>
					// And the caller wants Type-based access to its elements
					omd = new OrdinalMapEntry2(OrdinalMapKind.BaseObjectOnly, null, null, fieldName);
				}
				else
				{
					// Public static and instance properties are both searched. A missing name
					// throws InvalidFieldNameException, while a property without a getter returns
					// UnmatchedOrdinal and adds no map entry.
					PropertyInfo pi = _itemType.GetProperty(fieldName, BindingFlags.Public
										| BindingFlags.Static | BindingFlags.Instance);
					if (pi == null)
					{
						throw new InvalidFieldNameException(ResourceStrings.GetString(22463) + fieldName + ResourceStrings.GetString(22407));
					}

					// We blacklist write-only properties & indexed properties (properties with indexers)

					if (!pi.CanRead)
					{
						Trace.TraceWarning(ResourceStrings.GetString(22428) + fieldName + ResourceStrings.GetString(22504));
						return UnmatchedOrdinal;
					}

					// Indexed properties cannot be served because GetValue reads properties with
					// no index arguments.
					if (pi.GetIndexParameters().Length != 0)
					{
						// Reject, due to the fact we cannot determine which index to use
						throw new NotSupportedException(ResourceStrings.GetString(22463) + fieldName + ResourceStrings.GetString(22489));
					}

					omd = new OrdinalMapEntry2(OrdinalMapKind.PropertyOnly, pi, null, fieldName);
				}
			}
			else
			{
				// It's a property path

				string[] propertyNames = fieldName.Split('.');
				// Each segment is looked up on the declared PropertyType of the segment before it,
				// starting from the item type. For example, "A.B" resolves A on the item type and
				// B on A's property type. A failing segment gets the same outcome as in the
				// single-name case, reported with the whole name.
				PropertyInfo[] propertyPath = new PropertyInfo[propertyNames.Length];

				int i = 0;
				Type curType = _itemType;

				while (i < propertyNames.Length)
				{
					string propertyName = propertyNames[i];

					PropertyInfo pi = curType.GetProperty(propertyName, BindingFlags.Public
										| BindingFlags.Static | BindingFlags.Instance);
					if (pi == null)
					{
						throw new InvalidFieldNameException(ResourceStrings.GetString(22463) + fieldName + ResourceStrings.GetString(22407));
					}

					// We blacklist write-only properties & indexed properties (properties with indexers)

					if (!pi.CanRead)
					{
						Trace.TraceWarning(ResourceStrings.GetString(22428) + fieldName + ResourceStrings.GetString(22504));
						return UnmatchedOrdinal;
					}

					if (pi.GetIndexParameters().Length != 0)
					{
						// Reject, due to the fact we cannot determine which index to use
						throw new NotSupportedException(ResourceStrings.GetString(22463) + fieldName + ResourceStrings.GetString(22489));
					}

					propertyPath.SetValue(pi, i);
					curType = pi.PropertyType;
					++i;
				}

				omd = new OrdinalMapEntry2(OrdinalMapKind.NestedProperty, null, propertyPath, fieldName);
			}

			// Ordinals start at 1 and follow insertion order: with two names already mapped, the
			// new entry is stored under key 3 and 3 is returned.
			_ordinalMap[_ordinalMap.Count + 1] = omd;
			return _ordinalMap.Count;
		}

		#endregion

		#region Class Fields & Properties

		public override int FieldCount
		{
			get { return 0; }
		}

		public override object this[int ordinal]
		{
			get { throw new NotImplementedException(); }
		}

		public override object this[string name]
		{
			get { throw new NotImplementedException(); }
		}

		public override bool HasRows
		{
			get { return _hasRows; }
		}

		protected override DbDataReader GetDbDataReader(int ordinal)
		{
			// Requires an item type and a current item, so it throws before the first Read. An
			// unmatched ordinal yields null, and any mapped ordinal ends in
			// InvalidFieldNameException.
			if (_itemType == null)
			{
				throw new InvalidOperationException(ResourceStrings.GetString(22752));
			}

			if (_currentObject == null)
			{
				throw new InvalidOperationException(ResourceStrings.GetString(22729));
			}

			if (ordinal == UnmatchedOrdinal)
			{
				return null;
			}

			OrdinalMapEntry2 omd;
			if (!_ordinalMap.TryGetValue(ordinal, out omd))
			{
				throw new ArgumentOutOfRangeException(
						"ordinal",
						"ordinal number out of range");
			}
			throw new InvalidFieldNameException(ResourceStrings.GetString(22944));
		}

		public override DateTime GetDateTime(int ordinal)
		{
			throw new NotImplementedException();
		}

		public override string GetString(int ordinal)
		{
			throw new NotImplementedException();
		}

		public override decimal GetDecimal(int ordinal)
		{
			throw new NotImplementedException();
		}

		public override double GetDouble(int ordinal)
		{
			throw new NotImplementedException();
		}

		public override float GetFloat(int ordinal)
		{
			throw new NotImplementedException();
		}

		public override object GetValue(int ordinal)
		{
			// Works only after a successful Read on a non-empty source; before the first Read,
			// _currentObject is still null and the second check throws.
			if (_itemType == null)
			{
				throw new InvalidOperationException(ResourceStrings.GetString(22990));
			}

			if (_currentObject == null)
			{
				throw new InvalidOperationException(ResourceStrings.GetString(23086));
			}

			if (ordinal == UnmatchedOrdinal)
			{
				return null;
			}

			OrdinalMapEntry2 omd;
			if (!_ordinalMap.TryGetValue(ordinal, out omd))
			{
				throw new ArgumentOutOfRangeException(
						nameof(ordinal),
						"ordinal: " + ordinal + ": ordinal number out of range");
			}

			// PropertyOnly reads the property directly unless it has a converter, BaseObjectOnly
			// returns the item, and NestedProperty walks the path through Evaluate.
			switch (omd.Kind)
			{
				case OrdinalMapKind.PropertyOnly:
				if (!NeedsConversion(omd.Property))
				{
					return omd.Property.GetValue(_currentObject, null);
				}
				// NeedsConversion has just filled _propertyConverters for this property, which the
				// dictionary indexer in NewVariantWithConversion relies on.
				return NewVariantWithConversion(omd, _currentObject);

				case OrdinalMapKind.BaseObjectOnly:
				return _currentObject;

				default:
				return Evaluate(_currentObject, omd.NestedProperties);
			}
		}

		/// <summary>
		/// The wrapper keeps the raw value and its converter, so the type that a consumer later
		/// asks for decides the conversion.
		/// </summary>
		private object NewVariantWithConversion(OrdinalMapEntry2 omd, object instance)
		{
			return new ValueConverter(
				omd.Property,
				omd.Property.GetValue(instance, null),
				_propertyConverters[omd.Property]);
		}

		private bool NeedsConversion(PropertyInfo pi)
		{
			TypeConverter conv;
			if (!_propertyConverters.TryGetValue(pi, out conv))
			{
				// Only properties carrying TypeConverterAttribute, searched with inheritance, get
				// a converter; all others cache null.
				object[] attrs = pi.GetCustomAttributes(typeof(TypeConverterAttribute), true);

				if (attrs != null && attrs.Length == 0)
				{
					conv = null;
				}
				else
				{
					// The converter comes from the item type's PropertyDescriptor, matched by name
					// case-sensitively; if no descriptor is found, conv stays null.
					PropertyDescriptor pd = TypeDescriptor.GetProperties(_itemType).Find(pi.Name, false);
					if (pd != null)
					{
						// May be different from calling TypeDescriptor.GetConverter
						// and the converter may be a ExpandableObjectConverter (indicating no conversion)
						conv = pd.Converter;
					}
				}

				// The result is cached, null included, so reflection runs once per property.
				_propertyConverters[pi] = conv;
			}

			return conv != null;
		}

		private static object Evaluate(object obj, PropertyInfo[] properties)
		{
			int i = 0;
			object current = obj;

			while (i < properties.Length)
			{
				// A null anywhere along the path makes the whole value null: for "Engine.Power"
				// with a null Engine, null is returned without reading Power.
				if (current == null)
				{
					return null;
				}
				current = properties[i].GetValue(current, null);
				++i;
			}

			return current;
		}

		/// <summary>
		/// Custom type converter, with getter methods that try hard to do "smart" conversions.
		/// Queries the converter first before resorting to Convert class methods.
		/// </summary>
		private sealed class ValueConverter : IConvertible
		{
			private readonly PropertyInfo _property;
			private readonly object _rawValue;
			private readonly TypeConverter _converter;

			public ValueConverter(PropertyInfo property, object rawValue, TypeConverter converter)
			{
				_property = property;
				_rawValue = rawValue;
				_converter = converter;
			}

			/// <summary>
			/// Returns false with default(T) when the converter cannot produce T, so the caller
			/// falls back to Convert. A CultureInfo provider is passed on to the converter; any
			/// other provider is dropped.
			/// </summary>
			private bool TryConvert<T>(out T result, IFormatProvider provider)
			{
				result = default(T);
				Type targetType = typeof(T);

				if (_converter.CanConvertTo(targetType))
				{
					if (provider is CultureInfo ci)
					{
						result = (T)_converter.ConvertTo(null, ci, _rawValue, targetType);
					}
					else
					{
						result = (T)_converter.ConvertTo(_rawValue, targetType);
					}

					return true;
				}

				return false;
			}

			TypeCode IConvertible.GetTypeCode()
			{
				// Reports the type code of the property's declared type, so Convert and similar
				// consumers treat the wrapper as, say, Int32 for an int property.
				return Type.GetTypeCode(_property.PropertyType);
			}

			bool IConvertible.ToBoolean(IFormatProvider provider)
			{
				// Each To* member below follows this pattern: the converter first through
				// TryConvert, then Convert on the raw value with the same provider.
				return TryConvert<bool>(out var val, provider) ? val : Convert.ToBoolean(_rawValue, provider);
			}

			char IConvertible.ToChar(IFormatProvider provider)
			{
				return TryConvert<char>(out var val, provider) ? val : Convert.ToChar(_rawValue, provider);
			}

			sbyte IConvertible.ToSByte(IFormatProvider provider)
			{
				return TryConvert<sbyte>(out var val, provider) ? val : Convert.ToSByte(_rawValue, provider);
			}

			byte IConvertible.ToByte(IFormatProvider provider)
			{
				return TryConvert<byte>(out var val, provider) ? val : Convert.ToByte(_rawValue, provider);
			}

			Int16 IConvertible.ToInt16(IFormatProvider provider)
			{
				return TryConvert<Int16>(out var val, provider) ? val : Convert.ToInt16(_rawValue, provider);
			}

			UInt16 IConvertible.ToUInt16(IFormatProvider provider)
			{
				return TryConvert<UInt16>(out var val, provider) ? val : Convert.ToUInt16(_rawValue, provider);
			}

			Int32 IConvertible.ToInt32(IFormatProvider provider)
			{
				return TryConvert<Int32>(out var val, provider) ? val : Convert.ToInt32(_rawValue, provider);
			}

			UInt32 IConvertible.ToUInt32(IFormatProvider provider)
			{
				return TryConvert<UInt32>(out var val, provider) ? val : Convert.ToUInt32(_rawValue, provider);
			}

			Int64 IConvertible.ToInt64(IFormatProvider provider)
			{
				return TryConvert<Int64>(out var val, provider) ? val : Convert.ToInt64(_rawValue, provider);
			}

			UInt64 IConvertible.ToUInt64(IFormatProvider provider)
			{
				return TryConvert<UInt64>(out var val, provider) ? val : Convert.ToUInt64(_rawValue, provider);
			}

			float IConvertible.ToSingle(IFormatProvider provider)
			{
				return TryConvert<float>(out var val, provider) ? val : Convert.ToSingle(_rawValue, provider);
			}

			double IConvertible.ToDouble(IFormatProvider provider)
			{
				return TryConvert<double>(out var val, provider) ? val : Convert.ToDouble(_rawValue, provider);
			}

			decimal IConvertible.ToDecimal(IFormatProvider provider)
			{
				return TryConvert<decimal>(out var val, provider) ? val : Convert.ToDecimal(_rawValue, provider);
			}

			DateTime IConvertible.ToDateTime(IFormatProvider provider)
			{
				return TryConvert<DateTime>(out var val, provider) ? val : Convert.ToDateTime(_rawValue, provider);
			}

			string IConvertible.ToString(IFormatProvider provider)
			{
				// We don't do TryConvert<string>()
				var targetType = typeof(string);
				// Strings use ConvertToString rather than TryConvert<string>, passing the culture
				// when the provider is a CultureInfo.
				if (_converter.CanConvertTo(targetType))
				{
					var ci = provider as CultureInfo;
					if (ci != null)
					{
						return _converter.ConvertToString(null, ci, _rawValue);
					}

					return _converter.ConvertToString(_rawValue);
				}

				return Convert.ToString(_rawValue, provider);
			}

			object IConvertible.ToType(Type conversionType, IFormatProvider provider)
			{
				// Mirrors TryConvert for a runtime Type, with Convert.ChangeType as the fallback.
				if (_converter.CanConvertTo(conversionType))
				{
					return provider is CultureInfo ci
						? _converter.ConvertTo(null, ci, _rawValue, conversionType)
						: _converter.ConvertTo(_rawValue, conversionType);
				}

				return Convert.ChangeType(_rawValue, conversionType, provider);
			}

			public override string ToString()
			{
				// Convert.ToString calls back into the IConvertible.ToString above, so the
				// converter's text form is used.
				return Convert.ToString(this);
			}
		}

		#endregion

		public override void Close()
		{
			throw new NotImplementedException();
		}

		protected override void Dispose(bool disposing)
		{
			// Releases the enumerator, the current item and the caches; the enumerator itself is
			// not disposed here.
			if (disposing)
			{
				_ordinalCache = null;
				_ordinalMap = null;
				_itr = null;
				_currentObject = null;
				_propertyConverters = null;
			}
		}
	}
}
