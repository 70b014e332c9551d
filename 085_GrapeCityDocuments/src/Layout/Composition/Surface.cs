using System;
using System.Numerics;
using GrapeCity.Documents.Drawing;

namespace GrapeCity.Documents.Layout.Composition
{
  /// <summary>
  /// Represents a drawing surface composed of Views.
  /// </summary>
  public class Surface
  {
    // Host of the surface.
    private readonly LayoutHost host;
    // Cached transform matrix between host coordinates and surface coordinates.
    private Matrix3x2 surfaceTransform = Matrix3x2.Identity;
    // Top layer.
    private Layer topLayer;
    // Bottom layer.
    private Layer bottomLayer;
    // Name.
    private string m_name;
    // Tag.
    private object m_tag;

    /// <summary>
    /// Creates a new instance of the class <b>Surface</b>.
    /// </summary>
    public Surface()
    {
      host = new LayoutHost(this);
    }

    /// <summary>
    /// Gets the host of the <see cref="Surface"/>.
    /// </summary>
    public LayoutHost LayoutHost => host;

    /// <summary>
    /// Gets or sets the name.
    /// </summary>
    public string Name { get => m_name; set => m_name = value; }

    /// <summary>
    /// True if should throw if one of the views does not fit inside and does not clip content,
    /// false if should ignore warnings. Default is false.
    /// </summary>
    public bool ThrowIfNotFit
    {
      get => host.ThrowIfNotFit;
      set => host.ThrowIfNotFit = value;
    }

    /// <summary>
    /// Gets the top layer.
    /// </summary>
    public Layer TopLayer { get => topLayer; internal set => topLayer = value; }

    /// <summary>
    /// Gets the bottom layer.
    /// </summary>
    public Layer BottomLayer { get => bottomLayer; internal set => bottomLayer = value; }

    /// <summary>
    /// Returns the matrix which transforms the drawing commands (in the bottom left corner flipped coordinates) to the canvas coordinates.
    /// The resulting matrix is valid only while the surface is rendered.
    /// </summary>
    public Matrix3x2 BaseTransform => surfaceTransform;

    /// <summary>
    /// Gets or sets an arbitrary object associated with the control.
    /// </summary>
    public object Tag { get => m_tag; set => m_tag = value; }

    /// <summary>
    /// Creates a new view on the surface.
    /// </summary>
    /// <param name="width">The width of the view.</param>
    /// <param name="height">The height of the view.</param>
    /// <returns>Returns a new view on the surface.</returns>
    public View CreateView(float width, float height)
    {
      return new View(this, width, height);
    }

    /// <summary>
    /// Creates a new view on the surface.
    /// </summary>
    /// <param name="width">The width of the view.</param>
    /// <param name="height">The height of the view.</param>
    /// <param name="draw">Draws the visuals.</param>
    /// <returns>Returns a new view on the surface.</returns>
    public View CreateView(float width, float height, Action<GcGraphics, Layer> draw)
    {
      return new View(this, width, height)
      {
        Draw = draw
      };
    }

    /// <summary>
    /// Gets all the views on the surface.
    /// </summary>
    /// <returns>All the views on the surface.</returns>
    public View[] GetViews()
    {
      // The views form a doubly linked list from BottomLayer up through LayerAbove, so they are
      // counted first to size the array exactly.
      int count = 0;
      Layer span = bottomLayer;

      while(span != null)
      {
        count++;
        span = span.LayerAbove;
      }

      var views = new View[count];
      span = bottomLayer;

      for(int i = 0; i < count; i++)
      {
        // The cast assumes every layer in the chain is a View; AddView is the only place shown
        // that links layers into it.
        views[i] = (View)span;
        span = span.LayerAbove;
      }

      return views;
    }

    /// <summary>
    /// Lays out all the views on the surface.
    /// </summary>
    /// <returns>True if something was changed, false otherwise.</returns>
    public bool PerformLayout()
    {
      return host.PerformLayout();
    }

    /// <summary>
    /// Renders the surface in the top left corner.
    /// </summary>
    /// <param name="graphics">The graphics context.</param>
    /// <returns>True if was rendered since something was changed, false if wasn't rendered.</returns>
    public bool Render(GcGraphics graphics)
    {
      if(graphics == null)
        throw new ArgumentNullException(nameof(graphics));

      // Drawing happens only when layout reports a change, so a call on an unchanged surface draws
      // nothing and returns false.
      if(host.PerformLayout())
      {
        // The caller's transform is captured so each view can compose its own matrix onto it in
        // DoTransform.
        surfaceTransform = graphics.Transform;
        var view = bottomLayer;
        // Views are drawn from bottom to top, so later (upper) views paint over earlier ones;
        // hidden views are skipped but stay in the chain.
        while(view != null)
        {
          if(view.Visible)
            view.DoTransform(graphics);
          view = view.LayerAbove;
        }
        // The caller's transform is restored after the views have changed it.
        graphics.Transform = surfaceTransform;

        // BaseTransform is reset to identity, which is why it holds a meaningful value only while
        // rendering is in progress.
        surfaceTransform = Matrix3x2.Identity;
        return true;
      }

      return false;
    }

    // Converts to string.
    public override string ToString()
    {
      if(!string.IsNullOrEmpty(Name))
        return "<" + GetType().Name + ">: " + Name;
      return "<" + GetType().Name + ">";
    }

    // Transform of surface.
    internal Matrix3x2 BaseTransformValue => surfaceTransform;

    // Adds a view on top.
    internal void AddView(View view)
    {
      // An empty surface has neither end set; the first view becomes both top and bottom.
      if(topLayer == null)
      {
        topLayer = view;
        bottomLayer = view;
      }
      else
      {
        // A new view is always linked above the current top, so creation order is the initial
        // drawing order.
        view.LayerBelow = topLayer;
        topLayer.LayerAbove = view;
        topLayer = view;
      }
    }
  }
}
