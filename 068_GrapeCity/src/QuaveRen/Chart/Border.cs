using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Globalization;

using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Globalization;
using GrapeCity.QuaveRen.Chart.Styling;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using System.IO;
using GrapeCity.QuaveRen.Chart.Rendering;

namespace GrapeCity.QuaveRen.Chart
{
	/// <summary>
	/// Class controls the border color, width and shadow for some chart items.
	/// </summary>
	[Serializable]
	[Editor("GrapeCity.QuaveRen.Chart.Win.Editors.StyleEditor, GrapeCity.QuaveRen.Chart.Win, Version=15.0.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	[TypeConverter(typeof(Converter))]
	public sealed class Border: Item
	{
		const float	MIN_SHADOWWEIGHT_VALUE	= 0.0f;
		const float	MAX_SHADOWWEIGHT_VALUE	= 20.0f;


		#region Fields + props

		Line	line;
		int		shadowWeight;
		Color	shadowColor;

		[NonSerialized]
		LineBorder _fastLine;
		[NonSerialized]
		int _resolution;

		/// <summary>
		/// Creates an exact copy of the specified object.
		/// </summary>
		/// <returns>A copy of the object.</returns>
		public override object  Clone()
		{
			// The base copy carries the same Line reference, so the line is cloned to keep the
			// copy's edits from reaching this border.
			Border brd = (Border)base.Clone();
			brd.Line = (Line)line.Clone();
			// The cached snapshot still points at this border's line, so the copy drops it and
			// rebuilds on first use.
			brd._fastLine = null;
			brd._resolution = 0;
			return brd;
		}
		
		/// <summary>
		/// Line properties of the border.
		/// </summary>
		[LocalizedDescription("Description_Border_Line")]
		[RefreshProperties(RefreshProperties.All), DefaultValue(typeof(Line), "(Default)")]
		public Line Line
		{
			get
			{
				return line;
			}
			set
			{
				Line tmp = value;
				if (tmp == null)
					tmp = new Line();

				if( line != tmp )
				{
					line = tmp;
					NotifyOnAnyPropertyChange(tmp);
				}
			}
		}

		/// <summary>
		/// Weight of shadows.
		/// </summary>
		[LocalizedDescription("Description_Border_ShadowWeight")]
		[RefreshProperties(RefreshProperties.All), DefaultValue(typeof(int), "0" /*InvariantCulture*/)]
		public int ShadowWeight
		{
			get
			{
				return shadowWeight;
			}
			set
			{
				// The range is 0 to 20 inclusive; an int outside it throws before any state
				// changes, so the stored weight always stays in range.
				if (value < MIN_SHADOWWEIGHT_VALUE || value > MAX_SHADOWWEIGHT_VALUE)
					throw new ArgumentException(
						string.Format(strings.LocalizedText331, value,
							nameof(ShadowWeight), MIN_SHADOWWEIGHT_VALUE, MAX_SHADOWWEIGHT_VALUE),
						nameof(ShadowWeight));

				if (shadowWeight != value)
				{
					shadowWeight = value;
					NotifyOnAnyPropertyChange(value);
				}
			}
		}

		/// <summary>
		/// Shadow foregroud color.
		/// </summary>
		[LocalizedDescription("Description_Border_ShadowColor")]
		[RefreshProperties(RefreshProperties.All), DefaultValue(typeof(Color), "Gray")]
		public Color ShadowColor
		{
			get
			{
				return shadowColor;
			}
			set
			{
				// An empty colour is ignored rather than stored, so the previous shadow colour
				// stays in place.
				if (value.IsEmpty || value.ToString().Length == 0) return;
				if (shadowColor != value)
				{
					shadowColor = value;
					NotifyOnAnyPropertyChange(value);
				}
			}
		}

		

		#endregion

		#region Z order stuff
		internal LineBorder GetSnapshot(int resolution)
		{
			// The snapshot is rebuilt when the item is dirty, none exists yet, or a non-zero
			// resolution differs from the cached one; a resolution of 0 reuses any cached
			// snapshot, so a call with 0 never forces a rebuild on its own.
			if( ((IGraphItem)this).IsDirty || _fastLine == null || (resolution != 0 && resolution != _resolution) )
			{
				_fastLine = new LineBorder();
				//copy values
				_fastLine.Line = line;
				_fastLine.Shadow = shadowWeight;
				_fastLine.ShadowColor = ShadowColor;
				((IGraphItem)this).IsDirty = false;
				_resolution = resolution;
			}
			return _fastLine;
		}
		#endregion Z order stuff

		#region Ctors

		/// <summary>
		/// Creates an instance of Border class
		/// </summary>
		public Border(): this(new Line())
		{
		}

		/// <summary>
		/// Creates an instance of Border class
		/// </summary>
		/// <param name="line">Border line color, width and style.</param>
		/// <remarks>Shadow is not drawn.</remarks>
		public Border(Line line): this(line, 0)
		{
		}
		/// <summary>
		/// Creates an instance of Border class
		/// </summary>
		/// <param name="line">Border line color, width and style.</param>
		/// <param name="shadowWeight">Width of shadow (0-20)</param>
		/// <remarks>Shadow color is <see cref="System.Drawing.Color.Gray"/>.</remarks>
		public Border(Line line, int shadowWeight): this(line, shadowWeight, Color.Gray)
		{
		}

		/// <summary>
		/// Creates an instance of Border class
		/// </summary>
		/// <param name="line">Border line color, width and style.</param>
		/// <param name="shadowWeight">Weight of shadow</param>
		/// <param name="shadowColor">Foreground color of shadow</param>
		public Border(Line line, int shadowWeight, Color shadowColor)
		{
			// Going through the property turns a null line into a new default Line.
			Line = line;
			// Going through the property means an out-of-range weight makes construction throw.
			ShadowWeight = shadowWeight;
			// The field is set directly, so the constructor raises no change notification for the
			// colour and an empty colour is kept here, unlike through the property.
			this.shadowColor = shadowColor;
		}
		
		/// <summary>
		/// Constructs a border based on an XML string.
		/// </summary>
		public Border(string xml)
			: this(xml, null)
		{
		}

		public Border(string xml, GraphXmlSerializationContext context)
			: this()
		{
			var doc = new XmlDocument();
			doc.Load(new StringReader(xml));
			// Only the document's root element is read; when no context is given, one is built for
			// the FromXml direction over this document.
			this.FromXml(doc.DocumentElement, context ?? new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.FromXml, doc, true, false));
		}
		#endregion Ctors

		#region Equals
		/// <summary>
		/// Overrides  Object.Equals(Object)
		/// </summary>
		/// <param name="obj">The Object to compare with the current Object.</param>
		/// <returns> true if the specified Object is equal to the current Object; otherwise, false</returns>
		public override bool Equals(object obj)
		{
			Border other = obj as Border;
			if (other == null)
				return base.Equals(obj);
			// Equality compares line, shadow weight and shadow colour only; a non-Border argument
			// falls back to the base comparison.
			Border comparable = (Border)obj;
			return Line.Equals(comparable.Line) &&
				ShadowWeight.Equals(comparable.ShadowWeight) &&
				ShadowColor.Equals(comparable.ShadowColor);
		}

		/// <summary>
		/// Overrides Object.GetHashCode())
		/// </summary>
		/// <returns>
		/// Returns an XOR of all color, width and style fields.
		/// </returns>
		public override int GetHashCode()
		{
			// Uses the same three values as Equals, so equal borders give equal hash codes.
			return Line.GetHashCode() ^ ShadowWeight.GetHashCode() ^ ShadowColor.GetHashCode();
		}
		#endregion Equals

		[Browsable(false)]
		public class Converter : TxExpandableObjectConverter
		{
			public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
			{
				// Fixes the property grid order to Line, ShadowWeight, ShadowColor instead of the
				// default order.
				return base.GetProperties(context,value,attributes).Sort(new string[]{ nameof(Border.Line), nameof(Border.ShadowWeight), nameof(Border.ShadowColor)});
			}

			public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
			{
				if(sourceType == typeof(string))
				{
					return true;
				}
				return base.CanConvertFrom(context,sourceType);
			}

			public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
			{
				if(value is string)
				{
					// A string is read as a style name and resolved through StyleManager rather
					// than parsed field by field.
					return StyleManager.GetValue(typeof(Border),(string)value);
				}

				return base.ConvertFrom(context, culture, value);
			}


			public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
			{
				if (destinationType == typeof(InstanceDescriptor))
				{
					// indicate that we support this
					return true;
				}
				return base.CanConvertTo(context, destinationType);
			}
			public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
			{
				if (destinationType == null) throw new ArgumentNullException(StringTable.GetString(34126));
				if (destinationType == typeof(string))
				{
					object v = value;
					if(v != null)
					{
						// A null value skips this branch and goes to the base conversion.
						return StyleManager.GetName(value,null);
					}
				}
				else if (destinationType == typeof(InstanceDescriptor))
				{
					if (value != null)
					{
						// When no descriptor comes back, conversion falls through to the base
						// converter.
						InstanceDescriptor desc = ConverterHelper.knb(value, typeof(Border));
						if (desc != null)
							return desc;
					}
				}
				return base.ConvertTo(context, culture, value, destinationType);
			}
		}
	}
}
