/*
 * Provides matrix helpers that rotate, scale and translate chart geometry and apply a matrix to
 * single points, point lists, curves and coordinate pairs. Each point-applying helper routes its
 * points through matrix.transformPoint. _scaleAt and _translatePrepend change the passed matrix in
 * place, so points transformed afterwards see the combined effect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.DataVisualization.TypeScript;
namespace GrapeCity.DataVisualization.Chart
{
    public class _MatrixUtility
    {

        #region 公开方法
        /**
         * 构建顺时针绕特定点旋转指定角度的矩阵对象
         */
        public static IMatrix _buildRotateMatrix(double angle, IPoint center = null)
        {
            var ret = new Matrix();
            ret.rotate(angle, center);
            return ret;
        }
        /**
         * 对单个点应用矩阵变换
         */
        public static IPoint _transformPoint(IMatrix matrix, IPoint point, IPoint output=null)
        {
            return matrix.transformPoint(point.x, point.y, output);
        }

        /**
         * 对多个点应用矩阵变换
         */
        public static List<IPoint> _transformPoints(IMatrix matrix, List<IPoint> points)
        {
            return points.map((a) => _MatrixUtility._transformPoint(matrix, a));
        }
        /**
         * 对曲线应用矩阵变换==数据缩放时使用
         */
        public static IPolyline _transformCurve(IMatrix matrix, List<double> xs, List<double> ys)
        {
            // xs and ys are read as pairs by index, so their counts must match.
            _util.assert(xs.Count == ys.Count, "transform curve failed!", new object[] { xs, ys });
            var ret = new _Polyline(new List<double>(), new List<double>());
            for (int i= 0, n= xs.Count; i < n; i++)
            {
                var point = matrix.transformPoint(xs[i],ys[i]);
                ret._xs.push(point.x);
                ret._ys.push(point.y);
            }
            return ret;
        }
        /**
         * 对坐标点应用矩阵变换==数据缩放时使用
         */
        public static List<double> _transformCoordinatePoint(IMatrix matrix, double x, double y, List<double> output=null)
        {
            // The default empty list fails the Count check below, so a new two-element list is
            // built; only a caller list of two or more elements is reused, e.g. [5, 6, 7] becomes
            // [x', y', 7].
            if (output == null) output = new List<double>();
            var point = matrix.transformPoint(x,y);
            if(output == null || output.Count < 2)
            {
                output = new List<double>();
                output.push(point.x);
                output.push(point.y);
            }
            else
            {
                output[0] = point.x;
                output[1] = point.y;
            }
            return output;
        }
        /**
         * 对矩阵应用等比例缩放变换
         */
        public static void _scaleAt(IMatrix matrix, double scaleX, double scaleY, IPoint center = null)
        {
            var x = center == null ? 0 : center.x;
            var y = center == null ? 0 : center.y;
            // The translation terms keep center fixed: with center x 10 and scaleX 2 the offset is
            // 10 * (1 - 2) = -10, so x 10 maps to 2 * 10 - 10 = 10.
            var s = new List<double> { scaleX, 0, 0, scaleY, x * (1 - scaleX), y * (1 - scaleY) };
            matrix.transform(new Matrix(s));
        }
        /**
         * 对矩阵应用平移变换
         */
        public static void _translatePrepend(IMatrix matrix, double offsetX, double offsetY)
        {
            // Translate is combined with the current matrix, then matrix is reset and given the
            // product, so the offset sits ahead of the existing transform instead of being
            // appended after it.
            IMatrix translate = new Matrix(new List<double> { 1,0,0,1,offsetX,offsetY});
            translate.transform(matrix);
            matrix.reset();
            matrix.transform(translate);
        }
        #endregion
    }
}
