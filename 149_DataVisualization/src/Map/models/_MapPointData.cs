/*
 * Three geometry holders that differ only in the coordinate shape they accept: one point, one line
 * of points, or an area given as a list of point lists. Each converts every input point through
 * the projection and appends the result to points, xs and ys. Each one silently does nothing when
 * the input is null or of another type.
 */
using System.Collections.Generic;
using System.Drawing;
using DataVisualization.Map.options;

namespace DataVisualization.Map.models
{
    #region _AreaMapPointData
    internal class _AreaMapPointData : _MapPointData
    {
        public _AreaMapPointData(_Feature parent) : base(parent)
        {

        }
        public override void parseStream(object coordinates)
        {
            PointF oPoint = Point.Empty;
            if (coordinates!=null)
            { 
                // All rings are flattened into one list in input order, so ring boundaries are not
                // kept; an outer ring of 5 points and a hole of 4 give 9 points.
                if(coordinates is List<List<PointF>>)
                {
                    var areas = (List<List<PointF>>)coordinates;
                    foreach (var area in areas)
                    {
                        foreach(var point in area)
                        {
                            var cPoint = this.___projection.convert(point.X, point.Y);
                            this.___pointlist.Add(cPoint);
                            this.xs.Add(cPoint.X);
                            this.ys.Add(cPoint.Y);
                        }
                    }
                }
            }
        }
    }
    #endregion
    #region _LineMapPointData
    internal class _LineMapPointData : _MapPointData
    {
        public _LineMapPointData(_Feature parent) : base(parent)
        {

        }
        public override void parseStream(object coordinates)
        {
            if (coordinates != null)
            {
                // Only a List<PointF> is accepted, and each converted point keeps its position
                // from the input list.
                if (coordinates is List<PointF>)
                {
                    var points = (List<PointF>)coordinates;
                    foreach(var point in points)
                    {
                        var cPoint = this.___projection.convert(point.X, point.Y);
                        this.___pointlist.Add(cPoint);
                        this.xs.Add(cPoint.X);
                        this.ys.Add(cPoint.Y);
                    }
                }
            }
        }
    }
    #endregion
    #region _PointMapPointData
    internal class _PointMapPointData : _MapPointData
    {
        public _PointMapPointData(_Feature parent) : base(parent)
        {

        }
        public override void parseStream(object coordinates)
        {
            if (coordinates != null)
            {
                // The PointF arrives boxed in the object parameter, and one call adds exactly one
                // converted point.
                if (coordinates is PointF)
                {
                    var point = (PointF)coordinates;
                    var cPoint = this.___projection.convert(point.X, point.Y);
                    this.___pointlist.Add(cPoint);
                    this.xs.Add(cPoint.X);
                    this.ys.Add(cPoint.Y);
                }
            }
        }
    }
    #endregion

}
