/*
 * Collects the hit areas of one plot and finds the one nearest a point; add and clear maintain the
 * list that hitTest scans.
 */
using System.Collections.Generic;
using System.Drawing;

namespace DataVisualization
{
    internal class _HitTester
    {
        public _PlotView _plot;
        public List<_IHitArea> _areas = new List<_IHitArea>();
        public _HitTester(_PlotView plot)
        {
            this._plot = plot;
        }
        public void add(_IHitArea area)
        {
            this._areas.Add(area);
        }
        //清除
        public void clear()
        {
            this._areas.Clear();
        }
        //命中测试
        public _HitResult hitTest(PointF pt, bool testLines = false)
        {
            _IHitArea area = null;
            double dist = double.MaxValue;
            List<_IHitArea> arrs = this._areas;
            if (arrs != null)
            {
                // Scanning backward with a strict less-than makes a later-added area win ties, and
                // a distance of 0 ends the search at once. Areas returning NaN are never chosen,
                // and null comes back when no area beats double.MaxValue.
                for (int i = arrs.Count - 1; i >= 0; i--)
                {
                    _IHitArea area2 = arrs[i];
                    double tmp = area2.distance(pt);
                    if (tmp < dist)
                    {
                        dist = tmp;
                        area = area2;
                        if (dist == 0)
                        {
                            break;
                        }
                    }
                }
            }
            if (area != null)
            {
                return new _HitResult() { area = area, distance = dist };
            }
            else
            {
                return null;
            }
        }
    }
}
