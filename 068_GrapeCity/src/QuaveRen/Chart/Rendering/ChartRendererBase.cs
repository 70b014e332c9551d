/*
 * Forms the base of chart renderers: it keeps all view settings in one struct and passes drawing
 * calls through a style transformer to abstract primitives that subclasses implement. Each
 * settings setter, except ShouldTransform, marks the state invalid. Containment tests and
 * SetPoints recalculate first, which needs a non-empty clip rectangle and bar before OnRecalculate
 * runs. The whole state can be pushed and popped as one value, and StateScope uses this to restore
 * the settings when it is disposed.
 */
using Vector = GrapeCity.QuaveRen.Chart.Rendering.OrientationKind;
namespace GrapeCity.QuaveRen.Chart.Rendering
{
	using System;
	using System.Collections;
	using System.Drawing;
	using System.Text;

	using GrapeCity.QuaveRen.Chart.Core.Objects;
	using GrapeCity.QuaveRen.Chart.Graphics;

	internal abstract class ChartRendererBase
	{
		/// <summary>
		/// All settings live in one value type, so a single assignment saves or restores every
		/// field together.
		/// </summary>
		private struct RendererState
		{
			public bool IsValid;
			public Rectangle ClipRect;
			public Bar CurrentBar;
			public float Left;
			public float Top;
			public float Right;
			public float Bottom;
			public float FocalLength;
			public ProjectionType Projection;
			public bool HasTriangle;
			public Vector FirstEdge, SecondEdge, BasePoint;
			public bool IsMirrored, IsVisible;
			public float Opacity;
			public Vector CameraPosition;
			public Vector CameraDirection;
			public bool ShouldTransform;

			/// <summary>
			/// Only these fields get explicit values. Opacity stays 0, and ClipRect and CurrentBar
			/// stay empty, so both must be set before any recalculation.
			/// </summary>
			internal void SetDefaults()
			{
				FocalLength = 50f;

				IsVisible = true;

				Projection = default(ProjectionType);

				CameraPosition = new Vector(0, 0, 1000);
				CameraDirection = new Vector(0, 0, 1);
			}
		};

		private RendererState state;

		// template methods
		/// <summary>
		/// Sets the anti-aliasing mode.
		/// </summary>
		/// <param name="a">The <see cref="AntiAliasMode"/> value.</param>
		protected abstract void SetAntiAlias(AntiAliasMode a);

		/// <summary>
		/// Resets the anti-aliasing mode.
		/// </summary>
		protected abstract void RestoreAntiAlias();

		protected abstract void OnRecalculate();

		internal abstract void SetViewport(RectangleF a);

		internal abstract void ResetViewport();

		internal abstract void DrawWithHandler(IMouseHandler a);

		internal abstract void DrawWithHandler(IMouseHandler a, DrawParams b);

		internal abstract ProjectedPoint Project(TextLabel a);

		// The names the renderers measure text labels by.
		internal ProjectedPoint Measure(TextLabel label) => Project(label);
		internal ProjectedPoint MeasureItem(TextLabel label) => Project(label);
		internal ProjectedPoint MeasureText(TextLabel label) => Project(label);
		internal ProjectedPoint __neac246d156cce3167223053c(TextLabel label) => Project(label);

		protected abstract void AddRange(ICollection a);

		protected abstract void DrawPolyline(Line a, PointF[] b, bool c, bool d);

		protected abstract void DrawPolyline(Line a, PointF[] b, bool c, bool d, LineJoin e);

		protected abstract void DrawMarker(Line a, PointF b, float c, float d);

		protected abstract void DrawSegments(Line a, float b, PointF[] c);

		protected abstract void FillBackdropPolygon(Line a, Backdrop b, PointF[] c);

		protected abstract void FillGradientRect(Line line, Backdrop a,
			PointF b, RectangleF c, float d, float e, float f, float g);

		protected abstract void FillGradientOval(Line line, Backdrop a,
			PointF b, float c, float d, float e, float f, float g, float h);

		protected abstract void DrawBackdropPath(Line a, Backdrop b, float c, float d, PointF[] e);

		protected abstract void DrawText(Shape2 a, PointF b, string c, Line d, Backdrop e);

		protected abstract Vector ComputePosition();

		protected abstract bool ContainsPoint(Vector a);

		protected abstract bool ContainsTriangle(Vector a, Vector b, Vector c);

		// state
		public Bar CurrentBar
		{
			get { return state.CurrentBar; }
			// This and the other settings setters clear IsValid, so the next containment test or
			// SetPoints calls OnRecalculate again.
			set { state.IsValid = false; state.CurrentBar = value; }
		}

		public virtual Rectangle ClipBounds
		{
			get { return state.ClipRect; }
			set { state.IsValid = false; state.ClipRect = value; }
		}

		public float Left
		{
			get { return state.Left; }
			set { state.IsValid = false; state.Left = value; }
		}

		public float Top
		{
			get { return state.Top; }
			set { state.IsValid = false; state.Top = value; }
		}

		public float Right
		{
			get { return state.Right; }
			set { state.IsValid = false; state.Right = value; }
		}

		public float Bottom
		{
			get { return state.Bottom; }
			set { state.IsValid = false; state.Bottom = value; }
		}

		public float FocalLength
		{
			get { return state.FocalLength; }
			set { state.IsValid = false; state.FocalLength = value; }
		}

		public ProjectionType Projection
		{
			get { return state.Projection; }
			set { state.Projection = value; state.IsValid = false; }
		}

		internal Vector BasePoint
		{
			get
			{
				// HasTriangle becomes true only in SetPoints, so the triangle getters throw until
				// SetPoints has been called on the current state.
				if (!state.HasTriangle)
					throw new InvalidOperationException(StringTable.GetString(38146));

				return state.BasePoint;
			}
		}

		internal Vector FirstEdge
		{
			get
			{
				if (!state.HasTriangle)
					throw new InvalidOperationException(StringTable.GetString(38160));

				return state.FirstEdge;
			}
		}

		internal Vector SecondEdge
		{
			get
			{
				if (!state.HasTriangle)
					throw new InvalidOperationException(StringTable.GetString(38182));

				return state.SecondEdge;
			}
		}

		internal Vector Normal
		{
			get
			{
				if (!state.HasTriangle)
					throw new InvalidOperationException(StringTable.GetString(38196));

				// When mirrored, the operands of ^ are swapped, so the normal is taken from the
				// edges in reverse order.
				return !IsMirrored ? state.FirstEdge ^ state.SecondEdge : state.SecondEdge ^ state.FirstEdge;
			}
		}

		internal bool IsMirrored
		{
			get { return state.IsMirrored; }
			set { state.IsMirrored = value; state.IsValid = false; }
		}

		public float Opacity
		{
			get { return state.Opacity; }
			set 
			{ 
				// Both ends are allowed: 0 and 1 pass, and 1.01 or -0.1 throws.
				if (value < 0 || value > 1)
					throw new ArgumentOutOfRangeException(StringTable.GetString(38218), StringTable.GetString(38236));

				state.IsValid = false;
				state.Opacity = value;
			}
		}

		public Vector CameraPosition
		{
			get { return state.CameraPosition; }
			set 
			{ 
				state.IsValid = false;
				state.CameraPosition = value; 
				// The direction is derived from the position divided by its Length. For the
				// default position (0,0,1000), this matches the default direction (0,0,1).
				state.CameraDirection = state.CameraPosition / state.CameraPosition.Length;
			}
		}

		public Vector CameraDirection
		{
			get { return state.CameraDirection; }
		}

		public bool IsVisible
		{
			get { return state.IsVisible; }
			set { state.IsValid = false; state.IsVisible = value; }
		}

		internal bool ShouldTransform
		{
			get { return state.ShouldTransform; }
			// Unlike the other settings, this does not invalidate the state, because it only
			// decides whether the transformer applies to styles.
			set { state.ShouldTransform = value; }
		}

		private IStyleApplier transformer = IdentityStyleResolver.Instance;

		internal IStyleApplier Transformer
		{
			get { return transformer; }
			// A null value falls back to the identity resolver, so the drawing wrappers can call
			// Apply without a null check.
			set { transformer = value ?? IdentityStyleResolver.Instance; }
		}

		protected ChartRendererBase()
		{
			state.SetDefaults();
		}

		internal object SavedState
		{
			// Returns a new Stack holding one copy of the state. Assigning that stack back pops
			// the copy, which restores every setting, including IsValid and HasTriangle.
			get
			{
				Stack a = new Stack();
				PushState(a);
				return a;
			}
			set { PopState((Stack)value); }
		}

		internal virtual void PushState(Stack a)
		{
			a.Push(state);
		}

		internal virtual void PopState(Stack a)
		{
			state = (RendererState)a.Pop();
		}

		/// <summary>
		/// Auto leaves the current mode alone; ResetAntiAlias must be given the same mode so the
		/// restore pairs with the set.
		/// </summary>
		internal void ApplyAntiAlias(AntiAliasMode a)
		{
			if (a != AntiAliasMode.Auto)
				SetAntiAlias(a);
		}

		internal void ResetAntiAlias(AntiAliasMode a)
		{
			if (a != AntiAliasMode.Auto)
				RestoreAntiAlias();
		}

		/// <summary>
		/// Captures the state when it is constructed and writes it back on Dispose, so a using
		/// block undoes every setting changed inside it.
		/// </summary>
		internal sealed class StateScope : IDisposable
		{
			private ChartRendererBase renderer;
			private object savedState;

			public StateScope(ChartRendererBase a)
			{
				renderer = a;
				savedState = a.SavedState;
			}

			public void Dispose()
			{
				// The renderer reference is cleared after the first Dispose, so a second Dispose
				// does nothing.
				if (renderer != null)
				{
					renderer.SavedState = savedState;
					savedState = null;
				}

				renderer = null;
			}
		}

		/// <summary>
		/// Recalculation needs both a non-empty clip rectangle and a non-empty bar; otherwise it
		/// throws before OnRecalculate is called.
		/// </summary>
		private void ValidateBounds()
		{
			if (state.ClipRect.IsEmpty)
				throw new InvalidOperationException(StringTable.GetString(38528));

			if (state.CurrentBar.IsEmpty)
				throw new InvalidOperationException(StringTable.GetString(38558));
		}

		private void EnsureRecalculated()
		{
			// The check is skipped while the state is valid, so OnRecalculate runs at most once
			// between setting changes.
			if (state.IsValid)
				return;

			ValidateBounds();
			OnRecalculate();
			state.IsValid = true;
		}

		public virtual bool SetPoints(Vector a, Vector b, Vector c)
		{
			// Recalculation happens before the triangle fields are stored. A failed check leaves
			// the previous triangle in place.
			EnsureRecalculated();

			state.HasTriangle = true;
			state.BasePoint = a;
			state.FirstEdge = b;
			state.SecondEdge = c;

			return true;
		}

		internal void DrawHandler(IMouseHandler a, int b)
		{
			// The draw parameters made here carry only the item index, with no point source.
			DrawWithHandler(a, new DrawParams(b, null));
		}

		internal void AddItem(ChartItem a)
		{
			// A null item is ignored; any other item is wrapped in a one-element array and passed
			// to AddRange.
			if (a != null)
				AddItems(new ChartItem[] { a });
		}

		internal void AddItems(ICollection a)
		{
			AddRange(a);
		}

		/// <summary>
		/// The short overloads pass true for the fourth flag of DrawPolyline.
		/// </summary>
		internal void StrokePolyline(Line a, PointF[] b, bool c)
		{
			StrokePolylineFull(a, b, c, true);
		}

		internal void StrokePolylineJoin(Line a, PointF[] b, bool c, LineJoin d)
		{
			StrokePolylineJoinFull(a, b, c, true, d);
		}

		/// <summary>
		/// Each wrapper runs its styles through the transformer with the current ShouldTransform
		/// flag before handing them to the abstract primitive.
		/// </summary>
		internal void StrokePolylineFull(Line a, PointF[] b, bool c, bool d)
		{
			DrawPolyline(transformer.Apply(a, ShouldTransform), b, c, d);
		}
		internal void StrokePolylineJoinFull(Line a, PointF[] b, bool c, bool d, LineJoin e)
		{
			DrawPolyline(transformer.Apply(a, ShouldTransform), b, c, d, e);
		}
		internal void DrawMarkerAt(Line a, PointF b, float c, float d)
		{
			DrawMarker(transformer.Apply(a, ShouldTransform), b, c, d);
		}
		internal void DrawSegmentsAt(Line a, float b, PointF[] c)
		{
			DrawSegments(transformer.Apply(a, ShouldTransform), b, c);
		}

		internal void FillBackdrop(Backdrop a, PointF[] b)
		{
			// The polygon is filled with no outline, because the line is passed as null.
			FillBackdropPolygon(null, transformer.Apply(a, ShouldTransform), b);
		}

		internal void FillGradient(Line a, Backdrop b, PointF c, RectangleF d, float e, float f, float g, float h)
		{
			Backdrop backdrop = b;

			// Any gradient backdrop is drawn as a solid fill of its first colour, fitted to its
			// picture bounds. Other styles, and a null backdrop, pass through unchanged.
			if (b != null && b.GraphicsBackdropStyle == BackdropStyle.Gradient)
			{
				backdrop = new Backdrop(b.GraphicsColor1);
				backdrop.FitToRectangle(b.PictureBounds);
			}

			FillGradientRect(transformer.Apply(a, ShouldTransform),               
				transformer.Apply(backdrop, ShouldTransform), c, d, e, f, g, h);
		}

		internal void FillGradientOval(Line a, Backdrop b, PointF c, float d, 
			float e, float f, float g, float h, float i, bool j)
		{
			Backdrop backdrop = b;

			// Only when j is set, linear gradients are replaced by a solid first colour; centre
			// and corner gradients are kept. A null b draws the line only.
			if (j && b != null && b.GraphicsBackdropStyle == BackdropStyle.Gradient &&
				b.Gradient != GradientType.FromCenter &&
				b.Gradient != GradientType.FromCorner)
			{
				backdrop = new Backdrop(b.GraphicsColor1);
			}

			FillGradientOval(transformer.Apply(a, ShouldTransform),               
				transformer.Apply(backdrop, ShouldTransform), c, d, e, f, g, h, i);
		}

		internal void DrawBackdropPathAt(Line a, Backdrop b, float c, float d, PointF[] e)
		{
			DrawBackdropPath(transformer.Apply(a, ShouldTransform),
				transformer.Apply(b, ShouldTransform), c, d, e);
		}

		internal void DrawTextAt(Shape2 a, PointF b, string c, Line d, Backdrop e)
		{
			DrawText(transformer.Apply(a, ShouldTransform), b, c, transformer.Apply(d, ShouldTransform), transformer.Apply(e, ShouldTransform));
		}

		public Vector GetPosition()
		{
			// This does not recalculate first, unlike the containment tests.
			return ComputePosition();
		}

		public bool ContainsPointAt(Vector a)
		{
			EnsureRecalculated();
			return ContainsPoint(a);
		}

		public bool ContainsTriangleAt(Vector a, Vector b, Vector c)
		{
			EnsureRecalculated();
			// The subclass result is flipped when mirrored, e.g. true becomes false.
			return ContainsTriangle(a, b, c) ^ IsMirrored;
		}
	}
}
