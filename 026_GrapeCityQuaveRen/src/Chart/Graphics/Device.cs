using System.Drawing;
using System;
using System.Collections;

namespace GrapeCity.QuaveRen.Chart.Graphics
{
	/// <summary>
	/// The Device is the "universal" drawing surface with dynamic orientation.
	/// It provides advanced drawing methods like "DrawLine(x1, y1) ... DrawEllipse(x,y,w,h) ..."
	/// Device inherited classes know how to render the complex graphics objects (drawings), like GraphicsPath.
	/// </summary>
	internal abstract class Device
	{
		/// <summary>
		/// Never null: the setter swaps null for the pass-through mapper, so drawing code can
		/// always call Translate.
		/// </summary>
		private IColorMapper colorMapper = NullColorMapper.Instance;
		private StateHolder stateHolder;

        protected Device()
		{
			stateHolder = new StateHolder();
			stateHolder.SetInitialValues();
		}

		/// <summary>
		/// Snapshot of the device settings. StateHolder is a struct, so the pushed value is a copy
		/// and later changes to the device do not alter it.
		/// </summary>
		internal object CurrentState
		{
			get
			{
				Stack stack = new Stack();
				SaveState(stack);
				return stack;
			}
			set
			{
				Restore((Stack)value);
			}
		}

		internal virtual void SaveState(Stack stack)
		{
			stack.Push(stateHolder);
		}

		/// <summary>
		/// Pops exactly what SaveState pushed; derived classes that push more must pop in reverse
		/// order.
		/// </summary>
		internal virtual void Restore(Stack stack)
		{
			stateHolder = (StateHolder)stack.Pop();
		}

		/// <summary>
		/// All projection, lighting and plane settings in one value type, so saving and restoring
		/// state is a single copy.
		/// </summary>
		private struct StateHolder
		{
			/// <summary>
			/// False after any setting that changes the projection; Renvozoate then recomputes
			/// before the next use.
			/// </summary>
			public bool IsValid;
			public System.Drawing.Rectangle OutputRegion;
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

			internal void SetInitialValues()
			{
				Projection = ProjectionType.Identical;
				// Only Projection, perspective and light get defaults; regions, angles and shifts
				// start at zero, and regions must be set before Renvozoate.
				PerspectiveRatio = 50;
				IsInfiniteLightSource = true;
				LightSource = new Vector3d(0, 0, 1000);
				NormalizedLightSource = new Vector3d(0, 0, 1);
			}
		}

		/// <summary>
		/// Input area that specifies the subset of logical coordinates.
		/// </summary>
		public Bar InputRegion
		{
			get{ return this.stateHolder.InputRegion; }
			set{ this.stateHolder.IsValid = false; this.stateHolder.InputRegion = value; }
		}

		/// <summary>
		/// Output area that specifies the subset of device surface to draw into.
		/// </summary>
		public virtual System.Drawing.Rectangle OutputRegion
		{
			get{ return this.stateHolder.OutputRegion; }
			set{ this.stateHolder.IsValid = false; this.stateHolder.OutputRegion = value; }
		}

		/// <summary>
		/// A value in degrees to rotate the object along X axe.
		/// </summary>
		public float RotationAngleX
		{
			get{ return this.stateHolder.RotationAngleX; }
			set{ this.stateHolder.IsValid = false; this.stateHolder.RotationAngleX = value; }
		}

		/// <summary>
		/// A value in degrees to rotate the object along Y axe.
		/// </summary>
		public float RotationAngleY
		{
			get{ return this.stateHolder.RotationAngleY; }
			set{ this.stateHolder.IsValid = false; this.stateHolder.RotationAngleY = value; }
		}

		/// <summary>
		/// Ortogonal projection displacement to X axe, when World has Identical projection.
		/// </summary>
		public float DX
		{
			get{ return this.stateHolder.OrthoDX; }
			set{ this.stateHolder.IsValid = false; this.stateHolder.OrthoDX = value; }
		}

		/// <summary>
		/// Ortogonal projection displacement to Y axe, when World has Identical projection.
		/// </summary>
		public float DY
		{
			get{ return this.stateHolder.OrthoDY; }
			set{ this.stateHolder.IsValid = false; this.stateHolder.OrthoDY = value; }
		}

		/// <summary>
		/// The distance between the observer point and the screen plane 
		/// along X axe when World has Perspective projection
		/// (should be > 0).
		/// </summary>
		public float PerspectiveRatio
		{
			get{ return this.stateHolder.PerspectiveRatio; }
			set{ this.stateHolder.IsValid = false; this.stateHolder.PerspectiveRatio = value; }
		}

		/// <summary>
		/// The type of anthe World - Identical (default), Ortogonal or Perspective.
		/// Identical means that X, Y and Z axes are mapped on the screen for 
		/// X, Y and Z axes of the 3D-space.
		/// </summary>
		public ProjectionType Projection
		{
			get{ return this.stateHolder.Projection; }
			set
			{
				this.stateHolder.Projection = value;
				this.stateHolder.IsValid = false;
			}
		}

		internal Vector3d LastPlaneOrigin
		{
			get 
			{
				if (!this.stateHolder.IsPlaneSet)
				{
					throw new System.InvalidOperationException("No plane was set.");
				}
				return this.stateHolder.LastPlaneOrigin; 
			}
		}

		internal Vector3d LastPlaneOx
		{
			get
			{
				if (!this.stateHolder.IsPlaneSet)
				{
					throw new System.InvalidOperationException("No plane was set.");
				}
				return this.stateHolder.LastPlaneOX; 
			}
		}
		
		internal Vector3d LastPlaneOy
		{
			get
			{
				if (!this.stateHolder.IsPlaneSet)
				{
					throw new System.InvalidOperationException("No plane was set.");
				}
				return this.stateHolder.LastPlaneOY; 
			}
		}
		
		internal Vector3d LastPlaneOz
		{
			get
			{
				if (!this.stateHolder.IsPlaneSet)
				{
					throw new System.InvalidOperationException("No plane was set.");
				}
				// The normal of the last plane is the cross product of its axes, taken in the
				// order that matches the world's handedness.
				Vector3d ret;
				if (this.IsLeftHandWorld) 
				{
					ret = stateHolder.LastPlaneOY ^ stateHolder.LastPlaneOX;
				}
				else
				{
					ret = stateHolder.LastPlaneOX ^ stateHolder.LastPlaneOY;
				}
				return ret;
			}
		}
		
		/// <summary>
		/// Defines the handedness of the device space into the World space.
		/// Ordinary the World space is of the right-handed type and then LastPlaneOY is an external
		/// product of LastPlaneOX and LastPlaneOZ. For the left-handed world orientation
		/// you should set IsLeftHandWorld = true
		/// </summary>
		internal bool IsLeftHandWorld
		{
			get{ return this.stateHolder.IsLeftHandWorld; }
			set
			{
				stateHolder.IsLeftHandWorld = value;
				stateHolder.IsValid = false;
			}
		}

		/// <summary>
		///	DirectionalLightRatio shows the Directional against Ambient Ratio of the Lighting
		///	This ratio should be between 0 and 1 inclusive.
		///	When set to 0 (default), no shading occurs.
		///	The greater ratio you specified the sharper reflections you get.
		/// </summary>
		public float DirectionalLightRatio
		{
			get { return this.stateHolder.DirectionalLightRatio; }
			set
			{
				// Values outside 0 to 1 are rejected before the state is touched.
				if (value < 0 || value > 1)
				{
					throw new ArgumentOutOfRangeException("DirectionalLightRatio", "Should be between 0 and 1 inclusive");
				}
				this.stateHolder.IsValid = false;
				this.stateHolder.DirectionalLightRatio = value;
			}
		}
		
		/// <summary>
		/// LightSource specifies the light source position in the WorldSpace.
		/// Actually it should specify the light source direction as 
		/// all ray beams are supposed to be parallel.
		/// By default it is set to (0,0,1000) but any non-zero V is allowed
		/// When IsInfiniteLightSource is false, LightSource is used as the light source position 
		/// in the World space. 
		/// So after 3D objects are transformed to the screen space and shaded the
		/// LightSource is continued to use (recalculted) in the Device space as a directed light
		/// (infinitlely far source).
		/// </summary>
		public Vector3d LightSource
		{
			get 
			{ 
				return this.stateHolder.LightSource; 
			}
			set 
			{ 
				this.stateHolder.IsValid = false;
				this.stateHolder.LightSource = value;
				// Kept normalised for shading; a zero vector would divide by zero length.
				this.stateHolder.NormalizedLightSource = this.stateHolder.LightSource / this.stateHolder.LightSource.Length;
			}
		}
		
		/// <summary>
		/// NormalizedLightSource is not settable, it is used when shadings.
		/// </summary>
		public Vector3d NormalizedLightSource
		{
			get{ return this.stateHolder.NormalizedLightSource; }
		}
		
		/// <summary>
		/// IsInfiniteLightSource specifies if the source is infinitly far. 
		/// In this case LightSource is the direction of the stright light beams.
		/// Otherwise LightSource is a position in the World space and the first 
		/// thing that happens is recalculating this position into the Device space
		/// and continue with it as with the ordinary light source placed at infinity.
		/// By default it is true, and LightSource = (0,0,1000). 
		/// </summary>
		public bool InfiniteLightSource
		{
			get{ return this.stateHolder.IsInfiniteLightSource; }
			set
			{
				this.stateHolder.IsValid = false;
				this.stateHolder.IsInfiniteLightSource = value; 
			}
		}
		
		internal bool PreserveColorInfo
		{
			get{ return this.stateHolder.PreserveColor; }
			// Only picks the mapping mode and does not invalidate the projection.
			set{ this.stateHolder.PreserveColor = value; }
		}
		
		internal IColorMapper ColorMapper
		{
			get{ return this.colorMapper; }
			set{ this.colorMapper = (value == null) ? NullColorMapper.Instance : value; }
		}

		internal void PushAntiAliasingMode(AntiAliasMode mode)
		{
			// Auto means leave the current mode alone, so nothing is pushed; the matching pop must
			// get the same mode to stay balanced.
			if (mode != AntiAliasMode.Auto)
			{
				PushAAMode(mode);
			}
		}

		internal void PopAntiAliasingMode(AntiAliasMode mode)
		{
			if (mode != AntiAliasMode.Auto)
			{
				PopAAMode();
			}
		}

		protected abstract void PushAAMode(AntiAliasMode mode);

		protected abstract void PopAAMode();

		private void CheckState()
		{
			if (this.stateHolder.OutputRegion.IsEmpty)
			{ 
				throw new InvalidOperationException("OutputRegion is undefined");
			}
			if (this.stateHolder.InputRegion.IsEmpty) 
			{ 
				throw new InvalidOperationException("InputRegion is undefined"); 
			}
		}

		/// <summary>
		/// Recomputes at most once after a change; it throws if either region is still empty.
		/// </summary>
		private void Renvozoate()
		{
			if (!this.stateHolder.IsValid) 
			{
				this.CheckState();
				this.OnRenvozoate();
				this.stateHolder.IsValid = true;
			}
		}

		/// <summary>
		/// Establish the 3D plane where the object is lay.
		/// </summary>
		/// <param name="origin">Relative (to the World space) position of the 2D logical space zero point.</param>
		/// <param name="ortX">Direction of the 2D logical space X axe in the World space.</param>
		/// <param name="ortY">Direction of the 2D logical space Y axe in the World space.</param>
		/// <returns>True if the plane succesfully set, False otherwise</returns>
		public virtual bool SetPlane(Vector3d origin, Vector3d ortX, Vector3d ortY)
		{
			// The projection must be valid before a plane is recorded.
			this.Renvozoate();
			this.stateHolder.IsPlaneSet = true;
			this.stateHolder.LastPlaneOrigin = origin;
			this.stateHolder.LastPlaneOX = ortX;
			this.stateHolder.LastPlaneOY = ortY;
			return true;
		}

		internal void RegisteredDrawEnd(IMouseHandler handler, int itemIndex)
		{
			this.RegisteredDrawEnd(handler, new DrawParams(itemIndex, null));
		}

		internal void Draw(Shape s)
		{
			if (s != null)
			{
				this.Draw(new Shape[]{s});
			}
		}

		#region Abstract methods
		internal abstract void SetClip(System.Drawing.RectangleF rect);
		internal abstract void RegisteredDrawStart();
		internal abstract void RegisteredDrawEnd(IMouseHandler handler);
        internal abstract void RegisteredDrawEnd(IMouseHandler handler, DrawParams drawParams);

        internal abstract MeasureTextInfo MeasureText(Shapes.Text text);

		protected abstract void OnRenvozoate();
		protected abstract void DrawInternal(ICollection collection);
		protected abstract void DrawPolylineInternal(Line style, PointF[] plyLine, bool isClosed, bool isCentered);
        protected abstract void DrawPolylineInternal(Line style, PointF[] plyLine, bool isClosed, bool isCentered, QuaveRen.Chart.Core.Objects.LineJoin lineJoin);
		protected abstract void DrawEllipseInternal(Line style, PointF center, float rx, float ry);
		protected abstract void DrawCurveInternal(Line lineStyle, float tension, PointF[] pointData);
		protected abstract void DrawPolygonInternal(Line lineStyle, Backdrop fillStyle, PointF[] polygon);
		protected abstract void DrawPolarPolygonInternal(Line lineStyle, Backdrop fillStyle, PointF center, RectangleF bounds, float height, float startAngle, float sweepAngle, float topRadiusFactor);
		protected abstract void DrawSectorInternal(Line lineStyle, Backdrop fillStyle, PointF center, float innerRx, float innerRy, float outerRx, float outerRy, float startAngle, float sweepAngle);
		protected abstract void DrawSpline3dInternal(Line lineStyle, Backdrop fillStyle, float width, float tension, PointF[] pointData);
		protected abstract void DrawTextInternal(TextStyle textStyle, PointF anchorPoint, string textValue, Line boundStrokeStyle, Backdrop boundFillStyle);
		protected abstract Vector3d GetObserverPointInternal();
		protected abstract bool IsVectorOrientedToObserverInternal(Vector3d planeNormal);
		protected abstract bool IsPlaneOrientedToObserverInternal(Vector3d origin, Vector3d v1, Vector3d v2);
		#endregion
		
		#region Drawing methods
		internal void Draw(ICollection collection)
		{
			this.DrawInternal(collection);
		}

		internal void DrawPolyline(Line style, PointF[] polyLine, bool isClosed)
		{
			DrawPolyline(style, polyLine, isClosed, true);
		}

        internal void DrawPolyline(Line style, PointF[] polyLine, bool isClosed, QuaveRen.Chart.Core.Objects.LineJoin lineJoin)
        {
            DrawPolyline(style, polyLine, isClosed, true, lineJoin);
        }

		internal void DrawPolyline(Line style, PointF[] polyLine, bool isClosed, bool isCentered)
		{
			this.DrawPolylineInternal(colorMapper.Translate(style, PreserveColorInfo), polyLine, isClosed, isCentered);
		}

        internal void DrawPolyline(Line style, PointF[] polyLine, bool isClosed, bool isCentered, QuaveRen.Chart.Core.Objects.LineJoin lineJoin)
        {
            this.DrawPolylineInternal(colorMapper.Translate(style, PreserveColorInfo), polyLine, isClosed, isCentered, lineJoin);
        }

		internal void DrawEllipse(Line style, PointF center, float rx, float ry)
		{
			this.DrawEllipseInternal(colorMapper.Translate(style, PreserveColorInfo), center, rx, ry);
		}

		internal void DrawCurve(Line lineStyle, float tension, PointF[] pointData)
		{
			this.DrawCurveInternal(colorMapper.Translate(lineStyle, PreserveColorInfo), tension, pointData);
		}

		internal void DrawPolygon(Backdrop fillStyle, PointF[] polygon)
		{
			this.DrawPolygonInternal(null, colorMapper.Translate(fillStyle, PreserveColorInfo), polygon);
		}

		internal void DrawPolarPolygon(Line lineStyle, Backdrop fillStyle,
			PointF center, RectangleF bounds, float height, float startAngle, float sweepAngle, float topRadiusFactor)
		{
			// Polar polygons get the gradient's first colour as a solid fill over the same bounds.
			Backdrop simplifiedFill = fillStyle;
			if (fillStyle != null &&
				fillStyle.GraphicsBackdropStyle == BackdropStyle.Gradient)
			{
				simplifiedFill = new Backdrop(fillStyle.GraphicsColor1);
				simplifiedFill.FitToRectangle(fillStyle.Bounds);
			}
			
			this.DrawPolarPolygonInternal(
				colorMapper.Translate(lineStyle, PreserveColorInfo),
				colorMapper.Translate(simplifiedFill, PreserveColorInfo),
				center, bounds, height,
				startAngle, sweepAngle, topRadiusFactor);
		}

		internal void DrawSector(Line lineStyle, Backdrop fillStyle, PointF center, float innerRx, float innerRy, float outerRx, float outerRy, float startAngle, float sweepAngle, bool simplifyGradients)
		{
            Backdrop simplifiedFill = fillStyle;
			// Only linear gradients are simplified here; radial ones keep their gradient.
			// A null fillStyle is passed on as is.
			if (simplifyGradients && fillStyle != null && fillStyle.GraphicsBackdropStyle == BackdropStyle.Gradient &&
				fillStyle.Gradient != GradientType.FromCenter && fillStyle.Gradient != GradientType.FromCorner)
			{
				simplifiedFill = new Backdrop(fillStyle.GraphicsColor1);
			}

			this.DrawSectorInternal(colorMapper.Translate(lineStyle, PreserveColorInfo),
				colorMapper.Translate(simplifiedFill, PreserveColorInfo),
				center, innerRx, innerRy, outerRx, outerRy, startAngle, sweepAngle);
		}

		internal void DrawSpline3d(Line lineStyle, Backdrop fillStyle, float width, float tension, PointF[] pointData)
		{
			this.DrawSpline3dInternal(colorMapper.Translate(lineStyle, PreserveColorInfo),
				colorMapper.Translate(fillStyle, PreserveColorInfo),
				width, tension, pointData);
		}

		internal void DrawText(TextStyle textStyle, PointF anchorPoint, String text, Line boundStrokeStyle, Backdrop boundFillStyle)
		{
			// Only the text style and the bound fill pass through the mapper; the bound stroke is
			// drawn as given.
			this.DrawTextInternal(this.colorMapper.Translate(textStyle, PreserveColorInfo), 
				anchorPoint, text, 
				boundStrokeStyle, 
				colorMapper.Translate(boundFillStyle, PreserveColorInfo));
		}
		#endregion 

		#region Observer vector/plane orientation test
		
		public Vector3d GetObserverPoint()
		{
			return this.GetObserverPointInternal();
		}

		public bool IsVectorOrientedToObserver(Vector3d planeNormal)
		{
			this.Renvozoate();
			return this.IsVectorOrientedToObserverInternal(planeNormal);
		}

		public bool IsPlaneOrientedToObserver(Vector3d o, Vector3d v1, Vector3d v2)
		{
			this.Renvozoate();
			// The raw facing test assumes a right-handed world and is flipped for a left-handed
			// one.
			bool ret = this.IsPlaneOrientedToObserverInternal(o, v1, v2) ^ IsLeftHandWorld;
			return ret;
		}
		#endregion

		/// <summary>
		/// Use in a using block: the device settings at construction are restored on Dispose, and a
		/// second Dispose does nothing.
		/// </summary>
		internal sealed class StateKeeper : IDisposable
		{
			private Device _device;
			private object _savedState;
			public StateKeeper(Device device)
			{
				_device  = device;
				_savedState = device.CurrentState;
			}
			
			public void Dispose()
			{
				if (_device != null)
				{
					_device.CurrentState = _savedState;
					_savedState = null;
					_device = null;
				}
			}
		}
	}
}
