#region Usings

using System;
using System.ComponentModel;
using System.Globalization;

#endregion

namespace C1.WPF.SpreadSheet {
	/// <summary>
	/// Defines the unit of C1Zoom
	/// </summary>
	[TypeConverter(typeof(C1ZoomUnitTypeConverter))]
	public struct C1ZoomUnit {
		/// <summary>
		/// Desired value
		/// </summary>
		private double _value;

		/// <summary>
		/// Desired type
		/// </summary>
		private C1ZoomUnitType _type;

		/// <summary>
		/// Initializes a new instance of the <see cref="T:C1.WPF.SpreadSheet.C1ZoomUnit"/> struct.
		/// </summary>
		/// <param name="zoom">Value to initialize</param>
		public C1ZoomUnit(double zoom) {
			// The single-argument constructor always makes a Fixed zoom, so a bare number means a
			// plain zoom factor.
			_type = C1ZoomUnitType.Fixed;
			_value = zoom;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:C1.WPF.SpreadSheet.C1ZoomUnit"/> struct.
		/// </summary>
		/// <param name="value">Value to initialize</param>
		/// <param name="type">Type to initialize</param>
		public C1ZoomUnit(double value, C1ZoomUnitType type) {
			_type = type;
			_value = value;
		}

		/// <summary>
		/// Gets the type of the C1.WPF.SpreadSheet.C1ZoomUnit.
		/// </summary>
		/// <value>Result type of zooming</value>
		public C1ZoomUnitType Type { get { return _type; } }

		/// <summary>
		/// Gets the value of the C1.WPF.SpreadSheet.C1ZoomUnit.
		/// </summary>
		/// <value>Value that is used in zooming</value>
		public double Value { get { return _value; } }

		/// <summary>
		/// Gets a value indicating whether this C1.WPF.SpreadSheet.C1Zoom use fixedsize to zoom.
		/// </summary>
		/// <value>
		/// <c>true</c> if fixed; otherwise, <c>false</c>.
		/// </value>
		public bool IsFixed { get { return _type == C1ZoomUnitType.Fixed; } }

		/// <summary>
		/// Gets a value indicating whether this C1.WPF.SpreadSheet.C1Zoom instance contains value 'Fill'.
		/// </summary>
		/// <value>
		/// <c>true</c> if is fill; otherwise, <c>false</c>.
		/// </value>
		public bool IsFill { get { return _type == C1ZoomUnitType.Fill; } }

		/// <summary>
		/// Gets a value indicating whether this C1.WPF.SpreadSheet.C1Zoom instance contains value 'OneItem'.
		/// </summary>
		/// <value>
		/// <c>true</c> if is one item; otherwise, <c>false</c>.
		/// </value>
		public bool IsOneItem { get { return _type == C1ZoomUnitType.OneItem; } }

		/// <summary>
		/// Gets the zoomunit with Fill type.
		/// </summary>
		/// <value>The fill.</value>
		public static C1ZoomUnit Fill { get { return new C1ZoomUnit(1, C1ZoomUnitType.Fill); } }

		/// <summary>
		/// Gets the zoomunit with OneItem type.
		/// </summary>
		/// <value>The one item.</value>
		public static C1ZoomUnit OneItem { get { return new C1ZoomUnit(1, C1ZoomUnitType.OneItem); } }

		/// <summary>
		/// Implements the operator ==.
		/// </summary>
		/// <param name="gl1">The gl1.</param>
		/// <param name="gl2">The gl2.</param>
		/// <returns>
		/// The result of the operator.
		/// </returns>
		public static bool operator ==(C1ZoomUnit gl1, C1ZoomUnit gl2) {
			// Both type and value must match. For example, new C1ZoomUnit(2, C1ZoomUnitType.Fill)
			// is not equal to C1ZoomUnit.Fill, whose value is 1.
			return gl1._type == gl2._type && gl1._value == gl2._value;
		}

		/// <summary>
		/// Implements the operator !=.
		/// </summary>
		/// <param name="gl1">The gl1.</param>
		/// <param name="gl2">The gl2.</param>
		/// <returns>
		/// The result of the operator.
		/// </returns>
		public static bool operator !=(C1ZoomUnit gl1, C1ZoomUnit gl2) {
			return !(gl1 == gl2);
		}

		/// <summary>
		/// Determines whether the specified <see cref="T:System.Object"/> is equal to this instance.
		/// </summary>
		/// <param name="obj">The <see cref="T:System.Object"/> to compare with this instance.</param>
		/// <returns>
		/// 	<c>true</c> if the specified <see cref="T:System.Object"/> is equal to this instance; otherwise, <c>false</c>.
		/// </returns>
		public override bool Equals(object obj) {
			if (obj is C1ZoomUnit) return this == ((C1ZoomUnit)obj);
			return false;
		}

		/// <summary>
		/// Returns a hash code for this instance.
		/// </summary>
		/// <returns>
		/// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.
		/// </returns>
		public override int GetHashCode() {
			// Combines the same two fields that equality compares, so equal units always hash
			// alike.
			return _type.GetHashCode() ^ _value.GetHashCode();
		}

		/// <summary>
		/// Returns a <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
		/// </summary>
		/// <returns>
		/// A <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
		/// </returns>
		public override string ToString() {
			switch (_type) {
				case C1ZoomUnitType.Fixed:
					return string.Format(CultureInfo.InvariantCulture, "{0}", _value);
				case C1ZoomUnitType.Fill:
					return "Fill";
				case C1ZoomUnitType.OneItem:
					return "OneItem";
				default:
					// An undefined type value prints as "Fill", so parsing the text back yields
					// Fill with value 1.
					return "Fill";
			}
		}
	}

	/// <summary>
	/// Defines the conversion method of C1ZoomUnit between other types
	/// </summary>
	public class C1ZoomUnitTypeConverter : TypeConverter {
		/// <summary>
		/// Determines whether this instance can convert from the specified C1.WPF.SpreadSheet.C1ZoomUnit.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <param name="sourceType">Source type of C1ZoomUnit.</param>
		/// <returns>
		/// 	<c>true</c> if this instance can convert from the specified C1.WPF.SpreadSheet.C1ZoomUnit; otherwise, <c>false</c>.
		/// </returns>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) {
			// Only strings can be converted. The check compares the type's full name.
			if (sourceType.FullName == "System.String") {
				return true;
			}
			return false;
		}

		/// <summary>
		/// Converts from lenth using the specified culture information.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <param name="culture">The culture.</param>
		/// <param name="value">Desired value.</param>
		/// <returns>
		/// A new instance of C1.WPF.SpreadSheet.C1ZoomUnit
		/// </returns>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) {
			string s = value as string;
			if (s != null) {
				// Surrounding whitespace is ignored, but the keywords are case-sensitive. "fill"
				// falls through to the number parse, fails, and becomes Fixed 1.
				s = s.Trim();
				if (s == "Fill") return C1ZoomUnit.Fill;
				if (s == "OneItem") return C1ZoomUnit.OneItem;
				double dValue;
				// Parsing uses the invariant culture with NumberStyles.Any, so "1.5" gives 1.5
				// whatever the current culture. Text that does not parse falls back to a factor of
				// 1 instead of throwing.
				if (!double.TryParse(s, NumberStyles.Any, CultureInfo.InvariantCulture.NumberFormat, out dValue))
					dValue = 1d;
				return new C1ZoomUnit(dValue, C1ZoomUnitType.Fixed);
			}
			// Any value that is not a string converts to null.
			return null;
		}
	}

}
