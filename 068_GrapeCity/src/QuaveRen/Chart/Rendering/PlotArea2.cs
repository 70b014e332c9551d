/*
 * Lays out and draws a projected three-dimensional chart: a box framed by five axes and three
 * bounding planes, with the chart layers rendered inside it. The constructor creates the axes and
 * planes, and the axis and plane setters keep each plane's bounding axes in step with the current
 * axis fields. CalculateScales groups the data points of visible layers by axis through
 * CollectAxisSeries and derives each axis' UserMin and UserMax from them, with optional nice steps
 * and label formats from SetLogarithmicScale. DrawContent applies the projection settings and fits
 * the box into the padded bounds with CalculateBar, which relies on ApplyAxisMargins,
 * CalculateAspectRatio and GetProjectedBounds. It repeats axis sizing until the box size settles,
 * then paints the back walls, the layers, the front walls and the primary axes, and finally
 * flushes buffered shapes. Draw is a separate pass that lays the axes out against a fixed 100-unit
 * box and a 0 to 1000 range.
 */
using System;
using System.Collections;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Core.Draw;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	/// <summary>
	/// Stellt ein dreidimensionales Diagramm bereit.
	/// </summary>
    internal sealed class PlotArea2 : ChartElement
    {
        private const float MaxAspectRatio = 20f;
        private const float MinBarSize = 10f;

        private readonly IFormatProvider formatProvider;	// Provider für die Ausgabe von double-Zahlen.
        /// <summary>
        /// Depth factor of the box. CalculateAspectRatio and CalculateBar make the depth min(width,
        /// height) times this value, and zero for ProjectionType.Orthogonal; e.g. a 200 by 100 box
        /// with 0.4 gets depth 40.
        /// </summary>
        private float barWidthRatio = 0.4f;			// Hilfsgröße, nach der sich die Seiten des Quaders richten (in Abhängigkeit vom Projektionstyps).
        /// <summary>
        /// rotationX, rotationY, rotationZ, seriesGapRatio and elevationAngle are not used for
        /// geometry here; ApplyProjection copies them into the renderer's Left, Top, Right, Bottom
        /// and FocalLength slots.
        /// </summary>
        private float rotationX;					// Das Ausmaß der horizontalen Rotation.
        private float rotationY;					// Das Ausmaß der vertikalen Rotation.
        private float elevationAngle = 0.5f;
        private float rotationZ = 0.1f;			// Seitenflächenprojektion.
        private float seriesGapRatio = 0.2f;			// Oberflächenprojektion.
        /// <summary>
        /// Passed to the renderer as Opacity by ApplyProjection.
        /// </summary>
        private float shadowOffset=0.0f;
        /// <summary>
        /// Copied to the renderer; any value other than Orthogonal gives the box a depth.
        /// </summary>
        private ProjectionType projection; // Der Typ der dreidimensionale Transformation.

        /// <summary>
        /// Each plane is bounded by two axes through SetPlaneAxes: front by x and y, right by y and
        /// z, bottom by z and x. The secondary axes are added as third or fourth axis.
        /// </summary>
        private AxisSpanAnnotation frontPlane;
        private AxisSpanAnnotation rightPlane;
        private AxisSpanAnnotation bottomPlane;
        private GrapeCity.QuaveRen.Chart.Graphics.Line wallLine;
        private AxisBase2 xAxis;
        private AxisBase2 yAxis;
        private AxisBase2 zAxis;
        private AxisBase2 secondaryXAxis;
        private AxisBase2 secondaryYAxis;
        /// <summary>
        /// Layer collection owned by this element; created with this as its owner in the
        /// constructor.
        /// </summary>
        private ChartLayerCollection series;
        /// <summary>
        /// Tick mark annotations. Draw paints them directly, and DrawContent lends them to all
        /// three planes only while the walls are painted.
        /// </summary>
        private TickMarkAnnotationCollection items;
        /// <summary>
        /// Box size from the last CalculateBar call; Bar.Empty until the first layout.
        /// </summary>
        private Bar bar = Bar.Empty;
        /// <summary>
        /// Screen rectangle of the box after fitting; it becomes the clip bounds for painting.
        /// </summary>
        private RectangleF barBounds = RectangleF.Empty;
        /// <summary>
        /// When set, ApplyAxisMargins leaves the space unchanged, no plane is painted and DrawAxis
        /// draws nothing.
        /// </summary>
        private bool isLayoutDisabled;
        /// <summary>
        /// When set, GetProjectedBounds returns the clip bounds unprojected, and the layers are
        /// drawn in the full Bounds instead of the reduced space.
        /// </summary>
        private bool isBoundsFixed;
        /// <summary>
        /// When set, the box width and height are swapped before they become axis lengths, the
        /// renderer is mirrored, and the offsets of the secondary axes change in DrawAxis.
        /// </summary>
        private bool isVertical;
        /// <summary>
        /// Subtracted from Bounds in DrawContent to get the space the box may fill.
        /// </summary>
        private Padding contentPadding;

        /// <summary>
        /// Der Standard-Zeichenbereich.
        /// </summary>		
        public Padding ContentPadding
        {
            // Setzt oder gibt den Standard-Zeichenbereich zurück.
            get
            {
                return contentPadding;
            }
            set
            {
                contentPadding = value;
            }
        }

        /// <summary>
        /// Gibt an, ob die Master-Achse vertikal ausgerichtet ist.
        /// </summary>
        public bool IsVertical
        {
            // Gibt an, ob die Master-Achse vertikal ausgerichtet ist.
            get
            {
                return isVertical;
            }
            set
            {
                isVertical = value;
            }
        }

        /// <summary>
        /// Liefert die Entries des Diagramms.
        /// </summary>
        public ChartLayerCollection Series
        {
            // Lifert die Entries des Diagramms.
            get
            {
                return series;
            }
        }

		/// <summary>
		/// Setzt oder gibt den Typ der dreidimensionale Transformation zurück.
		/// </summary>
        public ProjectionType Projection
        {
            get
            {
                return projection;
            }
            set
            {
                projection = value;
            }
        }

		/// <summary>
		/// Setzt oder gibt das Ausmaß der horizontalen Rotation zurück.
		/// </summary>
        public float RotationX
        {
            get 
            {
                return rotationX;
            }
            set 
            {
                rotationX = value;
            }
        }

		/// <summary>
		/// Setzt oder gibt das Ausmaß der vertikalen Rotation zurück.
		/// </summary>
        public float RotationY
        {
            get 
            {
                return rotationY;
            }
            set 
            {
                rotationY = value;
            }
        }

        /// <summary>
        /// Projektion für das Ausmaß, nach dem sich die Seitenflächen des Quaders in z-Richtung anordnen.
        /// </summary>
        public float RotationZ
        {
            get
            {
                return rotationZ;
            }
            set
            {
                rotationZ = value;
            }
        }

        /// <summary>
        /// Projektion für das Ausmaß, nach dem sich die Oberseite des Quaders in z-Richtung anordnet.
        /// </summary>
        public float SeriesGapRatio
        {
            get
            {
                return seriesGapRatio;
            }
            set
            {
                seriesGapRatio = value;
            }
        }

        /// <summary>
        /// Die Ebene, in der der Wertebereich liegt.
        /// </summary>
        public float ElevationAngle
        {
            get
            {
                return elevationAngle;
            }
            set
            {
                elevationAngle = value;
            }
        }

        /// <summary>
        /// Hilfsgröße, nach der sich die Seiten des Quaders richten.
        /// </summary>
        public float BarWidthRatio
        {
            get
            {
                return barWidthRatio;
            }
            set
            {
                barWidthRatio = value;
            }
        }

		/// <summary>
		/// Setzt oder gibt die bordere x-Achse zurück.
		/// </summary>
        public AxisBase2 XAxis
        {
            get 
            {
                return xAxis;
            }
            set
            {
                // The planes are rebound so that the front plane (x, y) and the bottom plane (z,
                // x) refer to the new axis; SetPlaneAxes skips a null plane.
                xAxis = value;

                // Begrenzung setzen...
                SetPlaneAxes(FrontPlane, xAxis, yAxis);
                SetPlaneAxes(BottomPlane, zAxis, xAxis);
            }
        }

		/// <summary>
		/// Setzt oder gibt die bordere y-Achse zurück.
		/// </summary>
        public AxisBase2 YAxis
        {
            get 
            {
                return yAxis;
            }
            set 
            {
                // Rebinds the front plane (x, y) and the right plane (y, z) to the new axis.
                yAxis = value;

                // Begrenzung setzen...
                SetPlaneAxes(FrontPlane, xAxis, yAxis);
                SetPlaneAxes(RightPlane, yAxis, zAxis);
            }
        }

		/// <summary>
		/// Setzt oder gibt die hintere x-Achse zurück.
		/// </summary>
        public AxisBase2 SecondaryXAxis
        {
            get 
            {
                return secondaryXAxis;
            }
            set 
            {
                // The hidden back x axis is the front plane's third axis and the bottom plane's
                // fourth axis; both planes are dereferenced here, so they must already exist.
                secondaryXAxis = value;

                // Begrenzung setzen...
                if (FrontPlane.ThirdAxis != secondaryXAxis)
                    FrontPlane.ThirdAxis = secondaryXAxis;
                if (BottomPlane.FourthAxis != secondaryXAxis)
                    BottomPlane.FourthAxis = secondaryXAxis;
            }
        }
        
		/// <summary>
		/// Setzt oder gibt die hintere y-Achse zurück.
		/// </summary>
        public AxisBase2 SecondaryYAxis
        {
            get 
            {
                return secondaryYAxis;
            }
            set 
            {
                // The back y axis is the front plane's fourth axis and the right plane's third
                // axis; both planes must already exist.
                secondaryYAxis = value;

                // Begrenzung setzen...
                if (FrontPlane.FourthAxis != secondaryYAxis)
                    FrontPlane.FourthAxis = secondaryYAxis;
                if (RightPlane.ThirdAxis != secondaryYAxis)
                    RightPlane.ThirdAxis = secondaryYAxis;
            }
        }

		/// <summary>
		/// Setzt oder gibt die z-Achse zurück.
		/// </summary>
        public AxisBase2 ZAxis
        {
            get 
            {
                return zAxis;
            }
            set 
            {
                // Rebinds the bottom plane (z, x) and the right plane (y, z) to the new axis.
                zAxis = value;

                // Begrenzung setzen...
                SetPlaneAxes(BottomPlane, zAxis, xAxis);
                SetPlaneAxes(RightPlane, yAxis, zAxis);
            }
        }

		/// <summary>
		/// Gibt an, ob das Diagramm flächig ist.
		/// </summary>
        public bool IsLayoutDisabled
        {
            get 
            {
                return isLayoutDisabled;
            }
            set 
            {
                isLayoutDisabled = value;
            }
        }

		/// <summary>
		/// Gibt an, ob die Entries im Zeichenbereich zentriert werden sollen.
		/// </summary>
		/// <remarks>
		/// Wenn diese Flag gesetzt ist, werden die Entries im gesamten zur Verfügung
		/// stehenden Zeichenbereich zentriert. Ansonsten werden sie im Bereich des Quaders
		/// zentriert.
		/// </remarks>
        public bool IsBoundsFixed
        {
            get 
            {
                return isBoundsFixed;
            }
            set 
            {
                isBoundsFixed = value;
            }
        }

        /// <summary>
        /// Setzt die begrenzenden Achsen einer Ebene.
        /// </summary>
        private void SetPlaneAxes(AxisSpanAnnotation plane, AxisBase2 startAxis, AxisBase2 endAxis)
        {
            // A null plane is ignored, so axis setters work before the planes are assigned.
            if (plane == null)
                return;

            // Each axis is written only when it differs, so an unchanged binding is not assigned
            // again.
            if (plane.StartAxis != startAxis)
                plane.StartAxis = startAxis;
            if (plane.EndAxis != endAxis)
                plane.EndAxis = endAxis;
        }

        public AxisSpanAnnotation FrontPlane
        {
            get
            {
                return frontPlane;
            }
            set
            {
                // The new plane is bound to the current x and y axes and to both secondary axes.
                // This works in the constructor because the axes are created before the planes.
                frontPlane = value;

                SetPlaneAxes(frontPlane, XAxis, YAxis);
                if (frontPlane != null)
                {
                    if (frontPlane.FourthAxis != SecondaryYAxis)
                        frontPlane.FourthAxis = SecondaryYAxis;
                    if (frontPlane.ThirdAxis != SecondaryXAxis)
                        frontPlane.ThirdAxis = SecondaryXAxis;
                }
            }
        }

        public AxisSpanAnnotation RightPlane
        {
            get
            {
                return rightPlane;
            }
            set
            {
                rightPlane = value;

                // The right plane is bounded by y and z and takes the back y axis as third axis.
                SetPlaneAxes(rightPlane, YAxis, ZAxis);
                if (rightPlane != null && rightPlane.ThirdAxis != SecondaryYAxis)
                    rightPlane.ThirdAxis = SecondaryYAxis;
            }
        }

        public AxisSpanAnnotation BottomPlane
        {
            get
            {
                return bottomPlane;
            }
            set
            {
                bottomPlane = value;

                // The bottom plane is bounded by z and x and takes the back x axis as fourth axis.
                SetPlaneAxes(bottomPlane, ZAxis, XAxis);
                if (bottomPlane != null && bottomPlane.FourthAxis != SecondaryXAxis)
                    bottomPlane.FourthAxis = SecondaryXAxis;
            }
        }

        private GrapeCity.QuaveRen.Chart.Graphics.Line outlineLine;

        public GrapeCity.QuaveRen.Chart.Graphics.Line OutlineLine
        {
            get
            {
                return outlineLine;
            }
            set
            {
                outlineLine = value;
            }
        }

        public TickMarkAnnotationCollection Items
        {
            get
            {
                return items;
            }
            set
            {
                items = value;
            }
        }

        public float ShadowOffset
        {
            get 
            {
                return shadowOffset;
            }
            set 
            {
                shadowOffset = value;
            }
        }

        public bool ShowBorder
        {
            get
            {
                return showBorder;
            }
            set
            {
                showBorder = value;
            }
        }

        public OrientationKind LightDirection
        {
            get
            {
                return lightDirection;
            }
            set
            {
                lightDirection = value;
            }
        }

        /// <summary>
        /// Passed to the renderer as IsVisible by ApplyProjection.
        /// </summary>
        private bool showBorder = true;
        /// <summary>
        /// Passed unchanged to the renderer as CameraPosition.
        /// </summary>
        private OrientationKind lightDirection = new OrientationKind(1f, -1f, 100f);

        /// <summary>
        /// Initialisiert eine neue Instanz der PlotArea2-Klasse.
        /// </summary>
        /// <param name="formatProvider">Formatprovider zur Formatierung der Ausgabe erzeugt toString-Methoden.</param>
        public PlotArea2(IFormatProvider formatProvider)
        {
            // The series collection is created first; CalculateScales and DrawContent iterate it
            // on every pass.
            series = new ChartLayerCollection(this);

            // The primary x axis is a FormattedAxis. CalculateScales gives it a range of 0 to the
            // largest point count, and CollectAxisSeries lets it fall back to index 0 when a layer
            // has no indexes. All other axes are LogarithmicScale instances.
            xAxis = new FormattedAxis(this, AxisDirection.X, formatProvider);
            secondaryXAxis = new LogarithmicScale(this, AxisDirection.X, formatProvider);
            this.yAxis = new LogarithmicScale(this, AxisDirection.Y, formatProvider);
            this.secondaryYAxis = new LogarithmicScale(this, AxisDirection.Y, formatProvider);
            zAxis = new LogarithmicScale(this, AxisDirection.Z, formatProvider);

            // Rückseite (auf der x- und y-Achse beschränkt)
            this.FrontPlane = new AxisSpanAnnotation(XAxis, YAxis);

            // Boden (auf der z- und y-Achse beschränkt)
            this.RightPlane = new AxisSpanAnnotation(YAxis, ZAxis);

            // Vorderseite einer flachen Grafik (auf der z- und x-Achse beschränkt)
            this.BottomPlane = new AxisSpanAnnotation(ZAxis, XAxis);

            // Secondary axes start hidden, so ApplyAxisMargins reserves no space for them until
            // they are shown.
            secondaryXAxis.IsVisible = secondaryYAxis.IsVisible = false;

            items = new TickMarkAnnotationCollection();
        }

        /// <summary>
        /// Legt das Wertebereich der (Sub-)Skalen und der Wertetrenner fest.
        /// </summary>
        public void Refresh()
        {
            // Recomputes axis ranges without drawing; this is the same CalculateScales step that
            // Draw runs.
            CalculateScales();
        }

        /// <summary>
        /// Überschriebt die Methode zum Initialisieren der Entries.
        /// </summary>
        public override void Draw(ChartRendererBase parameters)
        {
            using (new ChartRendererBase.StateScope(parameters))
            {
                // Projection settings must be on the renderer before any axis or plane draws.
                ApplyProjection(parameters);
                // Draw works against a fixed 100-unit box and clip rather than the fitted box that
                // DrawContent computes.
                parameters.CurrentBar = new Bar(100, 100, 100);
                parameters.ClipBounds = new Rectangle(0, 0, 100, 100);

                // An axis gets a gap equal to the spacing of its adjacent plane only while that
                // plane is visible, and zero otherwise.
                xAxis.gap = bottomPlane.IsVisible ? bottomPlane.Spacing : 0f;
                yAxis.gap = rightPlane.IsVisible ? rightPlane.Spacing : 0f;

                // All five axes get the same 0 to 1000 bounds before their scales are computed.
                zAxis.SetBounds(0f, 1000f);
                xAxis.SetBounds(0f, 1000f);
                yAxis.SetBounds(0f, 1000f);
                secondaryXAxis.SetBounds(0f, 1000f);
                secondaryYAxis.SetBounds(0f, 1000f);

                CalculateScales();

                // An axis counts as outer when its TickStep is a number inside the crossing axis'
                // scale range but not equal to that range's minimum. DrawContent later turns this
                // flag into a tickLength.
                xAxis.isOuter = (double.IsNaN(xAxis.TickStep) == false && ChartExtensions.IsBetween(xAxis.TickStep, yAxis.ScaleMin, yAxis.ScaleMax) && xAxis.TickStep != yAxis.ScaleMin);
                yAxis.isOuter = (double.IsNaN(yAxis.TickStep) == false && ChartExtensions.IsBetween(yAxis.TickStep, xAxis.ScaleMin, xAxis.ScaleMax) && yAxis.TickStep != xAxis.ScaleMin);

                // The secondary axes test the range with IsInRange, which accepts the bounds in
                // either order. The back y axis also excludes the back x axis' ScaleMax.
                secondaryXAxis.isOuter = (double.IsNaN(secondaryXAxis.TickStep) == false && IsInRange(secondaryXAxis.TickStep, secondaryYAxis.ScaleMin, secondaryYAxis.ScaleMax));
                secondaryYAxis.isOuter = (double.IsNaN(secondaryYAxis.TickStep) == false && IsInRange(secondaryYAxis.TickStep, secondaryXAxis.ScaleMin, secondaryXAxis.ScaleMax) && secondaryYAxis.TickStep != secondaryXAxis.ScaleMax);

                secondaryXAxis.isLabelSide = true;
                secondaryYAxis.isLabelSide = true;

                // Axes are drawn before the planes and the tick marks, so the planes and tick
                // marks end up on top.
                xAxis.Draw(parameters);
                secondaryXAxis.Draw(parameters);
                yAxis.Draw(parameters);
                secondaryYAxis.Draw(parameters);
                zAxis.Draw(parameters);
                frontPlane.Draw(parameters);
                rightPlane.Draw(parameters);
                bottomPlane.Draw(parameters);

                foreach (TickMarkAnnotation item in items)
                    item.Draw(parameters);
            }

            // The base element is drawn after the projected content's state block has closed.
            base.Draw(parameters);
        }

        #region Hilfsmethoden
        /// <summary>
        /// Inclusive range test with the bounds in either order; e.g. IsInRange(5, 10, 0) and
        /// IsInRange(5, 0, 10) are both true.
        /// </summary>
        private bool IsInRange(double value, double first, double second) 
        { 
            return Math.Min(first, second) <= value && value <= Math.Max(first, second); 
        }

		/// <summary>
		/// Schreibt die eigenen Parameter in das anderes Koordinatensystem.
		/// </summary>
        private void ApplyProjection(ChartRendererBase parameters)
        {
            // Projektion...
            parameters.Projection = this.projection;
            // The renderer has no dedicated fields for these values, so the rotations and ratios
            // go into its generic Left, Top, Right, Bottom and FocalLength slots.
            // GetProjectedBounds depends on them being set first.
            parameters.Left = rotationX;
            parameters.Top = rotationY;
            parameters.Right = rotationZ;
            parameters.Bottom = seriesGapRatio;
            parameters.FocalLength = elevationAngle;

            // weitere Projektion...
            parameters.Opacity = this.shadowOffset;

            parameters.IsVisible = this.showBorder;
            parameters.CameraPosition = this.lightDirection;

            // A vertical master axis is expressed to the renderer as a mirrored layout.
            parameters.IsMirrored=this.isVertical;
        }

        /// <summary>
        /// Ordnet die Wertereihen der sichtbaren Entries ihren Achsen zu.
        /// </summary>
        private void CollectAxisSeries(Hashtable axisGroups)
        {
            // Fills axisGroups with one SeriesGroup per axis. Each group holds the distinct data
            // points of visible layers on that axis, together with the layer each point belongs
            // to.
            foreach (ChartLayer layer in series)
            {
                if (layer.Visible == false)
                    continue;

                GrapeCity.QuaveRen.Chart.Core.Objects.AutoScaleType sourceScaleType = layer.SourceSpace.AutoScaleType;
                GrapeCity.QuaveRen.Chart.Core.Objects.AutoScaleType targetScaleType = layer.TargetSpace.AutoScaleType;
                // A layer is skipped when neither of its spaces has any auto-scale flag set,
                // because it adds nothing to any automatic range.
                if (sourceScaleType == 0 && targetScaleType == 0)
                    continue;

                ArrayList axes = new ArrayList(2);

                if (sourceScaleType != 0)
                    axes.Add(layer.SourceSpace);
                if (targetScaleType != 0)
                    axes.Add(layer.TargetSpace);

                foreach (AxisBase2 axis in axes)
                {
                    // The source space reads the layer's XValue indexes and the target space reads
                    // its YValue indexes.
                    SeriesIndexes indexKind = (axis == layer.SourceSpace
                                              ? SeriesIndexes.XValue
                                              : SeriesIndexes.YValue);

                    // The group for an axis is created the first time any layer refers to that
                    // axis.
                    if (!axisGroups.Contains(axis))
                        axisGroups.Add(axis, new SeriesGroup());

                    SeriesGroup group = axisGroups[axis] as SeriesGroup;

                    foreach (DataSeries dataSeries in layer.IndexMap.__n8cd7613cbba05ca501511efb())
                    {
                        // Series with fewer points than the count the layer maps for
                        // SeriesIndexes.Count are skipped.
                        if (dataSeries.Points.Count < layer.IndexMap.MapSeriesIndex(SeriesIndexes.Count))
                            continue;

                        // den richtigen Wertennamen holen...
                        int[] indexes = layer.IndexMap.GetIndexes(indexKind);
                        // Without indexes, a FormattedAxis falls back to the first point, and any
                        // other axis skips the series.
                        if (indexes == null)
                        {
                            if (!(axis is FormattedAxis))
                                continue;
                            indexes = new int[] { 0 };
                        }

                        foreach (int index in indexes)
                        {
                            // x-Wert besorgen und gegebenenfalls in den entsprechenden (inneren) Wertebereich packen...
                            SeriesView view = dataSeries.Points[index];
                            // Points are de-duplicated by IndexOf, so a point shared by two layers
                            // is stored once. SeriesByPoint then keeps the layer seen last for it.
                            int position = group.Points.IndexOf(view);
                            if (position < 0)
                                position = group.Points.Add(view);

                            group.SeriesByPoint[position] = layer;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Ermittelt um einen Wert (bis 1,2 oder 5; Orientierung mit feinere Richstrecken; oder bis 10)
        /// </summary>
        /// <param name="value"></param>
        /// <param name="onlyEvenTicks"></param>
        /// <param name="atVorkommastellen"></param>
        /// <returns></returns>
        private double GetNiceStep(double value, bool onlyEvenTicks, out int atVorkommastellen)
        {
            // A non-positive value gives a step of 1 with multiplier 1, which keeps Log10 from
            // receiving zero or a negative number.
            if (value <= 0.0)
            {
                atVorkommastellen = 1;
                return 1.0;
            }

            // Splits the value into a power of ten and a mantissa in [1, 10); e.g. 340 gives power
            // 2 and mantissa 3.4.
            int kleinstePotenz = (int)Math.Floor(Math.Log10(value));
            double dezimalenLast = value / Math.Pow(10, kleinstePotenz);
            double schrittweite;

            // With onlyEvenTicks the mantissa is rounded to the nearest of 1, 2, 5 or 10 at the
            // thresholds 1.5, 3 and 7; e.g. 2.3 becomes 2, so 0.023 yields 0.02.
            if (onlyEvenTicks)
            {
                if (dezimalenLast < 1.5)
                {
                    schrittweite = 1.0;
                }
                else if (dezimalenLast < 3.0)
                {
                    schrittweite = 2.0;
                }
                else if (dezimalenLast < 7.0)
                {
                    schrittweite = 5.0;
                }
                else
                {
                    schrittweite = 10.0;
                }
            }
            else
            {
                // Otherwise the mantissa is raised to the next of 1, 2, 5 or 10; e.g. 2.3 becomes
                // 5, so 0.023 yields 0.05, and 9.4 becomes 10, so 94 yields 100.
                if (dezimalenLast <= 1.0)
                {
                    schrittweite = 1.0;
                }
                else if (dezimalenLast <= 2.0)
                {
                    schrittweite = 2.0;
                }
                else if (dezimalenLast <= 5.0)
                {
                    schrittweite = 5.0;
                }
                else
                {
                    schrittweite = 10.0;
                }
            }

            // The chosen multiplier (1, 2, 5 or 10) is returned separately; SetLogarithmicScale
            // uses it as the number of minor divisions per major step.
            atVorkommastellen = (int)schrittweite;
            return schrittweite * Math.Pow(10, kleinstePotenz);
        }

        /// <summary>
        /// Legt den Wertebereich und das Format einer logarithmischen Skala fest.
        /// </summary>
        /// <param name="scale"></param>
        /// <param name="min"></param>
        /// <param name="max"></param>
        private void SetLogarithmicScale(LogarithmicScale scale, double min, double max)
        {
            // Example with min 3, max 97 and Spacing 6: the span 94 is raised to range 100, and
            // 100 / 5 = 20 rounds to major step 20 with multiplier 2. That gives minor step 10 and
            // UserMin 0, UserMax 100.
            int spacing = scale.Spacing;

            int step;
            double range = GetNiceStep(max - min, false, out step);
            int minorCount;
            // The major step comes from dividing the nice range by Spacing - 1 intervals and then
            // rounding it.
            double majorStep = GetNiceStep(range / (spacing - 1), true, out minorCount);

            if (scale.MajorTicks != null) scale.MajorTicks.Offset = majorStep;
            if (scale.MinorTicks != null) scale.MinorTicks.Offset = majorStep / minorCount;

            // The limits are widened outward to whole multiples of the major step, so both ends
            // fall on a tick.
            scale.UserMin = Math.Floor(min / majorStep) * majorStep;
            scale.UserMax = Math.Ceiling(max / majorStep) * majorStep;

            double powerStep = 1;
            // Steps more than two decades away from 1 are expressed relative to a power of ten.
            // E.g. major step 0.0005 gives powerStep 0.001, and 0.0005 / 0.001 = 0.5 needs one
            // decimal.
            if (Math.Abs(Math.Log10(majorStep)) > 2)
            {
                powerStep = Math.Pow(10, Math.Ceiling(Math.Log10(majorStep)));
            }

            // Number of decimals a step needs; a step of 20 or 0.5 relative to powerStep gives 0
            // or 1.
            int decimals = (int)Math.Max(-Math.Floor(Math.Log10(majorStep / powerStep)), 0);
            // The base format text from the string table gets a '.' and one '#' per decimal, and
            // is then wrapped between two further string-table entries.
            System.Text.StringBuilder format = new System.Text.StringBuilder(StringTable.GetString(50621));
            if (decimals > 0)
            {
                format.Append('.');
                format.Append('#', decimals);
            }
            scale.LabelFormat = StringTable.GetString(50627) + format.ToString() + StringTable.GetString(50631);

            scale.PowerStep = powerStep;
        }

        /// <summary>
        /// Bestimmt den Wertebereich der Skalen und der Wertetrenner.
        /// </summary>
        private void CalculateScales()
        {
            // The table maps each axis to its SeriesGroup and is rebuilt on every call, so the
            // ranges reflect only the current visible layers.
            Hashtable ht = new Hashtable(4);
            CollectAxisSeries(ht);

            foreach (AxisBase2 axis in ht.Keys)
            {
                SeriesGroup group = ht[axis] as SeriesGroup;
                double min = Double.MaxValue;
                double max = Double.MinValue;
                // A FormattedAxis is scaled by point count. The range stays 0 to 1 when every
                // layer is a pie or SeriesRendererBase2 layer, and 0 to 0 when there are no
                // layers. The first other layer sets max to the largest point count in the group.
                if (axis is FormattedAxis)
                {
                    bool flag = false;
                    max = min = 0.0;
                    foreach (ChartLayer entry in Series)
                    {
                        if (entry.IndexMap is PieSeriesRenderer)
                        {
                            min = 0;
                            max = 1;
                        }
                        else if (entry.IndexMap is SeriesRendererBase2)
                        {
                            min = 0;
                            max = 1;
                        }
                        else
                        {
                            flag = true;
                            break;
                        }
                    }

                    if (flag)
                    {
                        // größte Anzahl der Werte finden.
                        foreach (SeriesView data in group.Points)
                            max = Math.Max(max, data.Count);
                    }

                    // Bei Bedarf die Grenzwerte auffüllen...
                    if ((axis.AutoScaleType & GrapeCity.QuaveRen.Chart.Core.Objects.AutoScaleType.Min) == 0)
                        min = axis.UserMin;
                    if ((axis.AutoScaleType & GrapeCity.QuaveRen.Chart.Core.Objects.AutoScaleType.Max) == 0)
                        max = axis.UserMax;

                    // die Hauptskala zuweisen...
                    axis.UserMin = min;
                    // UserMax is clamped so it never falls below UserMin.
                    axis.UserMax = Math.Max(min, max);
                }
                else
                {
                    // Value axes keep a separate minimum and maximum per layer and merge them
                    // afterwards, so stacked and unstacked layers can be combined in different
                    // ways.
                    Hashtable minValues = new Hashtable(this.Series.Count);	// min-Werte für Nebenskalenbereich
                    Hashtable maxValues = new Hashtable(this.Series.Count);	// max-Werte für Nebenskalenbereich
                    bool flag = false;
                    double startValue = 0.0, endValue = 0.0;

                    // je nach ChartType die Initialisierung unterschiedlich durchführen
                    foreach (ChartLayer entry in Series)
                    {
                        if (entry.IndexMap is PieSeriesRenderer)
                        {
                            startValue = 0;
                            endValue = 1;
                        }
                        else if (entry.IndexMap is SeriesRendererBase2)
                        {
                            startValue = 0;
                            endValue = 1;
                        }
                        else
                        {
                            // Area, layout and processor layers other than column plotters start
                            // at zero, which forces zero into the range. All other layers start at
                            // the extremes so their first point sets the range.
                            if ((entry.IndexMap is AreaSeriesBase || entry.IndexMap is SeriesLayoutBase || entry.IndexMap is SeriesDataProcessor) && !(entry.IndexMap is ColumnSeriesPlotter))
                                minValues[entry] = maxValues[entry] = 0.0;
                            else
                            {
                                minValues[entry] = Double.MaxValue;
                                maxValues[entry] = Double.MinValue;
                            }

                            flag = true;
                        }
                    }

                    // Each point is measured by the layer that SeriesByPoint recorded for it,
                    // using that layer's IAxisRangeCalculator when it has one and the point's own
                    // GetMinMax otherwise.
                    for (int i = 0; i < group.Points.Count; i++)
                    {
                        ChartLayer entry = group.SeriesByPoint[i] as ChartLayer;
                        double minval, maxval;
                        if (entry.IndexMap is IAxisRangeCalculator)
                        {
                            ((IAxisRangeCalculator)entry.IndexMap).Calculate(group.Points[i],
                                                                                                out minval, out maxval);
                        }
                        else
                        {
                            group.Points[i].GetMinMax(out minval, out maxval);
                        }

                        // Stacked layers add up the negative minima and the positive maxima
                        // separately. E.g. point ranges (-2, 3) and (-1, 4), starting from zero,
                        // give -3 and 7.
                        if (entry.IndexMap is SeriesDataProcessor)
                        {
                            // Gestapelt.

                            // Negatives Bein:
                            if (minval < 0)
                                minValues[entry] = (double)minValues[entry] + minval;

                            // Positives Bein:
                            if (maxval > 0)
                                maxValues[entry] = (double)maxValues[entry] + maxval;

                        }
                        else
                        {
                            // Unstacked layers take the plain envelope of all their points.
                            minValues[entry] = Math.Min((double)minValues[entry], minval);
                            maxValues[entry] = Math.Max((double)maxValues[entry], maxval);
                        }
                    }

                    // When all layers are pie or SeriesRendererBase2 layers, the range starts at 0
                    // to 1. Otherwise it starts at the extremes and is set by the per-layer
                    // values.
                    if (!flag)
                    {
                        min = startValue;
                        max = endValue;
                    }

                    // nun Min und Max über alle Entries machen...
                    foreach (double min_ in minValues.Values)
                        min = Math.Min(min, min_);

                    foreach (double max_ in maxValues.Values)
                        max = Math.Max(max, max_);

                    // An inverted range, which happens when no values were found, collapses to 0.
                    if (min > max)
                        min = max = 0.0;

                    // One percent of the span is added at each end, and the minimum is left alone
                    // when it is zero so a zero baseline stays on the axis. E.g. 10 to 110 becomes
                    // 9 to 111, and 0 to 200 becomes 0 to 202.
                    double endPos = Math.Abs(max - min) * 0.01;

                    if (min != 0.0)
                        min -= endPos;
                    max += endPos;

                    // Bei Bedarf die Grenzwerte auffüllen...
                    if ((axis.AutoScaleType & GrapeCity.QuaveRen.Chart.Core.Objects.AutoScaleType.Min) == 0)
                        min = axis.UserMin;
                    if ((axis.AutoScaleType & GrapeCity.QuaveRen.Chart.Core.Objects.AutoScaleType.Max) == 0)
                        max = axis.UserMax;

                    // With SmartLabels the axis gets nice steps and a label format from
                    // SetLogarithmicScale. Otherwise the limits are rounded outward to the current
                    // major tick offset, or to 1 when there is none; e.g. 9 to 111 with offset 20
                    // gives 0 to 120.
                    if ((axis.AutoScaleType & GrapeCity.QuaveRen.Chart.Core.Objects.AutoScaleType.SmartLabels) != 0)
                        SetLogarithmicScale(axis as LogarithmicScale, min, max);
                    else
                    {
                        double wt = 1.0;
                        if (axis.MajorTicks != null)
                        {
                            if (axis.MajorTicks.Offset > 0)
                                wt = axis.MajorTicks.Offset;
                        }

                        // die Skala zuweisen...
                        axis.UserMin = Math.Floor(min / wt) * wt;
                        axis.UserMax = Math.Ceiling(max / wt) * wt;
                    }
                }
            }

            // The table is cleared after use.
            ht.Clear();
        }

        #endregion

        #region Renditionsmethoden

        protected override SizeF GetDefaultSize(ChartRendererBase parameters)
        {
            return new SizeF(50f, 50f);
        }


        /// <summary>
        /// Berechnet das Verhältnis Höhe/Breite des Quaders so, dass die Massvorgaben eingehalten werden.
        /// </summary>
        /// <param name="parameters">Die aktuellen Renditionsparameter.</param>
        /// <param name="space">Der Platz, der für den Quader vorgesehen ist.</param>
        /// <returns>Das Verhältnis der Seiten Quaders.</returns>
        private float CalculateAspectRatio(ChartRendererBase parameters, RectangleF space)
        {
            // Searches for the box size whose projection fills space, and returns that size's
            // height-to-width ratio. It leaves CurrentBar and ClipBounds set on the renderer as a
            // side effect.
            RectangleF current = space;

            // In each of two rounds, the current box and one 10 units larger are projected, and
            // the difference in their projected size gives the growth per 10 units. E.g. for a
            // target width of 300 with projections of 250 and 262, the width grows by 50 / 12 *
            // 10, which is about 41.
            for (int i = 0; i < 2; i++)
            {
                int width = (int)current.Width;
                int height = (int)current.Height;

                Bar realBar = new Bar(width, height, (int)(Math.Min(width, height) * (projection != ProjectionType.Orthogonal ? barWidthRatio : 0f)));
                parameters.CurrentBar = realBar;
                parameters.ClipBounds = Rectangle.Ceiling(current);
                RectangleF s = GetProjectedBounds((ProjectedRenderer)parameters, realBar); // der space des echte Bar

                Bar bar2 = new Bar(width + 10, height + 10, (int)((10 + Math.Min(width, height)) * (projection != ProjectionType.Orthogonal ? barWidthRatio : 0f)));
                RectangleF bound1 = GetProjectedBounds((ProjectedRenderer)parameters, bar2);
                // The added 0.001 keeps the division finite when both projections have the same
                // size.
                float w = (space.Width - s.Width) / (bound1.Width - s.Width + 0.001f) * 10;
                float h = (space.Height - s.Height) / (bound1.Height - s.Height + 0.001f) * 10;

                current.Width += (int)w;
                current.Height += (int)h;
            }

            // A zero width gives a square ratio of 1 instead of dividing by zero.
            if (current.Width == 0.0f)
                return 1.0f;

            return current.Height / current.Width;
        }

        /// <summary>
        /// Sets bar and barBounds so that the projected box fits centred in space after the axis
        /// margins are removed. Returns false when the space or the projection is smaller than 10
        /// units.
        /// </summary>
        private bool CalculateBar(ChartRendererBase parameters, RectangleF space)
        {
            ApplyAxisMargins(parameters, ref space);

            if (space.Width < 10f || space.Height < 10f)
                return false;

            float depthFactor = projection != ProjectionType.Orthogonal ? barWidthRatio : 0f;
            float aspect = CalculateAspectRatio(parameters, space);
            // The ratio is clamped to [0.05, 20], so a degenerate projection cannot give an
            // extreme box shape.
            aspect = Math.Min(Math.Max(aspect, 0.05f), 20f);

            using (new ChartRendererBase.StateScope(parameters))
            {
                float width = space.Width;
                // The box takes the full space width, a height from the ratio and a depth from the
                // depth factor; e.g. width 400 with ratio 0.5 and factor 0.4 gives 400 x 200 x 80.
                bar = new Bar((int)width, (int)(width * aspect), (int)(Math.Min(width, width * aspect) * depthFactor));
                barBounds = space;

                parameters.CurrentBar = bar;
                parameters.ClipBounds = Rectangle.Ceiling(barBounds);

                RectangleF projected = GetProjectedBounds((ProjectedRenderer)parameters, bar);
                if (projected.Width < 10f || projected.Height < 10f)
                    return false;

                // The scale factors say how much the projection could grow in each direction to
                // fill the space; the smaller one decides the common scale.
                float factorx = space.Width / projected.Width;
                float factory = space.Height / projected.Height;

                RectangleF fitted = space;

                // The looser dimension of space is shrunk on both sides to the projection's
                // proportions. E.g. space 400 x 300 with projection 200 x 200 gives factors 2 and
                // 1.5, so 50 is taken off each side of the width.
                if (factorx > factory)
                    fitted.Inflate(-(fitted.Width - fitted.Width * factory / factorx) / 2.0f, 0);
                else
                    fitted.Inflate(0, -(fitted.Height - fitted.Height * factorx / factory) / 2.0f);

                // The box rectangle is moved by the scaled offset between the fitted area and the
                // projection, then scaled uniformly, so the projection lands inside the fitted
                // area.
                barBounds.X += factorx * (fitted.X - projected.X);
                barBounds.Y += factory * (fitted.Y - projected.Y);
                barBounds.Width *= Math.Min(factorx, factory);
                barBounds.Height *= Math.Min(factorx, factory);
            }

            return barBounds.Width > 10f && barBounds.Height > 10f;
        }

        /// <summary>
        /// Bestimmt des Wertebereich des Quaders.
        /// </summary>
        /// <param name="parameters">Die aktuellen Renditionsparameter.</param>
        /// <param name="bar">Der Quader.</param>
        /// <returns>Der Wertebereich.</returns>
        private RectangleF GetProjectedBounds(ProjectedRenderer parameters, Bar bar)
        {
            // With fixed bounds, no projection is done and the clip rectangle counts as the box's
            // extent.
            if (this.IsBoundsFixed)
                return parameters.ClipBounds;

            // Hilfsvektor
            OrientationKind v = OrientationKind.kxb;
            Rectangle space = parameters.ClipBounds;

            // A clip of one pixel or less gives an empty rectangle, which CalculateBar rejects as
            // too small.
            if (space.Width <= 1 || space.Height <= 1)
                return RectangleF.Empty;

            // Ecken entsprechend des Ausflug-Typs anordnen...
            PointF[] array = new PointF[]
                {
                    new PointF(v.azfa, v.azfb),
                    new PointF(v.azfa + bar.Width, v.azfb),
                    new PointF(v.azfa + bar.Width, v.azfb + bar.Height),
                    new PointF(v.azfa, v.azfb + bar.Height)
                };

            // The corners are copied before the first transform, so the second face starts from
            // untransformed corners whichever way TransformPoints treats its input.
            PointF[] array2 = array.Clone() as PointF[];

            // Seitenflächen transformieren...
            parameters.SetPoints(OrientationKind.kxe * v.azfc, OrientationKind.kxc, OrientationKind.kxd);
            array = parameters.TransformPoints(array);

            // Oberseite bzw. Boden transformieren...
            parameters.SetPoints(OrientationKind.kxe * (v.azfc + bar.Depth), OrientationKind.kxc, OrientationKind.kxd);
            array2 = parameters.TransformPoints(array2);

            // The projected extent is the bounding rectangle of all eight transformed corners.
            PointF[] a2 = new PointF[8];
            array.CopyTo(a2, 0);
            array2.CopyTo(a2, 4);

            float minX = float.MaxValue, maxX = float.MinValue;
            float ymin = float.MaxValue, ymax = float.MinValue;

            foreach (PointF point in a2)
            {
                minX = Math.Min(minX, point.X);
                maxX = Math.Max(maxX, point.X);

                ymin = Math.Min(ymin, point.Y);
                ymax = Math.Max(ymax, point.Y);
            }

            return new RectangleF(minX, ymin, maxX - minX, ymax - ymin);
        }

        /// <summary>
        /// Verkleinert den Zeichenbereich um den Platz der Achsen.
        /// </summary>
        /// <param name="where">Die aktuellen Renditionsparameter.</param>
        /// <param name="space">Der Zeichenbereich.</param>
        private void ApplyAxisMargins(ChartRendererBase where, ref RectangleF space)
        {
            // A clip of one pixel or less leaves the space unchanged.
            Rectangle clip = where.ClipBounds;

            if (clip.Width <= 1 || clip.Height <= 1)
                return;

            float top = 0, bottom = 0;
            float left = 0, right = 0;

            if (isLayoutDisabled)
                return;

            float marginTop = 0, marginBottom = 0;
            float marginLeft = 0, marginRight = 0;

            // Only the four x and y axes are measured; the z axis reserves no margin. Hidden axes
            // are skipped.
            foreach (AxisBase2 axis in new AxisBase2[] { XAxis, YAxis, SecondaryXAxis, SecondaryYAxis })
            {
                // ist die Achse sichtbar?
                if (axis.IsVisible == false)
                    continue;

                // die gegenüberliegende Achse...
                AxisBase2 opposedaxis = (axis == XAxis ? YAxis : axis == SecondaryXAxis ? SecondaryYAxis : axis == YAxis ? XAxis : axis == SecondaryYAxis ? SecondaryXAxis : null);

                // handelt es sich um eine Sekundärachse?
                bool isSecondary = (axis == SecondaryXAxis || axis == secondaryYAxis);

                // For an axis with orientation OrientationKind.kxc, its mid value goes on top when
                // the opposite axis is collapsed or the axis is secondary, but not both, and on
                // the bottom otherwise. Its line thickness goes to the left when it is collapsed
                // and to the right otherwise.
                if (axis.Orientation == OrientationKind.kxc)
                {
                    // oben bzw. unten...
                    if (opposedaxis.IsCollapsed ^ isSecondary)
                        top += axis.mid;
                    else
                        bottom += axis.mid;

                    if (axis.IsCollapsed)
                        left += GetAxisThickness(axis);
                    else
                        right += GetAxisThickness(axis);
                }
                else if (axis.Orientation == OrientationKind.kxd)
                {
                    // linke bzw. rechte Seite...
                    if (opposedaxis.IsCollapsed ^ isSecondary)
                        right += axis.mid;
                    else
                        left += axis.mid;

                    // For OrientationKind.kxd the sides are swapped: mid goes to the right or
                    // left, and the thickness goes to the top unless the axis is collapsed. Here
                    // the thickness is truncated to whole units.
                    if (axis.IsCollapsed == false)
                        top += (int)GetAxisThickness(axis);
                    else
                        bottom += (int)GetAxisThickness(axis);
                }

                // Ränder der Achse...
                marginLeft = Math.Max(marginLeft, axis.margins.Left);
                marginRight = Math.Max(marginRight, axis.margins.Right);
                marginTop = Math.Max(marginTop, axis.margins.Top);
                marginBottom = Math.Max(marginBottom, axis.margins.Bottom);
            }

            // Each side reserves the larger of the summed axis space and the largest margin; e.g.
            // 12 of axis space against a margin of 20 reserves 20.
            left = Math.Max(left, marginLeft);
            right = Math.Max(right, marginRight);
            top = Math.Max(top, marginTop);
            bottom = Math.Max(bottom, marginBottom);

            // den Zeichenbereich verkleinern...
            space.Offset(left, top);
            space.Width -= left + right;
            space.Height -= top + bottom;
        }
        
        /// <summary>
        /// Returns 0 for a non-primary axis. A primary axis gets 3 times its line weight, with a
        /// minimum weight of 2, times 1.9; e.g. weight 1 gives 11.4 and weight 3 gives 17.1.
        /// </summary>
        private float GetAxisThickness(AxisBase2 axis)
        {
            float defaultthickness = 0f;

            if (axis.IsPrimary == false)
                return defaultthickness;

            return 3f * Math.Max((float)axis.AxisLine.Weight, 2f) * 1.9f;
        }

        /// <summary>
        /// Rendert den Quader.
        /// </summary>
        /// <param name="parameters">Die aktuellen Renditionsparameter.</param>
        protected override void DrawContent(ChartRendererBase parameters)
        {
            base.DrawContent(parameters);
            // The renderer's saved state is captured here and restored in the finally block, even
            // when drawing stops early.
            object savedState = parameters.SavedState;

            try
            {
                ApplyProjection(parameters);

                RectangleF space = new RectangleF(Bounds.Left + ContentPadding.Left, Bounds.Top + ContentPadding.Top,
                                                  Bounds.Width - ContentPadding.Horizontal, Bounds.Height - ContentPadding.Vertical);

                // Drawing stops here when even the first fit of the box fails, and the finally
                // block still resets the viewport.
                if (!CalculateBar(parameters, space))
                    return;

                secondaryXAxis.isLabelSide = true;
                secondaryYAxis.isLabelSide = true;

                // so lange wiederholen, bis sich die Größe des Quaders nicht mehr ändert...
                float width = !isVertical ? bar.Width : bar.Height;
                float height = !isVertical ? bar.Height : bar.Width;
                // ...or until it returns to within 1 unit of its size from two rounds before.
                float lastWidth = float.NaN, lastHeight = float.NaN, earlierWidth, earlierHeight;

                // Each round passes the current box size to the axes as their lengths, draws them
                // and fits the box again. NaN history values make the two-rounds-back test false
                // in the first rounds; e.g. widths 300, 280 and 300 stop at the third round.
                do
                {
                    earlierWidth = lastWidth;
                    earlierHeight = lastHeight;
                    lastWidth = width;
                    lastHeight = height;

                    xAxis.SetBounds(0f, width);
                    yAxis.SetBounds(0f, height);
                    secondaryXAxis.SetBounds(0f, width);
                    secondaryYAxis.SetBounds(0f, height);
                    zAxis.SetBounds(0f, bar.Depth);

                    xAxis.Draw(parameters);
                    yAxis.Draw(parameters);
                    secondaryXAxis.Draw(parameters);
                    secondaryYAxis.Draw(parameters);
                    zAxis.Draw(parameters);

                    CalculateBar(parameters, space);

                    width = !isVertical ? bar.Width : bar.Height;
                    height = !isVertical ? bar.Height : bar.Width;
                } while ((Math.Abs(lastWidth - width) > 1f || Math.Abs(lastHeight - height) > 1f) && !(Math.Abs(earlierWidth - width) <= 1f && Math.Abs(earlierHeight - height) <= 1f));

                // An outer axis gets a tick length equal to the crossing axis' position of its
                // TickStep. The secondary axes measure that position from the crossing axis'
                // maximum.
                if (xAxis.isOuter)
                    xAxis.tickLength = yAxis.ValueToPosition(xAxis.TickStep);
                if (yAxis.isOuter)
                    yAxis.tickLength = xAxis.ValueToPosition(yAxis.TickStep);

                if (secondaryXAxis.isOuter) 
                    secondaryXAxis.tickLength = secondaryYAxis.ValueToPositionFromMax(secondaryXAxis.TickStep);
                if (secondaryYAxis.isOuter)
                    secondaryYAxis.tickLength = secondaryXAxis.ValueToPositionFromMax(secondaryYAxis.TickStep);

                // The final box and its screen rectangle are set on the renderer before any wall
                // or layer is painted.
                parameters.CurrentBar = bar;
                parameters.ClipBounds = Rectangle.Ceiling(barBounds);

                if (isLayoutDisabled == false)
                {
                    // Achsen einstellen und vorwärts zeichnen...
                    rightPlane.tickMarks = frontPlane.tickMarks = bottomPlane.tickMarks = items;

                    // Walls for which IsWallVisible is true are painted before the layers, and the
                    // rest after them. The front wall carries the mirrored secondary axes in both
                    // cases.
                    if (IsWallVisible(parameters, frontPlane))
                    {
                        frontPlane.Paint(parameters);
                        DrawAxis(parameters, secondaryXAxis, yAxis, true);
                        DrawAxis(parameters, secondaryYAxis, xAxis, true);
                    }

                    if (IsWallVisible(parameters, bottomPlane))
                        bottomPlane.Paint(parameters);

                    if (IsWallVisible(parameters, rightPlane))
                        rightPlane.Paint(parameters);

                    rightPlane.tickMarks = frontPlane.tickMarks = bottomPlane.tickMarks = null;
                }

                parameters.SetViewport(IsBoundsFixed ? Bounds : space);

                // Eintragsliste erstellen. Hier nur die sichtbaren Entries verwenden,
                // da ansonsten falsche Breiten berechnet werden würden...
                ArrayList visibleLayers = new ArrayList();
                foreach (ChartLayer layer in series)
                    if (layer.Visible == true)
                        visibleLayers.Add(layer);
                // The visible layers are sorted with the comparer before rendering, so the order
                // of the collection does not decide the drawing order.
                visibleLayers.Sort(new ChartLayer.LayerComparer(true));

                // die Balken zeichnen...
                float lastPosition = 0f;
                RenderContext context = new RenderContext();

                context.Target = parameters;
                // Each layer receives the box depth as context.Index, and as context.Scale the
                // distance from the previous layer's Position, with the first measured from 0.
                // E.g. positions 10 and 25 give scales 10 and 15.
                context.Index = bar.Depth;

                foreach (ChartLayer layer in visibleLayers)
                {
                    context.Scale = layer.Position - lastPosition;
                    layer.Render(ref context);
                    lastPosition = layer.Position;
                }

                // alten Zeichenbereich wiederherstellen...
                parameters.SetViewport(Bounds);

                // Vorderseite zeichnen...
                if (!isLayoutDisabled)
                {
                    // andere Achsenebenen
                    if (!IsWallVisible(parameters, frontPlane))
                    {
                        frontPlane.Paint(parameters);
                        DrawAxis(parameters, secondaryXAxis, yAxis, true);
                        DrawAxis(parameters, secondaryYAxis, xAxis, true);
                    }
                    if (!IsWallVisible(parameters, bottomPlane))
                        bottomPlane.Paint(parameters);

                    if (IsWallVisible(parameters, rightPlane) == false)
                        rightPlane.Paint(parameters);

                }

                // und die Achsen zeichnen...
                DrawAxis(parameters, xAxis, yAxis, false);
                DrawAxis(parameters, yAxis, xAxis, false);

                // Shapes collected by the layers in context.Shapes are rendered after all walls
                // and axes and then emptied.
                foreach (SeriesPointBuffer buffer in context.Shapes)
                {
                    buffer.Render(context.Target);
                    buffer.ClearPoints();
                }
            }
            catch (Exception ex)
            {
                // A ChartException ends drawing quietly, leaving whatever was painted so far; any
                // other exception is thrown again.
                if (ex is ChartException)
                    return;

                throw ex;
            }
            finally
            {
                // The viewport is reset and the saved renderer state put back on every exit path.
                parameters.SetViewport(RectangleF.Empty);
                parameters.SavedState = savedState;
            }
        }
        
        /// <summary>
        /// Zeichnet eine Achse.
        /// </summary>
        private void DrawAxis(ChartRendererBase where, AxisBase2 axis, AxisBase2 crossAxis, bool mirrored)
		{
			// Nothing is drawn while layout is disabled or when either axis is missing.
			if (this.isLayoutDisabled)
				return;

			// nur, wenn beide Achsen vorhanden sind, wird gezeichnet...
			if (axis == null || crossAxis == null)
				return;

            // A mirrored axis draws on the opposite side: IsInside is flipped for the paint call
            // and flipped back afterwards.
            if (mirrored)
                axis.IsInside = !axis.IsInside;

            // Primary axes are shifted along OrientationKind.kxe by the box depth. The back x axis
            // (or the back y axis when vertical) is shifted along OrientationKind.kxd by the box
            // height, and the other secondary axis along OrientationKind.kxc by the box width.
            OrientationKind offset = (axis != secondaryXAxis && axis != secondaryYAxis)
                ? OrientationKind.kxe * bar.Depth
                : ((axis == secondaryXAxis) ^ isVertical)
                    ? OrientationKind.kxd * bar.Height
                    : OrientationKind.kxc * bar.Width;

            where.SetPoints(offset, axis.Orientation, crossAxis.Orientation * (axis.IsInside ? 1f : -1f));
            axis.Paint(where);

            if (mirrored)
                axis.IsInside = !axis.IsInside;
		}

        /// <summary>
        /// Asks the renderer whether the triangle at OrientationKind.kxb spanned by the plane's two
        /// bounding axis orientations is contained. DrawContent uses the answer to paint the wall
        /// either before or after the layers.
        /// </summary>
        public static bool IsWallVisible(ChartRendererBase where, AxisSpanAnnotation plane)
		{
            return where.ContainsTriangleAt(OrientationKind.kxb, plane.StartAxis.Orientation, plane.EndAxis.Orientation);
		}

        /// <summary>
        /// Fixed paddings of 1 on the left and 2 on top.
        /// </summary>
        public override float LeftPadding
        {
            get
            {
                return 1;
            }
        }
        public override float TopPadding
        {
            get
            {
                return 2;
            }
        }

        /// <summary>
        /// Struktur mit Hilfsdaten...
        /// </summary>
        private class SeriesGroup
        {
            /// <summary>
            /// Points holds each distinct data point of one axis once. SeriesByPoint maps a point's
            /// position in Points to the layer that supplied it, and CalculateScales reads it by
            /// index.
            /// </summary>
            public SeriesViewCollection Points;
            public Hashtable SeriesByPoint;

            public SeriesGroup()
            {
                Points = new SeriesViewCollection();
                SeriesByPoint = new Hashtable();
            }
        }
        #endregion
    }
}
