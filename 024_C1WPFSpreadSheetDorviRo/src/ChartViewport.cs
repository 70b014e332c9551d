/*
 * Renders a 3D chart inside a WPF Viewport3D and overlays its 2D labels and hover elements on a
 * transparent host canvas. Rebuild only sets a flag and invalidates the canvas. RebuildPort then
 * runs RebuildCore, which refills lights, data models and the axis visual from the chart's
 * renderer, and after it LayoutView, which projects the scene and fits it into the render size
 * with a 2D RenderTransform. A shared Transform3DGroup scales and positions both the data visual
 * and the axis visual, and its Changed event re-runs layout. Mouse moves hit-test the 3D models
 * against a model-to-element cache to raise hover enter and leave.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Media3D;

namespace C1.WPF.SpreadSheet.DorviRo
{
    /// <summary>
    /// Child 0 of its own host canvas; everything else on that canvas (series, labels, hovered
    /// element) is re-added around it on each rebuild.
    /// </summary>
    internal class ChartViewport : Viewport3D
    {
        #region private fields
        /// <summary>
        /// Host canvas, created on first use by the Canvas property; index 0 is always this
        /// viewport, which CreateDataObjects relies on when it clears the rest.
        /// </summary>
        MyCanvas _canvas;

        /// <summary>
        /// Created on demand by Model; it is the content of _mv3 and is emptied and refilled on
        /// each rebuild, with the Lights group added first and the data models after it.
        /// </summary>
        Model3DGroup _modelgroup = null;

        /// <summary>
        /// Scale, rotate and translate children at indices 0 to 2, plus the optional custom
        /// Transform at index 3; Perspective writes index 0 and LayoutView multiplies indices 0 to
        /// 2, so this order must be kept.
        /// </summary>
        Transform3DGroup _tg = null;
        View _view = null;
        /// <summary>
        /// Axis visual built by View; it shares _tg with _mv3 so axes and data move together.
        /// </summary>
        ModelVisual3D _mview = null;
        internal ModelVisual3D _mv3 = null;

        /// <summary>
        /// Attached to the visual parent with this viewport as a slave; in design mode it is never
        /// enabled.
        /// </summary>
        Trackball _trackball = null;
        /// <summary>
        /// Axis-aligned 2D bounds of the projected scene box in viewport pixels, as computed by
        /// LayoutView before the fit-to-size scaling.
        /// </summary>
        internal Rect _bounds = new Rect();
        /// <summary>
        /// Kept between 5 and 80 and divided by the camera's 45 degree field of view to get the
        /// scene scale, so the default 45 gives a scale of 1.
        /// </summary>
        double _perspective = 45;
        bool _design = false;
        /// <summary>
        /// Set when the parent changes before the chart can be reached; OnRender attaches the
        /// trackball later and clears the flag.
        /// </summary>
        bool _needUpdateTrackball = false;
        /// <summary>
        /// Last size seen by RebuildPort; starting at Size.Empty makes the first RebuildPort call
        /// rebuild, because no real render size equals it.
        /// </summary>
        Size _rsz = Size.Empty;

        bool _needRebuild = false;

        /// <summary>
        /// Taken from the renderer on each rebuild; None keeps the axis visual out of Children.
        /// </summary>
        AxisView _axisView = AxisView.None;
        /// <summary>
        /// Results of casting the current renderer; label placement checks _r3d first and uses
        /// _pr3d only when _r3d is null.
        /// </summary>
        BaseRenderer3D _r3d = null;
        PieRenderer3D _pr3d = null;

        /// <summary>
        /// Maps every GeometryModel3D added to Model to the element that produced it, for hit
        /// testing and label placement.
        /// </summary>
        Dictionary<GeometryModel3D, FrameworkElement3D> _cache = new Dictionary<GeometryModel3D, FrameworkElement3D>();
        /// <summary>
        /// Per-series lookup from data index to element, read by GetObject.
        /// </summary>
        Dictionary<IDataSeriesInfo, SeriesCache> _scache = new Dictionary<IDataSeriesInfo, SeriesCache>();

        /// <summary>
        /// _sm maps model space to viewport pixels through the scale, rotation and translation of
        /// _tg; _sm0 does the same through the whole _tg value, including any custom transform.
        /// </summary>
        internal Matrix3D _sm = Matrix3D.Identity;
        internal Matrix3D _sm0 = Matrix3D.Identity;
        /// <summary>
        /// _scale is the fit-to-size factor from the latest LayoutView, starting at 2; _kscale
        /// stays 2 and is the divisor for the axes' pixel-to-coordinate factor.
        /// </summary>
        double _scale = 2.0;
        double _kscale = 2.0;
        /// <summary>
        /// Extra transform appended as the fourth child of _tg, when it is not null.
        /// </summary>
        Transform3D _transform = null;

        /// <summary>
        /// Axis extensions that override the renderer's ratio, but only when all three components
        /// are non-zero; the all-zero default keeps the renderer's values.
        /// </summary>
        Size3D _ratio = new Size3D(0, 0, 0);
        #endregion

        #region constructor

        /// <summary>
        /// Sets up the view wrapper, the camera and the default lights. It reads design mode from
        /// the chart view, and outside design mode it registers this viewport with a new trackball
        /// and enables it.
        /// </summary>
        public ChartViewport(ChartView cview)
        {
            _view = new View(cview);
            ClipToBounds = false;
            FlowDirection = System.Windows.FlowDirection.LeftToRight;
            InitCamera();
            InitLights();
            if (cview != null)
                _design = (bool)System.ComponentModel.DesignerProperties.GetIsInDesignMode(cview);
            _trackball = new Trackball();
            if (!_design)
            {

                _trackball.Slaves.Add(this);
                _trackball.Enabled = true;
            }
        }

        /// <summary>
        /// Replaces the trackball, restores the default camera and clears the scene. The owning
        /// DorviRo is then forced to rebuild. The chart is taken from the chart view, because
        /// Parent is the host canvas.
        /// </summary>
        public void Reset()
        {
            // The old trackball is detached from the current parent before it is replaced, so only
            // the new one stays attached there.
            _trackball.Detach((FrameworkElement)this.VisualParent);
            _trackball = new Trackball();
            if (View != null && View.ChartView != null && View.ChartView.Chart != null)
                _trackball.Attach((FrameworkElement)this.VisualParent, View.ChartView.Chart.Actions.GetRotate3DAction());
            if (!_design)
            {

                _trackball.Slaves.Add(this);
                _trackball.Enabled = true;
            }
            // A null group makes the next RebuildCore build a fresh scale, rotate and translate
            // group, so the rotation so far is dropped and the current perspective scale and
            // custom transform are applied again.
            _tg = null;
            InitCamera();
            Children.Clear();
            Model.Children.Clear();
            // The chart is flagged with forceRebuild before it is invalidated, so its next render
            // pass rebuilds instead of reusing the cleared scene.
            var cc = (View != null && View.ChartView != null) ? View.ChartView.Chart : null;
            if (cc != null)
            {
                cc.forceRebuild = true;
                cc.InvalidateVisual();
            }
        }

        /// <summary>
        /// Moves the trackball from the old parent to the new one. When the chart cannot be reached
        /// yet, the attach is postponed through _needUpdateTrackball until OnRender.
        /// </summary>
        protected override void OnVisualParentChanged(DependencyObject oldParent)
        {
            base.OnVisualParentChanged(oldParent);
            if (oldParent != null && oldParent is FrameworkElement)
                _trackball.Detach((FrameworkElement)oldParent);
            if (Parent != null && Parent is FrameworkElement)
            {
                if (View != null && View.ChartView != null && View.ChartView.Chart != null)
                    _trackball.Attach((FrameworkElement)this.VisualParent, View.ChartView.Chart.Actions.GetRotate3DAction());
                else
                    _needUpdateTrackball = true;
            }
        }
        #endregion

        #region public methods

        /// <summary>
        /// Detaches before attaching again, so repeated calls leave one attachment to the parent;
        /// the reattach is skipped when the chart cannot be reached.
        /// </summary>
        internal void UpdateTrackball()
        {
            FrameworkElement fe = this.VisualParent as FrameworkElement;
            if (fe != null)
            {
                _trackball.Detach(fe);
                if (View != null && View.ChartView != null && View.ChartView.Chart != null)
                    _trackball.Attach(fe, View.ChartView.Chart.Actions.GetRotate3DAction());
            }
        }

        /// <summary>
        /// The camera starts at (-10, 10, 10), about 17.32 units from the origin, and looks along
        /// (5, -5, -5), which points straight at the origin. LayoutView later rescales this
        /// position along the same direction.
        /// </summary>
        void InitCamera()
        {
            PerspectiveCamera cm = new PerspectiveCamera();
            cm.Position = new Point3D(-10, 10, 10);
            cm.LookDirection = new Vector3D(5, -5, -5);
            cm.FieldOfView = 45;
            Camera = cm;
        }

        #endregion

        #region public properties

        /// <summary>
        /// Created on first access; the constructor's InitLights call is the first use.
        /// </summary>
        internal Model3DGroup Model
        {
            get
            {
                if (_modelgroup == null)
                    _modelgroup = new Model3DGroup();
                return _modelgroup;
            }
        }

        internal View View
        {
            get
            {
                return _view;
            }
        }

        /// <summary>
        /// Values are clamped to 5..80 and turned into a uniform scale of perspective over field of
        /// view; for example setting 90 stores 80 and gives a scale of 80/45, about 1.78. When _tg
        /// does not exist yet, RebuildCore applies the value through GetPerspectiveScale instead.
        /// The camera's own field of view is not changed.
        /// </summary>
        internal double Perspective
        {
            get
            {
                return _perspective;
            }
            set
            {
                if (_perspective != value)
                {
                    _perspective = value;
                    if (_perspective < 5)
                        _perspective = 5;
                    if (_perspective > 80)
                        _perspective = 80;
                    double sc = GetPerspectiveScale();
                    PerspectiveCamera cm = Camera as PerspectiveCamera;
                    if (_tg != null)
                    {
                        ScaleTransform3D st = (ScaleTransform3D)_tg.Children[0];
                        st.ScaleZ = st.ScaleY = st.ScaleX = sc;
                    }
                }
            }
        }

        /// <summary>
        /// Built on first access: the viewport is placed at (0,0) as the canvas's first child and
        /// follows the canvas size. The transparent background lets the canvas receive mouse moves
        /// over empty areas, and preview moves drive hit testing.
        /// </summary>
        internal MyCanvas Canvas
        {
            get
            {
                if (_canvas == null)
                {
                    _canvas = new MyCanvas();
                    _canvas._vp = this;
                    _canvas.SizeChanged += new SizeChangedEventHandler(_canvas_SizeChanged);
                    System.Windows.Controls.Canvas.SetLeft(this, 0);
                    System.Windows.Controls.Canvas.SetTop(this, 0);
                    _canvas.Children.Add(this);
                    _canvas.Background = new SolidColorBrush(Colors.Transparent);
                    _canvas.PreviewMouseMove += new System.Windows.Input.MouseEventHandler(OnPreviewMouseMove);
                }
                return _canvas;
            }
        }

        /// <summary>
        /// Keeps the viewport the same size as its host canvas, which in turn triggers
        /// OnRenderSizeChanged and a new layout.
        /// </summary>
        void _canvas_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.Width = _canvas.ActualWidth;
            this.Height = _canvas.ActualHeight;
        }

        #endregion

        #region private methods
        /// <summary>
        /// Returns 1 for a non-perspective camera; otherwise _perspective divided by the camera's
        /// field of view.
        /// </summary>
        private double GetPerspectiveScale()
        {
            double sc = 1;
            PerspectiveCamera cm = Camera as PerspectiveCamera;
            if (cm != null)
            {
                sc = _perspective / cm.FieldOfView;
            }
            return sc;
        }

        /// <summary>
        /// Transforms the eight corners of the box and returns the X/Y range they cover, ignoring
        /// Z. The else-if is enough because minimum and maximum both start at the first corner, so
        /// no point can exceed one while being under the other. For example, a unit box with the
        /// identity matrix gives Rect(0,0,1,1).
        /// </summary>
        private Rect GetBounds(Rect3D box, Matrix3D m)
        {
            Point3D[] pts = new Point3D[] { box.Location, box.Location, box.Location, box.Location,
                box.Location, box.Location, box.Location, box.Location };
            pts[1].Offset(box.SizeX, 0, 0);
            pts[2].Offset(0, box.SizeY, 0);
            pts[3].Offset(box.SizeX, box.SizeY, 0);
            pts[4].Offset(0, 0, box.SizeZ);
            pts[5].Offset(box.SizeX, 0, box.SizeZ);
            pts[6].Offset(0, box.SizeY, box.SizeZ);
            pts[7].Offset(box.SizeX, box.SizeY, box.SizeZ);
            m.Transform(pts);
            double x, x1, y, y1;
            x = x1 = pts[0].X;
            y = y1 = pts[0].Y;
            for (int k = 1; k < pts.Length; k++)
            {
                if (pts[k].X > x1)
                    x1 = pts[k].X;
                else if (pts[k].X < x)
                    x = pts[k].X;
                if (pts[k].Y > y1)
                    y1 = pts[k].Y;
                else if (pts[k].Y < y)
                    y = pts[k].Y;
            }
            return new Rect(x, y, x1 - x, y1 - y);
        }

        /// <summary>
        /// Default lights, a mid-grey ambient light and a white directional light along (0,-1,-2),
        /// are created only when the group is empty. The group is added to Model on each call, so
        /// callers clear Model first, as RebuildCore does, to keep a single copy.
        /// </summary>
        void InitLights()
        {
            if (Lights == null)
                Lights = new Model3DGroup();
            if (Lights.Children.Count == 0)
            {
                Lights.Children.Add(new AmbientLight(System.Windows.Media.Color.FromArgb(255, 128, 128, 128)));
                Lights.Children.Add(new DirectionalLight(Colors.White, new Vector3D(0, -1, -2)));
            }
            Model.Children.Add(Lights);
        }

        /// <summary>
        /// Rebuilds only when a rebuild was asked for or the render size changed. RebuildCore runs
        /// before LayoutView because layout needs the new transform group, the axis visual and the
        /// axis bounds.
        /// </summary>
        internal void RebuildPort()
        {
            if (_needRebuild || _rsz != RenderSize)
            {
                _rsz = RenderSize;
                RebuildCore();
                LayoutView(RenderSize);
                _needRebuild = false;
            }
        }

        /// <summary>
        /// Defers the work: the flag is read by RebuildPort on the next pass after the canvas is
        /// invalidated.
        /// </summary>
        internal void Rebuild()
        {
            _needRebuild = true;
            Canvas.InvalidateVisual();
        }

        /// <summary>
        /// Finds the owning DorviRo at most two levels above the canvas: the canvas's parent
        /// itself, the parent of a Panel parent, or the parent of the Panel that holds a
        /// FrameworkElement parent. Without one nothing is rebuilt. The rebuilding flag is raised
        /// on that chart while the scene is cleared, lights and data are re-added, and the axis
        /// visual is built.
        /// </summary>
        private void RebuildCore()
        {

            DorviRo cc = null;
            if (Canvas.Parent is DorviRo)
                cc = (DorviRo)Canvas.Parent;
            else if (Canvas.Parent is Panel)
            {
                Panel panel = (Panel)Canvas.Parent;
                cc = panel.Parent as DorviRo;
            }
            else if (Canvas.Parent is FrameworkElement)
            {
                FrameworkElement fe = Canvas.Parent as FrameworkElement;
                Panel panel = (Panel)fe.Parent;
                cc = panel.Parent as DorviRo;
            }
            if (cc == null)
                return;
            cc.rebuilding = true;
            this.Children.Clear();
            Model.Children.Clear();
            InitLights();
            // The visual that holds Model is created once and reused across rebuilds; only its
            // children and transform change.
            if (_mv3 == null)
            {
                _mv3 = new ModelVisual3D();
                _mv3.Content = Model;
            }
            Children.Add(_mv3);
            // The first rebuild creates scale, rotate and translate in that order, and the custom
            // transform if there is one. Later rebuilds work on a clone of the existing group,
            // which keeps its current values.
            if (_tg == null)
            {
                _tg = new Transform3DGroup();
                double sc = GetPerspectiveScale();
                _tg.Children.Add(new ScaleTransform3D(sc, sc, sc));
                _tg.Children.Add(new RotateTransform3D());
                _tg.Children.Add(new TranslateTransform3D());
                if (_transform != null)
                    _tg.Children.Add(_transform);
            }
            else
            {
                _tg = _tg.Clone();
            }
            _mv3.Transform = _tg;

            if (cc.View != null)
                CreateDataObjects(cc.View.Renderer);
            AddView();

            cc.rebuilding = false;
        }


        /// <summary>
        /// Refills the scene from the renderer. The renderer measures the data, the X and Y limits
        /// that are still unset and the Z limits are taken from that measure, and the renderer then
        /// generates 3D elements whose models are cached for hit testing. After that the labels are
        /// put on the host canvas and the axes are adjusted and, for BaseRenderer3D, labelled.
        /// Nothing is generated when the renderer is not an IView3DRenderer.
        /// </summary>
        void CreateDataObjects(IRenderer renderer)
        {
            System.Diagnostics.Debug.WriteLine("CreateDataObjects");
            // Keeps child 0, this viewport, and removes the series, labels and hover elements of
            // the last rebuild.
            Canvas.Children.RemoveRange(1, Canvas.Children.Count - 1);
            _cache.Clear();
            _scache.Clear();
            var bounds = new Rect3D();
            double dy = 0;
            _r3d = renderer as BaseRenderer3D;
            _pr3d = renderer as PieRenderer3D;
            var vr = renderer as IView3DRenderer;
            if (vr == null)
                return;
            var settings = vr.GetViewportSettings();
            _axisView = ((BaseRenderer)vr).AxisView;
            var b3 = vr.Measure(new Size(ActualWidth, ActualHeight));
            bounds = b3;

            AxisPlane ax = _view.AxisX;
            AxisPlane ay = _view.AxisY;
            AxisPlane az = _view.AxisZ;


            ax.Chart = ay.Chart = az.Chart = this._view.ChartView.Chart;
            DorviRo cc = this._view.ChartView.Chart;
            // Each data series is taken from whatever canvas held it, emptied and moved onto the
            // host canvas.
            if (cc != null && cc.Data != null)
            {
                foreach (DataSeries ds in cc.Data.Children)
                {
                    System.Windows.Controls.Canvas pn = ds.Parent as System.Windows.Controls.Canvas;
                    ds.Children.Clear();
                    if (pn != null)
                        pn.Children.Remove(ds);
                    Canvas.Children.Add(ds);

                }
            }
            var ext = vr.GetRatio();
            // For example _ratio (1, 1, 0) is ignored because Z is zero, and the renderer's ratio
            // is used.
            if (_ratio.X != 0 && _ratio.Y != 0 && _ratio.Z != 0)
                ext = _ratio;
            ax.Extension = ext.X;
            ay.Extension = ext.Y;
            az.Extension = ext.Z;

            ax.ClearLabels();
            ax.ResetLimits();
            ay.ClearLabels();
            ay.ResetLimits();
            // Only limits still NaN after ResetLimits are filled, and only when the measured
            // extent is positive; for example bounds X=2 and SizeX=8 give Min 2 and Max 10. Z
            // limits are always overwritten from the bounds.
            if (bounds.SizeX > 0)
            {
                if (double.IsNaN(ax.Min))
                    ax.Min = bounds.X;
                if (double.IsNaN(ax.Max))
                    ax.Max = bounds.X + bounds.SizeX;
            }
            if (bounds.SizeY > 0)
            {
                if (double.IsNaN(ay.Min))
                    ay.Min = bounds.Y;
                if (double.IsNaN(ay.Max))
                    ay.Max = bounds.Y + bounds.SizeY;
            }
            _view.AxisZ.Min = bounds.Z;
            _view.AxisZ.Max = bounds.Z + bounds.SizeZ;

            dy = 0;

            // The view is the coordinate converter the renderer uses while generating, which is
            // why axis limits and extensions are set first.
            vr.CoordConverter = _view;
            FrameworkElement3D[] data = vr.Generate(dy);
            if (data != null)
            {
                int dataLength = data.Length;
                for (int i = 0; i < dataLength; i++)
                {
                    var o = data[i];
                    if (o != null)
                    {
                        GeometryModel3D m = o.Model;
                        var ds = o.DataSeries;
                        SeriesCache sc = null;
                        // Elements of the same series share one SeriesCache, and a negative
                        // DataIndex keeps an element out of it.
                        if (ds != null)
                        {
                            if (!_scache.ContainsKey(ds))
                            {
                                sc = new SeriesCache();
                                _scache.Add(ds, sc);
                            }
                            else
                                sc = _scache[ds];
                        }
                        if (sc != null && o.DataIndex >= 0)
                            sc[o.DataIndex] = o;
                        // Only elements that have a model can be hit or have their labels placed
                        // through _cache, and each of those raises its loaded event once per
                        // rebuild.
                        if (m != null)
                        {
                            Model.Children.Add(m);
                            _cache[m] = o;
                            o.FirePlotElementLoaded(o, new RoutedEventArgs());
                        }
                        
                        // With a BaseRenderer3D the labels come from the renderer's own collection
                        // below, so the per-element labels are skipped here.
                        if (_r3d == null && o.Label != null)
                        {
                            Canvas.Children.Add((UIElement)o.Label);
                            var ln = PlotElement.GetLabelLine(o.Label);
                            if (ln != null)
                                Canvas.Children.Add(ln);
                        }
                    }
                }
            }
            if (_r3d != null)
            {
                foreach (var kvp in _r3d.Labels)
                {
                    var l = kvp.Key as UIElement;
                    Canvas.Children.Add(l);
                    var ln = PlotElement.GetLabelLine(l);
                    if (ln != null)
                        Canvas.Children.Add(ln);
                }
            }
            else 
            {
                // Each pie label is centred on the centre of its 3D box, projected by _sm and the
                // current RenderTransform. These matrices come from the previous layout;
                // RebuildPort runs LayoutView right after, and that places the labels again
                // through ArrangeLabels.
                var pr3d = renderer as PieRenderer3D;
                if (pr3d != null)
                {
                    foreach (var kvp in pr3d.Labels)
                    {
                        var u = kvp.Key;
                        if (u != null)
                        {
                            var e = kvp.Value;
                            var pt = _sm.Transform(new Point3D(e.X + 0.5 * e.SizeX, e.Y + 0.5 * e.SizeY, e.Z + 0.5 * e.SizeZ));
                            var xy = this.RenderTransform.Value.Transform(new System.Windows.Point(pt.X, pt.Y));
                            var sz = Utils.GetSize(u);
                            xy = new System.Windows.Point(xy.X - sz.Width * 0.5, xy.Y - sz.Height * 0.5);
                            System.Windows.Controls.Canvas.SetLeft(u, xy.X);
                            System.Windows.Controls.Canvas.SetTop(u, xy.Y);
                            Canvas.Children.Add(u);
                        }
                    }

                }
            }
            ((IAxis)_view.AxisX).ClearLabels();
            ((IAxis)_view.AxisY).ClearLabels();
            ((IAxis)_view.AxisZ).ClearLabels();
            // Renderers that control their axes adjust Y, then X, then Z, after all labels have
            // been cleared.
            var ac = vr as IAxisController;
            if (ac != null)
            {
                ac.AdjustAxis(_view.AxisY, 0);
                ac.AdjustAxis(_view.AxisX, 0);
                ac.AdjustAxis(_view.AxisZ, 0);
            }
            if (_r3d != null)
            {
                _view.AxisX.ClearLabels();
                _view.AxisY.ClearLabels();
                _view.AxisZ.ClearLabels();
                // Item names label whichever axis carries the categories: Y when inverted, X
                // otherwise. The remaining axes get default labels and all three are built.
                if (_r3d.Inverted)
                {
                    _view.AxisX.CreateLabels(null);
                    _view.AxisY.CreateLabels(_r3d.ItemNames);
                }
                else
                {
                    _view.AxisX.CreateLabels(_r3d.ItemNames);
                    _view.AxisY.CreateLabels(null);
                }
                _view.AxisZ.CreateLabels(null);
                _view.AxisX.Build();
                _view.AxisY.Build();
                _view.AxisZ.Build();
            }
        }

        /// <summary>
        /// The axis visual shares _tg with the data visual, so a rotation moves both. It is
        /// inserted at index 0 only when axes are shown. The Changed handler is attached to the
        /// group that is current at this rebuild.
        /// </summary>
        void AddView()
        {

            _mview = _view.BuildVisual();
            _mview.Transform = _tg;
            _tg.Changed += new EventHandler(_tg_Changed);
            if (_axisView != AxisView.None)
                Children.Insert(0, _mview);

        }

        /// <summary>
        /// Any change to the scene transform re-runs layout through InvalidateArrange. Lights
        /// flagged as attached to the camera get the inverse of the scene transform; because Lights
        /// sits inside the transformed Model, this cancels the rotation and keeps those lights
        /// fixed relative to the camera. A transform with no inverse leaves the lights unchanged.
        /// </summary>
        void _tg_Changed(object sender, EventArgs e)
        {
            InvalidateArrange();
            ProjectionCamera cm = Camera as ProjectionCamera;
            if (cm != null)
            {
                Matrix3D m3 = _tg.Value;
                if (m3.HasInverse)
                {
                    m3.Invert();
                    int n = Lights.Children.Count;
                    for (int j = 0; j < n; j++)
                        if (ChartView.GetAttachedToCamera(Lights.Children[j]))
                            Lights.Children[j].Transform = new MatrixTransform3D(m3);
                }
            }
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Attaches a trackball that could not be attached when the parent changed.
        /// </summary>
        protected override void OnRender(DrawingContext dc)
        {
            if (_needUpdateTrackball)
            {
                _needUpdateTrackball = false;
                UpdateTrackball();
            }
            base.OnRender(dc);
        }

        /// <summary>
        /// Fits the scene to the new size before the base handling.
        /// </summary>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            LayoutView(sizeInfo.NewSize);
            base.OnRenderSizeChanged(sizeInfo);
        }

        /// <summary>
        /// The first visual child cast to Viewport3DVisual, or null when it is of another type.
        /// </summary>
        internal System.Windows.Media.Media3D.Viewport3DVisual VPV
        {
            get
            {
                return GetVisualChild(0) as Viewport3DVisual;
            }
        }

        /// <summary>
        /// Projects the scene and fits it into the given size. It moves the camera to a distance
        /// based on the scene, builds the model-to-pixel matrices, updates the axis cube and axis
        /// positions, then sets a RenderTransform that scales the projected bounds uniformly and
        /// centres them. The returned rectangle is empty when the camera is not a projection camera
        /// or when layout is skipped.
        /// </summary>
        private Rect LayoutView(Size sz)
        {
            System.Diagnostics.Debug.WriteLine("Size=" + sz.ToString());
                Rect rc = Rect.Empty;
                ProjectionCamera cm = Camera as ProjectionCamera;
                if (cm != null)
                {
                    PerspectiveCamera pc = cm as PerspectiveCamera;
                    if (pc != null)
                    {
                        //correct dot of view
                        var b3 = _view.GetBounds(false);
                        // Sets the camera's distance to the length of the scene box diagonal and
                        // keeps its direction. For example a 2x2x1 box gives d = 3; with the
                        // default distance of about 17.32, corr is about 0.173, so (-10,10,10)
                        // becomes about (-1.73,1.73,1.73).
                        var d = Math.Sqrt(b3.Size.X * b3.Size.X + b3.Size.Y * b3.Size.Y + b3.Size.Z * b3.Size.Z);
                        var po = pc.Position;

                        var dc = ((Vector3D)pc.Position).Length;
                        var corr = d / dc;
                        po = new Point3D(po.X * corr, po.Y * corr, po.Z * corr);
                        pc.Position = po;
                    }
                    _sm = Utils3D.GetViewportTransform(this);
                    Matrix3D m = Matrix3D.Identity;
                    // A point one unit up with Z = -y/z of the camera position; for the default
                    // camera that is (0,1,-1), with length about 1.414. Comparing its length
                    // before and after projection gives the number of pixels per model unit.
                    var cFocal = new Point3D(0, 1, -cm.Position.Y / cm.Position.Z);
                    var lenFocal = Math.Sqrt(cFocal.X * cFocal.X + cFocal.Y * cFocal.Y + cFocal.Z * cFocal.Z);
                    cFocal = _sm.Transform(cFocal);
                    var lenFocalProj = Math.Sqrt(cFocal.X * cFocal.X + cFocal.Y * cFocal.Y + cFocal.Z * cFocal.Z);
                    var pix2coord = lenFocalProj / (lenFocal * _scale);
                    System.Diagnostics.Debug.WriteLine(pix2coord);
                    System.Diagnostics.Debug.WriteLine(cFocal.ToString());
                    _sm0 = _sm;
                    if (_mv3 != null)
                    {

                        // _sm gets only the scale, rotation and translation of _tg, while _sm0
                        // gets the whole transform of the data visual, including any custom fourth
                        // child.
                        if (_mv3.Transform != null)
                        {
                            if (_tg != null)
                                m = _tg.Children[0].Value * _tg.Children[1].Value * _tg.Children[2].Value;
                            _sm.Prepend(m);
                            _sm0.Prepend(_mv3.Transform.Value);
                        }
                    }
                    // A NaN projected length, for example from a degenerate viewport matrix, skips
                    // the axis and fitting steps.
                    if (_mview != null && !double.IsNaN(lenFocalProj))
                    {
                        _view.AxisX._pix2coord = _view.AxisY._pix2coord = _view.AxisZ._pix2coord = lenFocalProj / (lenFocal * _kscale);
                        _view.UpdateCube(cm.Position, m, _sm);

                        _view.AxisX.SelectBestPosition(_sm, cm.Position);
                        _view.AxisY.SelectBestPosition(_sm, cm.Position);
                        _view.AxisZ.SelectBestPosition(_sm, cm.Position);
                        _bounds = GetBounds(_view.GetBounds(_axisView != AxisView.None), _sm);

                        // The side with less room decides the scale. For example a 400x200 size
                        // with 100x100 bounds gives sc1 = 2 and sc2 = 1, so _scale = 200/100 = 2
                        // and tx = 0.5 * (400 - 200) = 100: the scene becomes 200x200 and is
                        // centred horizontally.
                        if (!sz.IsEmpty)
                        {
                            double sx = sz.Width / _bounds.Width;
                            double sy = sz.Height / _bounds.Height;
                            double sc1 = sz.Width / sz.Height;
                            double sc2 = _bounds.Width / _bounds.Height;
                            double tx = 0, ty = 0;
                            if (sc1 > sc2)
                            {
                                _scale = sy;
                                tx = 0.5 * (sz.Width - _bounds.Width * _scale);
                            }
                            else
                            {
                                _scale = sx;
                                ty = 0.5 * (sz.Height - _bounds.Height * _scale);
                            }
                            System.Diagnostics.Debug.WriteLine("scale:"+_scale.ToString());
                            // Moves the bounds' top-left to the origin, scales, then offsets to
                            // centre. This order means the offset is in final pixels.
                            TransformGroup tg = new TransformGroup();
                            tg.Children.Add(new TranslateTransform(-_bounds.X, -_bounds.Y));
                            tg.Children.Add(new ScaleTransform(_scale, _scale));
                            tg.Children.Add(new TranslateTransform(tx, ty));
                            rc = new Rect(0, 0, sz.Width, sz.Height);
                            rc = tg.TransformBounds(rc);
                            RenderTransform = new MatrixTransform(tg.Value);
                            // Labels are placed after RenderTransform is set, because they are
                            // positioned through it.
                            ArrangeLabels();
                        }
                    }

                }
                return rc;
        }

        /// <summary>
        /// Lays out first, so the RenderTransform and labels match the final size before the base
        /// arrange runs.
        /// </summary>
        protected override System.Windows.Size ArrangeOverride(System.Windows.Size finalSize)
        {

            Size sz = finalSize;
            Rect rc = LayoutView(sz);
            sz = base.ArrangeOverride(finalSize);
            return sz;
        }

        #endregion

        #region transformation


        /// <summary>
        /// Keeps _tg at three children without a custom transform and four with one: it adds,
        /// replaces or removes index 3. When _tg does not exist yet, the value is applied when
        /// RebuildCore creates the group. Setting null on a three-child group changes nothing.
        /// </summary>
        internal Transform3D Transform
        {
            get
            {
                return _transform;
            }
            set
            {
                _transform = value;
                if (_tg != null)
                {
                    if (_tg.Children.Count == 3)
                    {
                        if (_transform != null)
                            _tg.Children.Add(_transform);
                    }
                    else
                    {
                        if (_transform != null)
                            _tg.Children[3] = _transform;
                        else
                            _tg.Children.RemoveAt(3);
                    }
                }
                InvalidateArrange();
            }
        }

        /// <summary>
        /// A changed ratio rebuilds the scene, but it only overrides the renderer's ratio when all
        /// three components are non-zero.
        /// </summary>
        public Size3D Ratio
        {
            get
            {
                return _ratio;
            }
            set
            {
                if (_ratio != value)
                {
                    _ratio = value;
                    Rebuild();
                }
            }
        }

        /// <summary>
        /// Twice the X extension divided by the width and by the height, whichever is smaller. For
        /// example an extension of 1 in 400x200 gives min(0.005, 0.01) = 0.005. A zero dimension
        /// only makes its own term infinite; the 0.01 fallback applies when both terms are
        /// infinite.
        /// </summary>
        internal double GetPixToCoord(Size sz)
        {
            double res = Math.Min(2 * View.AxisX.Extension/ sz.Width, 2 * View.AxisX.Extension/ sz.Height);
            if (double.IsInfinity(res))
                res = 0.01;
            return res;
        
        }
        #endregion

        #region HitTest

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
        }

        /// <summary>
        /// A point hit test on the viewport first checks whether anything is under the cursor; a
        /// miss ends the hover. On a hit, a second test with a callback reports the 3D ray result
        /// for the model under the point to HTResult.
        /// </summary>
        internal void DoHT()
        {
            Point pos = Mouse.GetPosition(this);
            Point3D p2 = new Point3D(pos.X, pos.Y, 0);
            Vector3D hit = new Vector3D(pos.X, pos.Y, 10);

            PointHitTestParameters hit2D = new PointHitTestParameters(pos);

            RayHitTestParameters hit3D = new RayHitTestParameters(p2, hit);

            HitTestResult res = VisualTreeHelper.HitTest(this, pos);
            if (res == null)
            {
                //not hit anything
                if (_objUnderMouse != null)
                    FireDataMouseLeave(new Object3DEventArgs(_objUnderMouse));
                _objUnderMouse = null;
            }
            else
            {
                VisualTreeHelper.HitTest(this, null,
                        new HitTestResultCallback(HTResult), hit2D);
            }
        }

        /// <summary>
        /// Element currently under the mouse; it stays on the host canvas as a 30x30 square at the
        /// cursor until the hover ends.
        /// </summary>
        internal FrameworkElement3D _objUnderMouse = null;

        /// <summary>
        /// Starts as NaN so the first mouse move always compares as different and triggers a hit
        /// test.
        /// </summary>
        Point prev = new Point(double.NaN, double.NaN);
        /// <summary>
        /// Hit-tests only when the cursor actually moved on the canvas, then keeps the hover square
        /// on the cursor; it does nothing in design mode.
        /// </summary>
        protected void OnPreviewMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (_design)
                return;
            Point pos = Mouse.GetPosition(Canvas);
            if (pos != prev)
            {
                DoHT();
                UpdateTTRect();
                prev = pos;
            }
        }

        /// <summary>
        /// Handles only the first result and then stops. A mesh hit whose model is in _cache with a
        /// non-null element starts a hover if that element is not already hovered; every other case
        /// ends any current hover and clears _objUnderMouse.
        /// </summary>
        HitTestResultBehavior HTResult(HitTestResult rawresult)
        {
            RayHitTestResult ray3d = rawresult as RayHitTestResult;
            if (ray3d != null)
            {
                RayMeshGeometry3DHitTestResult meshResult =
                             ray3d as RayMeshGeometry3DHitTestResult;

                if (meshResult != null)
                {
                    GeometryModel3D model = meshResult.ModelHit as GeometryModel3D;
                    if (_cache.ContainsKey(model))
                    {
                        FrameworkElement3D fe = _cache[model];
                        if (fe != null)
                        {
                            if (fe != _objUnderMouse)
                            {
                                if (_objUnderMouse != null)
                                    FireDataMouseLeave(new Object3DEventArgs(_objUnderMouse));
                                _objUnderMouse = fe;
                                FireDataMouseEnter(new Object3DEventArgs(_objUnderMouse));
                            }
                        }
                        else
                        {
                            if (_objUnderMouse != null)
                                FireDataMouseLeave(new Object3DEventArgs(_objUnderMouse));
                            _objUnderMouse = null;
                        }
                    }
                    else
                    {
                        if (_objUnderMouse != null)
                            FireDataMouseLeave(new Object3DEventArgs(_objUnderMouse));
                        _objUnderMouse = null;
                    }
                }
                else
                {
                    if (_objUnderMouse != null)
                        FireDataMouseLeave(new Object3DEventArgs(_objUnderMouse));
                    _objUnderMouse = null;
                }
            }
            else
            {
                if (_objUnderMouse != null)
                    FireDataMouseLeave(new Object3DEventArgs(_objUnderMouse));
                _objUnderMouse = null;
            }
            return HitTestResultBehavior.Stop;
        }

        protected override void OnMouseLeave(System.Windows.Input.MouseEventArgs e)
        {
            base.OnMouseLeave(e);

        }

        #endregion

        #region strange events. We need no child elements in canvas.

        /// <summary>
        /// Linear scan of the model cache; returns the first element with the same series and data
        /// index, or null.
        /// </summary>
        private FrameworkElement3D GetObject3D(IDataSeriesInfo ds, int dataIndex)
        {
            var values = _cache.Values;
            foreach (var v in values)
            {
                if (v.DataSeries == ds)
                    if (v.DataIndex == dataIndex)
                        return v;
            }
            return null;
        }

        /// <summary>
        /// Positions labels in canvas pixels from the latest projection. BaseRenderer3D places its
        /// own labels from _sm0 and the RenderTransform. Otherwise pie labels are centred on the
        /// top-edge midpoint of their box's projected bounds, and every cached element label is
        /// centred on its projected LabelCenter.
        /// </summary>
        internal void ArrangeLabels()
        {
            if (_r3d != null)
            {
                bool Inverted = false;
                _r3d.ArrangeLabels(_sm0, this.RenderTransform.Value);
            }
            else
            {
                if (_pr3d != null)
                {
                    foreach (var kvp in _pr3d.Labels)
                    {
                        var u = kvp.Key;
                        if (u != null)
                        {
                            var e = kvp.Value;
                            var bt = GetBounds2D(kvp.Value, _sm0, this.RenderTransform.Value);
                            var xy = new System.Windows.Point(bt.X + 0.5 * bt.Width, bt.Y);
                            var sz = Utils.GetSize(u);
                            xy = new System.Windows.Point(xy.X - sz.Width * 0.5, xy.Y - sz.Height * 0.5);
                            System.Windows.Controls.Canvas.SetLeft(u, xy.X);
                            System.Windows.Controls.Canvas.SetTop(u, xy.Y);
                        }
                    }
                }
                // Label size comes from ActualWidth and ActualHeight, so a label that has not been
                // measured yet is placed by its top-left corner at the point.
                foreach (var kvp in _cache)
                {
                    Visual m = kvp.Value.Label;
                    if (m != null)
                    {
                        bool Inverted = false;
                        var pt = _sm0.Transform(kvp.Value.LabelCenter);
                        var xy = this.RenderTransform.Transform(new System.Windows.Point(pt.X, pt.Y));
                        FrameworkElement fe = m as FrameworkElement;
                        if (fe != null)
                            xy = new System.Windows.Point(xy.X - fe.ActualWidth * 0.5, xy.Y - fe.ActualHeight * 0.5);
                        System.Windows.Controls.Canvas.SetLeft((UIElement)kvp.Value.Label, xy.X);
                        System.Windows.Controls.Canvas.SetTop((UIElement)kvp.Value.Label, xy.Y);
                    }
                }
            }
        }

        /// <summary>
        /// Marks the element as hovered, sizes it to the cursor square and shows it. It is added to
        /// the canvas, with its move handler, only when it is not already there, so the handler is
        /// not subscribed twice.
        /// </summary>
        void FireDataMouseEnter(Object3DEventArgs e)
        {
            if (e.Object != null)
            {
                e.Object.IsMouseOverInternal = true;

                _objUnderMouse = e.Object;
                UpdateTTRect();
                e.Object.Visibility = Visibility.Visible;
                if (!Canvas.Children.Contains(e.Object))
                {
                    e.Object.PreviewMouseMove += new System.Windows.Input.MouseEventHandler(_rect_MouseMove);
                    Canvas.Children.Add(e.Object);
                }
            }
        }

        /// <summary>
        /// The square is 30x30 and centred on the cursor; for example a cursor at (100,50) gives
        /// left 85 and top 35.
        /// </summary>
        private void UpdateTTRect()
        {
            Point p = Mouse.GetPosition(Canvas);
            Rect rc1 = new Rect(p.X - 15, p.Y - 15, 30, 30);
            if (_objUnderMouse != null)
            {
                System.Windows.Controls.Canvas.SetLeft(_objUnderMouse, rc1.X);
                System.Windows.Controls.Canvas.SetTop(_objUnderMouse, rc1.Y);
                _objUnderMouse.Width = rc1.Width;
                _objUnderMouse.Height = rc1.Height;
            }
        }

        /// <summary>
        /// The hover square covers the cursor, so the canvas's own preview handler no longer sees
        /// the model underneath. This handler hit-tests again and either keeps the square on the
        /// cursor or ends the hover for this element.
        /// </summary>
        void _rect_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            FrameworkElement3D plel = (FrameworkElement3D)sender;
            DoHT();
            if (plel == _objUnderMouse && plel.IsMouseOver)
            {
                UpdateTTRect();
            }
            else
            {
                FireDataMouseLeave(new Object3DEventArgs(plel));
            }
        }


        /// <summary>
        /// Undoes FireDataMouseEnter: the new delegate removes the earlier one because delegates
        /// with the same target and method are equal. The element is hidden and taken off the
        /// canvas.
        /// </summary>
        void FireDataMouseLeave(Object3DEventArgs e)
        {
            if (e.Object != null)
            {
                e.Object.IsMouseOverInternal = false;
                e.Object.PreviewMouseMove -= new System.Windows.Input.MouseEventHandler(_rect_MouseMove);
                e.Object.Visibility = Visibility.Hidden;
                if (Canvas.Children.Contains(e.Object))
                    Canvas.Children.Remove(e.Object);
            }
        }

        #endregion
        #region dependency properties
        /// <summary>
        /// Registered with no default value, so Lights is null until InitLights creates the group.
        /// </summary>
        static public readonly DependencyProperty LightsProperty =
         DependencyProperty.Register("Lights",
          typeof(Model3DGroup), typeof(ChartViewport));

        public Model3DGroup Lights
        {
            get
            {
                return (Model3DGroup)GetValue(LightsProperty);
            }
            set
            {
                SetValue(LightsProperty, value);
            }
        }
        #endregion

        #region publics


        /// <summary>
        /// Looks up the element generated for a series and data index during the last rebuild; it
        /// returns null for an unknown series or index.
        /// </summary>
        public FrameworkElement3D GetObject(IDataSeriesInfo ds, int index)
        {
            if (_scache.ContainsKey(ds))
            {
                SeriesCache sc = _scache[ds];
                if (sc.ContainsKey(index))
                    return sc[index];
            }
            return null;
        }
        #endregion

        #region Axis extention

        /// <summary>
        /// Default thickness of each axis, per direction.
        /// </summary>
        Size3D _axsize = new Size3D(0.2,0.2,0.2);

        /// <summary>
        /// A changed size is pushed to all three axes and the scene is rebuilt; an equal value does
        /// nothing.
        /// </summary>
        internal Size3D AxisSize
        {
            get
            {
                return _axsize;
            }
            set
            {
                if (_axsize != value)
                {
                    _axsize = value;
                    _view.AxisX.AxisSize = _axsize.X;
                    _view.AxisY.AxisSize = _axsize.Y;
                    _view.AxisZ.AxisSize = _axsize.Z;
                    Rebuild();
                }
            }
        }

        /// <summary>
        /// Projects the eight box corners through the 3D matrix, drops Z, applies the 2D matrix and
        /// returns the rectangle spanning the results. Unlike GetBounds it ends in canvas pixels,
        /// because it includes the RenderTransform.
        /// </summary>
        private Rect GetBounds2D(Rect3D bounds, Matrix3D m3, Matrix m2)
        {
            Point3D[] pts = new Point3D[]{
                new Point3D (bounds.X,bounds.Y,bounds.Z), 
                new Point3D (bounds.X,bounds.Y + bounds.SizeY,bounds.Z), 
                new Point3D (bounds.X,bounds.Y + bounds.SizeY,bounds.Z + bounds.SizeZ), 
                new Point3D (bounds.X,bounds.Y,bounds.Z + bounds.SizeZ), 
                new Point3D (bounds.X + bounds.SizeX,bounds.Y,bounds.Z), 
                new Point3D (bounds.X + bounds.SizeX ,bounds.Y + bounds.SizeY ,bounds.Z), 
                new Point3D (bounds.X + bounds.SizeX ,bounds.Y + bounds.SizeY ,bounds.Z + bounds.SizeZ), 
                new Point3D (bounds.X + bounds.SizeX ,bounds.Y ,bounds.Z + bounds.SizeZ)};
            m3.Transform(pts);
            int n = pts.Length;
            Point[] pts2 = new Point[n];
            for (int j = 0; j < n; j++)
                pts2[j] = new Point(pts[j].X, pts[j].Y);
            m2.Transform(pts2);
            Point pt1 = pts2[0], pt2 = pts2[0];
            for (int j = 1; j < n; j++)
            {
                if (pts2[j].X < pt1.X)
                    pt1.X = pts2[j].X;
                if (pts2[j].Y < pt1.Y)
                    pt1.Y = pts2[j].Y;
                if (pts2[j].X > pt2.X)
                    pt2.X = pts2[j].X;
                if (pts2[j].Y > pt2.Y)
                    pt2.Y = pts2[j].Y;
            }
            return new Rect(pt1.X, pt1.Y, pt2.X - pt1.X, pt2.Y - pt1.Y);

        }

        #endregion
    }
}
