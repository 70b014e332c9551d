/*
 * Holds the four side distances of a padding and keeps them free of NaN. Every setter turns NaN
 * into 0, so the parameterless constructor leaves all four sides at 0. The other constructors put
 * one value on all sides, a horizontal and a vertical value on the matching pairs, or four
 * separate values. A private parser reads a comma-separated string of one to four numbers into a
 * tRect using the same pairings.
 */
using System;

namespace DataVisualization.options {
    /// <summary>
    /// 控件边界和文本框之间的距离
    /// </summary>
    public class _PaddingOption : ___Option, IPaddingOption {
        private double ___left;
        /// <summary>
        /// 本框的左内边界距离
        /// </summary>
        public double left {
            get { return ___left; }
            set {
                // The NaN test forces an assignment while the field holds NaN. After the line
                // below the field is never NaN: setting NaN leaves 0, and setting 5 leaves 5.
                if (Double.IsNaN(___left) || ___left != value) {
                    ___left = value;
                    if (Double.IsNaN(___left)) { ___left = 0; }
                }
            }
        }
        private double ___top;
        /// <summary>
        /// 本框的上内边界距离
        /// </summary>
        public double top {
            get { return ___top; }
            set {
                if (Double.IsNaN(___top) || ___top != value) {
                    ___top = value;
                    if (Double.IsNaN(___top)) { ___top = 0; }
                }
            }
        }
        private double ___right;
        /// <summary>
        /// 本框的右内边界距离
        /// </summary>
        public double right {
            get { return ___right; }
            set {
                if (Double.IsNaN(___right) || ___right != value) {
                    ___right = value;
                    if (Double.IsNaN(___right)) { ___right = 0; }
                }
            }
        }
        private double ___bottom;
        /// <summary>
        /// 上框的下内边界距离
        /// </summary>
        public double bottom {
            get { return ___bottom; }
            set {
                if (Double.IsNaN(___bottom) || ___bottom != value) {
                    ___bottom = value;
                    if (Double.IsNaN(___bottom)) { ___bottom = 0; }
                }
            }
        }
        public _PaddingOption() {
            this.left = double.NaN;
            this.top = double.NaN;
            this.right = double.NaN;
            this.bottom = double.NaN;
        }
        public _PaddingOption(double value) {
            // The chained assignment runs left first, then right, top and bottom. Each side
            // receives value itself, not the value read back, and each setter turns NaN into 0 on
            // its own.
            this.bottom = this.top = this.right = this.left = value;
        }
        public _PaddingOption(double horz, double vert) {
            this.left = this.right = horz;
            this.top = this.bottom = vert;
        }
        public _PaddingOption(double left, double top, double right, double bottom) {
            this.left = left;
            this.top = top;
            this.right = right;
            this.bottom = bottom;
        }
        /// <summary>
        /// Overrides the base check and returns true only when all four sides read as NaN.
        /// </summary>
        public override bool _isEmpty() {
            return Double.IsNaN(this.left) &&
                   Double.IsNaN(this.right) &&
                   Double.IsNaN(this.top) &&
                   Double.IsNaN(this.bottom);
        }
        /// <summary>
        /// value must not be null. The split keeps at most four fields. '1,2,3,4' gives top 1,
        /// right 2, bottom 3, left 4; '1,2,3' gives top 1, left and right 2, bottom 3; '5,10' gives
        /// top and bottom 5 and left and right 10; '7' gives 7 on every side.
        /// </summary>
        private tRect _parse(string value) {
            var pad = new tRect();
            pad.left = 0;
            pad.top = 0;
            pad.right = 0;
            pad.bottom = 0;
            var fields = value.Split(",", 4, StringSplitOptions.None);
            var t = Double.NaN;
            var b = Double.NaN;
            var l = Double.NaN;
            var r = Double.NaN;
            if (fields != null) {
                if(fields.Length == 4) {
                    // Any field that is not a number, including an empty one from '' or '1,,2',
                    // makes double.Parse throw FormatException.
                    t = double.Parse(fields[0]);
                    b = double.Parse(fields[2]);
                    l = double.Parse(fields[3]);
                    r = double.Parse(fields[1]);
                }else if(fields.Length == 3) {
                    t = double.Parse(fields[0]);
                    l = r = double.Parse(fields[1]);
                    b = double.Parse(fields[2]);
                } else if(fields.Length == 2) {
                    t = b = double.Parse(fields[0]);
                    l = r = double.Parse(fields[1]);
                }else if (fields.Length == 1) {
                    var value2 = double.Parse(fields[0]);
                    t = value2;
                    b = value2;
                    l = value2;
                    r = value2;
                }
                // A field that parses to NaN leaves that side at the 0 set above.
                if (!double.IsNaN(t)) pad.top = t;
                if (!double.IsNaN(b)) pad.bottom = b;
                if (!double.IsNaN(l)) pad.left = l;
                if (!double.IsNaN(r)) pad.right = r;
            }
            return pad;
        }
    }
}
