/*
 * Defines typed theme properties that subclass ThemeProp<T> and fill in its serialization hooks.
 * SerializeReset restores extra attributes to their defaults. SerializeReadProp dispatches on a
 * property name and passes unknown names to the base. SerializeWrite emits only attributes that
 * differ from their defaults, and the value only when IsValueConst is true, before calling the
 * base. AssignAttrsFrom runs the base copy first, then copies the extra attributes when the source
 * has the same type; Converter picks each type's ValueConverter, and ThemeImage pairs an image
 * with a source string so ImageProp can store both as one serialized object.
 */
#region Using
using System;
using System.Drawing;
using System.Windows.Forms;
using C1.Win.Themes.Serialization;
using System.ComponentModel;
using System.ComponentModel.Design;

#endregion

namespace C1.Win.Themes
{
	#region NumericProp
	/// <summary>
	/// Shared base for numeric props that adds MinValue/MaxValue bounds; subclasses supply only how
	/// one T is read and written, so the value and both bounds share one wire format.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
    abstract class NumericProp<T> : ThemeProp<T> where T : struct
	{
		/// <summary>
		/// Reads one T at the serializer's current position; used for MinValue, MaxValue and Value
		/// alike.
		/// </summary>
		protected abstract T ReadValue(Serializer serializer);
		protected abstract void WriteValue(Serializer serializer, string valueName, T value);

		/// <summary>
		/// Bounds go back to default(T), which is 0 for int and double, so a stream that omits a
		/// bound leaves it at 0, matching what SerializeWrite skips.
		/// </summary>
		protected override void SerializeReset()
		{
			MinValue = default(T);
			MaxValue = default(T);
			base.SerializeReset();
		}

		protected const string c_propMinValue = "MinValue";
		protected const string c_propMaxValue = "MaxValue";

        /// <summary>
        /// Names other than the two bounds and the value fall through to the base, so base-level
        /// properties still load.
        /// </summary>
        protected override void SerializeReadProp(Serializer serializer, string propName, Type type, string objectName)
		{
			switch (propName)
			{
				case c_propMinValue:
					MinValue = ReadValue(serializer);
					break;
				case c_propMaxValue:
					MaxValue = ReadValue(serializer);
					break;
				case c_propValue:
					Value = ReadValue(serializer);
					break;
				default:
					base.SerializeReadProp(serializer, propName, type, objectName);
					break;
			}
		}

        /// <summary>
        /// A bound equal to default(T) is not written: MinValue 0 with MaxValue 100 emits only
        /// MaxValue, and the missing MinValue reads back as 0 after reset.
        /// </summary>
        protected override void SerializeWrite(Serializer serializer)
		{
			if (!MinValue.Equals(default(T)))
				WriteValue(serializer, c_propMinValue, MinValue);
			if (!MaxValue.Equals(default(T)))
				WriteValue(serializer, c_propMaxValue, MaxValue);
			if (IsValueConst)
				WriteValue(serializer, c_propValue, m_Value);
			base.SerializeWrite(serializer);
		}

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void AssignAttrsFrom(ThemeItem source)
		{
			base.AssignAttrsFrom(source);
			// The as-cast yields null for a source of another type (a NumericProp<double> is not a
			// NumericProp<int>), and then only base attributes are copied.
			NumericProp<T> other = source as NumericProp<T>;
			if (other != null)
			{
				MinValue = other.MinValue;
				MaxValue = other.MaxValue;
			}
		}

		public T MinValue { get; set; }
		public T MaxValue { get; set; }
	}
	#endregion

	#region IntProp
	/// <summary>
	/// Numeric prop over int that uses the serializer's int reader and writer.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
    class IntProp : NumericProp<int>
	{
		protected override int ReadValue(Serializer serializer)
		{
			return serializer.ReadInt();
		}

		protected override void WriteValue(Serializer serializer, string valueName, int value)
		{
			serializer.WriteIntProp(valueName, value);
		}

		public override ValueConverter Converter { get { return ValueConverter.Int; } }

	}
	#endregion

	#region DoubleProp
	/// <summary>
	/// Numeric prop over double that adds DecimalPlaces, whose default is 2.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
    class DoubleProp : NumericProp<double>
	{
		protected override double ReadValue(Serializer serializer)
		{
			return serializer.ReadDouble();
		}

		protected override void WriteValue(Serializer serializer, string valueName, double value)
		{
			serializer.WriteDoubleProp(valueName, value);
		}

		/// <summary>
		/// DecimalPlaces is reset before the bounds and base, so a stream without DecimalPlaces
		/// yields 2.
		/// </summary>
		protected override void SerializeReset()
		{
			DecimalPlaces = THEME_PROP_DECIMAL_PLACES_DEFAULT;
			base.SerializeReset();
		}

		private const string c_propDecimalPlaces = "DecimalPlaces";

        /// <summary>
        /// DecimalPlaces is handled here; MinValue, MaxValue and Value go on to NumericProp.
        /// </summary>
        protected override void SerializeReadProp(Serializer serializer, string propName, Type type, string objectName)
		{
			if (propName == c_propDecimalPlaces)
				DecimalPlaces = serializer.ReadInt();
			else
				base.SerializeReadProp(serializer, propName, type, objectName);
		}

        protected override void SerializeWrite(Serializer serializer)
		{
			// Only a non-default count is written: DecimalPlaces 3 emits an int prop, 2 emits
			// nothing.
			if (DecimalPlaces != THEME_PROP_DECIMAL_PLACES_DEFAULT)
				serializer.WriteIntProp(c_propDecimalPlaces, DecimalPlaces);
			base.SerializeWrite(serializer);
		}

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void AssignAttrsFrom(ThemeItem source)
		{
			base.AssignAttrsFrom(source);
			// Any DoubleProp source qualifies, including a FontSizeProp.
			DoubleProp other = source as DoubleProp;
			if (other != null)
				DecimalPlaces = other.DecimalPlaces;
		}

		private const int THEME_PROP_DECIMAL_PLACES_DEFAULT = 2;

		public override ValueConverter Converter { get { return ValueConverter.Double; } }
        
		public int DecimalPlaces { get; set; } = THEME_PROP_DECIMAL_PLACES_DEFAULT;
    }

    /// <summary>
    /// Adds no members and inherits all DoubleProp behaviour.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    class FontSizeProp : DoubleProp
    {
    }
    #endregion

    #region EnumProp
    /// <summary>
    /// Enum-valued prop with an optional AllowedValues list stored as an array of T.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal class EnumProp<T> : ThemeProp<T> where T : struct
	{
		protected override void SerializeReadProp(Serializer serializer, string propName, Type type, string objectName)
		{
			switch (propName)
			{
				case c_propValue:
					// ReadEnum takes the runtime enum type and returns a value that is cast to T.
					Value = (T)serializer.ReadEnum(typeof(T));
					break;
				case c_propAllowedValues:
					m_aAllowedValues = serializer.ReadEnumArray<T>();
					break;
				default:
					base.SerializeReadProp(serializer, propName, type, objectName);
					break;
			}
		}

        protected override void SerializeWrite(Serializer serializer)
		{
			if (IsValueConst)
				serializer.WriteEnumProp<T>(c_propValue, m_Value);
			// Both a null and an empty AllowedValues array are left out of the stream.
			if (m_aAllowedValues != null && m_aAllowedValues.Length > 0)
				serializer.WriteEnumArrayProp<T>(c_propAllowedValues, m_aAllowedValues);
			base.SerializeWrite(serializer);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void AssignAttrsFrom(ThemeItem source)
		{
			base.AssignAttrsFrom(source);
			EnumProp<T> other = source as EnumProp<T>;
			if (other != null)
			{
				// An empty source list becomes null, and a non-empty one is cloned so the two
				// props never share one array.
				if (other.m_aAllowedValues == null || other.m_aAllowedValues.Length == 0)
					m_aAllowedValues = null;
				else
					m_aAllowedValues = (T[])other.m_aAllowedValues.Clone();
			}
		}

		private T[] m_aAllowedValues;
		private const string c_propAllowedValues = "AllowedValues";

		/// <summary>
		/// The setter stores the caller's array reference as given, unlike AssignAttrsFrom, which
		/// clones.
		/// </summary>
		public T[] AllowedValues { get { return m_aAllowedValues; } set { m_aAllowedValues = value; } }

		/// <summary>
		/// Each read of Converter creates a new VcEnum&lt;T&gt;.
		/// </summary>
		public override ValueConverter Converter { get { return new VcEnum<T>(); } }
	}
	#endregion

	#region BoolProp
	/// <summary>
	/// Bool-valued prop whose value is read and written as a bool.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal class BoolProp : ThemeProp<bool>
	{
        protected override void SerializeReadProp(Serializer serializer, string propName, Type type, string objectName)
		{
			if (propName == c_propValue)
				Value = serializer.ReadBool();
			else
				base.SerializeReadProp(serializer, propName, type, objectName);
		}

        protected override void SerializeWrite(Serializer serializer)
		{
			if (IsValueConst)
				serializer.WriteBoolProp(c_propValue, m_Value);
			base.SerializeWrite(serializer);
		}

		public override ValueConverter Converter { get { return ValueConverter.Bool; } }
	}
	#endregion

	#region ColorProp
	/// <summary>
	/// Color prop with three extra attributes: AllowTransparent (default true), AllowEmpty (default
	/// false) and EmptyColorCaption (default null).
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
    class ColorProp : ThemeProp<Color>
	{
		protected override void SerializeReadProp(Serializer serializer, string propName, Type type, string objectName)
		{
			switch (propName)
			{
				case c_propAllowTransparent:
					m_bAllowTransparent = serializer.ReadBool();
					break;
				case c_propAllowEmpty:
					AllowEmpty = serializer.ReadBool();
					break;
				case c_propEmptyColorCaption:
					EmptyColorCaption = serializer.ReadString();
					break;
				case c_propValue:
					Value = serializer.ReadColor();
					break;
				default:
					base.SerializeReadProp(serializer, propName, type, objectName);
					break;
			}
		}

        /// <summary>
        /// Each attribute is written only when it departs from its default: AllowTransparent only
        /// when false, AllowEmpty only when true, and the caption only when non-empty.
        /// </summary>
        protected override void SerializeWrite(Serializer serializer)
		{
			if (IsValueConst)
				serializer.WriteColorProp(c_propValue, m_Value);
			if (!m_bAllowTransparent)
				serializer.WriteBoolProp(c_propAllowTransparent, m_bAllowTransparent);
			if (AllowEmpty)
				serializer.WriteBoolProp(c_propAllowEmpty, AllowEmpty);
			if (!string.IsNullOrEmpty(EmptyColorCaption))
				serializer.WriteStringProp(c_propEmptyColorCaption, EmptyColorCaption);
			base.SerializeWrite(serializer);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void AssignAttrsFrom(ThemeItem source)
		{
			base.AssignAttrsFrom(source);
			// All three extra attributes are copied from a ColorProp source.
			ColorProp other = source as ColorProp;
			if (other != null)
			{
				AllowEmpty = other.AllowEmpty;
				m_bAllowTransparent = other.m_bAllowTransparent;
				EmptyColorCaption = other.EmptyColorCaption;
			}
		}

		private const bool c_bAllowTransparentDefault = true;
		private const bool c_bAllowEmptyDefault = false;
		private bool m_bAllowTransparent = c_bAllowTransparentDefault;
		private bool m_bAllowEmpty = c_bAllowEmptyDefault;
		private string m_sEmptyColorCaption = null;
		private const string c_propAllowTransparent = "AllowTransparent";
		private const string c_propAllowEmpty = "AllowEmpty";
		private const string c_propEmptyColorCaption = "EmptyColorCaption";

		public override ValueConverter Converter { get { return ValueConverter.Color; } }
		public bool AllowTransparent { get { return m_bAllowTransparent; } set { m_bAllowTransparent = value; } }
		public bool AllowEmpty { get { return m_bAllowEmpty; } set { m_bAllowEmpty = value; } }
		public string EmptyColorCaption { get { return m_sEmptyColorCaption; } set { m_sEmptyColorCaption = value; } }
	}
	#endregion

	#region GradientCenterProp
	/// <summary>
	/// Prevent direct access to this class outside of assembly
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal class GradientCenterProp : ThemeProp<Point>
	{
		/// <summary>
		/// Point-valued prop; the point is read and written with the serializer's point methods.
		/// </summary>
		protected override void SerializeReadProp(Serializer serializer, string propName, Type type, string objectName)
		{
			if (propName == c_propValue)
				Value = serializer.ReadPoint();
			else
				base.SerializeReadProp(serializer, propName, type, objectName);
		}

		protected override void SerializeWrite(Serializer serializer)
		{
			if (IsValueConst)
				serializer.WritePointProp(c_propValue, m_Value);
			base.SerializeWrite(serializer);
		}

		public override ValueConverter Converter { get { return ValueConverter.GradientCenter; } }
	}
	#endregion

	#region StringProp
	/// <summary>
	/// String-valued prop; the value is written only when IsValueConst is true.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	class StringProp : ThemeProp<string>
	{
		protected override void SerializeReadProp(Serializer serializer, string propName, Type type, string objectName)
		{
			if (propName == c_propValue)
				Value = serializer.ReadString();
			else
				base.SerializeReadProp(serializer, propName, type, objectName);
		}

        protected override void SerializeWrite(Serializer serializer)
		{
			if (IsValueConst)
				serializer.WriteStringProp(c_propValue, m_Value);
			base.SerializeWrite(serializer);
		}

		public override ValueConverter Converter { get { return ValueConverter.String; } }
	}

	/// <summary>
	/// Stores its value exactly as StringProp does and only swaps the converter to FontName.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
    class FontNameProp : StringProp
    {
		public override ValueConverter Converter { get { return ValueConverter.FontName; } }
	}
    #endregion

    #region ThemeImage
    /// <summary>
    /// Serializable pair of an Image and a source string; the implicit conversions let an Image be
    /// passed where a ThemeImage is expected and back, and converting from an Image leaves Source
    /// null.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    class ThemeImage : ISerializable
	{
		public ThemeImage() : this(null, null) { }
		public ThemeImage(Image image, string source) { m_image = image; m_source = source; }
		public ThemeImage(Image image) : this(image, null) { }

		public Image Image { get { return m_image; } }
		public string Source { get { return m_source; } }
		public static implicit operator Image(ThemeImage value) { return value.Image; }
		public static implicit operator ThemeImage(Image value) { return new ThemeImage(value); }

		#region ISerializable
		/// <summary>
		/// Both fields are cleared before reading, so a property absent from the stream stays null.
		/// </summary>
		void ISerializable.Reset()
		{
			m_image = null;
			m_source = null;
		}

		/// <summary>
		/// Names other than Image and Source are ignored, since there is no base to forward them
		/// to.
		/// </summary>
		void ISerializable.ReadProp(Serializer serializer, string propName, Type type, string objectName)
		{
			switch (propName)
			{
				case c_propImage:
					m_image = serializer.ReadImage();
					break;
				case c_propSource:
					m_source = serializer.ReadString();
					break;
			}
		}

		void ISerializable.Write(Serializer serializer)
		{
			// A null image and a null or empty source are skipped, so an empty ThemeImage writes
			// no properties.
			if (m_image != null)
				serializer.WriteImageProp(c_propImage, m_image);
			if (!string.IsNullOrEmpty(m_source))
				serializer.WriteStringProp(c_propSource, m_source);
		}

		/// <summary>
		/// Nothing needs resolving after load.
		/// </summary>
		void ISerializable.AfterDeserialization(Serializer serializer)
		{
		}
		#endregion

		private Image m_image;
		private string m_source;

		private const string c_propImage = "Image";
		private const string c_propSource = "Source";
	}
	#endregion

	#region ImageProp
	/// <summary>
	/// Prop whose value is a ThemeImage, read back as an object of that exact type.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
    class ImageProp : ThemeProp<ThemeImage>
	{
        protected override void SerializeReadProp(Serializer serializer, string propName, Type type, string objectName)
		{
			if (propName == c_propValue)
				Value = (ThemeImage)serializer.ReadObject(typeof(ThemeImage));
			else
				base.SerializeReadProp(serializer, propName, type, objectName);
		}

        protected override void SerializeWrite(Serializer serializer)
		{
			// Written as an object prop, so the ThemeImage's own ISerializable.Write supplies its
			// fields.
			if (IsValueConst)
				serializer.WriteObjectProp(c_propValue, m_Value, false);
			base.SerializeWrite(serializer);
		}

		public override ValueConverter Converter { get { return ValueConverter.Image; } }
	}
	#endregion
}
