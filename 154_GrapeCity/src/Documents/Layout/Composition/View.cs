/*
 * Wraps a LayoutView created by the surface's layout host and adds composition state: a table of
 * spaces keyed by integer id, plus a cached device transform. A view built from a surface
 * registers with it and is positioned absolutely. A view built from a base layer has its layout
 * view positioned relative to that layer's view. The chaining transform methods edit whichever of
 * the two transforms applies, refuse to run once the view is detached, and return the view. Render
 * refreshes the cached transform, which EnsureAttached exposes.
 */
using System.Collections.Generic;
using System.Numerics;
using GrapeCity.Documents.Drawing;
using Matrix = GrapeCity.Documents.Common.Matrix;

namespace GrapeCity.Documents.Layout.Composition
{
  internal class View : Layer
  {
    #region .ctor
    internal View(Surface surface, float width, float height)
      : base(surface)
    {
      if (surface == null)
        throw new System.ArgumentNullException(nameof(surface));

      surface.AddView(this);
      _layoutView = surface.LayoutHost.CreateView(width, height, Matrix.Identity, this);
      View = this;
    }

    /// <summary>
    /// The layout view starts with an identity transform relative to the base layer's view, so it
    /// initially coincides with that view.
    /// </summary>
    internal View(Layer baseLayer, float width, float height)
      : base(baseLayer)
    {
      _layoutView = Surface.LayoutHost.CreateView(width, height, Matrix.Identity, this);
      _layoutView.SetRelativeTransform(baseLayer.View.LayoutView, Matrix.Identity);
      View = this;
    }
    #endregion .ctor

    #region public

    public LayoutView LayoutView => _layoutView;

    /// <summary>
    /// The transform is absolute for a root view and relative to the base layer's view otherwise.
    /// Every transform setter below follows the same split.
    /// </summary>
    public Matrix Transform => BaseLayer == null ? 
      _layoutView.Transform : _layoutView.RelativeTransform;

    public float Width => _layoutView.Width;

    public float Height => _layoutView.Height;

    /// <summary>
    /// Returns null when no space has this id.
    /// </summary>
    public Space GetSpace(int id)
    {
      _spaces.TryGetValue(id, out var space);
      return space;
    }

    public override void Detach()
    {
      // A second call returns at once. Spaces are detached from this view before the table is
      // cleared and the layout view leaves its host.
      if (IsDetached) return;
      base.Detach();
      foreach (var p in _spaces)
        p.Value.DetachFromView();
      _spaces.Clear();
      _layoutView.DetachFromHost();
    }

    public void SetTransform(Matrix transform)
    {
      if (transform == null) throw new System.ArgumentNullException(nameof(transform));
      checkDetached();

      if (BaseLayer != null)
        _layoutView.SetRelativeTransform(BaseLayer.View.LayoutView, transform);
      else
        _layoutView.Transform = transform;
    }

    public View ResetTransform()
    {
      checkDetached();

      if (BaseLayer != null)
        _layoutView.SetRelativeTransform(BaseLayer.View.LayoutView, Matrix.Identity);
      else
        _layoutView.Transform = Matrix.Identity;

      return this;
    }

    public View Translate(float xPosition, float yPosition)
    {
      checkDetached();

      if (BaseLayer != null)
        _layoutView.SetRelativeTransform(BaseLayer.View.LayoutView, 
          _layoutView.RelativeTransform.Translate(xPosition, yPosition));
      else
        _layoutView.Transform = _layoutView.Transform.Translate(xPosition, yPosition);

      return this;
    }
    public View Scale(float scaleFactor)
    {
      checkDetached();

      if (BaseLayer != null)
        _layoutView.SetRelativeTransform(BaseLayer.View.LayoutView,
          _layoutView.RelativeTransform.Scale(scaleFactor));
      else
        _layoutView.Transform = _layoutView.Transform.Scale(scaleFactor);

      return this;
    }

    public View Scale(float xScaleFactor, float yScaleFactor)
    {
      checkDetached();

      if (BaseLayer != null)
        _layoutView.SetRelativeTransform(BaseLayer.View.LayoutView,
          _layoutView.RelativeTransform.Scale(xScaleFactor, yScaleFactor));
      else
        _layoutView.Transform = _layoutView.Transform.Scale(xScaleFactor, yScaleFactor);

      return this;
    }

    public View Rotate(float degrees)
    {
      checkDetached();

      // Converts degrees to radians (π/180); for example, 90 becomes about 1.5708.
      degrees *= 0.017453292f;

      if (BaseLayer != null)
        _layoutView.SetRelativeTransform(BaseLayer.View.LayoutView,
          _layoutView.RelativeTransform.Rotate(degrees));
      else
        _layoutView.Transform = _layoutView.Transform.Rotate(degrees);

      return this;
    }
    public View Skew(float degreesX, float degreesY)
    {
      checkDetached();

      degreesX *= 0.017453292f;
      degreesY *= 0.017453292f;

      if (BaseLayer != null)
        _layoutView.SetRelativeTransform(BaseLayer.View.LayoutView,
          _layoutView.RelativeTransform.Skew(degreesX, degreesY));
      else
        _layoutView.Transform = _layoutView.Transform.Skew(degreesX, degreesY);

      return this;
    }

    #endregion public

    #region internal

    /// <summary>
    /// Holds the value computed by the last Render, or identity before any render.
    /// </summary>
    internal Matrix3x2 EnsureAttached => _transform;

    /// <summary>
    /// Auto-assigned ids count down from -1 (-1, -2, ...), so they stay negative. Dictionary.Add
    /// throws if the id is already present, including one supplied earlier through AddSpaceWithId.
    /// </summary>
    internal override int AddSpace(Space space)
    {
      _spaces.Add(--_spaceCounter, space);
      return _spaceCounter;
    }

    internal override void AddSpaceWithId(Space space, int id)
    {
      _spaces.Add(id, space);
    }

    internal override Space RemoveSpace(int id)
    {
      // An unknown id removes nothing and returns null.
      if (_spaces.TryGetValue(id, out var space))
        _spaces.Remove(id);
      return space;
    }

    internal override void Render(GcGraphics g)
    {
      // The layout transform is combined with the surface's device transform before base rendering
      // runs, so anything reading EnsureAttached during it gets the current value.
      _transform = _layoutView.Transform.Multiply(Surface.DeviceTransform);
      base.Render(g);
    }

    #endregion internal

    #region private
    private readonly LayoutView _layoutView;
    private int _spaceCounter = 0;
    private readonly Dictionary<int, Space> _spaces = new Dictionary<int, Space>();
    private Matrix3x2 _transform = Matrix3x2.Identity;
    #endregion private

  }
}
