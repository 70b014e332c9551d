/*
 * Provides the abstract base for chart devices that project 3D chart geometry onto a 2D output,
 * along with small helpers: color and bounds utilities, hit-area records, a 3D size and a stroke
 * style. All view settings sit in one ViewState struct. Every setter that touches the projection
 * clears its IsValid flag. The next SetPlane or orientation query then checks both regions and
 * calls RebuildTransform before using them. The internal drawing wrappers pass each stroke, fill
 * and text style through the current StyleTranslator, with the PreserveColor flag, before calling
 * the matching abstract primitive. The whole ViewState can be pushed to a stack and restored later
 * through CurrentState and StateScope.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	using TextMeasure = GrapeCity.QuaveRen.Core.Rendering.Charts.TextMeasurement2;
  /// <summary>
  /// Derived devices supply the actual drawing, measuring and projection math through the abstract
  /// members below. This base class keeps the view state and routes styled calls to those members.
  /// </summary>
  internal abstract class ProjectedDeviceBase : DeviceBase
  {
    protected abstract void ApplyAntiAlias(GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.AntiAliasMode mode);
    protected abstract void ApplyAntiAliasSmoothing();
    /// <summary>
    /// Called only from EnsurenvoZo, and only after ValidateRegions has passed. An implementation
    /// can therefore rely on non-empty input and output regions.
    /// </summary>
    protected abstract void RebuildTransform();
    internal abstract RectangleF? ClipBounds { get; set; }
    internal abstract RectangleF ComputeBounds();
    internal abstract void Flush();
    internal abstract void Render(MouseHandler handler);
    internal abstract void Render(MouseHandler handler, DrawParameters drawParams);
    public abstract TextMeasure MeasureText(TextShape text);
    public abstract TextLayout2 MeasureTextEx(string text, PointF anchorPoint, TextStyle2 textStyle);
    /// <summary>
    /// Reached through both Draw overloads. A single shape arrives as a one-element array.
    /// </summary>
    protected abstract void DrawCollection(ICollection collection);
    protected abstract void DrawPolyline(StrokeStyle style, PointF[] polyline, bool isClosed, bool isCentered);
    protected abstract void DrawEllipse(StrokeStyle style, PointF center, float rx, float ry);
    protected abstract void DrawCurve(StrokeStyle lineStyle, float tension, PointF[] pointData);
    protected abstract void FillPolygon(StrokeStyle lineStyle, Backdrop2 fillStyle, PointF[] polygon);
    protected abstract void FillPie(StrokeStyle lineStyle, Backdrop2 fillStyle, PointF center, RectangleF bounds, float height, float startAngle, float sweepAngle, float topRadiusFactor);
    protected abstract void FillRing(StrokeStyle lineStyle, Backdrop2 fillStyle, PointF center, float innerRx, float innerRy, float outerRx, float outerRy, float startAngle, float sweepAngle);
    protected abstract void DrawThickCurve(StrokeStyle lineStyle, Backdrop2 fillStyle, float width, float tension, PointF[] pointData);
    protected abstract void DrawText(TextStyle2 textStyle, PointF anchorPoint, string textValue, StrokeStyle boundStrokeStyle, Backdrop2 boundFillStyle);
    protected abstract void DrawRectangle(StrokeStyle style, Backdrop2 fillStyle, RectangleF bounds, bool isCentered);
    /// <summary>
    /// GetObserverPoint forwards here without calling EnsurenvoZo first. Implementations must cope
    /// with a transform that may not have been rebuilt since the last setting change.
    /// </summary>
    protected abstract GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Vector3d GetObserverPointCore();
    protected abstract bool IsVectorFacingObserver(GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Vector3d planeNormal);
    protected abstract bool IsPlaneFacingObserver(GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Vector3d origin, GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Vector3d v1, GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Vector3d v2);

    /// <summary>
    /// Returns device state information.
    /// </summary>
    /// <remarks>
    /// This method is used when creating <see cref="StateScope">
    /// StateScope</see> value.
    /// </remarks>
    internal virtual void SaveState(System.Collections.Stack stack)
    {
      // ViewState is a struct, so Push boxes a copy. Later property changes on this device do not
      // alter the saved entry.
      stack.Push(_state);
    }

    /// <summary>
    /// Sets device state to received information.
    /// </summary>
    /// <param name="stack">State stack.</param>
    /// <remarks>
    /// This method is used when <see cref="StateScope">
    /// StateScope</see> is disposed.
    /// </remarks>
    internal virtual void RestoreState(System.Collections.Stack stack)
    {
      // Pops the top entry and casts it back to ViewState. The stack must hold a ViewState pushed
      // by SaveState, or the cast throws InvalidCastException.
      _state = (ViewState)stack.Pop();
    }

    /// <summary>
    /// Snapshots a device's state when constructed and puts it back on Dispose. This makes it
    /// usable in a using block around temporary view changes.
    /// </summary>
    internal sealed class StateScope : IDisposable
    {
      private DeviceBase _device;
      private object _device_state;

      public StateScope(DeviceBase device)
      {
        _device = device;
        // Reading CurrentState creates a new stack holding a copy of the current state. The scope
        // keeps that stack until disposal.
        _device_state = device.CurrentState;
      }

      public void Dispose()
      {
        // The first Dispose restores the state and clears both fields. Any later Dispose call
        // finds _device null and does nothing.
        if (_device != null)
        {
          _device.CurrentState = _device_state;
          _device_state = null;
        }
        _device = null;
      }
    }

    /// <summary>
    /// Holds every projection, plane, lighting and color setting as one value. The whole view can
    /// then be saved and restored as a single copy.
    /// </summary>
    private struct ViewState
    {
      /// <summary>
      /// False means the transform must be rebuilt before the next SetPlane or orientation query.
      /// Most property setters reset it.
      /// </summary>
      public bool IsValid;

      public Rectangle OutputRegion;
      public Size3D InputRegion;

      public float RotationAngleX;
      public float RotationAngleY;

      public float OrthoDX;
      public float OrthoDY;
      public float PerspectiveRatio;
      public GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.ProjectionType Projection;

      /// <summary>
      /// Set only by SetPlane. The Plane* getters throw while it is false.
      /// </summary>
      public bool IsPlaneSet;

      public GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Vector3d LastPlaneOX;
      public GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Vector3d LastPlaneOY;
      public GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Vector3d LastPlaneOrigin;
      public bool IsLeftHandWorld;

      public bool IsInfiniteLightSource;
      public float DirectionalLightRatio;
      public GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Vector3d LightSource;
      public GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Vector3d NormalizedLightSource;

      public bool PreserveColor;

      /// <summary>
      /// Any field not assigned here keeps its zero or false default. In particular, IsValid starts
      /// false, both regions start empty and DirectionalLightRatio starts at 0.
      /// </summary>
      internal void InitializeDefaults()
      {
        this.Projection = GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.ProjectionType.Orthogonal;
        this.PerspectiveRatio = 50;
        this.IsInfiniteLightSource = true;
        // The default light sits 1000 units along +Z. The normalized vector below is that same
        // direction scaled to length 1.
        this.LightSource = new GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Vector3d(0, 0, 1000);
        this.NormalizedLightSource = new GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Vector3d(0, 0, 1);
      }
    }

    /// <summary>
    /// The single store behind all the view properties. It is replaced wholesale by RestoreState.
    /// </summary>
    private ViewState _state;

    /// <summary>
    /// Never null: the StyleTranslator setter replaces null with the default instance.
    /// </summary>
    private StyleTranslator currentTranslator = DefaultStyleTranslator.Instance;

    protected ProjectedDeviceBase()
    {
      this._state = new ViewState();
      // Until both OutputRegion and InputRegion are set to non-empty values, every call that
      // reaches EnsurenvoZo throws InvalidOperationException.
      this._state.InitializeDefaults();
    }

    public object CurrentState
    {
      get
      {
        var stack = new System.Collections.Stack();
        this.SaveState(stack);
        // Returns the stack itself rather than the state. The setter expects that same kind of
        // stack and pops one entry from it.
        return stack;
      }
      set { this.RestoreState((System.Collections.Stack)value); }
    }

    /// <summary>
    /// Rendering input region.
    /// </summary>
    public Size3D InputRegion
    {
      get { return this._state.InputRegion; }
      // Any change here forces a region check and a transform rebuild on the next SetPlane or
      // orientation query.
      set { this._state.IsValid = false; this._state.InputRegion = value; }
    }

    public virtual Rectangle OutputRegion
    {
      get { return this._state.OutputRegion; }
      set { this._state.IsValid = false; this._state.OutputRegion = value; }
    }

    public float RotationAngleX
    {
      get { return this._state.RotationAngleX; }
      set { this._state.IsValid = false; this._state.RotationAngleX = value; }
    }

    public float RotationAngleY
    {
      get { return this._state.RotationAngleY; }
      set { this._state.IsValid = false; this._state.RotationAngleY = value; }
    }

    public float DX
    {
      get { return this._state.OrthoDX; }
      set { this._state.IsValid = false; this._state.OrthoDX = value; }
    }

    public float DY
    {
      get { return this._state.OrthoDY; }
      set { this._state.IsValid = false; this._state.OrthoDY = value; }
    }

    public float PerspectiveRatio
    {
      get { return this._state.PerspectiveRatio; }
      set { this._state.IsValid = false; this._state.PerspectiveRatio = value; }
    }

    public GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.ProjectionType Projection
    {
      get { return this._state.Projection; }
      set { this._state.Projection = value; this._state.IsValid = false; }
    }

    internal GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Vector3d PlaneOrigin
    {
      get
      {
        if (!this._state.IsPlaneSet)
          throw new System.InvalidOperationException("No plane was set.");
        return this._state.LastPlaneOrigin;
      }
    }

    internal GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Vector3d PlaneAxisX
    {
      get
      {
        if (!this._state.IsPlaneSet)
          throw new System.InvalidOperationException("No plane was set.");
        return this._state.LastPlaneOX;
      }
    }

    internal GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Vector3d PlaneAxisY
    {
      get
      {
        if (!this._state.IsPlaneSet)
          throw new System.InvalidOperationException("No plane was set.");
        return this._state.LastPlaneOY;
      }
    }

    internal GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Vector3d PlaneNormal
    {
      get
      {
        if (!this._state.IsPlaneSet)
          throw new System.InvalidOperationException("No plane was set.");
        // Combines the stored axes with the Vector3d ^ operator. The operand order is swapped for
        // a left-handed world, so the normal's sense follows the world's handedness.
        return LeftHandWorld ?
          this._state.LastPlaneOY ^ this._state.LastPlaneOX :
          this._state.LastPlaneOX ^ this._state.LastPlaneOY;
      }
    }

    internal bool LeftHandWorld
    {
      get { return this._state.IsLeftHandWorld; }
      // Handedness feeds both PlaneNormal and the XOR in IsPlaneOrientedToObserver, and it also
      // invalidates the transform.
      set { this._state.IsLeftHandWorld = value; this._state.IsValid = false; }
    }
    /// <summary>
    /// The ratio of the directional to reflective light source
    /// </summary>
    public float DirectionalLightRatio
    {
      get { return this._state.DirectionalLightRatio; }
      set
      {
        // Accepts 0 and 1 themselves; anything outside that range throws before the state is
        // touched.
        if (value < 0 || value > 1)
          throw new ArgumentOutOfRangeException("value", "DirectionalLightRatio should be between 0 and 1 inclusive");
        this._state.IsValid = false;
        this._state.DirectionalLightRatio = value;
      }
    }

    public GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Vector3d LightSource
    {
      get { return this._state.LightSource; }
      // Recomputes the normalized copy by dividing by the vector's length. For example, (0, 0,
      // 1000) has length 1000 and gives (0, 0, 1).
      set { this._state.IsValid = false; this._state.LightSource = value; this._state.NormalizedLightSource = this._state.LightSource / this._state.LightSource.Length; }
    }

    public GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Vector3d NormalizedLightSource
    {
      get { return this._state.NormalizedLightSource; }
    }

    public bool InfiniteLightSource
    {
      get { return this._state.IsInfiniteLightSource; }
      set { this._state.IsValid = false; this._state.IsInfiniteLightSource = value; }
    }

    internal bool PreserveColor2
    {
      get { return this._state.PreserveColor; }
      // Unlike the projection setters, this does not clear IsValid. It only affects how later
      // styled calls translate colors.
      set { this._state.PreserveColor = value; }
    }

    internal StyleTranslator StyleTranslator
    {
      get { return this.currentTranslator; }
      set { this.currentTranslator = (value == null) ? DefaultStyleTranslator.Instance : value; }
    }

    internal void SetAntiAlias(GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.AntiAliasMode mode)
    {
      // A None request never reaches the derived device. Choosing None therefore leaves whatever
      // anti-aliasing was last applied in place.
      if (mode != GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.AntiAliasMode.None)
      {
        this.ApplyAntiAlias(mode);
      }
    }

    internal void SetAntiAliasSmoothing(GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.AntiAliasMode mode)
    {
      if (mode != GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.AntiAliasMode.None)
      {
        this.ApplyAntiAliasSmoothing();
      }
    }

    private void ValidateRegions()
    {
      // Rectangle.IsEmpty is true only when location and size are all zero. Size3D.IsEmpty is true
      // only when all three sizes are zero, so a region with any non-zero part passes.
      if (this._state.OutputRegion.IsEmpty)
        throw new System.InvalidOperationException("OutputRegion is undefined");
      if (this._state.InputRegion.IsEmpty)
        throw new System.InvalidOperationException("InputRegion is undefined");
    }

    /// <summary>
    /// Does the validation and rebuild work lazily, at most once per batch of setting changes. The
    /// state is marked valid again only after RebuildTransform returns without throwing.
    /// </summary>
    private void EnsurenvoZo()
    {
      if (!this._state.IsValid)
      {
        ValidateRegions();
        RebuildTransform();
        this._state.IsValid = true;
      }
    }

    public virtual bool SetPlane(GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Vector3d origin, GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Vector3d ortX, GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Vector3d ortY)
    {
      // The transform is made current before the plane is recorded. This throws if either region
      // is still empty.
      EnsurenvoZo();

      this._state.LastPlaneOrigin = origin;
      this._state.LastPlaneOX = ortX;
      this._state.LastPlaneOY = ortY;
      this._state.IsPlaneSet = true;
      // Always returns true here; derived classes can override SetPlane.
      return true;
    }

    public void Draw(ChartShape s) { Draw(new ChartShape[] { s }); }

    public void Draw(ICollection collection)
    {
      DrawCollection(collection);
    }

    internal void RenderItem(MouseHandler handler, int itemIndex)
    {
      // Wraps the index in DrawParameters with no coordinate reverser and passes it to the
      // two-argument Render.
      Render(handler, new DrawParameters(itemIndex, null));
    }

    internal void StrokePolyline(StrokeStyle style, PointF[] polyLine, bool isClosed)
    {
      // Fixes the centered flag to true; use StrokePolylineCentered to choose it.
      StrokePolylineCentered(style, polyLine, isClosed, true);
    }

    internal void StrokePolylineCentered(StrokeStyle style, PointF[] polyLine, bool isClosed, bool isCentered)
    {
      DrawPolyline(currentTranslator.Translate(style, _state.PreserveColor), polyLine, isClosed, isCentered);
    }

    internal void StrokeEllipse(StrokeStyle style, PointF center, float rx, float ry)
    {
      DrawEllipse(currentTranslator.Translate(style, _state.PreserveColor), center, rx, ry);
    }

    internal void StrokeCurve(StrokeStyle lineStyle, float tension, PointF[] pointData)
    {
      DrawCurve(currentTranslator.Translate(lineStyle, _state.PreserveColor), tension, pointData);
    }

    internal void FillPolygonStyled(Backdrop2 fillStyle, PointF[] polygon)
    {
      // The polygon is filled with no outline: the stroke argument is null. Only the fill style is
      // translated.
      FillPolygon(null, currentTranslator.Translate(fillStyle, _state.PreserveColor), polygon);
    }

    internal void FillPieStyled(StrokeStyle lineStyle, Backdrop2 fillStyle, PointF center, RectangleF bounds, float height, float startAngle, float sweepAngle, float topRadiusFactor)
    {
      Backdrop2 workingFillStyle = fillStyle;
      if (fillStyle != null)
      {
        // A gradient fill is replaced by a plain fill in the gradient's base color, fitted to the
        // original's normalized bounds. Other fill styles pass through unchanged.
        if (fillStyle.EffectiveStyle == GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.BackdropStyle.Gradient)
        {
          workingFillStyle = new Backdrop2(fillStyle.Color);
          workingFillStyle.FitToRectangle(fillStyle.NormalizedBounds);
        }
      }
      FillPie(currentTranslator.Translate(lineStyle, _state.PreserveColor), currentTranslator.Translate(workingFillStyle, _state.PreserveColor), center, bounds, height, startAngle, sweepAngle, topRadiusFactor);
    }

    internal void FillRingStyled(StrokeStyle lineStyle, Backdrop2 fillStyle, PointF center, float innerRx, float innerRy, float outerRx, float outerRy, float startAngle, float sweepAngle, bool simplifyGradients)
    {
      Backdrop2 workingFillStyle = fillStyle;
      // Unlike the pie path, the ring only drops gradients when simplifyGradients is true, and it
      // does not refit the replacement.
      if (simplifyGradients && fillStyle != null && fillStyle.EffectiveStyle == GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.BackdropStyle.Gradient)
      {
        workingFillStyle = new Backdrop2(fillStyle.Color);
      }
      FillRing(currentTranslator.Translate(lineStyle, _state.PreserveColor), currentTranslator.Translate(workingFillStyle, _state.PreserveColor), center, innerRx, innerRy, outerRx, outerRy, startAngle, sweepAngle);
    }

    internal void StrokeThickCurve(StrokeStyle lineStyle, Backdrop2 fillStyle, float width, float tension, PointF[] pointData)
    {
      DrawThickCurve(currentTranslator.Translate(lineStyle, _state.PreserveColor), currentTranslator.Translate(fillStyle, _state.PreserveColor), width, tension, pointData);
    }

    internal void DrawStyledText(TextStyle2 textStyle, PointF anchorPoint, string text, StrokeStyle boundStrokeStyle, Backdrop2 boundFillStyle)
    {
      // The text style and the bounding fill are translated. The bounding stroke is passed on
      // exactly as given.
      DrawText(currentTranslator.Translate(textStyle, _state.PreserveColor), anchorPoint, text, boundStrokeStyle, currentTranslator.Translate(boundFillStyle, _state.PreserveColor));
    }

    internal void DrawStyledRectangle(StrokeStyle lineStyle, Backdrop2 fillStyle, RectangleF bounds, bool isCentered)
    {
      DrawRectangle(currentTranslator.Translate(lineStyle, _state.PreserveColor), currentTranslator.Translate(fillStyle, _state.PreserveColor), bounds, isCentered);
    }

    public abstract PointF[] TransformPoints(PointF[] points);

    public GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Vector3d GetObserverPoint()
    {
      return this.GetObserverPointCore();
    }

    public bool IsVectorOrientedToObserver(GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Vector3d planeNormal)
    {
      EnsurenvoZo();
      return IsVectorFacingObserver(planeNormal);
    }

    public bool IsVectorOrientedToObserver(GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Vector3d origin, GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Vector3d planeNormal)
    {
      GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Vector3d axisX;
      // Builds an axis perpendicular to the normal; its dot product with the normal is zero. For
      // example, normal (1, 2, 3) gives (2, -1, 0). A normal along Z such as (0, 0, 5) takes the
      // else branch and gives (0, 5, 0).
      if (planeNormal.X != 0 || planeNormal.Y != 0)
        axisX = new GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Vector3d(planeNormal.Y, -planeNormal.X, 0);
      else
        axisX = new GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Vector3d(0, planeNormal.Z, -planeNormal.Y);
      // The second axis comes from the normal and the first axis through the ^ operator. The
      // resulting pair defines a plane with that normal for the plane-facing test.
      GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Vector3d axisY = planeNormal ^ axisX;
      return IsPlaneOrientedToObserver(origin, axisX, axisY);
    }

    public bool IsPlaneOrientedToObserver(GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Vector3d o, GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Vector3d v1, GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Vector3d v2)
    {
      EnsurenvoZo();
      // The derived test is inverted for a left-handed world, so the answer agrees with the
      // handedness used by PlaneNormal.
      return IsPlaneFacingObserver(o, v1, v2) ^ LeftHandWorld;
    }
  }

  sealed class GeometryUtils
  {
    public static Color GetAverageColor(Color[] colors)
    {
      // An empty array yields Color.Empty rather than a division by zero.
      if (colors.Length == 0)
        return Color.Empty;
      float alpha;
      float red = (alpha = 0);
      float green = alpha;
      float blue = alpha;
      foreach (var color in colors)
      {
        red += color.R;
        green += color.G;
        blue += color.B;
        alpha += color.A;
      }
      // Each channel is the float mean truncated toward zero. For example, red values 10 and 21
      // sum to 31, and 31 / 2 = 15.5 becomes 15.
      return Color.FromArgb((int)(alpha / colors.Length), (int)(red / colors.Length), (int)(green / colors.Length), (int)(blue / colors.Length));
    }

    public static RectangleF GetPolygonBounds(PointF[] polygon)
    {
      PointF first = PointF.Empty;
      // With no points, the bounds start and stay at the origin, so an empty polygon gives a
      // zero-size rectangle at (0, 0).
      if (polygon.Length > 0)
        first = polygon[0];
      float x_min = first.X;
      float x_max = first.X, y_min = first.Y, y_max = first.Y;
      foreach (var point in polygon)
      {
        if (point.X < x_min)
          x_min = point.X;
        if (point.X > x_max)
          x_max = point.X;
        if (point.Y < y_min)
          y_min = point.Y;
        if (point.Y > y_max)
          y_max = point.Y;
      }
      // For points (1, 5) and (4, 2), x spans 1 to 4 and y spans 2 to 5, giving a rectangle at (1,
      // 2) with size 3 by 3.
      return new RectangleF(x_min, y_min, x_max - x_min, y_max - y_min);
    }

    public static bool LineIsNullOrInvisible(StrokeStyle line)
    {
      // Any null stroke counts as invisible, as does any stroke whose IsTransparent check holds.
      return (line == null) || line.IsTransparent;
    }
  }

  /// <summary>
  /// An immutable record pairing a drawn area's bounds and region with the handler and draw
  /// parameters given for it, plus an optional inverted transform.
  /// </summary>
  internal struct ShapeArea2
  {
    public readonly System.Drawing.RectangleF Bounds;
    public readonly GrapeCity.QuaveRen.Drawing.RegionEx Region;
    public readonly MouseHandler Handler;
    public readonly DrawParameters DrawParams;
    public readonly System.Nullable<System.Numerics.Matrix3x2> InvertedTransform;

    public ShapeArea2(System.Drawing.RectangleF bounds, GrapeCity.QuaveRen.Drawing.RegionEx region, MouseHandler handler, DrawParameters drawParams, Nullable<System.Numerics.Matrix3x2> invertedTransform)
    {
      this.Bounds = bounds;
      this.Region = region;
      this.Handler = handler;
      this.DrawParams = drawParams;
      this.InvertedTransform = invertedTransform;
    }
  }

  /// <summary>
  /// Keeps ShapeArea2 records in insertion order.
  /// </summary>
  sealed class ShapeCollection
  {
    public void Clear()
    {
      this.shapes.Clear();
    }

    public void AddArea(ShapeArea2 area)
    {
      this.shapes.Add(area);
    }

    public IList<ShapeArea2> Shapes
    {
      // Returns the live list rather than a copy. Changes made through it, and later Clear calls,
      // are seen by every holder.
      get { return this.shapes; }
    }

    /// <summary>
    /// Starts with room for 1024 areas. List.Clear keeps that capacity, so reusing the collection
    /// avoids regrowth.
    /// </summary>
    readonly System.Collections.Generic.List<ShapeArea2> shapes = new System.Collections.Generic.List<ShapeArea2>(InitialCapacity);
    const int InitialCapacity = 1024;
  }

  internal struct Size3D
  {
    public int Width { get { return this.width; } set { this.width = value; } }
    public int Height { get { return this.height; } set { this.height = value; } }
    public int Depth { get { return this.depth; } set { this.depth = value; } }

    public static readonly Size3D Empty = new Size3D(0, 0, 0);

    public Size3D(int width, int height, int depth)
    {
      this.width = width; this.height = height; this.depth = depth;
    }

    public bool IsEmpty
    {
      get
      {
        // Empty only when all three dimensions are zero; (100, 0, 0), for instance, is not empty.
        return (0 == this.width) && (0 == this.height) && (0 == this.depth);
      }
    }

    /// <summary>
    /// Dimensions are not range-checked, so negative values are stored as given.
    /// </summary>
    int width, height, depth;
  }

  /// <summary>
  /// A read-only pair of an item index and an optional coordinate reverser. RenderItem creates it
  /// with a null reverser.
  /// </summary>
  sealed class DrawParameters
  {
    public DrawParameters(int itemIndex, CoordinateReverser coordReverser)
    {
      this.ItemIndex = itemIndex;
      this.CoordReverser = coordReverser;
    }

    public readonly int ItemIndex;
    public readonly CoordinateReverser CoordReverser;
  }

  sealed class StrokeStyle
  {
    private const float MinWeight = 0.0f;
    /// <summary>
    /// Weight must lie in 0 to 400 inclusive. The constructors default it to 20, with black, Solid
    /// and centered.
    /// </summary>
    private const float MaxWeight = 400.0f;

    private GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.LineStyle _style;
    private System.Drawing.Color _color;
    private float _lineweight;
    private bool _centeredline;

    public object Clone()
    {
      // All fields are value types, so the shallow copy is independent of the source.
      return this.MemberwiseClone();
    }

    public StrokeStyle() : this(System.Drawing.Color.Black, 20) { }

    public StrokeStyle(System.Drawing.Color color) : this(color, 20) { }

    public StrokeStyle(System.Drawing.Color color, float weight)
      : this(color, weight, GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.LineStyle.Solid)
    {
    }

    public StrokeStyle(System.Drawing.Color color, GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.LineStyle style)
      : this(color, 20, style)
    {
    }

    public StrokeStyle(System.Drawing.Color color, float weight, GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.LineStyle style)
      :
        this(color, weight, style, true)
    {
    }

    public StrokeStyle(System.Drawing.Color color, float weight,
          GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.LineStyle style, bool isCentered)
    {
      this.Color = color;
      // Assigned through the properties, so an out-of-range weight or an undefined style throws
      // from the constructor itself.
      this.Weight = weight;
      this.Style = style;
      this._centeredline = isCentered;
    }

    public bool IsTransparent
    {
      get
      {
        // Because Weight can't go below 0, the weight test only matches a weight of exactly zero.
        return
          this.Color == System.Drawing.Color.Transparent ||
          this.Weight <= 0.0f ||
          this.Style == GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.LineStyle.None;
      }
    }

    public System.Drawing.Color Color
    {
      get
      {
        return this._color;
      }
      set
      {
        // Empty colors are ignored silently: the previous color stays. A newly constructed stroke
        // given Color.Empty keeps the default Color value.
        if (value.IsEmpty ||
          value.ToString().Length == 0) return;
        if (this._color != value)
        {
          this._color = value;
        }
      }
    }

    public float Weight
    {
      get
      {
        return this._lineweight;
      }
      set
      {
        // Rejects values outside the range with an ArgumentException whose message names both
        // limits.
        if (value < MinWeight || value > MaxWeight)
          throw new System.ArgumentException(
            string.Format(System.Globalization.CultureInfo.CurrentCulture,
                          "'{0}' is not a valid value for '{1}'. " +
                          "'{1}' must be greater than or equal to {2} and less than or equal to {3}.",
                          value, "Weight", MinWeight, MaxWeight), "Weight");

        if (this._lineweight != value)
        {
          this._lineweight = value;
        }
      }
    }

    public GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.LineStyle Style
    {
      get
      {
        return this._style;
      }
      set
      {
        // Rejects integer casts that don't match a declared LineStyle member.
        if (!System.Enum.IsDefined(typeof(GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.LineStyle), value))
          throw new System.ArgumentException("Invalid Style enum value");
        this._style = value;
      }
    }

    public bool IsCentered
    {
      get { return this._centeredline; }
      set { this._centeredline = value; }
    }

    public override bool Equals(object obj)
    {
      var other = obj as StrokeStyle;
      if (other != null)
      {
        StrokeStyle ky = (StrokeStyle)obj;
        // Equality compares color, weight and style only. Two strokes that differ only in
        // IsCentered are equal, and the hash below ignores it consistently.
        if (Color.Equals(ky.Color) && Weight.Equals(ky.Weight))
          return Style.Equals(ky.Style);
      }
      return false;
    }

    public override int GetHashCode() { return Color.GetHashCode() ^ Weight.GetHashCode() ^ Style.GetHashCode(); }
  }
}
