/*
 * Pairs two Vector values, xDir and yDir, which the constructor sets and the property setters can
 * replace; no computation is done on them.
 */
namespace GrapeCity.DataVisualization.Chart {
    public class _XYDirection {
        private Vector _xDir;
        private Vector _yDir;
        public _XYDirection(Vector xDir, Vector yDir) {
            this.xDir = xDir;
            this.yDir = yDir;
        }
        public Vector xDir {
            get {
                return this._xDir;
            }
            set {
                this._xDir = value;
            }
        }
        public Vector yDir {
            get {
                return this._yDir;
            }
            set {
                this._yDir = value;
            }
        }
    }
}
