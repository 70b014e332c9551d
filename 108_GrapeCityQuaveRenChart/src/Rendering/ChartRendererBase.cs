/*
 * Holds the renderer's view parameters in one copyable struct and routes drawing requests to
 * abstract On* methods that concrete renderers implement. Every Line, Backdrop and TextStyle
 * passes through the resolver before it reaches those methods, so a resolver can swap styles, for
 * example for monochrome output. Changing a view property clears the prepared flag. The next
 * SetCoordinates, TryProject or TryProjectTriangle call then validates the viewport and bar and
 * runs OnPrepare once. SetCoordinates must run before Origin, XAxis, YAxis or Normal are read, and
 * StateScope saves the whole state and restores it on Dispose.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Drawing.Drawing2D;
using GrapeCity.QuaveRen.Chart.Graphics;
using LineJoin = GrapeCity.QuaveRen.Chart.Core.Objects.LineJoin;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	abstract class ChartRendererBase
	{
		/// <summary>
		/// All view parameters live in this value type, so saving pushes one boxed copy and
		/// restoring replaces every field at once, including hasCoordinates and isDirty.
		/// </summary>
		struct RendererState
		{
			/// <summary>
			/// True once OnPrepare has run for the current parameters; each view setter sets it to
			/// false and EnsurePrepared sets it back to true.
			/// </summary>
			public bool isDirty;//render parameters are valid
			public Rectangle viewport;
			public Bar bar;
			public float scale;
			public float tilt;
			public float rotation;
			public float perspective;
			public float depth;
			public ProjectionType projection;
			public bool hasCoordinates;
			public Orientation2 xAxis;
			public Orientation2 yAxis;
			public Orientation2 origin;
			public bool mirrored;
			public bool smoothing;
			public float opacity;
			public Orientation2 direction;
			public Orientation2 normalizedDirection;
			public bool cacheEnabled;
			/// <summary>
			/// Sets only projection, depth, smoothing and the two direction vectors; the other
			/// fields keep their defaults, so scale, tilt, rotation, perspective and opacity start
			/// at 0 and viewport starts empty.
			/// </summary>
			internal void Reset()
			{
				this.projection=ProjectionType.Identical;
				this.depth=50.0f;
				this.smoothing=true;
				this.direction=new Orientation2(0,0,1000);
				this.normalizedDirection=new Orientation2(0,0,1);
			}

		}
		/// <summary>
		/// Kept outside the state struct, so SavedState and StateScope do not save or restore the
		/// resolver.
		/// </summary>
		private RendererState state;
		private IStyleCopier resolver = DefaultStyleResolver.Default;

		//=======================================================
		//
		//	Constructor
		//
		//=======================================================
		protected ChartRendererBase()
		{
			this.state=new RendererState();
			this.state.Reset();
		}
		/// <summary>
		/// The getter builds a fresh Stack for SaveState to fill; the setter hands it to
		/// RestoreState, whose pops must mirror those pushes in reverse order.
		/// </summary>
		internal object SavedState
		{
			get
			{
				Stack stack=new Stack();
				this.SaveState(stack);
				return stack;
			}
			set
			{
				this.RestoreState((Stack)value);
			}
		}
		internal virtual void SaveState(Stack stack)
		{
			// Pushing the struct boxes a copy, so later property changes do not alter the saved
			// value.
			stack.Push(this.state);
		}
		internal virtual void RestoreState(Stack stack)
		{
			this.state=(RendererState)stack.Pop();
		}

		public Bar BarArea
		{
			get{return this.state.bar;}
			// Like every view setter here, this only clears isDirty; OnPrepare runs later, on the
			// next EnsurePrepared.
			set{this.state.isDirty=false;this.state.bar=value;}
		}
		public virtual Rectangle Viewport
		{
			get{return this.state.viewport;}
			set{this.state.isDirty=false;this.state.viewport=value;}
		}
		public float Scale
		{
			get{return this.state.scale;}
			set{this.state.isDirty=false;this.state.scale=value;}
		}
		public float Tilt
		{
			get{return this.state.tilt;}
			set{this.state.isDirty=false;this.state.tilt=value;}
		}
		public float Rotation
		{
			get{return this.state.rotation;}
			set{this.state.isDirty=false;this.state.rotation=value;}
		}

		public float Perspective
		{
			get{return this.state.perspective;}
			set{this.state.isDirty=false;this.state.perspective=value;}
		}
		public float Depth
		{
			get{return this.state.depth;}
			set{this.state.isDirty=false;this.state.depth=value;}
		}
		public ProjectionType Projection
		{
			get{return this.state.projection;}
			set{this.state.projection=value;this.state.isDirty=false;}
		}

		internal Orientation2 Origin
		{
			get
			{
				// Origin, XAxis and YAxis throw InvalidOperationException until SetCoordinates has
				// run or a restored state already had coordinates.
				if(!this.state.hasCoordinates)
					throw new InvalidOperationException("The current location of the observer must be defined beforehand (SetView method doesn't called).");
				return this.state.origin;
			}
		}
		internal Orientation2 XAxis
		{
			get
			{
				if(!this.state.hasCoordinates)
					throw new InvalidOperationException("The direction of the observer's vision must be defined beforehand (SetView method doesn't called).");
				return this.state.xAxis;
			}

		}
		internal Orientation2 YAxis
		{
			get
			{
				if(!this.state.hasCoordinates)
					throw new InvalidOperationException("The direction of the observer's head rotation must be defined beforehand (SetView method doesn't called).");
				return this.state.yAxis;
			}
		}
		internal Orientation2 Normal
		{
			get
			{
				if(!this.state.hasCoordinates)
					throw new InvalidOperationException("Two vectors defining the observer's position must be defined beforehand (SetView & GetUnit methods don't called).");
				// Swapping the operands of ^ when Mirrored is set gives the normal for the reverse
				// side of the surface.
				return this.Mirrored ? this.YAxis ^ this.XAxis : this.XAxis ^ this.YAxis;
			}
		}

		internal bool Mirrored
		{
			//	if the value is true the observer sees the reverse (right-to-left) side
			//	of the surface and the normal must be negated before surface rendering
			get{return this.state.mirrored;}
			set{this.state.mirrored=value;this.state.isDirty=false;}
		}

		public float Opacity
		{
			get{return this.state.opacity;}
			set
			{
				// Both bounds are inclusive: 0 and 1 are accepted, while 1.01 throws and leaves
				// the old opacity and isDirty untouched.
				if(value<0 || value>1)
					throw new ArgumentOutOfRangeException("value","value must be between 0 and 1");
				this.state.isDirty=false;
				this.state.opacity=value;
			}
		}
		public Orientation2 Direction2
		{
			get{return this.state.direction;}
			// normalizedDirection is recomputed in the same step by dividing the new direction by
			// its efh member, so the two stay in step; NormalizedDirection has no setter.
			set{this.state.isDirty=false;this.state.direction=value;this.state.normalizedDirection=this.state.direction/this.state.direction.efh;}
		}


		public Orientation2 NormalizedDirection
		{
			get{return this.state.normalizedDirection;}
		}
		
		public bool Smoothing
		{
			get{return this.state.smoothing;}
			set{this.state.isDirty=false;this.state.smoothing=value;}
		}


		internal bool CacheEnabled
		{
			get{return this.state.cacheEnabled;}
			// Unlike the view setters, this does not clear isDirty; the value is passed as
			// useStyles to every resolver call.
			set{this.state.cacheEnabled=value;}
		}

		internal IStyleCopier Resolver
		{
			get{return this.resolver;}
			// Assigning null restores the shared pass-through resolver, so the draw methods never
			// see a null resolver.
			set{this.resolver=value==null ? DefaultStyleResolver.Default : value;}
		}


		internal void PushAntiAlias(AntiAliasMode mode)
		{
			// AntiAliasMode.None skips the push here and the pop in PopAntiAlias, so callers must
			// pass the same mode to both to keep pushes and pops paired.
			if(mode!=AntiAliasMode.None)
				this.OnPushAntiAlias(mode);
		}
		protected abstract void OnPushAntiAlias(AntiAliasMode mode);


		internal void PopAntiAlias(AntiAliasMode mode)
		{
			if(mode!=AntiAliasMode.None)
				this.OnPopAntiAlias();
		}
		protected abstract void OnPopAntiAlias();


		private void ValidateRegions()
		{
			// Throws InvalidOperationException when the viewport is empty, then when the bar is
			// empty, in that order.
			if(this.state.viewport.IsEmpty)
				throw new System.InvalidOperationException("Debes definir la región de dibujo (propiedad ClientRectangle) antes de crear o actualizar la geometría.");
			if(this.state.bar.IsEmpty)
				throw new System.InvalidOperationException("Debes definir la parte de la superficie para el dibujo (propiedad PartsRectangle) antes de crear o actualizar la geometría.");
		}
		private void EnsurePrepared()
		{
			// If ValidateRegions or OnPrepare throws, isDirty stays false and the next call tries
			// again; otherwise repeated projections after one setter change prepare only once.
			if(!this.state.isDirty)
			{
				this.ValidateRegions();
				this.OnPrepare();
				this.state.isDirty=true;
			}
		}
		protected abstract void OnPrepare();

		internal abstract void OnSetClip(RectangleF rect);
		internal abstract void OnResetClip();
		internal abstract void OnFlush();
		public virtual bool SetCoordinates(Orientation2 origin,Orientation2 xAxis,Orientation2 yAxis)
		{
			// Preparing first means an empty viewport or bar throws before any coordinate is
			// stored.
			this.EnsurePrepared();
			this.state.hasCoordinates=true;
			this.state.origin=origin;
			this.state.xAxis=xAxis;
			this.state.yAxis=yAxis;
			return true;
		}
		internal void RegisterMouseHandler(IMouseHandler handler,int index)
		{
			// The index is wrapped in a DrawParams with a null second argument and sent to the
			// two-argument overload.
			this.OnRegisterMouseHandler(handler,new DrawParams(index,null));
		}
		internal abstract void OnRegisterMouseHandler(IMouseHandler handler);
		internal abstract void OnRegisterMouseHandler(IMouseHandler handler,DrawParams drawParams);

		internal void DrawItem(RenderItem item)
		{
			// A null item is ignored; otherwise it travels as a one-element array through
			// DrawItems.
			if(item!=null)
				this.DrawItems(new RenderItem[]{item});
		}
		internal void DrawItems(System.Collections.ICollection items)
		{
			this.OnDrawItems(items);
		}
		protected abstract void OnDrawItems(System.Collections.ICollection items);

		
		internal void DrawPolyline(Line line,PointF[] points,bool closed)
		{
			// Always centered, with a round join and smoothing on.
			this.DrawStyledPolyline(line,points,closed,true);
		}
		internal void DrawJoinedPolyline(Line line,PointF[] points,bool closed,LineJoin lineJoin)
		{
			this.DrawFullPolyline(line,points,closed,true,lineJoin,true);
		}


		internal void DrawStyledPolyline(Line line,PointF[] points,bool closed,bool centered)
		{
			// Each style-taking draw method resolves its Line, Backdrop or TextStyle with
			// CacheEnabled as useStyles, so overrides receive the resolver's result rather than
			// the caller's object.
			this.OnDrawPolyline(this.resolver.CopyLine(line,this.CacheEnabled),points,closed,centered,LineJoin.Round,true);
		}
		internal void DrawFullPolyline(Line line, PointF[] points, bool closed, bool centered,LineJoin lineJoin, bool smooth=true)
		{
			this.OnDrawPolyline(this.resolver.CopyLine(line,this.CacheEnabled),points,closed,centered,lineJoin,smooth);
		}
		protected abstract void OnDrawPolyline(Line line,PointF[] points,bool closed,bool centered,LineJoin lineJoin,bool smooth);
		
		internal void DrawMarker(Line line,PointF center,float width,float height)
		{
			this.OnDrawMarker(this.resolver.CopyLine(line,this.CacheEnabled),center,width,height);
		}
		protected abstract void OnDrawMarker(Line line,PointF center,float width,float height);

		internal void DrawStrokedPath(Line line,float width,PointF[] points)
		{
			this.OnDrawStrokedPath(this.resolver.CopyLine(line,this.CacheEnabled),width,points);
		}
		protected abstract void OnDrawStrokedPath(Line line,float width,PointF[] points);


		internal void FillPolygon(Backdrop backdrop,PointF[] points)
		{
			// The line argument is always null here, so only the fill is requested.
			this.OnFillPolygon(null,this.resolver.CopyBackdrop(backdrop,this.CacheEnabled),points);
		}
		protected abstract void OnFillPolygon(Line line,Backdrop backdrop,PointF[] points);



		internal void DrawGradientShape(Line line,Backdrop backdrop,PointF center,RectangleF bounds,float v1,float v2,float v3,float v4)
		{
			Backdrop fill=backdrop;
			// A gradient backdrop is replaced by a new Backdrop built from its edg member and
			// fitted to its edd member; other styles and null pass through unchanged.
			if(backdrop!=null && backdrop.edf==BackdropStyle.Gradient)
			{
				fill=new Backdrop(backdrop.edg);
				fill.FitToRectangle(backdrop.edd);
			}
			this.OnDrawGradientShape(this.resolver.CopyLine(line,this.CacheEnabled),this.resolver.CopyBackdrop(fill,this.CacheEnabled),center,bounds,v1,v2,v3,v4);
		}
		internal void DrawBackdropShape(Line line,Backdrop backdrop,PointF center,float v1,float v2,float v3,float v4,float v5,float v6,bool simplifyGradient)
		{
			Backdrop fill=backdrop;
			// Only linear gradient types are simplified; FromCenter and FromCorner keep the
			// original backdrop. A null backdrop draws the line only.
			if(simplifyGradient && backdrop!=null && backdrop.edf==BackdropStyle.Gradient
				&& backdrop.Gradient!= GradientType.FromCenter
				&& backdrop.Gradient!=GradientType.FromCorner)
			{
				// Unlike DrawGradientShape, the replacement is not fitted to a rectangle.
				fill=new Backdrop(backdrop.edg);
			}
			this.OnDrawBackdropShape(this.resolver.CopyLine(line,this.CacheEnabled),this.resolver.CopyBackdrop(fill,this.CacheEnabled),center,v1,v2,v3,v4,v5,v6);
		}
		
		
		protected abstract void OnDrawGradientShape(Line line,Backdrop backdrop,PointF center,RectangleF bounds,float v1,float v2,float v3,float v4);
		protected abstract void OnDrawBackdropShape(Line line,Backdrop backdrop,PointF center,float v1,float v2,float v3,float v4,float v5,float v6);
		protected abstract void OnFillPath(Backdrop backdrop,Drawing.Drawing2D.GraphicsPath path);
		
		
		internal void FillPathWithBackdrop(Line line, Backdrop backdrop, float v1, float v2, PointF[] points)
		{
			this.OnFillPathWithBackdrop(this.resolver.CopyLine(line,this.CacheEnabled),this.resolver.CopyBackdrop(backdrop,this.CacheEnabled),v1,v2,points);
		}
		protected abstract void OnFillPathWithBackdrop(Line line,Backdrop backdrop,float v1,float v2,PointF[] points);
		
		internal void DrawStyledText(TextStyle textStyle, PointF location, string text, Line border, Backdrop backdrop, bool flag=true)
		{
			this.OnDrawText(this.resolver.CopyTextStyle(textStyle,this.CacheEnabled),location,text,this.resolver.CopyLine(border,this.CacheEnabled),this.resolver.CopyBackdrop(backdrop,this.CacheEnabled),flag);
		}
		protected abstract void OnDrawText(TextStyle textStyle, PointF location, string text, Line border, Backdrop backdrop, bool flag);

		
		internal void FillStyledPath(Backdrop backdrop, GraphicsPath path)
		{
			this.OnFillPath(this.resolver.CopyBackdrop(backdrop,this.CacheEnabled),path);
		}
		
		internal abstract PointF[] OnGetCurvePoints(TextShape shape, bool flag = false);
		internal abstract PointF[] OnTransformPoints(PointF[] points);


		public Orientation2 GetProjection()
		{
			return this.OnGetProjection();
		}
		protected abstract Orientation2 OnGetProjection();
		public bool TryProject(Orientation2 point)
		{
			// Prepares first, unlike GetProjection, which calls OnGetProjection without checking
			// isDirty.
			this.EnsurePrepared();
			return this.OnTryProject(point);
		}
		protected abstract bool OnTryProject(Orientation2 point);

		public bool TryProjectTriangle(Orientation2 p1,Orientation2 p2,Orientation2 p3)
		{
			this.EnsurePrepared();
			// XOR with Mirrored inverts the override's answer while the reverse side is shown:
			// true becomes false and false becomes true.
			return this.OnTryProjectTriangle(p1,p2,p3) ^ this.Mirrored;
		}
		protected abstract bool OnTryProjectTriangle(Orientation2 p1,Orientation2 p2,Orientation2 p3);

		/// <summary>
		/// Captures the state on construction and writes it back on Dispose, so a using block
		/// undoes view changes made inside it.
		/// </summary>
		internal sealed class StateScope : System.IDisposable
		{

			private ChartRendererBase renderer;
			private object savedState;
			public StateScope(ChartRendererBase renderer)
			{
				this.renderer=renderer;
				this.savedState=renderer.SavedState;
			}
			public void Dispose()
			{
				// Clearing both fields makes a second Dispose do nothing.
				if(this.renderer!=null)
				{
					this.renderer.SavedState=this.savedState;
					this.savedState=null;
					this.renderer=null;
				}
			}
		}
	}
}
