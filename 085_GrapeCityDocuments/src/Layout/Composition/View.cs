using System;
using System.Collections.Generic;
using System.Numerics;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Imaging;
using System.Diagnostics.CodeAnalysis;
using GrapeCity.Documents.Imaging.Localization;
using GrapeCity.Documents.Layout.Composition.Helpers;
using GrapeCity.Documents.Text;
using Matrix = GrapeCity.Documents.Common.Matrix;

namespace GrapeCity.Documents.Layout.Composition
{
  /// <summary>
  /// Represents a rectangular area on the surface.
  /// </summary>
  public class View : Layer
  {
    // Layout view.
    private readonly LayoutView layoutView;
    // Dictionary of spaces.
    private readonly Dictionary<int, Space> spaces = new Dictionary<int, Space>();

    // View transform.
    private Matrix3x2 viewTransform = Matrix3x2.Identity;

    // Id of newly added space.
    private int newSpaceId;

    // Creates the view.
    internal View(Surface surface, float width, float height)
      : base(surface)
    {
      if(surface == null)
        throw new ArgumentNullException(nameof(surface));

      // The view is linked into the surface's stack before its layout view is created.
      surface.AddView(this);
      layoutView = surface.LayoutHost.CreateView(width, height, Matrix.Identity, this);
      this. View = this;
    }

    // Creates the view
    internal View(Layer layer, float width, float height)
      : base(layer)
    {
      layoutView = Surface.LayoutHost.CreateView(width, height, Matrix.Identity, this);
      // A view built on another layer starts at identity relative to that layer's view, so it
      // follows the base view's transform.
      layoutView.SetRelativeTransform(layer.View.LayoutView, Matrix.Identity);
      this.View = this;
    }

    /// <summary>
    /// Gets the layout view.
    /// </summary>
    public LayoutView LayoutView => layoutView;

    /// <summary>
    /// Gets the transformation matrix of the view.
    /// If the view has a base layer, the matrix is relative to the view of the base layer.
    /// </summary>
    public Matrix Transform =>
        BaseLayer == null ?
        layoutView.Transform :
        layoutView.RelativeTransform;

    /// <summary>
    /// Gets the view width.
    /// </summary>
    public float Width => layoutView.Width;

    /// <summary>
    /// Gets the view height.
    /// </summary>
    public float Height => layoutView.Height;

    /// <summary>
    /// Gets a space with the given ID.
    /// </summary>
    public Space GetSpace(int id)
    {
      // An unknown id yields null rather than throwing.
      spaces.TryGetValue(id, out Space result);
      return result;
    }

    /// <summary>
    /// Detaches the layer.
    /// </summary>
    public override void Detach()
    {
      // Detach is idempotent; spaces are deallocated before the dictionary is cleared so none is
      // left pointing at this view.
      if(!IsDetached)
      {
        base.Detach();

        foreach(var pair in spaces)
          pair.Value.Deallocate();
        spaces.Clear();

        layoutView.DetachFromHost();
      }
    }

    /// <summary>
    /// Sets the transformation matrix of the view.
    /// If the view has a base layer, the matrix is set relative to the view of the base layer;
    /// otherwise, it is set as the transformation matrix of the view itself.
    /// </summary>
    /// <param name="transform">The transformation matrix.</param>
    public void SetTransform(Matrix transform)
    {
      if(transform == null)
        throw new ArgumentNullException(nameof(transform));

      ValidateNotDetached();

      // With a base layer the matrix is relative to the base view, so moving the base view moves
      // this one too.
      if(BaseLayer != null)
        layoutView.SetRelativeTransform(BaseLayer.View.LayoutView, transform);
      else
        layoutView.Transform = transform;
    }

    /// <summary>
    /// Resets the transformation matrix of the view to the identity matrix
    /// (relative to the view of the base layer, if there is one).
    /// </summary>
    public View ResetTransform()
    {
      ValidateNotDetached();

      if(BaseLayer != null)
        layoutView.SetRelativeTransform(BaseLayer.View.LayoutView, Matrix.Identity);
      else
        layoutView.Transform = Matrix.Identity;

      return this;
    }

    /// <summary>
    /// Adds a translation to the transformation matrix of the view
    /// (relative to the view of the base layer, if there is one).
    /// </summary>
    /// <param name="xPosition">The specified amount of horizontal translation in pixels.</param>
    /// <param name="yPosition">The specified amount of vertical translation in pixels.</param>
    public View Translate(float xPosition, float yPosition)
    {
      ValidateNotDetached();

      if(BaseLayer != null)
        layoutView.SetRelativeTransform(BaseLayer.View.LayoutView,
          layoutView.RelativeTransform.Translate(xPosition, yPosition));
      else
        layoutView.Transform = layoutView.Transform.Translate(xPosition, yPosition);

      return this;
    }

    /// <summary>
    /// Adds a uniform scaling to the transformation matrix of the view
    /// (relative to the view of the base layer, if there is one).
    /// </summary>
    /// <param name="scaleFactor">The scaling factor in both dimensions.</param>
    public View Scale(float scaleFactor)
    {
      ValidateNotDetached();

      if(BaseLayer != null)
        layoutView.SetRelativeTransform(BaseLayer.View.LayoutView, layoutView.RelativeTransform.Scale(scaleFactor));
      else
        layoutView.Transform = layoutView.Transform.Scale(scaleFactor);

      return this;
    }

    /// <summary>
    /// Adds horizontal and vertical scaling to the transformation matrix of the view
    /// (relative to the view of the base layer, if there is one).
    /// </summary>
    /// <param name="xScaleFactor">The horizontal scaling factor.</param>
    /// <param name="yScaleFactor">The vertical scaling factor.</param>
    public View Scale(float xScaleFactor, float yScaleFactor)
    {
      ValidateNotDetached();

      if(BaseLayer != null)
        layoutView.SetRelativeTransform(BaseLayer.View.LayoutView, layoutView.RelativeTransform.Scale(xScaleFactor, yScaleFactor));
      else
        layoutView.Transform = layoutView.Transform.Scale(xScaleFactor, yScaleFactor);

      return this;
    }

    /// <summary>
    /// Adds a rotation to the transformation matrix of the view
    /// (relative to the view of the base layer, if there is one).
    /// </summary>
    /// <param name="degrees">Clockwise angle in degrees.</param>
    public View Rotate(float degrees)
    {
      ValidateNotDetached();

      // Degrees to radians: pi / 180; for example 90 degrees becomes about 1.5708.
      const float rotate = 0.017453292f;
      degrees *= rotate;

      if(BaseLayer != null)
        layoutView.SetRelativeTransform(BaseLayer.View.LayoutView, layoutView.RelativeTransform.Rotate(degrees));
      else
        layoutView.Transform = layoutView.Transform.Rotate(degrees);

      return this;
    }

    /// <summary>
    /// Adds a skew to the transformation matrix of the view
    /// (relative to the view of the base layer, if there is one).
    /// </summary>
    /// <param name="degreesX">Counterclockwise angle in the x-dircection in degrees.</param>
    /// <param name="degreesY">Counterclockwise angle in the y-dircection in degrees.</param>
    public View Skew(float degreesX, float degreesY)
    {
      ValidateNotDetached();

      const float skew = 0.017453292f;
      degreesX *= skew;
      degreesY *= skew;

      if(BaseLayer != null)
        layoutView.SetRelativeTransform(BaseLayer.View.LayoutView, layoutView.RelativeTransform.Skew(degreesX, degreesY));
      else
        layoutView.Transform = layoutView.Transform.Skew(degreesX, degreesY);

      return this;
    }

    // Transformation matrix.
    internal Matrix3x2 CombinedTransform => viewTransform;

    // Allocates a space.
    internal override int AllocateSpace(Space space)
    {
      // Allocated ids count down from -1 (-1, -2, ...), which keeps them apart from the
      // non-negative ids passed to AllocateApparatus; a duplicate id there makes Dictionary.Add
      // throw.
      spaces.Add(--newSpaceId, space);
      return newSpaceId;
    }

    // Adds alreay allocated space.
    internal override void AllocateApparatus(Space space, int id)
    {
      spaces.Add(id, space);
    }

    // Deallocates  a space.
    internal override Space DeallocateApparatus(int id)
    {
      // Returns null when the id is not present, leaving the dictionary unchanged.
      if(spaces.TryGetValue(id, out var space))
        spaces.Remove(id);
      return space;
    }

    // Draws the view
    internal override void DoTransform(GcGraphics gc)
    {
      // The combined matrix is the layout transform followed by the surface base transform, and is
      // refreshed on every render before the layer draws its visuals.
      viewTransform = layoutView.Transform.Multiply(Surface.BaseTransformValue);

      base.DoTransform(gc);
    }
  }
}
