using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Document.Section.Annotations
{
	/// <summary>
	/// Base class for Balloon, Arrow and Text annotation.
	/// </summary>
	[ToolboxItem(false)]
    [ToolboxBitmap(typeof(Resources), "Resources.AnnotationText.bmp")]
    [DescriptionRes("Desc_AnnotationText")]
    public abstract class  AnnotationBaseText
		: Annotation   
	{
		private string _text;
		/// <summary>
		/// _format holds both alignments and is passed to DrawString by subclasses through Format.
		/// </summary>
		private readonly StringFormat _format = new StringFormat();
		private Font _font;
		internal abstract override void Render(System.Drawing.Graphics graphics, System.Drawing.PointF location, bool printing,bool evaluation);
		private System.Drawing.Color _textColor = Color.Black;
        /// <summary>
		/// Creates new instance of AnnotationBaseText.
		/// </summary>
		public AnnotationBaseText()
			: base(new BorderRectangle())
		{
			this._text = string.Empty;
            this._font = new Font("Arial", 12);
		}


		#region Custom properties
		/// <summary>
		/// Gets or sets text of annotation.
		/// </summary>
        [Category("Data")]
        public string Text
		{
			get
			{
				return this._text;
			}
			set
			{
				// The comparison is null-safe, so null may be stored and assigned again.
				if (string.Equals(this._text, value) == false)
				{
					this._text = value;
					this.OnPropertyChanged("Text");
				}
			}
		}
		/// <summary>
		/// Gets or sets font of annotation.
		/// </summary>
		[Category("Appearance")]
		public Font Font
		{
			get
			{
				return this._font;
			}
			set
			{
				// Compared by reference: assigning an equal but different Font instance still
				// raises the change.
				if (Object.ReferenceEquals(this._font, value) == false)
				{
					this._font = value;
					this.OnPropertyChanged("Font");
				}
			}
		}
		/// <summary>
		/// Gets or sets text color of annotation.
		/// </summary>
		[Category("Appearance")]
        [Label("Text color")]
		public System.Drawing.Color TextColor
		{
			get
			{
				return this._textColor;
			}
			set
			{
				if (this._textColor != value)
				{
					this._textColor = value;
					this.OnPropertyChanged("TextColor");
				}
			}
		}
		/// <summary>
		/// Gets or sets horizontal position of annotation's text.
		/// </summary>
		[Category("Appearance")]
		public StringAlignment Alignment
		{
			get
			{
				return this._format.Alignment;
			}
			set
			{
				if (this._format.Alignment != value)
				{
					this._format.Alignment = value;
					this.OnPropertyChanged("Alignment");
				}
			}
		}
		/// <summary>
		/// Gets or sets vertical position of annotation's text.
		/// </summary>
		[Category("Appearance")]
        [Label("Line aligment")]
		public StringAlignment LineAligment
		{
			get
			{
				return this._format.LineAlignment;
			}
			set
			{
				if (this._format.LineAlignment != value)
				{
					this._format.LineAlignment = value;
					this.OnPropertyChanged("LineAligment");
				}
			}
		}
		/// <summary>
		/// Gets value of private field _format.
		/// </summary>
		[Browsable(false)]
		protected StringFormat Format
		{
			get
			{
				return this._format;
			}
		}
		#endregion
		#region Render layers
		/// <summary>
		/// Render background layer of the annotation.
		/// </summary>
		protected void RenderBackgroundLayer(System.Drawing.Graphics graphics, System.Drawing.PointF location, bool printing, bool evaluation)
		{
			// Color.Empty means no fill, so nothing is drawn.
			Color c = this.Color;
			if (c != Color.Empty)
			{
				using (Brush brush = new SolidBrush(c))
				{
					RectangleF rect = this.Bounds;
					rect.Offset(location);
					// Rounded to whole pixels before filling.
					graphics.FillRectangle(brush, Rectangle.Round(Utilities.InchesToDevice(graphics, rect, printing)));
				}
			}
		}
		/// <summary>
		/// Render text layer of the annotation.
		/// </summary>
		protected void RenderTextLayer(System.Drawing.Graphics graphics, System.Drawing.PointF location, bool printing, bool evaluation)
		{
			using (Brush brush = new SolidBrush(this._textColor))
			{
				RectangleF bounds = this.Bounds;
				bounds.Offset(location);
				bounds = Utilities.InchesToDevice(graphics, bounds, printing);
				graphics.DrawString(this._text, this._font, brush, bounds, this._format);
			}
		}
		/// <summary>
		/// Render border layer of the annotation.
		/// </summary>
		protected void RenderBorderLayer(System.Drawing.Graphics graphics, System.Drawing.PointF location, bool printing, bool evaluation)
		{
			this.Border.Render(graphics, location, printing);
		}
		#endregion

		#region Serialize
		
		internal override void Save(BinaryWriter writer, short version)
		{
			base.Save(writer, version);
			// text
			writer.Write(this._text ?? string.Empty);
			// font
			LogFont lf = new LogFont(this._font);
			lf.Save(writer,version);
			// text color
			writer.Write(this._textColor.ToArgb());
			// text alignment
			writer.Write((int)this._format.Alignment);
			writer.Write((int)this._format.LineAlignment);
		}

		internal override void Load(BinaryReader reader, short version)
		{
			base.Load(reader, version);
			this._text = reader.ReadString();
			LogFont lf = LogFont.Load(reader,version);
			// The loaded font replaces the current one without raising PropertyChanged; subclasses
			// rebuild their layout after base.Load returns.
			this._font = lf.ToFont();
			this._textColor = ReadColor(reader);	
			this._format.Alignment = (StringAlignment)reader.ReadInt32();
			this._format.LineAlignment = (StringAlignment)reader.ReadInt32();
		}

		#endregion
	}
}
