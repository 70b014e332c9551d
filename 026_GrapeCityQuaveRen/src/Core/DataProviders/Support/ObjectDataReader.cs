/*
 * Exposes the items of an IEnumerable as rows, with columns resolved on demand from the public
 * properties of the first item's runtime type. Callers must pass each field name to GetOrdinal
 * first. It maps the name to one property, a dotted property path or the item itself, and returns
 * a 1-based ordinal that GetValue, GetName and GetFieldType look up. Read keeps one item of
 * lookahead, so HasRows is known from construction. A value whose property has a
 * TypeConverterAttribute comes back wrapped in an IConvertible that converts through that
 * converter.
 */
using GrapeCity.BI.Data.DataProviders;
using GrapeCity.BI.Data.DataProviders.ObjectDataSource;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;

namespace GrapeCity.QuaveRen.Core.DataProviders.Support
{
	internal sealed class ObjectDataReader : DbDataReader
	{
		/// <summary>
		/// Always one item ahead of current: after each MoveNext it already points at the item the
		/// next Read will return.
		/// </summary>
		private IEnumerator enumerator;

		/// <summary>
		/// Set once MoveNext returns false; Read then stops, while current still holds the last
		/// item returned.
		/// </summary>
		private bool endOfData;

		/// <summary>
		/// Item of the last successful Read; it is null before the first Read, and GetValue rejects
		/// that state.
		/// </summary>
		private object current;

		/// <summary>
		/// Keys are ordinals handed out by CreateOrdinal, starting at 1 and growing by one per new
		/// mapping; the marker -2 is never stored here.
		/// </summary>
		private IDictionary<int, OrdinalMapping> ordinalMappings = new Dictionary<int, OrdinalMapping>();

		/// <summary>
		/// Lets repeated GetOrdinal calls for one name return the same ordinal, including -2,
		/// instead of adding a new mapping each time.
		/// </summary>
		private IDictionary<string, int> ordinalsByName = new Dictionary<string, int>();

		/// <summary>
		/// Runtime type of the first item; it stays null for a source with no items, and the field
		/// members then fall back to neutral results or throw.
		/// </summary>
		private readonly Type itemType;

		/// <summary>
		/// depth, isClosed and recordsAffected are never assigned, so Depth reports 0, IsClosed
		/// false and RecordsAffected 0.
		/// </summary>
		private readonly int depth;

		private readonly bool isClosed;

		private readonly int recordsAffected;

		private readonly bool hasRows;

		/// <summary>
		/// Filled by HasTypeConverter; a null entry records that the property has no converter, so
		/// the attribute lookup runs at most once per property.
		/// </summary>
		private Dictionary<PropertyInfo, TypeConverter> typeConverters = new Dictionary<PropertyInfo, TypeConverter>();

		/// <summary>
		/// A null source throws. The constructor moves to the first item at once, which fixes
		/// hasRows and itemType before any Read.
		/// </summary>
		public ObjectDataReader(IEnumerable source)
		{
			if (source == null)
			{
				throw new ArgumentNullException(ResourceStrings.GetString(7302));
			}
			enumerator = source.GetEnumerator();
			// A null enumerator is treated as an empty source and traced, instead of failing later
			// in Read.
			if (enumerator == null)
			{
				endOfData = true;
				Trace.TraceInformation(ResourceStrings.GetString(7317));
			}
			else
			{
				endOfData = !enumerator.MoveNext();
				hasRows = !endOfData;
				if (!endOfData)
				{
					itemType = enumerator.Current.GetType();
				}
			}
		}

		public override bool NextResult()
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Example: for items A and B, the constructor leaves the enumerator on A. The first Read
		/// takes A and moves to B. The second takes B, MoveNext fails and endOfData is set. A third
		/// Read returns false.
		/// </summary>
		public override bool Read()
		{
			if (endOfData)
			{
				return false;
			}
			current = enumerator.Current;
			endOfData = !enumerator.MoveNext();
			return true;
		}

		public override int Depth
		{
			get
			{
				return depth;
			}
		}

		public override bool IsClosed
		{
			get
			{
				return isClosed;
			}
		}

		public override int RecordsAffected
		{
			get
			{
				return recordsAffected;
			}
		}

		public override string GetDataTypeName(int ordinal)
		{
			throw new NotSupportedException();
		}

		public override IEnumerator GetEnumerator()
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// With no items every column is typed object. Marker -2, an unreadable property, is object
		/// with a warning. A known ordinal reports the property's declared type, the last path
		/// property's type, or the item type for a root mapping. Any other ordinal throws.
		/// </summary>
		public override Type GetFieldType(int fieldIndex)
		{
			if (itemType == null)
			{
				Trace.TraceInformation(ResourceStrings.GetString(7233));
				return typeof(object);
			}
			switch (fieldIndex)
			{
			case -2:
				Trace.TraceWarning(ResourceStrings.GetString(7269));
				return typeof(object);
			default:
				if (!ordinalMappings.TryGetValue(fieldIndex, out var value))
				{
					throw new ArgumentOutOfRangeException(ResourceStrings.GetString(7178), ResourceStrings.GetString(7191) + fieldIndex.ToString() + ResourceStrings.GetString(7213));
				}
				switch (value.MapKind)
				{
				case OrdinalMapKind.Property:
					return value.Property.PropertyType;
				case OrdinalMapKind.Path:
					return value.PropertyChain[value.PropertyChain.Length - 1].PropertyType;
				default:
					return itemType;
				}
			}
		}

		/// <summary>
		/// Returns the name exactly as given to GetOrdinal, so a path keeps its dots.
		/// </summary>
		public override string GetName(int fieldIndex)
		{
			if (itemType == null)
			{
				Trace.TraceInformation(ResourceStrings.GetString(7215));
				return string.Empty;
			}
			if (!ordinalMappings.TryGetValue(fieldIndex, out var value))
			{
				throw new ArgumentOutOfRangeException(ResourceStrings.GetString(8147), ResourceStrings.GetString(8156) + fieldIndex.ToString() + ResourceStrings.GetString(8178));
			}
			return value.FieldName;
		}

		public override int GetValues(object[] values)
		{
			throw new NotSupportedException();
		}

		public override bool IsDBNull(int ordinal)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// With no items every name maps to -1 without any check. Otherwise a cached ordinal is
		/// reused, and a new name is resolved once and then cached.
		/// </summary>
		public override int GetOrdinal(string fieldName)
		{
			if (itemType == null)
			{
				Trace.TraceInformation(ResourceStrings.GetString(8180));
				return -1;
			}
			if (fieldName == null)
			{
				throw new ArgumentNullException(ResourceStrings.GetString(8088));
			}
			if (ordinalsByName.TryGetValue(fieldName, out var value))
			{
				return value;
			}
			int num = CreateOrdinal(fieldName);
			ordinalsByName[fieldName] = num;
			return num;
		}

		public override bool GetBoolean(int ordinal)
		{
			throw new NotSupportedException();
		}

		public override byte GetByte(int ordinal)
		{
			throw new NotSupportedException();
		}

		public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
		{
			throw new NotSupportedException();
		}

		public override char GetChar(int ordinal)
		{
			throw new NotSupportedException();
		}

		public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length)
		{
			throw new NotSupportedException();
		}

		public override Guid GetGuid(int ordinal)
		{
			throw new NotSupportedException();
		}

		public override short GetInt16(int ordinal)
		{
			throw new NotSupportedException();
		}

		public override int GetInt32(int ordinal)
		{
			throw new NotSupportedException();
		}

		public override long GetInt64(int ordinal)
		{
			throw new NotSupportedException();
		}

		public override DataTable GetSchemaTable()
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Each new mapping is stored at key Count + 1, so after the insert Count equals that key
		/// and is returned: the first name gets 1, the second 2.
		/// </summary>
		private int CreateOrdinal(string fieldName)
		{
			// A name without the text of resource string 8098 is resolved as one segment; any
			// other name is split on '.' and resolved one property at a time.
			int num = fieldName.IndexOf(ResourceStrings.GetString(8098));
			PropertyInfo propertyInfo;
			if (num == -1)
			{
				// A name equal to the item type's simple name maps to the whole item, and this
				// check runs before any property lookup.
				if (itemType.Name == fieldName)
				{
					ordinalMappings[ordinalMappings.Count + 1] = new OrdinalMapping(OrdinalMapKind.Root, null, null, fieldName);
					return ordinalMappings.Count;
				}
				// Public static properties match too; for them GetValue ignores the item.
				propertyInfo = itemType.GetProperty(fieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.Static);
			}
			else
			{
				string[] array = fieldName.Split('.');
				PropertyInfo[] array2 = new PropertyInfo[array.Length];
				int num2 = 0;
				Type type = itemType;
				// Each segment is looked up on the declared type of the previous property, not on
				// a runtime subtype. For "Address.City", Address is found on the item type and
				// City on Address's property type.
				while (num2 < array.Length)
				{
					PropertyInfo property2 = type.GetProperty(array[num2], BindingFlags.Instance | BindingFlags.Public | BindingFlags.Static);
					if (property2 == null)
					{
						throw new InvalidFieldNameException(ResourceStrings.GetString(8100) + fieldName + ResourceStrings.GetString(8108));
					}
					// A write-only segment yields -2 without adding a mapping; GetValue then
					// returns null for it.
					if (!property2.CanRead)
					{
						Trace.TraceWarning(ResourceStrings.GetString(8009) + fieldName + ResourceStrings.GetString(8021));
						return -2;
					}
					// Indexed properties are rejected, because values are read with no index
					// arguments.
					if (property2.GetIndexParameters().Length != 0)
					{
						throw new NotSupportedException(ResourceStrings.GetString(8100) + fieldName + ResourceStrings.GetString(7938));
					}
					array2.SetValue(property2, num2);
					type = property2.PropertyType;
					num2++;
				}
				ordinalMappings[ordinalMappings.Count + 1] = new OrdinalMapping(OrdinalMapKind.Path, null, array2, fieldName);
				return ordinalMappings.Count;
			}
			// The single-segment checks mirror the path checks: an unknown name throws, a
			// write-only property yields -2, and an indexer throws.
			if (propertyInfo == null)
			{
				throw new InvalidFieldNameException(ResourceStrings.GetString(8100) + fieldName + ResourceStrings.GetString(8108));
			}
			if (!propertyInfo.CanRead)
			{
				Trace.TraceWarning(ResourceStrings.GetString(8009) + fieldName + ResourceStrings.GetString(8021));
				return -2;
			}
			if (propertyInfo.GetIndexParameters().Length != 0)
			{
				throw new NotSupportedException(ResourceStrings.GetString(8100) + fieldName + ResourceStrings.GetString(7938));
			}
			ordinalMappings[ordinalMappings.Count + 1] = new OrdinalMapping(OrdinalMapKind.Property, propertyInfo, null, fieldName);
			return ordinalMappings.Count;
		}

		/// <summary>
		/// Reports zero fields; columns exist only as names are passed to GetOrdinal.
		/// </summary>
		public override int FieldCount
		{
			get
			{
				return 0;
			}
		}

		public override object this[int ordinal]
		{
			get
			{
				throw new NotSupportedException();
			}
		}

		public override object this[string name]
		{
			get
			{
				throw new NotSupportedException();
			}
		}

		public override bool HasRows
		{
			get
			{
				return hasRows;
			}
		}

		/// <summary>
		/// Produces no nested reader. It checks for items and then a current row, returns null for
		/// -2, throws ArgumentOutOfRangeException for an unknown ordinal and
		/// InvalidFieldNameException for a known one.
		/// </summary>
		protected override DbDataReader GetDbDataReader(int fieldIndex)
		{
			if (itemType == null)
			{
				throw new InvalidOperationException(ResourceStrings.GetString(7898));
			}
			if (current == null)
			{
				throw new InvalidOperationException(ResourceStrings.GetString(7930));
			}
			if (fieldIndex == -2)
			{
				return null;
			}
			if (!ordinalMappings.TryGetValue(fieldIndex, out var _))
			{
				throw new ArgumentOutOfRangeException(ResourceStrings.GetString(7864), ResourceStrings.GetString(7749));
			}
			throw new InvalidFieldNameException(ResourceStrings.GetString(7769));
		}

		public override DateTime GetDateTime(int ordinal)
		{
			throw new NotSupportedException();
		}

		public override string GetString(int ordinal)
		{
			throw new NotSupportedException();
		}

		public override decimal GetDecimal(int ordinal)
		{
			throw new NotSupportedException();
		}

		public override double GetDouble(int ordinal)
		{
			throw new NotSupportedException();
		}

		public override float GetFloat(int ordinal)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Requires items and a prior Read. A property with a converter yields a ConvertibleValue
		/// and one without yields the raw value; a root mapping yields the item, and a path walks
		/// its chain.
		/// </summary>
		public override object GetValue(int fieldIndex)
		{
			if (itemType == null)
			{
				throw new InvalidOperationException(ResourceStrings.GetString(6595));
			}
			if (current == null)
			{
				throw new InvalidOperationException(ResourceStrings.GetString(6627));
			}
			switch (fieldIndex)
			{
			case -2:
				return null;
			default:
			{
				if (!ordinalMappings.TryGetValue(fieldIndex, out var value))
				{
					throw new ArgumentOutOfRangeException(ResourceStrings.GetString(6561), ResourceStrings.GetString(6570) + fieldIndex.ToString() + ResourceStrings.GetString(6464));
				}
				switch (value.MapKind)
				{
				case OrdinalMapKind.Property:
					if (!HasTypeConverter(value.Property))
					{
						return value.Property.GetValue(current, null);
					}
					return CreateConvertibleValue(value, current);
				default:
					if (value.MapKind == OrdinalMapKind.Root)
					{
						return current;
					}
					return GetPropertyChainValue(current, value.PropertyChain);
				}
			}
			}
		}

		/// <summary>
		/// Relies on HasTypeConverter having run for this property, since the typeConverters
		/// indexer throws for a missing key.
		/// </summary>
		private object CreateConvertibleValue(OrdinalMapping mapping, object item)
		{
			return new ConvertibleValue(mapping.Property, mapping.Property.GetValue(item, null), typeConverters[mapping.Property]);
		}

		/// <summary>
		/// Only a property with a declared or inherited TypeConverterAttribute gets a converter.
		/// The converter is taken from the TypeDescriptor property descriptor matched by exact name
		/// on itemType, and null is cached when none matches.
		/// </summary>
		private bool HasTypeConverter(PropertyInfo property)
		{
			if (!typeConverters.TryGetValue(property, out var value))
			{
				object[] customAttributes = property.GetCustomAttributes(typeof(TypeConverterAttribute), inherit: true);
				if (customAttributes != null && customAttributes.Length == 0)
				{
					value = null;
				}
				else
				{
					PropertyDescriptor propertyDescriptor = TypeDescriptor.GetProperties(itemType).Find(property.Name, ignoreCase: false);
					if (propertyDescriptor != null)
					{
						value = propertyDescriptor.Converter;
					}
					else
					{
						value = null;
					}
				}
				typeConverters[property] = value;
			}
			return value != null;
		}

		/// <summary>
		/// Stops at the first null link. For Address.City with a null Address it returns null
		/// rather than throwing.
		/// </summary>
		private static object GetPropertyChainValue(object item, PropertyInfo[] propertyChain)
		{
			object obj = item;
			int num = 0;
			while (num < propertyChain.Length)
			{
				if (obj == null)
				{
					break;
				}
				obj = propertyChain[num].GetValue(obj, null);
				num++;
			}
			return obj;
		}

		public override void Close()
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Disposing drops the references the reader holds; Close itself throws.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				ordinalsByName = null;
				ordinalMappings = null;
				enumerator = null;
				current = null;
				typeConverters = null;
			}
		}

		/// <summary>
		/// Pairs a property's raw value with its converter. Each To* member first asks the
		/// converter and falls back to System.Convert on the raw value when the converter cannot
		/// produce that type.
		/// </summary>
		private sealed class ConvertibleValue : IConvertible
		{
			private readonly PropertyInfo property;

			private readonly object value;

			private readonly TypeConverter converter;

			public ConvertibleValue(PropertyInfo property, object value, TypeConverter converter)
			{
				this.property = property;
				this.value = value;
				this.converter = converter;
			}

			/// <summary>
			/// A CultureInfo provider goes to the converter with a null context; any other
			/// provider, including null, is dropped and the provider-less overload is used. The
			/// result is cast to T0, so a converter that returns another type makes the cast throw.
			/// </summary>
			private bool TryConvert<T0>(out T0 result, IFormatProvider provider)
			{
				if (converter.CanConvertTo(typeof(T0)))
				{
					if (provider is CultureInfo cultureInfo)
					{
						result = (T0)converter.ConvertTo(null, cultureInfo, value, typeof(T0));
					}
					else
					{
						result = (T0)converter.ConvertTo(value, typeof(T0));
					}
					return true;
				}
				result = default(T0);
				return false;
			}

			/// <summary>
			/// Reports the code of the property's declared type, not of what the converter would
			/// produce.
			/// </summary>
			TypeCode IConvertible.GetTypeCode()
			{
				return Type.GetTypeCode(property.PropertyType);
			}

			bool IConvertible.ToBoolean(IFormatProvider provider)
			{
				if (!TryConvert<bool>(out var result, provider))
				{
					return Convert.ToBoolean(value, provider);
				}
				return result;
			}

			char IConvertible.ToChar(IFormatProvider provider)
			{
				if (!TryConvert<char>(out var result, provider))
				{
					return Convert.ToChar(value, provider);
				}
				return result;
			}

			sbyte IConvertible.ToSByte(IFormatProvider provider)
			{
				if (!TryConvert<sbyte>(out var result, provider))
				{
					return Convert.ToSByte(value, provider);
				}
				return result;
			}

			byte IConvertible.ToByte(IFormatProvider provider)
			{
				if (!TryConvert<byte>(out var result, provider))
				{
					return Convert.ToByte(value, provider);
				}
				return result;
			}

			short IConvertible.ToInt16(IFormatProvider provider)
			{
				if (!TryConvert<short>(out var result, provider))
				{
					return Convert.ToInt16(value, provider);
				}
				return result;
			}

			ushort IConvertible.ToUInt16(IFormatProvider provider)
			{
				if (!TryConvert<ushort>(out var result, provider))
				{
					return Convert.ToUInt16(value, provider);
				}
				return result;
			}

			int IConvertible.ToInt32(IFormatProvider provider)
			{
				if (!TryConvert<int>(out var result, provider))
				{
					return Convert.ToInt32(value, provider);
				}
				return result;
			}

			uint IConvertible.ToUInt32(IFormatProvider provider)
			{
				if (!TryConvert<uint>(out var result, provider))
				{
					return Convert.ToUInt32(value, provider);
				}
				return result;
			}

			long IConvertible.ToInt64(IFormatProvider provider)
			{
				if (!TryConvert<long>(out var result, provider))
				{
					return Convert.ToInt64(value, provider);
				}
				return result;
			}

			ulong IConvertible.ToUInt64(IFormatProvider provider)
			{
				if (!TryConvert<ulong>(out var result, provider))
				{
					return Convert.ToUInt64(value, provider);
				}
				return result;
			}

			float IConvertible.ToSingle(IFormatProvider provider)
			{
				if (!TryConvert<float>(out var result, provider))
				{
					return Convert.ToSingle(value, provider);
				}
				return result;
			}

			double IConvertible.ToDouble(IFormatProvider provider)
			{
				if (!TryConvert<double>(out var result, provider))
				{
					return Convert.ToDouble(value, provider);
				}
				return result;
			}

			decimal IConvertible.ToDecimal(IFormatProvider provider)
			{
				if (!TryConvert<decimal>(out var result, provider))
				{
					return Convert.ToDecimal(value, provider);
				}
				return result;
			}

			DateTime IConvertible.ToDateTime(IFormatProvider provider)
			{
				if (!TryConvert<DateTime>(out var result, provider))
				{
					return Convert.ToDateTime(value, provider);
				}
				return result;
			}

			/// <summary>
			/// Uses ConvertToString with the same culture rule as TryConvert, falling back to
			/// Convert.ToString.
			/// </summary>
			string IConvertible.ToString(IFormatProvider provider)
			{
				if (converter.CanConvertTo(typeof(string)))
				{
					if (provider is CultureInfo cultureInfo)
					{
						return converter.ConvertToString(null, cultureInfo, value);
					}
					return converter.ConvertToString(value);
				}
				return Convert.ToString(value, provider);
			}

			/// <summary>
			/// Falls back to Convert.ChangeType when the converter cannot target the requested
			/// type.
			/// </summary>
			object IConvertible.ToType(Type conversionType, IFormatProvider provider)
			{
				if (converter.CanConvertTo(conversionType))
				{
					if (provider is CultureInfo cultureInfo)
					{
						return converter.ConvertTo(null, cultureInfo, value, conversionType);
					}
					return converter.ConvertTo(value, conversionType);
				}
				return Convert.ChangeType(value, conversionType, provider);
			}

			/// <summary>
			/// Convert.ToString takes this through IConvertible.ToString with a null provider, so
			/// the text comes from the converter's provider-less ConvertToString when it supports
			/// string.
			/// </summary>
			public override string ToString()
			{
				return Convert.ToString(this);
			}
		}
	}
	/// <summary>
	/// One resolved column: Property is set only for Property mappings and PropertyChain only for
	/// Path mappings, while Root mappings carry just the field name.
	/// </summary>
	internal struct OrdinalMapping
	{
		private readonly OrdinalMapKind mapKind;

		private readonly PropertyInfo property;

		private readonly PropertyInfo[] propertyChain;

		private readonly string fieldName;

		public OrdinalMapping(OrdinalMapKind mapKind, PropertyInfo property, PropertyInfo[] propertyChain, string fieldName)
		{
			this.mapKind = mapKind;
			this.property = property;
			this.propertyChain = propertyChain;
			this.fieldName = fieldName;
		}

		public OrdinalMapKind MapKind
		{
			get
			{
				return mapKind;
			}
		}

		public PropertyInfo Property
		{
			get
			{
				return property;
			}
		}

		public PropertyInfo[] PropertyChain
		{
			get
			{
				return propertyChain;
			}
		}

		public string FieldName
		{
			get
			{
				return fieldName;
			}
		}
	}
}
