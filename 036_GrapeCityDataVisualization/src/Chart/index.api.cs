/*
 * Holds retained chart drawing elements, each built with fixed geometry plus style values read
 * from an IStyle, that replay themselves onto an IRenderEngineApi when draw is called. Group
 * elements keep child elements in a list and bracket their drawing between startRenderGroup and
 * endRenderGroup, so children draw in list order under the group's clipping and transform. Leaf
 * elements first assign the engine state fields they use, then issue a single render call with
 * their clipping and transform. Reference groups add a style context, viewport, size and offsets,
 * and the offsets raise property-change notifications.
 */
using System.IO.Compression;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace GrapeCity.DataVisualization.Chart
{
    /// ellipse render element
    public class _EllipseRenderEngineElement : _RenderEngineElement, IEllipseRenderEngineElement
    {
        /// <summary>
        /// The style values are read once here, so later reassignments on the passed style do not
        /// reach this element; a null style throws when its first field is read.
        /// </summary>
        public _EllipseRenderEngineElement(IRenderEngineElementParent parent, double cx, double cy, double rx, double ry, IStyle style, IRegion clipping, IMatrix transform)
            : base(parent, clipping, transform)
        {
            this.cx = cx;
            this.cy = cy;
            this.rx = rx;
            this.ry = ry;
            this.fillOpacity = style.fillOpacity;
            this.fill = style.fill;
            this.strokeOpacity = style.strokeOpacity;
            this.stroke = style.stroke;
            this.strokeWidth = style.strokeWidth;
            this.strokeDasharray = style.strokeDasharray;
            this.scalingStroke = style.scalingStroke;
        }

        /// <summary>
        /// Center and radii are fixed after construction, while the style fields below stay
        /// publicly settable so the element can be restyled without rebuilding it.
        /// </summary>
        public double cx { get; private set; }
        public double cy { get; private set; }
        public double rx { get; private set; }
        public double ry { get; private set; }

        public double? fillOpacity { get; set; }
        public IColor fill { get; set; }
        public double? strokeOpacity { get; set; }
        public IColor stroke { get; set; }
        public double? strokeWidth { get; set; }
        public string strokeDasharray { get; set; }
        public bool? scalingStroke { get; set; }

        /// <summary>
        /// All seven state fields are assigned, nulls included, before renderEllipse, so the engine
        /// is never left holding values from the previously drawn element in these fields.
        /// </summary>
        public override void draw(IRenderEngineApi renderEngine)
        {
            renderEngine.fillOpacity = this.fillOpacity;
            renderEngine.fill = this.fill;
            renderEngine.strokeOpacity = this.strokeOpacity;
            renderEngine.stroke = this.stroke;
            renderEngine.strokeWidth = this.strokeWidth;
            renderEngine.strokeDasharray = this.strokeDasharray;
            renderEngine.scalingStroke = this.scalingStroke;

            renderEngine.renderEllipse(this.cx, this.cy, this.rx, this.ry, this.clipping, this.transform);
        }
    }

    /// group render element
    public class _GroupRenderEngineElement : _RenderEngineElement, IGroupRenderEngineElement
    {
        private string _className;
        private List<IRenderEngineElement> _children;

        public _GroupRenderEngineElement(IRenderEngineElementParent parent, string className, IRegion clipping, IMatrix transform)
            : base(parent, clipping, transform)
        {
            this.className = className;
            // The list instance cannot be replaced from outside, but its contents can be changed
            // through the getter, which is how children get attached.
            this.children = new List<IRenderEngineElement>();
        }

        public string className { get { return this._className; } private set { this._className = value; } }
        public List<IRenderEngineElement> children { get { return this._children; } private set { this._children = value; } }

        /// <summary>
        /// Nested groups yield nested start and end pairs: a group A holding group B and then an
        /// ellipse issues start A, start B, B's children, end B, the ellipse, end A. If a child's
        /// draw throws, endRenderGroup is skipped.
        /// </summary>
        public override void draw(IRenderEngineApi renderEngine)
        {
            renderEngine.startRenderGroup(this.className, this.clipping, this.transform);
            foreach (var child in this.children)
                child.draw(renderEngine);
            renderEngine.endRenderGroup();
        }
    }

    /// reference group render element
    public class _ReferenceGroupRenderEngineElement : _GroupRenderEngineElement, IReferenceGroupRenderEngineElement
    {
        private readonly IStyle _styleContext;
        private readonly IRectangle _viewport;
        private readonly double _width;
        private readonly double _height;
        private double _offsetX;
        private double _offsetY;

        public _ReferenceGroupRenderEngineElement(IRenderEngineElementParent parent, string className, IRegion clipping, IMatrix transform, IStyle style, IRectangle viewport, double width, double height)
            : base(parent, className, clipping, transform)
        {
            // Keeps whatever the clone maker returns for the style, not the style object that was
            // passed in.
            this._styleContext = _StyleCloneMaker._styleCloneMaker._cloneOf(style);
            this._viewport = viewport;
            this._width = width;
            this._height = height;
            // The offsets start at zero by writing the fields directly, so construction raises no
            // property-change notification.
            this._offsetX = 0;
            this._offsetY = 0;
        }

        public IStyle styleContext { get { return this._styleContext; } }
        public IRectangle viewport { get { return this._viewport; } }
        public double width { get { return this._width; } }
        public double height { get { return this._height; } }
        public double offsetX
        {
            get
            {
                return this._offsetX;
            }
            set
            {
                // A notification is raised only when the value actually changes, so assigning the
                // current value again is silent; because NaN never equals itself, assigning NaN
                // notifies every time.
                if (this._offsetX != value)
                {
                    this._offsetX = value;
                    this._onPropertyChanged("offsetX");
                }

            }
        }
        public double offsetY
        {
            get
            {
                return this._offsetY;
            }
            set
            {
                if (this._offsetY != value)
                {
                    this._offsetY = value;
                    this._onPropertyChanged("offsetY");
                }
            }
        }

        /// <summary>
        /// Both hooks do nothing in this class; derived types may override them.
        /// </summary>
        public virtual void flush() { }
        public virtual void dirty() { }
    }

    /// image render element
    public class _ImageRenderEngineElement : _RenderEngineElement, IImageRenderEngineElement
    {
        public _ImageRenderEngineElement(IRenderEngineElementParent parent, IImageInfo image, double left, double top, double width, double height, IStyle style, IRegion clipping, IMatrix transform)
            : base(parent, clipping, transform)
        {
            this.image = image;
            this.left = left;
            this.top = top;
            this.width = width;
            this.height = height;
            // Only the fill opacity is taken from the style; no stroke or fill color is kept for
            // images.
            this.opacity = style.fillOpacity;
        }

        public IImageInfo image { get; private set; }
        public double left { get; private set; }
        public double top { get; private set; }
        public double width { get; private set; }
        public double height { get; private set; }

        public double? opacity { get; set; }

        public override void draw(IRenderEngineApi renderEngine)
        {
            // Only fillOpacity is assigned, so other engine state such as stroke and fill stays as
            // earlier elements left it.
            renderEngine.fillOpacity = this.opacity;
            renderEngine.renderImage(this.image, this.left, this.top, this.width, this.height, this.clipping, this.transform);
        }
    }

    /// lines render element
    public class _LinesRenderEngineElement : _RenderEngineElement, ILinesRenderEngineElement
    {
        /// <summary>
        /// The xs and ys lists are kept by reference, so later changes to those lists show up in
        /// the next draw. Only stroke values are read from the style.
        /// </summary>
        public _LinesRenderEngineElement(IRenderEngineElementParent parent, List<double> xs, List<double> ys, IStyle style, IRegion clipping, IMatrix transform)
            : base(parent, clipping, transform)
        {
            this.xs = xs;
            this.ys = ys;
            this.strokeOpacity = style.strokeOpacity;
            this.stroke = style.stroke;
            this.strokeWidth = style.strokeWidth;
            this.strokeDasharray = style.strokeDasharray;
            this.scalingStroke = style.scalingStroke;
        }

        public List<double> xs { get; private set; }
        public List<double> ys { get; private set; }

        public double? strokeOpacity { get; set; }
        public IColor stroke { get; set; }
        public double? strokeWidth { get; set; }
        public string strokeDasharray { get; set; }
        public bool? scalingStroke { get; set; }

        /// <summary>
        /// No fill state is assigned because only a stroked polyline is rendered.
        /// </summary>
        public override void draw(IRenderEngineApi renderEngine)
        {
            renderEngine.strokeOpacity = this.strokeOpacity;
            renderEngine.stroke = this.stroke;
            renderEngine.strokeWidth = this.strokeWidth;
            renderEngine.strokeDasharray = this.strokeDasharray;
            renderEngine.scalingStroke = this.scalingStroke;

            renderEngine.renderLines(this.xs, this.ys, this.clipping, this.transform);
        }
    }

    /// line render element
    public class _LineRenderEngineElement : _RenderEngineElement, ILineRenderEngineElement
    {
        public _LineRenderEngineElement(IRenderEngineElementParent parent, double x1, double y1, double x2, double y2, IStyle style, IRegion clipping, IMatrix transform)
            : base(parent, clipping, transform)
        {
            this.x1 = x1;
            this.y1 = y1;
            this.x2 = x2;
            this.y2 = y2;
            this.strokeOpacity = style.strokeOpacity;
            this.stroke = style.stroke;
            this.strokeWidth = style.strokeWidth;
            this.strokeDasharray = style.strokeDasharray;
            this.scalingStroke = style.scalingStroke;
        }

        public double x1 { get; private set; }
        public double y1 { get; private set; }
        public double x2 { get; private set; }
        public double y2 { get; private set; }

        public double? strokeOpacity { get; set; }
        public IColor stroke { get; set; }
        public double? strokeWidth { get; set; }
        public string strokeDasharray { get; set; }
        public bool? scalingStroke { get; set; }

        public override void draw(IRenderEngineApi renderEngine)
        {
            // A zero-length line returns before any engine state is touched, so (5,5) to (5,5)
            // draws nothing and leaves the previous stroke settings in place. The check uses exact
            // equality, so (5,5) to (5,5.0000001) is still drawn.
            if (x1 == x2 && y1 == y2)
                return;

            renderEngine.strokeOpacity = this.strokeOpacity;
            renderEngine.stroke = this.stroke;
            renderEngine.strokeWidth = this.strokeWidth;
            renderEngine.strokeDasharray = this.strokeDasharray;
            renderEngine.scalingStroke = this.scalingStroke;

            renderEngine.renderLine(x1, y1, x2, y2, this.clipping, this.transform);
        }
    }
}
