using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics
{
	internal abstract class DrawingDevice : IChartDevice
	{
		private IColorMapper colorMapper = NullColorMapper.Instance;

		protected DrawingDevice()
		{
			stateHolder = new StateHolder();
			stateHolder.SetInitialValues();
		}
		private StateHolder stateHolder;
		#region State
		#region Clonable properties (allow get, set)
		public Bar InputRegion
		{
			get { return stateHolder.InputRegion; }
			set
			{
				stateHolder.IsValid = false;
				stateHolder.InputRegion = value;
			}
		}

		public virtual Rectangle OutputRegion
		{
			get { return stateHolder.OutputRegion; }
			set
			{
				stateHolder.IsValid = false;
				stateHolder.OutputRegion = value;
			}
		}

		public float RotationAngleX
		{
			get { return stateHolder.RotationAngleX; }
			set
			{
				stateHolder.IsValid = false;
				stateHolder.RotationAngleX = value;
			}
		}

		public float RotationAngleY
		{
			get { return stateHolder.RotationAngleY; }
			set
			{
				stateHolder.IsValid = false;
				stateHolder.RotationAngleY = value;
			}
		}

		public float DX
		{
			get { return stateHolder.OrthoDX; }
			set
			{
				stateHolder.IsValid = false;
				stateHolder.OrthoDX = value;
			}
		}

		public float DY
		{
			get { return stateHolder.OrthoDY; }
			set
			{
				stateHolder.IsValid = false;
				stateHolder.OrthoDY = value;
			}
		}

		public float PerspectiveRatio
		{
			get { return stateHolder.PerspectiveRatio; }
			set
			{
				stateHolder.IsValid = false;
				stateHolder.PerspectiveRatio = value;
			}
		}

		public ProjectionType Projection
		{
			get { return stateHolder.Projection; }
			set
			{
				stateHolder.Projection = value;
				stateHolder.IsValid = false;
			}
		}
		#endregion

		#region Clonable properties (allow get only)
		internal Vector3d LastPlaneOrigin
		{
			get
			{
				// The plane getters throw until SetPlane has run, because the zeroed defaults
				// would read as a real plane.
				if (!stateHolder.IsPlaneSet)
				{
					throw new InvalidOperationException("No plane was set.");
				}
				return stateHolder.LastPlaneOrigin;
			}
		}

		internal Vector3d LastPlaneOx
		{
			get
			{
				if (!stateHolder.IsPlaneSet)
				{
					throw new InvalidOperationException("No plane was set.");
				}
				return stateHolder.LastPlaneOX;
			}
		}

		internal Vector3d LastPlaneOy
		{
			get
			{
				if (!stateHolder.IsPlaneSet)
				{
					throw new InvalidOperationException("No plane was set.");
				}
				return stateHolder.LastPlaneOY;
			}
		}

		internal Vector3d LastPlaneOz
		{
			get
			{
				if (!stateHolder.IsPlaneSet)
				{
					throw new InvalidOperationException("No plane was set.");
				}

				// Cross product of the plane axes; the operands are swapped in a left-hand world
				// so the normal still points the same way relative to the plane.
				return IsLeftHandWorld ?
						stateHolder.LastPlaneOY ^ stateHolder.LastPlaneOX :
						stateHolder.LastPlaneOX ^ stateHolder.LastPlaneOY;
			}
		}
		#endregion

		#region Cache invalidating properties (allow get, set)
		internal bool IsLeftHandWorld
		{
			get { return stateHolder.IsLeftHandWorld; }
			set
			{
				stateHolder.IsLeftHandWorld = value;
				stateHolder.IsValid = false;
			}
		}

		public float DirectionalLightRatio
		{
			get { return stateHolder.DirectionalLightRatio; }
			set
			{
				// The ratio is checked before the cache is marked stale, so a value outside 0 to 1
				// leaves the state as it was.
				if (value < 0 || value > 1)
				{
					throw new ArgumentOutOfRangeException("value", "DirectionalLightRatio should be between 0 and 1 inclusive");
				}
				stateHolder.IsValid = false;
				stateHolder.DirectionalLightRatio = value;
			}
		}

		public Vector3d LightSource
		{
			get { return stateHolder.LightSource; }
			set
			{
				stateHolder.IsValid = false;
				stateHolder.LightSource = value;
				// A zero-length vector divides by zero here; with float maths the normalized light
				// then holds NaN or infinity and does not throw.
				stateHolder.NormalizedLightSource = stateHolder.LightSource / stateHolder.LightSource.Length;
			}
		}

		public Vector3d NormalizedLightSource
		{
			get { return stateHolder.NormalizedLightSource; }
		}

		public bool InfiniteLightSource
		{
			get { return stateHolder.IsInfiniteLightSource; }
			set
			{
				stateHolder.IsValid = false;
				stateHolder.IsInfiniteLightSource = value;
			}
		}
		#endregion

		#region Non clonable
		internal bool PreserveColorInfo
		{
			get { return stateHolder.PreserveColor; }
			set { stateHolder.PreserveColor = value; }
		}

		internal IColorMapper ColorMapper
		{
			get { return colorMapper; }
			// A null mapper is replaced with the no-op instance, so the drawing calls can
			// translate colours without a null check.
			set { colorMapper = value == null ? NullColorMapper.Instance : value; }
		}
		#endregion

		internal void PushAntiAliasingMode(AntiAliasMode mode)
		{
			// Off is never pushed, so the matching pop must be given the same mode to keep the
			// push and pop stack balanced.
			if (mode != AntiAliasMode.Off)
			{
				PushAAMode(mode);
			}
		}

		internal void PopAntiAliasingMode(AntiAliasMode mode)
		{
			if (mode != AntiAliasMode.Off)
			{
				PopAAMode();
			}
		}

		protected abstract void PushAAMode(AntiAliasMode mode);
		protected abstract void PopAAMode();

		/// <summary>
		/// Checks the correctness of state.
		/// </summary>
		private void CheckState()
		{
			if (stateHolder.OutputRegion.IsEmpty)
			{
				throw new InvalidOperationException("OutputRegion is undefined");
			}
			if (stateHolder.InputRegion.IsEmpty)
			{
				throw new InvalidOperationException("InputRegion is undefined");
			}
		}

		/// <summary>
		/// Recalculates invariant device variables after state changed.
		/// </summary>
		private void Renvozoate()
		{
			// The derived device values are rebuilt only after a cache-invalidating setter; while
			// the flag stays set, repeated calls skip the region checks.
			if (!stateHolder.IsValid)
			{
				// Both regions must be non-empty before the first SetPlane or orientation test;
				// otherwise this throws InvalidOperationException.
				CheckState();
				OnRenvozoate();
				stateHolder.IsValid = true;
			}
		}

		/// <summary>
		/// Initializes the device after state changed.
		/// </summary>
		protected abstract void OnRenvozoate();
		#endregion
		#region Drawing...
		internal abstract RectangleF? ClipBounds
		{
			get;
			set;
		}

		internal abstract RectangleF GetInputBounds();
		internal abstract void RegisteredDrawStart();
		internal abstract void RegisteredDrawEnd(IMouseHandler handler);
		internal abstract void RegisteredDrawEnd(IMouseHandler handler, DrawParams drawParams);

		internal void RegisteredDrawEnd(IMouseHandler handler, int itemIndex)
		{
			// The DrawParams carries the item index with a null second value.
			RegisteredDrawEnd(handler, new DrawParams(itemIndex, null));
		}

		public abstract MeasureTextInfo MeasureText(Shapes.Text text);

		public abstract MeasureTextInfoEx MeasureTextEx(string text, PointF anchorPoint, TextStyle textStyle);
		#endregion

		public virtual bool SetPlane(Vector3d origin, Vector3d ortX, Vector3d ortY)
		{
			Renvozoate();
			// Renvozoate runs first, so bad regions throw before the plane is recorded and the
			// plane flag is left as it was.
			stateHolder.IsPlaneSet = true;
			stateHolder.LastPlaneOrigin = origin;
			stateHolder.LastPlaneOX = ortX;
			stateHolder.LastPlaneOY = ortY;
			return true;
		}

		#region Main drawing methods
		public void Draw(Shape s)
		{
			this.Draw(new Shape[] { s });
		}

		public void Draw(ICollection collection)
		{
			DrawInternal(collection);
		}

		protected abstract void DrawInternal(ICollection collection);

		/// <summary>
		/// Draws closed or open multiline.
		/// </summary>
		/// <param name="style">Stroke style used in drawing.</param>
		/// <param name="polyLine">Array of points defining corners of line, coordinates are page coordinates.</param>
		/// <param name="isClosed">Indicates whether polyline should be closed automatically.</param>
		/// <remarks>isClosed value is used only if line style has joint type miter.</remarks>
		internal void DrawPolyline(Line style, PointF[] polyLine, bool isClosed)
		{
			DrawPolyline(style, polyLine, isClosed, true);
		}

		/// <summary>
		/// Draws closed or open multiline.
		/// </summary>
		/// <param name="style">Stroke style used in drawing.</param>
		/// <param name="polyLine">Array of points defining corners of line, coordinates are page coordinates.</param>
		/// <param name="isClosed">Indicates whether polyline should be closed automatically.</param>
		/// <param name="isCentered">Whether to position single-pixel lines onto exact pixels.</param>
		/// <remarks>isClosed value is used only if line style has joint type miter.</remarks>
		internal void DrawPolyline(Line style, PointF[] polyLine, bool isClosed, bool isCentered)
		{
			DrawPolylineInternal(colorMapper.Translate(style, PreserveColorInfo), polyLine, isClosed, isCentered);
		}
		protected abstract void DrawPolylineInternal(Line style, PointF[] polyline, bool isClosed, bool isCentered);

		/// <summary>
		/// Draws ellipse.
		/// </summary>
		/// <param name="style">Stroke style used in drawing.</param>
		/// <param name="center">Center of ellipse in page coordinates.</param>
		/// <param name="rx">Horizontal radius of ellipse.</param>
		/// <param name="ry">Vertical radius of ellipse.</param>
		internal void DrawEllipse(Line style, PointF center, float rx, float ry)
		{
			DrawEllipseInternal(colorMapper.Translate(style, PreserveColorInfo), center, rx, ry);
		}
		protected abstract void DrawEllipseInternal(Line style, PointF center, float rx, float ry);

		/// <summary>
		/// Draws curve.
		/// </summary>
		/// <param name="lineStyle">Line style used in drawing.</param>
		/// <param name="tension">The value of tension, normally in range between 0 and 1.</param>
		/// <param name="pointData">Array of points defining the line, coordinates are page coordinates.</param>
		internal void DrawCurve(Line lineStyle, float tension, PointF[] pointData)
		{
			DrawCurveInternal(colorMapper.Translate(lineStyle, PreserveColorInfo), tension, pointData);
		}
		protected abstract void DrawCurveInternal(Line lineStyle, float tension, PointF[] pointData);

		/// <summary>
		/// Draws polygon.
		/// </summary>
		/// <param name="fillStyle">Fill style used in drawing.</param>
		/// <param name="polygon">Array of points defining the line, coordinates are page coordinates.</param>
		/// <remarks>
		/// Fill style defines outher bounds of gradient if present.
		/// </remarks>
		internal void DrawPolygon(Backdrop fillStyle, PointF[] polygon)
		{
			// The polygon is only filled; no outline style is passed.
			DrawPolygonInternal(null, colorMapper.Translate(fillStyle, PreserveColorInfo), polygon);
		}

		protected abstract void DrawPolygonInternal(Line lineStyle, Backdrop fillStyle, PointF[] polygon);

		internal void DrawPolarPolygon(Line lineStyle, Backdrop fillStyle, PointF center, RectangleF bounds, float height, float startAngle, float sweepAngle, float topRadiusFactor)
		{
			Backdrop backdrop = fillStyle;
			// A gradient is replaced by a solid fill of its first colour that is fitted to the
			// original bounds.
			if (fillStyle != null && fillStyle.GraphicsBackdropStyle == BackdropStyle.Gradient)
			{
				backdrop = new Backdrop(fillStyle.GraphicsColor1);
				backdrop.FitToRectangle(fillStyle.Bounds);
			}
			DrawPolarPolygonInternal(colorMapper.Translate(lineStyle, PreserveColorInfo), colorMapper.Translate(backdrop, PreserveColorInfo),
				center, bounds, height, startAngle, sweepAngle, topRadiusFactor);
		}
		protected abstract void DrawPolarPolygonInternal(Line lineStyle, Backdrop fillStyle, PointF center, RectangleF bounds, float height, float startAngle, float sweepAngle, float topRadiusFactor);

		internal void DrawSector(Line lineStyle, Backdrop fillStyle, PointF center, float innerRx, float innerRy, float outerRx, float outerRy, float startAngle, float sweepAngle, bool simplifyGradients)
		{
			Backdrop backdrop = fillStyle;
			// A null fillStyle is passed on as is when simplifyGradients is true; only
			// gradients that are not Center become solid.
			if (simplifyGradients && fillStyle != null && fillStyle.GraphicsBackdropStyle == BackdropStyle.Gradient
				&& fillStyle.Gradient != GradientType.Center && fillStyle.Gradient != GradientType.Center)
			{
				backdrop = new Backdrop(fillStyle.GraphicsColor1);
			}

			DrawSectorInternal(colorMapper.Translate(lineStyle, PreserveColorInfo), colorMapper.Translate(backdrop, PreserveColorInfo),
				center, innerRx, innerRy, outerRx, outerRy, startAngle, sweepAngle);
		}
		protected abstract void DrawSectorInternal(Line lineStyle, Backdrop fillStyle, PointF center, float innerRx, float innerRy, float outerRx, float outerRy, float startAngle, float sweepAngle);

		internal void DrawSpline3d(Line lineStyle, Backdrop fillStyle, float width, float tension, PointF[] pointData)
		{
			DrawSpline3dInternal(colorMapper.Translate(lineStyle, PreserveColorInfo), colorMapper.Translate(fillStyle, PreserveColorInfo), width, tension, pointData);
		}
		protected abstract void DrawSpline3dInternal(Line lineStyle, Backdrop fillStyle, float width, float tension, PointF[] pointData);

		/// <summary>
		/// Draws the text.
		/// </summary>
		/// <param name="textStyle"><see cref="TextStyle"/> used in drawing.</param>
		/// <param name="anchorPoint">Point defining bounds of text in page coordinates.</param>
		/// <param name="text">Text to draw.</param>
		/// <param name="boundStrokeStyle">Stroke style used to draw optional text bounds.</param>
		/// <param name="boundFillStyle">Fill style used to draw optional text bounds.</param>
		internal void DrawText(TextStyle textStyle, PointF anchorPoint, string text, Line boundStrokeStyle, Backdrop boundFillStyle)
		{
			// The bound stroke style is passed on without colour mapping, while the text and bound
			// fill styles are mapped.
			DrawTextInternal(colorMapper.Translate(textStyle, PreserveColorInfo), anchorPoint, text,
				boundStrokeStyle, colorMapper.Translate(boundFillStyle, PreserveColorInfo));
		}
		protected abstract void DrawTextInternal(TextStyle textStyle, PointF anchorPoint, string textValue, Line boundStrokeStyle, Backdrop boundFillStyle);

		/// <summary>
		/// Draws rectangle. Coordinates are in page coordinate system.
		/// </summary>
		/// <param name="lineStyle">Stroke style used for rendering rectangle.</param>
		/// <param name="fillStyle">Fill style used for rendering rectangle.</param>
		/// <param name="bounds">Bounds of rectangle in page coordinate system.</param>
		/// <param name="isCentered">Indicates whether coordinates of rectangle should
		/// be shifted by 0.5 pixels (used in cases when the line width equals 1 pixel
		/// in page coordinate system, and we want the line to be centered on bounds).</param>
		internal void DrawRectangle(Line lineStyle, Backdrop fillStyle, RectangleF bounds, bool isCentered)
		{
			// Like the other draw calls, the styles are passed on through the colour mapper.
			DrawRectangleInternal(colorMapper.Translate(lineStyle, PreserveColorInfo), colorMapper.Translate(fillStyle, PreserveColorInfo), bounds, isCentered);
		}
		protected abstract void DrawRectangleInternal(Line style, Backdrop fillStyle, RectangleF bounds, bool isCentered);
		#endregion

		#region Observer point
		public Vector3d GetObserverPoint()
		{
			return GetObserverPointInternal();
		}
		protected abstract Vector3d GetObserverPointInternal();

		public bool IsVectorOrientedToObserver(Vector3d planeNormal)
		{
			Renvozoate();
			return IsVectorOrientedToObserverInternal(planeNormal);
		}
		protected abstract bool IsVectorOrientedToObserverInternal(Vector3d planeNormal);

		public bool IsVectorOrientedToObserver(Vector3d origin, Vector3d planeNormal)
		{
			Vector3d ox;
			// Any vector at right angles to the normal will do as an in-plane axis; (Y, -X, 0) is
			// zero when X and Y are both zero, so a normal along Z takes (0, Z, -Y). For normal
			// (0,0,1) that gives ox (0,1,0).
			if (planeNormal.X != 0 || planeNormal.Y != 0)
			{
				ox = new Vector3d(planeNormal.Y, -planeNormal.X, 0);
			}
			else
			{
				ox = new Vector3d(0, planeNormal.Z, -planeNormal.Y);
			}
			// Taking oy as normal × ox makes the cross product ox × oy point along the given
			// normal, so the plane test checks the intended side.
			Vector3d oy = planeNormal ^ ox;
			return IsPlaneOrientedToObserver(origin, ox, oy);
		}

		public bool IsPlaneOrientedToObserver(Vector3d o, Vector3d v1, Vector3d v2)
		{
			Renvozoate();
			// In a left-hand world the result is flipped with XOR, because the handedness reverses
			// which side counts as facing the viewer.
			return IsPlaneOrientedToObserverInternal(o, v1, v2) ^ IsLeftHandWorld;
		}
		protected abstract bool IsPlaneOrientedToObserverInternal(Vector3d origin, Vector3d v1, Vector3d v2);

		#endregion

		#region ITranslator Members

		public abstract PointF[] TransformPoints(PointF[] points);
		#endregion

		#region IChartDevice Members

		public object CurrentState 
		{
			get
			{
				// Each read gives a new stack holding one snapshot, and setting it pops that
				// snapshot; a stack value can therefore be restored only once.
				Stack stack = new Stack();
				SaveState(stack);
				return stack;
			}
			set { Restore((Stack)value); }
		}

		#endregion

		#region State saving, RAII state keeping
		internal virtual void SaveState(Stack stack) 
		{
			// The pushed value is a boxed copy of the state, so the snapshot is fixed at the
			// moment of the push.
			stack.Push(stateHolder);
		}

		internal virtual void Restore(Stack stack) 
		{
			// Throws if the stack is empty or its top is not a StateHolder, so pushes and pops
			// must be paired in order.
			stateHolder = (StateHolder)stack.Pop();
		}

		internal sealed class StateKeeper : IDisposable
		{
			private IChartDevice _device;
			private object _savedState;

			public StateKeeper(IChartDevice device)
			{
				_device = device;
				// The state is captured on construction, so use this in a using block and change
				// the device only inside it.
				_savedState = device.CurrentState;
			}

			public void Dispose()
			{
				// A second Dispose does nothing, because the device reference is cleared after the
				// first restore.
				if (_device != null)
				{
					_device.CurrentState = _savedState;
					_savedState = null;
					_device = null;
				}
			}
		}
		#endregion

		/// <summary>
		/// A struct, so SaveState pushes a copy of every field and later setters cannot change a
		/// saved snapshot; Restore swaps the whole state back, PreserveColor and the cache flag
		/// included.
		/// </summary>
		private struct StateHolder
		{
			internal void SetInitialValues()
			{
				// Default state: identical projection, perspective ratio 50, and an infinite light
				// on +Z whose normalized form (0,0,1) matches 1000 divided by its length.
				Projection = ProjectionType.Identical;
				PerspectiveRatio = 50;
				IsInfiniteLightSource = true;
				LightSource = new Vector3d(0, 0, 1000);
				NormalizedLightSource = new Vector3d(0, 0, 1);
			}

			public bool IsValid;
			public Rectangle OutputRegion;
			public Bar InputRegion;
			public float RotationAngleX;
			public float RotationAngleY;
			public float OrthoDX;
			public float OrthoDY;
			public float PerspectiveRatio;
			public ProjectionType Projection;
			public bool IsPlaneSet;
			public Vector3d LastPlaneOX;
			public Vector3d LastPlaneOY;
			public Vector3d LastPlaneOrigin;
			public bool IsLeftHandWorld;
			public bool IsInfiniteLightSource;
			public float DirectionalLightRatio;
			public Vector3d LightSource;
			public Vector3d NormalizedLightSource;
			public bool PreserveColor;
		}
	}
}
