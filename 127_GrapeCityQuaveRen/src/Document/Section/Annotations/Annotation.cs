using System;
using System.IO;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.ComponentModel;
using GrapeCity.QuaveRen.Core.Document.Support;
using GrapeCity.QuaveRen.Document.Internal;
using DisplayMetrics = GrapeCity.QuaveRen.Document.Section.Globals;
using UnitConverter = GrapeCity.QuaveRen.Document.Section.Annotations.Utilities;
using DrawingRectangleF = System.Drawing.RectangleF;

namespace GrapeCity.QuaveRen.Document.Section.Annotations
{
  /// <summary>
  /// Implements the annotation.
  /// </summary>
  [ToolboxItem(false)]
  public class Annotation : Component
  {
    /// <summary>
    /// Handle size in inches; 0.072916664 inch is 7 pixels at 96 DPI, matching the pixel size
    /// below.
    /// </summary>
    static readonly SizeF adornmentDimensionsInInches = new SizeF(0.072916664f, 0.072916664f);
    static readonly SizeF adornmentDimensionsInPixels = new SizeF(7, 7);

    readonly AnnotationCollection _annotations;
    readonly Border _border;
    protected float _x;
    float _y;
    float _width = 1;
    float _height = 1;
    Color _fillColor = Color.FromArgb(150, 224, 224, 224);
    protected PointF _annotaionDPI = new PointF(DisplayMetrics.DotsPerInchX, DisplayMetrics.DotsPerInchY);
    private DrawingRectangleF _pageRect;

    /// <summary>
    /// Initializes a new instance of the <see cref="Annotation"/> class.
    /// </summary>
    /// <param name="border">The annotation border.</param>
    public Annotation(Border border)
    {
      _border = border;
      // Any border change is reported as a change of the Border property of this annotation.
      _border.PropertyChanged += (sender, args) => { OnPropertyChanged(nameof(Border)); };
    }

    internal Annotation(AnnotationCollection annotations, Border border)
      : this(border)
    {
      _annotations = annotations;
    }

    /// <summary>
    /// Registered for the PropertyChanged Event.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Fires associated delegates when a property changes.
    /// </summary>
    /// <param name="name">name of the property that was changed</param>
    protected void OnPropertyChanged(string name)
    {
      // Copied to a local so a handler removed on another thread between the check and the call
      // cannot cause a null call.
      PropertyChangedEventHandler handler = PropertyChanged;
      if (handler != null)
        handler(this, new PropertyChangedEventArgs(name));
    }

    /// <summary>
    /// Gets or sets the annotaion rectangle in the document coordinate space.
    /// </summary>
    [Browsable(false)]
    public DrawingRectangleF PageRectangle
    {
      get { return _pageRect; }
      set { _pageRect = value; }
    }

    #region Properties

    /// <summary>
    /// Gets the annotation border.
    /// </summary>
    [Category("Appearance")]
    public virtual Border Border
    {
      get { return _border; }
    }

    /// <summary>
    /// Gets or sets the width of the annotation.
    /// </summary>
    [Category("Layout")]
    public virtual float Width
    {
      get { return _width; }
      set
      {
        if (value <= 0)
          throw new ArgumentException();

        if (_width != value)
        {
          _width = value;
          // Keeps the border rectangle in step with the annotation before listeners are notified.
          Border.Bounds = Bounds;
          OnPropertyChanged("Width");
        }
      }
    }

    /// <summary>
    /// Gets or sets the height of the annotation.
    /// </summary>
    [Category("Layout")]
    public float Height
    {
      get { return _height; }
      set
      {
        if (value <= 0)
          throw new ArgumentException();

        if (_height != value)
        {
          _height = value;
          Border.Bounds = Bounds;
          OnPropertyChanged("Height");
        }
      }
    }

    /// <summary>
    /// Gets or sets a color of the annotation.
    /// </summary>
    [Category("Appearance")]
    public virtual Color Color
    {
      get { return _fillColor; }
      set
      {
        if (_fillColor != value)
        {
          _fillColor = value;
          OnPropertyChanged("Color");
        }
      }
    }

    /// <summary>
    /// Gets or sets a transparency level of the annotation.
    /// </summary>
    [Editor(typeof(AlphaTypeEditor), typeof(UITypeEditor))]
    [Category("Appearance"), LocalizedDescription("Desc_Annotation_Alpha")]
    public virtual int Alpha
    {
      get { return _fillColor.A; }
      set
      {
        // Setting Alpha goes through Color, so listeners see a Color change followed by an Alpha
        // change, even when the value is the same. Values outside 0 to 255 throw from
        // Color.FromArgb.
        Color = Color.FromArgb(value, _fillColor.R, _fillColor.G, _fillColor.B);
        OnPropertyChanged("Alpha");
      }
    }

    /// <summary>
    /// Gets or sets the x-coordinate of the upper-left corner of the annotation.
    /// </summary>
    public float X
    {
      get { return _x; }
      set
      {
        // Zero and negative values are rejected here, and the Y setter does the same, while the
        // Bounds setter and Load accept any value.
        if (value <= 0)
          throw new ArgumentException();

        if (_x != value)
        {
          _x = value;
          Border.Bounds = Bounds;
          OnPropertyChanged("X");
        }
      }
    }

    /// <summary>
    /// Gets or sets the y-coordinate of the upper-left corner of the annotation.
    /// </summary>
    public float Y
    {
      get { return _y; }
      set
      {
        if (value <= 0)
          throw new ArgumentException();

        if (_y != value)
        {
          _y = value;
          Border.Bounds = Bounds;
          OnPropertyChanged("Y");
        }
      }
    }


    /// <summary>
    /// Gets reference to the annotations collection that contain this annotation.
    /// </summary>
    protected AnnotationCollection Annotations
    {
      get { return _annotations; }
    }

    /// <summary>
    /// Gets or sets the annotation's bounds in the client's coordinate space.
    /// </summary>
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public DrawingRectangleF Bounds
    {
      // Built fresh on each call, so changing the returned rectangle does not move the annotation.
      get { return new DrawingRectangleF(_x, _y, _width, _height); }
      set
      {
        // No validation here, unlike the X, Y, Width and Height setters, and a notification is
        // raised even when nothing changes.
        _x = value.X;
        _y = value.Y;
        _width = value.Width;
        _height = value.Height;
        Border.Bounds = Bounds;
        OnPropertyChanged("Bounds");
      }
    }

    #endregion

    /// <summary>
    /// Attaches annotation to the page specified.
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    public void Attach(float x, float y)
    {
      // Each coordinate must be positive or the X and Y setters throw; if X succeeds but Y throws,
      // the annotation is left half moved.
      X = x;
      Y = y;
    }

    /// <summary>
    /// Refresh annotation appearance by redrawing.
    /// </summary>
    public virtual void Refresh()
    {
      // Annotations created without a collection have nothing to redraw them, so Refresh does
      // nothing for them.
      if (_annotations != null)
        _annotations.Refresh(this);
    }

    internal virtual void Render(Graphics graphics, PointF location, bool printing, bool evaluation)
    {
      Border.Render(graphics, location, printing);
    }

    /// <summary>
    /// The Border is written first, then position, size, ARGB fill and the page rectangle; Load
    /// depends on this order.
    /// </summary>
    internal virtual void Save(BinaryWriter writer, short version)
    {
      _border.Save(writer, version);
      writer.Write(_x);
      writer.Write(_y);
      writer.Write(_width);
      writer.Write(_height);
      writer.Write(Color.ToArgb());
      writer.Write(_pageRect.X);
      writer.Write(_pageRect.Y);
      writer.Write(_pageRect.Width);
      writer.Write(_pageRect.Height);
    }

    /// <summary>
    /// Reads fields in exactly the order Save writes them; the page rectangle exists only from
    /// format version 6, so older data leaves it at its current value.
    /// </summary>
    internal virtual void Load(BinaryReader reader, short version)
    {
      _border.Load(reader, version);
      _x = reader.ReadSingle();
      _y = reader.ReadSingle();
      _width = reader.ReadSingle();
      _height = reader.ReadSingle();
      // Goes through the Color setter, so loading raises a Color change notification, while
      // position and size are assigned to fields without notifying or updating the border.
      Color = ReadColor(reader);
      if (version >= 6)
      {
        _pageRect.X = reader.ReadSingle();
        _pageRect.Y = reader.ReadSingle();
        _pageRect.Width = reader.ReadSingle();
        _pageRect.Height = reader.ReadSingle();
      }
    }

    internal void RenderAdornments(Graphics graphics, PointF location, bool primary)
    {
      RectangleF r = Bounds;

      r.Offset(location);

      r = UnitConverter.InchesToDevice(r);

      // Handles are drawn in device pixels after conversion, so they keep a fixed 7x7 size at any
      // zoom; half centres each handle on the edge point, e.g. a corner at x=100 gives a handle
      // from 96.5 to 103.5.
      float w = adornmentDimensionsInPixels.Width, h = adornmentDimensionsInPixels.Height;
      float half = w / 2;

      //NW
      RectangleF grabHandle = new RectangleF(r.X - half, r.Y - half, w, h);
      ControlPaint.DrawGrabHandle(graphics, Rectangle.Round(grabHandle), primary, true);

      //N
      grabHandle.X = r.X + r.Width / 2 - half;
      ControlPaint.DrawGrabHandle(graphics, Rectangle.Round(grabHandle), primary, true);

      //NE
      grabHandle.X = r.Right - half;
      ControlPaint.DrawGrabHandle(graphics, Rectangle.Round(grabHandle), primary, true);

      //E
      grabHandle.Y = r.Y + r.Height / 2 - half;
      ControlPaint.DrawGrabHandle(graphics, Rectangle.Round(grabHandle), primary, true);

      //SE
      grabHandle.Y = r.Bottom - half;
      ControlPaint.DrawGrabHandle(graphics, Rectangle.Round(grabHandle), primary, true);

      //S
      grabHandle.X = r.X + r.Width / 2 - half;
      ControlPaint.DrawGrabHandle(graphics, Rectangle.Round(grabHandle), primary, true);

      //SW
      grabHandle.X = r.X - half;
      ControlPaint.DrawGrabHandle(graphics, Rectangle.Round(grabHandle), primary, true);

      //W
      grabHandle.Y = r.Y + r.Height / 2 - half;
      ControlPaint.DrawGrabHandle(graphics, Rectangle.Round(grabHandle), primary, true);
    }

    /// <summary>
    /// Reads a 32-bit color from the binary reader.
    /// </summary>
    /// <param name="binReader">The binary reader.</param>
    /// <returns>a color.</returns>
    internal static Color ReadColor(BinaryReader binReader)
    {
      Color c = Color.FromArgb(binReader.ReadInt32());
      // Any stored value with zero alpha becomes Color.Transparent, so its RGB components are not
      // kept.
      return c.A > 0 ? c : Color.Transparent;
    }
  }
}
