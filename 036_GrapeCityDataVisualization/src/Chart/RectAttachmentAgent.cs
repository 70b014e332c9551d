/*
 * Defines rectangle-based attachment. _RotateRectangle holds four corner points, and
 * _RectangleAttachInfo adds automatic x and y directions. _RectAttachmentAgent is the abstract
 * agent that reports such a rectangle for a queried object. The Cartesian point view agent adds
 * each attached overlay to its point view and reports no rectangle. Its symbol subclass turns the
 * view's bounding rectangle into a rotated rectangle along the group's x/y directions, and its
 * filter passes only annotations whose placement is not Auto.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// 点的自动定位代理
    /// </summary>
    public class _CartesianPointViewRectangleAttachmentAgent : _RectAttachmentAgent
    {
        /// <summary>
        /// Point view whose overlay item list receives every overlay attached through this agent;
        /// subclasses read it to build rectangles.
        /// </summary>
        protected readonly ICartesianPointView _pointView;

        public _CartesianPointViewRectangleAttachmentAgent(ICartesianPointView pointView)
        {
            _pointView = pointView;
        }

        public override _RectangleAttachInfo rectAttachmentInfo(IQueryInterface obj)
        {
            // The base point view agent never offers a rectangle; only subclasses compute one.
            return null;
        }

        public override void _onAttached(IOverlayItemView overlayItemView)
        {
            // Attaching appends to the point view's own overlay list, so the view holds each
            // overlay attached through this agent.
            _pointView._overlayItemViews().push(overlayItemView);
        }
    }

    public class _CartesianSymbolPointViewRectangleAttachmentAgent : _CartesianPointViewRectangleAttachmentAgent
    {
        public override _RectangleAttachInfo rectAttachmentInfo(IQueryInterface obj)
        {
            return _rectAttachInfo(_pointView);
        }

        private _RectangleAttachInfo _rectAttachInfo(ICartesianPointView a)
        {           
            // The directions are fetched before rect is checked for null, so the series and group
            // views are reached even when there is no bounding rectangle.
            var Direction = AnnotationLib._getXYDirection(a._getCartesianSeriesView()._getCartesianGroupView());
            var rect = a._getBoundingRectangle();
            var xdir = Direction.xDir;
            var ydir = Direction.yDir;
            if (rect == null)
                return null;


            // Zero or negative sizes are raised to 3, so a degenerate symbol still gives a usable
            // rectangle; for example, 0 by 5 becomes 3 by 5.
            if (rect.width <= 0)
            {
                rect.width = 3;
            }

            if (rect.height <= 0)
            {
                rect.height = 3;
            }

            _RectangleAttachInfo info = AnnotationLib._getRotateRectangleFromRectAndDir(xdir, ydir, rect);
            // Auto directions come from the point view itself, separately from the group
            // directions used for the corners.
            var autoDir = AnnotationLib._PointAutoDirectionBuilder(a);

            info.AutoXDir = autoDir.xDir;
            info.AutoYDir = autoDir.yDir;
            return info;
        }

        private bool _isAutoPosition(IAnnotationPosition position)
        {
            // A missing position counts as automatic.
            if (position == null)
                return true;

            return position.placement == Placement.Auto;
        }

        public override bool _filter(IQueryInterface obj)
        {
            // If the query result is not an IAnnotationPosition, the cast gives null, which counts
            // as automatic, so this filter returns false.
            var anotation = _queryInterface(obj, "GrapeCity.DataVisualization.Chart.IFrameworkAnnotation") as IAnnotationPosition;
            // The auto point agent in _CartesianSymbolPointViewAutoPointAttachmentAgent applies
            // the same test without the negation, so for one annotation only one of the two symbol
            // agents passes.
            return !_isAutoPosition(anotation);
        }

        public _CartesianSymbolPointViewRectangleAttachmentAgent(ISymbolCartesianPointView pointView) : base(pointView)
        {

        }
    }

    /// <summary>
    /// Rotated rectangle corners plus the automatic x and y directions, which only the symbol agent
    /// above sets.
    /// </summary>
    public class _RectangleAttachInfo : _RotateRectangle
    {
        private Vector _autoXDir;
        private Vector _autoYDir;

        public Vector AutoXDir
        {
            get
            {
                return _autoXDir;
            }
            set
            {
                _autoXDir = value;
            }
        }

        public Vector AutoYDir
        {
            get
            {
                return _autoYDir;
            }
            set
            {
                _autoYDir = value;
            }
        }
    }

    public abstract class _RectAttachmentAgent : AttachmentAgent
    {
        /// <summary>
        /// Returns the corners for obj, or null when the agent cannot place it.
        /// </summary>
        public abstract _RectangleAttachInfo rectAttachmentInfo(IQueryInterface obj);

        public override string _type()
        {
            return "GrapeCity.DataVisualization.Chart.IRectAttachmentAgent";
        }

        public override bool _filter(IQueryInterface obj)
        {
            return true;
        }
        public override void _onAttached(IOverlayItemView overlayItemView)
        {
        }
    }

    /// <summary>
    /// The four corners are stored independently; nothing here keeps them forming a rectangle.
    /// </summary>
    public class _RotateRectangle
    {
        private IPoint _leftTop;
        private IPoint _rightTop;
        private IPoint _rightBottom;
        private IPoint _leftBottom;

        public _RotateRectangle()
        {
            leftTop = null;
            rightTop = null;
            rightBottom = null;
            leftBottom = null;
        }

        public IPoint leftTop
        {
            get
            {
                return _leftTop;
            }
            set
            {
                _leftTop = value;
            }
        }

        public IPoint rightTop
        {
            get
            {
                return _rightTop;
            }
            set
            {
                _rightTop = value;
            }
        }

        public IPoint rightBottom
        {
            get
            {
                return _rightBottom;
            }
            set
            {
                _rightBottom = value;
            }
        }

        public IPoint leftBottom
        {
            get
            {
                return _leftBottom;
            }
            set
            {
                _leftBottom = value;
            }
        }
    }
}
