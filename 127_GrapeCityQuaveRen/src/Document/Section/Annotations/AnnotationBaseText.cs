using System;
using GrapeCity.QuaveRen.Design.Internal;
using System.Drawing;
using System.IO;
using System.ComponentModel;
using GrapeCity.QuaveRen.Document.Internal;

namespace GrapeCity.QuaveRen.Document.Section.Annotations
{
  /// <summary>
  /// Base for text annotations. It holds the text, font, colour and alignment, provides the layer
  /// helpers that subclasses combine in Render, and writes the shared part of the stored layout.
  /// </summary>
  [ToolboxItem(false)]
  [ToolboxBitmap(typeof(GrapeCity.QuaveRen.Document.Internal.Resources), "Resources.AnnotationText.bmp")]
  [LocalizedDescription("Desc_AnnotationText")]  
  public abstract class AnnotationBaseText : Annotation
  {    
    #region fields
    private string _text;
    private Font _font;
    private Color _textColor = Color.Black;
    /// <summary>
    /// Alignment and LineAligment both live in this single StringFormat. Format hands the same
    /// instance to subclasses, so alignment changes show up in their drawing without copying.
    /// </summary>
    private readonly StringFormat _format = new StringFormat();
    #endregion

    #region ctor
    /// <summary>
    /// Instantiates a new annotation text.
    /// </summary>
    public AnnotationBaseText()
      : base(new BorderRectangle())
    {
      _text = String.Empty;
      _font = new Font("Arial", 12);
    }
    #endregion

    #region props

    /// <summary>
    /// Gets or sets the text in an annotation.
    /// </summary>           
    /// <value>The text in an annotation.</value>
    [Category("Data")]
    public string Text
    {
      get
      {
        return _text;
      }
      set
      {
        // Equal text raises nothing, so listeners do not lay out again.
        if (!string.Equals(_text, value))
        {
          _text = value;
          OnPropertyChanged("Text");
        }
      }
    }

    /// <summary>
    /// Gets or sets the <see cref="System.Drawing.Font"/> for the <see cref="GrapeCity.QuaveRen.Document.Section.Annotations.AnnotationText"/> object.
    /// </summary>        
    /// <value>The <see cref="System.Drawing.Font"/> for the <see cref="GrapeCity.QuaveRen.Document.Section.Annotations.AnnotationText"/> object.</value>
    [Category("Appearance")]
    public Font Font
    {
      get
      {
        return _font;
      }
      set
      {
        // Font is compared by reference, so an equal but separate Font instance still raises Font.
        if (_font != value)
        {
          _font = value;
          OnPropertyChanged("Font");
        }
      }
    }


    /// <summary>
    /// Gets or sets the <see cref="System.Drawing.Color"/> for the text in an <see cref="GrapeCity.QuaveRen.Document.Section.Annotations.AnnotationText"/> object.
    /// </summary>
    /// <value>The <see cref="System.Drawing.Color"/> for the Text color.</value>
    [Category("Appearance")]
    [LabelAttribute("Text color")]
    public Color TextColor
    {
      get
      {
        return _textColor;
      }
      set
      {
        if (_textColor != value)
        {
          _textColor = value;
          OnPropertyChanged("TextColor");
        }
      }
    }

    /// <summary>
    /// Gets or sets the <see cref="System.Drawing.StringAlignment"/> for the <see cref="GrapeCity.QuaveRen.Document.Section.Annotations.AnnotationText"/> object.
    /// </summary>
    /// <value>The <see cref="System.Drawing.StringAlignment"/> for the <see cref="GrapeCity.QuaveRen.Document.Section.Annotations.AnnotationText"/> object.</value>
    [Category("Appearance")]
    public StringAlignment Alignment
    {
      get
      {
        return _format.Alignment;
      }
      set
      {
        if (_format.Alignment != value)
        {
          _format.Alignment = value;
          OnPropertyChanged("Alignment");
        }
      }
    }
    
    /// <summary>
    /// Gets or sets the text LineAlignment (vertical) for the <see cref="GrapeCity.QuaveRen.Document.Section.Annotations.AnnotationText"/>  object.
    /// </summary>
    /// <value>The text LineAlignment (vertical) for the <see cref="GrapeCity.QuaveRen.Document.Section.Annotations.AnnotationText"/> object.</value>
    [Category("Appearance")]
    [LabelAttribute("Line aligment")]
    public StringAlignment LineAligment
    {
      get
      {
        return _format.LineAlignment;
      }
      set
      {
        if (_format.LineAlignment != value)
        {
          _format.LineAlignment = value;
          OnPropertyChanged("LineAligment");
        }
      }
    }

    [Browsable(false)]
    protected StringFormat Format
    {
      get
      {
        return _format;
      }
    }
    #endregion

    #region methods

    /// <summary>
    /// Re-declared abstract so each text annotation must draw itself, usually by composing the
    /// layer helpers below.
    /// </summary>
    internal abstract override void Render(Graphics graphics, PointF location, bool printing, bool evaluation);

    /// <summary>
    /// Renders the background annotation layer.
    /// </summary>
    /// <param name="graphics"><see cref="System.Drawing.Graphics"/> class that provides a rendering surface</param>
    /// <param name="location">Location to render the annotation</param>
    /// <param name="printing">
    /// Property used to determine if the annotation should be rendered in high resolution mode.  
    /// If true, the control renders in high resolution, if false the control renders at screen resolution
    /// </param>
    /// <param name="evaluation">If true, the control is being labeled as an evaluation version</param>    
    protected void RenderBackgroundLayer(Graphics graphics, PointF location, bool printing, bool evaluation)
    {
      // Color.Empty means no background. The fill is rounded to whole device pixels.
      if (this.Color != Color.Empty)
      {
        using (var b = new SolidBrush(this.Color))
        {
          RectangleF renderRect = this.Bounds;
          renderRect.Offset(location);
          graphics.FillRectangle(b, Rectangle.Round(RenderUtility.InchesToDevice(graphics, renderRect, printing)));
        }
      }
    }

    /// <summary>
    /// Renders the middle text layer.
    /// </summary>
    /// <param name="graphics"><see cref="System.Drawing.Graphics"/> class that provides a rendering surface</param>
    /// <param name="location">Location to render the annotation</param>
    /// <param name="printing">
    /// Property used to determine if the annotation should be rendered in high resolution mode.  
    /// If true, the control renders in high resolution, if false the control renders at screen resolution
    /// </param>
    /// <param name="evaluation">If true, the control is being labeled as an evaluation version</param>    
    protected void RenderTextLayer(Graphics graphics, PointF location, bool printing, bool evaluation)
    {
      using (SolidBrush ts = new SolidBrush(this._textColor))
      {
        // Text is laid out over the whole bounds, unrounded, using the shared alignment.
        RectangleF bounds = this.Bounds;
        bounds.Offset(location);
        bounds = RenderUtility.InchesToDevice(graphics, bounds, printing);
        graphics.DrawString(this._text, this._font, ts, bounds, this._format);
      }
    }

    /// <summary>
    /// Renders the border layer.
    /// </summary>
    /// <param name="graphics"><see cref="System.Drawing.Graphics"/> class that provides a rendering surface</param>
    /// <param name="location">Location to render the annotation</param>
    /// <param name="printing">
    /// Property used to determine if the annotation should be rendered in high resolution mode.  
    /// If true, the control renders in high resolution, if false the control renders at screen resolution
    /// </param>
    /// <param name="evaluation">If true, the control is being labeled as an evaluation version</param>    
    protected void RenderBorderLayer(Graphics graphics, PointF location, bool printing, bool evaluation)
    {
      this.Border.Render(graphics, location, printing);
    }

    /// <summary>
    /// Saves the <see cref="Annotation"/> object.
    /// </summary>
    /// <param name="writer"><see cref="System.IO.BinaryWriter"/> used to write the annotation</param>
    /// <param name="version">Version number of the stored format</param>
    internal override void Save(BinaryWriter writer, short version)
    {
      // Written after the base fields in this order: text, font, colour as ARGB, alignment, line
      // alignment. Load must read in exactly this order for the same version.
      base.Save(writer, version);
      writer.Write(this._text ?? string.Empty);
      ReportFont f = new ReportFont(this._font);
      f.Save(writer, version); 
      writer.Write(this._textColor.ToArgb());
      writer.Write((int)this._format.Alignment);
      writer.Write((int)this._format.LineAlignment);
    }

    /// <summary>
    /// Loads the <see cref="Annotation" /> object.
    /// </summary>
    /// <param name="reader"><see cref="System.IO.BinaryReader"/> used to read the annotation</param>
    /// <param name="version">Version number of the stored format</param>
    internal override void Load(BinaryReader reader, short version)
    {
      // Fields are assigned directly, so loading raises no PropertyChanged events.
      base.Load(reader, version);
      this._text = reader.ReadString();
      ReportFont f = ReportFont.Load(reader, version);
      this._font = f.ToFont();
      this._textColor = Annotation.ReadColor(reader);
      this._format.Alignment = (StringAlignment)reader.ReadInt32();
      this._format.LineAlignment = (StringAlignment)reader.ReadInt32();
    }

    #endregion
  }
}
