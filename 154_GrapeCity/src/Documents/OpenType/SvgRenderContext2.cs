/*
 * Holds the mutable state used while drawing SVG content onto a GcGraphics: the current matrix,
 * the viewport size, and the font size with its units. PushState saves that state into a frame
 * tied to an element, and PopState restores it, so callers bracket each element's rendering with
 * the pair. ApplyTransform replaces the matrix and writes it to the graphics at once, Translate
 * replaces the viewport size, and SetLength updates the font size. Frames form a linked stack,
 * popped frames are pooled for reuse, and FindState searches the stack for an element's frame.
 */
using System;
using System.Drawing;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Svg;

namespace GrapeCity.Documents.OpenType
{
  internal class SvgRenderContext2 : ISvgElement
  {
    private readonly GcGraphics _graphics;
    private readonly string[] _cultures;
    /// <summary>
    /// _frameStack is the innermost saved frame, linked outward through Next. _framePool holds
    /// popped frames so that repeated push/pop pairs reuse them instead of allocating.
    /// </summary>
    private SavedState _frameStack;
    private SavedState _framePool;
    /// <summary>
    /// Records whether ApplyTransform ran since the last PushState. PopState uses it to decide
    /// whether the restored matrix must be written back to the graphics.
    /// </summary>
    private bool _updates;

    internal SvgRenderContext2(
      GcSvgDocument document,
      GcGraphics graphics,
      Matrix ctm,
      float width, float height)
    {
      _graphics = graphics;
      _transform = ctm;
      // The graphics transform starts in step with _transform, which PopState relies on when it
      // skips the write-back.
      _graphics.Transform = ctm.ToMatrix3x2();

      _viewportWidth = width;
      _viewportHeight = height;
      _sizeUnits = SvgLengthUnits.Number;
      _emSize = 16.0F;
      _cultures = NumberFormatter.v(document.Cultures);
    }

    internal class SavedState
    {
      internal SavedState Next;
      internal SvgElement Element;
      internal Matrix Matrix;
      internal float ViewportWidth;
      internal float ViewportHeight;
      internal SvgLengthUnits FontSizeUnits;
      internal float FontSize;
      internal bool TransformDirty;
    }

    internal SavedState CurrentState => _frameStack;
    internal GcGraphics Graphics => _graphics;

    public Matrix Transform { get { return _transform; } }
    private Matrix _transform;

    public float X { get { return _viewportWidth; } }
    private float _viewportWidth;
    public float Y { get { return _viewportHeight; } }
    private float _viewportHeight;
    public SvgLengthUnits LengthUnit { get { return _sizeUnits; } }
    private SvgLengthUnits _sizeUnits;
    public float Width
    {
      get
      {
        return NumberFormatter.t(_sizeUnits, _emSize);
      }
    }

    public float Height { get { return _emSize; } }
    private float _emSize;

    public string[] ClassNames { get { return _cultures; } }

    // push/pop
    internal void PushState(SvgElement element)
    {
      // Takes the pool head when there is one and allocates otherwise; either way every field is
      // overwritten below.
      SavedState frame = _framePool;
      if (frame != null)
      {
        _framePool = frame.Next;
      }
      else
      {
        frame = new SavedState();
      }
      frame.Next = _frameStack;
      frame.Element = element;
      frame.Matrix = _transform;
      frame.ViewportWidth = _viewportWidth;
      frame.ViewportHeight = _viewportHeight;
      frame.FontSizeUnits = _sizeUnits;
      frame.FontSize = _emSize;
      frame.TransformDirty = _updates;

      _frameStack = frame;
      // Clearing the flag means that a pop with no ApplyTransform in between leaves the graphics
      // transform alone, because it still equals the saved matrix.
      _updates = false;
    }
    internal void PopState()
    {
      // Must follow a matching PushState, in last-in-first-out order. Example: push A,
      // ApplyTransform sets the flag, push B saves true and clears it. Popping B writes nothing
      // and restores true, and popping A then writes A's saved matrix to the graphics.
      SavedState frame = _frameStack;
      _frameStack = frame.Next;
      _transform = frame.Matrix;
      if (_updates)
      {
        _graphics.Transform = _transform.ToMatrix3x2();
      }
      _viewportWidth = frame.ViewportWidth;
      _viewportHeight = frame.ViewportHeight;
      _sizeUnits = frame.FontSizeUnits;
      _emSize = frame.FontSize;
      _updates = frame.TransformDirty;

      // The frame goes back to the head of the pool; FindState never sees it, because it walks
      // only _frameStack.
      frame.Next = _framePool;
      _framePool = frame;
    }
    internal SavedState FindState(SvgElement element)
    {
      // Compares by reference identity from the innermost frame outward. If one element was pushed
      // more than once, its innermost frame is returned; null means the element is not on the
      // stack.
      for (SavedState frame = _frameStack; frame != null; frame = frame.Next)
      {
        if (ReferenceEquals(frame.Element, element))
        {
          return frame;
        }
      }
      return null;
    }

    public void ApplyTransform(Matrix value)
    {
      _transform = value;
      _graphics.Transform = value.ToMatrix3x2();
      _updates = true;
    }
    public void Translate(float width, float height)
    {
      _viewportWidth = width;
      _viewportHeight = height;
    }
    public void SetLength(SvgLength l)
    {
      var units = l.Units;
      var buf = false;
      // Units ordered at or after XXSmall are treated as size keywords or as Larger/Smaller steps;
      // lower values go straight to the numeric path below.
      if (units >= GrapeCity.Documents.Svg.SvgLengthUnits.XXSmall)
      {
        switch (units)
        {
          // Larger moves the stored keyword up one step, for example Small to Medium. If the
          // current size is XXLarge or is not a keyword (such as Number), buf is reset and the
          // length is resolved numerically below.
          case GrapeCity.Documents.Svg.SvgLengthUnits.Larger:
            buf = true;
            switch (_sizeUnits)
            {
              case GrapeCity.Documents.Svg.SvgLengthUnits.XXSmall: _sizeUnits = GrapeCity.Documents.Svg.SvgLengthUnits.XSmall; break;
              case GrapeCity.Documents.Svg.SvgLengthUnits.XSmall: _sizeUnits = GrapeCity.Documents.Svg.SvgLengthUnits.Small; break;
              case GrapeCity.Documents.Svg.SvgLengthUnits.Small: _sizeUnits = GrapeCity.Documents.Svg.SvgLengthUnits.Medium; break;
              case GrapeCity.Documents.Svg.SvgLengthUnits.Medium: _sizeUnits = GrapeCity.Documents.Svg.SvgLengthUnits.Large; break;
              case GrapeCity.Documents.Svg.SvgLengthUnits.Large: _sizeUnits = GrapeCity.Documents.Svg.SvgLengthUnits.XLarge; break;
              case GrapeCity.Documents.Svg.SvgLengthUnits.XLarge: _sizeUnits = GrapeCity.Documents.Svg.SvgLengthUnits.XXLarge; break;
              default: buf = false; break;
            }
            break;
          // Smaller is the mirror case: XLarge becomes Large, and XXSmall or a non-keyword current
          // size falls back to the numeric path.
          case GrapeCity.Documents.Svg.SvgLengthUnits.Smaller:
            buf = true;
            switch (_sizeUnits)
            {
              case GrapeCity.Documents.Svg.SvgLengthUnits.XXLarge: _sizeUnits = GrapeCity.Documents.Svg.SvgLengthUnits.XLarge; break;
              case GrapeCity.Documents.Svg.SvgLengthUnits.XLarge: _sizeUnits = GrapeCity.Documents.Svg.SvgLengthUnits.Large; break;
              case GrapeCity.Documents.Svg.SvgLengthUnits.Large: _sizeUnits = GrapeCity.Documents.Svg.SvgLengthUnits.Medium; break;
              case GrapeCity.Documents.Svg.SvgLengthUnits.Medium: _sizeUnits = GrapeCity.Documents.Svg.SvgLengthUnits.Small; break;
              case GrapeCity.Documents.Svg.SvgLengthUnits.Small: _sizeUnits = GrapeCity.Documents.Svg.SvgLengthUnits.XSmall; break;
              case GrapeCity.Documents.Svg.SvgLengthUnits.XSmall: _sizeUnits = GrapeCity.Documents.Svg.SvgLengthUnits.XXSmall; break;
              default: buf = false; break;
            }
            break;
          // Any other keyword is stored as is, and _emSize is left unchanged.
          default:
            _sizeUnits = units;
            buf = true;
            break;
        }
      }
      // Numeric fallback: the value from l.a becomes _emSize and the units revert to Number, so a
      // later Larger or Smaller also lands here.
      if (!buf)
      {
        _emSize = l.a(this, SvgPaintType2.d);
        _sizeUnits = GrapeCity.Documents.Svg.SvgLengthUnits.Number;
      }
    }

    public IDisposable PushClip(RectangleF r)
    {
      return _graphics.PushClip(r);
    }
  }
}
