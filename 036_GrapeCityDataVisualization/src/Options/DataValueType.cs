/*
 * Wraps a single chart data value as one of four kinds (number, boolean, datetime or string),
 * records the kind in Type, and keeps the value in a matching typed field plus a boxed object
 * form. Values come in through the internal object constructor, which infers the kind, or through
 * implicit conversions from primitives. Those conversions use private constructors and leave the
 * boxed form for Value to build lazily. Conversions back out, arithmetic, comparison and equality
 * all read Type first and use the typed field when it matches, otherwise falling back to
 * ObjectUtil helpers. Datetime values come out of Value as a Date wrapper.
 */
using System;
using System.Globalization;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Options
{
	public class DataValueType
	{
		/// <summary>
		/// Boxed form of the value; it stays null after the private constructors until Value first
		/// builds it.
		/// </summary>
		private object _value;
		/// <summary>
		/// Only the field matching Type is set and the others stay null, which Value and
		/// GetHashCode rely on to find the set one.
		/// </summary>
		private double? _number;
		private DateTime? _datetime;
		private bool? _boolean;
		private string _string;

		/// <summary>
		/// When type is omitted it comes from _getType, and an unsupported runtime type yields null
		/// there and ends in the ArgumentException below. A given type must match the value, since
		/// the casts below throw InvalidCastException otherwise, for example a boxed int passed
		/// with "boolean".
		/// </summary>
		internal DataValueType(object value, string type = null)
		{
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}

			this._value = value;

			type = type == null ? DataValueType._getType(value) : type;

			switch (type)
			{
				case "number":
					this._number = Convert.ToDouble(value);
					break;
				case "boolean":
					this._boolean = (bool)value;
					break;
				case "datetime":
					// A Date is kept as is in _value, while a plain DateTime is wrapped in a new
					// Date, so Value yields a Date for every datetime value.
					var date = value as Date;
					if (date != null)
					{
						this._datetime = date.getLocalDateTime();
					}
					else
					{
						this._datetime = (DateTime)value;
						this._value = new Date((DateTime)value, null);
					}
					break;
				case "string":
					this._string = (string)value;
					break;
				default:
					throw new ArgumentException("value");
			}

			this.Type = type;
		}

		/// <summary>
		/// These private constructors back the implicit conversions; they set only Type and the
		/// typed field and leave _value for Value to build.
		/// </summary>
		private DataValueType(double? value)
		{
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}
	
			this.Type = "number";	
			this._number = value;
		}

		private DataValueType(bool? value)
		{
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}

			this.Type = "boolean";
			this._boolean = value;
		}

		private DataValueType(DateTime? value)
		{
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}
	
			this.Type = "datetime";
			this._datetime = value;
		}

		/// <summary>
		/// These strings are the possible Type values; the code compares against the same literals.
		/// </summary>
		public const string _typeNumber = "number";
		public const string _typeString = "string";
		public const string _typeBoolean = "boolean";
		public const string _typeDate = "datetime";

		public string Type { get; private set; }

		/// <summary>
		/// A value built here always holds a value (the constructors refuse null).
		/// </summary>
		public bool isNull => Value == null;

		public object value => Value;

		/// <summary>
		/// Built on first read by checking the typed fields in the order number, boolean, datetime,
		/// string, then cached in _value; a datetime becomes a new Date.
		/// </summary>
		public object Value
		{
			get
			{
				if (this._value == null)
				{
					if (this._number != null)
					{
						this._value = this._number.Value;
					}
					else if (this._boolean != null)
					{
						this._value = this._boolean.Value;
					}
					else if (this._datetime != null)
					{
						this._value = new Date(this._datetime.Value, null);
					}
					else if (this._string != null)
					{
						this._value = this._string;
					}
				}

				return this._value;
			}
		}

		public static implicit operator DataValueType(double value)
		{
			return new DataValueType(value);
		}

		public static implicit operator double(DataValueType obj)
		{
			if (obj.Type == "number")
			{
				return obj._number.Value;
			}

			return ObjectUtil.ToDouble(obj.Value);
		}

		/// <summary>
		/// Null maps to null here instead of reaching the private constructor, which would throw.
		/// </summary>
		public static implicit operator DataValueType(double? value)
		{
			if (value == null)
			{
				return null;
			}

			return new DataValueType(value.Value);
		}

		public static implicit operator double?(DataValueType obj)
		{
			if (obj == null)
			{
				return null;
			}

			return (double)obj;
		}

		public static implicit operator int(DataValueType obj)
		{
			// Convert.ToInt32 rounds to the nearest integer with ties to even, so 2.5 becomes 2
			// and 3.5 becomes 4; NaN or out-of-range values throw OverflowException.
			return Convert.ToInt32((double)obj);
		}

		public static implicit operator DataValueType(string value)
		{
			if (value == null)
			{
				return null;
			}

			// There is no private string constructor, so this goes through the object constructor
			// with an explicit "string" type.
			return new DataValueType(value, "string");
		}

		public static implicit operator string(DataValueType obj)
		{
			if (obj == null)
			{
				return null;
			}

			return obj.toString();
		}

		public static implicit operator DataValueType(bool value)
		{
			return new DataValueType(new bool?(value));
		}

		public static implicit operator DataValueType(bool? value) {
			if (value == null) {
				return null;
			}

			return new DataValueType (value);
		}

		public static implicit operator DataValueType(DateTime value)
		{
			return new DataValueType(new DateTime?(value));
		}

		/// <summary>
		/// Same pattern as the double conversion: a datetime returns the stored DateTime, and other
		/// kinds go through ObjectUtil.ToDateTime.
		/// </summary>
		public static implicit operator DateTime(DataValueType obj)
		{
			if (obj.Type == "datetime")
			{
				return obj._datetime.Value;
			}

			return ObjectUtil.ToDateTime(obj.Value);
		}

		public static implicit operator DataValueType(DateTime? value) {
			if (value == null) {
				return null;
			}

			return new DataValueType (value);
		}

		public static implicit operator DateTime?(DataValueType obj)
		{
			if (obj == null)
			{
				return null;
			}

			return (DateTime)obj;
		}

		public static implicit operator DataValueType(Date value)
		{
			if (value == null)
			{
				return null;
			}

			return new DataValueType(value, "datetime");
		}

		public static implicit operator Date(DataValueType obj)
		{
			if (obj == null)
			{
				return null;
			}

			var value = obj.Value;

			if (obj.Type == "datetime")
			{
				// Prefers the existing Date in Value and wraps _datetime only when Value is not a
				// Date.
				return value as Date ?? new Date(obj._datetime.Value, null);
			}

			return new Date(ObjectUtil.ToDateTime(value), null);
		}

		/// <summary>
		/// Concatenates the string forms, so the numbers 1 and 2 give "12", not 3; a null side
		/// converts to null and adds nothing.
		/// </summary>
		public static string operator + (DataValueType left, DataValueType right){
			return (string)left + (string)right;
		}

	    /// <summary>
	    /// Both sides are converted to double first, and a NaN on either side returns NaN.
	    /// </summary>
	    public static DataValueType operator - (DataValueType left, DataValueType right){
			var leftValue = (double)left;
			var rightValue = (double)right;

			if (double.IsNaN(leftValue) || double.IsNaN(rightValue)) {
				return double.NaN;
			} else {
				return leftValue - rightValue;
			}
	    }

	    public static DataValueType operator * (DataValueType left, DataValueType right){
			var leftValue = (double)left;
			var rightValue = (double)right;

			if (double.IsNaN(leftValue) || double.IsNaN(rightValue)) {
				return double.NaN;
			} else {
				return leftValue * rightValue;
			}
	    }

	    public static DataValueType operator / (DataValueType left, DataValueType right){
			var leftValue = (double)left;
			var rightValue = (double)right;

			if (double.IsNaN(leftValue) || double.IsNaN(rightValue)) {
				return double.NaN;
			}

			// For a zero divisor, 0/0 gives NaN, 5/0 gives PositiveInfinity and -5/0 gives
			// NegativeInfinity, with the sign taken only from the dividend.
			if (rightValue == 0) {
				if (leftValue == 0) {
					return double.NaN;
				} else if (leftValue > 0) {
					return double.PositiveInfinity;
				}
				return double.NegativeInfinity;
			}

			return leftValue / rightValue;
	    }

	    /// <summary>
	    /// Operands of the same kind compare by their typed field: booleans as 0 and 1, so false
	    /// &lt; true, and strings as less when TypeScript.String.Compare returns -1. A null operand
	    /// or mixed kinds fall back to ObjectUtil.Compare. The null checks use the overloaded !=
	    /// and so go through Equals.
	    /// </summary>
	    public static bool operator <(DataValueType left, DataValueType right){
	
			if (left != null && right != null){
				if (left.Type == right.Type) {
					switch (left.Type) {
						case "number":
							// The lifted nullable comparison is false when either side is NaN.
							return left._number < right._number;
						case "boolean":
							return (left._boolean != false ? 1 : 0) < (right._boolean != false ? 1 : 0);
						case "datetime":
							return (Date)left.Value < (Date)right.Value;
						case "string":
							return TypeScript.String.Compare(left._string, right._string) == -1;
						default:
							return false;
					}
				}
			}

			return ObjectUtil.Compare(left, right) == -1;
	    }

	    /// <summary>
	    /// Mirrors &lt; with the comparisons reversed and a Compare result of 1.
	    /// </summary>
	    public static bool operator >(DataValueType left, DataValueType right){
		
			if (left != null && right != null) {
				if (left.Type == right.Type) {
					switch (left.Type) {
						case "number":
							return left._number > right._number;
						case "boolean":
							return (left._boolean != false ? 1 : 0) > (right._boolean != false ? 1 : 0);
						case "datetime":
							return (Date)left.Value > (Date)right.Value;
						case "string":
							return TypeScript.String.Compare(left._string, right._string) == 1;
						default:
							return false;
					}
				}
			}

			return ObjectUtil.Compare(left, right) == 1;
	    }

	    /// <summary>
	    /// Both operators delegate to the static Equals, so == and != also accept null operands.
	    /// </summary>
	    public static bool operator ==(DataValueType left, DataValueType right){
			return Equals(left, right) == true;
	    }

	    public static bool operator != (DataValueType left, DataValueType right){
			return Equals(left, right) == false;
	    }

		public override bool Equals(object obj)
		{
			var right = obj as DataValueType;

			if (right != null)
			{
				return Equals(this, right);
			}

			// For an argument that is not a DataValueType, this is object's reference equality,
			// which is false here.
			return base.Equals(obj);
		}

		/// <summary>
		/// Hashes whichever typed field is set, so two equal numbers, booleans or strings get the
		/// same hash.
		/// </summary>
		public override int GetHashCode()
		{
			if (this._number != null)
			{
				return _number.GetHashCode();
			}

			if (this._datetime != null)
			{
				return _datetime.GetHashCode();
			}

			if (this._boolean != null)
			{
				return _boolean.GetHashCode();
			}

			if (this._string != null)
			{
				return _string.GetHashCode();
			}

			return base.GetHashCode();
		}

		public override string ToString()
		{
			return toString();
		}

		public string toLowerCase()
		{
			return toString().ToLower();
		}

		/// <summary>
		/// Dates use Date.toString and booleans give lowercase "true" or "false". Doubles use the
		/// invariant culture, so 1.5 prints as "1.5" under any culture. Anything else uses its own
		/// ToString.
		/// </summary>
		public string toString()
		{
			var value = Value;
			var date = value as Date;

			if (date != null)
			{
				return date.toString();
			}
			else if (value is bool)
			{
				var boolValue = (bool)value;

				return boolValue ? "true" : "false";
			}
			else if (value is double)
			{
				return ((double)value).ToString(CultureInfo.InvariantCulture);
			}
		
			return value.ToString();
		}

		/// <summary>
		/// Only numbers and datetimes have a numeric value, the latter through Date.getTime; other
		/// kinds throw NotImplementedException naming the type.
		/// </summary>
		public double valueOf()
		{
			switch (Type)
			{
				case "number":
					return _number.Value;
				case "datetime":
					return ((Date)Value).getTime();
			}

			throw new NotImplementedException(Type);
		}

		public static bool Equals(DataValueType left, DataValueType right){
	
			// Casting to object bypasses the overloaded ==, which calls this method and would
			// otherwise recurse without end.
			var leftIsNull = (object)left == null;
			var rightIsNull = (object)right == null;

			if (leftIsNull || rightIsNull) {
				// Two nulls are equal; exactly one null is unequal.
				return leftIsNull == rightIsNull;
			}

			if (left.Type != right.Type) {
				return false;
			}

			switch (left.Type) {
				case "number":
					// NaN counts as equal to NaN here, unlike plain double comparison.
					return left._number == right._number || (double.IsNaN(left._number.GetValueOrDefault()) && double.IsNaN(right._number.GetValueOrDefault()));
				case "string":
					return left._string == right._string;
				case "boolean":
					return left._boolean == right._boolean;
				case "datetime":
					return ((Date)left.Value).Equals((Date)right.Value);
				default:
					throw new NotSupportedException(left.Type);
			}
		}

		/// <summary>
		/// Exact runtime type checks come first. Any other value counts as a number only if
		/// ObjectUtil.IsNumber accepts it, and null is returned for anything else.
		/// </summary>
		private static string _getType(object value)
		{
			var type = value.GetType();

			if (type == typeof(string))
			{
				return "string";
			}

			if (type == typeof(double))
			{
				return "number";
			}

			if (type == typeof(bool))
			{
				return "boolean";
			}

			if (type == typeof(DateTime) || type == typeof(Date))
			{
				return "datetime";
			}

			if (ObjectUtil.IsNumber(value))
			{
				return "number";
			}

			return null;
		}
	}
}
