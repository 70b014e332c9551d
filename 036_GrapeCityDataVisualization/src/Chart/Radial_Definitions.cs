/*
 * Two plain data holders with public get/set properties and no logic or validation.
 * _LabelLayoutInfo carries numeric step, range, unit and width settings, and
 * _LabelPositionInformation describes one candidate placement: a rotated rectangle, line points, a
 * connection point, a radius and an angle.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// All six values stay 0 until they are set, and nothing here enforces a range.
    /// </summary>
    public class _LabelLayoutInfo
    {
        public double angleStep
        {
            get;
            set;
        }

        public double pushAngleStep
        {
            get;
            set;
        }

        public double angleRange
        {
            get;
            set;
        }

        public double radiusStep
        {
            get;
            set;
        }

        public double pointNormalizeUnit
        {
            get;
            set;
        }

        public double horizontalLineWidth
        {
            get;
            set;
        }
    }
    public class _LabelPositionInformation
    {
        public _RectangleShape rotatedRectangle
        {
            get;
            set;
        }
        public List<IPoint> linePoints
        {
            get;
            set;
        }
        public IPoint connectionPoint
        {
            get;
            set;
        }
        public double radius
        {
            get;
            set;
        }
        public double angle
        {
            get;
            set;
        }
    }
}
