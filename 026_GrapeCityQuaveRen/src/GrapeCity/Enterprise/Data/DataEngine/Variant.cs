/*
 * Implements a compact tagged value for expression evaluation: one reference slot holds either the
 * payload object (a string, a boxed enum, any other object, or an array) or a shared
 * VariantTypeClass tag, while numeric, boolean, date and time-span payloads share one overlapped
 * value region. Values come in through the typed constructors, FromObject or Array, and go out
 * through ToObject, the ToString overloads and the explicit conversion operators. Every comparison
 * and arithmetic operator first reads Type on each operand and dispatches on that pair, widening
 * or parsing one side so both reach a common CLR type. Most pairs with no rule throw
 * InvalidOperationException. Null acts as zero, the empty string, the zero DateTime or
 * TimeSpan.Zero in many pairings because its value region is all zeroes, and text met in
 * arithmetic is parsed with the invariant culture.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;

namespace GrapeCity.Enterprise.Data.Expressions.Evaluation
{
	/// <summary>
	/// Explicit layout puts the reference at offset 0 and overlays every value-type payload at
	/// offset 8. The struct therefore holds one reference plus one decimal-sized region instead of
	/// a field per kind, and only Type decides which overlay is meaningful.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Explicit)]
	[DebuggerDisplay("{Type}({ToString()})")]
	public struct Variant : IEquatable<Variant>, IComparable<Variant>, IComparable, IFormattable
	{
		/// <summary>
		/// Built through the private object constructor, so it carries the Null tag. A
		/// default(Variant), whose reference is null, also reports Null from Type, and the two
		/// compare equal.
		/// </summary>
		public static readonly Variant Null = new Variant((object)null);
		/// <summary>
		/// Zero is an Int32, so the many operators that return it for Null operands produce Int32 0
		/// whatever the type of the other side.
		/// </summary>
		public static readonly Variant Zero = new Variant(0);
		/// <summary>
		/// True keeps -1 in the value region, not 1, so numeric paths see it as -1.
		/// </summary>
		public static readonly Variant True = new Variant(true);
		public static readonly Variant False = new Variant(false);

		/// <summary>
		/// Shared instance for sorted collections and hash-based lookups. It inherits every
		/// conversion and every exception of CompareTo.
		/// </summary>
		public static readonly VariantComparer Comparer = new VariantComparer();

		/// <summary>
		/// Adapts the struct's own CompareTo, Equals and GetHashCode to the generic comparer
		/// interfaces. Ordering and equality inside collections therefore follow exactly the
		/// mixed-type rules of CompareTo.
		/// </summary>
		public sealed class VariantComparer : IComparer<Variant>, IEqualityComparer<Variant>
		{
			public int Compare(Variant x, Variant y)
			{
				return x.CompareTo(y);
			}

			public bool Equals(Variant x, Variant y)
			{
				return x.Equals(y);
			}

			public int GetHashCode(Variant obj)
			{
				return obj.GetHashCode();
			}
		}

		/// <summary>
		/// Tag objects placed in the reference slot for every kind whose payload lives in the value
		/// region. There is one static instance per VariantType except Array, and Type recognises a
		/// tag with a type test before it looks at the reference any other way.
		/// </summary>
		private sealed class VariantTypeClass
		{
			/// <summary>
			/// These instances are created once at type initialisation and handed out by the
			/// constructors and the conversion operator, so one tag per kind is shared by all
			/// values of that kind.
			/// </summary>
			public static VariantTypeClass Null = new VariantTypeClass(VariantType.Null);
			public static VariantTypeClass Bool = new VariantTypeClass(VariantType.Bool);
			public static VariantTypeClass Int32 = new VariantTypeClass(VariantType.Int32);
			public static VariantTypeClass Int64 = new VariantTypeClass(VariantType.Int64);
			public static VariantTypeClass UInt64 = new VariantTypeClass(VariantType.UInt64);
			public static VariantTypeClass Enum = new VariantTypeClass(VariantType.Enum);
			public static VariantTypeClass Float = new VariantTypeClass(VariantType.Float);
			public static VariantTypeClass Double = new VariantTypeClass(VariantType.Double);
			public static VariantTypeClass Decimal = new VariantTypeClass(VariantType.Decimal);
			public static VariantTypeClass TimeSpan = new VariantTypeClass(VariantType.TimeSpan);
			public static VariantTypeClass Date = new VariantTypeClass(VariantType.Date);
			public static VariantTypeClass Object = new VariantTypeClass(VariantType.Object);
			public static VariantTypeClass String = new VariantTypeClass(VariantType.String);

			private VariantTypeClass(VariantType type)
			{
				Type = type;
			}

			internal VariantType Type { get; private set; }

			/// <summary>
			/// Two tags are equal when they carry the same VariantType, even if they are distinct
			/// instances. Any argument that is not a tag is never equal.
			/// </summary>
			public override bool Equals(object obj)
			{
				var variantTypeClass = obj as VariantTypeClass;
				if (variantTypeClass == null)
				{
					return false;
				}
				return variantTypeClass.Type == Type;
			}

			/// <summary>
			/// Hashes by the enum's numeric value, which stays consistent with Equals.
			/// </summary>
			public override int GetHashCode()
			{
				return (int)Type;
			}

			public override string ToString()
			{
				return Type.ToString();
			}

			/// <summary>
			/// The reference test first covers the same instance and both-null cases. A single null
			/// side is unequal, and otherwise the Type values decide.
			/// </summary>
			public static bool operator ==(VariantTypeClass a, VariantTypeClass b)
			{
				if (ReferenceEquals(a, b))
				{
					return true;
				}
				if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
				{
					return false;
				}
				return a.Type == b.Type;
			}

			/// <summary>
			/// Mirrors == with each result inverted, so the two operators always disagree for the
			/// same pair.
			/// </summary>
			public static bool operator !=(VariantTypeClass a, VariantTypeClass b)
			{
				if (ReferenceEquals(a, b))
				{
					return false;
				}
				if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
				{
					return true;
				}
				return a.Type != b.Type;
			}

			/// <summary>
			/// Maps a VariantType to its shared tag instance. Array has no tag and, like any value
			/// outside the listed kinds, throws InvalidCastException.
			/// </summary>
			public static explicit operator VariantTypeClass(VariantType type)
			{
				switch (type)
				{
					case VariantType.Null:
						return Null;
					case VariantType.Bool:
						return Bool;
					case VariantType.Int32:
						return Int32;
					case VariantType.Int64:
						return Int64;
					case VariantType.UInt64:
						return UInt64;
					case VariantType.Enum:
						return Enum;
					case VariantType.Float:
						return Float;
					case VariantType.Double:
						return Double;
					case VariantType.Decimal:
						return Decimal;
					case VariantType.TimeSpan:
						return TimeSpan;
					case VariantType.Date:
						return Date;
					case VariantType.String:
						return String;
					case VariantType.Object:
						return Object;
					default:
						throw new InvalidCastException();
				}
			}
		}

		/// <summary>
		/// Holds a VariantTypeClass tag when the payload sits in the overlapped fields. For String,
		/// Enum, Object and Array it holds the payload object itself, and a null here reads as
		/// Null.
		/// </summary>
		[FieldOffset(0)]
		private object _objectOrType;
		/// <summary>
		/// Carries Int32, Int64 and Bool payloads as well as DateTime and TimeSpan ticks. Int32
		/// values are stored widened, so every path reads them back through this field.
		/// </summary>
		[FieldOffset(8)]
		private readonly long Int64;
		[FieldOffset(8)]
		private readonly ulong UInt64;
		[FieldOffset(8)]
		private readonly float Float;
		[FieldOffset(8)]
		private readonly double Double;
		/// <summary>
		/// Decimal is sixteen bytes wide, so the overlapped value region extends sixteen bytes from
		/// offset 8.
		/// </summary>
		[FieldOffset(8)]
		private readonly decimal Decimal;
		/// <summary>
		/// Overlays the first byte of the value region. Type reads it only for plain objects, whose
		/// value region is otherwise left zero, so numeric payloads can never make a value look
		/// like an array.
		/// </summary>
		[FieldOffset(8)]
		private readonly bool IsArray;

		/// <summary>
		/// The kind is derived, not stored separately. A tag wins first, then a null reference,
		/// then a string, then a boxed enum, and any other reference is Object unless the array
		/// flag is set. For example, Array("abc") reports String, and Array(null) reports Null
		/// because the object constructor stores the Null tag.
		/// </summary>
		public VariantType Type
		{
			get
			{
				var clazz = _objectOrType as VariantTypeClass;
				if (clazz != null)
				{
					return clazz.Type;
				}
				if (_objectOrType == null)
				{
					return VariantType.Null;
				}
				if (_objectOrType is String)
				{
					return VariantType.String;
				}
				if (_objectOrType.GetType().GetTypeInfo().IsEnum)
				{
					return VariantType.Enum;
				}
				return !IsArray ? VariantType.Object : VariantType.Array;
			}
		}

		private object Object
		{
			get { return _objectOrType; }
		}
		/// <summary>
		/// A non-empty string payload is read with Convert.ToBoolean, which accepts only true/false
		/// text and throws FormatException otherwise. In every other case the result is true when
		/// the value region is nonzero, so the -1 stored for true reads back as true.
		/// </summary>
		private Boolean Bool
		{
			get { var s = _objectOrType as string; if (!string.IsNullOrEmpty(s)) return Convert.ToBoolean(s, CultureInfo.InvariantCulture); else return Convert.ToBoolean(Int64, CultureInfo.InvariantCulture); }
		}
		/// <summary>
		/// Rebuilds the DateTime from ticks only, so the result always has DateTimeKind.Unspecified
		/// whatever kind was passed in.
		/// </summary>
		private DateTime Date
		{
			get { return new DateTime(Int64); }
		}
		private TimeSpan TimeSpan
		{
			get { return new TimeSpan(Int64); }
		}
		private String Str
		{
			get { return _objectOrType as String; }
		}
		/// <summary>
		/// Reads the boxed enum as its underlying integer through Convert, so every enum type takes
		/// part in arithmetic and comparison as a plain long.
		/// </summary>
		private Int64 EnumValue
		{
			get { return Convert.ToInt64(Object, CultureInfo.InvariantCulture); }
		}

		public bool IsNull { get { return Type == VariantType.Null; } }
		/// <summary>
		/// Only a String whose payload is exactly empty counts here; whitespace-only text is not
		/// treated as empty.
		/// </summary>
		public bool IsNullOrEmptyString { get { return IsNull || Type == VariantType.String && Str == String.Empty; } }

		/// <summary>
		/// Calling this() first zeroes every overlapped byte, so the parts not written here read as
		/// zero. True is stored as -1 (all bits set): True + Int32 1 gives Int64 0, and True
		/// compares below Int32 0.
		/// </summary>
		public Variant(bool value)
			: this()
		{
			_objectOrType = VariantTypeClass.Bool;
			Int64 = (value ? -1 : 0);
		}

		/// <summary>
		/// Stored widened in Int64, and only the Int32 tag keeps the type. Most arithmetic on Int32
		/// operands therefore returns an Int64 Variant.
		/// </summary>
		public Variant(int value)
			: this()
		{
			_objectOrType = VariantTypeClass.Int32;
			Int64 = value;
		}

		public Variant(long value)
			: this()
		{
			_objectOrType = VariantTypeClass.Int64;
			Int64 = value;
		}

		/// <summary>
		/// Written through the UInt64 overlay so the full unsigned range is kept.
		/// </summary>
		public Variant(ulong value)
			: this()
		{
			_objectOrType = VariantTypeClass.UInt64;
			UInt64 = value;
		}

		public Variant(double value)
			: this()
		{
			_objectOrType = VariantTypeClass.Double;
			Double = value;
		}

		/// <summary>
		/// A float fills only the first four bytes of the region, and the rest stay zero from
		/// this().
		/// </summary>
		public Variant(float value)
			: this()
		{
			_objectOrType = VariantTypeClass.Float;
			Float = value;
		}

		public Variant(decimal value)
			: this()
		{
			_objectOrType = VariantTypeClass.Decimal;
			Decimal = value;
		}

		/// <summary>
		/// A char becomes a one-character String variant, never a numeric one.
		/// </summary>
		public Variant(char value)
			: this(new string(value, count: 1))
		{
		}

		/// <summary>
		/// Routes through the object constructor, so a null string yields the Null tag rather than
		/// a String variant.
		/// </summary>
		public Variant(string value)
			: this((object)value)
		{
		}

		/// <summary>
		/// TimeSpan and DateTime keep only their ticks in Int64. The tag alone decides whether Date
		/// or TimeSpan rebuilds the value.
		/// </summary>
		public Variant(TimeSpan value)
			: this()
		{
			_objectOrType = VariantTypeClass.TimeSpan;
			Int64 = value.Ticks;
		}

		public Variant(DateTime value)
			: this()
		{
			_objectOrType = VariantTypeClass.Date;
			Int64 = value.Ticks;
		}

		/// <summary>
		/// Stores the reference as given, and null becomes the Null tag so such values behave like
		/// Variant.Null. Because any reference is accepted, Type later sorts it by its runtime type
		/// into String, Enum or Object.
		/// </summary>
		private Variant(object value)
			: this()
		{
			_objectOrType = value ?? VariantTypeClass.Null;
		}

		#region Static helpers

		/// <summary>
		/// Wraps any reference and sets the array flag. Nothing checks that the object is an array,
		/// and Type reports Array only when the reference is non-null and neither a string nor an
		/// enum.
		/// </summary>
		public static Variant Array(object arr)
		{
			return new Variant(arr, true);
		}
			

		#endregion //Static helpers

		/// <summary>
		/// Chains to the object constructor first so the reference and the zeroed region are in
		/// place, then sets the flag byte.
		/// </summary>
		private Variant(object obj, bool arr)
			: this(obj)
		{
			IsArray = arr;
		}

		/// <summary>
		/// Normalises any boxed CLR value into the closest Variant kind, and the order of the tests
		/// matters. DBNull is kept as an Object payload before the null test. A boxed Variant is
		/// returned unchanged. Enums are caught before the TypeCode switch because Type.GetTypeCode
		/// on an enum type reports its underlying integer code.
		/// </summary>
		public static Variant FromObject(object value)
		{
			if (value is DBNull)
			{
				return new Variant(value);
			}
			if (value == null)
			{
				return Null;
			}
			// The `as Variant?` test unboxes a boxed Variant, so Equals(object) and
			// CompareTo(object) accept Variant arguments without wrapping them again.
			var variant = value as Variant?;
			if (variant != null)
			{
				var vt = variant.GetValueOrDefault();
				return vt;
			}
			var type = value.GetType();
			if (type.GetTypeInfo().IsEnum)
			{
				return new Variant(value);
			}
			switch (System.Type.GetTypeCode(type))
			{
				case TypeCode.Boolean:
					return new Variant((bool)value);
				case TypeCode.Char:
					return new Variant(new string((char)value, 1));
				// Integer types narrower than int widen to Int32. UInt32 goes to Int64 because
				// values above int.MaxValue would not fit in Int32.
				case TypeCode.SByte:
					return new Variant((int)(sbyte)value);
				case TypeCode.Byte:
					return new Variant((int)(byte)value);
				case TypeCode.Int16:
					return new Variant((int)(short)value);
				case TypeCode.UInt16:
					return new Variant((int)(ushort)value);
				case TypeCode.Int32:
					return new Variant((int)value);
				case TypeCode.UInt32:
					return new Variant((long)(uint)value);
				case TypeCode.Int64:
					return new Variant((long)value);
				case TypeCode.UInt64:
					return new Variant((ulong)value);
				case TypeCode.Single:
					return new Variant((float)value);
				case TypeCode.Double:
					return new Variant((double)value);
				case TypeCode.Decimal:
					return new Variant((decimal)value);
				case TypeCode.DateTime:
					return new Variant((DateTime)value);
				case TypeCode.String:
					return new Variant((string)value);
			}
			// TimeSpan has TypeCode.Object, so it falls through the switch and is matched here.
			// Anything still left becomes an Object payload.
			if (value is TimeSpan)
			{
				return new Variant((TimeSpan)value);
			}
			return new Variant(value);
		}
			
		/// <summary>
		/// Widens a float by way of decimal, so the double carries the float's short decimal
		/// reading rather than its exact binary value. Widened directly, 0.1f is about
		/// 0.100000001490116, but Convert.ToDecimal rounds it to 0.1m and the result is 0.1; so
		/// Float 0.1 compares equal to Double 0.1. NaN and the infinities are mapped explicitly.
		/// The range test keeps Convert.ToDecimal within decimal's range, and larger magnitudes are
		/// widened directly.
		/// </summary>
		private static double ToDouble(float value)
		{
			if (float.IsNaN(value))
			{
				return double.NaN;
			}
			if (float.IsPositiveInfinity(value))
			{
				return double.PositiveInfinity;
			}
			if (float.IsNegativeInfinity(value))
			{
				return double.NegativeInfinity;
			}
			if ((value > -7.9228163E+28f) && (value < 7.9228163E+28f))
			{
				return Convert.ToDouble(Convert.ToDecimal(value));
			}
			return value;
		}

		/// <summary>
		/// Applies the same decimal rounding, then casts. The double-to-decimal cast throws
		/// OverflowException for NaN, for infinities and for magnitudes beyond decimal's range.
		/// </summary>
		private static decimal ToDecimal(float value)
		{
			return (decimal)ToDouble(value);
		}
			
		/// <summary>
		/// Unboxes the payload back to its CLR type. Bool becomes true for any nonzero region,
		/// Int32 is narrowed back from Int64, Date and TimeSpan are rebuilt from ticks, and
		/// reference kinds return the stored object. Null yields null, while a DBNull that came in
		/// through FromObject comes back as DBNull.
		/// </summary>
		public object ToObject()
		{
			switch (Type)
			{
				case VariantType.Null:
					return null;
				case VariantType.Bool:
					return Int64 != 0;
				case VariantType.Int32:
					return (int)Int64;
				case VariantType.Int64:
					return Int64;
				case VariantType.UInt64:
					return UInt64;
				case VariantType.Double:
					return Double;
				case VariantType.Float:
					return Float;
				case VariantType.Decimal:
					return Decimal;
				case VariantType.Date:
					return Date;
				case VariantType.TimeSpan:
					return TimeSpan;
				case VariantType.Enum:
				case VariantType.Object:
				case VariantType.String:
				case VariantType.Array:
					return Object;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		/// <summary>
		/// Goes through Equals and therefore CompareTo. A pair CompareTo cannot order, such as a
		/// Date and an Int32, throws instead of returning false.
		/// </summary>
		public static bool operator ==(Variant a, Variant b)
		{
			return a.Equals(b);
		}

		public static bool operator !=(Variant a, Variant b)
		{
			return !a.Equals(b);
		}

		/// <summary>
		/// Wraps the argument with FromObject first, so a raw 1, 1L, 1.0 or "1" each equals Int32 1
		/// under the numeric comparison rules.
		/// </summary>
		public override bool Equals(object other)
		{
			return Equals(FromObject(other));
		}

		/// <summary>
		/// Equality means CompareTo returns 0, so it inherits CompareTo's conversions and
		/// exceptions. Null equals Int32 0 and an empty String, because Null takes part as zero or
		/// as empty text.
		/// </summary>
		public bool Equals(Variant b)
		{
			return CompareTo(b) == 0;
		}

		/// <summary>
		/// Hashes the raw payload of the stored kind. Integer, Bool, Date and TimeSpan kinds use
		/// the low 32 bits of the region (True gives -1). Floating and decimal kinds use the
		/// value's own hash, reference kinds use the object's hash, and Null and Array give 0.
		/// </summary>
		public override int GetHashCode()
		{
			switch (Type)
			{
				case VariantType.Null:
					return 0;
				case VariantType.Bool:
				case VariantType.Int32:
				case VariantType.Int64:
				case VariantType.TimeSpan:
				case VariantType.Date:
					return (int)Int64;
				case VariantType.UInt64:
					return (int)UInt64;
				case VariantType.Double:
					return Double.GetHashCode();
				case VariantType.Float:
					return Float.GetHashCode();
				case VariantType.Decimal:
					return Decimal.GetHashCode();
				case VariantType.Enum:
				case VariantType.Object:
				case VariantType.String:
					return Object.GetHashCode();
			}
			return 0;
		}

		/// <summary>
		/// Formats each kind with the provider, with three exceptions: Bool always yields "True" or
		/// "False", String is returned unchanged, and Enum uses the member name. Null gives an
		/// empty string. Array has no case and throws ArgumentOutOfRangeException.
		/// </summary>
		public string ToString(IFormatProvider formatProvider)
		{
			switch (Type)
			{
				case VariantType.Null:
					return String.Empty;
				case VariantType.Bool:
					return Int64 == 0 ? Boolean.FalseString : Boolean.TrueString;
				case VariantType.Int32:
				case VariantType.Int64:
					return Convert.ToString(Int64, formatProvider);
				case VariantType.UInt64:
					return Convert.ToString(UInt64, formatProvider);
				case VariantType.Double:
					return Convert.ToString(Double, formatProvider);
				case VariantType.Float:
					return Convert.ToString(Float, formatProvider);
				case VariantType.Decimal:
					return Convert.ToString(Decimal, formatProvider);
				case VariantType.String:
					return Str;
				case VariantType.Date:
					return Convert.ToString(Date, formatProvider);
				case VariantType.TimeSpan:
					return Convert.ToString(TimeSpan, formatProvider);
				case VariantType.Enum:
					return Object.ToString();
				case VariantType.Object:
					return Convert.ToString(Object, formatProvider);
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		/// <summary>
		/// Uses the current culture, so numbers and dates printed this way depend on the thread's
		/// culture. String concatenation in operator + relies on this overload.
		/// </summary>
		public override string ToString()
		{
			return ToString(CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// A null or empty format defers to the provider-only overload. Otherwise the format
		/// reaches the numeric and DateTime formatters, while TimeSpan ignores both format and
		/// provider. Enum applies the format without the provider, and String, Bool and Object
		/// ignore the format.
		/// </summary>
		public string ToString(string format, IFormatProvider formatProvider)
		{
			if (string.IsNullOrEmpty(format))
			{
				return ToString(formatProvider);
			}
			switch (Type)
			{
				case VariantType.Null:
					return String.Empty;
				case VariantType.Bool:
					return Int64 == 0 ? Boolean.FalseString : Boolean.TrueString;
				case VariantType.Int32:
				case VariantType.Int64:
					return Int64.ToString(format, formatProvider);
				case VariantType.UInt64:
					return UInt64.ToString(format, formatProvider);
				case VariantType.Double:
					return Double.ToString(format, formatProvider);
				case VariantType.Float:
					return Float.ToString(format, formatProvider);
				case VariantType.Decimal:
					return Decimal.ToString(format, formatProvider);
				case VariantType.String:
					return Str;
				case VariantType.Date:
					return Date.ToString(format, formatProvider);
				case VariantType.TimeSpan:
					return TimeSpan.ToString();
				case VariantType.Enum:
					return ((Enum)Object).ToString(format);
				case VariantType.Object:
					return Convert.ToString(Object, formatProvider);
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		/// <summary>
		/// Boxed arguments are normalised with FromObject, so a null argument compares as
		/// Variant.Null.
		/// </summary>
		public int CompareTo(object obj)
		{
			return CompareTo(FromObject(obj));
		}

		/// <summary>
		/// Orders two variants by converting both to a common CLR type chosen by the pair of kinds,
		/// then applying that type's default comparer; only the sign of the result matters. The
		/// left kind picks the outer case and the right kind the inner one. Most pairs with no rule
		/// throw InvalidOperationException, so sorting a mixed collection can fail partway through.
		/// </summary>
		public int CompareTo(Variant b)
		{
			switch (Type)
			{
				// Null acts as 0 against numeric kinds, as the zero DateTime against Date, as
				// TimeSpan.Zero against TimeSpan and as the empty string against String. Against
				// Enum, Object or Array it returns -1.
				case VariantType.Null:
					switch (b.Type)
					{
						case VariantType.Null:
							return 0;
						case VariantType.Bool:
						case VariantType.Int32:
						case VariantType.Int64:
							return Comparer<long>.Default.Compare(0L, b.Int64);
						case VariantType.UInt64:
							return Comparer<ulong>.Default.Compare(0, b.UInt64);
						case VariantType.Double:
							return Comparer<double>.Default.Compare(0.0, b.Double);
						case VariantType.Float:
							return Comparer<float>.Default.Compare(0f, b.Float);
						case VariantType.Decimal:
							return Comparer<decimal>.Default.Compare(0m, b.Decimal);
						case VariantType.Date:
							return Comparer<DateTime>.Default.Compare(new DateTime(), b.Date);
						case VariantType.TimeSpan:
							return Comparer<TimeSpan>.Default.Compare(new TimeSpan(), b.TimeSpan);
						case VariantType.String:
							// Comparer<string>.Default compares with the current culture, which is
							// what makes Null equal to an empty String here.
							return Comparer<String>.Default.Compare(String.Empty, b.Str);
					}
					return -1;
				// Against numeric kinds Bool compares by its stored -1 or 0, so True is less than
				// False and less than Int32 0, and it equals Int32 -1. Only against a String does
				// it switch to logical booleans, where false sorts before true.
				case VariantType.Bool:
					switch (b.Type)
					{
						case VariantType.Null:
						case VariantType.Bool:
						case VariantType.Int32:
						case VariantType.Int64:
							return Comparer<long>.Default.Compare(Int64, b.Int64);
						case VariantType.Enum:
							return Comparer<long>.Default.Compare(Int64, b.EnumValue);
						case VariantType.UInt64:
							return Comparer<long>.Default.Compare(Int64, (long)b.UInt64);
						case VariantType.Double:
							return Comparer<double>.Default.Compare(Int64, b.Double);
						case VariantType.Float:
							return Comparer<double>.Default.Compare(Int64, ToDouble(b.Float));
						case VariantType.Decimal:
							// The long is widened to decimal, so no precision is lost when it is
							// compared with a Decimal.
							return Comparer<decimal>.Default.Compare(Int64, b.Decimal);
						case VariantType.String:
							// ParseBoolean accepts numeric text, where any nonzero value is true,
							// or true/false text. Any other text throws FormatException.
							return Comparer<bool>.Default.Compare(Bool, b.ParseBoolean());
					}
					throw new InvalidOperationException();
				// Int32 and Int64 share one path because both live in Int64. Floating pairs
				// compare as double and Decimal as decimal. A String is parsed to double with the
				// invariant culture, so Int32 10 against "9.5" is positive and text such as "abc"
				// throws FormatException.
				case VariantType.Int32:
				case VariantType.Int64:
					switch (b.Type)
					{
						case VariantType.Null:
						case VariantType.Bool:
						case VariantType.Int32:
						case VariantType.Int64:
							return Comparer<long>.Default.Compare(Int64, b.Int64);
						case VariantType.Enum:
							return Comparer<long>.Default.Compare(Int64, b.EnumValue);
						case VariantType.UInt64:
							return Comparer<long>.Default.Compare(Int64, (long)b.UInt64);
						case VariantType.Double:
							return Comparer<double>.Default.Compare(Int64, b.Double);
						case VariantType.Float:
							return Comparer<double>.Default.Compare(Int64, ToDouble(b.Float));
						case VariantType.Decimal:
							return Comparer<decimal>.Default.Compare(Int64, b.Decimal);
						case VariantType.String:
							return Comparer<double>.Default.Compare(Int64, b.ParseDouble());
					}
					throw new InvalidOperationException();
				// Enums take part through their underlying integer value. An enum member equals
				// any number with that value, and enums of different types compare by value alone.
				case VariantType.Enum:
					switch (b.Type)
					{
						case VariantType.Null:
						case VariantType.Bool:
						case VariantType.Int32:
						case VariantType.Int64:
							return Comparer<long>.Default.Compare(EnumValue, b.Int64);
						case VariantType.Enum:
							return Comparer<long>.Default.Compare(EnumValue, b.EnumValue);
						case VariantType.UInt64:
							return Comparer<long>.Default.Compare(EnumValue, (long)b.UInt64);
						case VariantType.Double:
							return Comparer<double>.Default.Compare(EnumValue, b.Double);
						case VariantType.Float:
							return Comparer<double>.Default.Compare(EnumValue, ToDouble(b.Float));
						case VariantType.Decimal:
							return Comparer<decimal>.Default.Compare(EnumValue, b.Decimal);
						case VariantType.String:
							return Comparer<double>.Default.Compare(EnumValue, b.ParseDouble());
					}
					throw new InvalidOperationException();
				// Against signed integer kinds and Enum both sides are compared as long. Against
				// floating and decimal kinds the unsigned value is widened, and two UInt64 values
				// compare unsigned.
				case VariantType.UInt64:
					switch (b.Type)
					{
						case VariantType.Null:
						case VariantType.Bool:
						case VariantType.Int32:
						case VariantType.Int64:
							return Comparer<long>.Default.Compare((long)UInt64, b.Int64);
						case VariantType.Enum:
							return Comparer<long>.Default.Compare((long)UInt64, b.EnumValue);
						case VariantType.UInt64:
							return Comparer<ulong>.Default.Compare(UInt64, b.UInt64);
						case VariantType.Double:
							return Comparer<double>.Default.Compare(UInt64, b.Double);
						case VariantType.Float:
							return Comparer<double>.Default.Compare(UInt64, ToDouble(b.Float));
						case VariantType.Decimal:
							return Comparer<decimal>.Default.Compare(UInt64, b.Decimal);
						case VariantType.String:
							return Comparer<double>.Default.Compare(UInt64, b.ParseDouble());
					}
					throw new InvalidOperationException();
				// Double against Decimal converts the double to decimal, which throws
				// OverflowException for NaN, infinities or magnitudes outside decimal's range.
				// Every other pair compares as double.
				case VariantType.Double:
					switch (b.Type)
					{
						case VariantType.Null:
						case VariantType.Bool:
						case VariantType.Int32:
						case VariantType.Int64:
							return Comparer<double>.Default.Compare(Double, (double)b.Int64);
						case VariantType.Enum:
							return Comparer<double>.Default.Compare(Double, (double)b.EnumValue);
						case VariantType.UInt64:
							return Comparer<double>.Default.Compare(Double, (double)b.UInt64);
						case VariantType.Double:
							return Comparer<double>.Default.Compare(Double, b.Double);
						case VariantType.Float:
							return Comparer<double>.Default.Compare(Double, ToDouble(b.Float));
						case VariantType.Decimal:
							return Comparer<decimal>.Default.Compare((decimal)Double, b.Decimal);
						case VariantType.String:
							return Comparer<double>.Default.Compare(Double, b.ParseDouble());
					}
					throw new InvalidOperationException();
				case VariantType.Float:
					switch (b.Type)
					{
						case VariantType.Null:
						case VariantType.Bool:
						case VariantType.Int32:
						case VariantType.Int64:
							return Comparer<double>.Default.Compare(ToDouble(Float), (double)b.Int64);
						case VariantType.Enum:
							return Comparer<double>.Default.Compare(ToDouble(Float), (double)b.EnumValue);
						case VariantType.UInt64:
							return Comparer<double>.Default.Compare(ToDouble(Float), (double)b.UInt64);
						case VariantType.Double:
							return Comparer<double>.Default.Compare(ToDouble(Float), b.Double);
						case VariantType.Float:
							return Comparer<double>.Default.Compare(ToDouble(Float), ToDouble(b.Float));
						case VariantType.Decimal:
							return Comparer<decimal>.Default.Compare(ToDecimal(Float), b.Decimal);
						case VariantType.String:
							return Comparer<double>.Default.Compare(ToDouble(Float), b.ParseDouble());
					}
					throw new InvalidOperationException();
				// Decimal converts the other side to decimal, and the double cast throws
				// OverflowException for NaN or infinity. A String is parsed straight to decimal,
				// which keeps digits a double would lose.
				case VariantType.Decimal:
					switch (b.Type)
					{
						case VariantType.Null:
						case VariantType.Bool:
						case VariantType.Int32:
						case VariantType.Int64:
							return Comparer<decimal>.Default.Compare(Decimal, (decimal)b.Int64);
						case VariantType.Enum:
							return Comparer<decimal>.Default.Compare(Decimal, (decimal)b.EnumValue);
						case VariantType.UInt64:
							return Comparer<decimal>.Default.Compare(Decimal, (decimal)b.UInt64);
						case VariantType.Double:
							return Comparer<decimal>.Default.Compare(Decimal, (decimal)b.Double);
						case VariantType.Float:
							return Comparer<decimal>.Default.Compare(Decimal, ToDecimal(b.Float));
						case VariantType.Decimal:
							return Comparer<decimal>.Default.Compare(Decimal, b.Decimal);
						case VariantType.String:
							return Comparer<decimal>.Default.Compare(Decimal, b.ParseDecimal());
					}
					throw new InvalidOperationException();
				// TimeSpan orders only against Null (read as TimeSpan.Zero), another TimeSpan, or
				// text read by TimeSpan.Parse. Numbers and dates throw InvalidOperationException.
				case VariantType.TimeSpan:
					switch (b.Type)
					{
						case VariantType.Null:
							return Comparer<TimeSpan>.Default.Compare(TimeSpan, new TimeSpan());
						case VariantType.TimeSpan:
							return Comparer<TimeSpan>.Default.Compare(TimeSpan, b.TimeSpan);
						case VariantType.String:
							return Comparer<TimeSpan>.Default.Compare(TimeSpan, b.ParseTimeSpan());
					}
					throw new InvalidOperationException();
				// Date orders only against Null (read as the zero DateTime, so any real date is
				// greater), another Date, or text read by Convert.ToDateTime with the invariant
				// culture.
				case VariantType.Date:
					switch (b.Type)
					{
						case VariantType.Null:
							return Comparer<DateTime>.Default.Compare(Date, new DateTime());
						case VariantType.Date:
							return Comparer<DateTime>.Default.Compare(Date, b.Date);
						case VariantType.String:
							return Comparer<DateTime>.Default.Compare(Date, b.ParseDate());
					}
					throw new InvalidOperationException();
				// A plain object is greater than Null and otherwise comparable only to another
				// Object, through Comparer.DefaultInvariant. That comparer needs at least one
				// IComparable operand and throws ArgumentException when neither has one.
				case VariantType.Object:
					switch (b.Type)
					{
						case VariantType.Null:
							return 1;
						case VariantType.Object:
							return System.Collections.Comparer.DefaultInvariant.Compare(Object, b.Object);
					}
					throw new InvalidOperationException();
				// String on the left parses this side instead: the text is converted to the
				// numeric, date or TimeSpan kind of the right operand before comparing. Any kind
				// not listed, such as Object, throws.
				case VariantType.String:
					switch (b.Type)
					{
						case VariantType.Null:
							{
								return Comparer<string>.Default.Compare(Str, String.Empty);
							}
						case VariantType.Bool:
							{
								return Comparer<bool>.Default.Compare(ParseBoolean(), b.Bool);
							}
						case VariantType.Int32:
						case VariantType.Int64:
							{
								return Comparer<double>.Default.Compare(ParseDouble(), b.Int64);
							}
						case VariantType.Enum:
							{
								return Comparer<double>.Default.Compare(ParseDouble(), b.EnumValue);
							}
						case VariantType.UInt64:
							{
								return Comparer<double>.Default.Compare(ParseDouble(), b.UInt64);
							}
						case VariantType.Double:
							{
								return Comparer<double>.Default.Compare(ParseDouble(), b.Double);
							}
						case VariantType.Float:
							{
								// Text against a Float is parsed as a float and rounded through
								// decimal, the same path the Float itself takes, so "0.1" equals
								// Float 0.1.
								return Comparer<double>.Default.Compare(ParseFloat(), ToDouble(b.Float));
							}
						case VariantType.Decimal:
							{
								return Comparer<decimal>.Default.Compare(ParseDecimal(), b.Decimal);
							}
						case VariantType.TimeSpan:
							{
								return Comparer<TimeSpan>.Default.Compare(ParseTimeSpan(), b.TimeSpan);
							}
						case VariantType.Date:
							{
								return Comparer<DateTime>.Default.Compare(ParseDate(), b.Date);
							}
						case VariantType.String:
							{
								// Invariant-culture comparison is linguistic, not ordinal, so "a"
								// sorts before "B" even though 'B' has the lower char code. The
								// result is clamped to -1, 0 or 1.
								var r = StringComparer.InvariantCulture.Compare(Str, b.Str);
								return r < 0 ? -1 : r > 0 ? 1 : 0;
							}
					}
					throw new InvalidOperationException();
			}
			// Array, and any other kind not handled above, reaches this throw.
			throw new InvalidOperationException();
		}

		/// <summary>
		/// &lt;, &gt;, &lt;= and &gt;= all route through CompareTo, so ordering an unsupported pair
		/// throws rather than returning false.
		/// </summary>
		public static bool operator <(Variant a, Variant b)
		{
			return a.CompareTo(b) < 0;
		}

		public static bool operator >(Variant a, Variant b)
		{
			return a.CompareTo(b) > 0;
		}

		public static bool operator <=(Variant a, Variant b)
		{
			return a.CompareTo(b) <= 0;
		}

		public static bool operator >=(Variant a, Variant b)
		{
			return a.CompareTo(b) >= 0;
		}

		/// <summary>
		/// This is a logical not only for Bool; for every other supported kind it is a bitwise
		/// complement. Null yields Int32 -1 (~0). Floating and Decimal values are first rounded
		/// with Math.Round, halves to even, so Double 2.5 becomes 2 and gives Int64 -3. Text is
		/// truncated instead of rounded, so "2.7" becomes 2 and gives -3, while Double 2.7 gives
		/// -4.
		/// </summary>
		public static Variant operator !(Variant v)
		{
			switch (v.Type)
			{
				case VariantType.Null:
					return new Variant(~0);
				case VariantType.Bool:
					return new Variant(v.Int64 == 0L);
				case VariantType.Int32:
					// Int32 is complemented as int, so the result stays Int32. UInt64 is
					// reinterpreted as long and comes back as Int64.
					return new Variant(~(int)v.Int64);
				case VariantType.Int64:
					return new Variant(~v.Int64);
				case VariantType.Enum:
					return new Variant(~v.EnumValue);
				case VariantType.UInt64:
					return new Variant(~(long)v.UInt64);
				case VariantType.Double:
					return new Variant(~(long)Math.Round(v.Double));
				case VariantType.Float:
					return new Variant(~(long)Math.Round(ToDouble(v.Float)));
				case VariantType.Decimal:
					return new Variant(~(long)Math.Round(v.Decimal));
				case VariantType.TimeSpan:
				case VariantType.Date:
				case VariantType.Object:
					throw new InvalidOperationException();
				case VariantType.String:
					return new Variant(~(long)v.ParseDouble());
			}
			throw new ArgumentOutOfRangeException();
		}

		/// <summary>
		/// Null, Bool and Int32 shift as int and return Int32, and C# uses only the low five bits
		/// of the count, so Int32 1 &lt;&lt; 33 gives 2. Int64, Enum, floating and String values
		/// shift as long (low six bits of the count), and UInt64 stays unsigned. Floating and text
		/// values are truncated toward zero, not rounded, before shifting, and True &lt;&lt; 1
		/// gives Int32 -2.
		/// </summary>
		public static Variant operator <<(Variant a, int shift)
		{
			switch (a.Type)
			{
				case VariantType.Null:
				case VariantType.Bool:
				case VariantType.Int32:
					return new Variant((int)a.Int64 << shift);
				case VariantType.Int64:
					return new Variant(a.Int64 << shift);
				case VariantType.Enum:
					return new Variant(a.EnumValue << shift);
				case VariantType.UInt64:
					return new Variant(a.UInt64 << shift);
				case VariantType.Double:
					return new Variant((long)a.Double << shift);
				case VariantType.Float:
					return new Variant((long)ToDouble(a.Float) << shift);
				case VariantType.Decimal:
					return new Variant((long)a.Decimal << shift);
				case VariantType.String:
					return new Variant((long)a.ParseDouble() << shift);
			}
			throw new InvalidOperationException();
		}

		/// <summary>
		/// Uses the same conversions as &lt;&lt;. Signed kinds shift arithmetically, so negatives
		/// stay negative (Int32 -8 &gt;&gt; 1 is -4), while UInt64 shifts in zeros.
		/// </summary>
		public static Variant operator >>(Variant a, int shift)
		{
			switch (a.Type)
			{
				case VariantType.Null:
				case VariantType.Bool:
				case VariantType.Int32:
					return new Variant((int)a.Int64 >> shift);
				case VariantType.Int64:
					return new Variant(a.Int64 >> shift);
				case VariantType.Enum:
					return new Variant(a.EnumValue >> shift);
				case VariantType.UInt64:
					return new Variant(a.UInt64 >> shift);
				case VariantType.Double:
					return new Variant((long)a.Double >> shift);
				case VariantType.Float:
					return new Variant((long)ToDouble(a.Float) >> shift);
				case VariantType.Decimal:
					return new Variant((long)a.Decimal >> shift);
				case VariantType.String:
					return new Variant((long)a.ParseDouble() >> shift);
			}
			throw new InvalidOperationException();
		}

		/// <summary>
		/// Negation widens: Bool, Int32 and Int64 return Int64, UInt64 and Float return Double, and
		/// text is parsed to Double. Negating Int32 int.MinValue therefore gives Int64 2147483648
		/// instead of overflowing, and True negates to Int64 1. Null gives Int32 0, TimeSpan
		/// negates, and Date and Object throw.
		/// </summary>
		public static Variant operator -(Variant a)
		{
			switch (a.Type)
			{
				case VariantType.Null:
					return Zero;
				case VariantType.Bool:
				case VariantType.Int32:
				case VariantType.Int64:
					return new Variant(-a.Int64);
				case VariantType.Enum:
					return new Variant(-a.EnumValue);
				case VariantType.UInt64:
					return new Variant(-(double)a.UInt64);
				case VariantType.Double:
					return new Variant(-a.Double);
				case VariantType.Float:
					return new Variant(-ToDouble(a.Float));
				case VariantType.Decimal:
					return new Variant(-a.Decimal);
				case VariantType.String:
					return new Variant(-a.ParseDouble());
				case VariantType.TimeSpan:
					return new Variant(-a.TimeSpan);
			}
			throw new InvalidOperationException();
		}

		/// <summary>
		/// Leaves numeric and TimeSpan values unchanged. It normalises Null to Int32 0, Bool to
		/// Int32 (-1 for True), Enum to its Int64 value and text to a parsed Double, and Date and
		/// Object throw.
		/// </summary>
		public static Variant operator +(Variant a)
		{
			switch (a.Type)
			{
				case VariantType.Null:
					return Zero;
				case VariantType.Bool:
					return new Variant((int)a.Int64);
				case VariantType.Enum:
					return new Variant(a.EnumValue);
				case VariantType.Int32:
				case VariantType.Int64:
				case VariantType.UInt64:
				case VariantType.Float:
				case VariantType.Double:
				case VariantType.Decimal:
				case VariantType.TimeSpan:
					return a;
				case VariantType.String:
					return new Variant(a.ParseDouble());
			}
			throw new InvalidOperationException();
		}

		/// <summary>
		/// Uses the invariant culture, so text must follow invariant date formats rather than the
		/// current culture's. Text that cannot be parsed throws FormatException.
		/// </summary>
		private DateTime ParseDate()
		{
			return Convert.ToDateTime(Str, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Numeric text is tried first: "0" is false, and "2" or "-1" is true. Otherwise only
		/// true/false text in any case is accepted, and any other text throws FormatException.
		/// </summary>
		private bool ParseBoolean()
		{
			double d;
			if (double.TryParse(Str, NumberStyles.Any, CultureInfo.InvariantCulture, out d))
			{
				return d != 0;
			}
			return Convert.ToBoolean(Str, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Unlike the other parsers this calls TimeSpan.Parse without a provider, so the current
		/// culture applies.
		/// </summary>
		private TimeSpan ParseTimeSpan()
		{
			return TimeSpan.Parse(Str);
		}

		/// <summary>
		/// Parses with the invariant culture, so "1.5" reads as 1.5 whatever the current culture
		/// is; text that is not a number throws FormatException.
		/// </summary>
		private double ParseDouble()
		{
			return Convert.ToDouble(Str, CultureInfo.InvariantCulture);
		}

		private double ParseFloat()
		{
			return ToDouble(Convert.ToSingle(Str, CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// Parses text straight to decimal, so the Decimal paths lose no digits through a double.
		/// </summary>
		private decimal ParseDecimal()
		{
			return Convert.ToDecimal(Str, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Addition picks the wider result kind from the pair. Integer kinds give Int64, UInt64
		/// mixed with a signed or floating kind gives Double, Float widens to Double, and Decimal
		/// on either side gives Decimal. With String on the left, a numeric right side is added as
		/// a parsed number, while String, Null, TimeSpan or Object on the right concatenates: "1" +
		/// Int32 2 gives Double 3, but "1" + "2" gives "12".
		/// </summary>
		public static Variant operator +(Variant a, Variant b)
		{
			switch (a.Type)
			{
				case VariantType.Null:
					switch (b.Type)
					{
						case VariantType.Null:
							// Null is an additive zero. Null + Null is Int32 0, Null + Bool gives
							// Int64 (True becomes -1), and most numeric kinds and TimeSpan come
							// back unchanged. Text is parsed to Double, and Null + Date or Null +
							// Object throws.
							return Zero;
						case VariantType.Bool:
							return new Variant(b.Int64);
						case VariantType.Enum:
							return new Variant(b.EnumValue);
						case VariantType.Int32:
						case VariantType.Int64:
						case VariantType.UInt64:
						case VariantType.Float:
						case VariantType.Double:
						case VariantType.Decimal:
						case VariantType.TimeSpan:
							return b;
						case VariantType.String:
							return new Variant(b.ParseDouble());
					}
					throw new InvalidOperationException();
				case VariantType.Bool:
				case VariantType.Int32:
				case VariantType.Int64:
					switch (b.Type)
					{
						case VariantType.Null:
							// Adding Null still widens an Int32 to Int64, even though the value
							// does not change.
							return new Variant(a.Int64);
						case VariantType.Bool:
						case VariantType.Int32:
						case VariantType.Int64:
							// The sum is taken in long, so two Int32 values never overflow int:
							// int.MaxValue + 1 gives Int64 2147483648.
							return new Variant(a.Int64 + b.Int64);
						case VariantType.Enum:
							return new Variant(a.Int64 + b.EnumValue);
						case VariantType.UInt64:
							// Signed and unsigned values meet in double, which holds integers
							// exactly only up to 2^53.
							return new Variant(a.Int64 + (double)b.UInt64);
						case VariantType.Double:
							return new Variant(a.Int64 + b.Double);
						case VariantType.Float:
							return new Variant(a.Int64 + ToDouble(b.Float));
						case VariantType.Decimal:
							return new Variant(a.Int64 + b.Decimal);
						case VariantType.String:
							return new Variant(a.Int64 + b.ParseDouble());
					}
					throw new InvalidOperationException();
				case VariantType.Enum:
					switch (b.Type)
					{
						case VariantType.Null:
							return new Variant(a.EnumValue);
						case VariantType.Bool:
						case VariantType.Int32:
						case VariantType.Int64:
							return new Variant(a.EnumValue + b.Int64);
						case VariantType.Enum:
							return new Variant(a.EnumValue + b.EnumValue);
						case VariantType.UInt64:
							return new Variant(a.EnumValue + (double)b.UInt64);
						case VariantType.Double:
							return new Variant(a.EnumValue + b.Double);
						case VariantType.Float:
							return new Variant(a.EnumValue + ToDouble(b.Float));
						case VariantType.Decimal:
							return new Variant(a.EnumValue + b.Decimal);
						case VariantType.String:
							return new Variant(a.EnumValue + b.ParseDouble());
					}
					throw new InvalidOperationException();
				case VariantType.UInt64:
					switch (b.Type)
					{
						case VariantType.Null:
							return new Variant(a.UInt64);
						case VariantType.Bool:
						case VariantType.Int32:
						case VariantType.Int64:
							return new Variant((double)a.UInt64 + b.Int64);
						case VariantType.Enum:
							return new Variant(a.UInt64 + (double)b.EnumValue);
						case VariantType.UInt64:
							return new Variant(a.UInt64 + b.UInt64);
						case VariantType.Double:
							return new Variant(a.UInt64 + b.Double);
						case VariantType.Float:
							return new Variant(a.UInt64 + ToDouble(b.Float));
						case VariantType.Decimal:
							return new Variant(a.UInt64 + b.Decimal);
						case VariantType.String:
							return new Variant(a.UInt64 + b.ParseDouble());
					}
					throw new InvalidOperationException();
				case VariantType.Double:
					switch (b.Type)
					{
						case VariantType.Null:
							return a;
						case VariantType.Bool:
						case VariantType.Int32:
						case VariantType.Int64:
							return new Variant(a.Double + b.Int64);
						case VariantType.Enum:
							return new Variant(a.Double + b.EnumValue);
						case VariantType.UInt64:
							return new Variant(a.Double + b.UInt64);
						case VariantType.Double:
							return new Variant(a.Double + b.Double);
						case VariantType.Float:
							return new Variant(a.Double + ToDouble(b.Float));
						case VariantType.Decimal:
							// The double is cast to decimal, which throws OverflowException for
							// NaN or infinity.
							return new Variant((decimal)a.Double + b.Decimal);
						case VariantType.String:
							return new Variant(a.Double + b.ParseDouble());
					}
					throw new InvalidOperationException();
				case VariantType.Float:
					switch (b.Type)
					{
						case VariantType.Null:
							return a;
						case VariantType.Bool:
						case VariantType.Int32:
						case VariantType.Int64:
							return new Variant(ToDouble(a.Float) + b.Int64);
						case VariantType.Enum:
							return new Variant(ToDouble(a.Float) + b.EnumValue);
						case VariantType.UInt64:
							return new Variant(ToDouble(a.Float) + b.UInt64);
						case VariantType.Double:
							return new Variant(ToDouble(a.Float) + b.Double);
						case VariantType.Float:
							return new Variant(ToDouble(a.Float) + ToDouble(b.Float));
						case VariantType.Decimal:
							return new Variant(ToDecimal(a.Float) + b.Decimal);
						case VariantType.String:
							// Float + String parses the text as a float, so both sides go through
							// the same decimal rounding.
							return new Variant(ToDouble(a.Float) + b.ParseFloat());
					}
					throw new InvalidOperationException();
				case VariantType.Decimal:
					switch (b.Type)
					{
						case VariantType.Null:
							return a;
						case VariantType.Bool:
						case VariantType.Int32:
						case VariantType.Int64:
							return new Variant(a.Decimal + b.Int64);
						case VariantType.Enum:
							return new Variant(a.Decimal + b.EnumValue);
						case VariantType.UInt64:
							return new Variant(a.Decimal + b.UInt64);
						case VariantType.Double:
							return new Variant(a.Decimal + (decimal)b.Double);
						case VariantType.Float:
							return new Variant(a.Decimal + ToDecimal(b.Float));
						case VariantType.Decimal:
							return new Variant(a.Decimal + b.Decimal);
						case VariantType.String:
							return new Variant(a.Decimal + b.ParseDecimal());
					}
					throw new InvalidOperationException();
				// TimeSpan adds only to another TimeSpan or to Null. TimeSpan + Date throws, so
				// the Date must be the left operand.
				case VariantType.TimeSpan:
					switch (b.Type)
					{
						case VariantType.Null:
							return a;
						case VariantType.TimeSpan:
							return new Variant(a.TimeSpan + b.TimeSpan);
					}
					throw new InvalidOperationException();
				// Date + TimeSpan shifts the date. Date + Date concatenates the two
				// current-culture strings instead of adding them. Date + String concatenates the
				// date, formatted by DateToString, with the text. Any other right side, including
				// Null, throws.
				case VariantType.Date:
					switch (b.Type)
					{
						case VariantType.TimeSpan:
							return new Variant(a.Date + b.TimeSpan);
						case VariantType.Date:
							return new Variant(a.ToString() + b.ToString());
						case VariantType.String:
							return new Variant(DateToString(a, null) + b.Str);
					}
					throw new InvalidOperationException();
				// Numeric right sides are added to the parsed text. A Date is concatenated through
				// DateToString, dropping a midnight time, and every other right kind falls to
				// concatenation with that value's current-culture ToString, so "a" + Null gives
				// "a".
				case VariantType.String:
					switch (b.Type)
					{
						case VariantType.Bool:
						case VariantType.Int32:
						case VariantType.Int64:
							return new Variant(a.ParseDouble() + b.Int64);
						case VariantType.Enum:
							return new Variant(a.ParseDouble() + b.EnumValue);
						case VariantType.UInt64:
							return new Variant(a.ParseDouble() + b.UInt64);
						case VariantType.Double:
							return new Variant(a.ParseDouble() + b.Double);
						case VariantType.Float:
							return new Variant(a.ParseFloat() + ToDouble(b.Float));
						case VariantType.Decimal:
							return new Variant(a.ParseDecimal() + b.Decimal);
						case VariantType.Date:
							return new Variant(a.Str + DateToString(b, null));
						default:
							return new Variant(a.Str + b.ToString());
					}
			}
			throw new InvalidOperationException();
		}

		/// <summary>
		/// Formats a Date with the short date pattern "d" when its time of day is exactly midnight,
		/// and with the culture's general date-and-time format otherwise. Values that are not Dates
		/// use ToString(culture), and a null culture means the current culture, which is what
		/// operator + passes.
		/// </summary>
		internal static string DateToString(Variant variant, CultureInfo culture = null)
		{
			if (culture == null)
			{
				culture = CultureInfo.CurrentCulture;
			}

			if (variant.Type != VariantType.Date)
			{
				return variant.ToString(culture);
			}

			if (variant.Date.TimeOfDay.Ticks != 0)
			{
				return variant.ToString(culture);
			}

			return variant.ToString("d", culture);
		}

		/// <summary>
		/// Adds a plain long without wrapping it first. Integer kinds and Null give Int64, UInt64
		/// goes through double, floating and String values give Double, and Decimal stays Decimal.
		/// Date, TimeSpan and Object throw.
		/// </summary>
		public static Variant operator +(Variant a, long b)
		{
			switch (a.Type)
			{
				case VariantType.Null:
					return new Variant(b);
				case VariantType.Bool:
				case VariantType.Int32:
				case VariantType.Int64:
					return new Variant(a.Int64 + b);
				case VariantType.Enum:
					return new Variant(a.EnumValue + b);
				case VariantType.UInt64:
					return new Variant(a.UInt64 + (double)b);
				case VariantType.Double:
					return new Variant(a.Double + b);
				case VariantType.Float:
					return new Variant(ToDouble(a.Float) + b);
				case VariantType.Decimal:
					return new Variant(a.Decimal + b);
				case VariantType.String:
					return new Variant(a.ParseDouble() + b);
			}
			throw new InvalidOperationException();
		}

		/// <summary>
		/// Subtraction follows the result kinds of addition, with these differences: Null on the
		/// left negates the right operand, and String - String subtracts the parsed numbers instead
		/// of concatenating. A String can also be subtracted from a TimeSpan by parsing it. Date -
		/// Date yields a TimeSpan, while Date - TimeSpan yields a Date.
		/// </summary>
		public static Variant operator -(Variant a, Variant b)
		{
			switch (a.Type)
			{
				case VariantType.Null:
					switch (b.Type)
					{
						case VariantType.Null:
							return Zero;
						case VariantType.Bool:
						case VariantType.Int32:
						case VariantType.Int64:
							return new Variant(-b.Int64);
						case VariantType.Enum:
							return new Variant(-b.EnumValue);
						case VariantType.UInt64:
							// Null - UInt64 negates as a double, so values above long.MaxValue
							// keep their magnitude.
							return new Variant(-(double)b.UInt64);
						case VariantType.Double:
							return new Variant(-b.Double);
						case VariantType.Float:
							return new Variant(-ToDouble(b.Float));
						case VariantType.Decimal:
							return new Variant(-b.Decimal);
						case VariantType.TimeSpan:
							return new Variant(-b.TimeSpan);
						case VariantType.String:
							return new Variant(-b.ParseDouble());
					}
					throw new InvalidOperationException();
				case VariantType.Bool:
				case VariantType.Int32:
				case VariantType.Int64:
					switch (b.Type)
					{
						case VariantType.Null:
							// Subtracting Null returns the left value widened to Int64, as
							// addition does.
							return new Variant(a.Int64);
						case VariantType.Bool:
						case VariantType.Int32:
						case VariantType.Int64:
							return new Variant(a.Int64 - b.Int64);
						case VariantType.Enum:
							return new Variant(a.Int64 - b.EnumValue);
						case VariantType.UInt64:
							return new Variant(a.Int64 - (double)b.UInt64);
						case VariantType.Double:
							return new Variant(a.Int64 - b.Double);
						case VariantType.Float:
							return new Variant(a.Int64 - ToDouble(b.Float));
						case VariantType.Decimal:
							return new Variant(a.Int64 - b.Decimal);
						case VariantType.String:
							return new Variant(a.Int64 - b.ParseDouble());
					}
					throw new InvalidOperationException();
				case VariantType.Enum:
					switch (b.Type)
					{
						case VariantType.Null:
							return new Variant(a.EnumValue);
						case VariantType.Bool:
						case VariantType.Int32:
						case VariantType.Int64:
							return new Variant(a.EnumValue - b.Int64);
						case VariantType.Enum:
							return new Variant(a.EnumValue - b.EnumValue);
						case VariantType.UInt64:
							return new Variant(a.EnumValue - (double)b.UInt64);
						case VariantType.Double:
							return new Variant(a.EnumValue - b.Double);
						case VariantType.Float:
							return new Variant(a.EnumValue - ToDouble(b.Float));
						case VariantType.Decimal:
							return new Variant(a.EnumValue - b.Decimal);
						case VariantType.String:
							return new Variant(a.EnumValue - b.ParseDouble());
					}
					throw new InvalidOperationException();
				case VariantType.UInt64:
					switch (b.Type)
					{
						case VariantType.Null:
							return new Variant(a.UInt64);
						case VariantType.Bool:
						case VariantType.Int32:
						case VariantType.Int64:
							// UInt64 minus a signed kind goes through double, so UInt64 0 - Int32
							// 1 is Double -1.
							return new Variant(a.UInt64 - (double)b.Int64);
						case VariantType.Enum:
							return new Variant(a.UInt64 - (double)b.EnumValue);
						case VariantType.UInt64:
							return new Variant(a.UInt64 - b.UInt64);
						case VariantType.Double:
							return new Variant(a.UInt64 - b.Double);
						case VariantType.Float:
							return new Variant(a.UInt64 - ToDouble(b.Float));
						case VariantType.Decimal:
							return new Variant(a.UInt64 - b.Decimal);
						case VariantType.String:
							return new Variant(a.UInt64 - b.ParseDouble());
					}
					throw new InvalidOperationException();
				case VariantType.Double:
					switch (b.Type)
					{
						case VariantType.Null:
							return a;
						case VariantType.Bool:
						case VariantType.Int32:
						case VariantType.Int64:
							return new Variant(a.Double - b.Int64);
						case VariantType.Enum:
							return new Variant(a.Double - b.EnumValue);
						case VariantType.UInt64:
							return new Variant(a.Double - b.UInt64);
						case VariantType.Double:
							return new Variant(a.Double - b.Double);
						case VariantType.Float:
							return new Variant(a.Double - ToDouble(b.Float));
						case VariantType.Decimal:
							return new Variant((decimal)a.Double - b.Decimal);
						case VariantType.String:
							return new Variant(a.Double - b.ParseDouble());
					}
					throw new InvalidOperationException();
				case VariantType.Float:
					switch (b.Type)
					{
						case VariantType.Null:
							return a;
						case VariantType.Bool:
						case VariantType.Int32:
						case VariantType.Int64:
							return new Variant(ToDouble(a.Float) - b.Int64);
						case VariantType.Enum:
							return new Variant(ToDouble(a.Float) - b.EnumValue);
						case VariantType.UInt64:
							return new Variant(ToDouble(a.Float) - b.UInt64);
						case VariantType.Double:
							return new Variant(ToDouble(a.Float) - b.Double);
						case VariantType.Float:
							return new Variant(ToDouble(a.Float) - ToDouble(b.Float));
						case VariantType.Decimal:
							return new Variant(ToDecimal(a.Float) - b.Decimal);
						case VariantType.String:
							return new Variant(ToDouble(a.Float) - b.ParseFloat());
					}
					throw new InvalidOperationException();
				case VariantType.Decimal:
					switch (b.Type)
					{
						case VariantType.Null:
							return a;
						case VariantType.Bool:
						case VariantType.Int32:
						case VariantType.Int64:
							return new Variant(a.Decimal - b.Int64);
						case VariantType.Enum:
							return new Variant(a.Decimal - b.EnumValue);
						case VariantType.UInt64:
							return new Variant(a.Decimal - b.UInt64);
						case VariantType.Double:
							return new Variant(a.Decimal - (decimal)b.Double);
						case VariantType.Float:
							return new Variant(a.Decimal - ToDecimal(b.Float));
						case VariantType.Decimal:
							return new Variant(a.Decimal - b.Decimal);
						case VariantType.String:
							return new Variant(a.Decimal - b.ParseDecimal());
					}
					throw new InvalidOperationException();
				case VariantType.TimeSpan:
					switch (b.Type)
					{
						case VariantType.Null:
							return a;
						case VariantType.TimeSpan:
							return new Variant(a.TimeSpan - b.TimeSpan);
						case VariantType.String:
							return new Variant(a.TimeSpan - b.ParseTimeSpan());
					}
					throw new InvalidOperationException();
				case VariantType.Date:
					switch (b.Type)
					{
						case VariantType.Null:
							return a;
						case VariantType.TimeSpan:
							return new Variant(a.Date - b.TimeSpan);
						case VariantType.Date:
							// The difference of two Dates is a TimeSpan, which then supports
							// TimeSpan arithmetic and comparison.
							return new Variant(a.Date - b.Date);
					}
					throw new InvalidOperationException();
				case VariantType.String:
					switch (b.Type)
					{
						case VariantType.Null:
							// String - Null still parses the text, so non-numeric text throws
							// FormatException here too.
							return new Variant(a.ParseDouble());
						case VariantType.Bool:
						case VariantType.Int32:
						case VariantType.Int64:
							return new Variant(a.ParseDouble() - b.Int64);
						case VariantType.Enum:
							return new Variant(a.ParseDouble() - b.EnumValue);
						case VariantType.UInt64:
							return new Variant(a.ParseDouble() - b.UInt64);
						case VariantType.Double:
							return new Variant(a.ParseDouble() - b.Double);
						case VariantType.Float:
							return new Variant(a.ParseFloat() - ToDouble(b.Float));
						case VariantType.Decimal:
							return new Variant(a.ParseDecimal() - b.Decimal);
						case VariantType.String:
							// Both texts are parsed: "5" - "2" gives Double 3, whereas + would
							// give "52".
							return new Variant(a.ParseDouble() - b.ParseDouble());
					}
					throw new InvalidOperationException();
			}
			throw new InvalidOperationException();
		}

		/// <summary>
		/// Multiplication uses the result kinds of addition: Int64 for integer pairs, Double when
		/// UInt64 mixes with signed or floating kinds, and Decimal whenever Decimal takes part.
		/// Null times any numeric kind is Int32 0, and text on either side is parsed, so "3" * "4"
		/// is Double 12. TimeSpan, Date and Object have no rules and throw.
		/// </summary>
		public static Variant operator *(Variant a, Variant b)
		{
			switch (a.Type)
			{
				case VariantType.Null:
					switch (b.Type)
					{
						case VariantType.Null:
						case VariantType.Bool:
						case VariantType.Int32:
						case VariantType.Int64:
						case VariantType.Enum:
						case VariantType.UInt64:
						case VariantType.Double:
						case VariantType.Float:
						case VariantType.Decimal:
							return Zero;
						case VariantType.String:
							// Multiplying by 0.0 instead of returning Zero keeps IEEE results:
							// text that parses to NaN or an infinity gives NaN, and a negative
							// number gives -0.0.
							return new Variant(0.0 * b.ParseDouble());
					}
					throw new InvalidOperationException();
				case VariantType.Bool:
				case VariantType.Int32:
				case VariantType.Int64:
					switch (b.Type)
					{
						case VariantType.Null:
							return Zero;
						case VariantType.Bool:
						case VariantType.Int32:
						case VariantType.Int64:
							// The product is taken in long, so two Int32 values cannot overflow
							// int: int.MaxValue * 2 gives Int64 4294967294.
							return new Variant(a.Int64 * b.Int64);
						case VariantType.Enum:
							return new Variant(a.Int64 * b.EnumValue);
						case VariantType.UInt64:
							return new Variant(a.Int64 * (double)b.UInt64);
						case VariantType.Double:
							return new Variant(a.Int64 * b.Double);
						case VariantType.Float:
							return new Variant(a.Int64 * ToDouble(b.Float));
						case VariantType.Decimal:
							return new Variant(a.Int64 * b.Decimal);
						case VariantType.String:
							return new Variant(a.Int64 * b.ParseDouble());
					}
					throw new InvalidOperationException();
				case VariantType.Enum:
					switch (b.Type)
					{
						case VariantType.Null:
							return Zero;
						case VariantType.Bool:
						case VariantType.Int32:
						case VariantType.Int64:
							return new Variant(a.EnumValue * b.Int64);
						case VariantType.Enum:
							return new Variant(a.EnumValue * b.EnumValue);
						case VariantType.UInt64:
							return new Variant(a.EnumValue * (double)b.UInt64);
						case VariantType.Double:
							return new Variant(a.EnumValue * b.Double);
						case VariantType.Float:
							return new Variant(a.EnumValue * ToDouble(b.Float));
						case VariantType.Decimal:
							return new Variant(a.EnumValue * b.Decimal);
						case VariantType.String:
							return new Variant(a.EnumValue * b.ParseDouble());
					}
					throw new InvalidOperationException();
				case VariantType.UInt64:
					switch (b.Type)
					{
						case VariantType.Null:
							return Zero;
						case VariantType.Bool:
						case VariantType.Int32:
						case VariantType.Int64:
							return new Variant(a.UInt64 * (double)b.Int64);
						case VariantType.Enum:
							return new Variant(a.UInt64 * (double)b.EnumValue);
						case VariantType.UInt64:
							return new Variant(a.UInt64 * b.UInt64);
						case VariantType.Double:
							return new Variant(a.UInt64 * b.Double);
						case VariantType.Float:
							return new Variant(a.UInt64 * ToDouble(b.Float));
						case VariantType.Decimal:
							return new Variant(a.UInt64 * b.Decimal);
						case VariantType.String:
							return new Variant(a.UInt64 * b.ParseDouble());
					}
					throw new InvalidOperationException();
				case VariantType.Double:
					switch (b.Type)
					{
						case VariantType.Null:
							return Zero;
						case VariantType.Bool:
						case VariantType.Int32:
						case VariantType.Int64:
							return new Variant(a.Double * b.Int64);
						case VariantType.Enum:
							return new Variant(a.Double * b.EnumValue);
						case VariantType.UInt64:
							return new Variant(a.Double * b.UInt64);
						case VariantType.Double:
							return new Variant(a.Double * b.Double);
						case VariantType.Float:
							return new Variant(a.Double * ToDouble(b.Float));
						case VariantType.Decimal:
							return new Variant((decimal)a.Double * b.Decimal);
						case VariantType.String:
							return new Variant(a.Double * b.ParseDouble());
					}
					throw new InvalidOperationException();
				case VariantType.Float:
					switch (b.Type)
					{
						case VariantType.Null:
							return Zero;
						case VariantType.Bool:
						case VariantType.Int32:
						case VariantType.Int64:
							return new Variant(ToDouble(a.Float) * b.Int64);
						case VariantType.Enum:
							return new Variant(ToDouble(a.Float) * b.EnumValue);
						case VariantType.UInt64:
							return new Variant(ToDouble(a.Float) * b.UInt64);
						case VariantType.Double:
							return new Variant(ToDouble(a.Float) * b.Double);
						case VariantType.Float:
							return new Variant(ToDouble(a.Float) * ToDouble(b.Float));
						case VariantType.Decimal:
							return new Variant(ToDecimal(a.Float) * b.Decimal);
						case VariantType.String:
							return new Variant(ToDouble(a.Float) * b.ParseFloat());
					}
					throw new InvalidOperationException();
				case VariantType.Decimal:
					switch (b.Type)
					{
						case VariantType.Null:
							return Zero;
						case VariantType.Bool:
						case VariantType.Int32:
						case VariantType.Int64:
							return new Variant(a.Decimal * b.Int64);
						case VariantType.Enum:
							return new Variant(a.Decimal * b.EnumValue);
						case VariantType.UInt64:
							return new Variant(a.Decimal * b.UInt64);
						case VariantType.Double:
							return new Variant(a.Decimal * (decimal)b.Double);
						case VariantType.Float:
							return new Variant(a.Decimal * ToDecimal(b.Float));
						case VariantType.Decimal:
							return new Variant(a.Decimal * b.Decimal);
						case VariantType.String:
							return new Variant(a.Decimal * b.ParseDecimal());
					}
					throw new InvalidOperationException();
				case VariantType.String:
					switch (b.Type)
					{
						case VariantType.Null:
							return new Variant(a.ParseDouble() * 0.0);
						case VariantType.Bool:
						case VariantType.Int32:
						case VariantType.Int64:
							return new Variant(a.ParseDouble() * b.Int64);
						case VariantType.Enum:
							return new Variant(a.ParseDouble() * b.EnumValue);
						case VariantType.UInt64:
							return new Variant(a.ParseDouble() * b.UInt64);
						case VariantType.Double:
							return new Variant(a.ParseDouble() * b.Double);
						case VariantType.Float:
							return new Variant(a.ParseFloat() * ToDouble(b.Float));
						case VariantType.Decimal:
							return new Variant(a.ParseDecimal() * b.Decimal);
						case VariantType.String:
							return new Variant(a.ParseDouble() * b.ParseDouble());
					}
					throw new InvalidOperationException();
			}
			throw new InvalidOperationException();
		}

		/// <summary>
		/// Division always gives a fractional kind. Integer, Enum and UInt64 operands divide as
		/// double, so Int32 7 / Int32 2 is Double 3.5, while a Decimal on either side divides as
		/// decimal. Double division by zero gives an infinity or NaN, but decimal division by zero
		/// throws DivideByZeroException.
		/// </summary>
		public static Variant operator /(Variant a, Variant b)
		{
			switch (a.Type)
			{
				case VariantType.Null:
					switch (b.Type)
					{
						case VariantType.Null:
							// Null / Null is NaN, matching 0.0 / 0.0. Null over a number divides
							// 0.0 by it, so Null / Int32 0 is also NaN, while Null / Decimal 0
							// throws.
							return new Variant(double.NaN);
						case VariantType.Bool:
						case VariantType.Int32:
						case VariantType.Int64:
							return new Variant(0.0 / b.Int64);
						case VariantType.Enum:
							return new Variant(0.0 / b.EnumValue);
						case VariantType.UInt64:
							return new Variant(0.0 / b.UInt64);
						case VariantType.Double:
							return new Variant(0.0 / b.Double);
						case VariantType.Float:
							return new Variant(0.0 / ToDouble(b.Float));
						case VariantType.Decimal:
							return new Variant(0m / b.Decimal);
						case VariantType.String:
							// Null / String multiplies the parsed value by 0.0 instead of
							// dividing, so Null / "0" gives 0 rather than NaN.
							return new Variant(b.ParseDouble() * 0.0);
					}
					throw new InvalidOperationException();
				case VariantType.Bool:
				case VariantType.Int32:
				case VariantType.Int64:
					switch (b.Type)
					{
						case VariantType.Null:
							// Dividing by Null divides by 0.0: Int32 5 / Null is positive
							// infinity, and Int32 0 / Null is NaN.
							return new Variant(a.Int64 / 0.0);
						case VariantType.Bool:
						case VariantType.Int32:
						case VariantType.Int64:
							// Casting to double before dividing prevents integer division from
							// truncating the quotient.
							return new Variant((double)a.Int64 / b.Int64);
						case VariantType.Enum:
							return new Variant((double)a.Int64 / b.EnumValue);
						case VariantType.UInt64:
							return new Variant((double)a.Int64 / b.UInt64);
						case VariantType.Double:
							return new Variant(a.Int64 / b.Double);
						case VariantType.Float:
							return new Variant(a.Int64 / ToDouble(b.Float));
						case VariantType.Decimal:
							return new Variant(a.Int64 / b.Decimal);
						case VariantType.String:
							return new Variant(a.Int64 / b.ParseDouble());
					}
					throw new InvalidOperationException();
				case VariantType.Enum:
					switch (b.Type)
					{
						case VariantType.Null:
							return new Variant(a.EnumValue / 0.0);
						case VariantType.Bool:
						case VariantType.Int32:
						case VariantType.Int64:
							return new Variant((double)a.EnumValue / b.Int64);
						case VariantType.Enum:
							return new Variant((double)a.EnumValue / b.EnumValue);
						case VariantType.UInt64:
							return new Variant((double)a.EnumValue / b.UInt64);
						case VariantType.Double:
							return new Variant(a.EnumValue / b.Double);
						case VariantType.Float:
							return new Variant(a.EnumValue / ToDouble(b.Float));
						case VariantType.Decimal:
							return new Variant(a.EnumValue / b.Decimal);
						case VariantType.String:
							return new Variant(a.EnumValue / b.ParseDouble());
					}
					throw new InvalidOperationException();
				case VariantType.UInt64:
					switch (b.Type)
					{
						case VariantType.Null:
							return new Variant(a.UInt64 / 0.0);
						case VariantType.Bool:
						case VariantType.Int32:
						case VariantType.Int64:
							return new Variant(a.UInt64 / (double)b.Int64);
						case VariantType.Enum:
							return new Variant(a.UInt64 / (double)b.EnumValue);
						case VariantType.UInt64:
							return new Variant(a.UInt64 / (double)b.UInt64);
						case VariantType.Double:
							return new Variant(a.UInt64 / b.Double);
						case VariantType.Float:
							return new Variant(a.UInt64 / ToDouble(b.Float));
						case VariantType.Decimal:
							return new Variant(a.UInt64 / b.Decimal);
						case VariantType.String:
							return new Variant(a.UInt64 / b.ParseDouble());
					}
					throw new InvalidOperationException();
				case VariantType.Double:
					switch (b.Type)
					{
						case VariantType.Null:
							return new Variant(a.Double / 0.0);
						case VariantType.Bool:
						case VariantType.Int32:
						case VariantType.Int64:
							return new Variant(a.Double / b.Int64);
						case VariantType.Enum:
							return new Variant(a.Double / b.EnumValue);
						case VariantType.UInt64:
							return new Variant(a.Double / b.UInt64);
						case VariantType.Double:
							return new Variant(a.Double / b.Double);
						case VariantType.Float:
							return new Variant(a.Double / ToDouble(b.Float));
						case VariantType.Decimal:
							return new Variant((decimal)a.Double / b.Decimal);
						case VariantType.String:
							return new Variant(a.Double / b.ParseDouble());
					}
					throw new InvalidOperationException();
				case VariantType.Float:
					switch (b.Type)
					{
						case VariantType.Null:
							return new Variant(ToDouble(a.Float) / 0.0);
						case VariantType.Bool:
						case VariantType.Int32:
						case VariantType.Int64:
							return new Variant(ToDouble(a.Float) / b.Int64);
						case VariantType.Enum:
							return new Variant(ToDouble(a.Float) / b.EnumValue);
						case VariantType.UInt64:
							return new Variant(ToDouble(a.Float) / b.UInt64);
						case VariantType.Double:
							return new Variant(ToDouble(a.Float) / b.Double);
						case VariantType.Float:
							return new Variant(ToDouble(a.Float) / ToDouble(b.Float));
						case VariantType.Decimal:
							return new Variant(ToDecimal(a.Float) / b.Decimal);
						case VariantType.String:
							return new Variant(ToDouble(a.Float) / b.ParseFloat());
					}
					throw new InvalidOperationException();
				case VariantType.Decimal:
					switch (b.Type)
					{
						case VariantType.Null:
							// Decimal / Null divides by 0m and so throws DivideByZeroException.
							return new Variant(a.Decimal / 0m);
						case VariantType.Bool:
						case VariantType.Int32:
						case VariantType.Int64:
							return new Variant(a.Decimal / b.Int64);
						case VariantType.Enum:
							return new Variant(a.Decimal / b.EnumValue);
						case VariantType.UInt64:
							return new Variant(a.Decimal / b.UInt64);
						case VariantType.Double:
							return new Variant(a.Decimal / (decimal)b.Double);
						case VariantType.Float:
							return new Variant(a.Decimal / ToDecimal(b.Float));
						case VariantType.Decimal:
							return new Variant(a.Decimal / b.Decimal);
						case VariantType.String:
							return new Variant(a.Decimal / b.ParseDecimal());
					}
					throw new InvalidOperationException();
				case VariantType.String:
					switch (b.Type)
					{
						case VariantType.Null:
							return new Variant(a.ParseDouble() / 0.0);
						case VariantType.Bool:
						case VariantType.Int32:
						case VariantType.Int64:
							return new Variant(a.ParseDouble() / b.Int64);
						case VariantType.Enum:
							return new Variant(a.ParseDouble() / b.EnumValue);
						case VariantType.UInt64:
							return new Variant(a.ParseDouble() / b.UInt64);
						case VariantType.Double:
							return new Variant(a.ParseDouble() / b.Double);
						case VariantType.Float:
							return new Variant(a.ParseFloat() / ToDouble(b.Float));
						case VariantType.Decimal:
							return new Variant(a.ParseDecimal() / b.Decimal);
						case VariantType.String:
							return new Variant(a.ParseDouble() / b.ParseDouble());
					}
					throw new InvalidOperationException();
			}
			throw new InvalidOperationException();
		}

		/// <summary>
		/// Divides by a plain double. Integer kinds, UInt64, floating kinds and text give Double,
		/// and Null returns Int32 0 for any divisor. Decimal casts the divisor to decimal and
		/// divides as decimal, so a zero, NaN or infinite divisor throws.
		/// </summary>
		public static Variant operator /(Variant a, double b)
		{
			switch (a.Type)
			{
				case VariantType.Null:
					return Zero;
				case VariantType.Bool:
				case VariantType.Int32:
				case VariantType.Int64:
					return new Variant(a.Int64 / b);
				case VariantType.Enum:
					return new Variant(a.EnumValue / b);
				case VariantType.UInt64:
					return new Variant(a.UInt64 / b);
				case VariantType.Double:
					return new Variant(a.Double / b);
				case VariantType.Float:
					return new Variant(ToDouble(a.Float) / b);
				case VariantType.Decimal:
					return new Variant(a.Decimal / (decimal)b);
				case VariantType.String:
					return new Variant(a.ParseDouble() / b);
			}
			throw new InvalidOperationException();
		}

		/// <summary>
		/// Integer and Enum pairs keep an Int64 remainder, and C# gives it the dividend's sign, so
		/// Int32 -7 % Int32 3 is -1. UInt64 with signed kinds goes through double, Decimal gives
		/// Decimal, and floating or text pairs give Double. A Null divisor throws
		/// DivideByZeroException for every left kind with rules, an integer or decimal zero divisor
		/// throws the same, and a floating zero divisor gives NaN.
		/// </summary>
		public static Variant operator %(Variant a, Variant b)
		{
			switch (a.Type)
			{
				case VariantType.Null:
					switch (b.Type)
					{
						case VariantType.Null:
							throw new DivideByZeroException();
						case VariantType.Bool:
							// When the Bool is False (stored 0) this throws
							// InvalidOperationException, while True returns Int32 0. Every other
							// numeric divisor, zero included, gives Int32 0.
							if (b.Int64 == 0L)
							{
								throw new InvalidOperationException();
							}
							return Zero;
						case VariantType.Int32:
						case VariantType.Int64:
						case VariantType.UInt64:
						case VariantType.Enum:
						case VariantType.Float:
						case VariantType.Double:
						case VariantType.Decimal:
							return Zero;
						case VariantType.String:
							return new Variant(b.ParseDouble() * 0.0);
					}
					throw new InvalidOperationException();
				case VariantType.Bool:
				case VariantType.Int32:
				case VariantType.Int64:
					switch (b.Type)
					{
						case VariantType.Null:
							throw new DivideByZeroException();
						case VariantType.Bool:
						case VariantType.Int32:
						case VariantType.Int64:
							// The remainder is taken in long, and a zero divisor throws
							// DivideByZeroException. True as a divisor is -1, so any integer %
							// True is 0.
							return new Variant(a.Int64 % b.Int64);
						case VariantType.Enum:
							return new Variant(a.Int64 % b.EnumValue);
						case VariantType.UInt64:
							return new Variant((double)a.Int64 % b.UInt64);
						case VariantType.Double:
							return new Variant(a.Int64 % b.Double);
						case VariantType.Float:
							return new Variant(a.Int64 % ToDouble(b.Float));
						case VariantType.Decimal:
							return new Variant(a.Int64 % b.Decimal);
						case VariantType.String:
							return new Variant(a.Int64 % b.ParseDouble());
					}
					throw new InvalidOperationException();
				case VariantType.Enum:
					switch (b.Type)
					{
						case VariantType.Null:
							throw new DivideByZeroException();
						case VariantType.Bool:
						case VariantType.Int32:
						case VariantType.Int64:
							return new Variant(a.EnumValue % b.Int64);
						case VariantType.Enum:
							return new Variant(a.EnumValue % b.EnumValue);
						case VariantType.UInt64:
							return new Variant((double)a.EnumValue % b.UInt64);
						case VariantType.Double:
							return new Variant(a.EnumValue % b.Double);
						case VariantType.Float:
							return new Variant(a.EnumValue % ToDouble(b.Float));
						case VariantType.Decimal:
							return new Variant(a.EnumValue % b.Decimal);
						case VariantType.String:
							return new Variant(a.EnumValue % b.ParseDouble());
					}
					throw new InvalidOperationException();
				case VariantType.UInt64:
					switch (b.Type)
					{
						case VariantType.Null:
							throw new DivideByZeroException();
						case VariantType.Bool:
						case VariantType.Int32:
						case VariantType.Int64:
							return new Variant(a.UInt64 % (double)b.Int64);
						case VariantType.Enum:
							return new Variant(a.UInt64 % (double)b.EnumValue);
						case VariantType.UInt64:
							return new Variant(a.UInt64 % b.UInt64);
						case VariantType.Double:
							return new Variant(a.UInt64 % b.Double);
						case VariantType.Float:
							return new Variant(a.UInt64 % ToDouble(b.Float));
						case VariantType.Decimal:
							return new Variant(a.UInt64 % (decimal)b.Decimal);
						case VariantType.String:
							return new Variant((double)a.UInt64 % b.ParseDouble());
					}
					throw new InvalidOperationException();
				case VariantType.Double:
					switch (b.Type)
					{
						case VariantType.Null:
							throw new DivideByZeroException();
						case VariantType.Bool:
						case VariantType.Int32:
						case VariantType.Int64:
							return new Variant(a.Double % b.Int64);
						case VariantType.Enum:
							return new Variant(a.Double % b.EnumValue);
						case VariantType.UInt64:
							return new Variant(a.Double % b.UInt64);
						case VariantType.Double:
							return new Variant(a.Double % b.Double);
						case VariantType.Float:
							return new Variant(a.Double % ToDouble(b.Float));
						case VariantType.Decimal:
							return new Variant((decimal)a.Double % b.Decimal);
						case VariantType.String:
							return new Variant(a.Double % b.ParseDouble());
					}
					throw new InvalidOperationException();
				case VariantType.Float:
					switch (b.Type)
					{
						case VariantType.Null:
							throw new DivideByZeroException();
						case VariantType.Bool:
						case VariantType.Int32:
						case VariantType.Int64:
							return new Variant(ToDouble(a.Float) % b.Int64);
						case VariantType.Enum:
							return new Variant(ToDouble(a.Float) % b.EnumValue);
						case VariantType.UInt64:
							return new Variant(ToDouble(a.Float) % b.UInt64);
						case VariantType.Double:
							return new Variant(ToDouble(a.Float) % b.Double);
						case VariantType.Float:
							return new Variant(ToDouble(a.Float) % ToDouble(b.Float));
						case VariantType.Decimal:
							return new Variant(ToDecimal(a.Float) % b.Decimal);
						case VariantType.String:
							return new Variant(ToDouble(a.Float) % b.ParseFloat());
					}
					throw new InvalidOperationException();
				case VariantType.Decimal:
					switch (b.Type)
					{
						case VariantType.Null:
							throw new DivideByZeroException();
						case VariantType.Bool:
						case VariantType.Int32:
						case VariantType.Int64:
							return new Variant(a.Decimal % b.Int64);
						case VariantType.Enum:
							return new Variant(a.Decimal % b.EnumValue);
						case VariantType.UInt64:
							return new Variant(a.Decimal % b.UInt64);
						case VariantType.Double:
							return new Variant(a.Decimal % (decimal)b.Double);
						case VariantType.Float:
							return new Variant(a.Decimal % ToDecimal(b.Float));
						case VariantType.Decimal:
							return new Variant(a.Decimal % b.Decimal);
						case VariantType.String:
							return new Variant(a.Decimal % b.ParseDecimal());
					}
					throw new InvalidOperationException();
				case VariantType.String:
					switch (b.Type)
					{
						case VariantType.Null:
							throw new DivideByZeroException();
						case VariantType.Bool:
						case VariantType.Int32:
						case VariantType.Int64:
							return new Variant(a.ParseDouble() % b.Int64);
						case VariantType.Enum:
							return new Variant(a.ParseDouble() % b.EnumValue);
						case VariantType.UInt64:
							return new Variant(a.ParseDouble() % b.UInt64);
						case VariantType.Double:
							return new Variant(a.ParseDouble() % b.Double);
						case VariantType.Float:
							return new Variant(a.ParseFloat() % ToDouble(b.Float));
						case VariantType.Decimal:
							return new Variant(a.ParseDecimal() % b.Decimal);
						case VariantType.String:
							return new Variant(a.ParseDouble() % b.ParseDouble());
					}
					throw new InvalidOperationException();
			}
			throw new InvalidOperationException();
		}

		/// <summary>
		/// Every numeric pair is raised through Math.Pow in double, so the result is Double even
		/// for integer or Decimal operands: Int32 2 to the power Int32 10 is Double 1024. A Null
		/// exponent returns 1 typed after the base (Int32 1, Double 1.0 or Decimal 1). A Null base
		/// returns Int32 0 for any numeric exponent, including 0.
		/// </summary>
		public static Variant Pow(Variant a, Variant b)
		{
			switch (a.Type)
			{
				case VariantType.Null:
					switch (b.Type)
					{
						case VariantType.Null:
						case VariantType.Bool:
						case VariantType.Int32:
						case VariantType.Int64:
						case VariantType.Enum:
						case VariantType.UInt64:
						case VariantType.Double:
						case VariantType.Float:
						case VariantType.Decimal:
							return Zero;
						case VariantType.String:
							// A Null base with a text exponent multiplies the parsed exponent by
							// 0.0, giving 0 or NaN instead of calling Math.Pow.
							return new Variant(b.ParseDouble() * 0.0);
					}
					throw new InvalidOperationException();
				case VariantType.Bool:
				case VariantType.Int32:
				case VariantType.Int64:
					switch (b.Type)
					{
						case VariantType.Null:
							return new Variant(1);
						case VariantType.Bool:
						case VariantType.Int32:
						case VariantType.Int64:
							// A Bool base uses its stored value, so True raised to 2 is
							// Math.Pow(-1, 2) = 1.
							return new Variant(Math.Pow(a.Int64, b.Int64));
						case VariantType.Enum:
							return new Variant(Math.Pow(a.Int64, b.EnumValue));
						case VariantType.UInt64:
							return new Variant(Math.Pow(a.Int64, b.UInt64));
						case VariantType.Double:
							return new Variant(Math.Pow(a.Int64, b.Double));
						case VariantType.Float:
							return new Variant(Math.Pow(a.Int64, ToDouble(b.Float)));
						case VariantType.Decimal:
							return new Variant(Math.Pow(a.Int64, (double)b.Decimal));
						case VariantType.String:
							return new Variant(Math.Pow(a.Int64, b.ParseDouble()));
					}
					throw new InvalidOperationException();
				case VariantType.Enum:
					switch (b.Type)
					{
						case VariantType.Null:
							return new Variant(1);
						case VariantType.Bool:
						case VariantType.Int32:
						case VariantType.Int64:
							return new Variant(Math.Pow(a.EnumValue, b.Int64));
						case VariantType.Enum:
							return new Variant(Math.Pow(a.EnumValue, b.EnumValue));
						case VariantType.UInt64:
							return new Variant(Math.Pow(a.EnumValue, b.UInt64));
						case VariantType.Double:
							return new Variant(Math.Pow(a.EnumValue, b.Double));
						case VariantType.Float:
							return new Variant(Math.Pow(a.EnumValue, ToDouble(b.Float)));
						case VariantType.Decimal:
							return new Variant(Math.Pow(a.EnumValue, (double)b.Decimal));
						case VariantType.String:
							return new Variant(Math.Pow(a.EnumValue, b.ParseDouble()));
					}
					throw new InvalidOperationException();
				case VariantType.UInt64:
					switch (b.Type)
					{
						case VariantType.Null:
							return new Variant(1);
						case VariantType.Bool:
						case VariantType.Int32:
						case VariantType.Int64:
							return new Variant(Math.Pow(a.UInt64, b.Int64));
						case VariantType.Enum:
							return new Variant(Math.Pow(a.UInt64, b.EnumValue));
						case VariantType.UInt64:
							return new Variant(Math.Pow(a.UInt64, b.UInt64));
						case VariantType.Double:
							return new Variant(Math.Pow(a.UInt64, b.Double));
						case VariantType.Float:
							return new Variant(Math.Pow(a.UInt64, ToDouble(b.Float)));
						case VariantType.Decimal:
							return new Variant(Math.Pow(a.UInt64, (double)b.Decimal));
						case VariantType.String:
							return new Variant(Math.Pow(a.UInt64, b.ParseDouble()));
					}
					throw new InvalidOperationException();
				case VariantType.Double:
					switch (b.Type)
					{
						case VariantType.Null:
							return new Variant(1.0);
						case VariantType.Bool:
						case VariantType.Int32:
						case VariantType.Int64:
							return new Variant(Math.Pow(a.Double, b.Int64));
						case VariantType.Enum:
							return new Variant(Math.Pow(a.Double, b.EnumValue));
						case VariantType.UInt64:
							return new Variant(Math.Pow(a.Double, b.UInt64));
						case VariantType.Double:
							return new Variant(Math.Pow(a.Double, b.Double));
						case VariantType.Float:
							return new Variant(Math.Pow(a.Double, ToDouble(b.Float)));
						case VariantType.Decimal:
							return new Variant(Math.Pow(a.Double, (double)b.Decimal));
						case VariantType.String:
							return new Variant(Math.Pow(a.Double, b.ParseDouble()));
					}
					throw new InvalidOperationException();
				case VariantType.Float:
					switch (b.Type)
					{
						case VariantType.Null:
							return new Variant(1.0);
						case VariantType.Bool:
						case VariantType.Int32:
						case VariantType.Int64:
							return new Variant(Math.Pow(ToDouble(a.Float), b.Int64));
						case VariantType.Enum:
							return new Variant(Math.Pow(ToDouble(a.Float), b.EnumValue));
						case VariantType.UInt64:
							return new Variant(Math.Pow(ToDouble(a.Float), b.UInt64));
						case VariantType.Double:
							return new Variant(Math.Pow(ToDouble(a.Float), b.Double));
						case VariantType.Float:
							return new Variant(Math.Pow(ToDouble(a.Float), ToDouble(b.Float)));
						case VariantType.Decimal:
							return new Variant(Math.Pow(ToDouble(a.Float), (double)b.Decimal));
						case VariantType.String:
							return new Variant(Math.Pow(ToDouble(a.Float), b.ParseFloat()));
					}
					throw new InvalidOperationException();
				case VariantType.Decimal:
					switch (b.Type)
					{
						case VariantType.Null:
							return new Variant(1m);
						case VariantType.Bool:
						case VariantType.Int32:
						case VariantType.Int64:
							// Decimal operands are converted to double for Math.Pow, so the result
							// comes back as a Double with double precision.
							return new Variant(Math.Pow((double)a.Decimal, b.Int64));
						case VariantType.Enum:
							return new Variant(Math.Pow((double)a.Decimal, b.EnumValue));
						case VariantType.UInt64:
							return new Variant(Math.Pow((double)a.Decimal, b.UInt64));
						case VariantType.Double:
							return new Variant(Math.Pow((double)a.Decimal, b.Double));
						case VariantType.Float:
							return new Variant(Math.Pow((double)a.Decimal, ToDouble(b.Float)));
						case VariantType.Decimal:
							return new Variant(Math.Pow((double)a.Decimal, (double)b.Decimal));
						case VariantType.String:
							return new Variant(Math.Pow((double)a.Decimal, b.ParseDouble()));
					}
					throw new InvalidOperationException();
				case VariantType.String:
					switch (b.Type)
					{
						case VariantType.Null:
							// Any parsed base raised to the power 0 gives Double 1.
							return new Variant(Math.Pow(a.ParseDouble(), 0.0));
						case VariantType.Bool:
						case VariantType.Int32:
						case VariantType.Int64:
							return new Variant(Math.Pow(a.ParseDouble(), b.Int64));
						case VariantType.Enum:
							return new Variant(Math.Pow(a.ParseDouble(), b.EnumValue));
						case VariantType.UInt64:
							return new Variant(Math.Pow(a.ParseDouble(), b.UInt64));
						case VariantType.Double:
							return new Variant(Math.Pow(a.ParseDouble(), b.Double));
						case VariantType.Float:
							return new Variant(Math.Pow(a.ParseFloat(), ToDouble(b.Float)));
						case VariantType.Decimal:
							return new Variant(Math.Pow(a.ParseDouble(), (double)b.Decimal));
						case VariantType.String:
							return new Variant(Math.Pow(a.ParseDouble(), b.ParseDouble()));
					}
					throw new InvalidOperationException();
			}
			throw new InvalidOperationException();
		}

		/// <summary>
		/// Two Bools give the logical result as the shared True or False. Any other mix converts
		/// both sides with the explicit long operator and returns the bitwise result as Int64. Null
		/// counts as 0, floating values are rounded halves to even, text is parsed and truncated,
		/// and Date, TimeSpan or Object throw InvalidCastException. A Bool among numbers acts as -1
		/// or 0, so True xor Int32 1 is Int64 -2.
		/// </summary>
		public static Variant Xor(Variant a, Variant b)
		{
			if (a.Type == VariantType.Bool && b.Type == VariantType.Bool)
			{
				if (a.Int64 == b.Int64)
				{
					return False;
				}
				return True;
			}
			return new Variant((long)a ^ (long)b);
		}

		/// <summary>
		/// Splits the same way as Xor: True or Int32 5 gives Int64 -1, because True is all ones.
		/// </summary>
		public static Variant Or(Variant a, Variant b)
		{
			if (a.Type == VariantType.Bool && b.Type == VariantType.Bool)
			{
				if (a.Int64 == 0L && b.Int64 == 0L)
				{
					return False;
				}
				return True;
			}
			return new Variant((long)a | (long)b);
		}

		/// <summary>
		/// Splits the same way as Xor: True and Int32 6 gives Int64 6, and False and any number
		/// gives 0.
		/// </summary>
		public static Variant And(Variant a, Variant b)
		{
			if (a.Type == VariantType.Bool && b.Type == VariantType.Bool)
			{
				if (a.Int64 == 0L || b.Int64 == 0L)
				{
					return False;
				}
				return True;
			}
			return new Variant((long)a & (long)b);
		}

		/// <summary>
		/// Truthiness: Null, zero, the zero date and TimeSpan.Zero are false. A non-null object or
		/// array is true.
		/// </summary>
		public static explicit operator bool(Variant v)
		{
			// Text is trimmed and tested in order. First, if IsNumber sees a numeric start and
			// decimal.TryParse accepts the text, exponents included, the result is true when the
			// number is nonzero, so " 0.0 " is false and "1e3" is true. Next, "false" in any case
			// is false. Otherwise any non-empty original text is true, including "no", "0x0" and
			// whitespace-only text.
			switch (v.Type)
			{
				case VariantType.Null:
					return false;
				case VariantType.Bool:
				case VariantType.Int32:
				case VariantType.Int64:
					return v.Int64 != 0L;
				case VariantType.Enum:
					return v.EnumValue != 0L;
				case VariantType.UInt64:
					return v.UInt64 != 0UL;
				case VariantType.Double:
					// NaN compares unequal to zero, so a Double or Float NaN converts to true.
					return v.Double != 0.0;
				case VariantType.Float:
					return v.Float != 0f;
				case VariantType.Decimal:
					return v.Decimal != 0;
				case VariantType.String:
					{
						var strVal = v.Str.Trim();
						decimal decimalVal;
						if (IsNumber(strVal) && decimal.TryParse(strVal, NumberStyles.Float, CultureInfo.InvariantCulture, out decimalVal))
							return decimalVal != 0;
						if (string.Equals(strVal, Boolean.FalseString, StringComparison.OrdinalIgnoreCase))
							return false;
						return v.Str.Length > 0;
					}
				case VariantType.TimeSpan:
					return v.TimeSpan != TimeSpan.Zero;
				case VariantType.Date:
					return !Equals(v.Date, new DateTime());
				case VariantType.Object:
				case VariantType.Array:
					return v.Object != null;
			}
			return false;
		}

		/// <summary>
		/// Looks only at the start of the text: after an optional sign and an optional '.', the
		/// next character must be a digit. So "-.5" and "7abc" pass while "", "-" and ".x" fail.
		/// The loop body always returns on its first pass, and the full check is left to
		/// decimal.TryParse.
		/// </summary>
		private static bool IsNumber(string s)
		{
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '+' || s[i] == '-')
				{
					i++;
					if (i >= s.Length)
						return false;
				}
				if (s[i] == '.')
				{
					i++;
					if (i >= s.Length)
						return false;
				}
				return s[i] >= '0' && s[i] <= '9';
			}
			return false;
		}

		/// <summary>
		/// Fractional kinds and parsed text are rounded with Math.Round, halves to even, so 2.5
		/// gives 2 and 3.5 gives 4. True gives -1. Null and Array fall through to 0, while Date,
		/// TimeSpan and Object throw InvalidCastException.
		/// </summary>
		public static explicit operator int(Variant v)
		{
			switch (v.Type)
			{
				case VariantType.Bool:
				case VariantType.Int32:
				case VariantType.Int64:
					return (int)v.Int64;
				case VariantType.Enum:
					return (int)v.EnumValue;
				case VariantType.UInt64:
					return (int)Math.Round((double)v.UInt64);
				case VariantType.Double:
					return (int)Math.Round(v.Double);
				case VariantType.Float:
					return (int)Math.Round(ToDouble(v.Float));
				case VariantType.Decimal:
					return (int)Math.Round(v.Decimal);
				case VariantType.String:
					return (int)Math.Round(v.ParseDouble());
                case VariantType.TimeSpan:
                case VariantType.Date:
                case VariantType.Object:
                    throw new InvalidCastException();
            }
			return 0;
		}

		/// <summary>
		/// Works like the int conversion except that text is truncated toward zero instead of
		/// rounded: "2.7" gives 2 here but 3 through the int conversion.
		/// </summary>
		public static explicit operator long(Variant v)
		{
			switch (v.Type)
			{
				case VariantType.Bool:
				case VariantType.Int32:
				case VariantType.Int64:
					return v.Int64;
				case VariantType.Enum:
					return v.EnumValue;
				case VariantType.UInt64:
					return (long)Math.Round((double)v.UInt64);
				case VariantType.Double:
					return (long)Math.Round(v.Double);
				case VariantType.Float:
					return (long)Math.Round(ToDouble(v.Float));
				case VariantType.Decimal:
					return (long)Math.Round(v.Decimal);
				case VariantType.String:
					return (long)v.ParseDouble();
                case VariantType.TimeSpan:
                case VariantType.Date:
                case VariantType.Object:
                    throw new InvalidCastException();
            }
			return 0L;
		}

		/// <summary>
		/// True's stored -1 reinterpreted as ulong is ulong.MaxValue. Text is truncated like in the
		/// long conversion, and Null and Array give 0.
		/// </summary>
		public static explicit operator ulong(Variant v)
		{
			switch (v.Type)
			{
				case VariantType.Bool:
				case VariantType.Int32:
				case VariantType.Int64:
					return (ulong)v.Int64;
				case VariantType.Enum:
					return (ulong)v.EnumValue;
				case VariantType.UInt64:
					return v.UInt64;
				case VariantType.Double:
					return (ulong)Math.Round(v.Double);
				case VariantType.Float:
					return (ulong)Math.Round(ToDouble(v.Float));
				case VariantType.Decimal:
					return (ulong)Math.Round(v.Decimal);
				case VariantType.String:
					return (ulong)v.ParseDouble();
                case VariantType.TimeSpan:
                case VariantType.Date:
                case VariantType.Object:
                    throw new InvalidCastException();
            }
			return 0UL;
		}

		public static explicit operator double(Variant v)
		{
			switch (v.Type)
			{
				case VariantType.Bool:
				case VariantType.Int32:
				case VariantType.Int64:
					return v.Int64;
				case VariantType.Enum:
					return v.EnumValue;
				case VariantType.UInt64:
					return v.UInt64;
				case VariantType.Double:
					return v.Double;
				case VariantType.Float:
					return ToDouble(v.Float);
				case VariantType.Decimal:
					return (double)v.Decimal;
				case VariantType.String:
					return Convert.ToDouble(v.Str, CultureInfo.InvariantCulture);
                case VariantType.TimeSpan:
                case VariantType.Date:
                case VariantType.Object:
                    throw new InvalidCastException();
            }
			return 0.0;
		}

		/// <summary>
		/// Double and Decimal narrow to float precision, and integers beyond 2^24 lose their low
		/// digits. Null and Array give 0.
		/// </summary>
		public static explicit operator float(Variant v)
		{
			switch (v.Type)
			{
				case VariantType.Bool:
				case VariantType.Int32:
				case VariantType.Int64:
					return v.Int64;
				case VariantType.Enum:
					return v.EnumValue;
				case VariantType.UInt64:
					return v.UInt64;
				case VariantType.Double:
					return (float)v.Double;
				case VariantType.Float:
					return v.Float;
				case VariantType.Decimal:
					return (float)v.Decimal;
				case VariantType.String:
					return Convert.ToSingle(v.Str, CultureInfo.InvariantCulture);
                case VariantType.TimeSpan:
                case VariantType.Date:
                case VariantType.Object:
                    throw new InvalidCastException();
            }
			return 0f;
		}

		/// <summary>
		/// A Double is converted with a cast that throws OverflowException for NaN, infinities or
		/// values beyond decimal's range, and a Float goes through ToDecimal with the same limits.
		/// Text is parsed straight to decimal.
		/// </summary>
		public static explicit operator decimal(Variant v)
		{
			switch (v.Type)
			{
				case VariantType.Bool:
				case VariantType.Int32:
				case VariantType.Int64:
					return v.Int64;
				case VariantType.Enum:
					return v.EnumValue;
				case VariantType.UInt64:
					return v.UInt64;
				case VariantType.Double:
					return (decimal)v.Double;
				case VariantType.Float:
					return ToDecimal(v.Float);
				case VariantType.Decimal:
					return v.Decimal;
				case VariantType.String:
					return Convert.ToDecimal(v.Str, CultureInfo.InvariantCulture);
                case VariantType.TimeSpan:
                case VariantType.Date:
                case VariantType.Object:
                    throw new InvalidCastException();
            }
			return 0m;
		}

		/// <summary>
		/// Uses the current culture, so the result matches ToString() and depends on the thread's
		/// culture. Null gives an empty string.
		/// </summary>
		public static explicit operator string(Variant v)
		{
			return v.ToString();
		}

		/// <summary>
		/// Only Date and text convert. Null and every numeric kind throw InvalidCastException, and
		/// text is parsed with the invariant culture.
		/// </summary>
		public static explicit operator DateTime(Variant v)
		{
			switch (v.Type)
			{
				case VariantType.Date:
					return v.Date;
                case VariantType.String:
                    return v.ParseDate();
            }
			throw new InvalidCastException();
		}

		/// <summary>
		/// Only TimeSpan and text convert, and text goes through TimeSpan.Parse with the current
		/// culture.
		/// </summary>
		public static explicit operator TimeSpan(Variant v)
		{
			switch (v.Type)
			{
				case VariantType.TimeSpan:
					return v.TimeSpan;
                case VariantType.String:
                    return v.ParseTimeSpan();
            }
			throw new InvalidCastException();
		}

	}
}
