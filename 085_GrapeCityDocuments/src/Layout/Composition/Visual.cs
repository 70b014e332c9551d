using System;
using System.Drawing;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Imaging.Localization;
using GrapeCity.Documents.Layout.Composition.Helpers;

namespace GrapeCity.Documents.Layout.Composition
{
  /// <summary>
  /// Represents a visual element.
  /// </summary>
  public class Visual : Space
  {
    // Points.
    private PointF[] points;
    // Width.
    private float m_width;
    // Height.
    private float m_height;
    // Visibility.
    private bool m_visible;
    // Visual above.
    private Visual m_above;
    // Visual below.
    private Visual m_below;
    // Action that draws the visual.
    private Action<GcGraphics, Visual> m_drawAction;
    // Contour.
    private Contour m_contour;
    // Anchor points.
    private AnchorPoint[] m_anchorPoints;

    // Creates the visual for a view.
    internal Visual(Layer layer, bool isRegiddled)
      : base(layer, -1, isRegiddled)
    {
      // The id -1 passed to the base marks a visual that has not been allocated a space id.
      layer.AllocateVisual(this);
      m_visible = true;
    }

    // Creates the visual.
    internal Visual(Layer layer, int id, bool isRegiddled)
      : base(layer, id, isRegiddled)
    {
      // The space is allocated under the given id before the visual is linked into the layer.
      Allocate(id);
      layer.AllocateVisual(this);
      m_visible = true;
    }

    /// <summary>
    /// Gets the visual above.
    /// </summary>
    public Visual VisualAbove { get => m_above; internal set => m_above = value; }

    /// <summary>
    /// Gets the visual below.
    /// </summary>
    public Visual VisualBelow { get => m_below; internal set => m_below = value; }

    /// <summary>
    /// Gets or sets an action used to draw the visual.
    /// </summary>
    public Action<GcGraphics, Visual> Draw { get => m_drawAction; set => m_drawAction = value; }

    /// <summary>
    /// Gets or sets the visibility of the visual.
    /// </summary>
    public bool Visible { get => m_visible; set => m_visible = value; }

    /// <summary>
    /// Gets or sets the polygonal contour.
    /// The contour and the anchor point list must not be set both.
    /// </summary>
    public Contour Contour { get => m_contour; set => m_contour = value; }

    /// <summary>
    /// Gets or sets the collection of anchor points.
    /// The contour and the anchor point list must not be set both.
    /// </summary>
    public AnchorPoint[] AnchorPoints { get => m_anchorPoints; set => m_anchorPoints = value; }

    /// <summary>
    /// Gets the collection of points.
    /// </summary>
    public PointF[] Points => points;

    /// <summary>
    /// Gets the width of rectangular area under the visual.
    /// </summary>
    public float Width => m_width;

    /// <summary>
    /// Gets the height of rectangular area under the visual.
    /// </summary>
    public float Height => m_height;

    /// <summary>
    /// Gets the rectangular area of the visual.
    /// </summary>
    public RectangleF AsRectF() => new RectangleF(0, 0, m_width, m_height);

    /// <summary>
    /// Detaches the visual.
    /// </summary>
    public override void Detach()
    {
      var layer = Layer;
      if(layer != null)
      {
        // When this is the top visual, the layer's top moves down to the one below; the same
        // applies to the bottom below. Both ends update when it is the only visual.
        if(m_above == null)
          layer.TopVisual = m_below;
        else
          m_above.VisualBelow = m_below;

        if(m_below == null)
          layer.BottomVisual = m_above;
        else
          m_below.VisualAbove = m_above;

        base.Detach();
      }
    }

    /// <summary>
    /// Sends the visual down the hierarchy.
    /// </summary>
    public void SendToBack()
    {
      ValidateNotDetached();

      // A visual that is already at the bottom is left unchanged.
      if(m_below != null)
      {
        if(m_above != null)
        {
          m_below.VisualAbove = m_above;
          m_above.VisualBelow = m_below;
        }
        else
        {
          // This visual was the top, so the one below it becomes the new top.
          Layer.TopVisual = m_below;
          m_below.VisualAbove = null;
        }

        m_above = Layer.BottomVisual;
        Layer.BottomVisual = this;

        // m_above cannot be null here: a non-null m_below means the layer holds at least one other
        // visual.
        m_above.VisualBelow = this;
        m_below = null;
      }
    }

    /// <summary>
    /// Brings the visual and raises it in the hierarchy.
    /// </summary>
    public void BringToFront()
    {
      ValidateNotDetached();

      // A visual already at the top is left unchanged.
      if(m_above != null)
      {
        if(m_below != null)
        {
          m_above.VisualBelow = m_below;
          m_below.VisualAbove = m_above;
        }
        else
        {
          Layer.BottomVisual = m_above;
          m_above.VisualBelow = null;
        }

        m_below = Layer.TopVisual;
        Layer.TopVisual = this;

        m_below.VisualAbove = this;
        m_above = null;
      }
    }

    /// <summary>
    /// Moves the visual above the given one.
    /// </summary>
    /// <param name="visual">Visual above which to move.</param>
    public void MoveAbove(Visual visual)
    {
      if(visual == null)
        throw new ArgumentNullException(nameof(visual));

      ValidateNotDetached();

      // Both visuals must belong to the same layer, since the links and the top/bottom ends are
      // per layer.
      if(visual == this || visual.Layer != Layer)
        throw new ArgumentException(Strings.L_WrongVisualToMove, nameof(visual));

      // Already directly above the target, so no relinking is needed.
      if(visual.VisualAbove != this)
      {
        // Unlink self.
        if(m_above == null)
        {
          // Being the top with another visual present, m_below is not null here.
          Layer.TopVisual = m_below;
          m_below.VisualAbove = null;
        }
        else if(m_below == null)
        {
          Layer.BottomVisual = m_above;
          m_above.VisualBelow = null;
        }
        else
        {
          m_above.VisualBelow = m_below;
          m_below.VisualAbove = m_above;
        }

        // Link to the visual.
        m_below = visual;
        // Inserts between the target and whatever was above it; if the target was the top, this
        // visual becomes the new top.
        m_above = visual.VisualAbove;

        if(m_above != null)
          m_above.VisualBelow = this;
        else
          Layer.TopVisual = this;

        visual.VisualAbove = this;
      }
    }

    /// <summary>
    /// Moves the visual below the given one.
    /// </summary>
    /// <param name="visual">Visual below which to move.</param>
    public void MoveBelow(Visual visual)
    {
      if(visual == null)
        throw new ArgumentNullException(nameof(visual));

      ValidateNotDetached();

      if(visual == this || visual.Layer != Layer)
        throw new ArgumentException(Strings.L_WrongVisualToMove, nameof(visual));

      // Already directly below the target, so no relinking is needed.
      if(visual.VisualBelow != this)
      {
        // Unlink self.
        if(m_above == null)
        {
          Layer.TopVisual = m_below;
          m_below.VisualAbove = null;
        }
        else if(m_below == null)
        {
          Layer.BottomVisual = m_above;
          m_above.VisualBelow = null;
        }
        else
        {
          m_above.VisualBelow = m_below;
          m_below.VisualAbove = m_above;
        }

        // Link to the visual.
        m_above = visual;
        // Inserts between the target and whatever was below it; if the target was the bottom, this
        // visual becomes the new bottom.
        m_below = visual.VisualBelow;

        if(m_below != null)
          m_below.VisualAbove = this;
        else
          Layer.BottomVisual = this;

        visual.VisualBelow = this;
      }
    }

    // Draws visual.
    internal void RenderVisual(GcGraphics g)
    {
      var draw = Draw;
      // A visual with no draw action is skipped entirely, so its points and size are not refreshed
      // either.
      if (draw == null)
        return;

      var layoutRect = LayoutRect;
      var anchorPoints = AnchorPoints;
      var contour = Contour;

      // Sets points for visual.
      if(contour != null)
      {
        // Contour and anchor points are mutually exclusive; setting both fails only when the
        // visual is drawn or its geometry is updated.
        if(anchorPoints != null)
          throw new Exception(Strings.L_GcUtils_BothContourAndAnchorPoints);

        // Without a layout rectangle, points are mapped to the whole view; otherwise they are
        // mapped to the rectangle.
        if(layoutRect == null)
          points = contour.MapToView(Layer.View.LayoutView);
        else
          points = contour.MapToRect(layoutRect);
      }
      else if(anchorPoints != null)
      {
        int n = anchorPoints.Length;
        var ap = new PointF[n];

        if(layoutRect == null)
        {
          var lv = Layer.View.LayoutView;
          for(int i = 0; i<n; i++)
            ap[i] = anchorPoints[i].MapToView(lv);
        }
        else
        {
          for(int i = 0; i<n; i++)
            ap[i] = anchorPoints[i].MapToRect(layoutRect);
        }

        points = ap;
      }

      // Sets transform for the visual.
      if(layoutRect == null)
      {
        var layer = Layer.View;
        // Without a layout rectangle the visual uses the view's combined transform and takes its
        // size from the view.
        g.Transform = layer.CombinedTransform;
        var lv = layer.LayoutView;
        m_width = lv.Width;
        m_height = lv.Height;
      }
      else
      {
        // The rectangle's transform is composed with the surface base transform, matching how
        // View.DoTransform composes a view.
        g.Transform = layoutRect.Transform.Multiply(Layer.Surface.BaseTransformValue);
        m_width = layoutRect.Width;
        m_height = layoutRect.Height;
      }

      draw(g, this);
    }

    // Updates points and size of visual.
    internal void UpdateGeometry(LayoutView lv)
    {
      var anchorPoints = AnchorPoints;
      var contour = Contour;
      var layoutRect = LayoutRect;

      // Sets points for visual.
      if (contour != null)
      {
        // Same exclusivity rule as in RenderVisual.
        if (anchorPoints != null)
          throw new Exception(Strings.L_GcUtils_BothContourAndAnchorPoints);

        // Without a layout rectangle, points are mapped to the given view; otherwise they are
        // mapped to the rectangle.
        if (layoutRect == null)
          points = contour.MapToView(lv);
        else
          points = contour.MapToRect(layoutRect);
      }
      else if (anchorPoints != null)
      {
        int n = anchorPoints.Length;
        var ap = new PointF[n];

        if (layoutRect == null)
        {
          for (int i = 0; i < n; i++)
            ap[i] = anchorPoints[i].MapToView(lv);
        }
        else
        {
          for (int i = 0; i < n; i++)
            ap[i] = anchorPoints[i].MapToRect(layoutRect);
        }

        points = ap;
      }

      if(layoutRect == null)
      {
        m_width = lv.Width;
        m_height = lv.Height;
      }
      else
      {
        m_width = layoutRect.Width;
        m_height = layoutRect.Height;
      }
    }
  }
}
