/*
 * Defines point-based attachment agents. The abstract agent reports a PointAttachInfo for a
 * queried object: an anchor point, x and y direction vectors, and x and y offset direction
 * vectors. It gives a fixed type string, accepts every object in _filter, and does nothing on
 * attach. The simple subclass answers every query with its stored point and horizontal/vertical
 * axes.
 */
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Bundle of one anchor point and four direction vectors; the constructor assigns each one
    /// through its property, and no vector is checked or normalised here.
    /// </summary>
    public class PointAttachInfo
    {
        private IPoint _point;
        private Vector _xDir;
        private Vector _yDir;
        private Vector _xOffsetDir;
        private Vector _yOffsetDir;

        public IPoint point
        {
            get
            {
                return _point;
            }
            set
            {
                _point = value;
            }
        }
        public Vector xDir
        {
            get
            {
                return _xDir;
            }
            set
            {
                _xDir = value;
            }
        }
        public Vector yDir
        {
            get
            {
                return _yDir;
            }
            set
            {
                _yDir = value;
            }
        }

        public Vector xOffsetDir
        {
            get
            {
                return _xOffsetDir;
            }
            set
            {
                _xOffsetDir = value;
            }
        }

        public Vector yOffsetDir 
        {
            get
            {
                return _yOffsetDir;
            }
            set
            {
                _yOffsetDir = value;
            }
        }

        public PointAttachInfo(IPoint point, Vector xDir, Vector yDir, Vector xOffsetDir, Vector yOffsetDir)
        {
            this.point = point;
            this.xDir = xDir;
            this.yDir = yDir;
            this.xOffsetDir = xOffsetDir;
            this.yOffsetDir = yOffsetDir;
        }
    }

    public abstract class _PointAttachmentAgent : AttachmentAgent
    {
        /// <summary>
        /// Subclasses in this code return null when they have no anchor for obj.
        /// </summary>
        public abstract PointAttachInfo pointAttachmentInfo(IQueryInterface obj);

        public override string _type()
        {
            // Type string reported by every point agent that does not override _type.
            return "GrapeCity.DataVisualization.Chart.IPointAttachmentAgent";
        }

        public override bool _filter(IQueryInterface obj)
        {
            // Accepts every object; subclasses narrow this by overriding.
            return true;
        }

        public override void _onAttached(IOverlayItemView overlayItemView)
        {
        }
    }

    /// <summary>
    /// 简单点定位代理
    /// </summary>
    public class _SimplePointAttachmentAgent : _PointAttachmentAgent
    {
        private readonly IPoint _point;

        /// <summary>
        /// The result ignores obj; x uses horizon and y uses vertical for both the axes and the
        /// offsets.
        /// </summary>
        public override PointAttachInfo pointAttachmentInfo(IQueryInterface obj)
        {
            if (_point != null)
            {
                // Each call builds a new info around the same stored point instance, so a caller
                // that edits info.point also changes what later calls return.
                return new PointAttachInfo(_point, Vector.horizon(), Vector.vertical(), Vector.horizon(), Vector.vertical());
            }

            return null;
        }

        public _SimplePointAttachmentAgent(IPoint point)
        {
            if (point != null)
            {
                // Keeps point.clone() rather than the argument; a null point leaves the agent with
                // no anchor, so every query returns null.
                _point = point.clone();
            }
            else
            {
                _point = null;
            }
        }
    }
}
