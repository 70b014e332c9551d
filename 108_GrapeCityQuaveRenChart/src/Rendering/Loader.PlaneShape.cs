/*
 * Draws an axis box and lays out and draws the chart annotations. PlaneShape.Paint draws the box
 * backdrop, either thick in projection mode or flat, then its depth border ticks, then a second
 * pass of sections and axis tick lines. In that second pass, non-inverted WallPoint sections come
 * first, then the tick lines, then inverted sections. WallPoint.PrepareRender must run before
 * painting, because DrawSections skips any section whose root OwnerAxis is unset. ElementLayout
 * lays out every annotation against the plot axes before rendering any of them. EntryFilter
 * anchors points to its box by weak reference and hides them, so the point-set Layout leaves them
 * alone and the box's Layout moves them.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Rendering;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	/// <summary>
	/// Creates and configures the <see cref="PlaneShape"/> instance, which represents an axis box.
	/// </summary>
	internal class PlaneShape : IAxis 
	{
		/// <summary>
		/// These fields back the axis properties: m_footBorderX is FirstAxis, m_sideBorderY is
		/// SecondAxis, m_sideBorderX is ThirdAxis and m_footBorderY is FourthAxis. Paint and
		/// DrawSections read the fields directly.
		/// </summary>
		private AxisBase2 m_footBorderX;
		private AxisBase2 m_sideBorderY;
		private AxisBase2 m_sideBorderX;
		private AxisBase2 m_footBorderY;
		private BackdropElement m_backdrop;
		/// <summary>
		/// Holds the sections drawn by DrawSections. A null or empty collection means no sections
		/// are drawn.
		/// </summary>
		internal WallPointCollection sections;

		// =================================================

		/// <summary>
		/// Creates a new instance of the <see cref="PlaneShape"/> class, representing an axis box.
		/// </summary>
		/// <param name="axisBottom">An X-Axis of the box on the down side.</param>
		/// <param name="axisRight">An Y-Axis of the box on the right side.</param>
		public PlaneShape(AxisBase2 axisBottom, AxisBase2 axisRight) 
		{
			// Assigning through the properties applies their IsPrimary check, so a non-primary
			// axis throws ArgumentException.
			FirstAxis = axisBottom;
			SecondAxis = axisRight;
		}

		// =================================================

		/// <summary>
		/// Gets or sets the default depth of the axis box.
		/// </summary>
		public float Thickness 
		{
			get { return this.m_depthThreshold; }
			set { m_depthThreshold = value; }
		}
		/// <summary>
		/// This default depth of 10 is used by Paint only when it is above zero and the renderer
		/// has a non-zero projection.
		/// </summary>
		private float m_depthThreshold = 10;

		/// <summary>
		/// Gets or sets the backdrop object for the axis box.
		/// </summary>
		public BackdropElement Backdrop
		{
			get { return this.m_backdrop; }
			set { m_backdrop = value; }
		}

		/// <summary>
		/// Gets or sets the X-Axis box at the down side.
		/// </summary>
		public AxisBase2 FirstAxis
		{
			get { return this.m_footBorderX; }
			set
			{
				// FirstAxis and SecondAxis are read without a null check here and throughout
				// Paint, so both must be set to primary axes.
				if (!value.IsPrimary)
					throw new System.ArgumentException(ResourceStrings.GetString(12787));
				m_footBorderX = value;
			}
		}

		/// <summary>
		/// Gets or sets the Y-Axis box at the right side.
		/// </summary>
		public AxisBase2 SecondAxis
		{
			get { return this.m_sideBorderY; }
			set
			{
				if (!value.IsPrimary)
					throw new System.ArgumentException(ResourceStrings.GetString(12887));
				m_sideBorderY = value;
			}
		}

		/// <summary>
		/// Gets or sets the X-Axis box at the upper side (Oposite side to the FirstAxis).
		/// </summary>
		public AxisBase2 ThirdAxis
		{
			get { return this.m_sideBorderX; }
			set
			{
				// ThirdAxis is optional: null is accepted, and Paint and DrawSections test for it.
				if(value != null && !value.IsPrimary)
					throw new System.ArgumentException(ResourceStrings.GetString(12821));
				m_sideBorderX = value;
			}
		}

		/// <summary>
		/// Gets or sets the Y-Axis box at the left side (Oposite side to the SecondAxis).
		/// </summary>
		public AxisBase2 FourthAxis
		{
			get { return this.m_footBorderY; }
			set
			{
				// FourthAxis is optional in the same way as ThirdAxis.
				if(value != null && !value.IsPrimary)
					throw new System.ArgumentException(ResourceStrings.GetString(13012));
				m_footBorderY = value;
			}
		}

		/// <summary>
		/// Called when a new rendering is started.
		/// </summary>
		public override void Prepare(ChartRendererBase renderer)
		{
		}

		/// <summary>
		/// Actually performs a rendering on the axis box.
		/// </summary>
		protected override void Paint(ChartRendererBase renderer)
		{
			if (!base.Visible)
				return;

			// The face direction comes from the two axis orientations and is negated when the
			// renderer is mirrored. A non-zero Z component, or any projection, turns on the flat
			// backdrop and the second drawing pass.
			Orientation2 faceNrm = m_footBorderX.Orientation ^ m_sideBorderY.Orientation;

			if (renderer.Mirrored)
				faceNrm = -faceNrm;

			//背景を描画
			bool drawIsometricBackdrop = faceNrm.Z != 0
				|| renderer.Projection != 0;
			using (new ChartUtilities.MouseHandlerScope(this, renderer))
			{
				// The shared backdrop is flagged dirty before it is cloned and fitted to the box
				// below.
				if (this.m_backdrop != null)
					this.m_backdrop.Backdrop.IsDirty = true;
				// This places the origin at zero with X and Y along FirstAxis and SecondAxis. The
				// fit rectangle therefore spans 0 to Extent on each axis.
				renderer.SetCoordinates(Orientation2.Zero, this.m_footBorderX.Orientation, this.m_sideBorderY.Orientation);

				float depth = 0;
				if (this.m_backdrop != null)
				{
					Graphics.Backdrop drawBackdrop = (Graphics.Backdrop)this.m_backdrop.Backdrop.Clone();
					RectangleF fitRect = new RectangleF(0, 0, this.m_footBorderX.Extent, this.m_sideBorderY.Extent);
					drawBackdrop.FitToRectangle(fitRect);

					RenderItem line = null;
					// When this branch is not taken, depth stays 0, which also skips the
					// depth-border block further down.
					if (this.m_depthThreshold > 0 && renderer.Projection != 0)//射影モードなら厚みのあるラインを描画する。
					{
                        BackdropBox dualLine = new BackdropBox(null, drawBackdrop, fitRect);

                        depth = this.m_depthThreshold;

						// isBack is true when the face direction has a non-zero product with OrtZ.
						// Only in that case, under orthogonal projection, is the depth shrunk.
						bool isBack = (m_footBorderX.Orientation ^ m_sideBorderY.Orientation) * Orientation2.OrtZ != 0f;

						if (renderer.Projection == Graphics.ProjectionType.Orthogonal
							&& isBack
							)
						{
							//正射影で回転しているとき
							depth /= 1 + (float)System.Math.Sqrt(renderer.Rotation * renderer.Rotation + renderer.Perspective * renderer.Perspective);
						} 
						dualLine.Thickness = depth;
						line = dualLine;
					}
					else if (drawIsometricBackdrop)
					{
						line = new RectangleShape(null as Graphics.Line, drawBackdrop, fitRect);
					}

					if (line != null)
						line.Render(renderer);
				}

				// This draws tick marks running into the depth on two faces: one at the far end of
				// FirstAxis along SecondAxis, and one at the far end of SecondAxis along
				// FirstAxis. Each face is drawn only if TryProjectTriangle accepts it.
				if (depth > 0 && renderer.Projection != 0)
				{
					//軸の奥行き部分のボーダーラインを描画

					Orientation2 side1 = (m_sideBorderY.Orientation ^ m_footBorderX.Orientation);
					
					if (renderer.Mirrored)
						side1 = -side1;

					//上面
					Orientation2 p = m_footBorderX.Orientation * m_footBorderX.Extent;
					if (renderer.TryProjectTriangle(p, m_sideBorderY.Orientation, -side1))
					{
						renderer.SetCoordinates(p, m_sideBorderY.Orientation, side1);
						DrawDepthLines(renderer, m_sideBorderY, depth, true);
					}

					p = m_sideBorderY.Orientation * m_sideBorderY.Extent;
					if (renderer.TryProjectTriangle(p, m_footBorderX.Orientation, side1))
					{
						renderer.SetCoordinates(p, m_footBorderX.Orientation, side1);
						DrawDepthLines(renderer, m_footBorderX, depth, true);
					}
				}
			}

			// This pass runs outside the mouse handler scope above, and each section opens its own
			// scope. Inverted sections are drawn last, so they overlay the tick lines.
			if (drawIsometricBackdrop && PlotAreaLayout.IsBindingVisible(renderer, this))
			{
				renderer.SetCoordinates(Orientation2.Zero, this.m_footBorderX.Orientation, this.m_sideBorderY.Orientation);
				this.DrawSections(renderer, false);

				if (this.m_footBorderX != null && this.m_sideBorderY != null)
				{
					// Here the depth argument is the opposite axis's EndPosition, so each tick
					// spans the plot. X-side ticks become vertical segments from 0 to SecondAxis's
					// end, and Y-side ticks become horizontal segments to FirstAxis's end.
					this.DrawDepthLines(renderer, this.m_footBorderX, this.m_sideBorderY.EndPosition, true);
					if (this.m_sideBorderX != null)
						this.DrawDepthLines(renderer, this.m_sideBorderX, this.m_sideBorderY.EndPosition, true);

					this.DrawDepthLines(renderer, this.m_sideBorderY, this.m_footBorderX.EndPosition, false);
					if (this.m_footBorderY != null)
						this.DrawDepthLines(renderer, this.m_footBorderY, this.m_footBorderX.EndPosition, false);
				}

				this.DrawSections(renderer, true);
			}
		}

		/// <summary>
		/// Renders the sections of the axis box.
		/// </summary>
		private void DrawSections(ChartRendererBase renderer, bool inverted)
		{
			// The inverted argument picks which sections draw: false selects the pass before the
			// tick lines, true the pass after.
			WallPointCollection elements = this.sections;

			if (elements == null || elements.Count == 0)
				return;

			foreach (WallPoint element in elements)
			{
				// OwnerAxis is set only by WallPoint.PrepareRender. A section with no Axis, or one
				// not yet prepared, is skipped.
				if (element.Visible && inverted == element.IsInverted && element.OwnerAxis != null && element.Axis != null)
				{
					// A section is skipped only when its owner axis is perpendicular to both
					// FirstAxis and SecondAxis.
					if (!isAltAxis(m_footBorderX, element.OwnerAxis) || !isAltAxis(m_sideBorderY, element.OwnerAxis))
					{
						AxisCollection destAxes = new AxisCollection();
						// destAxes holds the axes a section spans across. An owner on the X side
						// spans SecondAxis, an owner on the Y side spans FirstAxis, and any other
						// owner spans both.
						if (element.OwnerAxis == m_footBorderX || element.OwnerAxis == ThirdAxis)
							destAxes.Add(m_sideBorderY);
						else if (element.OwnerAxis == m_sideBorderY || element.OwnerAxis == FourthAxis)
							destAxes.Add(m_footBorderX);
						else
						{
							destAxes.Add(m_footBorderX);
							destAxes.Add(m_sideBorderY);
						}

						AxisCollection elementAxes = new AxisCollection();
						float startPos;
						float endPos;

						// Only those SectionAxes whose Direction matches a destination axis are
						// kept, each added once. An empty SectionAxes falls back to destAxes.
						if (element.SectionAxes.Count > 0)
						{
							foreach (AxisBase2 queried in element.SectionAxes)
							{
								var type = queried.Direction;
								foreach (AxisBase2 axis in destAxes)
								{
									if (axis.Direction == type)
									{
										elementAxes.Add(queried);
										break;
									}
								}
							}
						}
						else
						{
							elementAxes = destAxes;
						}

						// Positions are rounded to whole units and ordered; the extra 1 makes the
						// band include both ends. Example: 40.4 rounds to 40 and 12.6 to 13,
						// giving start 13 and len 28.
						startPos = (float)System.Math.Round(element.Axis.ValueToPosition(element.MinValue), 0);
						endPos = (float)System.Math.Round(element.Axis.ValueToPosition(element.MaxValue), 0);

						//値の大きさの大小によって入れ替える
						float start = System.Math.Min(startPos, endPos);
						float len = System.Math.Abs(endPos - startPos) + 1;
						// When the owner axis is perpendicular to SecondAxis, the band is measured
						// along X and stretches over the other axis's range; otherwise the
						// rectangle is transposed.
						bool isFooter = isAltAxis(element.OwnerAxis, m_sideBorderY);

						// A NaN from ValueToPosition skips the section entirely.
						if (!float.IsNaN(start) && !float.IsNaN(len))
						{
							using (new ChartUtilities.MouseHandlerScope(element, renderer))
							{
								foreach (AxisBase2 axis in elementAxes)
								{
									RectangleF viewport;
									if (isFooter)
										viewport = new RectangleF(start, axis.StartPosition, len, axis.Extent + 1);
									else
										viewport = new RectangleF(axis.StartPosition, start, axis.Extent + 1, len);

									// Layout runs again for every axis in elementAxes, so a
									// section produces one band per axis.
									element.Layout(renderer, viewport);
									element.RenderElement(renderer);
								}
							}
						}
					}
				}
			}
		}

		private void DrawDepthLines(ChartRendererBase renderer, AxisBase2 aAxis, float depth, bool aHindside)
		{
			// An invisible axis returns before its child axes, so they are hidden as well.
			if (!aAxis.Visible)
				return;

			// Child axes are drawn first, then minor ticks, then major ticks, so major ticks end
			// up on top.
			if (aAxis.ChildAxes != null)
			{
				foreach (AxisBase2 aAxisChild in aAxis.ChildAxes)
				{
					this.DrawDepthLines(renderer, aAxisChild, depth, aHindside);
				}
			}

			this.DrawTickLines(renderer, aAxis.MinorTicks, aAxis, depth, aHindside);
			this.DrawTickLines(renderer, aAxis.MajorTicks, aAxis, depth, aHindside);
		}

		private void DrawTickLines(ChartRendererBase renderer, LineStyle2 ticks, AxisBase2 aAxis, float depth, bool aHindside)
		{
			// The Offset check also guards the loop below, which advances by Offset and would
			// never end at zero or below.
			if (!ticks.IsVisible || ticks.Offset <= 0d || ticks.EndLine == null || ticks.EndLine.Weight <= 0
				|| ticks.EndLine.Style == 0 || ticks.EndLine.Color == Color.Transparent)
				return;

			// A single Polyline is reused; its Points are replaced on each iteration before
			// DrawItem.
			Polyline tickLine = new Polyline(ticks.EndLine, (PointF[])null);
			int tickIndex;
			double value;
			// GetFirstTick supplies the starting value. The loop then steps by Offset up to and
			// including Maximum.
			aAxis.GetFirstTick(ticks, out value, out tickIndex);

			float lastPos = float.MinValue;
			for (; value <= aAxis.Maximum; value += ticks.Offset)
			{
				float pos = (float)System.Math.Round(aAxis.ValueToPosition(value), 0);
				// Ticks that land within 2 units of the last drawn one are skipped. Example:
				// positions 10, 11.4 and 13 round to 10, 11 and 13. Then 11 is skipped, and 13 is
				// drawn because it lies 3 from 10.
				if (System.Math.Abs(pos - lastPos) < 2f)
					continue;

				lastPos = pos;
				// With aHindside true, the segment runs from (pos, 0) to (pos, depth); otherwise
				// it runs from (0, pos) to (depth, pos), in the current coordinates.
				if (aHindside)
					tickLine.Points = new PointF[] { new PointF(pos, 0), new PointF(pos, depth) };
				else
					tickLine.Points = new PointF[] { new PointF(0, pos), new PointF(depth, pos) };

				renderer.DrawItem(tickLine);
			}
		}

		protected override void ResetOrigin(ChartRendererBase renderer)
		{
			// This matches the coordinate setup used by Paint for the backdrop and the second
			// pass.
			renderer.SetCoordinates(Orientation2.Zero, this.m_footBorderX.Orientation, this.m_sideBorderY.Orientation);
		}

		private bool isAltAxis(AxisBase2 axis1, AxisBase2 axis2)
		{
			// Two axes count as perpendicular when the scalar product of their orientations is
			// within float.Epsilon of zero.
			return System.Math.Abs(axis1.Orientation * axis2.Orientation) <= float.Epsilon;
		}
	}

	// =================================================

	/// <summary>
	/// Represents queried element object of the axis box.
	/// </summary>
	internal  class WallPoint : ChartElement2
	{
        private AxisBase2 m_axis = null;
		/// <summary>
		/// Backs IsInverted, which picks the DrawSections pass that draws this section.
		/// </summary>
		private bool mAtMin = false;
		/// <summary>
		/// MinValue and MaxValue are in Axis value units and may be given in either order, because
		/// DrawSections orders the positions.
		/// </summary>
		private double mMinPos = 0;
		private double mMaxPos = 0;
		/// <summary>
		/// Empty by default, so DrawSections uses its own destination axes unless axes are added
		/// here.
		/// </summary>
		private AxisCollection m_queriedAxes = new AxisCollection();
		/// <summary>
		/// The root of Axis's PrimaryAxis chain, recomputed on each PrepareRender.
		/// </summary>
		internal AxisBase2 OwnerAxis;

		public WallPoint()
		{
        }

        public AxisBase2 Axis
        {
            get { return m_axis; }
            set { m_axis = value; }
        }

        public double MinValue
		{
			get { return mMinPos; }
			set { mMinPos = value; }
		}

		public double MaxValue
		{
			get { return mMaxPos; }
			set { mMaxPos = value; }
		}

		public AxisCollection SectionAxes
		{
			get { return m_queriedAxes; }
			set { m_queriedAxes = value; }
		}

		public bool IsInverted
		{
			get { return this.mAtMin; }
			set { this.mAtMin = value; }
		}

		/// <summary>
		/// Called when a new rendering is started.
		/// </summary>
		public override void PrepareRender(ChartRendererBase renderer)
		{
			base.PrepareRender(renderer);

            OwnerAxis = null;
            if (Axis != null)
            {
                AxisBase2 rootAxis = Axis;
                // Follows PrimaryAxis until it is null. An axis with no primary is its own owner.
                for (; rootAxis.PrimaryAxis != null; rootAxis = rootAxis.PrimaryAxis) { }
                OwnerAxis = rootAxis;
            }

            if (this.Border != null)
            {
                //軸の描画範囲が変わる可能性があるのでキャッシュをクリアする。
				this.Border.Backdrop.IsDirty = true;
			}
		}

		protected override void DrawContent(ChartRendererBase renderer)
		{
		    base.DrawContent(renderer);
		}
	}

	// =================================================

	/// <summary>
	/// Collection of the queried elements regarding the axis box.
	/// </summary>
	internal class WallPointCollection : System.Collections.CollectionBase
	{
		public int Add(WallPoint anObject)
		{
			return this.List.Add(anObject);
		}

		public void RemoveSection(WallPoint anObject)
		{
			this.List.Remove(anObject);
		}

		public WallPoint GetSection(int index)
		{
			return (WallPoint)this.List[index];
		}

		public int IndexOfSection(WallPoint anObject)
		{
			return this.List.IndexOf(anObject);
		}
	}

    /// <summary>
    /// The base for annotation items. ElementLayout calls Layout with the plot axes, then Render,
    /// which runs the subclass Draw between BeginRender and EndRender.
    /// </summary>
    internal abstract class LegendEntry2 : HandlerHost
    {
		private BackdropElement m_backdrop = null;
		private GrapeCity.QuaveRen.Chart.Graphics.Line m_line = null;

		public abstract void Draw(ChartRendererBase renderer);

		internal abstract void Layout(AxisBase2 xAxis, AxisBase2 yAxis);

		public virtual BackdropElement Host {
			get { return this.m_backdrop; }
			set { this.m_backdrop = value; }
		}

		public virtual GrapeCity.QuaveRen.Chart.Graphics.Line BorderLine {
			get { return this.m_line; }
			set { this.m_line = value; }
		}

		public void Render(ChartRendererBase renderer)
		{
			this.BeginRender(renderer);
			this.Draw(renderer);
			this.EndRender(renderer);
		}
    }
    internal abstract class EntryFilter : LegendEntry2 {
		private float m_x = 0;
		private float m_y = 0;
		/// <summary>
		/// The box anchor in plot positions, computed by Layout from OffsetX and OffsetY.
		/// </summary>
		private float m_anchorRelateToUnitX = 0;
		private float m_anchorRelateToUnitY = 0;
		private float m_width;
		private float m_height;
		private float m_angle = 0;
        private GrapeCity.QuaveRen.Chart.Core.Objects.Annotations.AnchorPlacementType m_placement;
		/// <summary>
		/// The sine and cosine of Angle, cached by its setter. The defaults 0 and 1 match an angle
		/// of 0.
		/// </summary>
		private double m_sin = 0;
		private double m_cos = 1;
		/// <summary>
		/// One list per anchor index, each created on first registration and holding weak
		/// references to FilterCriteria. The array itself must be allocated by the subclass.
		/// </summary>
		internal System.Collections.ArrayList[] pointLists;

		/// <summary>
		/// Relative X-position in the plot area.
		/// </summary>
		public float OffsetX {
			get { return this.m_x; }
			set { this.m_x = value; }
		}

		/// <summary>
		/// Relative Y-position in the plot area.
		/// </summary>
		public float OffsetY {
			get { return this.m_y; }
			set { this.m_y = value; }
		}

        /// <summary>
        /// X-direction size in value unit.
        /// </summary>
        public float Width
        {
            get { return this.m_width; }
            set { this.m_width = value; }
        }

		/// <summary>
		/// Y-direction size in value unit.
		/// </summary>
		public float Height {
			get { return this.m_height; }
			set { this.m_height = value; }
		}

        public float Angle
		{
			get { return this.m_angle; }
			set {
				this.m_angle = value;
				// Converts degrees to radians. Example: 90 gives sin 1 and cos 0.
				double rad = m_angle / 180 * System.Math.PI;
				this.m_sin = System.Math.Sin(rad);
				this.m_cos =  System.Math.Cos(rad);
			}
        }

        public GrapeCity.QuaveRen.Chart.Core.Objects.Annotations.AnchorPlacementType Placement
        {
			get { return this.m_placement; }
			set { this.m_placement = value; }
        }

        public EntryFilter()
        {
			this.Placement = GrapeCity.QuaveRen.Chart.Core.Objects.Annotations.AnchorPlacementType.Center;
		}

		/// <summary>
		/// Maps a box-local point to plot position: subtract the placement origin, rotate by Angle,
		/// then add the anchor. Example: Width 20, Height 10, Center placement and point (20, 10)
		/// give v = (10, 5). At 90 degrees this rotates to (5, -10) before the anchor is added.
		/// </summary>
		internal Vector2 ApplyPlacement(Vector2 point)
		{
			Vector2 origin = Vector2.Zero;

			 // A Placement value not listed leaves the origin at (0, 0), the same as BottomLeft.
			 switch (this.Placement)
				{
				case GrapeCity.QuaveRen.Chart.Core.Objects.Annotations.AnchorPlacementType.Bottom :
					origin = new Vector2(this.Width / 2, 0);
					break;
				case GrapeCity.QuaveRen.Chart.Core.Objects.Annotations.AnchorPlacementType.BottomLeft :
					origin = new Vector2(0, 0);
					break;
				case GrapeCity.QuaveRen.Chart.Core.Objects.Annotations.AnchorPlacementType.BottomRight :
					origin = new Vector2(this.Width, 0);
					break;
				case GrapeCity.QuaveRen.Chart.Core.Objects.Annotations.AnchorPlacementType.Center :
					origin = new Vector2(this.Width / 2, this.Height / 2);
					break;
				case GrapeCity.QuaveRen.Chart.Core.Objects.Annotations.AnchorPlacementType.Left :
					origin = new Vector2(0, this.Height / 2);
					break;
				case GrapeCity.QuaveRen.Chart.Core.Objects.Annotations.AnchorPlacementType.Right :
					origin = new Vector2(this.Width, this.Height / 2);
					break;
				case GrapeCity.QuaveRen.Chart.Core.Objects.Annotations.AnchorPlacementType.Top :
					origin = new Vector2(this.Width / 2, this.Height);
					break;
				case GrapeCity.QuaveRen.Chart.Core.Objects.Annotations.AnchorPlacementType.TopLeft :
					origin = new Vector2(0, this.Height);
					break;
				case GrapeCity.QuaveRen.Chart.Core.Objects.Annotations.AnchorPlacementType.TopRight :
					origin = new Vector2(this.Width, this.Height);
					break;
				}

        	Vector2 v = point - origin;
        	Vector2 v2 = v;
			if (this.Angle != 0)
			{
				v2.X = (float)(this.m_cos * v.X + this.m_sin * v.Y);
				v2.Y = (float)(-this.m_sin * v.X + this.m_cos * v.Y);
			}

        	return new Vector2(this.m_anchorRelateToUnitX, this.m_anchorRelateToUnitY) + v2;
        }

        public abstract int PointCount
        {
			get;
		}

		public void RegisterPoint(FilterCriteria point, int index)
		{
            // The list holds weak references and does not keep points alive; Layout removes
            // entries whose targets have been collected. Registering the same point twice adds two
            // entries.
            System.WeakReference value = new System.WeakReference(point);
            if (pointLists[index] == null)
                pointLists[index] = new System.Collections.ArrayList();
            pointLists[index].Add(value);

			// Hiding the point makes PointSetElement.Layout skip it, so only this box positions
			// it.
			point.Hidden = true;
        }

		public bool UnregisterPointAt(FilterCriteria point, int index)
		{
			foreach (System.WeakReference referenceInArray in this.pointLists[index])
			{
    			// Only the first matching entry is removed. Returning right after Remove means the
    			// enumerator is never advanced over the changed list.
    			if (object.Equals(referenceInArray.Target, point))
    			{
                    this.pointLists[index].Remove(referenceInArray);
					point.Hidden = false;

					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Searches every anchor list, skipping lists that were never created, and stops at the
		/// first match.
		/// </summary>
		public bool UnregisterPoint(FilterCriteria point)
		{
			for (int i = 0; i < this.PointCount; i++)
			{
                if (pointLists[i] != null)
                {
                    foreach (System.WeakReference referenceInArray in pointLists[i])
                    {
                        if (object.Equals(referenceInArray.Target, point))
                        {
                            pointLists[i].Remove(referenceInArray);

                            point.Hidden = false;

                            return true;
                        }
                    }
                }
            }

			return false;
		}

		internal override void Layout(AxisBase2 xAxis, AxisBase2 yAxis)
		{
			// A null axis leaves the offset as a raw position.
			this.m_anchorRelateToUnitX = xAxis != null ? xAxis.ValueToPosition(this.OffsetX) : OffsetX;
			this.m_anchorRelateToUnitY = yAxis != null ? yAxis.ValueToPosition(this.OffsetY) : OffsetY;

            for (int i = 0; i < pointLists.Length; i++)
            {
                System.Collections.ArrayList marker = pointLists[i];
                if (marker != null)
                {
                    bool exists = true;
                    // Removing a dead reference invalidates the foreach enumerator, so the scan
                    // breaks and restarts until a full pass finds none. Live points are simply
                    // reassigned on each restart.
                    while (exists)
                    {
                        exists = false;

                        foreach (System.WeakReference referenceToElement in marker)
                        {
                            FilterCriteria element = (FilterCriteria)referenceToElement.Target;
                            if (element != null)
                            {
                                element.CurrentPoint = GetAnchorPoint(i);
                            }
                            else
                            {
                                marker.Remove(referenceToElement);
                                exists = true;
                                break;
                            }
                        }
                    }
                }
            }
		}

		internal abstract PointF GetAnchorPoint(int index);
    }
    internal abstract class PointSetElement : LegendEntry2 {
		/// <summary>
		/// Marker position array.
		/// </summary>
		/// <param name="nIndex">Marker index.</param>
		internal abstract FilterCriteria GetPoint(int nIndex);

        /// <summary>
        /// Gets marker number.
        /// </summary>
        internal abstract int PointCount
        {
			get;
		}

		/// <summary>
		/// Both axes are dereferenced here, unlike EntryFilter.Layout, which accepts null axes.
		/// </summary>
		internal override void Layout(AxisBase2 xAxis, AxisBase2 yAxis)
		{
            for (int i = 0; i < PointCount; i++)
            {
                FilterCriteria marker = GetPoint(i);
                if (!marker.Hidden)
                {
    			    // A NaN position falls back to the raw value coordinate.
    			    float tmpX = xAxis.ValueToPosition(marker.OriginalX);
                    if (System.Single.IsNaN(tmpX))
                        tmpX = marker.OriginalX;

                    float tmpY = yAxis.ValueToPosition(marker.OriginalY);
                    if (System.Single.IsNaN(tmpY))
                        tmpY = marker.OriginalY;

                    marker.CurrentPoint = new System.Drawing.PointF(tmpX, tmpY);
                }
            }
        }
    }

    internal sealed class FilterCriteria {
		private bool m_dependsOnAxis = false;

		//MarkerXValue
		private PointF m_posInValue = new PointF();

		//Marker position.
		private PointF m_position = new PointF();

		public PointF CurrentPoint
		{
			get { return m_position; }
			set { m_position = value; }
		}

		public float OriginalX
		{
			get { return m_posInValue.X; }
		}

		public float OriginalY
		{
			get { return m_posInValue.Y; }
		}

		public bool Hidden
		{
			get { return m_dependsOnAxis; }
			set { m_dependsOnAxis = value; }
		}

        public FilterCriteria(float posX, float posY) : this(new System.Drawing.PointF(posX, posY)) {
		}

        public FilterCriteria(PointF posInValue) {
			// The current position starts at the value position. OriginalX and OriginalY cannot be
			// changed after construction.
			m_position = m_posInValue = posInValue;
        }
    }
    internal class LineAnnotation : PointSetElement {
		private FilterCriteria m_marker0;
		private FilterCriteria m_marker1;

		public LineAnnotation() {
			m_marker0 = new FilterCriteria(0, 0);
			m_marker1 = new FilterCriteria(0, 0);
		}
		public FilterCriteria Start
		{
        	get { return m_marker0; }
        	set { m_marker0 = value; }
        }

		public FilterCriteria End
		{
        	get { return m_marker1; }
        	set { m_marker1 = value; }
        }

		/// <summary>
		/// Index 0 is Start and index 1 is End; any other index throws ArgumentOutOfRangeException.
		/// </summary>
		internal override FilterCriteria GetPoint(int nIndex) {
			switch (nIndex) {
				case 0:
					return m_marker0;
				case 1:
					return m_marker1;
			}

			throw new System.ArgumentOutOfRangeException(ResourceStrings.GetString(13312));
		}

		internal override int PointCount {
			get { return 2; }
		}

		public override void Draw(ChartRendererBase renderer)
		{
			// With a mouse handler, the renderer is flushed before the line and the handler is
			// registered after it.
			if (base.MouseHandler != null)
			{
				renderer.OnFlush();
			}

			Polyline lineElement = new Polyline(this.BorderLine, this.Start.CurrentPoint, this.End.CurrentPoint);

			renderer.DrawItem(lineElement);

			if (base.MouseHandler != null)
			{
				renderer.OnRegisterMouseHandler(base.MouseHandler);
			}
		}
    }
    internal class ElementLayout {
		private LegendEntryCollection m_annotations = new LegendEntryCollection();

		public ElementLayout() {
		}
        public LegendEntryCollection Elements
        {
        	get { return m_annotations; }
        }

        /// <summary>
        /// Every item is laid out before any is drawn, so points anchored by an EntryFilter have
        /// their anchor positions regardless of collection order.
        /// </summary>
        public void LayoutAndRender(ChartRendererBase g, AxisBase2 axX, AxisBase2 axY) {
            foreach (LegendEntry2 anno in Elements)
            {
                // Let each annotation set the actual position/size based on the axis positions.
                anno.Layout(axX, axY);
            }

            foreach (LegendEntry2 anno in Elements)
            {
                // Render.
                anno.Render(g);
            }
        }
    }

    internal class AnchoredTextAnnotation : EntryFilter {
        private LabelStyle dgj;
        private string dgk;

        public AnchoredTextAnnotation() {
            // Nine lists, one for each anchor index from 0 to 8 returned by GetAnchorPoint.
            this.pointLists = new System.Collections.ArrayList[9];

            this.TextStyles = new LabelStyle();
            this.Text = string.Empty;
        }

        public LabelStyle TextStyles
        {
            get { return this.dgj; }
            set { this.dgj = value; }
        }

        public string Text
        {
			get { return this.dgk; }
			set { this.dgk = value; }
        }

		internal override PointF GetAnchorPoint(int index)
		{
			PointF posInUnit = new PointF();

			// Anchors form a 3x3 grid: 0 to 2 run along y = Height, 3 to 5 along Height/2 and 6 to
			// 8 along y = 0, each going left, middle, right. Any other index throws.
			switch(index) {
				case 7:
					posInUnit = new PointF(this.Width / 2, 0);
					break;
				case 6:
					posInUnit = new PointF(0, 0);
					break;
				case 8:
					posInUnit = new PointF(this.Width, 0);
					break;
				case 4:
					posInUnit = new PointF(this.Width / 2, this.Height / 2);
					break;
				case 3:
					posInUnit = new PointF(0, this.Height / 2);
					break;
				case 5:
					posInUnit = new PointF(this.Width, this.Height / 2);
					break;
				case 1:
					posInUnit = new PointF(this.Width / 2, this.Height);
					break;
				case 0:
					posInUnit = new PointF(0, this.Height);
					break;
				case 2:
					posInUnit = new PointF(this.Width, this.Height);
					break;
				default:
					throw new System.ArgumentOutOfRangeException(ResourceStrings.GetString(13526));
			}

			return (PointF)ApplyPlacement((Vector2)posInUnit);
		}

        public override int PointCount {
			get { return 9; }
        }

        public override void Draw(ChartRendererBase g)
        {
			if (base.MouseHandler != null)
			{
				g.OnFlush();
			}

			// Corners 6, 8, 2 and 0 are (0,0), (W,0), (W,H) and (0,H), each passed through
			// placement and rotation, forming the closed outline.
			var rectPoints = new System.Drawing.PointF[] {GetAnchorPoint(6)
				, GetAnchorPoint(8)
				, GetAnchorPoint(2)
				, GetAnchorPoint(0)};

            // Host must be set before Draw. Its backdrop is flagged dirty and then fitted to the
            // rotated corners.
            this.Host.Backdrop.IsDirty = true;
            this.Host.Backdrop.FitToRectangle(rectPoints);

            Polyline area = new Polyline(rectPoints);

            area.IsClosed = true;
            area.Line = base.BorderLine;
            area.Backdrop = this.Host.Backdrop;

            g.DrawItem(area);

			GrapeCity.QuaveRen.Chart.Graphics.TextStyle textStyle = this.TextStyles.CreateStyle();
			textStyle.Align = GrapeCity.QuaveRen.Chart.Graphics.TextAlign.Center;
			textStyle.Anchor = GrapeCity.QuaveRen.Chart.Graphics.TextAnchor.Center;

            // The text is centred on the box centre, mapped the same way as the corners.
            TextShape text = new TextShape(textStyle, (PointF)ApplyPlacement(new Vector2(this.Width / 2, this.Height / 2)), this.Text);
            g.DrawItem(text);

			if(base.MouseHandler != null)
			{
				g.OnRegisterMouseHandler(base.MouseHandler);
			}
        }
    }
}
