/*
 * Holds the start and end points of a line annotation and supports copying, interpolating and
 * comparing them. Layout stores points through _updateLocation, while clone and assign copy them
 * point by point. lerp builds new points between two other infos. Either point may be null, and
 * equalsWith and assign both allow for that.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _LineTransformInfo : ILineTransformInfo
    {
        protected IPoint _start;
        protected IPoint _end;

        public _LineTransformInfo()
        {
            _start = null;
            _end = null;
        }

        /// <summary>
        /// Clears both points, giving the same state a new instance starts in.
        /// </summary>
        public void init()
        {
            _start = null;
            _end = null;
        }

        /// <summary>
        /// Expects line transform info. Null points in the source leave this instance's own points
        /// unchanged rather than clearing them.
        /// </summary>
        public void assign(ITransformInfo info)
        {
            ILineTransformInfo a = info as ILineTransformInfo;
            if (a._getStart() != null)
            {
                _start = a._getStart().clone();
            }
            if (a._getEnd() != null)
            {
                _end = a._getEnd().clone();
            }
        }

        public void lerp(ITransformInfo start, ITransformInfo end, double t)
        {
            var s = start as ILineTransformInfo;
            var e = end as ILineTransformInfo;
            // Both infos must have non-null start and end points, because lerpUtil reads their
            // coordinates.
            _start = lerpUtil(s._getStart(), e._getStart(), t);
            _end = lerpUtil(s._getEnd(), e._getEnd(), t);
        }

        private IPoint lerpUtil(IPoint a, IPoint b, double c)
        {
            // Builds a new point on each call, so neither input point is changed.
            return new _Point(_LerpUtility.lerp(a.x, b.x, c),
               _LerpUtility.lerp(a.y, b.y, c));
        }

        public bool equalsWith(ITransformInfo other)
        {
            // Equal when neither has any points, when both lack an end and their starts match,
            // when both lack a start and their ends match, or when all four points exist and
            // match. Any other mix of present and missing points, or a different type, gives
            // false.
            if (other is _LineTransformInfo)
            {
                if (_start == null && (other as _LineTransformInfo)._getStart() == null
                   && _end == null && (other as _LineTransformInfo)._getEnd() == null)
                {
                    return true;
                }
                if (_end == null && (other as _LineTransformInfo)._getEnd() == null)
                {
                    if (_start != null && (other as _LineTransformInfo)._getStart() != null
                       && _start.equalsWith((other as _LineTransformInfo)._getStart()))
                    {
                        return true;
                    }
                }
                if (_start == null && (other as _LineTransformInfo)._getStart() == null)
                {
                    if (_end != null && (other as _LineTransformInfo)._getEnd() != null
                       && _end.equalsWith((other as _LineTransformInfo)._getEnd()))
                    {
                        return true;
                    }
                }
                if (_start != null && (other as _LineTransformInfo)._getStart() != null
                   && _start.equalsWith((other as _LineTransformInfo)._getStart())
                   && _end != null && (other as _LineTransformInfo)._getEnd() != null
                   && _end.equalsWith((other as _LineTransformInfo)._getEnd()))
                {
                    return true;
                }
            }
            return false;
        }

        public IPoint _getStart()
        {
            return _start;
        }

        public IPoint _getEnd()
        {
            return _end;
        }

        public void _updateLocation(IPoint start, IPoint end)
        {
            // The references are stored as given, not copied.
            _start = start;
            _end = end;
        }

        public ITransformInfo clone()
        {
            var annotation = new _LineTransformInfo();
            // Copying through assign copies each non-null point through the point's own clone.
            annotation.assign(this);
            return annotation;
        }
    }
}
