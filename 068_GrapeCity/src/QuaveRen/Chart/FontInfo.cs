using System;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Text;
using System.Globalization;
using System.Xml;

using GrapeCity.QuaveRen.Chart.Rendering;

namespace GrapeCity.QuaveRen.Chart
{
	/// <summary>
	/// Represents a font with extra properties as a color and rotation angle.
	/// </summary>
	[Serializable]
	[System.ComponentModel.TypeConverter(typeof(FontInfoConverter))]
	[System.ComponentModel.Editor("GrapeCity.QuaveRen.Chart.Win.Editors.StyleEditor, GrapeCity.QuaveRen.Chart.Win, Version=15.0.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff",
		typeof(UITypeEditor))]
	public sealed class FontInfo : Item
	{
		const string DEFAULT_FONT_FAMILY = "Arial";
		const int DEFAULT_FONT_SIZE = 10;
		Color color;
		Font font;
		float angle = 0.0f;

		/// <summary>
		/// The cached render style and the font hash it was built for are not serialized and are
		/// rebuilt on first use.
		/// </summary>
		[NonSerialized]
		internal TextStyle2 styleSnapshot;

		[NonSerialized]
		int drawHashCode = 0;

	    public override object Clone()
        {
            // The Font is cloned so the copy does not share the original's Font. The cached
            // snapshot is reset so the copy builds its own.
            FontInfo fnt = (FontInfo) base.Clone();
            fnt.font = (Font) font.Clone();
            fnt.styleSnapshot = null;
            fnt.drawHashCode = 0;
            return fnt;
        }

		/// <summary>
		/// Initializes a new instance of the <see cref="T:GrapeCity.QuaveRen.Chart.FontInfo"/> class.
		/// </summary>
		/// <param name="color">The color of the font.</param>
		/// <param name="font">The font.</param>
		/// <param name="angle">Angle of rotation.</param>
		public FontInfo(Color color, Font font, float angle)
		{
			Color = color;
			Font = font;
			Angle = angle;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:GrapeCity.QuaveRen.Chart.FontInfo"/> class.
		/// </summary>
		/// <param name="color">The color of the font.</param>
		/// <param name="font">The font.</param>
		public FontInfo(Color color, Font font) : this(color, font, 0.0f)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:GrapeCity.QuaveRen.Chart.FontInfo"/> class.
		/// </summary>
		public FontInfo()
			: this(Color.Black, new Font(DEFAULT_FONT_FAMILY, DEFAULT_FONT_SIZE))
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:GrapeCity.QuaveRen.Chart.FontInfo"/> class.
		/// </summary>
		/// <param name="xml">XML representation of <see cref="T:GrapeCity.QuaveRen.Chart.FontInfo"/>.</param>
		public FontInfo(string xml)
			: this(xml, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:GrapeCity.QuaveRen.Chart.FontInfo"/> class.
		/// </summary>
		/// <param name="xml">XML representation of <see cref="T:GrapeCity.QuaveRen.Chart.FontInfo"/>.</param>
		/// <param name="context">The context.</param>
		public FontInfo(string xml, GraphXmlSerializationContext context) : this()
		{
			XmlDocument doc = new XmlDocument();
			// With XmlResolver set to null, external DTDs and entities are not fetched while
			// loading. Only the root element is read.
			doc.XmlResolver = null;
			doc.Load(new System.IO.StringReader(xml));
			this.FromXml(doc.DocumentElement, context ?? new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.FromXml, doc, true, false));
		}

		/// <summary>
		/// Gets or sets the color of the font.
		/// </summary>
		/// <value>The color.</value>
		[LocalizedDescription("Description_FontInfo_Color")]
		[System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
		[System.ComponentModel.DefaultValue(typeof(Color), "Black")]
		public Color Color
		{
			get { return color; }
			set
			{
				// Empty colours are ignored, so the current colour is kept.
				if (value.IsEmpty)
					return;
				if (value.ToString().Length == 0)
					return;
				if (color != value)
				{
					color = value;
					this.NotifyOnAnyPropertyChange(value);
				}
			}
		}

		/// <summary>
		/// Gets or sets the angle of rotation in degrees.
		/// </summary>
		/// <value>The angle.</value>
		[LocalizedDescription("Description_FontInfo_Angle")]
		[System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
		[System.ComponentModel.DefaultValue(0f)]
		public float Angle
		{
			get { return angle; }
			set
			{
				// The angle is normalised to [-180, 180]: 270 becomes -90 and 540 becomes 180.
				float angle = (float)System.Math.IEEERemainder(value, 360);
				if (this.angle != angle)
				{
					this.angle = angle;
					this.NotifyOnAnyPropertyChange(angle);
				}
			}
		}

		/// <summary>
		/// Gets or sets the font.
		/// </summary>
		/// <value>The font.</value>
		[LocalizedDescription("Description_FontInfo_Font")]
		[System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
		[System.Xml.Serialization.XmlIgnore]
		public Font Font
		{
			get { return font; }
			set
			{
				// A null Font falls back to Arial 10, so the getter never returns null after
				// construction.
				Font def = value;
				if (def == null)
					def = new Font(DEFAULT_FONT_FAMILY, DEFAULT_FONT_SIZE);
				// This compares references, so an equal but separate Font instance still replaces
				// the current one and sends a notification.
				if (font != def)
				{
					font = def;
					this.NotifyOnAnyPropertyChange(def);
				}
			}
		}

		/// <summary>
		/// The snapshot is rebuilt when the style is dirty, when none exists yet, or when a nonzero
		/// hash differs from the one it was built with. A zero hash never forces a rebuild.
		/// </summary>
		internal TextStyle2 GetSnapshot(int hashFont)
		{
			if (((IGraphItem)this).IsDirty || styleSnapshot == null || (hashFont != 0 && hashFont != drawHashCode))
			{
				styleSnapshot = new TextStyle2();
				styleSnapshot.Color = Color;
				styleSnapshot.Font = Font;
				// The angle is stored in the snapshot's Size field.
				styleSnapshot.Size = Angle;
				((IGraphItem)this).IsDirty = false;
				drawHashCode = hashFont;
			}
			return styleSnapshot;
		}

		/// <summary>
		/// Determines whether the specified object is equal to the current object.
		/// </summary>
		/// <param name="obj">The object to compare with the current object.</param>
		/// <returns>
		/// true if the specified object is equal to the current object; otherwise, false.
		/// </returns>
		public override bool Equals(object obj)
		{
			FontInfo fi = obj as FontInfo;
			if (fi != null)
			{
				return Color.Equals(fi.Color)
					&& Font.Equals(fi.Font)
					&& Angle.Equals(fi.Angle);
			}
			return base.Equals(obj);
		}

		/// <summary>
		/// Serves as a hash function for a particular type. <see cref="M:System.Object.GetHashCode"/> is suitable for use in hashing algorithms and data structures like a hash table.
		/// </summary>
		/// <returns>
		/// A hash code for the current <see cref="T:System.Object"/>.
		/// </returns>
		public override int GetHashCode()
		{
			// Uses the same three values as Equals, so equal instances hash alike.
			return Color.GetHashCode() ^ Font.GetHashCode() ^ Angle.GetHashCode();
		}

		[System.ComponentModel.Browsable(false)]
		internal class FontInfoConverter : TxExpandableObjectConverter
		{
			public override bool CanConvertFrom(System.ComponentModel.ITypeDescriptorContext context, Type sourceType)
			{
				if (sourceType == typeof(string))
					return true;

				return base.CanConvertFrom(context, sourceType);
			}
			public override object ConvertFrom(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
			{
				if (value is string)
				{
					// Strings are looked up as style names in the style manager, not parsed as
					// font descriptions.
					return Styling.StyleManager.GetValue(typeof(FontInfo), (string)value);
				}

				return base.ConvertFrom(context, culture, value);
			}
			public override bool CanConvertTo(System.ComponentModel.ITypeDescriptorContext context, Type destinationType)
			{
				if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
					return true;

				return base.CanConvertTo(context, destinationType);
			}

			public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
			{
				if (destinationType == null)
					throw new ArgumentNullException("destinationType");

				if (destinationType == typeof(string))
				{
					Object o = value;
					if (o != null)
						return Styling.StyleManager.GetName(value, null);
				}

				if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor)
					&& value != null)
				{
					System.ComponentModel.Design.Serialization.InstanceDescriptor id = ConverterHelper.GetInstanceDescriptor(value, typeof (FontInfo));
					if (id != null)
						return id;
				}

				return base.ConvertTo(context, culture, value, destinationType);
			}
		}
	}
}
