/*
 * Base for chart devices that project a 3D input region onto a 2D output rectangle and draw chart
 * shapes there. Setters clear the StateHolder's IsValid flag, and plane and orientation queries
 * call Renvozoate to check the regions and let the subclass rebuild its matrices only when needed.
 * The public draw calls pass each style through the color mapper and forward to protected abstract
 * *Internal methods the subclass implements. CurrentState and StateKeeper save the whole state as
 * a Stack and restore it later, so temporary projection changes can be undone.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Drawing;
using Rectangle = System.Drawing.Rectangle;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics
{
	using Rectangle = System.Drawing.Rectangle;
	using Text = GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes.Text;
	/// <summary>
	/// Keeps all projection and lighting settings in one struct so they can be saved and restored
	/// as a unit. Any change marks the struct invalid until the next renvozoation.
	/// </summary>
	internal abstract class DrawingDevice : IChartDevice
	{
		#region State Holder

		/// <summary>
		/// Starts as NullColorMapper.Instance and the setter turns null back into it, so the draw
		/// methods call Translate without null checks.
		/// </summary>
		private IColorMapper colorMapper = NullColorMapper.Instance;

		/// <summary>
		/// Being a struct, pushing it onto the state stack boxes a copy, so later changes to the
		/// device do not alter a saved snapshot.
		/// </summary>
		private struct StateHolder
		{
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

			/// <summary>
			/// Fields not set here keep their defaults: IsValid false, empty regions, zero angles
			/// and ratio, no plane. The light source (0, 0, 1000) and its normalized form (0, 0, 1)
			/// are set together so they agree.
			/// </summary>
			internal void SetInitialValues()
			{
				this.Projection = ProjectionType.Identical;
				this.PerspectiveRatio = 50.0f;
				this.IsInfiniteLightSource = true;
				this.LightSource = new Vector3d(0, 0, 1000);
				this.NormalizedLightSource = new Vector3d(0, 0, 1);
			}
		}

		#endregion

		protected DrawingDevice()
		{
			this.stateHolder = new StateHolder();
			this.stateHolder.SetInitialValues();
		}

		private StateHolder stateHolder;

		#region IChartDevice Members

		/// <summary>
		/// Setters here invalidate the derived state; subclasses rebuild it in OnRenvozoate only
		/// when plane or orientation queries need it.
		/// </summary>
		public Bar InputRegion
		{
			get { return this.stateHolder.InputRegion; }
			set
			{
				this.stateHolder.IsValid = false;
				this.stateHolder.InputRegion = value;
			}
		}

		/// <summary>
		/// Virtual so subclasses can react to a new output rectangle; the base setter invalidates
		/// the derived state like every other projection setter.
		/// </summary>
		public virtual Rectangle OutputRegion
		{
			get { return this.stateHolder.OutputRegion; }
			set
			{
				stateHolder.IsValid = false;
				this.stateHolder.OutputRegion = value;
			}
		}

		public float RotationAngleX
		{
			get { return this.stateHolder.RotationAngleX; }
			set
			{
				stateHolder.IsValid = false;
				this.stateHolder.RotationAngleX = value;
			}
		}

		public float RotationAngleY
		{
			get { return this.stateHolder.RotationAngleY; }
			set
			{
				this.stateHolder.IsValid = false;
				this.stateHolder.RotationAngleY = value;
			}
		}

		public float DX
		{
			get { return this.stateHolder.OrthoDX; }
			set
			{
				this.stateHolder.IsValid = false;
				this.stateHolder.OrthoDX = value;
			}
		}

		public float DY
		{
			get { return this.stateHolder.OrthoDY; }
			set
			{
				this.stateHolder.IsValid = false;
				this.stateHolder.OrthoDY = value;
			}
		}

		public float PerspectiveRatio
		{
			get { return this.stateHolder.PerspectiveRatio; }
			set
			{
				this.stateHolder.IsValid = false;
				this.stateHolder.PerspectiveRatio = value;
			}
		}

		public ProjectionType Projection
		{
			get { return this.stateHolder.Projection; }
			set
			{
				this.stateHolder.Projection = value;
				this.stateHolder.IsValid = false;
			}
		}

		/// <summary>
		/// Throws until SetPlane has been called at least once; a restored state brings back
		/// whatever IsPlaneSet it held.
		/// </summary>
		internal Vector3d LastPlaneOrigin
		{
			get
			{
				if (!this.stateHolder.IsPlaneSet)
				{
					throw new InvalidOperationException("No plane was set.");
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
					throw new InvalidOperationException("No plane was set.");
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
					throw new InvalidOperationException("No plane was set.");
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
					throw new InvalidOperationException("No plane was set.");
				}
				// Computed on every call from the stored axes rather than stored; the two operands
				// of ^ are taken in opposite order when IsLeftHandWorld is set.
				Vector3d lastPlaneOZ = this.IsLeftHandWorld
					? this.stateHolder.LastPlaneOY ^
					  this.stateHolder.LastPlaneOX
					: this.stateHolder.LastPlaneOX ^
					  this.stateHolder.LastPlaneOY;

				return lastPlaneOZ;
			}
		}

		internal bool IsLeftHandWorld
		{
			get
			{
				return this.stateHolder.IsLeftHandWorld;
			}
			set
			{
				this.stateHolder.IsLeftHandWorld = value;
				this.stateHolder.IsValid = false;
			}
		}

		/// <summary>
		/// The range check runs before anything changes, so 1.5 throws and leaves both the ratio
		/// and IsValid as they were.
		/// </summary>
		public float DirectionalLightRatio
		{
			get { return this.stateHolder.DirectionalLightRatio; }
			set
			{
				if (value < 0.0f || value > 1.0f)
				{
					throw new ArgumentOutOfRangeException("value", "DirectionalLightRatio should be between 0 and 1 inclusive");
				}
				this.stateHolder.IsValid = false;
				this.stateHolder.DirectionalLightRatio = value;
			}
		}
		public Vector3d LightSource
		{
			get { return this.stateHolder.LightSource; }
			set
			{
				this.stateHolder.IsValid = false;
				this.stateHolder.LightSource = value;
				// The normalized direction is refreshed on every assignment by dividing by Length,
				// so NormalizedLightSource has no setter of its own.
				this.stateHolder.NormalizedLightSource = this.stateHolder.LightSource / this.stateHolder.LightSource.Length;
			}
		}

		public Vector3d NormalizedLightSource
		{
			get { return this.stateHolder.NormalizedLightSource; }
		}

		public bool InfiniteLightSource
		{
			get
			{
				return this.stateHolder.IsInfiniteLightSource;
			}
			set
			{
				this.stateHolder.IsValid = false;
				this.stateHolder.IsInfiniteLightSource = value;
			}
		}

		/// <summary>
		/// Does not invalidate the state; it is only passed to every Translate call.
		/// </summary>
		internal bool PreserveColorInfo
		{
			get { return this.stateHolder.PreserveColor; }
			set { this.stateHolder.PreserveColor = value; }
		}

		internal IColorMapper ColorMapper
		{
			get
			{
				return this.colorMapper;
			}
			set
			{
				this.colorMapper = value ?? NullColorMapper.Instance;
			}
		}

		#endregion

		/// <summary>
		/// AntiAliasMode.None is skipped here and in PopAntiAliasingMode, so a push and a pop given
		/// the same mode stay paired on the subclass's stack.
		/// </summary>
		internal void PushAntiAliasingMode(AntiAliasMode mode)
		{
			if (mode != AntiAliasMode.None)
			{
				this.PushAAMode(mode);
			}
		}

		internal void PopAntiAliasingMode(AntiAliasMode mode)
		{
			if (mode != AntiAliasMode.None)
			{
				this.PopAAMode();
			}
		}

		protected abstract void PushAAMode(AntiAliasMode mode);
		protected abstract void PopAAMode();

		/// <summary>
		/// Both regions must be non-empty before the subclass rebuilds its matrices; otherwise
		/// InvalidOperationException is thrown.
		/// </summary>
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

		protected abstract void OnRenvozoate();
		/// <summary>
		/// IsValid is set only after OnRenvozoate returns, so a failed check or rebuild leaves the
		/// state invalid and the next query tries again.
		/// </summary>
		private void Renvozoate()
		{
			if (!this.stateHolder.IsValid)
			{
				CheckState();
				OnRenvozoate();
				this.stateHolder.IsValid = true;
			}
		}

		#region IChartDevice Members

		/// <summary>
		/// Renvozoates before storing the plane so the plane is used with current matrices. Plane
		/// getters throw until this has run once.
		/// </summary>
		public virtual bool SetPlane(Vector3d origin, Vector3d ortX, Vector3d ortY)
		{
			Renvozoate();
			this.stateHolder.IsPlaneSet = true;
			this.stateHolder.LastPlaneOrigin = origin;
			this.stateHolder.LastPlaneOX = ortX;
			this.stateHolder.LastPlaneOY = ortY;
			return true;
		}

        /// <summary>
        /// Wraps the item index in DrawParams with a null second argument and uses the DrawParams
        /// overload.
        /// </summary>
        internal void RegisteredDrawEnd(IMouseHandler handler, int itemIndex)
		{
			RegisteredDrawEnd(handler, new DrawParams(itemIndex, null));
		}

		/// <summary>
		/// Wraps the single shape in a one-element array so all drawing goes through DrawInternal.
		/// </summary>
		public void Draw(Shape s)
		{
			this.Draw(new Shape[] {s});
		}

		public void Draw(ICollection collection)
		{
			DrawInternal(collection);
		}

		/// <summary>
		/// Defaults isCentered to true.
		/// </summary>
		internal void DrawPolyline(Line style, PointF[] polyLine, bool isClosed)
		{
			this.DrawPolyline(style, polyLine, isClosed, true);
		}

		internal void DrawPolyline(Line style, PointF[] polyLine, bool isClosed, bool isCentered)
		{
			this.DrawPolylineInternal(this.colorMapper.Translate(style, this.PreserveColorInfo),
				polyLine, isClosed, isCentered);
		}

		internal void DrawEllipse(Line style, PointF center, float rx, float ry)
		{
			this.DrawEllipseInternal(this.colorMapper.Translate(style, this.PreserveColorInfo),
				center, rx, ry);
		}

		internal void DrawCurve(Line lineStyle, float tension, PointF[] pointData)
		{
			this.DrawCurveInternal(this.colorMapper.Translate(lineStyle, this.PreserveColorInfo),
				tension, pointData);
		}

		/// <summary>
		/// Passes a null line style, so the polygon is only filled and not outlined.
		/// </summary>
		internal void DrawPolygon(Backdrop fillStyle, PointF[] polygon)
		{
			this.DrawPolygonInternal(
				null,
				this.colorMapper.Translate(fillStyle, this.PreserveColorInfo),
				polygon);
		}

		internal void DrawPolarPolygon(Line lineStyle, Backdrop fillStyle,
			PointF center, RectangleF bounds,
			float height, float startAngle, float sweepAngle,
			float topRadiusFactor)
		{
			// A gradient is replaced by a solid backdrop of the gradient's first color, already
			// alpha-adjusted, and fitted to the original bounds. A null fill is passed on
			// unchanged.
			Backdrop gradFill = fillStyle;
            if (fillStyle != null && fillStyle.GraphicsBackdropStyle == BackdropStyle.Gradient)
			{
				gradFill = new Backdrop(fillStyle.Color);
				gradFill.FitToRectangle(fillStyle.Bounds);
			}
			DrawPolarPolygonInternal(this.colorMapper.Translate(lineStyle, this.PreserveColorInfo),
				this.colorMapper.Translate(gradFill, this.PreserveColorInfo),
				center, bounds, height,
				startAngle, sweepAngle,
				topRadiusFactor);
		}

		internal void DrawSector(Line lineStyle, Backdrop fillStyle,
			PointF center, float innerRx, float innerRy, float outerRx, float outerRy,
			float startAngle, float sweepAngle, bool simplifyGradients)
		{
			// The gradient is reduced to a solid fill only when simplifyGradients is true, and
			// unlike DrawPolarPolygon the new backdrop keeps the default bounds.
			Backdrop gradFill = fillStyle;
			// Like DrawPolarPolygon, a null fillStyle is passed on as is.
			if (simplifyGradients && fillStyle != null && fillStyle.GraphicsBackdropStyle == BackdropStyle.Gradient)
			{
				gradFill = new Backdrop(fillStyle.Color);
			}
			DrawSectorInternal(this.colorMapper.Translate(lineStyle, this.PreserveColorInfo),
				this.colorMapper.Translate(gradFill, PreserveColorInfo),
				center,
				innerRx, innerRy, outerRx, outerRy,
				startAngle, sweepAngle);
		}

        internal void DrawSpline3d(Line lineStyle, Backdrop fillStyle, float width, float tension, PointF[] pointData)
        {
            DrawSpline3dInternal(this.colorMapper.Translate(lineStyle, this.PreserveColorInfo),
                this.colorMapper.Translate(fillStyle, this.PreserveColorInfo),
                width, tension, pointData);
        }

		internal void DrawText(TextStyle textStyle, PointF anchorPoint, string text, Line boundStrokeStyle, Backdrop boundFillStyle)
		{
			// The text style and the bound fill go through the color mapper.
			this.DrawTextInternal(this.colorMapper.Translate(textStyle, this.PreserveColorInfo),
				anchorPoint, text,
				boundStrokeStyle,
				this.colorMapper.Translate(boundFillStyle, this.PreserveColorInfo));
		}

		internal void DrawRectangle(Line lineStyle, Backdrop fillStyle, RectangleF bounds, bool isCentered)
		{
			// Like the other draw calls, the styles are passed on through the color mapper.
			this.DrawRectangleInternal(this.colorMapper.Translate(lineStyle, this.PreserveColorInfo), this.colorMapper.Translate(fillStyle, this.PreserveColorInfo), bounds, isCentered);
		}

		public Vector3d GetObserverPoint()
		{
			return this.GetObserverPointInternal();
		}

		public bool IsVectorOrientedToObserver(Vector3d planeNormal)
		{
			Renvozoate();
			return this.IsVectorOrientedToObserverInternal(planeNormal);
		}

		/// <summary>
		/// Builds a vector ret that lies in the plane: (Y, -X, 0) when the normal has an X or Y
		/// part, else (0, Z, -Y). For example, normal (1, 2, 0) gives ret (2, -1, 0), with dot
		/// product 2 - 2 = 0. A second vector is formed from normal ^ ret, and the plane is then
		/// tested.
		/// </summary>
		public bool IsVectorOrientedToObserver(Vector3d origin, Vector3d planeNormal)
		{
			Vector3d v1;
			Vector3d ret;
			if (planeNormal.X != 0.0 || planeNormal.Y != 0.0)
			{
				ret = new Vector3d(planeNormal.Y, -planeNormal.X, 0);
			}
			else
			{
				ret = new Vector3d(0, planeNormal.Z, -planeNormal.Y);
			}
			v1 = planeNormal ^ ret;
			return this.IsPlaneOrientedToObserver(origin, ret, v1);
		}

		public bool IsPlaneOrientedToObserver(Vector3d o, Vector3d v1, Vector3d v2)
		{
			Renvozoate();
			// XOR with IsLeftHandWorld flips the subclass's answer when the world is left-handed.
			return this.IsPlaneOrientedToObserverInternal(o, v1, v2) ^ this.IsLeftHandWorld;
		}

		protected abstract void DrawInternal(ICollection collection);
		protected abstract void DrawPolylineInternal(Line style, PointF[] polyline, bool isClosed, bool isCentered);
		protected abstract void DrawEllipseInternal(Line style, PointF center, float rx, float ry);
		protected abstract void DrawCurveInternal(Line lineStyle, float tension, PointF[] pointData);
		protected abstract void DrawPolygonInternal(Line lineStyle, Backdrop fillStyle, PointF[] polygon);
        protected abstract void DrawPolarPolygonInternal(Line lineStyle, Backdrop fillStyle, PointF center, RectangleF bounds, float height, float startAngle, float sweepAngle, float topRadiusFactor);
        protected abstract void DrawSectorInternal(Line lineStyle, Backdrop fillStyle, PointF center, float innerRx, float innerRy, float outerRx, float outerRy, float startAngle, float sweepAngle);

        protected abstract void DrawSpline3dInternal(Line lineStyle, Backdrop fillStyle, float width, float tension, PointF[] pointData);
        
        protected abstract void DrawTextInternal(TextStyle textStyle, PointF anchorPoint, string textValue, Line boundStrokeStyle, Backdrop boundFillStyle);
		protected abstract void DrawRectangleInternal(Line style, Backdrop fillStyle, RectangleF bounds, bool isCentered);

		protected abstract Vector3d GetObserverPointInternal();
		protected abstract bool IsVectorOrientedToObserverInternal(Vector3d planeNormal);
		protected abstract bool IsPlaneOrientedToObserverInternal(Vector3d origin, Vector3d v1, Vector3d v2);
		public abstract PointF[] TransformPoints(PointF[] points);

		#endregion

		internal abstract RectangleF? ClipBounds
		{ get; set; }

		#region RegisteredDrawStart/End

		internal abstract void RegisteredDrawStart();

		// The function receives output region of graphs in full page coordinates.    
		internal abstract void RegisteredDrawEnd(IMouseHandler handler);

		internal abstract void RegisteredDrawEnd(IMouseHandler handler, DrawParams drawParams);

		#endregion

		internal abstract RectangleF GetInputBounds();

		/// <summary>
		/// Uses a default Bar for the input region.
		/// </summary>
		public IMouseHandler CreateMouseHandler()
		{
			return CreateMouseHandler(new Bar());
		}

		public abstract IMouseHandler CreateMouseHandler(Bar bar);

		public abstract MeasureTextInfo MeasureText(Text text);

		public abstract MeasureTextInfoEx MeasureTextEx(string text, PointF anchorPoint, TextStyle textStyle);

		/// <summary>
		/// Takes a snapshot of the device state when created and puts it back on Dispose, meant for
		/// a using block around temporary projection changes. Fields are nulled after the first
		/// Dispose, so a second Dispose does nothing.
		/// </summary>
		internal sealed class StateKeeper : IDisposable
		{
			public StateKeeper(IChartDevice device)
			{
				_device = device;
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

			IChartDevice _device;
			object _savedState;
		}

		public object CurrentState
		{
			get
			{
				// Each read builds a new Stack through SaveState. Overrides that push extra values
				// must pop them in reverse order in Restore, because Restore pops the base
				// StateHolder last.
				var stack = new Stack();
				SaveState(stack);
				return stack;
			}
			set
			{
				// The cast accepts only a Stack; any other object throws InvalidCastException.
				this.Restore((Stack)value);
			}
		}
		
		internal virtual void SaveState(Stack stack)
		{
            // Pushes a boxed copy of the struct, including IsValid and IsPlaneSet.
            stack.Push(this.stateHolder);
		}

		internal virtual void Restore(Stack stack)
		{
            // Restoring also brings back IsValid, so no forced renvozoation follows a restore.
            this.stateHolder = ((StateHolder)stack.Pop());
		}
	}
}
