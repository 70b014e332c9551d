/*
 * Represents a drawable item in a layer. It is linked into a doubly linked stacking list through
 * _above and _below, whose ends are the layer's TopVisual and BottomVisual. The reordering methods
 * unlink the visual and splice it back in at the new position, updating neighbours and the layer's
 * ends. When drawn, the visual maps its Contour or AnchorPoints into view or rectangle
 * coordinates, records its size, sets the graphics transform and calls the Draw callback with
 * itself. AssertAttached performs the same point and size computation against a given layout view
 * without drawing.
 */
using System.Drawing;
using GrapeCity.Documents.Drawing;
using Strings = GrapeCity.Documents.Imaging.Localization.Strings;

namespace GrapeCity.Documents.Layout.Composition
{
  internal class Visual : Space
  {
    #region .ctor
    internal Visual(Layer layer, bool isPrimary) : base(layer, -1, isPrimary)
    {
      layer.AddVisual(this);
      _visible = true;
    }

    internal Visual(Layer layer, int id, bool isPrimary) : base(layer, id, isPrimary)
    {
      SetId(id);
      layer.AddVisual(this);
      _visible = true;
    }

    #endregion .ctor

    #region public properties

    public Visual VisualAbove
    {
      get { return _above; }
      internal set { _above = value; }
    }

    public Visual VisualBelow
    {
      get { return _below; }
      internal set { _below = value; }
    }

    public System.Action<GcGraphics, Visual> Draw
    {
      get { return _draw; }
      set { _draw = value; }
    }

    public bool Visible
    {
      get { return _visible; }
      set { _visible = value; }
    }

    public Contour Contour
    {
      get { return _contour; }
      set { _contour = value; }
    }

    public AnchorPoint[] AnchorPoints
    {
      get { return _anchorPoints; }
      set { _anchorPoints = value; }
    }

    public PointF[] Points => _points;

    public float Width => _width;

    public float Height => _height;

    public RectangleF AsRectF() => new RectangleF(0, 0, _width, _height);

    public override void Detach()
    {
      var layer = Layer;
      if (layer == null) return;

      // Neighbours are bridged over this visual. At either end of the list, the layer's TopVisual
      // or BottomVisual moves to the neighbour instead.
      if (_above == null)
        layer.TopVisual = _below;
      else
        _above._below = _below;

      if (_below == null)
        layer.BottomVisual = _above;
      else
        _below._above = _above;

      base.Detach();
    }
    public void SendToBack()
    {
      checkDetached();

      // With nothing below, the visual is already at the bottom and nothing changes. Otherwise at
      // least two visuals exist, so BottomVisual is still non-null after unlinking.
      if (_below != null)
      {
        if (_above != null)
        {
          _below._above = _above;
          _above._below = _below;
        }
        else
        {
          Layer.TopVisual = _below;
          _below._above = null;
        }

        // Splices in beneath the current bottom visual and becomes the new bottom.
        _above = Layer.BottomVisual;
        Layer.BottomVisual = this;
        _above._below = this;
        _below = null;
      }
    }

    public void BringToFront()
    {
      checkDetached();

      // Mirrors SendToBack: nothing changes when the visual is already on top.
      if (_above != null)
      {
        if (_below != null)
        {
          _above._below = _below;
          _below._above = _above;
        }
        else
        {
          Layer.BottomVisual = _above;
          _above._below = null;
        }

        _below = Layer.TopVisual;
        Layer.TopVisual = this;
        _below._above = this;
        _above = null;
      }
    }

    public void MoveAbove(Visual visual)
    {
      if (visual == null) throw new System.ArgumentNullException(nameof(visual));
      checkDetached();

      if (visual == this || visual.Layer != Layer)
        throw new System.ArgumentException(Strings.MoveVisualFailed, nameof(visual));
      // Already directly above the target, so nothing changes.
      if (visual.VisualAbove == this) return;

      // Unlinks first. The target is another visual in the same layer, so this one has at least
      // one neighbour. If the target was directly above, unlinking joins it to this visual's old
      // lower neighbour, and the splice below then places this visual right over it.
      if(_above == null)
      {
        Layer.TopVisual = _below;
        _below._above = null;
      }
      else if (_below == null)
      {
        Layer.BottomVisual = _above;
        _above._below = null;
      }
      else
      {
        _above._below = _below;
        _below._above = _above;
      }

      // Splices between the target and whatever was above it. With nothing above, this visual
      // becomes the layer's top.
      _below = visual;
      _above = visual.VisualAbove;

      if (_above == null) Layer.TopVisual = this; else _above._below = this;

      visual.VisualAbove = this;
    }

    public void MoveBelow(Visual visual)
    {
      if (visual == null) throw new System.ArgumentNullException(nameof(visual));
      checkDetached();

      if (visual == this || visual.Layer != Layer)
        throw new System.ArgumentException(Strings.MoveVisualFailed, nameof(visual));
      // Same steps as MoveAbove with the directions swapped; returns early when the visual is
      // already directly below the target.
      if (visual.VisualBelow == this) return;

      if (_above == null)
      {
        Layer.TopVisual = _below;
        _below._above = null;
      }
      else if (_below == null)
      {
        Layer.BottomVisual = _above;
        _above._below = null;
      }
      else
      {
        _above._below = _below;
        _below._above = _above;
      }

      _above = visual;
      _below = visual.VisualBelow;

      if (_below == null) Layer.BottomVisual = this; else _below._above = this;

      visual.VisualBelow = this;
    }

    #endregion public properties

    #region internal
    internal void DrawVisual(GcGraphics g)
    {
      // Without a Draw callback nothing is computed, and Points, Width and Height keep their
      // previous values.
      var draw = Draw;
      if (draw == null) return;

      var lr = LayoutRect;
      var ap = AnchorPoints;
      var contour = Contour;

      if (contour != null)
      {
        // Contour and AnchorPoints are exclusive; setting both throws.
        if (ap != null)
          throw new System.Exception(Strings.AnchorPointsAndContourSetAtOnce);

        // Without a LayoutRect, points are mapped into the view's layout space; with one, they are
        // mapped into the rectangle.
        if (lr == null)
          _points = contour.MapToView(Layer.View.LayoutView);
        else
          _points = contour.MapToRect(lr);
      }
      else if (ap != null)
      {
        var cnt = ap.Length;
        var points = new PointF[cnt];
        if (lr == null)
        {
          var view = Layer.View.LayoutView;
          for (var i = 0; i < cnt; i++)
            points[i] = ap[i].MapToView(view);
        }
        else
        {
          for (var i = 0; i < cnt; i++)
            points[i] = ap[i].MapToRect(lr);
        }
        _points = points;
      }

      // Without a LayoutRect, the transform is the one View.Render cached (EnsureAttached) and the
      // size is the view's. With one, the rectangle's transform is combined with the device
      // transform and the rectangle's size is used. All of this is set before draw runs, so the
      // callback can read Points, Width, Height and AsRectF.
      if (lr == null)
      {
        var view = Layer.View;
        g.Transform = view.EnsureAttached;
        var vlv = view.LayoutView;
        _width = vlv.Width;
        _height = vlv.Height;
      }
      else
      {
        g.Transform = lr.Transform.Multiply(Layer.Surface.DeviceTransform);
        _width = lr.Width;
        _height = lr.Height;
      }

      draw(g, this);
    }
    /// <summary>
    /// Performs the same point and size computation as DrawVisual against the supplied view, but
    /// never sets a graphics transform and does not need a Draw callback.
    /// </summary>
    internal void AssertAttached(LayoutView view)
    {
      var ap = AnchorPoints;
      var contour = Contour;
      var lr = LayoutRect;
      if (contour != null)
      {
        if (ap != null)
          throw new System.Exception(Strings.AnchorPointsAndContourSetAtOnce);

        if (lr == null)
          _points = contour.MapToView(view);
        else
          _points = contour.MapToRect(lr);
      }
      else if (ap != null)
      {
        var cnt = ap.Length;
        var points = new PointF[cnt];
        for (var i = 0; i < cnt; i++)
          points[i] = lr == null ? ap[i].MapToView(view) : ap[i].MapToRect(lr);
        _points = points;
      }

      if (lr == null)
      {
        _width = view.Width;
        _height = view.Height;
      }
      else
      {
        _width = lr.Width;
        _height = lr.Height;
      }
    }
    #endregion internal

    #region private fields
    private PointF[] _points;
    private float _width, _height;
    private bool _visible;
    /// <summary>
    /// _above points toward the top of the layer's stack and _below toward the bottom; null marks
    /// the respective end.
    /// </summary>
    private Visual _below, _above;
    private System.Action<GcGraphics, Visual> _draw;
    private Contour _contour;
    private AnchorPoint[] _anchorPoints;
    #endregion private fields
  }
}
