using System;
using System.Collections.Generic;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.Drawing;
using C1.Win.C1Themes.Serialization;
using System.ComponentModel.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace C1.Win.C1Themes
{
	/// <summary>
	/// Represents a theme property of type int.
	/// </summary>
	/// <remarks>
	/// Instance of this class represents a key in the theme key/value database.
	/// </remarks>
	[EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class IntProp : NumericProp<int>
	{
		/// <summary>
		/// Gets the value converter used with objects of the type.
		/// </summary>
		/// <remarks>
		/// The value converter object defines methods for creating resource objects are other useful conversions.
		/// </remarks>
		public override ValueConverter Converter
		{
			get { return ValueConverter.Int; }
		}

		#region Serialization

		/// <summary>
		/// Reads a value of type <see cref="Int32"/> from XML stream managed by <paramref name="serializer"/>.
		/// </summary>
		/// <param name="serializer">Xml serializer object.</param>
		/// <returns>Theme property value.</returns>
		protected override int ReadValue(Serializer serializer)
		{
			return serializer.ReadInt();
		}

		/// <summary>
		/// Writes the value to XML stream managed by <paramref name="serializer"/>.
		/// </summary>
		/// <param name="serializer">Xml seialization object.</param>
		/// <param name="valueName">The value name.</param>
		/// <param name="value">The value to be serialized.</param>
		protected override void WriteValue(Serializer serializer, string valueName, int value)
		{
			serializer.WriteIntProp(valueName, value);
		}

		#endregion
	}

	/// <summary>
	/// Represents a theme property of type double.
	/// </summary>
	/// <remarks>
	/// Instance of this class represents a key in the theme key/value database.
	/// </remarks>
	[EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class DoubleProp : NumericProp<double>
	{
        /// <summary>
        /// The field starts at the default so that XML without a DecimalPlaces element keeps 2.
        /// </summary>
        private int _decimalPlaces = DefaultDecimalPlaces;
		private const int DefaultDecimalPlaces = 2;
		private const string DoubleDecimalPlaces = "DecimalPlaces";

		/// <summary>
		/// Gets the value converter used with objects of the type.
		/// </summary>
		/// <remarks>
		/// The value converter object defines methods for creating resource objects are other useful conversions.
		/// </remarks>
		public override ValueConverter Converter
		{
			get { return ValueConverter.Double; }
		}

		/// <summary>
		/// Gets or sets the number of decimal places to display in the control.
		/// </summary>
		public int DecimalPlaces
		{
			get { return _decimalPlaces; }
			set { _decimalPlaces = value; }
		}

		#region Serialization

		/// <summary>
		/// Reads a value of type <see cref="Double"/> from XML stream managed by <paramref name="serializer"/>.
		/// </summary>
		/// <param name="serializer">Xml serializer object.</param>
		/// <returns>Theme property value.</returns>
		protected override double ReadValue(Serializer serializer)
		{
			return serializer.ReadDouble();
		}

		/// <summary>
		/// Writes the value to XML stream managed by <paramref name="serializer"/>.
		/// </summary>
		/// <param name="serializer">Xml seialization object.</param>
		/// <param name="valueName">The value name.</param>
		/// <param name="value">The value to be serialized.</param>
		protected override void WriteValue(Serializer serializer, string valueName, double value)
		{
			serializer.WriteDoubleProp(valueName, value);
		}

		/// <summary>
		/// Restores the theme property to its default state.
		/// </summary>
		protected override void SerializeReset()
		{
			// The decimal places are restored before the base reset so that a reused instance does
			// not carry over a value from earlier data.
			_decimalPlaces = DefaultDecimalPlaces;
			base.SerializeReset();
		}

		/// <summary>
		/// Reads object propert from XML stream managed by <paramref name="serializer"/>.
		/// </summary>
		/// <param name="serializer">Xml serialization object.</param>
		/// <param name="propName">The name of the property being read.</param>
		/// <param name="type">The CLR type of an object being read.</param>
		/// <param name="objectName">The name of object being read.</param>
		protected override void SerializeReadProp(Serializer serializer, string propName, Type type, string objectName)
		{
			switch (propName)
			{
				case DoubleDecimalPlaces:
					// Handled here and returned, so the base never sees this element.
					DecimalPlaces = serializer.ReadInt(); 
					return;
			}

			base.SerializeReadProp(serializer, propName, type, objectName);
		}

		/// <summary>
		/// Writes the object property to XML stream managed by <paramref name="serializer"/>.
		/// </summary>
		/// <param name="serializer">Xml serialization object.</param>
		protected override void SerializeWrite(Serializer serializer)
		{
			// The default of 2 is omitted from the XML, which matches the reset value used on
			// read.
			if (DecimalPlaces != DefaultDecimalPlaces)
				serializer.WriteIntProp(DoubleDecimalPlaces, DecimalPlaces);

			base.SerializeWrite(serializer);
		}

		/// <summary>
		/// Assigns all attributes of the theme object from other object of the same type.
		/// </summary>
		/// <param name="source">Object of the same type subscribed to change notifications.</param>
		[EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public override void AssignAttrsFrom(ThemeItem source)
		{
			base.AssignAttrsFrom(source);

			DoubleProp sourceProp = source as DoubleProp;

			if (sourceProp != null)
			{
				// This is copied only when the source is also a DoubleProp; other sources leave
				// the current setting.
				_decimalPlaces = sourceProp._decimalPlaces;
			}
		}

		#endregion
	}

	/// <summary>
	/// Represents a theme property holding a font size.
	/// </summary>
	/// <remarks>
	/// Instance of this class represents a key in the theme key/value database.
	/// </remarks>
	[EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class FontSizeProp : DoubleProp
	{
	}

	/// <summary>
	/// Represents a theme property of type enum.
	/// </summary>
	/// <remarks>
	/// Instance of this class represents a key in the theme key/value database.
	/// </remarks>
	[EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class EnumProp<T> : ThemeProp<T> where T : struct
	{
		private T[] allowedValues;

		private const string PropAllowedValues = "AllowedValues";

		/// <summary>
		/// Reads object propert from XML stream managed by <paramref name="serializer"/>.
		/// </summary>
		/// <param name="serializer">Xml serialization object.</param>
		/// <param name="propName">The name of the property being read.</param>
		/// <param name="type">The CLR type of an object being read.</param>
		/// <param name="objectName">The name of object being read.</param>
		protected override void SerializeReadProp(Serializer serializer, string propName, Type type, string objectName)
		{
			switch (propName)
			{
				case c_propValue:
					Value = (T)serializer.ReadEnum(typeof(T));
					break;

				case PropAllowedValues:
					allowedValues = serializer.ReadEnumArray<T>();
					break;

				default:
					base.SerializeReadProp(serializer, propName, type, objectName);
					break;
			}
		}

		/// <summary>
		/// Writes the object property to XML stream managed by <paramref name="serializer"/>.
		/// </summary>
		/// <param name="serializer">Xml serialization object.</param>
		protected override void SerializeWrite(Serializer serializer)
		{
			// The value is written only when it is constant. Referenced values are presumably
			// handled by the base write.
			if (IsValueConst)
				serializer.WriteEnumProp<T>(c_propValue, m_Value);

			// A null and an empty list are both treated as having no restriction and are not
			// written.
			if (allowedValues != null && allowedValues.Length > 0)
				serializer.WriteEnumArrayProp<T>(PropAllowedValues, allowedValues);

			base.SerializeWrite(serializer);
		}

		/// <summary>
		/// Assigns all attributes of the theme object from other object of the same type.
		/// </summary>
		/// <param name="source">Object of the same type subscribed to change notifications.</param>
		[EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public override void AssignAttrsFrom(ThemeItem source)
		{
			base.AssignAttrsFrom(source);

			EnumProp<T> sourceProp = source as EnumProp<T>;

			if (sourceProp != null)
			{
				// An empty source list becomes null, so null and empty are never both in use after
				// a copy.
				if (sourceProp.allowedValues == null || sourceProp.allowedValues.Length == 0)
				{
					allowedValues = null;
				}
				else
				{
					// The array is cloned so that later changes to one property's allowed values
					// do not affect the other.
					allowedValues = (T[])sourceProp.allowedValues.Clone();
				}
			}
		}

		/// <summary>
		/// When specified then only these values are allowed as a value for the property.
		/// </summary>
		public T[] AllowedValues
		{
			get { return allowedValues; }
			set { allowedValues = value; }
		}

		/// <summary>
		/// Gets the value converter used with objects of the type.
		/// </summary>
		/// <remarks>
		/// The value converter object defines methods for creating resource objects are other useful conversions.
		/// </remarks>
		public override ValueConverter Converter
		{
			// A new converter is created on each call, since the converter is generic over T.
			get { return new VcEnum<T>(); }
		}
	}

	/// <summary>
	/// Represents a theme property of type bool.
	/// </summary>
	/// <remarks>
	/// Instance of this class represents a key in the theme key/value database.
	/// </remarks>
	[EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class BoolProp : ThemeProp<bool>
	{
		/// <summary>
		/// Reads object propert from XML stream managed by <paramref name="serializer"/>.
		/// </summary>
		/// <param name="serializer">Xml serialization object.</param>
		/// <param name="propName">The name of the property being read.</param>
		/// <param name="type">The CLR type of an object being read.</param>
		/// <param name="objectName">The name of object being read.</param>
		protected override void SerializeReadProp(Serializer serializer, string propName, Type type, string objectName)
		{
			if (propName == c_propValue)
			{
				Value = serializer.ReadBool();
			}
			else
			{
				base.SerializeReadProp(serializer, propName, type, objectName);
			}
		}

		/// <summary>
		/// Writes the object property to XML stream managed by <paramref name="serializer"/>.
		/// </summary>
		/// <param name="serializer">Xml serialization object.</param>
		protected override void SerializeWrite(Serializer serializer)
		{
			if (IsValueConst)
				serializer.WriteBoolProp(c_propValue, m_Value);

			base.SerializeWrite(serializer);
		}

		/// <summary>
		/// Gets the value converter used with objects of the type.
		/// </summary>
		/// <remarks>
		/// The value converter object defines methods for creating resource objects are other useful conversions.
		/// </remarks>
		public override ValueConverter Converter
		{
			get { return ValueConverter.Bool; }
		}
	}

	/// <summary>
	/// Represents a theme property of type color.
	/// </summary>
	/// <remarks>
	/// Instance of this class represents a key in the theme key/value database.
	/// </remarks>
	[EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class ColorProp : ThemeProp<Color>
	{
		private bool allowTransparent = DefaultAllowTransparent;
		private bool allowEmpty = DefaultAllowEmpty;
        private string emptyColorCaption = DefaultEmptyColorCaption;
		private const bool DefaultAllowTransparent = true;
		private const bool DefaultAllowEmpty = false;
        private const string DefaultEmptyColorCaption = null;

		private const string PropAllowTransparent = "AllowTransparent";
		private const string PropAllowEmpty = "AllowEmpty";
        private const string PropEmptyColorCaption = "EmptyColorCaption";

		/// <summary>
		/// Reads object propert from XML stream managed by <paramref name="serializer"/>.
		/// </summary>
		/// <param name="serializer">Xml serialization object.</param>
		/// <param name="propName">The name of the property being read.</param>
		/// <param name="type">The CLR type of an object being read.</param>
		/// <param name="objectName">The name of object being read.</param>
		protected override void SerializeReadProp(Serializer serializer, string propName, Type type, string objectName)
		{
			switch (propName)
			{
				case PropAllowTransparent:
					AllowTransparent = serializer.ReadBool();
					break;

				case PropAllowEmpty:
					AllowEmpty = serializer.ReadBool();
					break;

                case PropEmptyColorCaption:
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
		/// Writes the object property to XML stream managed by <paramref name="serializer"/>.
		/// </summary>
		/// <param name="serializer">Xml serialization object.</param>
		protected override void SerializeWrite(Serializer serializer)
		{
			// As with the other properties, the colour itself is written only for constant values.
			if (IsValueConst)
				serializer.WriteColorProp(c_propValue, m_Value);

			// Flags equal to their defaults are left out of the XML. Reading relies on the fields
			// starting at those same defaults.
			if (AllowTransparent != DefaultAllowTransparent)
				serializer.WriteBoolProp(PropAllowTransparent, AllowTransparent);

			if (AllowEmpty != DefaultAllowEmpty)
				serializer.WriteBoolProp(PropAllowEmpty, AllowEmpty);

		    // A null or empty caption is not written, so after reading, an empty caption comes
		    // back as null.
		    if (!string.IsNullOrEmpty(EmptyColorCaption))
                serializer.WriteStringProp(PropEmptyColorCaption, EmptyColorCaption);
            
			base.SerializeWrite(serializer);
		}

		/// <summary>
		/// Assigns all attributes of the theme object from other object of the same type.
		/// </summary>
		/// <param name="source">Object of the same type subscribed to change notifications.</param>
		[EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public override void AssignAttrsFrom(ThemeItem source)
		{
			base.AssignAttrsFrom(source);

			ColorProp sourceProp = source as ColorProp;

			if (sourceProp != null)
			{
				allowEmpty = sourceProp.allowEmpty;
				allowTransparent = sourceProp.allowTransparent;
			    emptyColorCaption = sourceProp.emptyColorCaption;
			}
		}

		/// <summary>
		/// Gets the value converter used with objects of the type.
		/// </summary>
		/// <remarks>
		/// The value converter object defines methods for creating resource objects are other useful conversions.
		/// </remarks>
		public override ValueConverter Converter
		{
			get { return ValueConverter.Color; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the control should allow
		/// specifying color values with zero alpha channel.
		/// </summary>
		public bool AllowTransparent
		{
			get { return allowTransparent; }
			set { allowTransparent = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the control should allow
		/// specifying empty color value.
		/// </summary>
		public bool AllowEmpty
		{
			get { return allowEmpty; }
			set { allowEmpty = value; }
		}

		/// <summary>
		/// Gets or sets the label text of the color value that should be displayed when empty value 
		/// </summary>
		public string EmptyColorCaption
		{
			get { return emptyColorCaption; }
			set { emptyColorCaption = value; }
		}
	}

	/// <summary>
	/// Represents a theme property of type <see cref="Point"/> specifying a gradient center.
	/// </summary>
	/// <remarks>
	/// Instance of this class represents a key in the theme key/value database.
	/// </remarks>
	[EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class GradientCenterProp : ThemeProp<Point>
	{
		/// <summary>
		/// Gets the value converter used with objects of the type.
		/// </summary>
		/// <remarks>
		/// The value converter object defines methods for creating resource objects are other useful conversions.
		/// </remarks>
		public override ValueConverter Converter
		{
			get { return ValueConverter.GradientCenter; }
		}

		/// <summary>
		/// Reads object propert from XML stream managed by <paramref name="serializer"/>.
		/// </summary>
		/// <param name="serializer">Xml serialization object.</param>
		/// <param name="propName">The name of the property being read.</param>
		/// <param name="type">The CLR type of an object being read.</param>
		/// <param name="objectName">The name of object being read.</param>
		protected override void SerializeReadProp(Serializer serializer, string propName, Type type, string objectName)
		{
			if (propName == c_propValue)
			{
				Value = serializer.ReadPoint();
			}
			else
			{
				base.SerializeReadProp(serializer, propName, type, objectName);
			}
		}

		/// <summary>
		/// Writes the object property to XML stream managed by <paramref name="serializer"/>.
		/// </summary>
		/// <param name="serializer">Xml serialization object.</param>
		protected override void SerializeWrite(Serializer serializer)
		{
			if (IsValueConst)
				serializer.WritePointProp(c_propValue, m_Value);

			base.SerializeWrite(serializer);
		}
	}

	/// <summary>
	/// Represents a theme property of type string.
	/// </summary>
	/// <remarks>
	/// Instance of this class represents a key in the theme key/value database.
	/// </remarks>
	[EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class StringProp : ThemeProp<string>
	{
		#region Serialization

		/// <summary>
		/// Reads object propert from XML stream managed by <paramref name="serializer"/>.
		/// </summary>
		/// <param name="serializer">Xml serialization object.</param>
		/// <param name="propName">The name of the property being read.</param>
		/// <param name="type">The CLR type of an object being read.</param>
		/// <param name="objectName">The name of object being read.</param>
		protected override void SerializeReadProp(Serializer serializer, string propName, Type type, string objectName)
		{
			if (propName == c_propValue)
			{
				Value = serializer.ReadString();
			}
			else
			{
				base.SerializeReadProp(serializer, propName, type, objectName);
			}
		}
		/// <summary>
		/// Writes the object property to XML stream managed by <paramref name="serializer"/>.
		/// </summary>
		/// <param name="serializer">Xml serialization object.</param>
		protected override void SerializeWrite(Serializer serializer)
		{
			if (IsValueConst)
				serializer.WriteStringProp(c_propValue, m_Value);

			base.SerializeWrite(serializer);
		}

		/// <summary>
		/// Gets the value converter used with objects of the type.
		/// </summary>
		/// <remarks>
		/// The value converter object defines methods for creating resource objects are other useful conversions.
		/// </remarks>
		public override ValueConverter Converter
		{
			get { return ValueConverter.String; }
		}

		#endregion
	}

	/// <summary>
	/// Represents a theme property holding a font name.
	/// </summary>
	/// <remarks>
	/// Instance of this class represents a key in the theme key/value database.
	/// </remarks>
	[EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class FontNameProp : StringProp
	{
		/// <summary>
		/// Gets the value converter used with objects of the type.
		/// </summary>
		/// <remarks>
		/// The value converter object defines methods for creating resource objects are other useful conversions.
		/// </remarks>
		public override ValueConverter Converter
		{
			get { return ValueConverter.FontName; }
		}
	}

	/// <summary>
	/// Represents a theme image. Contains an image which is used directly and/or its relative path.
	/// </summary>
	[EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class ThemeImage : ISerializable
	{
		private Image m_Image;
		private string m_Source;

		#region Ctor

		/// <summary>
		/// Initializes a new instance of the <see cref="ThemeImage"/> class.
		/// </summary>
		public ThemeImage()
			: this((Image)null, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ThemeImage"/> class.
		/// </summary>
		/// <param name="image">The image.</param>
		/// <param name="source">The relative path of the image (where applicable).</param>
		public ThemeImage(Image image, string source)
		{
			m_Image = image;
			m_Source = source;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ThemeImage"/> class.
		/// </summary>
		/// <param name="image">The image.</param>
		public ThemeImage(Image image)
			: this(image, null)
		{
		}

		#endregion

		/// <summary>
		/// Gets the image.
		/// </summary>
		/// <value>The image.</value>
		public Image Image
		{
			get { return m_Image; }
		}

		/// <summary>
		/// Gets the (relative) source.
		/// </summary>
		/// <value>The relative source.</value>
		public string Source
		{
			get { return m_Source; }
		}

		/// <summary>
		/// Performs an implicit conversion from <see cref="ThemeImage"/> to <see cref="Image"/>.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <returns>The result of the conversion.</returns>
		public static implicit operator Image(ThemeImage value)
		{
			// A null ThemeImage here would throw on property access, because the cast does not
			// guard against null.
			return ((ThemeImage)value).Image;
		}

		/// <summary>
		/// Performs an implicit conversion from <see cref="Image"/> to <see cref="ThemeImage"/>.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <returns>The result of the conversion.</returns>
		public static implicit operator ThemeImage(Image value)
		{
			// The result has no source path, so the implicit conversion from Image loses any
			// relative location.
			return new ThemeImage((Image)value);
		}

		#region Serialization

		const string PropImage = "Image";
		const string PropSource = "Source";

		void ISerializable.Reset()
		{
			m_Image = null;
			m_Source = null;
		}

		void ISerializable.ReadProp(Serializer serializer, string propName, Type type, string objectName)
		{
			// Unknown elements fall through without being read, unlike ThemeCollectionItem, which
			// skips them explicitly.
			switch (propName)
			{
				case PropImage:
					m_Image = serializer.ReadImage();
					break;

				case PropSource:
					m_Source = serializer.ReadString();
					break;
			}
		}

		void ISerializable.Write(Serializer serializer)
		{
			// Each part is written only when it is present, so an image known only by its source
			// path is stored without image data.
			if (m_Image != null)
				serializer.WriteImageProp(PropImage, m_Image);

			if (!string.IsNullOrEmpty(m_Source))
				serializer.WriteStringProp(PropSource, m_Source);
		}

		void ISerializable.AfterDeserialization(Serializer serializer)
		{
		}


		#endregion
	}

	/// <summary>
	/// Represents a theme property of type <see cref="ThemeImage"/>.
	/// </summary>
	/// <remarks>
	/// Instance of this class represents a key in the theme key/value database.
	/// </remarks>
	[EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class ImageProp : ThemeProp<ThemeImage>
	{
		/// <summary>
		/// Reads object propert from XML stream managed by <paramref name="serializer"/>.
		/// </summary>
		/// <param name="serializer">Xml serialization object.</param>
		/// <param name="propName">The name of the property being read.</param>
		/// <param name="type">The CLR type of an object being read.</param>
		/// <param name="objectName">The name of object being read.</param>
		protected override void SerializeReadProp(Serializer serializer, string propName, Type type, string objectName)
		{
			if (propName == c_propValue)
			{
				// The stored value is a nested object with its own Image and Source elements, read
				// through ThemeImage's ISerializable.
				Value = (ThemeImage)serializer.ReadObject(typeof(ThemeImage));
			}
			else
			{
				base.SerializeReadProp(serializer, propName, type, objectName);
			}
		}

		/// <summary>
		/// Writes the object property to XML stream managed by <paramref name="serializer"/>.
		/// </summary>
		/// <param name="serializer">Xml serialization object.</param>
		protected override void SerializeWrite(Serializer serializer)
		{
			if (IsValueConst)
				serializer.WriteObjectProp(c_propValue, m_Value, false);

			base.SerializeWrite(serializer);
		}

		/// <summary>
		/// Gets the value converter used with objects of the type.
		/// </summary>
		/// <remarks>
		/// The value converter object defines methods for creating resource objects are other useful conversions.
		/// </remarks>
		public override ValueConverter Converter
		{
			get { return ValueConverter.Image; }
		}
	}

	/// <summary>
	/// Represents a theme property of type <see cref="Font"/>.
	/// </summary>
	/// <remarks>
	/// Instance of this class represents a key in the theme key/value database.
	/// </remarks>
	[EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class FontProp : ThemeContainerProp
	{
		/// <summary>
		/// Determines whether to serialize child properties.
		/// </summary>
		protected override bool SerializeChildren()
		{
			// When every child is constant, the whole value is written as one Value element by
			// SerializeWrite. Children are then left out so the same data is not stored twice.
			if (IsValueConst)
				return false;

			return base.SerializeChildren();
		}

		/// <summary>
		/// Reads object propert from XML stream managed by <paramref name="serializer"/>.
		/// </summary>
		/// <param name="serializer">Xml serialization object.</param>
		/// <param name="propName">The name of the property being read.</param>
		/// <param name="type">The CLR type of an object being read.</param>
		/// <param name="objectName">The name of object being read.</param>
		protected override void SerializeReadProp(Serializer serializer, string propName, Type type, string objectName)
		{
			if (propName == c_propValue)
			{
				Value = serializer.ReadFont();
			}
			else
			{
				base.SerializeReadProp(serializer, propName, type, objectName);
			}
		}

		/// <summary>
		/// Writes the object property to XML stream managed by <paramref name="serializer"/>.
		/// </summary>
		/// <param name="serializer">Xml serialization object.</param>
		protected override void SerializeWrite(Serializer serializer)
		{
			// This is written only when all children are constant, the case in which
			// SerializeChildren suppresses the per-child elements.
			if (IsValueConst)
				serializer.WriteFontProp(c_propValue, Value);

			base.SerializeWrite(serializer);
		}

		/// <summary>
		/// Initializes children theme items.
		/// </summary>
		protected override void InitChildren()
		{
			// GetValue, SetValue and the typed accessors look up children by these names. Renaming
			// one breaks those lookups, and changing the order changes index-based copying and
			// comparison in the base.
			Children.AddInt(new FontNameProp() { Name = "Name" });
			Children.AddInt(new FontSizeProp() { Name = "Size" });
			Children.AddInt(new BoolProp() { Name = "Bold" });
			Children.AddInt(new BoolProp() { Name = "Italic" });
			Children.AddInt(new BoolProp() { Name = "Strikeout" });
			Children.AddInt(new BoolProp() { Name = "Underline" });
		}

		/// <summary>
		/// Gets item value.
		/// </summary>
		/// <returns>Returns value of the item.</returns>
		protected override object GetValue()
		{
			string name;
			// Every part of the font must resolve. If any part is missing, the whole font is
			// reported as unspecified instead of falling back to a partial font.
			if (!FontName.TryGetValue(out name))
				throw new ThemePropValueNotSpecifiedException(this);

			double size;
			if (!Size.TryGetValue(out size))
				throw new ThemePropValueNotSpecifiedException(this);

			bool bold;
			if (!Bold.TryGetValue(out bold))
				throw new ThemePropValueNotSpecifiedException(this);

			bool italic;
			if (!Italic.TryGetValue(out italic))
				throw new ThemePropValueNotSpecifiedException(this);

			bool underline;
			if (!Underline.TryGetValue(out underline))
				throw new ThemePropValueNotSpecifiedException(this);

			bool strikeout;
			if (!Strikeout.TryGetValue(out strikeout))
				throw new ThemePropValueNotSpecifiedException(this);

			// Size is stored as double and narrowed to float here, matching what the font takes.
			return new ThemeFont(name, (float)size, bold, italic, underline, strikeout);
		}

		/// <summary>
		/// Sets item value.
		/// </summary>
		protected override void SetValue(object value)
		{
			// A null value cannot be split into parts, and the cast below would fail on it.
			if (value == null)
				throw new ArgumentException();

			ThemeFont font = (ThemeFont)value;

			FontName.Value = font.Name;
			Size.Value = font.Size;
			// Each style flag is stored as its own bool, so any combination of styles is kept on a
			// round trip.
			Bold.Value = (font.Style & FontStyle.Bold) != 0;
			Italic.Value = (font.Style & FontStyle.Italic) != 0;
			Strikeout.Value = (font.Style & FontStyle.Strikeout) != 0;
			Underline.Value = (font.Style & FontStyle.Underline) != 0;
		}

		/// <summary>
		/// Gets the value converter used with objects of the type.
		/// </summary>
		/// <remarks>
		/// The value converter object defines methods for creating resource objects are other useful conversions.
		/// </remarks>
		public override ValueConverter Converter
		{
			get { return ValueConverter.Font; }
		}

		/// <summary>
		/// Gets or sets font value.
		/// </summary>
		public new ThemeFont Value
		{
			get { return (ThemeFont)base.Value; }
			set { base.Value = value; }
		}

		/// <summary>
		/// The name of the font. 
		/// </summary>
		public StringProp FontName
		{
			// Typed as StringProp although a FontNameProp is created, which works because
			// FontNameProp derives from StringProp.
			get { return (StringProp)Children["Name"]; }
		}

		/// <summary>
		/// The size of the font. 
		/// </summary>
		public FontSizeProp Size
		{
			get { return (FontSizeProp)Children["Size"]; }
		}

		/// <summary>
		/// The bold style of the font. 
		/// </summary>
		public BoolProp Bold
		{
			get { return (BoolProp)Children["Bold"]; }
		}

		/// <summary>
		/// The italic style of the font. 
		/// </summary>
		public BoolProp Italic
		{
			get { return (BoolProp)Children["Italic"]; }
		}

		/// <summary>
		/// The strikeout style of the font. 
		/// </summary>
		public BoolProp Strikeout
		{
			get { return (BoolProp)Children["Strikeout"]; }
		}

		/// <summary>
		/// The underline style of the font. 
		/// </summary>
		public BoolProp Underline
		{
			get { return (BoolProp)Children["Underline"]; }
		}
	}

	/// <summary>
	/// Represents a theme property object that has children.
	/// </summary>
	[EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public abstract class ThemeContainerProp : ThemePropBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ThemeContainerProp"/> class.
		/// </summary>
		protected ThemeContainerProp()
			: base()
		{
		}

		/// <summary>
		/// Assigns values of the item from the source item.
		/// </summary>
		/// <param name="source">The item to copy values from.</param>
		[EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public override void AssignValueFrom(ThemeItem source)
		{
			base.AssignValueFrom(source);

			ThemeContainerProp tcp = source as ThemeContainerProp;
			if (tcp == null)
				return;

			// Children are copied by index, so this depends on both containers listing children in
			// the same order. When the child counts differ, no child values are copied.
			if (HasChildren && tcp.HasChildren && Children.Count == tcp.Children.Count)
			{
				for (int i = 0; i < Children.Count; i++)
					Children[i].AssignValueFrom(tcp.Children[i]);
			}
		}

		/// <summary>
		/// Makes the property empty.
		/// </summary>
		[EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public override void MakeEmpty()
		{
			// Children are emptied before the base, so the container's own state is cleared last.
			if (HasChildren)
			{
				foreach (ThemeItem ti in Children)
					((ThemePropBase)ti).MakeEmpty();
			}

			base.MakeEmpty();
		}

		/// <summary>
		/// Determines whether item is in same state with other item.
		/// </summary>
		/// <param name="ti">The object to compare to.</param>
		/// <returns>
		/// <c>true</c> if item in same state with other item otherwise, <c>false</c>.
		/// </returns>
		[EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public override bool IsStateEqual(ThemeItem ti)
		{
			ThemeContainerProp tcp = ti as ThemeContainerProp;
			if (tcp == null)
				return false;

			if (!base.IsStateEqual(ti))
				return false;

			// A container without children is equal once the base state matches, since there is
			// nothing further to compare.
			if (!HasChildren)
				return true;

			// Children are compared by index up to this container's count. This assumes the other
			// container has at least as many children; base.IsStateEqual is relied on to reject
			// mismatched items first.
			for (int i = 0; i < Children.Count; i++)
			{
				if (!Children[i].IsStateEqual(tcp.Children[i]))
					return false;
			}

			return true;
		}

		#region Properties

		/// <summary>
		/// Gets flags specifying which features does the item support.
		/// </summary>
		public override ThemeItemAttrs Attrs
		{
			get { return ThemeItemAttrs.InitChildren; }
		}

		/// <summary>
		/// Gets a value indicating whether item value is set.
		/// </summary>
		public override bool HasValue
		{
			get
			{
				// With no children the container never reports a value; it has a value only when
				// every child has one.
				if (!HasChildren)
					return false;

				foreach (ThemeItem ti in Children)
				{
					if (!((ThemePropBase)ti).HasValue)
						return false;
				}

				return true;
			}
		}

		/// <summary>
		/// Gets a value indicating whether item value is <see cref="ItemValueType.Const">Const</see>.
		/// </summary>
		public override bool IsValueConst
		{
			get
			{
				// The value counts as constant only when every child holds a constant. A single
				// child given by reference makes the whole container non-constant.
				if (!HasChildren)
					return false;

				foreach (ThemeItem ti in Children)
				{
					if (!((ThemePropBase)ti).IsValueConst)
						return false;
				}

				return true;
			}
		}

		/// <summary>
		/// Gets a value indicating whether item value is <see cref="ItemValueType.Default">Default</see>.
		/// </summary>
		public override bool IsValueDefault
		{
			get
			{
				// The value counts as default only when every child is at its default; without
				// children it is never default.
				if (!HasChildren)
					return false;

				foreach (ThemeItem ti in Children)
				{
					if (!((ThemePropBase)ti).IsValueDefault)
						return false;
				}

				return true;
			}
		}

		/// <summary>
		/// Gets a value indicating whether it is possible to set the item value or its reference or children items to null.
		/// </summary>
		[EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public override bool IsEmpty
		{
			get
			{
				// A container that refers to another item is not empty, even when all of its
				// children are.
				if (Ref != null)
					return false;

				// Without children there is nothing to clear, so the container is not reported as
				// empty.
				if (!HasChildren)
					return false;

				foreach (ThemeItem ti in Children)
				{
					if (!((ThemePropBase)ti).IsEmpty)
						return false;
				}

				return true;
			}
		}

		#endregion
	}

	/// <summary>
	/// Represents a theme property of type <see cref="Padding"/>.
	/// </summary>
	/// <remarks>
	/// Instance of this class represents a key in the theme key/value database.
	/// </remarks>
	[EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class ThicknessProp : ThemeContainerProp
	{
		/// <summary>
		/// Determines whether to serialize child properties.
		/// </summary>
		protected override bool SerializeChildren()
		{
			// Like FontProp, an all-constant padding is stored as a single Value element instead
			// of four child elements.
			if (IsValueConst)
				return false;

			return base.SerializeChildren();
		}

		/// <summary>
		/// Reads object propert from XML stream managed by <paramref name="serializer"/>.
		/// </summary>
		/// <param name="serializer">Xml serialization object.</param>
		/// <param name="propName">The name of the property being read.</param>
		/// <param name="type">The CLR type of an object being read.</param>
		/// <param name="objectName">The name of object being read.</param>
		protected override void SerializeReadProp(Serializer serializer, string propName, Type type, string objectName)
		{
			if (propName == c_propValue)
			{
				Value = serializer.ReadPadding();
			}
			else
			{
				base.SerializeReadProp(serializer, propName, type, objectName);
			}
		}

		/// <summary>
		/// Writes the object property to XML stream managed by <paramref name="serializer"/>.
		/// </summary>
		/// <param name="serializer">Xml serialization object.</param>
		protected override void SerializeWrite(Serializer serializer)
		{
			if (IsValueConst)
				serializer.WritePaddingProp(c_propValue, Value);

			base.SerializeWrite(serializer);
		}

		/// <summary>
		/// Initializes children theme items.
		/// </summary>
		protected override void InitChildren()
		{
			// GetValue, SetValue and the Left/Top/Right/Bottom accessors use these names. The
			// order follows the Padding constructor.
			Children.AddInt(new IntProp() { Name = "Left" });
			Children.AddInt(new IntProp() { Name = "Top" });
			Children.AddInt(new IntProp() { Name = "Right" });
			Children.AddInt(new IntProp() { Name = "Bottom" });
		}

		/// <summary>
		/// Gets item value.
		/// </summary>
		/// <returns>Returns value of the item.</returns>
		protected override object GetValue()
		{
			int left;
			// All four sides must resolve. A missing side makes the whole padding unspecified, not
			// zero.
			if (!Left.TryGetValue(out left))
				throw new ThemePropValueNotSpecifiedException(this);

			int top;
			if (!Top.TryGetValue(out top))
				throw new ThemePropValueNotSpecifiedException(this);

			int right;
			if (!Right.TryGetValue(out right))
				throw new ThemePropValueNotSpecifiedException(this);

			int bottom;
			if (!Bottom.TryGetValue(out bottom))
				throw new ThemePropValueNotSpecifiedException(this);

			return new Padding(left, top, right, bottom);
		}

		/// <summary>
		/// Sets item value.
		/// </summary>
		protected override void SetValue(object value)
		{
			// A null value cannot be unboxed to Padding, so it is rejected up front.
			if (value == null)
				throw new ArgumentException();

			Padding padding = (Padding)value;

			Left.Value = padding.Left;
			Top.Value = padding.Top;
			Right.Value = padding.Right;
			Bottom.Value = padding.Bottom;
		}

		/// <summary>
		/// Gets the value converter used with objects of the type.
		/// </summary>
		/// <remarks>
		/// The value converter object defines methods for creating resource objects are other useful conversions.
		/// </remarks>
		public override ValueConverter Converter
		{
			get { return ValueConverter.Thickness; }
		}

		/// <summary>
		/// Gets or sets padding value.
		/// </summary>
		public new Padding Value
		{
			get { return (Padding)base.Value; }
			set { base.Value = value; }
		}

		/// <summary>
		/// The left padding. 
		/// </summary>
		public IntProp Left
		{
			get { return (IntProp)Children["Left"]; }
		}

		/// <summary>
		/// The top padding. 
		/// </summary>
		public IntProp Top
		{
			get { return (IntProp)Children["Top"]; }
		}

		/// <summary>
		/// The right padding. 
		/// </summary>
		public IntProp Right
		{
			get { return (IntProp)Children["Right"]; }
		}

		/// <summary>
		/// The bottom padding. 
		/// </summary>
		public IntProp Bottom
		{
			get { return (IntProp)Children["Bottom"]; }
		}
	}

	/// <summary>
	/// Represents a blend item.
	/// </summary>
	[EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class ThemeBlendItem : ThemeCollectionItem
	{
			private static readonly ThemeFloatValue defPosition = ThemeFloatValue.Zero;
			private static readonly ThemeFloatValue defFactor = ThemeFloatValue.Zero;
			/// <summary>
			/// The fields start at the shared zero defaults that SerializeWrite compares against to
			/// decide what to omit.
			/// </summary>
			private ThemeFloatValue position = defPosition;
			private ThemeFloatValue factor = defFactor;

			const string PropPosition = "Position";

			const string PropFactor = "Factor";

		#region Ctor

		/// <summary>
		/// Initializes a new instance of the <see cref="ThemeBlendItem"/> class.
		/// </summary>
		public ThemeBlendItem()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ThemeBlendItem"/> class.
		/// </summary>
		/// <param name="position">The position.</param>
		/// <param name="factor">The factor.</param>
		public ThemeBlendItem(ThemeFloatValue position, ThemeFloatValue factor)
		{
			this.position = position;
			this.factor = factor;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ThemeBlendItem"/> class.
		/// </summary>
		/// <param name="position">The position.</param>
		/// <param name="factor">The factor.</param>
		public ThemeBlendItem(float position, float factor)
			: this(new ThemeFloatValue(position), new ThemeFloatValue(factor))
		{
		}

		#endregion

		#region Serialization

		/// <summary>
		/// Restores the theme collection item to its default state.
		/// </summary>
		protected override void SerializeReset()
		{
			// Both values return to zero, so properties missing from the XML keep their defaults.
			position = defPosition;
			factor = defFactor;
		}

		/// <summary>
		/// Reads object propert from XML stream managed by <paramref name="serializer"/>.
		/// </summary>
		/// <param name="serializer">Xml serialization object.</param>
		/// <param name="propName">The name of the property being read.</param>
		/// <param name="type">The CLR type of an object being read.</param>
		/// <param name="objectName">The name of object being read.</param>
		protected override void SerializeReadProp(Serializer serializer, string propName, Type type, string objectName)
		{
			switch (propName)
			{
				case PropPosition:
					position = (ThemeFloatValue)serializer.ReadObject(typeof(ThemeFloatValue));
					break;

				case PropFactor:
					factor = (ThemeFloatValue)serializer.ReadObject(typeof(ThemeFloatValue));
					break;

				default:
					base.SerializeReadProp(serializer, propName, type, objectName);
					break;
			}
		}

		/// <summary>
		/// Writes the collection item to XML stream managed by <paramref name="serializer"/>.
		/// </summary>
		/// <param name="serializer">Xml serialization object.</param>
		protected override void SerializeWrite(Serializer serializer)
		{
			// Values equal to the zero defaults are left out of the XML. SerializeReset restores
			// them before reading, so an omitted element reads back as zero.
			if (!position.Equals(defPosition))
				serializer.WriteObjectProp(PropPosition, position, false);

			if (!factor.Equals(defFactor))
				serializer.WriteObjectProp(PropFactor, factor, false);

			base.SerializeWrite(serializer);
		}

		#endregion

		#region Overrides

		/// <summary>
		/// Determines whether the specified object represent the same state of the object.
		/// </summary>
		/// <param name="obj">The object to compare to.</param>
		/// <returns>
		/// <c>true</c> if the objects are in same state otherwise, <c>false</c>.
		/// </returns>
		[EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public override bool IsStateEqual(object obj)
		{
			ThemeBlendItem spi = obj as ThemeBlendItem;

			if (spi == null)
				return false;

			// State equality compares the values through IsStateEqual, which may differ from
			// Equals. Both must match for the items to count as the same state.
			return position.IsStateEqual(spi.position) && factor.IsStateEqual(spi.factor);
		}

		/// <summary>
		/// Determines whether item contains supplied reference.
		/// </summary>
		/// <param name="r">The reference to search for.</param>
		/// <returns><c>true</c> if item contains supplied reference; otherwise, <c>false</c>.</returns>
		[EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public override bool ContainsReference(ThemeItem r)
		{
			return (position.Ref == r) || (factor.Ref == r);
		}

		/// <summary>
		/// Retrieves a collection of references.
		/// </summary>
		/// <param name="references">The collection to retrieve references to.</param>
		[EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public override void GetReferences(List<ThemeItem> references)
		{
			if (position.Ref != null)
				references.Add(position.Ref);

			if (factor.Ref != null)
				references.Add(factor.Ref);
		}

		/// <summary>
		/// Replaces old object reference with new object reference.
		/// </summary>
		/// <param name="oldRef">The old object reference.</param>
		/// <param name="newRef">The new object reference.</param>
		[EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public override object ReplaceReference(ThemeItem oldRef, ThemeItem newRef)
		{
			// Items are treated as immutable: a new item is returned when a reference changes, and
			// the same instance is returned when neither value refers to oldRef. Callers should
			// use the returned object.
			if (position.Ref != oldRef && factor.Ref != oldRef)
				return this;

			// Each value is replaced only where it points at oldRef. If both point at it, both are
			// rebuilt around newRef.
			ThemeFloatValue p = (position.Ref == oldRef) ? new ThemeFloatValue((ThemePropBase)newRef) : position;
			ThemeFloatValue f = (factor.Ref == oldRef) ? new ThemeFloatValue((ThemePropBase)newRef) : factor;

			return new ThemeBlendItem(p, f);
		}

		/// <summary>
		/// Serves as a hash function for a particular type.
		/// </summary>
		/// <returns>A hash code for the current <see cref="ThemeBlendItem"/>.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override int GetHashCode()
		{
			// XOR of the two hashes agrees with Equals, which compares both values. Swapping
			// position and factor gives the same hash.
			return position.GetHashCode() ^ factor.GetHashCode();
		}

		/// <summary>
		/// Determines whether the specified object is equal to the current object.
		/// </summary>
		/// <param name="obj">The object to compare with the current object. </param>
		/// <returns>
		/// <c>true</c> if the specified object is equal to the current object; otherwise, <c>false</c>.
		/// </returns>
		[EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public override bool Equals(object obj)
		{
			ThemeBlendItem spi = obj as ThemeBlendItem;

			if (spi == null)
				return false;

			return position.Equals(spi.position) && factor.Equals(spi.factor);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets position.
		/// </summary>
		public ThemeFloatValue Position
		{
			get { return position; }
		}

		/// <summary>
		/// Gets factor.
		/// </summary>
		public ThemeFloatValue Factor
		{
			get { return factor; }
		}

		#endregion
	}

	/// <summary>
	/// Represents a theme collection item.
	/// </summary>
	[EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public abstract class ThemeCollectionItem : ISerializable, IThemeItemRefOwner
	{
		#region Overrides

		/// <summary>
		/// When overridden in a derived class, determines whether the specified object represent the same state of the object. 
		/// </summary>
		/// <param name="obj">The object to compare to.</param>
		/// <returns><c>true</c> if the objects are in same state otherwise, <c>false</c>.</returns>
		public abstract bool IsStateEqual(object obj);

		#endregion

		#region Serialization

		/// <summary>
		/// Restores the theme collection item to its default state.
		/// </summary>
		protected virtual void SerializeReset()
		{
		}

		/// <summary>
		/// Reads object propert from XML stream managed by <paramref name="serializer"/>.
		/// </summary>
		/// <param name="serializer">Xml serialization object.</param>
		/// <param name="propName">The name of the property being read.</param>
		/// <param name="type">The CLR type of an object being read.</param>
		/// <param name="objectName">The name of object being read.</param>
		protected virtual void SerializeReadProp(Serializer serializer, string propName, Type type, string objectName)
		{
			// Unknown elements are skipped so the reader stays positioned correctly and an
			// unrecognised property does not stop the rest of the item from loading.
			serializer.SkipCurrentElement();
		}

		/// <summary>
		/// Writes the collection item to XML stream managed by <paramref name="serializer"/>.
		/// </summary>
		/// <param name="serializer">Xml serialization object.</param>
		protected virtual void SerializeWrite(Serializer serializer)
		{
		}

		/// <summary>
		/// Perform custom actions after serialization.
		/// </summary>
		/// <param name="serializer">Xml serialization object.</param>
		protected virtual void SerializeAfterDeserialization(Serializer serializer)
		{
		}

		#endregion

		#region Methods

		/// <summary>
		/// Retrieves a collection of references.
		/// </summary>
		/// <param name="references">The collection to retrieve references to.</param>
		public virtual void GetReferences(List<ThemeItem> references)
		{
		}

		/// <summary>
		/// Determines whether item contains supplied reference.
		/// </summary>
		/// <param name="r">The reference to search for.</param>
		/// <returns><c>true</c> if item contains supplied reference; otherwise, <c>false</c>.</returns>
		public virtual bool ContainsReference(ThemeItem r)
		{
			return false;
		}

		/// <summary>
		/// Replaces old object reference with new object reference.
		/// </summary>
		/// <param name="oldRef">The old object reference.</param>
		/// <param name="newRef">The new object reference.</param>
		public virtual object ReplaceReference(ThemeItem oldRef, ThemeItem newRef)
		{
			return this;
		}

		#region ISerializable Members

		void ISerializable.Reset()
		{
			SerializeReset();
		}

		void ISerializable.ReadProp(Serializer serializer, string propName, Type type, string objectName)
		{
			SerializeReadProp(serializer, propName, type, objectName);
		}

		void ISerializable.Write(Serializer serializer)
		{
			SerializeWrite(serializer);
		}

		void ISerializable.AfterDeserialization(Serializer serializer)
		{
			SerializeAfterDeserialization(serializer);
		}

		#endregion

		#endregion
	}

	/// <summary>
	/// Represents a theme property of type <see cref="Blend"/>.
	/// </summary>
	/// <remarks>
	/// Instance of this class represents a key in the theme key/value database.
	/// </remarks>
	[EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class ThemeBlend : ThemeCollection<ThemeBlendItem>
	{
		/// <summary>
		/// Default blend.
		/// </summary>
		public static readonly ThemeBlend Default = new ThemeBlend(new ThemeBlendItem[] { new ThemeBlendItem(0, 0), new ThemeBlendItem(1, 1) });

		#region Ctor

		/// <summary>
		/// Initializes a new instance of the <see cref="ThemeBlend"/> class.
		/// </summary>
		public ThemeBlend()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ThemeBlend"/> class with specified items.
		/// </summary>
		/// <param name="items">An array of items to be added to the newly created collection.</param>
		public ThemeBlend(params ThemeBlendItem[] items)
			: base(items)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ThemeBlend"/> class with specified items.
		/// </summary>
		/// <param name="items">A collection of items to be added to the newly created collection.</param>
		public ThemeBlend(System.Collections.Generic.IEnumerable<ThemeBlendItem> items)
			: base(items)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ThemeBlend"/> class.
		/// </summary>
		/// <param name="blend">The source blend.</param>
		public ThemeBlend(Blend blend)
		{
			// A null Positions or Factors array counts as length 0, so a blend with both arrays
			// null gives an empty collection instead of throwing.
			int posLen = (blend.Positions == null) ? 0 : blend.Positions.Length;
			int fctLen = (blend.Factors == null) ? 0 : blend.Factors.Length;

			// Positions and factors are paired by index, so arrays of different lengths cannot be
			// converted.
			if (posLen != fctLen)
				throw new ArgumentException();

			for (int i = 0; i < posLen; i++)
			{
				Add(new ThemeBlendItem(new ThemeFloatValue(blend.Positions[i]), new ThemeFloatValue(blend.Factors[i])));
			}
		}

		#endregion

		#region Overrides

		/// <summary>
		/// When overridden in a derived class, creates new instance of the collection.
		/// </summary>
		/// <returns>New instance of the collection.</returns>
		protected override ThemeCollection<ThemeBlendItem> CreateInstance()
		{
			return new ThemeBlend();
		}

		/// <summary>
		/// Converts the <see cref="ThemeBlend"/> collection to a <see cref="Blend"/> class.
		/// </summary>
		/// <returns>The <see cref="Blend"/> this method converts to.</returns>
		[EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public Blend ToBlend()
		{
			// Fewer than two points cannot describe a blend, so the conversion throws instead of
			// returning a blend that GDI+ would reject.
			if (Count < 2)
				throw new Exception(Strings.C1Theme.InvalidBlend);

			List<float> positions = new List<float>();
			List<float> factors = new List<float>();
			for (int i = 0; i < Count; i++)
			{
				float val;

				// A position or factor that is only a reference with no resolvable value makes the
				// whole blend unusable, so the conversion stops at the first such item.
				if (!this[i].Position.TryGetValue(out val))
					throw new Exception(Strings.C1Theme.InvalidBlend);
				positions.Add(val);

				if (!this[i].Factor.TryGetValue(out val))
					throw new Exception(Strings.C1Theme.InvalidBlend);
				factors.Add(val);
			}

			// GDI+ requires a blend to start at position 0, so a missing start is filled with a
			// 0/0 point. For example, positions {0.3, 1} with factors {0.5, 1} become positions
			// {0, 0.3, 1} and factors {0, 0.5, 1}.
			if (positions[0] != 0)
			{
				positions.Insert(0, 0);
				factors.Insert(0, 0);
			}

			// A missing end is likewise filled with a 1/1 point. For example, positions {0, 0.5}
			// become {0, 0.5, 1}. Positions and factors are inserted together, so the two arrays
			// always stay the same length.
			if (positions[positions.Count - 1] != 1)
			{
				positions.Add(1);
				factors.Add(1);
			}

			return new Blend() { Positions = positions.ToArray(), Factors = factors.ToArray() };
		}
		#endregion

		#region Properties

		/// <summary>
		/// Gets or a value indicating whether value is valid.
		/// </summary>
		[EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public bool Valid
		{
			get
			{
				// Valid uses the same minimum of two items as ToBlend. Beyond that, it only
				// requires every position and factor to resolve and to lie in the inclusive range
				// 0..1. Order and the 0/1 endpoints are not checked here, because ToBlend adds
				// missing endpoints.
				if (Count < 2)
					return false;

				foreach (ThemeBlendItem t in this)
				{
					float val;

					if (!t.Position.TryGetValue(out val))
						return false;

					if (val < 0 || val > 1)
						return false;

					if (!t.Factor.TryGetValue(out val))
						return false;

					if (val < 0 || val > 1)
						return false;
				}

				return true;
			}
		}

		#endregion

		#region Static
		/// <summary>
		/// Determines whether two blends are equal.
		/// </summary>
		/// <param name="v1">The first blend.</param>
		/// <param name="v2">The second blend.</param>
		/// <returns><c>true</c> if the blends are equal; otherwise, <c>false</c>.</returns>
		[EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public static bool IsBlendEqual(ThemeBlend v1, ThemeBlend v2)
		{
			// Two nulls are equal and a single null is not. Otherwise the result depends on the
			// collection's Equals.
			if (v1 == null && v2 == null)
				return true;

			if ((v1 == null && v2 != null) || (v1 != null && v2 == null))
				return false;

			return v1.Equals(v2);
		}
		#endregion

		#region Conversion

		/// <summary>
		/// Performs an implicit conversion from <see cref="ThemeBlend"/> to <see cref="Blend"/>.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <returns>The result of the conversion.</returns>
		[EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public static implicit operator Blend(ThemeBlend value)
		{
			// Null passes through unchanged. A non-null blend that fails ToBlend's checks throws
			// during the implicit conversion.
			if (value == null)
				return null;

			return value.ToBlend();
		}

		/// <summary>
		/// Performs an implicit conversion from <see cref="Blend"/> to <see cref="ThemeBlend"/>.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <returns>The result of the conversion.</returns>
		[EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public static implicit operator ThemeBlend(Blend value)
		{
			if (value == null)
				return null;

			return new ThemeBlend(value);
		}

		#endregion
	}
}
