using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows.Shapes;

namespace C1.WPF.SpreadSheet.DorviRo
{
    /// <summary>
    /// Represents a base class for all elements of the 3D plot.
    /// </summary>
    [System.Windows.Markup.ContentProperty("Geometry")]
    public class FrameworkElement3D : PlotElement, IInputElement, IPlotElement
    {
        #region Protected/internal Fields

        /// <summary>
        /// Stays -1 until a data point index is assigned.
        /// </summary>
        private int                 _dataIndex = -1;
        private IDataSeriesInfo     _dataSeries = null;

        private RectangleGeometry   _rg = new RectangleGeometry(new Rect(0, 0, 4, 4));
        private PathGeometry        _pg = null;
        private bool                _autoMaterial = false;
        protected Point3D           _center = default(Point3D);

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the C1.WPF.SpreadSheet.DorviRo.FrameworkElement3D class.
        /// </summary>
        public FrameworkElement3D()
        {
            HorizontalAlignment  = System.Windows.HorizontalAlignment.Stretch;
            VerticalAlignment    = System.Windows.VerticalAlignment.Stretch;
        }

        #endregion

        #region Protected

        /// <summary>
        /// Defines the shape of the 3D element.
        /// </summary>
        protected override Geometry DefiningGeometry
        {
            get
            {
                // The path is built on first use and then reused on every later call.
                if (_pg == null)
                {
                    _pg = new PathGeometry();
                    _pg.Figures = new PathFigureCollection();
                    PathFigure pf = new PathFigure();

                    // create whole box area and assign it default width,height
                    pf.StartPoint = new Point(0, 0);
                    // The segments are created with isStroked false, so this 30 by 30 square gives
                    // the element an area without drawing any outline.
                    pf.IsClosed = true;

                    pf.Segments.Add(new LineSegment(new Point(30, 0), false));
                    pf.Segments.Add(new LineSegment(new Point(30, 30), false));
                    pf.Segments.Add(new LineSegment(new Point(0, 30), false));
                    pf.Segments.Add(new LineSegment(new Point(0, 0), false));

                    _pg.Figures.Add(pf);
                }
                return _pg;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether a mouse is over the plot element.
        /// </summary>
        internal override bool IsMouseOverInternal
        {
            get
            {
                return _ismo;
            }
            set
            {
                _ismo = value;
            }
        }

        /// <summary>
        /// Renders the content of 3D element
        /// </summary>
        /// <param name="rc">Context for the rendering process.</param>
        /// <returns>
        ///   <b>true</b>  - If the rendering was successful.
        ///   <b>false</b> - otherwise.
        /// </returns>
        protected override bool Render(RenderContext rc)
        {
            // Returns false, and draws nothing, when the geometry does not implement
            // ISupportRender.
            if (this.Geometry is ISupportRender)
            {
                ((ISupportRender)Geometry).Render(rc);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Method, returning value, indicating whether the specified renderer 
        /// is compatible with 3D rendering process.
        /// </summary>
        /// <param name="rend">The specified renderer.</param>
        /// <returns>
        ///   <b>true</b>  - If the specified renderer is compatible with 3D rendering process.
        ///   <b>false</b> - otherwise.
        /// </returns>
        protected override bool IsCompatible(IRenderer rend)
        {
            // Only a Renderer3D can render this element; any other renderer is reported as
            // incompatible.
            return rend is Renderer3D;
        }

        /// <summary>
        /// Only the first non-null style is applied; later calls do nothing once autoStyle is set.
        /// </summary>
        internal void SetShape(ShapeStyle ss)
        {
            if (autoStyle == null)
                if (ss != null)
                {
                    autoStyle = ss;
                    autoStyle.Apply(this);
                }
        }

        bool IPlotElement.IsClustered
        {
            get
            {
                return IsClustered;
            }
        }

        #endregion // Protected

        #region Internal

        internal int DataIndex
        {
            get
            {
                return _dataIndex;
            }
            set
            {
                _dataIndex = value;
            }
        }

        internal IDataSeriesInfo DataSeries
        {
            get
            {
                return _dataSeries;
            }
            set
            {
                _dataSeries = value;
            }
        }

        /// <summary>
        /// Provides access to center point of the current element.
        /// </summary>
        public virtual Point3D Center
        {
            get
            {
                return _center;
            }
            set
            {
                _center = value;
            }
        }

        #endregion // Internal

        #region Public

        /// <summary>
        /// Gets or sets the geometry of the 3D element.
        /// </summary>
        public IGeometry3D Geometry
        {
            get { return (IGeometry3D)GetValue(GeometryProperty); }
            set { SetValue(GeometryProperty, value); }
        }
        /// <summary>
        /// Identifies the <see cref="Geometry"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty GeometryProperty =
            DependencyProperty.Register("Geometry",
            typeof(IGeometry3D), typeof(FrameworkElement3D), new PropertyMetadata(null));

        #endregion // Public

        #region Implementation

        /// <summary>
        /// Constructor with redefinition of the element geometry.
        /// </summary>
        /// <param name="g">The element geometry.</param>
        internal FrameworkElement3D(IGeometry3D g)
        {
            HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
            VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
            // The shape passed by a derived class becomes the Geometry dependency property value,
            // so later property callbacks can reach it.
            Geometry = g;
        }

        /// <summary>
        /// Dropping the cached model makes the next Model read rebuild it from the current
        /// geometry, material, scale and transform.
        /// </summary>
        internal void ClearModel()
        {
            _model = null;
        }

        /// <summary>
        /// Produces a model of the 3d element.
        /// </summary>
        protected virtual GeometryModel3D CreateModel()
        {
            if (Geometry != null)
            {
                // Center is refreshed from the geometry here, and the Model getter reads it
                // afterwards to build the transform; reversing that order would use a stale
                // center.
                Center = Geometry.Center;
                GeometryModel3D model = new GeometryModel3D(Geometry.Geometry,Material);
                return model;
            }
            else
                return null;
        }
        GeometryModel3D _model = null;

        internal virtual GeometryModel3D Model
        {
            get
            {
                // The model is built once and cached; property callbacks then patch the cached
                // instance instead of rebuilding it.
                if (_model == null)
                {
                    _model = CreateModel();
                    if (_model != null)
                    {
                        if (TransformMesh != null)
                        {
                            // The mesh is changed before the transform is attached, so the
                            // transform applies to the changed mesh. The "as" cast yields null
                            // when the geometry is not a MeshGeometry3D.
                            TransformMesh.TransformMesh(_model.Geometry as MeshGeometry3D);
                        }
                        // CreateTransform may return null, which leaves the model untransformed.
                        _model.Transform = CreateTransform(
                                                this, Center, Transform, Scale);
                    }
                }
                return _model;
            }
        }
        #endregion // Implementation

        #region Public

        /// <summary>
        /// Gets or sets the material for the 3D element.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public Material Material
        {
            get { return (Material)GetValue(MaterialProperty); }
            set { SetValue(MaterialProperty, value); }
        }
        /// <summary>
        /// Identifies the <see cref="Material"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty MaterialProperty =
            DependencyProperty.Register("Material",
            typeof(Material), typeof(FrameworkElement3D), new PropertyMetadata(null, OnMaterialChanged));

        private static void OnMaterialChanged(System.Windows.DependencyObject obj, System.Windows.DependencyPropertyChangedEventArgs args)
        {
            FrameworkElement3D elem = (FrameworkElement3D)obj;
            Material m = elem.Material;

            // With no model yet, nothing is patched; the new material is read when the model is
            // created.
            if (elem._model != null)
            {
                // The same material goes on both faces, so the back side of the mesh is painted as
                // well.
                elem._model.Material = m;
                elem._model.BackMaterial = m;
            }
            // Any material assignment clears the flag, including assignments made from the fill
            // handler.
            elem._autoMaterial = false;
        }
        #endregion

        #region ScaleTransform3D

        /// <summary>
        /// Identifies the <see cref="Scale"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ScaleProperty =
            DependencyProperty.Register("Scale",
            typeof(ScaleTransform3D), typeof(FrameworkElement3D), new PropertyMetadata(null, OnScaleChanged));

        private static void OnScaleChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            FrameworkElement3D elem = (FrameworkElement3D)obj;
            ScaleTransform3D tr = (ScaleTransform3D)args.NewValue;
            // The new scale is taken from the event args; the cached model gets a freshly built
            // transform group.
            if (elem._model != null)
                elem._model.Transform = CreateTransform(
                                        elem, elem.Center, 
                                        elem.Transform, tr);
        }
        /// <summary>
        /// Gets or sets the scale transform of the 3D element.
        /// </summary>
        public ScaleTransform3D Scale
        {
            get { return (ScaleTransform3D)GetValue(ScaleProperty); }
            set { SetValue(ScaleProperty, value); }
        }

        static Transform3D CreateTransform(FrameworkElement3D o, Point3D center, 
                            Transform3D transform, ScaleTransform3D scale)
        {
            // With neither a transform nor a scale there is nothing to group, and the model keeps
            // a null transform.
            if (transform == null && scale == null)
                return null;
                       
            Transform3DGroup g = new Transform3DGroup();
            if (scale != null)
            {
                g.Children.Add(scale);
                // Shifts each axis by -center*(1-scale). For example, center X 10 with ScaleX 2
                // gives a shift of +10, and ScaleX 1 gives no shift.
                g.Children.Add(new TranslateTransform3D(
                    -center.X * (1 - scale.ScaleX), -center.Y * (1 - scale.ScaleY),
                    -center.Z * (1 - scale.ScaleZ)));
            }
            if (transform != null)
            {
                // Without a scale the factors stay 1, so the transform is applied about the
                // unscaled center.
                double sx = 1, sy = 1, sz = 1;
                if (scale != null)
                {
                    sx = scale.ScaleX;
                    sy = scale.ScaleY;
                    sz = scale.ScaleZ;
                }
                // The order matters: move the scaled center to the origin, apply the transform,
                // then move it back. With center X 10 and ScaleX 2 that is -20, transform, +20, so
                // a rotation turns about the scaled center.
                g.Children.Add(o.TransformCenter(sx, sy, sz));
                g.Children.Add(transform);
                g.Children.Add(o.TransformCenterBack(sx, sy, sz));
            }
            return g;
        }
        /// <summary>
        /// Defines the geometry transformation, pulling back,
        /// when so called "center" of the element should be
        /// moved to the absolute point of coordinates (0,0,0).
        /// </summary>
        /// <param name="sx">Horizontal-axis scale factor.</param>
        /// <param name="sy">Vertical-axis scale factor.</param>
        /// <param name="sz">Depth-axis scale factor.</param>
        protected virtual Transform3D TransformCenter(double sx, double sy, double sz)
        {
            // Derived classes can override this pair to pivot around another point; both methods
            // must stay exact inverses of each other.
            return new TranslateTransform3D(
                -Center.X * sx, -Center.Y * sy, -Center.Z * sz);
        }
        /// <summary>
        /// Defines the geometry transformation, pulling back,
        /// when so called "center" of the element should be
        /// returned from absolute coordinates (0,0,0) to
        /// its initial position.
        /// </summary>
        /// <param name="sx">Horizontal-axis scale factor.</param>
        /// <param name="sy">Vertical-axis scale factor.</param>
        /// <param name="sz">Depth-axis scale factor.</param>
        protected virtual Transform3D TransformCenterBack(double sx, double sy, double sz)
        {
            return new TranslateTransform3D(
                Center.X * sx, Center.Y * sy, Center.Z * sz);
        }

        #endregion

        #region Transform3D

        /// <summary>
        /// Identifies the <see cref="Transform"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty TransformProperty =
            DependencyProperty.Register("Transform",
            typeof(Transform3D), typeof(FrameworkElement3D), new PropertyMetadata(null, OnTransformChanged));

        private static void OnTransformChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            FrameworkElement3D elem = (FrameworkElement3D)obj;
            Transform3D tr = (Transform3D)args.NewValue;
            // Before a model exists, the new transform is picked up when the model is created.
            if (elem._model != null)
            {
                elem._model.Transform = CreateTransform(elem, elem.Center,
                                                        tr, elem.Scale);
            }
        }

        /// <summary>
        /// Gets or sets 3D transformation for the 3D element.
        /// </summary>
        public Transform3D Transform
        {
            get { return (Transform3D)GetValue(TransformProperty); }
            set { SetValue(TransformProperty, value); }
        }
        #endregion

        #region ItfTransformMesh

        internal ITransformMesh TransformMesh
        {
            get
            {
                return _transformMesh;
            }
            set
            {
                _transformMesh = value;
            }
        }
        ITransformMesh _transformMesh = null;

        #endregion // ItfTransformMesh

        #region FrameworkElement
        /// <summary>
        /// When overridden in a derived class, participates in rendering operations that are directed by the layout system.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            // A transparent brush, unlike a null brush, still makes the defining square
            // hit-testable.
            drawingContext.DrawGeometry(Brushes.Transparent, null, this.DefiningGeometry);
        }
        #endregion

        private Brush ConvertBrushForMaterial(Brush fill)
        {
            return fill;
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == Shape.FillProperty)
            {
                // A null fill removes the material altogether.
                if (e.NewValue != null)
                {
                    Brush fill = ConvertBrushForMaterial(e.NewValue as Brush);
                    // An existing DiffuseMaterial is recoloured only when it was produced from the
                    // fill, not when it was set directly.
                    if(Material is DiffuseMaterial && _autoMaterial)
                    {
                        DiffuseMaterial dm = (DiffuseMaterial)Material;
                        // A frozen material cannot be modified, so an unfrozen clone is recoloured
                        // and assigned in its place.
                        if(dm.IsFrozen)
                        {
                            dm = dm.Clone();
                            dm.Brush = fill;
                            Material = dm;
                            _autoMaterial = true;
                        }
                        else
                            dm.Brush = fill;
                    }
                    else if (Material == null)
                    {
                        // A frozen brush is cloned so the material receives an unfrozen copy.
                        if(fill.IsFrozen)
                            Material = Utils3D.MaterialFromBrush(fill.Clone());
                        else
                            Material = Utils3D.MaterialFromBrush(fill);
                        // This must come after the Material assignment, because OnMaterialChanged
                        // resets the flag to false.
                        _autoMaterial = true;
                    }
                }
                else
                    Material = null;
            }
        }

        internal override void UpdateLabelPosition()
        {
        }

        /// <summary>
        /// Labels are anchored at Center unless a derived class overrides this.
        /// </summary>
        internal virtual Point3D LabelCenter
        {
            get
            {
                return Center;
            }
        }
        bool IInputElement.IsMouseOver => IsMouseOver;
        Style IPlotElement.Style { get => Style; set => Style = value; }
    }
}
