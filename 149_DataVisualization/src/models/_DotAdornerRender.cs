/*
 * Draws a filled, outlined ellipse at each given point through the supplied renderer, one per
 * point and nothing for an empty list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace DataVisualization.models
{
    internal class _DotAdornerRender: IAdornerRender
    {
        private static readonly Int32 ___RADIUS = 3;

        public void render(IRender render, List<PointF> points)
        {
            foreach (var point in points)
            {
                // Unlike the box adorner, passes the point coordinates with no offset, and uses
                // the same value 3 for both of the next two arguments.
                render.drawEllipse(point.X,
                    point.Y,
                    _DotAdornerRender.___RADIUS,
                    _DotAdornerRender.___RADIUS,
                    null,
                    new tFillStrokeStrokewidth()
                    {
                        fill = "#B3D6F2",
                        stroke = "#047AD8",
                        strokeWidth=1
                    });
            }
        }
    }
}
