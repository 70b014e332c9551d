/*
 * Draws a small outlined square around each given point through the supplied renderer, one
 * rectangle per point and nothing for an empty list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using DataVisualization.models;

namespace DataVisualization.models
{
    internal class _BoxAdornerRender: IAdornerRender
    {
        private static readonly Int32 ___HALF_SIZE_LENGTH = 3;

        public void render(IRender render, List<PointF> points)
        {
            foreach (var point in points)
            {
                // Moves the corner back by the half size so the 6 by 6 square is centred on the
                // point; a point at (10, 10) gives a rectangle starting at (7, 7).
                render.drawRect(point.X - _BoxAdornerRender.___HALF_SIZE_LENGTH,
                    point.Y - _BoxAdornerRender.___HALF_SIZE_LENGTH,
                    _BoxAdornerRender.___HALF_SIZE_LENGTH * 2,
                    _BoxAdornerRender.___HALF_SIZE_LENGTH * 2,
                    null,
                    new tFillStrokeStrokewidth()
                    {
                        fill = "transparent",
                        stroke = "#80A3BE",
                        strokeWidth = 1
                    });
            }
        }
    }
}
