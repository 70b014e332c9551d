/*
 * Holds the computed drawing geometry for cell borders, one side at a time and grouped per cell.
 * CellBorderData is an immutable carrier for one side. It pairs a BorderLine with coordinate
 * arrays (line endpoints, clip offsets, dash offsets) of the kind the layout classes fill as out
 * arrays. CellBorderInfo holds one CellBorderData for each of top, left, bottom, right and the two
 * diagonals. Two shared CellBorderData instances act as starting values, and
 * CellBorderInfo.Default uses Default for the four edges and Empty for both diagonals.
 */
using System;
using System.ComponentModel;
using System.Drawing.Drawing2D;

namespace GrapeCity.Spreadsheet.UI
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class CellBorderData
    {
        /// <summary>
        /// The constructor stores these arrays by reference and the getters return them by
        /// reference. A caller that changes an array after construction, or through a getter,
        /// changes this instance's data.
        /// </summary>
        private readonly BorderLine _borderLine;
        private readonly Object _extend;
        private readonly double[] _xData;
        private readonly double[] _yData;
        private readonly double[] _clipOffsetXData;
        private readonly double[] _clipOffsetYData;
        private readonly double[] _strokeDashOffsets;

        public static CellBorderData Default;

        public static CellBorderData Empty;

        static CellBorderData()
        {
            // Default and Empty differ only in the BorderLine they carry (NoLine versus Empty).
            // Both leave every array null, so readers of XData and the other array properties must
            // handle null.
            Default = new CellBorderData(BorderLine.NoLine, null, null, null, null, null, null);
            Empty = new CellBorderData();
        }

        /// <summary>
        /// Private, and within this class called only by the static constructor to build Empty.
        /// </summary>
        private CellBorderData() : this(BorderLine.Empty, null, null, null, null, null, null)
        {

        }

        internal CellBorderData(
            BorderLine borderLine,
            Object extend,
            double[] xData,
            double[] yData,
            double[] clipOffsetXData,
            double[] clipOffsetYData,
            double[] strokeDashOffsets)
        {
            _borderLine = borderLine;
            _extend = extend;

            _xData = xData;
            _yData = yData;

            _clipOffsetXData = clipOffsetXData;
            _clipOffsetYData = clipOffsetYData;

            _strokeDashOffsets = strokeDashOffsets;
        }

        public BorderLine BorderLine => _borderLine;
        public Object Extend => _extend;

        public double[] XData => _xData;

        public double[] YData => _yData;

        public double[] ClipOffsetXData => _clipOffsetXData;

        public double[] ClipOffsetYData => _clipOffsetYData;
        
        public double[] StrokeDashOffsets => _strokeDashOffsets;
    }


    [EditorBrowsable(EditorBrowsableState.Never)]
    public class CellBorderInfo : IEquatable<CellBorderInfo>
    {
        public static CellBorderInfo Default;

        static CellBorderInfo()
        {
            Default = new CellBorderInfo(CellBorderData.Default, CellBorderData.Default, CellBorderData.Default, CellBorderData.Default, CellBorderData.Empty, CellBorderData.Empty);
        }

        public CellBorderData Top;
        public CellBorderData Left;
        public CellBorderData Bottom;
        public CellBorderData Right;
        public CellBorderData DiagonalUp;
        public CellBorderData DiagonalDown;

        public CellBorderInfo(CellBorderData top, CellBorderData left, CellBorderData bottom, CellBorderData right, CellBorderData diagonalUp, CellBorderData diagonalDown)
        {
            Top = top;
            Left = left;
            Bottom = bottom;
            Right = right;
            DiagonalUp = diagonalUp;
            DiagonalDown = diagonalDown;
        }

        /// <summary>
        /// Each side is compared with CellBorderData's Equals, which that class does not override.
        /// Two sides therefore match only when they are the same instance, not when their lines and
        /// arrays hold equal values. The reference check comes first and returns true without
        /// looking at any side.
        /// </summary>
        bool IEquatable<CellBorderInfo>.Equals(CellBorderInfo other)
        {
            if (this == other)
                return true;

            return (this.Top.Equals(other.Top) &&
                this.Left.Equals(other.Left) &&
                this.Bottom.Equals(other.Bottom) &&
                this.Right.Equals(other.Right) &&
                this.DiagonalDown.Equals(other.DiagonalDown) &&
                this.DiagonalUp.Equals(other.DiagonalUp));
        }

        /// <summary>
        /// Combines the hash codes of the six sides so that infos that compare equal through
        /// IEquatable&lt;CellBorderInfo&gt; produce the same hash code.
        /// </summary>
        public override int GetHashCode()
        {
            // unchecked lets the multiply-add wrap instead of throwing under checked compilation.
            // For example, if every side contributed 0, the result would be 17 * 31^6 =
            // 15087562577, which wraps to -2092306607.
            unchecked
            {
                int hash = 17;
                hash = hash * 31 + (Top?.GetHashCode() ?? 0);
                hash = hash * 31 + (Left?.GetHashCode() ?? 0);
                hash = hash * 31 + (Bottom?.GetHashCode() ?? 0);
                hash = hash * 31 + (Right?.GetHashCode() ?? 0);
                hash = hash * 31 + (DiagonalDown?.GetHashCode() ?? 0);
                hash = hash * 31 + (DiagonalUp?.GetHashCode() ?? 0);
                return hash;
            }
        }
    }
}
