/*
 * Defines the icon models: a shared base holding color, background, padding, size and key, plus
 * font, bitmap and vector variants. Every setter compares before assigning and raises
 * PropertyChanged only on a real change, so assigning an equal value raises nothing. The font and
 * bitmap variants write themselves as one XML element of attributes and read the same attributes
 * back. They clone into a new instance through property setters and compare field by field in
 * Equals. The vector variant adds stroke, view box and smoothing settings and reports itself as
 * freely scalable.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace C1.Framework
{
	/// <summary>
	/// Abstract base for the icon kinds; subclasses supply XML persistence and Clone, and may
	/// override IsFreeScale, which is false here.
	/// </summary>
	[TypeConverter(typeof(C1IconConverter))]
	public abstract class C1Icon : INotifyPropertyChanged, ICloneable
	{
		Color _color = Color.Transparent;
		Color _backColor = Color.Transparent;
		Thickness _padding = new Thickness(0);
		Size _size;
		string _key;

		protected const double DEFAULT_WIDTH = 40;
		protected const double DEFAULT_HEIGHT = 40;

		[DefaultValue(typeof(Color), "Transparent")]
		public Color Color
		{
			get { return _color; }
			set
			{
				if (_color != value)
				{
					_color = value;
					OnPropertyChanged("Color");
				}
			}
		}

		/// <summary>
		/// Both Color.Empty and Transparent count as empty, so a transparent color is left out of
		/// the XML that WriteXml produces.
		/// </summary>
		[Browsable(false)]
		public bool IsEmptyColor
		{
			get { return _color.IsEmpty || _color == Color.Transparent; }
		}

		[DefaultValue(typeof(Color), "Transparent")]
		public Color BackColor
		{
			get { return _backColor; }
			set
			{
				if (_backColor != value)
				{
					_backColor = value;
					OnPropertyChanged("BackColor");
				}
			}
		}

		[Browsable(false)]
		public bool IsEmptyBackColor
		{
			get { return _backColor.IsEmpty || _backColor == Color.Transparent; }
		}

		[DefaultValue(typeof(Thickness), "0")]
		public Thickness Padding
		{
			get { return _padding; }
			set
			{
				if (_padding != value)
				{
					_padding = value;
					OnPropertyChanged("Padding");
				}
			}
		}

		[DefaultValue(typeof(Size), "0,0")]
		public Size Size
		{
			get { return _size; }
			set
			{
				if (_size != value)
				{
					_size = value;
					OnPropertyChanged("Size");
				}
			}
		}

		[DefaultValue(null)]
		public string Key
		{
			get { return _key; }
			set
			{
				if (_key != value)
				{
					_key = value;
					OnPropertyChanged("Key");
				}
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public virtual bool IsFreeScale { get { return false; } }

		public abstract void WriteXml(XmlWriter writer);
		public abstract void ReadXml(XmlNode node);

		/// <summary>
		/// The fields already start as Transparent, so these assignments raise no event. The longer
		/// constructors chain through this one and then set key, color, size and background in that
		/// order.
		/// </summary>
		protected C1Icon() { Color = BackColor = Color.Transparent; }
		protected C1Icon(string key) : this() { Key = key; }
		protected C1Icon(string key, Size size, Color color) : this(key) { Color = color; Size = size; }
		protected C1Icon(string key, Size size, Color color, Color backColor) : this(key, size, color) { BackColor = backColor; }

		protected void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}

		public event PropertyChangedEventHandler PropertyChanged;
		public abstract object Clone();
	} // end of C1Icon

	internal class C1FontIcon : C1Icon
	{
		public C1FontIcon()
		{
		}

		public C1FontIcon(string key, Size size, Color color, string text, Font font)
			: base(key, size, color)
		{
			Text = text;
			Font = font;
		}

		public C1FontIcon(string key, Size size, Color color, string text, Font font, Color backColor)
			: base(key, size, color, backColor)
		{
			Text = text;
			Font = font;
		}

		string _text;
		Font _font;

		#region public Methods

		public override void WriteXml(XmlWriter writer)
		{
			// A color is written only when it is neither empty nor transparent, as eight hex
			// digits of its ARGB value; for example, opaque blue is written as FF0000FF.
			writer.WriteStartElement("fontIcon");
			if (!IsEmptyColor)
				writer.WriteAttributeString("color0x", Color.ToArgb().ToString("X8"));
			if (!IsEmptyBackColor)
				writer.WriteAttributeString("backColor0x", BackColor.ToArgb().ToString("X8"));
			if (Font != null)
			{
				// The font is turned into a string with the invariant culture, and ReadXml
				// converts it back with the same culture, so the round trip does not depend on the
				// machine locale.
				var s = TypeDescriptor.GetConverter(typeof(Font)).ConvertToString(null, System.Globalization.CultureInfo.InvariantCulture, Font);
				writer.WriteAttributeString("font", s);
			}
			// Each value is passed to XmlUtil.Write together with its empty default, the same
			// default that ReadXml passes to XmlUtil.Read for that attribute.
			XmlUtil.Write(writer, "key", Key, string.Empty);
			XmlUtil.Write(writer, "size", Size, Size.Empty);
			XmlUtil.Write(writer, "padding", Padding, Thickness.Empty);
			XmlUtil.Write(writer, "text", Text, string.Empty);
			writer.WriteEndElement();
		}

		public override void ReadXml(XmlNode node)
		{
			// Key, colors, font and text are assigned only when their attribute is non-empty, so
			// missing ones keep their current values. Size and Padding are always assigned and
			// fall back to empty.
			string value = XmlUtil.Read(node, "key", string.Empty);
			if (value.Length > 0)
				Key = value;
			value = XmlUtil.Read(node, "color0x", string.Empty);
			// AllowHexSpecifier reads FF0000FF as the negative int -16776961, which FromArgb turns
			// back into opaque blue; a malformed value throws FormatException.
			if (value.Length > 0)
				Color = Color.FromArgb(int.Parse(value, System.Globalization.NumberStyles.AllowHexSpecifier));
			value = XmlUtil.Read(node, "backColor0x", string.Empty);
			if (value.Length > 0)
				BackColor = Color.FromArgb(int.Parse(value, System.Globalization.NumberStyles.AllowHexSpecifier));
			value = XmlUtil.Read(node, "font", string.Empty);
			if (value.Length > 0)
			{
				var converter = TypeDescriptor.GetConverter(typeof(Font));
				Font = (Font)converter.ConvertFromString(null, System.Globalization.CultureInfo.InvariantCulture, value);
			}

			Size = XmlUtil.Read(node, "size", Size.Empty);
			Padding = XmlUtil.Read(node, "padding", Thickness.Empty);
			value = XmlUtil.Read(node, "text", string.Empty);
			if (value.Length > 0)
				Text = value;
		}

		public override object Clone()
		{
			// The font is cloned so the copy holds its own Font object; Text is a string and is
			// copied by reference.
			return new C1FontIcon()
			{
				Color = this.Color,
				BackColor = this.BackColor,
				Key = this.Key,
				Padding = this.Padding,
				Size = this.Size,
				Font = (Font)this.Font?.Clone(),
				Text = this.Text,
			};
		}

		/// <summary>
		/// Two font icons are equal when every stored property matches; an argument that is not a
		/// C1FontIcon, including null, gives false.
		/// </summary>
		public override bool Equals(object obj)
		{
			var icon = obj as C1FontIcon;
			if (icon == null)
				return false;

			if (!this.Color.Equals(icon.Color))
				return false;
			if (!string.Equals(this.Key, icon.Key))
				return false;
			if (!this.Padding.Equals(icon.Padding))
				return false;
			if (!this.BackColor.Equals(icon.BackColor))
				return false;
			if (!this.Size.Equals(icon.Size))
				return false;
			// Font and Text are compared with static Equals, so a null Font or Text on either icon
			// gives a plain true or false result.
			if (!object.Equals(this.Font, icon.Font))
				return false;
			if (!string.Equals(this.Text, icon.Text))
				return false;

			return true;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		#endregion public Methods

		#region public Properties

		[DefaultValue("")]
		public string Text
		{
			get { return _text; }
			set
			{
				if (_text != value)
				{
					_text = value;
					OnPropertyChanged("Text");
				}
			}
		}

		[DefaultValue(null)]
		public Font Font
		{
			get { return _font; }
			set
			{
				if (_font != value)
				{
					_font = value;
					OnPropertyChanged("Font");
				}
			}
		}

		#endregion public Properties
	} // end of C1FontIcon

	/// <summary>
	/// Icon whose picture is either a Source image or an entry of ImageList picked by ImageIndex or
	/// ImageKey; Stretch defaults to Fill and ShowAsMonochrome to Auto.
	/// </summary>
	internal class C1BitmapIcon : C1Icon
	{
		Image _source;
		Framework.Stretch _stretch = Framework.Stretch.Fill;
		Framework.ShowAsMonochrome _showAsMonochrome = Framework.ShowAsMonochrome.Auto;
		/// <summary>
		/// -1 means no index, in which case BitmapIconRenderer reads a WinForms ImageList by key
		/// instead.
		/// </summary>
		int _imageIndex = -1;
		object _imageList;

		public C1BitmapIcon() { }

		public C1BitmapIcon(string key) : base(key) { }

		public C1BitmapIcon(string key, Size size, Color color, Image image) : base(key, size, color)
		{
			Source = image;
		}

		public C1BitmapIcon(string key, Size size, Color color, object imageList, int imageIndex)
			: base(key, size, color)
		{
			ImageList = imageList;
			ImageIndex = imageIndex;
		}

		[DefaultValue(null)]
		public Image Source
		{
			get { return _source; }
			set
			{
				if (_source != value)
				{
					_source = value;
					OnPropertyChanged("Source");
				}
			}
		}

		[RefreshProperties(RefreshProperties.Repaint)]
		[DefaultValue(null)]
		public object ImageList
		{
			get { return _imageList; }
			set
			{
				if (_imageList != value)
				{
					_imageList = value;
					OnPropertyChanged("ImageList");
				}
			}
		}

		/// <summary>
		/// ImageKey is another name for Key. Setting it raises PropertyChanged for Key through the
		/// Key setter, and then again for ImageKey.
		/// </summary>
		[
			RelatedImageListAttribute("ImageList"), TypeConverter(typeof(ImageKeyConverter)),
			DefaultValue(""),
			DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
			Browsable(false),
			Localizable(true)
		]
		public virtual string ImageKey
		{
			get
			{
				return Key;
			}
			set
			{
				if (Key != value)
				{
					Key = value;

					OnPropertyChanged("ImageKey");
				}
			}
		}

		[RelatedImageListAttribute("ImageList")]
		[
			TypeConverter(typeof(ImageIndexConverter)),
			DefaultValue(-1),
			Localizable(true)
		]
		public virtual int ImageIndex
		{
			get
			{
				return _imageIndex;
			}
			set
			{
				if (_imageIndex != value)
				{
					_imageIndex = value;
					OnPropertyChanged("ImageIndex");
				}
			}
		}

		[DefaultValue(Framework.ShowAsMonochrome.Auto)]
		public ShowAsMonochrome ShowAsMonochrome
		{
			get { return _showAsMonochrome; }
			set
			{
				if (_showAsMonochrome != value)
				{
					_showAsMonochrome = value;
					OnPropertyChanged("ShowAsMonochrome");
				}
			}
		}

		[DefaultValue(Framework.Stretch.Fill)]
		public Stretch Stretch
		{
			get { return _stretch; }
			set
			{
				if (_stretch != value)
				{
					_stretch = value;
					OnPropertyChanged("Stretch");
				}
			}
		}


		public override void WriteXml(XmlWriter writer)
		{
			writer.WriteStartElement("bitmapIcon");
			// Only a string ImageList is written; an ImageList object or any other list leaves no
			// attribute, so ReadXml cannot restore it.
			var list = ImageList as string;
			if (list != null)
				XmlUtil.Write(writer, "imageList", list, string.Empty);
			XmlUtil.Write(writer, "imageIndex", ImageIndex, -1);
			XmlUtil.Write(writer, "key", Key, string.Empty);
			if (!IsEmptyColor)
				writer.WriteAttributeString("color0x", Color.ToArgb().ToString("X8"));
			// ShowAsMonochrome and Stretch are written by enum name, and only when they differ
			// from their defaults of Auto and Fill.
			if (ShowAsMonochrome != ShowAsMonochrome.Auto)
				writer.WriteAttributeString("showAsMonochrome", ShowAsMonochrome.ToString());
			if (Stretch != Stretch.Fill)
				writer.WriteAttributeString("stretch", Stretch.ToString());
			XmlUtil.Write(writer, "size", Size, Size.Empty);
			XmlUtil.Write(writer, "padding", Padding, Thickness.Empty);
			XmlUtil.WriteImage(writer, "image", Source);
			writer.WriteEndElement();
		}

		public override void ReadXml(XmlNode node)
		{
			// Key, ImageList and color keep their current values when their attributes are
			// missing. ShowAsMonochrome and Stretch are reset to Auto and Fill, and Size, Padding,
			// ImageIndex and Source are always overwritten.
			var s = XmlUtil.Read(node, "imageList", string.Empty);
			if (s.Length > 0)
				ImageList = s;
			s = XmlUtil.Read(node, "key", string.Empty);
			if (s.Length > 0)
				Key = s;
			s = XmlUtil.Read(node, "color0x", string.Empty);
			if (s.Length > 0)
				Color = Color.FromArgb(int.Parse(s, System.Globalization.NumberStyles.AllowHexSpecifier));

			ImageIndex = XmlUtil.Read(node, "imageIndex", -1);
			s = XmlUtil.Read(node, "showAsMonochrome", string.Empty);
			if (s.Length > 0)
				ShowAsMonochrome = (ShowAsMonochrome)Enum.Parse(typeof(ShowAsMonochrome), s);
			else
				ShowAsMonochrome = ShowAsMonochrome.Auto;
			s = XmlUtil.Read(node, "stretch", string.Empty);
			if (s.Length > 0)
				Stretch = (Stretch)Enum.Parse(typeof(Stretch), s);
			else
				Stretch = Stretch.Fill;
			Size = XmlUtil.Read(node, "size", Size.Empty);
			Padding = XmlUtil.Read(node, "padding", Thickness.Empty);
			Source = XmlUtil.ReadImage(node, "image");
		}

		public override object Clone()
		{
			// The Source image is cloned, but ImageList is shared with the original by reference.
			return new C1BitmapIcon()
			{
				Color = this.Color,
				Key = this.Key,
				Padding = this.Padding,
				Size = this.Size,
				ImageIndex = this.ImageIndex,
				ImageList = this.ImageList,
				ShowAsMonochrome = this.ShowAsMonochrome,
				Source = (Image)Source?.Clone(),
				Stretch = this.Stretch,
			};
		}

		public override bool Equals(object obj)
		{
			var icon = obj as C1BitmapIcon;
			if (icon == null)
				return false;

			if (!this.Color.Equals(icon.Color))
				return false;
			if (!string.Equals(this.Key, icon.Key))
				return false;
			if (!this.Padding.Equals(icon.Padding))
				return false;
			if (!this.Size.Equals(icon.Size))
				return false;
			if (!this.ImageIndex.Equals(icon.ImageIndex))
				return false;
			if (!object.Equals(this.ImageList, icon.ImageList))
				return false;
			if (!this.ShowAsMonochrome.Equals(icon.ShowAsMonochrome))
				return false;
			if (!this.Stretch.Equals(icon.Stretch))
				return false;

			// When both sources are null the icons are equal, and when only one is null the final
			// test gives false. Otherwise both images must encode to the same Base64 string
			// through BinarySerializer.
			if (this.Source == null && icon.Source == null)
				return true;

			var source1 = this.Source != null ? C1.Win.Util.BinarySerializer.ImageToBase64String(this.Source) : null;
			var source2 = icon.Source != null ? C1.Win.Util.BinarySerializer.ImageToBase64String(icon.Source) : null;

			return source1 != null && source2 != null && source1.Equals(source2);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	} // end of C1BitmapIcon

	/// <summary>
	/// Base for vector-drawn icons. IsFreeScale returns true, and stroke width, stroke color, view
	/// box and smoothing are kept alongside the base properties, each raising PropertyChanged when
	/// it changes.
	/// </summary>
	public abstract class C1VectorIcon : C1Icon
	{
		protected C1VectorIcon() { }
		protected C1VectorIcon(string key) : base(key) { }
		protected C1VectorIcon(string key, Size size, Color color) : base(key, size, color) { }
		protected C1VectorIcon(string key, Size size, Color color, Color backColor) : base(key, size, color, backColor) { }

		[DefaultValue(typeof(Rectangle), "0,0,0,0")]
		public Rectangle ViewBox
		{
			get { return _viewBox; }
			set
			{
				if (_viewBox != value)
				{
					_viewBox = value;
					OnPropertyChanged("ViewBox");
				}
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public override bool IsFreeScale { get { return true; } }
		float _thickness;
		Color _stroke;
		bool _allowSmoothing = true;

		Rectangle _viewBox = Rectangle.Empty;

		[DefaultValue(0f)]
		public float StrokeThickness
		{
			get { return _thickness; }
			set
			{
				if (_thickness != value)
				{
					_thickness = value;
					OnPropertyChanged("StrokeThickness");
				}
			}
		}

		[DefaultValue(typeof(Color), "Transparent")]
		public Color Stroke
		{
			get { return _stroke; }
			set
			{
				if (_stroke != value)
				{
					_stroke = value;
					OnPropertyChanged("Stroke");
				}
			}
		}

		[DefaultValue(true)]
		public bool AllowSmoothing
		{
			get { return _allowSmoothing; }
			set
			{
				if (_allowSmoothing != value)
				{
					_allowSmoothing = value;
					OnPropertyChanged("AllowSmoothing");
				}
			}
		}
	} // end of C1VecorIcon
}
