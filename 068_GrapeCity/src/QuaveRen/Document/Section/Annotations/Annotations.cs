using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Core.Document.Support;

namespace GrapeCity.QuaveRen.Document.Section.Annotations
{
	/// <summary>
	/// This class shows an arrow with a label next to it.
	/// </summary>
	[ToolboxBitmap(typeof(Resources), "Resources.AnnotationArrow.bmp"), ToolboxItem(false), LocalizedDescription("Desc_AnnotationArrow")]
	public sealed class AnnotationArrow : AnnotationText
	{
		ArrowDirection m_direction;

		/// <summary>
		/// Create a AnnotationArrow.
		/// </summary>
		public AnnotationArrow()
		{
		}

		/// <summary>
		/// Set or get direction of the arrow.
		/// </summary>
		[Category("Appearance")]
		[Label("Arrow direction")]
		public ArrowDirection ArrowDirection
		{
			get { return m_direction; }
			set
			{
				if (m_direction != value)
				{
					m_direction = value;
					OnPropertyChanged("ArrowDirection");
				}
			}
		}
		internal override void Deserialize(BinaryReader br, short version)
		{
			base.Deserialize(br, version);
			// Read after the base fields, mirroring Serialize, so the stream order stays aligned.
			m_direction = (ArrowDirection)br.ReadInt32();
		}
		internal override void Serialize(BinaryWriter bw, short version)
		{
			// Base fields are written first and the direction follows as an int; Deserialize must
			// read them in the same order.
			base.Serialize(bw, version);
			bw.Write((int)m_direction);
		}
	}

	/// <summary>
	/// This class shows a thin bubble with a text.
	/// </summary>
	[ToolboxBitmap(typeof(Resources), "Resources.AnnotationBalloon.bmp"), ToolboxItem(false), LocalizedDescription("Desc_AnnotationBalloon")]
	public sealed class AnnotationBalloon : AnnotationText
	{
		BallonQuadrant m_quadrant;

		/// <summary>
		/// Create a AnnotationBalloon.
		/// </summary>
		public AnnotationBalloon()
		{
		}

		/// <summary>
		/// Set or get direction of the balloon.
		/// </summary>
		[Category("Appearance")]
		public BallonQuadrant Quadrant
		{
			get { return m_quadrant; }
			set
			{
				if (m_quadrant != value)
				{
					m_quadrant = value;
					OnPropertyChanged("Quadrant");
				}
			}
		}

		internal override void Deserialize(BinaryReader br, short version)
		{
			base.Deserialize(br, version);
			// The quadrant is stored as its int value, so reordering the enum members would change
			// what saved files load as.
			m_quadrant = (BallonQuadrant)br.ReadInt32();
		}
		internal override void Serialize(BinaryWriter bw, short version)
		{
			base.Serialize(bw, version);
			bw.Write((int)m_quadrant);
		}

		/// <summary>
		/// Quadrant specifies the position of the Source with respect to the content.
		/// </summary>
		public enum BallonQuadrant
		{
			TopLeft,
			TopRight,
			BottomLeft,
			BottomRight,
			LeftTop,
			LeftBottom,
			RightTop,
			RightBottom,
			None
		}
	}

	/// <summary>
	/// This is a base class for annotations with text.
	/// </summary>
	[ToolboxBitmap(typeof(Resources), "Resources.AnnotationText.bmp"), ToolboxItem(false), LocalizedDescription("Desc_AnnotationText")]
	public abstract class AnnotationBaseText : Annotation
	{
		string m_text;
		Font m_font;
		Color m_textColor = Color.Black;
		readonly StringFormat m_format = new StringFormat();

		/// <summary>
		/// Create a AnnotationBaseText.
		/// </summary>
		public AnnotationBaseText()
			: base(new BorderRectangle())
		{
			m_text = string.Empty;
			// A new annotation starts with 12-point Arial and empty text, so the Text setter can
			// call Equals without a null check.
			m_font = new Font("Arial", 12);
		}

		/// <summary>
		/// Gets or sets a text of the callout.
		/// </summary>
		[Category("Data")]
		public string Text
		{
			get
			{
				return m_text;
			}
			set
			{
				// The comparison is null-safe, so null may be stored and assigned again.
				if (string.Equals(m_text, value) == false)
				{
					m_text = value;
					OnPropertyChanged("Text");
				}
			}
		}

		/// <summary>
		/// Gets or sets the font used to display text in the callout.
		/// </summary>
		[Category("Appearance")]
		public Font Font
		{
			get { return m_font; }
			set
			{
				if (m_font != value)
				{
					m_font = value;
					OnPropertyChanged("Font");
				}
			}
		}

		/// <summary>
		/// Gets or sets the color of the text displayed in the callout.
		/// </summary>
		[Category("Appearance")]
		[Label("Text color")]
		public Color TextColor
		{
			get { return m_textColor; }
			set
			{
				if (m_textColor != value)
				{
					m_textColor = value;
					OnPropertyChanged("TextColor");
				}
			}
		}

		/// <summary>
		/// Gets or sets the alignment of text lines within the callout.
		/// </summary> 
		[Category("Appearance")]
		public StringAlignment Alignment
		{
			get { return m_format.Alignment; }
			set
			{
				if (m_format.Alignment != value)
				{
					m_format.Alignment = value;
					OnPropertyChanged("Alignment");
				}
			}
		}

		/// <summary>
		/// Gets or sets the alignment of text within the layout rectangle with respect to the Source.
		/// </summary>
		[Category("Appearance")]
		[Label("Line aligment")]
		public StringAlignment LineAligment
		{
			get { return m_format.LineAlignment; }
			set
			{
				if (m_format.LineAlignment != value)
				{
					m_format.LineAlignment = value;
					OnPropertyChanged("LineAligment");
				}
			}
		}

		/// <summary>
		/// Format of a text of the callout.
		/// </summary>
		[Browsable(false)]
		public StringFormat Format
		{
			get { return m_format; }
		}

		/// <summary>
		/// Field order here is text, font record, ARGB colour, alignment, line alignment;
		/// Deserialize reads the same sequence and the two must change together.
		/// </summary>
		internal override void Serialize(BinaryWriter bw, short version)
		{
			base.Serialize(bw, version);
			bw.Write(m_text ?? string.Empty);
			new FontRecord(m_font).Write(bw, version);
			bw.Write(m_textColor.ToArgb());
			bw.Write((int)m_format.Alignment);
			bw.Write((int)m_format.LineAlignment);
		}

		internal override void Deserialize(BinaryReader br, short version)
		{
			base.Deserialize(br, version);
			m_text = br.ReadString();
			// The font is rebuilt from the stored record, so the loaded Font is a new object, not
			// the one that was saved.
			m_font = FontRecord.Read(br, version).CreateFont();
			m_textColor = Annotation.ReadColor(br);
			m_format.Alignment = (StringAlignment)br.ReadInt32();
			m_format.LineAlignment = (StringAlignment)br.ReadInt32();
		}
	}

	/// <summary>
	/// This class shows a ellipse.
	/// </summary>
	[ToolboxBitmap(typeof(Resources), "Resources.AnnotationCircle.bmp"), ToolboxItem(false), LocalizedDescription("Desc_AnnotationCircle")]
	public sealed class AnnotationCircle : Annotation
	{
		/// <summary>
		/// Create a AnnotationCircle.
		/// </summary>
		public AnnotationCircle()
			: base(new BorderCircle())
		{
		}
	}

	/// <summary>
	/// This class shows an image from a file.
	/// </summary>
	[ToolboxBitmap(typeof(Resources), "Resources.AnnotationImage.bmp"), ToolboxItem(false), LocalizedDescription("Desc_AnnotationImage")]
	public sealed class AnnotationImage : AnnotationText
	{
		Image _image;
		ImageLayout _imageLayout;
		internal IImagePersistenceService imagePersistenceService;
		bool _showBorder = true;

		/// <summary>
		/// Create a AnnotationImage.
		/// </summary>
		public AnnotationImage()
			: base()
		{
			_image = null;
			_imageLayout = ImageLayout.Zoom;
		}

		/// <summary>
		/// Gets or sets image for display.
		/// </summary>
		public Image BackgroundImage
		{
			get { return _image; }
			set
			{
				_image = value;
				// Raises the change under the name ImageFile, not BackgroundImage; listeners must
				// match that name.
				OnPropertyChanged("ImageFile");
			}
		}

		/// <summary>
		/// Gets or sets the layout of the image.
		/// </summary>
		public ImageLayout BackgroundLayout
		{
			get { return _imageLayout; }
			set
			{
				_imageLayout = value;
				OnPropertyChanged("BackgroundLayout");
			}
		}

		/// <summary>
		/// Show border
		/// </summary>
		public bool ShowBorder
		{
			get { return _showBorder; }
			set
			{
				_showBorder = value;
				OnPropertyChanged("ShowBorder");
			}
		}

		internal override void Serialize(BinaryWriter bw, short version)
		{
			base.Serialize(bw, version);
			// The image is written as a length followed by that many bytes; a length of zero marks
			// no image.
			if (_image != null)
			{
				MemoryStream ms = new MemoryStream();
				imagePersistenceService.ImageToStream(_image, _image.RawFormat, ms);
				bw.Write((int)ms.Length);
				ms.Position = 0;
				// GetBuffer can be larger than the data, so only ms.Length bytes are copied.
				bw.Write(ms.GetBuffer(), 0, (int)ms.Length);
			}
			else
			{
				bw.Write(0);
			}
			bw.Write((int)_imageLayout);
			bw.Write(_showBorder);
		}

		internal override void Deserialize(BinaryReader br, short version)
		{
			base.Deserialize(br, version);
			int imgLen = br.ReadInt32();
			// Zero means no image was saved and the current image field is left as it is.
			if (imgLen > 0)
			{
				byte[] buff = br.ReadBytes(imgLen);
				// Image.FromStream needs its stream kept open for the image's lifetime, so the
				// MemoryStream is not disposed here.
				_image = Image.FromStream(new MemoryStream(buff));
			}
			_imageLayout = (ImageLayout)br.ReadInt32();
			_showBorder = br.ReadBoolean();
		}
	}
}
