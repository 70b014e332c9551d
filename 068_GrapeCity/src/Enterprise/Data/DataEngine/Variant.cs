/*
 * Implements a small tagged value that can carry a null, a boolean, a signed or unsigned integer,
 * a float, double or decimal, a date, a time span, a string, an enum, an array or any other
 * object, along with the loose arithmetic, comparison and conversion rules between them. The
 * reference slot holds either the carried object itself or a TypeMarker singleton; with a marker,
 * the number, tick count or flag lives in the overlapping value fields. The binary operators
 * switch first on the left operand's Type and then on the right's, and promote the pair to long,
 * double, decimal, date or time span arithmetic. Strings are parsed with the invariant culture
 * wherever a number is wanted. Null mostly acts as a zero of the other operand's kind, and
 * equality is defined as CompareTo returning zero, so one set of promotion rules decides both.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Runtime.InteropServices;
using GrapeCity.QuaveRen.VisualStudio.Internal;

namespace GrapeCity.Enterprise.Data.DataEngine
{
	/// <summary>
	/// Represents a variant instance that could hold any value that DSL support.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Explicit)]
	[DebuggerDisplay("{Type}({ToString()})")]
	public partial struct Variant : IEquatable<Variant>, IComparable<Variant>, IComparable, IFormattable
	{
		/// <summary>
		/// Null is built through the private object constructor, so it stores the Null marker
		/// rather than a null reference; default(Variant), whose reference slot is null, still
		/// reports VariantType.Null through the Type switch.
		/// </summary>
		[SuppressMessage("Microsoft.Performance", "CA1805:DoNotInitializeUnnecessarily", Justification = "Default value is needed to work in medium trust environment")]
		public static readonly Variant Null = new Variant((object)null);
		/// <summary>
		/// Zero is an Int32 zero, and several operators return it for Null operands, so those
		/// results are Int32 even when the other operand is a Double or Decimal.
		/// </summary>
		public static readonly Variant Zero = new Variant(0);
		/// <summary>
		/// True and False are the shared results of Xor, Or and And when both operands are Bool;
		/// True stores -1 in the Int64 slot and False stores 0.
		/// </summary>
		public static readonly Variant True = new Variant(true);
		public static readonly Variant False = new Variant(false);
		/// <summary>
		/// Comparer exposes CompareTo, Equals and GetHashCode through the IComparer and
		/// IEqualityComparer interfaces, for sorted collections and hash-based lookups of variants.
		/// </summary>
		public static readonly VariantComparer Comparer = new VariantComparer();

		#region Value (Void, Bool, Int32, Int64, Float, Double, Decimal, String, Date, TimeSpan, Enum, Object, Array)

		/// <summary>
		/// Gets variant type.
		/// </summary>
		public VariantType Type
		{
			get
			{
				// Decoding order matters: a TypeMarker names an unboxed kind, and a null reference
				// is the zero-initialized default value. A string is checked before the array
				// flag, so Array of a string reports String. Only then are an enum and the array
				// flag considered.
				switch (_objectOrType)
				{
					case TypeMarker type:
						return type.Type;
					case null:
						return VariantType.Null;
					case string _:
						return VariantType.String;
					default:
						// Enum is recognized from the runtime type of the boxed value, so any
						// boxed enum stored in the reference slot reports Enum without needing a
						// marker.
						if (_objectOrType.GetType().GetTypeInfo().IsEnum)
							return VariantType.Enum;
						// IsArray overlaps the low byte of the value fields. Reading it here is
						// only meaningful because object-holding variants come from the private
						// object constructor, which leaves those bytes zero unless Array sets the
						// flag afterwards.
						if (IsArray)
							return VariantType.Array;
						return VariantType.Object;
				}
			}
		}

		/// <summary>
		/// The runtime refuses explicit layouts in which a reference overlaps a value field, so the
		/// reference has offset 0 to itself and every value field starts at offset 8.
		/// </summary>
		[FieldOffset(0)]
		private object _objectOrType;

		/// <summary>
		/// Int64 carries Bool (-1 for true, 0 for false), Int32 (sign-extended), Int64, and the
		/// tick counts of Date and TimeSpan; only one overlapping field is meaningful at a time,
		/// chosen by the marker.
		/// </summary>
		[FieldOffset(8)]
		private readonly long Int64;
		/// <summary>
		/// UInt64 shares the bytes of Int64, so reading it reinterprets the same 64 bits: a stored
		/// -1 reads back as 18446744073709551615.
		/// </summary>
		[FieldOffset(8)]
		private readonly ulong UInt64;
		/// <summary>
		/// Float uses only the first four bytes; the remaining four stay zero because its
		/// constructor first chains to this().
		/// </summary>
		[FieldOffset(8)]
		private readonly float Float;
		[FieldOffset(8)]
		private readonly double Double;
		/// <summary>
		/// Decimal is the widest field, spanning sixteen bytes from offset 8, so it covers every
		/// other value field.
		/// </summary>
		[FieldOffset(8)]
		private readonly decimal Decimal;
		/// <summary>
		/// IsArray is only set by Array and only read by Type, for variants whose reference slot
		/// holds a plain object.
		/// </summary>
		[FieldOffset(8)]
		private readonly bool IsArray;

		private object Object => _objectOrType;

		/// <summary>
		/// Bool parses the reference slot when it holds a non-empty string, accepting only the
		/// words True or False in any case. Otherwise any non-zero Int64 counts as true. For a Bool
		/// variant the slot holds a marker, so the Int64 path is taken.
		/// </summary>
		private bool Bool => _objectOrType is string stringValue && !string.IsNullOrEmpty(stringValue) ? Convert.ToBoolean(stringValue, CultureInfo.InvariantCulture) : Convert.ToBoolean(Int64, CultureInfo.InvariantCulture);

		/// <summary>
		/// Dates are rebuilt from ticks alone, so the DateTimeKind of the original value is not
		/// kept and comes back Unspecified.
		/// </summary>
		private DateTime Date => new DateTime(Int64);

		private TimeSpan TimeSpan => new TimeSpan(Int64);

		private string Str => _objectOrType as string;

		/// <summary>
		/// EnumValue converts the boxed enum through Convert.ToInt64, so enums of any underlying
		/// integer type are compared and combined as long.
		/// </summary>
		private long EnumValue => Convert.ToInt64(Object, CultureInfo.InvariantCulture);

		public bool IsNull => Type == VariantType.Null;

		/// <summary>
		/// True for Null and for a String whose text is exactly empty; whitespace-only strings do
		/// not count as empty here.
		/// </summary>
		public bool IsNullOrEmptyString => IsNull || (Type == VariantType.String && Str == string.Empty);

		#endregion

		#region Constructors

		/// <summary>
		/// Chaining to this() zeroes every overlapping field first. This satisfies the struct's
		/// definite-assignment rule and leaves the bytes the stored value does not cover at zero;
		/// every public value constructor does the same.
		/// </summary>
		public Variant(bool value)
			: this()
		{
			_objectOrType = TypeMarker.Bool;
			// True is stored as -1, with all bits set. Wherever a Bool is read as a number it
			// counts as -1, not 1, and the bitwise operators treat it as a full mask.
			Int64 = value ? -1 : 0;
		}

		public Variant(int value)
			: this()
		{
			_objectOrType = TypeMarker.Int32;
			// An Int32 is widened into the Int64 slot, and only the marker tells it apart from an
			// Int64, so arithmetic on two Int32 values yields an Int64 result.
			Int64 = value;
		}

		public Variant(long value)
			: this()
		{
			_objectOrType = TypeMarker.Int64;
			Int64 = value;
		}

		public Variant(ulong value)
			: this()
		{
			_objectOrType = TypeMarker.UInt64;
			// UInt64 is written through its own field, so values above long.MaxValue keep their
			// exact bit pattern.
			UInt64 = value;
		}

		public Variant(double value)
			: this()
		{
			_objectOrType = TypeMarker.Double;
			Double = value;
		}

		public Variant(float value)
			: this()
		{
			_objectOrType = TypeMarker.Float;
			Float = value;
		}

		public Variant(decimal value)
			: this()
		{
			_objectOrType = TypeMarker.Decimal;
			Decimal = value;
		}

		/// <summary>
		/// A char becomes a one-character String variant; there is no separate char kind.
		/// </summary>
		public Variant(char value)
			: this(new string(value, 1))
		{
		}

		/// <summary>
		/// Casting to object routes to the private constructor, so a null string produces a Null
		/// variant, not an empty String.
		/// </summary>
		public Variant(string value)
			: this((object)value)
		{
		}

		/// <summary>
		/// Time spans and dates both keep only their tick count in Int64; the marker decides which
		/// type is rebuilt when the value is read.
		/// </summary>
		public Variant(TimeSpan value)
			: this()
		{
			_objectOrType = TypeMarker.TimeSpan;
			Int64 = value.Ticks;
		}

		public Variant(DateTime value)
			: this()
		{
			_objectOrType = TypeMarker.Date;
			Int64 = value.Ticks;
		}

		/// <summary>
		/// Stores the reference as is, or the Null marker for null, so a constructed Null never has
		/// a null reference slot; the value fields stay zero.
		/// </summary>
		private Variant(object value)
			: this()
		{
			_objectOrType = value ?? TypeMarker.Null;
		}

		/// <summary>
		/// Array wraps any object and sets the IsArray flag. The flag only matters when the object
		/// is neither null, a string nor an enum, because Type checks those first.
		/// </summary>
		public static Variant Array(object arr)
		{
			return new Variant(arr, true);
		}

		/// <summary>
		/// The object constructor runs before this body, so the flag is written after the fields
		/// have been zeroed and survives.
		/// </summary>
		private Variant(object obj, bool arr)
			: this(obj)
		{
			IsArray = arr;
		}

		/// <summary>
		/// Widens a float to double through decimal, so the double gets the float's short decimal
		/// form. Convert.ToDecimal on a float keeps at most seven significant digits, so 0.1f
		/// becomes 0.1 rather than 0.100000001490116. NaN and the infinities are mapped directly
		/// because decimal cannot hold them.
		/// </summary>
		private static double ToDouble(float value)
		{
			if (float.IsNaN(value)) return double.NaN;
			if (float.IsPositiveInfinity(value)) return double.PositiveInfinity;
			if (float.IsNegativeInfinity(value)) return double.NegativeInfinity;
			// The bounds are decimal's range. Outside it, Convert.ToDecimal would overflow, so
			// large magnitudes widen directly and keep the binary float value.
			if (value > -7.9228163E+28f && value < 7.9228163E+28f)
				return Convert.ToDouble(Convert.ToDecimal(value));
			return value;
		}

		private static decimal ToDecimal(float value)
		{
			return (decimal)ToDouble(value);
		}

		/// <summary>
		/// Boxes the carried value in its natural CLR type. Bool becomes a real bool by testing the
		/// slot against zero, Int32 is narrowed back from the Int64 slot, Date and TimeSpan are
		/// rebuilt from ticks, and reference-held kinds return the object itself.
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

		#endregion

		#region Equality and comparison

		/// <summary>
		/// The equality operators go through Equals, which uses CompareTo, so they follow the same
		/// cross-type promotion and can throw when two kinds have no comparison.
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
		/// The argument is wrapped by FromObject and then compared as a Variant, so comparing with
		/// a plain value uses the same rules as comparing two variants.
		/// </summary>
		public override bool Equals(object other)
		{
			return Equals(FromObject(other));
		}

		/// <summary>
		/// Equal means CompareTo returns zero, and this crosses types: Variant(1) equals
		/// Variant(1.0) and Variant("1"), and Null equals Zero and the empty string. Pairs that
		/// CompareTo rejects, such as a Date against an Int32, throw InvalidOperationException
		/// instead of returning false.
		/// </summary>
		public bool Equals(Variant b)
		{
			return CompareTo(b) == 0;
		}

		/// <summary>
		/// Integer-like kinds hash the low 32 bits of the Int64 slot, so a Date or TimeSpan hashes
		/// by its truncated tick count. Floating and decimal kinds use their own hash, reference
		/// kinds use the object's hash, and Null and Array return 0.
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
				default:
					return 0;
			}
		}

		/// <summary>
		/// Formats the carried value with the given provider. Bool ignores the provider and always
		/// yields True or False, Null yields an empty string, Enum uses the enum's own name, and
		/// Int32 and Int64 both format the long slot.
		/// </summary>
		public string ToString(IFormatProvider formatProvider)
		{
			switch (Type)
			{
				case VariantType.Null:
					return string.Empty;
				case VariantType.Bool:
					return Int64 == 0 ? bool.FalseString : bool.TrueString;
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
					// Other objects format through Convert.ToString, which passes the provider to
					// the object when it implements IFormattable.
					return Convert.ToString(Object, formatProvider);
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		/// <summary>
		/// Uses the current culture, so the same Double can print with a comma or a dot depending
		/// on the thread. The explicit string conversion and the string concatenation in operator +
		/// both rely on this overload.
		/// </summary>
		public override string ToString()
		{
			return ToString(CultureInfo.CurrentCulture);
		}

		public string ToString(string format, IFormatProvider formatProvider)
		{
			// A null or empty format defers to the provider-only overload, so the two overloads
			// agree when no format is given.
			if (string.IsNullOrEmpty(format)) return ToString(formatProvider);
			switch (Type)
			{
				case VariantType.Null:
					return string.Empty;
				case VariantType.Bool:
					return Int64 == 0 ? bool.FalseString : bool.TrueString;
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
					// Time spans ignore both the format and the provider here and always use the
					// constant TimeSpan format.
					return TimeSpan.ToString();
				case VariantType.Enum:
					// Enum formatting honours the format string, such as D for the number, but
					// ignores the provider.
					return ((Enum)Object).ToString(format);
				case VariantType.Object:
					return Convert.ToString(Object, formatProvider);
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		/// <summary>
		/// Wraps the argument with FromObject, then compares with the Variant overload.
		/// </summary>
		public int CompareTo(object obj)
		{
			return CompareTo(FromObject(obj));
		}

		/// <summary>
		/// Dispatches on the left operand's kind, then on the right's, and compares in a shared
		/// domain. Integer kinds compare as long, mixes with floating kinds as double, and mixes
		/// with Decimal as decimal. Strings are parsed into the other side's domain. Any pair
		/// without a branch throws InvalidOperationException, including every comparison whose left
		/// side is an Array.
		/// </summary>
		public int CompareTo(Variant b)
		{
			switch (Type)
			{
				// A Null left side acts as the zero of the right side's kind: 0, 0.0, the empty
				// string, or tick 0 for dates and time spans. Against an Enum, Object or Array it
				// returns -1, so Null sorts first there.
				case VariantType.Null:
					switch (b.Type)
					{
						case VariantType.Null:
							return 0;
						case VariantType.Bool:
						case VariantType.Int32:
						case VariantType.Int64:
							// Because true is stored as -1, Null compared with a true Bool returns
							// 1.
							return 0L.CompareTo(b.Int64);
						case VariantType.UInt64:
							return 0UL.CompareTo(b.UInt64);
						case VariantType.Double:
							return 0.0.CompareTo(b.Double);
						case VariantType.Float:
							return 0.0F.CompareTo(b.Float);
						case VariantType.Decimal:
							return ((decimal)0.0).CompareTo(b.Decimal);
						case VariantType.Date:
							return new DateTime(0).CompareTo(b.Date);
						case VariantType.TimeSpan:
							return new TimeSpan(0).CompareTo(b.TimeSpan);
						case VariantType.String:
							return string.Empty.CompareTo(b.Str);
						default:
							return -1;
					}

				// A Bool compares numerically through its stored -1 or 0, so in these branches
				// Variant(true) is less than Variant(false) and less than Variant(0).
				case VariantType.Bool:
					switch (b.Type)
					{
						case VariantType.Null:
						case VariantType.Bool:
						case VariantType.Int32:
						case VariantType.Int64:
							return Int64.CompareTo(b.Int64);
						case VariantType.Enum:
							return Int64.CompareTo(b.EnumValue);
						case VariantType.UInt64:
							return Int64.CompareTo((long)b.UInt64);
						case VariantType.Double:
							return ((double)Int64).CompareTo(b.Double);
						case VariantType.Float:
							return ((double)Int64).CompareTo(ToDouble(b.Float));
						case VariantType.Decimal:
							return ((decimal)Int64).CompareTo(b.Decimal);
						case VariantType.String:
							// Against a string, the comparison switches to bool ordering, where
							// false sorts before true, so the sign differs from the numeric
							// branches: true against "1" returns 0, and true against "0" returns
							// 1.
							return Bool.CompareTo(b.ParseBoolean());
						default:
							throw new InvalidOperationException();
					}

				case VariantType.Int32:
				case VariantType.Int64:
					switch (b.Type)
					{
						case VariantType.Null:
						case VariantType.Bool:
						case VariantType.Int32:
						case VariantType.Int64:
							return Int64.CompareTo(b.Int64);
						case VariantType.Enum:
							return Int64.CompareTo(b.EnumValue);
						case VariantType.UInt64:
							// In an unchecked context, unsigned values above long.MaxValue wrap to
							// negatives in this cast, so they compare below small positive
							// integers.
							return Int64.CompareTo((long)b.UInt64);
						case VariantType.Double:
							return ((double)Int64).CompareTo(b.Double);
						case VariantType.Float:
							return ((double)Int64).CompareTo(ToDouble(b.Float));
						case VariantType.Decimal:
							return ((decimal)Int64).CompareTo(b.Decimal);
						case VariantType.String:
							return ((double)Int64).CompareTo(b.ParseDouble());
						default:
							throw new InvalidOperationException();
					}

				// Enums compare by their underlying value widened to long, so an enum member
				// equals the integer with the same value.
				case VariantType.Enum:
					switch (b.Type)
					{
						case VariantType.Null:
						case VariantType.Bool:
						case VariantType.Int32:
						case VariantType.Int64:
							return EnumValue.CompareTo(b.Int64);
						case VariantType.Enum:
							return EnumValue.CompareTo(b.EnumValue);
						case VariantType.UInt64:
							return EnumValue.CompareTo((long)b.UInt64);
						case VariantType.Double:
							return ((double)EnumValue).CompareTo(b.Double);
						case VariantType.Float:
							return ((double)EnumValue).CompareTo(ToDouble(b.Float));
						case VariantType.Decimal:
							return ((decimal)EnumValue).CompareTo(b.Decimal);
						case VariantType.String:
							return ((double)EnumValue).CompareTo(b.ParseDouble());
						default:
							throw new InvalidOperationException();
					}

				// The unsigned left side compares as long against signed kinds but as ulong
				// against another UInt64, so only UInt64 pairs use the full unsigned range.
				case VariantType.UInt64:
					switch (b.Type)
					{
						case VariantType.Null:
						case VariantType.Bool:
						case VariantType.Int32:
						case VariantType.Int64:
							return ((long)UInt64).CompareTo(b.Int64);
						case VariantType.Enum:
							return ((long)UInt64).CompareTo(b.EnumValue);
						case VariantType.UInt64:
							return UInt64.CompareTo(b.UInt64);
						case VariantType.Double:
							return ((double)UInt64).CompareTo(b.Double);
						case VariantType.Float:
							return ((double)UInt64).CompareTo(ToDouble(b.Float));
						case VariantType.Decimal:
							return ((decimal)UInt64).CompareTo(b.Decimal);
						case VariantType.String:
							return ((double)UInt64).CompareTo(b.ParseDouble());
						default:
							throw new InvalidOperationException();
					}

				case VariantType.Double:
					switch (b.Type)
					{
						case VariantType.Null:
						case VariantType.Bool:
						case VariantType.Int32:
						case VariantType.Int64:
							return Double.CompareTo((double)b.Int64);
						case VariantType.Enum:
							return Double.CompareTo((double)b.EnumValue);
						case VariantType.UInt64:
							return Double.CompareTo((double)b.UInt64);
						case VariantType.Double:
							return Double.CompareTo(b.Double);
						case VariantType.Float:
							return Double.CompareTo(ToDouble(b.Float));
						case VariantType.Decimal:
							// A Double meeting a Decimal is cast to decimal, which throws
							// OverflowException for NaN, infinities and values beyond decimal's
							// range.
							return ((decimal)Double).CompareTo(b.Decimal);
						case VariantType.String:
							return Double.CompareTo(b.ParseDouble());
						default:
							throw new InvalidOperationException();
					}

				case VariantType.Float:
					switch (b.Type)
					{
						case VariantType.Null:
						case VariantType.Bool:
						case VariantType.Int32:
						case VariantType.Int64:
							return ToDouble(Float).CompareTo((double)b.Int64);
						case VariantType.Enum:
							return ToDouble(Float).CompareTo((double)b.EnumValue);
						case VariantType.UInt64:
							return ToDouble(Float).CompareTo((double)b.UInt64);
						case VariantType.Double:
							return ToDouble(Float).CompareTo(b.Double);
						case VariantType.Float:
							return ToDouble(Float).CompareTo(ToDouble(b.Float));
						case VariantType.Decimal:
							return ToDecimal(Float).CompareTo(b.Decimal);
						case VariantType.String:
							return ToDouble(Float).CompareTo(b.ParseDouble());
						default:
							throw new InvalidOperationException();
					}

				// Decimal comparisons keep decimal precision against integers, enums and numeric
				// strings, and convert doubles and floats to decimal, which can overflow in the
				// same way.
				case VariantType.Decimal:
					switch (b.Type)
					{
						case VariantType.Null:
						case VariantType.Bool:
						case VariantType.Int32:
						case VariantType.Int64:
							return Decimal.CompareTo(b.Int64);
						case VariantType.Enum:
							return Decimal.CompareTo((decimal)b.EnumValue);
						case VariantType.UInt64:
							return Decimal.CompareTo((decimal)b.UInt64);
						case VariantType.Double:
							return Decimal.CompareTo((decimal)b.Double);
						case VariantType.Float:
							return Decimal.CompareTo(ToDecimal(b.Float));
						case VariantType.Decimal:
							return Decimal.CompareTo(b.Decimal);
						case VariantType.String:
							return Decimal.CompareTo(b.ParseDecimal());
						default:
							throw new InvalidOperationException();
					}

				// Time spans compare only with Null, which acts as TimeSpan.Zero, with another
				// time span, or with a string parsed by TimeSpan.Parse under the current culture.
				case VariantType.TimeSpan:
					switch (b.Type)
					{
						case VariantType.Null:
							return TimeSpan.CompareTo(System.TimeSpan.Zero);
						case VariantType.TimeSpan:
							return TimeSpan.CompareTo(b.TimeSpan);
						case VariantType.String:
							return TimeSpan.CompareTo(b.ParseTimeSpan());
						default:
							throw new InvalidOperationException();
					}

				// Dates compare with Null as DateTime's default of tick 0, with another date by
				// ticks, and with a string parsed under the invariant culture.
				case VariantType.Date:
					switch (b.Type)
					{
						case VariantType.Null:
							return Date.CompareTo(new DateTime());
						case VariantType.Date:
							return Date.CompareTo(b.Date);
						case VariantType.String:
							return Date.CompareTo(b.ParseDate());
						default:
							throw new InvalidOperationException();
					}

				// Plain objects sort after Null. Two plain objects compare through the invariant
				// Comparer, which needs at least one of them to implement IComparable and
				// otherwise throws ArgumentException.
				case VariantType.Object:
					switch (b.Type)
					{
						case VariantType.Null:
							return 1;
						case VariantType.Object:
							return System.Collections.Comparer.DefaultInvariant.Compare(Object, b.Object);
						default:
							throw new InvalidOperationException();
					}

				// A String on the left is converted into the right operand's domain, mirroring the
				// branches above where the string was on the right.
				case VariantType.String:
					switch (b.Type)
					{
						case VariantType.Null:
							// Against Null the text is compared with the empty string through
							// string.CompareTo, which uses the current culture, so ordinary
							// non-empty text returns 1.
							return Str.CompareTo(string.Empty);
						case VariantType.Bool:
							return ParseBoolean().CompareTo(b.Bool);
						case VariantType.Int32:
						case VariantType.Int64:
							return ParseDouble().CompareTo(b.Int64);
						case VariantType.Enum:
							return ParseDouble().CompareTo(b.EnumValue);
						case VariantType.UInt64:
							return ParseDouble().CompareTo(b.UInt64);
						case VariantType.Double:
							return ParseDouble().CompareTo(b.Double);
						case VariantType.Float:
							return ParseFloat().CompareTo(ToDouble(b.Float));
						case VariantType.Decimal:
							return ParseDecimal().CompareTo(b.Decimal);
						case VariantType.TimeSpan:
							return ParseTimeSpan().CompareTo(b.TimeSpan);
						case VariantType.Date:
							return ParseDate().CompareTo(b.Date);
						case VariantType.String:
							// Two strings compare under the invariant culture, and the result is
							// clamped to -1, 0 or 1.
							int result = StringComparer.InvariantCulture.Compare(Str, b.Str);
							if (result < 0) return -1;
							if (result > 0) return 1;
							return 0;
						default:
							throw new InvalidOperationException();
					}

			}

			// Reached when the left kind has no case, such as Array.
			throw new InvalidOperationException();
		}

		/// <summary>
		/// The relational operators are thin wrappers over CompareTo, so they inherit its
		/// promotions and its exceptions.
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

		#endregion

		#region Unary operators

		/// <summary>
		/// Only Bool is negated logically; every numeric kind gets a bitwise complement. Null gives
		/// the Int32 -1, Int32 stays Int32, and the remaining numeric kinds become Int64. TimeSpan,
		/// Date and Object throw.
		/// </summary>
		public static Variant operator !(Variant v)
		{
			switch (v.Type)
			{
				case VariantType.Null:
					return new Variant(-1);
				case VariantType.Bool:
					return new Variant(v.Int64 == 0);
				case VariantType.Int32:
					return new Variant(~(int)v.Int64);
				case VariantType.Int64:
					return new Variant(~v.Int64);
				case VariantType.Enum:
					return new Variant(~v.EnumValue);
				case VariantType.UInt64:
					return new Variant(~(long)v.UInt64);
				case VariantType.Double:
					// Floating and decimal values are rounded with Math.Round first, which rounds
					// halves to even: 2.5 rounds to 2 and complements to -3, while 3.5 rounds to 4
					// and gives -5.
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
					// Strings are parsed as double and truncated by the long cast instead of
					// rounded, so "2.7" becomes 2 and gives -3.
					return new Variant(~(long)v.ParseDouble());
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		/// <summary>
		/// Null, Bool and Int32 shift as int and stay Int32, so a true Bool (-1) shifted by 1 gives
		/// -2. C# masks the count to the low five bits for int and six for long, so shifting an
		/// Int32 by 33 moves it by 1.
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
					// Floating, decimal and string values are truncated to long before shifting,
					// so 5.9 << 1 gives 10.
					return new Variant((long)a.Double << shift);
				case VariantType.Float:
					return new Variant((long)ToDouble(a.Float) << shift);
				case VariantType.Decimal:
					return new Variant((long)a.Decimal << shift);
				case VariantType.String:
					return new Variant((long)a.ParseDouble() << shift);
				default:
					throw new InvalidOperationException();
			}
		}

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
					// UInt64 keeps its unsigned type, so a right shift fills with zeros, unlike
					// the arithmetic shift used for the signed kinds.
					return new Variant(a.UInt64 >> shift);
				case VariantType.Double:
					return new Variant((long)a.Double >> shift);
				case VariantType.Float:
					return new Variant((long)ToDouble(a.Float) >> shift);
				case VariantType.Decimal:
					return new Variant((long)a.Decimal >> shift);
				case VariantType.String:
					return new Variant((long)a.ParseDouble() >> shift);
				default:
					throw new InvalidOperationException();
			}
		}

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
					// Time spans negate as time spans; a Date has no negation and throws.
					return new Variant(-a.TimeSpan);
				default:
					throw new InvalidOperationException();
			}
		}

		/// <summary>
		/// Unary plus normalizes some kinds rather than passing them through: Null becomes Zero,
		/// Bool becomes the Int32 -1 or 0, Enum becomes its Int64 value, and a String is parsed as
		/// a double. The other numeric kinds and time spans are returned unchanged.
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
				default:
					throw new InvalidOperationException();
			}
		}

		/// <summary>
		/// Every Parse helper reads Str, so callers use them only on String variants; dates are
		/// parsed under the invariant culture.
		/// </summary>
		private DateTime ParseDate()
		{
			return Convert.ToDateTime(Str, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Numbers are tried first with NumberStyles.Any, so "0" and "0.0" are false and "2" is
		/// true. Anything else must be the word True or False, and other text throws
		/// FormatException.
		/// </summary>
		private bool ParseBoolean()
		{
			double number;
			if (double.TryParse(Str, NumberStyles.Any, CultureInfo.InvariantCulture, out number))
				return number != 0;
			return Convert.ToBoolean(Str, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// TimeSpan.Parse uses the current culture here, unlike the other helpers, which pass the
		/// invariant culture.
		/// </summary>
		private TimeSpan ParseTimeSpan()
		{
			return System.TimeSpan.Parse(Str);
		}

		/// <summary>
		/// Invariant parsing means the decimal separator is always a dot: "1.5" parses to 1.5 under
		/// any thread culture.
		/// </summary>
		private double ParseDouble()
		{
			return Convert.ToDouble(Str, CultureInfo.InvariantCulture);
		}

		private double ParseFloat()
		{
			return ToDouble(Convert.ToSingle(Str, CultureInfo.InvariantCulture));
		}

		private decimal ParseDecimal()
		{
			return Convert.ToDecimal(Str, CultureInfo.InvariantCulture);
		}
		#endregion

		#region Binary operators

		/// <summary>
		/// Addition promotes by kind. Integer pairs add as long, UInt64 mixed with a signed kind
		/// goes to double, Double or Float goes to double, and Decimal goes to decimal. String
		/// operands become numbers, except where a date, text or Null meets text; those cases
		/// concatenate.
		/// </summary>
		public static Variant operator +(Variant a, Variant b)
		{
			switch (a.Type)
			{
				// Null is an additive zero: the right operand comes back unchanged, except that a
				// Bool becomes its Int64 value, an Enum its long value and a String its parsed
				// double. Null plus Null is the Int32 Zero.
				case VariantType.Null:
					switch (b.Type)
					{
						case VariantType.Null:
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
						default:
							throw new InvalidOperationException();
					}
				case VariantType.Bool:
				case VariantType.Int32:
				case VariantType.Int64:
					switch (b.Type)
					{
						case VariantType.Null:
							return new Variant(a.Int64);
						case VariantType.Bool:
						case VariantType.Int32:
						case VariantType.Int64:
							// Two integer kinds always give an Int64, so Int32 plus Int32 is an
							// Int64 variant; in an unchecked context the long addition wraps on
							// overflow.
							return new Variant(a.Int64 + b.Int64);
						case VariantType.Enum:
							return new Variant(a.Int64 + b.EnumValue);
						case VariantType.UInt64:
							return new Variant((double) a.Int64 + b.UInt64);
						case VariantType.Double:
							return new Variant(a.Int64 + b.Double);
						case VariantType.Float:
							return new Variant(a.Int64 + ToDouble(b.Float));
						case VariantType.Decimal:
							return new Variant((decimal) a.Int64 + b.Decimal);
						case VariantType.String:
							// A numeric left side parses a String right side as a number, so 1 +
							// "2" is the double 3, and non-numeric text throws FormatException.
							return new Variant(a.Int64 + b.ParseDouble());
						default:
							throw new InvalidOperationException();
					}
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
							return new Variant((double) a.EnumValue + b.UInt64);
						case VariantType.Double:
							return new Variant(a.EnumValue + b.Double);
						case VariantType.Float:
							return new Variant(a.EnumValue + ToDouble(b.Float));
						case VariantType.Decimal:
							return new Variant((decimal) a.EnumValue + b.Decimal);
						case VariantType.String:
							return new Variant(a.EnumValue + b.ParseDouble());
						default:
							throw new InvalidOperationException();
					}
				case VariantType.UInt64:
					switch (b.Type)
					{
						case VariantType.Null:
							return new Variant(a.UInt64);
						case VariantType.Bool:
						case VariantType.Int32:
						case VariantType.Int64:
							return new Variant(a.UInt64 + (double) b.Int64);
						case VariantType.Enum:
							return new Variant(a.UInt64 + (double)b.EnumValue);
						case VariantType.UInt64:
							// Only UInt64 plus UInt64 stays unsigned; every other pairing with
							// UInt64 moves to double.
							return new Variant(a.UInt64 + b.UInt64);
						case VariantType.Double:
							return new Variant(a.UInt64 + b.Double);
						case VariantType.Float:
							return new Variant(a.UInt64 + ToDouble(b.Float));
						case VariantType.Decimal:
							return new Variant((decimal) a.UInt64 + b.Decimal);
						case VariantType.String:
							return new Variant(a.UInt64 + b.ParseDouble());
						default:
							throw new InvalidOperationException();
					}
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
							// Mixing Double with Decimal casts the double to decimal, so NaN,
							// infinities and out-of-range doubles throw OverflowException.
							return new Variant((decimal) a.Double + b.Decimal);
						case VariantType.String:
							return new Variant(a.Double + b.ParseDouble());
						default:
							throw new InvalidOperationException();
					}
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
							// A Float left side parses a String with ParseFloat, keeping both
							// operands on the same seven-digit widening.
							return new Variant(ToDouble(a.Float) + b.ParseFloat());
						default:
							throw new InvalidOperationException();
					}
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
							return new Variant(a.Decimal + (decimal) b.Double);
						case VariantType.Float:
							return new Variant(a.Decimal + ToDecimal(b.Float));
						case VariantType.Decimal:
							return new Variant(a.Decimal + b.Decimal);
						case VariantType.String:
							return new Variant(a.Decimal + b.ParseDecimal());
						default:
							throw new InvalidOperationException();
					}
				// A time span adds only another time span or Null; any other right kind, including
				// a Date, throws.
				case VariantType.TimeSpan:
					switch (b.Type)
					{
						case VariantType.Null:
							return a;
						case VariantType.TimeSpan:
							return new Variant((System.TimeSpan)a.TimeSpan + b.TimeSpan);
						default:
							throw new InvalidOperationException();
					}
				// A Date on the left has no Null case, so Date + Null throws.
				case VariantType.Date:
					switch (b.Type)
					{
						case VariantType.TimeSpan:
							// Adding a time span moves the date by its ticks and returns a Date.
							return new Variant((DateTime)a.Date + b.TimeSpan);
						case VariantType.Date:
							// Two dates are not summed but joined as text. Each is formatted
							// through the explicit string conversion in the current culture's
							// general format, which includes the time.
							return new Variant((string)a + (string)b);
						case VariantType.String:
							// Against a string, the date goes through DateToString, so a midnight
							// date prints in the short date pattern, without a time, before the
							// text is appended.
							return new Variant(DateToString(a) + b.Str);
						default:
							throw new InvalidOperationException();
					}
				// With a String on the left, numeric right operands make the text parse as a
				// number, while a date is appended as text.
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
							return new Variant(a.Str + DateToString(b));
						default:
							// Every other right kind, including Null, String and TimeSpan, goes
							// through the explicit string conversion and is appended, so "a" + "b"
							// is "ab", "5" + "2" is "52" and "a" + Null is "a".
							return new Variant(a.Str + (string) b);
					}
				default:
					throw new InvalidOperationException();
			}
		}


		/// <summary>
		/// Formats a Date holding exactly midnight with the short date pattern d and anything else
		/// with the general format; the culture defaults to the current culture when none is given.
		/// </summary>
		internal static string DateToString(Variant variant, CultureInfo culture = null)
		{
			if (culture == null) culture = CultureInfo.CurrentCulture;
			if (variant.Type == VariantType.Date && variant.Date.TimeOfDay.Ticks == 0)
				return variant.ToString("d", culture);
			return variant.ToString(culture);
		}

		/// <summary>
		/// Adds a plain long with the same promotions as the Variant overload, except that Null
		/// returns b as an Int64; Date and TimeSpan have no case and throw.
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
					return new Variant(a.UInt64 + (double) b);
				case VariantType.Double:
					return new Variant(a.Double + b);
				case VariantType.Float:
					return new Variant(ToDouble(a.Float) + b);
				case VariantType.Decimal:
					return new Variant(a.Decimal + (decimal) b);
				case VariantType.String:
					return new Variant(a.ParseDouble() + b);
				default:
					throw new InvalidOperationException();
			}
		}

		/// <summary>
		/// Subtraction mirrors addition for numeric kinds, but strings never concatenate: "5" - "2"
		/// is the double 3, whereas "5" + "2" is "52".
		/// </summary>
		public static Variant operator -(Variant a, Variant b)
		{
			switch (a.Type)
			{
				// Null on the left negates the right operand, widening Bool and Int32 to Int64 and
				// UInt64 and Float to double, as unary minus does.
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
							return new Variant(-(double)b.UInt64);
						case VariantType.Double:
							return new Variant(-b.Double);
						case VariantType.Float:
							return new Variant(-ToDouble(b.Float));
						case VariantType.Decimal:
							return new Variant(-(decimal)b.Decimal);
						case VariantType.TimeSpan:
							return new Variant(-b.TimeSpan);
						case VariantType.String:
							return new Variant(-b.ParseDouble());
						default:
							throw new InvalidOperationException();
					}
				case VariantType.Bool:
				case VariantType.Int32:
				case VariantType.Int64:
					switch (b.Type)
					{
						case VariantType.Null:
							// Subtracting Null returns the left value as an Int64 even when it was
							// a Bool or Int32, so true - Null is -1.
							return new Variant(a.Int64);
						case VariantType.Bool:
						case VariantType.Int32:
						case VariantType.Int64:
							return new Variant(a.Int64 - b.Int64);
						case VariantType.Enum:
							return new Variant(a.Int64 - b.EnumValue);
						case VariantType.UInt64:
							return new Variant(a.Int64 - (double) b.UInt64);
						case VariantType.Double:
							return new Variant(a.Int64 - b.Double);
						case VariantType.Float:
							return new Variant(a.Int64 - ToDouble(b.Float));
						case VariantType.Decimal:
							return new Variant((decimal) a.Int64 - b.Decimal);
						case VariantType.String:
							return new Variant(a.Int64 - b.ParseDouble());
						default:
							throw new InvalidOperationException();
					}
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
							return new Variant((double) a.EnumValue - b.UInt64);
						case VariantType.Double:
							return new Variant(a.EnumValue - b.Double);
						case VariantType.Float:
							return new Variant((double)a.EnumValue - ToDouble(b.Float));
						case VariantType.Decimal:
							return new Variant((decimal) a.EnumValue - b.Decimal);
						case VariantType.String:
							return new Variant(a.EnumValue - b.ParseDouble());
						default:
							throw new InvalidOperationException();
					}
				case VariantType.UInt64:
					switch (b.Type)
					{
						case VariantType.Null:
							return new Variant(a.UInt64);
						case VariantType.Bool:
						case VariantType.Int32:
						case VariantType.Int64:
							return new Variant(a.UInt64 - (double) b.Int64);
						case VariantType.Enum:
							return new Variant(a.UInt64 - (double) b.EnumValue);
						case VariantType.UInt64:
							return new Variant(a.UInt64 - b.UInt64);
						case VariantType.Double:
							return new Variant(a.UInt64 - b.Double);
						case VariantType.Float:
							return new Variant(a.UInt64 - ToDouble(b.Float));
						case VariantType.Decimal:
							return new Variant((decimal) a.UInt64 - b.Decimal);
						case VariantType.String:
							return new Variant(a.UInt64 - b.ParseDouble());
						default:
							throw new InvalidOperationException();
					}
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
							return new Variant(a.Double - (double)b.UInt64);
						case VariantType.Double:
							return new Variant(a.Double - b.Double);
						case VariantType.Float:
							return new Variant(a.Double - ToDouble(b.Float));
						case VariantType.Decimal:
							return new Variant((decimal) a.Double - b.Decimal);
						case VariantType.String:
							return new Variant(a.Double - b.ParseDouble());
						default:
							throw new InvalidOperationException();
					}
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
						default:
							throw new InvalidOperationException();
					}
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
							return new Variant(a.Decimal - (decimal) b.Double);
						case VariantType.Float:
							return new Variant(a.Decimal - ToDecimal(b.Float));
						case VariantType.Decimal:
							return new Variant(a.Decimal - b.Decimal);
						case VariantType.String:
							return new Variant(a.Decimal - b.ParseDecimal());
						default:
							throw new InvalidOperationException();
					}
				case VariantType.TimeSpan:
					switch (b.Type)
					{
						case VariantType.Null:
							return a;
						case VariantType.TimeSpan:
							return new Variant((System.TimeSpan)a.TimeSpan - b.TimeSpan);
						case VariantType.String:
							// A time span may subtract a string, which is parsed with
							// TimeSpan.Parse; addition has no such case.
							return new Variant(a.TimeSpan - b.ParseTimeSpan());
						default:
							throw new InvalidOperationException();
					}
				// Dates subtract a time span to give a Date and another date to give the TimeSpan
				// between them, and they keep their value when Null is subtracted.
				case VariantType.Date:
					switch (b.Type)
					{
						case VariantType.Null:
							return a;
						case VariantType.TimeSpan:
							return new Variant((DateTime)a.Date - b.TimeSpan);
						case VariantType.Date:
							return new Variant(a.Date - b.Date);
						default:
							throw new InvalidOperationException();
					}
				case VariantType.String:
					switch (b.Type)
					{
						case VariantType.Null:
							// Subtracting Null from a string still parses it, so the result is a
							// Double, and non-numeric text throws.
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
							return new Variant(a.ParseDouble() - b.ParseDouble());
						default:
							throw new InvalidOperationException();
					}
				default:
					throw new InvalidOperationException();
			}
		}

		/// <summary>
		/// Multiplication uses the same promotions. A Null on either side returns the Int32 Zero
		/// for every numeric kind, whatever the other operand's kind.
		/// </summary>
		public static Variant operator *(Variant a, Variant b)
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
						case VariantType.Enum:
						case VariantType.UInt64:
						case VariantType.Float:
						case VariantType.Double:
						case VariantType.Decimal:
							return Zero;
						case VariantType.String:
							// A string operand is still parsed, so non-numeric text throws
							// FormatException even though the product would be 0.0.
							return new Variant(0.0 * b.ParseDouble());
						default:
							throw new InvalidOperationException();
					}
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
							// Integer products are computed as long; in an unchecked context they
							// wrap on overflow.
							return new Variant(a.Int64 * b.Int64);
						case VariantType.Enum:
							return new Variant(a.Int64 * b.EnumValue);
						case VariantType.UInt64:
							return new Variant(a.Int64 * (double) b.UInt64);
						case VariantType.Double:
							return new Variant(a.Int64 * b.Double);
						case VariantType.Float:
							return new Variant(a.Int64 * ToDouble(b.Float));
						case VariantType.Decimal:
							return new Variant((decimal) a.Int64 * b.Decimal);
						case VariantType.String:
							return new Variant(a.Int64 * b.ParseDouble());
						default:
							throw new InvalidOperationException();
					}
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
							return new Variant((double)a.EnumValue * (double) b.UInt64);
						case VariantType.Double:
							return new Variant(a.EnumValue * b.Double);
						case VariantType.Float:
							return new Variant(a.EnumValue * ToDouble(b.Float));
						case VariantType.Decimal:
							return new Variant((decimal) a.EnumValue * b.Decimal);
						case VariantType.String:
							return new Variant(a.EnumValue * b.ParseDouble());
						default:
							throw new InvalidOperationException();
					}
				case VariantType.UInt64:
					switch (b.Type)
					{
						case VariantType.Null:
							return Zero;
						case VariantType.Bool:
						case VariantType.Int32:
						case VariantType.Int64:
							return new Variant(a.UInt64 * (double) b.Int64);
						case VariantType.Enum:
							return new Variant(a.UInt64 * (double) b.EnumValue);
						case VariantType.UInt64:
							// UInt64 times UInt64 stays unsigned; every other pairing with UInt64
							// moves to double.
							return new Variant(a.UInt64 * b.UInt64);
						case VariantType.Double:
							return new Variant(a.UInt64 * b.Double);
						case VariantType.Float:
							return new Variant(a.UInt64 * ToDouble(b.Float));
						case VariantType.Decimal:
							return new Variant((decimal) a.UInt64 * b.Decimal);
						case VariantType.String:
							return new Variant(a.UInt64 * b.ParseDouble());
						default:
							throw new InvalidOperationException();
					}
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
							return new Variant((decimal) a.Double * b.Decimal);
						case VariantType.String:
							return new Variant(a.Double * b.ParseDouble());
						default:
							throw new InvalidOperationException();
					}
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
						default:
							throw new InvalidOperationException();
					}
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
							return new Variant(a.Decimal * (decimal) b.Double);
						case VariantType.Float:
							return new Variant(a.Decimal * ToDecimal(b.Float));
						case VariantType.Decimal:
							return new Variant(a.Decimal * b.Decimal);
						case VariantType.String:
							return new Variant(a.Decimal * b.ParseDecimal());
						default:
							throw new InvalidOperationException();
					}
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
						default:
							throw new InvalidOperationException();
					}
				default:
					throw new InvalidOperationException();
			}
		}

		/// <summary>
		/// Division never truncates: integer kinds divide as double, so Variant(7) / Variant(2) is
		/// 3.5. Decimal stays decimal and throws DivideByZeroException on a zero divisor, while
		/// double division by zero gives an infinity or NaN.
		/// </summary>
		public static Variant operator /(Variant a, Variant b)
		{
			switch (a.Type)
			{
				case VariantType.Null:
					switch (b.Type)
					{
						case VariantType.Null:
							// Null / Null is NaN, and Null over a number is 0.0 divided by that
							// number, so Null over 0 is also NaN.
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
							// A zero decimal numerator divided by a zero Decimal throws
							// DivideByZeroException.
							return new Variant(0.0M / b.Decimal);
						case VariantType.String:
							// This case multiplies the parsed string by 0.0 instead of dividing,
							// so every finite number, including "0", gives 0.
							return new Variant(b.ParseDouble() * 0.0);
						default:
							throw new InvalidOperationException();
					}
				case VariantType.Bool:
				case VariantType.Int32:
				case VariantType.Int64:
					switch (b.Type)
					{
						case VariantType.Null:
							// Dividing by Null divides by 0.0, so 5 / Null is positive infinity
							// and 0 / Null is NaN.
							return new Variant(a.Int64 / 0.0);
						case VariantType.Bool:
						case VariantType.Int32:
						case VariantType.Int64:
							return new Variant((double) a.Int64 / (double) b.Int64);
						case VariantType.Enum:
							return new Variant((double) a.Int64 / (double) b.EnumValue);
						case VariantType.UInt64:
							return new Variant((double) a.Int64 / (double) b.UInt64);
						case VariantType.Double:
							return new Variant(a.Int64 / b.Double);
						case VariantType.Float:
							return new Variant(a.Int64 / ToDouble(b.Float));
						case VariantType.Decimal:
							return new Variant((decimal) a.Int64 / b.Decimal);
						case VariantType.String:
							return new Variant(a.Int64 / b.ParseDouble());
						default:
							throw new InvalidOperationException();
					}
				case VariantType.Enum:
					switch (b.Type)
					{
						case VariantType.Null:
							return new Variant(a.EnumValue / 0.0);
						case VariantType.Bool:
						case VariantType.Int32:
						case VariantType.Int64:
							return new Variant((double) a.EnumValue / (double) b.Int64);
						case VariantType.Enum:
							return new Variant((double) a.EnumValue / (double) b.EnumValue);
						case VariantType.UInt64:
							return new Variant((double) a.EnumValue / (double) b.UInt64);
						case VariantType.Double:
							return new Variant(a.EnumValue / b.Double);
						case VariantType.Float:
							return new Variant(a.EnumValue / ToDouble(b.Float));
						case VariantType.Decimal:
							return new Variant((decimal) a.EnumValue / b.Decimal);
						case VariantType.String:
							return new Variant(a.EnumValue / b.ParseDouble());
						default:
							throw new InvalidOperationException();
					}
				case VariantType.UInt64:
					switch (b.Type)
					{
						case VariantType.Null:
							return new Variant(a.UInt64 / 0.0);
						case VariantType.Bool:
						case VariantType.Int32:
						case VariantType.Int64:
							return new Variant((double) a.UInt64 / (double) b.Int64);
						case VariantType.Enum:
							return new Variant((double) a.UInt64 / (double) b.EnumValue);
						case VariantType.UInt64:
							return new Variant((double) a.UInt64 / (double) b.UInt64);
						case VariantType.Double:
							return new Variant(a.UInt64 / b.Double);
						case VariantType.Float:
							return new Variant(a.UInt64 / ToDouble(b.Float));
						case VariantType.Decimal:
							return new Variant((decimal) a.UInt64 / b.Decimal);
						case VariantType.String:
							return new Variant(a.UInt64 / b.ParseDouble());
						default:
							throw new InvalidOperationException();
					}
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
							return new Variant((decimal) a.Double / b.Decimal);
						case VariantType.String:
							return new Variant(a.Double / b.ParseDouble());
						default:
							throw new InvalidOperationException();
					}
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
						default:
							throw new InvalidOperationException();
					}
				case VariantType.Decimal:
					switch (b.Type)
					{
						case VariantType.Null:
							// Decimal divided by Null divides by 0M and throws
							// DivideByZeroException.
							return new Variant(a.Decimal / 0.0M);
						case VariantType.Bool:
						case VariantType.Int32:
						case VariantType.Int64:
							return new Variant(a.Decimal / b.Int64);
						case VariantType.Enum:
							return new Variant(a.Decimal / b.EnumValue);
						case VariantType.UInt64:
							return new Variant(a.Decimal / b.UInt64);
						case VariantType.Double:
							return new Variant(a.Decimal / (decimal) b.Double);
						case VariantType.Float:
							return new Variant(a.Decimal / ToDecimal(b.Float));
						case VariantType.Decimal:
							return new Variant(a.Decimal / b.Decimal);
						case VariantType.String:
							return new Variant(a.Decimal / b.ParseDecimal());
						default:
							throw new InvalidOperationException();
					}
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
						default:
							throw new InvalidOperationException();
					}
				default:
					throw new InvalidOperationException();
			}
		}

		/// <summary>
		/// Divides by a plain double with the same promotions. Null returns the Int32 Zero. A
		/// Decimal casts the divisor to decimal, which throws DivideByZeroException for 0 and
		/// OverflowException for NaN or infinity.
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
					return new Variant(a.Decimal / (decimal) b);
				case VariantType.String:
					return new Variant(a.ParseDouble() / b);
				default:
					throw new InvalidOperationException();
			}
		}

		/// <summary>
		/// Remainder follows the division promotions but keeps integer kinds as long, so 7 % 2 is
		/// the Int64 1. A Null divisor throws DivideByZeroException everywhere except under a Null
		/// dividend with a non-Null divisor. Integer or decimal zero divisors throw the same
		/// exception from the runtime, while double remainders by zero give NaN.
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
						// Null modulo a Bool depends on its value: a false divisor throws
						// InvalidOperationException, and a true one gives Zero.
						case VariantType.Bool:
							if (b.Int64 == 0)
								throw new InvalidOperationException();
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
						default:
							throw new InvalidOperationException();
					}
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
							// The long remainder keeps the sign of the dividend, so -7 % 2 is -1,
							// and a true Bool divisor (-1) always gives 0.
							return new Variant(a.Int64 % b.Int64);
						case VariantType.Enum:
							return new Variant(a.Int64 % b.EnumValue);
						case VariantType.UInt64:
							return new Variant(a.Int64 % (double) b.UInt64);
						case VariantType.Double:
							return new Variant(a.Int64 % b.Double);
						case VariantType.Float:
							return new Variant(a.Int64 % ToDouble(b.Float));
						case VariantType.Decimal:
							return new Variant((decimal) a.Int64 % b.Decimal);
						case VariantType.String:
							return new Variant(a.Int64 % b.ParseDouble());
						default:
							throw new InvalidOperationException();
					}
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
							return new Variant((double) a.EnumValue % (double) b.UInt64);
						case VariantType.Double:
							return new Variant(a.EnumValue % b.Double);
						case VariantType.Float:
							return new Variant(a.EnumValue % ToDouble(b.Float));
						case VariantType.Decimal:
							return new Variant((decimal) a.EnumValue % b.Decimal);
						case VariantType.String:
							return new Variant(a.EnumValue % b.ParseDouble());
						default:
							throw new InvalidOperationException();
					}
				case VariantType.UInt64:
					switch (b.Type)
					{
						case VariantType.Null:
							throw new DivideByZeroException();
						case VariantType.Bool:
						case VariantType.Int32:
						case VariantType.Int64:
							return new Variant((double) a.UInt64 % (double) b.Int64);
						case VariantType.Enum:
							return new Variant((double) a.UInt64 % (double)b.EnumValue);
						case VariantType.UInt64:
							// UInt64 % UInt64 stays unsigned; mixing with a signed kind switches
							// to a double remainder.
							return new Variant(a.UInt64 % b.UInt64);
						case VariantType.Double:
							return new Variant(a.UInt64 % b.Double);
						case VariantType.Float:
							return new Variant(a.UInt64 % ToDouble(b.Float));
						case VariantType.Decimal:
							return new Variant((decimal) a.UInt64 % b.Decimal);
						case VariantType.String:
							return new Variant(a.UInt64 % b.ParseDouble());
						default:
							throw new InvalidOperationException();
					}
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
							return new Variant((decimal) a.Double % b.Decimal);
						case VariantType.String:
							return new Variant(a.Double % b.ParseDouble());
						default:
							throw new InvalidOperationException();
					}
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
						default:
							throw new InvalidOperationException();
					}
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
							return new Variant(a.Decimal % (decimal) b.Double);
						case VariantType.Float:
							return new Variant(a.Decimal % ToDecimal(b.Float));
						case VariantType.Decimal:
							return new Variant(a.Decimal % b.Decimal);
						case VariantType.String:
							return new Variant(a.Decimal % b.ParseDecimal());
						default:
							throw new InvalidOperationException();
					}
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
						default:
							throw new InvalidOperationException();
					}
				default:
					throw new InvalidOperationException();
			}
		}

		/// <summary>
		/// Power always goes through Math.Pow and returns a Double, apart from the Null cases. Null
		/// raised to any numeric kind is the Int32 Zero. Any number raised to Null is 1, typed
		/// Int32 for integer kinds, Double for Double and Float, and Decimal for Decimal.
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
						case VariantType.Float:
						case VariantType.Double:
						case VariantType.Decimal:
							return Zero;
						case VariantType.String:
							// Null raised to a string parses the string and multiplies it by 0.0,
							// so the result is 0 rather than a power.
							return new Variant(b.ParseDouble() * 0.0);
						default:
							throw new InvalidOperationException();
					}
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
							// A true Bool counts as -1 here, so Pow(true, 2) is 1 and Pow(2, true)
							// is 0.5.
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
						default:
							throw new InvalidOperationException();
					}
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
						default:
							throw new InvalidOperationException();
					}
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
						default:
							throw new InvalidOperationException();
					}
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
							return new Variant(Math.Pow(a.Double, (double)b.EnumValue));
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
						default:
							throw new InvalidOperationException();
					}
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
						default:
							throw new InvalidOperationException();
					}
				case VariantType.Decimal:
					switch (b.Type)
					{
						case VariantType.Null:
							return new Variant(1M);
						case VariantType.Bool:
						case VariantType.Int32:
						case VariantType.Int64:
							// The Decimal base is converted to double, so these results lose
							// decimal precision and become Doubles.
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
						default:
							throw new InvalidOperationException();
					}
				case VariantType.String:
					switch (b.Type)
					{
						case VariantType.Null:
							// A string raised to Null still parses the text, so non-numeric text
							// throws, and numeric text gives 1.0 through Math.Pow.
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
						default:
							throw new InvalidOperationException();
					}
				default:
					throw new InvalidOperationException();
			}
		}

		/// <summary>
		/// Two Bools give a logical exclusive or as True or False. Any other pair is converted with
		/// the explicit long operator and combined bitwise, where true counts as -1, so Xor(true,
		/// 1) is -2.
		/// </summary>
		public static Variant Xor(Variant a, Variant b)
		{
			return a.Type == VariantType.Bool && b.Type == VariantType.Bool
					? a.Int64 == b.Int64 ? False : True
					: new Variant((long) a ^ (long) b);
		}

		/// <summary>
		/// Bool pairs give a logical or. Otherwise the long conversion rounds doubles but truncates
		/// strings before the bitwise or, so Or(2.6, 4) is 7 while Or("2.6", 4) is 6.
		/// </summary>
		public static Variant Or(Variant a, Variant b)
		{
			if (a.Type == VariantType.Bool && b.Type == VariantType.Bool)
				return a.Int64 == 0 && b.Int64 == 0 ? False : True;
			return new Variant((long) a | (long) b);
		}

		/// <summary>
		/// Bool pairs give a logical and. Otherwise the bitwise and applies: And(true, 6) is 6
		/// because true converts to -1 with every bit set, and Null converts to 0. Dates, time
		/// spans and objects throw InvalidCastException from the long conversion.
		/// </summary>
		public static Variant And(Variant a, Variant b)
		{
			if (a.Type == VariantType.Bool && b.Type == VariantType.Bool)
				return a.Int64 != 0 && b.Int64 != 0 ? True : False;
			return new Variant((long)a & (long)b);
		}

		#endregion

		#region Conversions

		/// <summary>
		/// Null is false, and numbers are true when non-zero, so a NaN Double is true. Dates and
		/// time spans are true unless they hold their zero value, and any Object or Array is true.
		/// </summary>
		public static explicit operator bool(Variant v)
		{
			switch (v.Type)
			{
				case VariantType.Null:
					return false;
				case VariantType.Bool:
				case VariantType.Int32:
				case VariantType.Int64:
					return v.Int64 != 0;
				case VariantType.Enum:
					return v.EnumValue != 0;
				case VariantType.UInt64:
					return v.UInt64 != 0;
				case VariantType.Double:
					return v.Double != 0.0;
				case VariantType.Float:
					return v.Float != 0.0;
				case VariantType.Decimal:
					return v.Decimal != 0M;
				case VariantType.String:
					// Text is trimmed and, when it starts like a number, parsed as decimal under
					// the invariant culture with exponents allowed: "0" and " 0.0 " are false, and
					// "1e3" is true.
					string s = v.Str.Trim();
					if (IsNumber(s))
					{
						decimal d;
						if (decimal.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
							return d != 0M;
					}
					// Text that does not parse as a number is false only when it is the word False
					// in any case. Otherwise the untrimmed length decides, so an empty string is
					// false while "abc", "1abc" and a string of spaces are true.
					if (string.Equals(s, bool.FalseString, StringComparison.OrdinalIgnoreCase))
						return false;
					else
						return v.Str.Length > 0;
				case VariantType.TimeSpan:
					return v.TimeSpan != TimeSpan.Zero;
				case VariantType.Date:
					return !v.Date.Equals(new DateTime());
				case VariantType.Object:
				case VariantType.Array:
					return v.Object != null;
				default:
					return false;
			}
		}

		/// <summary>
		/// Checks only the start of the text: an optional sign, then an optional dot, then a digit.
		/// The loop body runs once and breaks, so "-.5" and "5abc" pass while "", "+", "." and
		/// ".-5" fail.
		/// </summary>
		private static bool IsNumber(string s)
		{
			int i = 0;
			if (i >= s.Length)
				return false;
			while (i < s.Length)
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
				if (s[i] < '0' || s[i] > '9')
					return false;
				break;
			}
			return true;
		}

		/// <summary>
		/// Integer conversion rounds floating, decimal and string values half to even, so 2.5 and
		/// "2.5" both give 2 and 3.5 gives 4. Null and Array fall to the default and give 0, while
		/// TimeSpan, Date and Object throw InvalidCastException.
		/// </summary>
		public static explicit operator int(Variant v)
		{
			switch (v.Type)
			{
				case VariantType.Bool:
				case VariantType.Int32:
				case VariantType.Int64:
					// In an unchecked context the cast keeps only the low 32 bits of the Int64
					// slot, and a true Bool gives -1.
					return (int) v.Int64;
				case VariantType.Enum:
					return (int) v.EnumValue;
				case VariantType.UInt64:
					return (int)Math.Round((double)v.UInt64);
				case VariantType.Double:
					return (int)Math.Round(v.Double);
				case VariantType.Float:
					return (int)Math.Round(ToDouble(v.Float));
				case VariantType.Decimal:
					return (int)Math.Round(v.Decimal);
				case VariantType.String:
					return (int) Math.Round(v.ParseDouble());
				case VariantType.TimeSpan:
				case VariantType.Date:
				case VariantType.Object:
					throw new InvalidCastException();
				default:
					return 0;
			}
		}

		/// <summary>
		/// Long conversion rounds floating and decimal values half to even but truncates strings
		/// toward zero, so 2.7 gives 3 while "2.7" gives 2. Xor, Or and And rely on this operator.
		/// </summary>
		public  static explicit operator long(Variant v)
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
					return (long) Math.Round((double) v.UInt64);
				 case VariantType.Double:
					return (long) Math.Round(v.Double);
				 case VariantType.Float:
					return (long) Math.Round(ToDouble(v.Float));
				 case VariantType.Decimal:
					return (long) Math.Round(v.Decimal);
				 case VariantType.String:
					return (long) v.ParseDouble();
				 case VariantType.TimeSpan:
				 case VariantType.Date:
				 case VariantType.Object:
					throw new InvalidCastException();
				 default:
					return 0;
				}
		}

		/// <summary>
		/// In an unchecked context, negative signed values reinterpret as large unsigned numbers,
		/// so a true Bool converts to 18446744073709551615.
		/// </summary>
		public static explicit operator ulong(Variant v)
		{
			switch (v.Type)
			{
				case VariantType.Bool:
				case VariantType.Int32:
				case VariantType.Int64:
					return (ulong) v.Int64;
				case VariantType.Enum:
					return (ulong) v.EnumValue;
				case VariantType.UInt64:
					return v.UInt64;
				case VariantType.Double:
					return (ulong) Math.Round(v.Double);
				case VariantType.Float:
					return (ulong) Math.Round(ToDouble(v.Float));
				case VariantType.Decimal:
					return (ulong) Math.Round(v.Decimal);
				case VariantType.String:
					return (ulong) v.ParseDouble();
				case VariantType.TimeSpan:
				case VariantType.Date:
				case VariantType.Object:
					throw new InvalidCastException();
				default:
					return 0;
			}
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
					return (double) v.Decimal;
				case VariantType.String:
					return Convert.ToDouble(v.Str, CultureInfo.InvariantCulture);
				case VariantType.TimeSpan:
				case VariantType.Date:
				case VariantType.Object:
					throw new InvalidCastException();
				default:
					return 0.0;
			}
		}

		/// <summary>
		/// Float conversion narrows doubles and decimals to the nearest float and converts strings
		/// directly under the invariant culture.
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
					return (float) v.Double;
				case VariantType.Float:
					return v.Float;
				case VariantType.Decimal:
					return (float) v.Decimal;
				case VariantType.String:
					return Convert.ToSingle(v.Str, CultureInfo.InvariantCulture);
				case VariantType.TimeSpan:
				case VariantType.Date:
				case VariantType.Object:
					throw new InvalidCastException();
				default:
					return 0.0F;
			}
		}

		/// <summary>
		/// Doubles are cast to decimal and throw OverflowException for NaN, infinities and
		/// magnitudes beyond decimal's range; floats go through ToDecimal, with the same limits.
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
					return (decimal) v.Double;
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
				default:
					return Decimal.Zero;
			}
		}

		/// <summary>
		/// String conversion is ToString under the current culture, so Null gives an empty string
		/// and numbers use the thread's decimal separator.
		/// </summary>
		public static explicit operator string(Variant v)
		{
			return v.ToString();
		}

		/// <summary>
		/// Only Date and String convert to DateTime, the string being parsed under the invariant
		/// culture; every other kind, including Null, throws InvalidCastException.
		/// </summary>
		public static explicit operator DateTime(Variant v)
		{
			switch (v.Type)
			{
				case VariantType.String:
					return v.ParseDate();
				case VariantType.Date:
					return v.Date;
				default:
					throw new InvalidCastException();
			}
		}

		/// <summary>
		/// Only TimeSpan and String convert to TimeSpan. A string goes through TimeSpan.Parse under
		/// the current culture, and Null throws InvalidCastException.
		/// </summary>
		public static explicit operator TimeSpan(Variant v)
		{
			switch (v.Type)
			{
				case VariantType.String:
					return v.ParseTimeSpan();
				case VariantType.TimeSpan:
					return v.TimeSpan;
				default:
					throw new InvalidCastException();
			}
		}

		#endregion

		/// <summary>
		/// Provides IComparer&lt;Variant> implementation.
		/// </summary>
		public sealed class VariantComparer : IComparer<Variant>, IEqualityComparer<Variant>
		{
			/// <summary>
			/// Delegates to CompareTo, so sorting a mixed list can throw InvalidOperationException
			/// when two kinds have no comparison.
			/// </summary>
			public int Compare(Variant x, Variant y)
			{
				return x.CompareTo(y);
			}

			public bool Equals(Variant x, Variant y)
			{
				// Uses the same CompareTo-based rule, so Variant(1) and Variant(1.0) count as
				// equal here.
				return x.Equals(y);
			}

			public int GetHashCode(Variant obj)
			{
				// Hashes come from the per-kind rule in the struct's GetHashCode.
				return obj.GetHashCode();
			}
		}

		/// <summary>
		/// Represents implementation of enumeration for managed types.
		/// </summary>
		private sealed class TypeMarker
		{
			/// <summary>
			/// The constructor is private, so the static fields below are the only markers, one per
			/// kind except Array. The Type property reads the kind straight from whichever marker
			/// is stored.
			/// </summary>
			private TypeMarker(VariantType type)
			{
				Type = type;
			}

			internal VariantType Type { get; private set; }

			/// <summary>
			/// Two markers are equal when they name the same kind.
			/// </summary>
			public override bool Equals(object obj)
			{
				var other = obj as TypeMarker;
				return other != null && other.Type == Type;
			}

			/// <summary>
			/// The kind's numeric value serves as the hash.
			/// </summary>
			public override int GetHashCode()
			{
				return (int)Type;
			}

			public override string ToString()
			{
				return Type.ToString();
			}

			public static bool operator ==(TypeMarker a, TypeMarker b)
			{
				// Null operands are handled by reference checks before the kinds are compared, so
				// no member is called on a null marker.
				if (ReferenceEquals(a, b))
					return true;
				if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
					return false;

				return a.Type == b.Type;
			}

			public static bool operator !=(TypeMarker a, TypeMarker b)
			{
				if (ReferenceEquals(a, b))
					return false;
				if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
					return true;
				return a.Type != b.Type;
			}

			/// <summary>
			/// Maps a kind to its shared marker. VariantType.Array has no marker and falls to the
			/// default, throwing InvalidCastException, as does any other unlisted value.
			/// </summary>
			public static explicit operator TypeMarker(VariantType type)
			{
				switch (type)
				{
					case VariantType.Null: return Null;
					case VariantType.Bool: return Bool;
					case VariantType.Int32: return Int32;
					case VariantType.Int64: return Int64;
					case VariantType.UInt64: return UInt64;
					case VariantType.Enum: return Enum;
					case VariantType.Float: return Float;
					case VariantType.Double: return Double;
					case VariantType.Decimal: return Decimal;
					case VariantType.TimeSpan: return TimeSpan;
					case VariantType.Date: return Date;
					case VariantType.String: return String;
					case VariantType.Object: return Object;
					default: throw new InvalidCastException();
				}
			}

			/// <summary>
			/// These markers are created when TypeMarker is first used, which happens while the
			/// struct's own static fields such as Null and True are initialized.
			/// </summary>
			public static TypeMarker Null = new TypeMarker(VariantType.Null);
			public static TypeMarker Bool = new TypeMarker(VariantType.Bool);
			public static TypeMarker Int32 = new TypeMarker(VariantType.Int32);
			public static TypeMarker Int64 = new TypeMarker(VariantType.Int64);
			public static TypeMarker UInt64 = new TypeMarker(VariantType.UInt64);
			public static TypeMarker Enum = new TypeMarker(VariantType.Enum);
			public static TypeMarker Float = new TypeMarker(VariantType.Float);
			public static TypeMarker Double = new TypeMarker(VariantType.Double);
			public static TypeMarker Decimal = new TypeMarker(VariantType.Decimal);
			public static TypeMarker TimeSpan = new TypeMarker(VariantType.TimeSpan);
			public static TypeMarker Date = new TypeMarker(VariantType.Date);
			public static TypeMarker Object = new TypeMarker(VariantType.Object);
			public static TypeMarker String = new TypeMarker(VariantType.String);
		}
	}
}
