using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
namespace GrapeCity.QuaveRen.Chart.Win.Descriptors {
  /// <summary>
  /// Implements a panel with rounded corners and transparent background.
  /// </summary>
  internal class GradientPanel : Panel {
    #region Types
    /// <summary>
    /// Defines different curving modes for the corners of the panel.
    /// </summary>
    [Flags]
    public enum CornerCurveMode {
      /// <summary>
      /// No corners are rounded; the panel is a regular rectangle.
      /// </summary>
      None = 0x00,
      /// <summary>
      /// Curves the top-left corner.
      /// </summary>
      TopLeft = 0x01,
      /// <summary>
      /// Curves the top-right corner.
      /// </summary>
      TopRight = 0x02,
      /// <summary>
      /// Curves the bottom-left corner.
      /// </summary>
      BottomLeft = 0x04,
      /// <summary>
      /// Curves the bottom-right corner.
      /// </summary>
      BottomRight = 0x08,
      /// <summary>
      /// All corners are rounded.
      /// </summary>
      All = TopLeft | TopRight | BottomLeft | BottomRight,
    }
    #endregion

    #region Private fields ...............................................

    private CornerCurveMode _cornerCurveMode = CornerCurveMode.All;
    private LinearGradientMode _gradientMode = LinearGradientMode.Horizontal;

    private Color _startColor = SystemColors.Window;
    private Color _endColor = SystemColors.Window;
    private BorderStyle _borderStyle = BorderStyle.None;
    private Color _borderColor = SystemColors.WindowFrame;
    private int _borderWidth = 1;
    private int _cornerRadius = 0;

    #endregion Private fields

    /// <summary>
    /// Initializes a new instance of the GradientPanel class.
    /// </summary>
    public GradientPanel() {
      // InitStyles runs first so the paint styles are in place before InitComponent sets any
      // appearance values.
      this.InitStyles();
      this.InitComponent();
    }

    #region Methods ......................................................

    #region Private
    private void InitStyles() {
      SetStyle(ControlStyles.SupportsTransparentBackColor, true);
      SetStyle(ControlStyles.ResizeRedraw, true);
      // UserPaint with AllPaintingInWmPaint lets this control paint its own background in
      // OnPaintBackground; DoubleBuffer reduces flicker, and ResizeRedraw repaints on resize
      // because the rounded path depends on the size.
      SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
      SetStyle(ControlStyles.DoubleBuffer, true);
    }
    private void InitComponent() {
      SuspendLayout();
      // BackColor is overridden to store the gradient start color, so this makes the start color
      // Transparent. The base control's background is not set here.
      this.BackColor = Color.Transparent;
      this.BorderKind = BorderStyle.None;
      ResumeLayout(false);
    }
    #endregion Private

    #region Protected
    /// <summary>
    /// Paints the background of the panel.
    /// </summary>
    /// <param name="e">A PaintEventArgs that contains the information needed to paint the event.</param>
    protected override void OnPaintBackground(PaintEventArgs e) {

      Graphics g = e.Graphics;
      // Paints the clip area in the parent's back color first, so the corners left outside the
      // rounded path match the parent.
      using (Brush _brush = new SolidBrush(Parent.BackColor)) {
        g.FillRectangle(_brush, e.ClipRectangle);
      }
      g.SmoothingMode = SmoothingMode.AntiAlias;

      // LinearGradientBrush rejects a rectangle with zero width or height, so an empty side is
      // widened to 1 pixel.
      Rectangle _bounds = ClientRectangle;
      if (ClientRectangle.Width == 0) _bounds.Width += 1;
      if (ClientRectangle.Height == 0) _bounds.Height += 1;

      // With equal colors the direction makes no visible difference. Only a local copy is changed,
      // so GradientMode keeps its value.
      LinearGradientMode _mode = _gradientMode;
      if (_startColor == _endColor)
        _mode = LinearGradientMode.Vertical;

      using (GraphicsPath gp = CreateRoundedPath()) {
        using (LinearGradientBrush _brush = new LinearGradientBrush(_bounds, _startColor, _endColor, _mode)) {
          g.FillPath(_brush, gp);
        }
        switch (_borderStyle) {
          case BorderStyle.FixedSingle:
            // The single border uses BorderColor at BorderWidth and follows the same rounded
            // path as the fill.
            using (Pen _pen = new Pen(_borderColor, _borderWidth)) {
              g.DrawPath(_pen, gp);
            }
            break;
          case BorderStyle.Fixed3D:
            // For Fixed3D the path is a plain rectangle and the border is drawn as straight
            // system-colored lines.
            DrawBorder(e.Graphics, ClientRectangle);
            break;
        }
      }
    }

    /// <summary>
    /// Returns a path which is really a rectangle, but with rounded corners.
    /// </summary>
    /// <returns>a path which is really a rectangle, but with rounded corners</returns>
    protected GraphicsPath CreateRoundedPath() {
      GraphicsPath path = new GraphicsPath();
      // The 3D border is drawn as straight lines, so no rounding is applied.
      if (_borderStyle == BorderStyle.Fixed3D) {
        path.AddRectangle(ClientRectangle);
      } else {
        try {
          int radius = 0;
          Rectangle rect = ClientRectangle;
          int offset = 0;
		      switch (_borderStyle) {
            case BorderStyle.FixedSingle:
				      // Half the border width keeps a pen centered on the path inside the client
				      // area. For example, a BorderWidth of 5 gives 5 / 2 = 2.
				      if (_borderWidth > 1) 
					      offset = RoundDown(_borderWidth / 2);
				      radius = _radius;
				      break;
			      case BorderStyle.None:
			      case BorderStyle.Fixed3D:
				      radius = _radius;
				      break;
		      }

		      // With no radius, the path is the client rectangle shrunk by the offset on every
		      // side.
		      if (radius == 0) {
			      rect.Inflate(-offset, -offset);
			      path.AddRectangle(rect);
		      }
          else {
			      // The right and bottom edges are pulled in by the offset plus one pixel. For
			      // example, a width of 100 with an offset of 2 gives 97.
			      int finalWidth = rect.Width - offset - 1;
			      int finalHeight = rect.Height - offset - 1;
			      int curveSize = 1;
            // A corner that is not curved gets a 1-pixel arc, which leaves it practically square.
            // A curved corner gets a box of twice the radius, for example 20x20 for a radius of
            // 10.
            if ((_cornerCurveMode & CornerCurveMode.TopRight) == CornerCurveMode.TopRight)
              curveSize = radius * 2;
			      else
				      curveSize = 1;
            // Arcs are added clockwise from the top-right corner. GraphicsPath joins consecutive
            // arcs with straight edges.
            path.AddArc(finalWidth - curveSize, offset, curveSize, curveSize, 270, 90);
            if ((_cornerCurveMode & CornerCurveMode.BottomRight) == CornerCurveMode.BottomRight)
              curveSize = radius * 2;
			      else
				      curveSize = 1;
            path.AddArc(finalWidth - curveSize, finalHeight - curveSize, curveSize, curveSize, 0, 90);
            if ((_cornerCurveMode & CornerCurveMode.BottomLeft) == CornerCurveMode.BottomLeft)
              curveSize = radius * 2;
			      else
				      curveSize = 1;
            path.AddArc(offset, finalHeight - curveSize, curveSize, curveSize, 90, 90);
            if ((_cornerCurveMode & CornerCurveMode.TopLeft) == CornerCurveMode.TopLeft)
              curveSize = radius * 2;
			      else
				      curveSize = 1;
            path.AddArc(offset, offset, curveSize, curveSize, 180, 90);
            // This joins the top-left arc back to the starting top-right arc.
            path.CloseFigure();
          }
        }
        catch (Exception) {
          // If building the path throws, the panel falls back to the full, unrounded client
          // rectangle.
          path.AddRectangle(ClientRectangle);
        }
      }
      return path;
    }

    /// <summary>
    /// Draw a 3D border for the specified bounds.
    /// </summary>
    /// <param name="g">The graphics with witch the border will be painted.</param>
    /// <param name="rect">The bounds.</param>
    public void DrawBorder(Graphics g, Rectangle rect) {
      g.SmoothingMode = SmoothingMode.AntiAlias;
      // The right and bottom edges come from Width and Height alone, so rect is expected to start
      // at 0,0 like ClientRectangle. The dark top and left lines with the light bottom and right
      // lines give a sunken look.
      g.DrawLine(SystemPens.ControlDark, rect.X, rect.Y, rect.Width - 1, rect.Y);
      g.DrawLine(SystemPens.ControlDark, rect.X, rect.Y, rect.X, rect.Height - 1);
      // inner
      g.DrawLine(SystemPens.ControlDarkDark, rect.X + 1, rect.Y + 1, rect.Width - 1, rect.Y + 1);
      g.DrawLine(SystemPens.ControlDarkDark, rect.X + 1, rect.Y + 1, rect.X + 1, rect.Height - 1);
      g.DrawLine(SystemPens.ControlLight, rect.X + 1, rect.Height - 2, rect.Width - 2, rect.Height - 2);
      g.DrawLine(SystemPens.ControlLight, rect.Width - 2, rect.Y + 1, rect.Width - 2, rect.Height - 2);
      // outer
      g.DrawLine(SystemPens.ControlLightLight, rect.X, rect.Height - 1, rect.Width - 1, rect.Height - 1);
      g.DrawLine(SystemPens.ControlLightLight, rect.Width - 1, rect.Y, rect.Width - 1, rect.Height - 1);
    }

    #endregion Protected

    #region Utility methods
    /// <summary>
    /// "Safe" method to round a double into an int.
    /// </summary>
    /// <param name="value">The value to round</param>
    /// <returns>The int result.</returns>
    private int RoundDown(double value) {
      // ToString and Parse both use the current culture, so the value round-trips. Callers pass
      // integer quotients, for example 7 / 2 = 3, so the floor leaves them unchanged.
      return decimal.ToInt32(decimal.Floor(decimal.Parse(value.ToString())));
    }
    #endregion
    #endregion Methods

    #region Properties ...................................................

    /// <summary>
    /// Gets / Sets the panel's BackColor.
    /// </summary>
    [DefaultValue(typeof(Color), "Window"), Category("Appearance")]
    public override Color BackColor {
      get { return _startColor; }
      set {
        _startColor = value;
        // Invalidate is called only in design mode. At run time, a change shows on the next
        // repaint.
        if (DesignMode)
          Invalidate();
      }
    }

    /// <summary>
    /// Gets / Sets the panel's gradient end color.
    /// </summary>
    [DefaultValue(typeof(Color), "Window"), Category("Appearance")]
    public Color GradientEndColor {
      get { return _endColor; }
      set {
        _endColor = value;
        if (DesignMode)
          Invalidate();
      }
    }

    /// <summary>
    /// Gets / Sets the panel's gradient mode
    /// </summary>
    [Category("Appearance")]
    public LinearGradientMode GradientMode {
      get { return _gradientMode; }
      set {
        _gradientMode = value;
        if (DesignMode)
          Invalidate();
      }
    }

    /// <summary>
    /// Gets / Sets the panel's border style.
    /// </summary>
    [DefaultValue(typeof(BorderStyle), "None"), Category("Appearance")]
    public BorderStyle BorderKind {
      get { return _borderStyle; }
      set {
        _borderStyle = value;
        if (DesignMode)
          Invalidate();
      }
    }

    /// <summary>
    /// Gets / sets the panels's border color.
    /// </summary>
    [DefaultValue(typeof(Color), "WindowFrame"), Category("Appearance")]
    public Color BorderColor {
      get { return _borderColor; }
      set {
        _borderColor = value;
        if (DesignMode)
          Invalidate();
      }
    }

    /// <summary>
    /// Gets / sets the panels's border width.
    /// </summary>
    [DefaultValue(typeof(int), "1"), Category("Appearance")]
    public int BorderWidth {
      get { return _borderWidth; }
      set {
        _borderWidth = value;
        if (DesignMode)
          Invalidate();
      }
    }
    /// <summary>
    /// Gets / sets the panels's corner radius.
    /// </summary>
    [DefaultValue(typeof(int), "0"), Category("Appearance")]
    public int CornerRadius {
      get { return _cornerRadius; }
      set {
        _cornerRadius = value;
        if (DesignMode)
          Invalidate();
      }
    }

    /// <summary>
    /// Gets / sets the panels's corner curve mode.
    /// </summary>
    [DefaultValue(typeof(CornerCurveMode), "All"), Category("Appearance")]
    public CornerCurveMode CornerCurves {
      get { return _cornerCurveMode; }
      set {
        _cornerCurveMode = value;
        if (DesignMode)
          Invalidate();
      }
    }

    /// <summary>
    /// Get the panel's radius, which is limited by the dimensions of the control.
    /// </summary>
    private int _radius {
      get {
        int _actualRadius = 0;
        if (_cornerCurveMode != CornerCurveMode.None) {
          // Clamps the radius to half the width and half the height so that opposite corners
          // cannot overlap. For example, a CornerRadius of 30 on a 40x100 client gives 20.
          // CornerCurveMode.None yields 0, which gives a plain rectangle.
          _actualRadius = _cornerRadius > (ClientRectangle.Width / 2) ? RoundDown(ClientRectangle.Width / 2) : _cornerRadius;
          if (_actualRadius > ClientRectangle.Height / 2)
            _actualRadius = RoundDown(ClientRectangle.Height / 2);
        }
        return _actualRadius;
      }
    }
    #endregion Properties
  }
}
