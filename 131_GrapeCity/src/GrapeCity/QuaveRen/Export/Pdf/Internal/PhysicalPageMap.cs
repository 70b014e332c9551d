/*
 * Records, for each layout page number, which physical page it was placed on and the matrix used
 * to place it, so a rectangle on a layout page can later be mapped to a physical page and that
 * page's coordinates. AddPage must run for a page before lookups, and unknown pages give -1 or
 * null.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Numerics;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;

namespace GrapeCity.QuaveRen.Export.Pdf.Internal
{
    internal sealed class PhysicalPageMap
    {
        public sealed class PhysicalDestination
        {
            public PhysicalDestination(int pageNumber, RectangleF area)
            {
                PageNumber = pageNumber;
                Area = new RectangleF(area.X, area.Y, area.Width, area.Height);
            }

            public int PageNumber { get; private set; }

            public RectangleF Area { get; private set; }
        }

        private readonly IDictionary<int, int> _pageNumberMap = new Dictionary<int, int>();

        private readonly IDictionary<int, Matrix3x2> _matrixStore = new Dictionary<int, Matrix3x2>();

        public void AddPage(ILayoutPage page, Matrix3x2 matrix, int physicalPageNumber)
        {
            // Adding the same layout page again overwrites both its physical page and its matrix,
            // so the two dictionaries keep the same keys.
            _pageNumberMap[page.PageNumber] = physicalPageNumber;
            _matrixStore[page.PageNumber] = matrix;
        }

        public int GetPhysicalPageNumber(int pageNumber)
        {
            if (!_pageNumberMap.TryGetValue(pageNumber, out var physicalPage))
            {
                return -1;
            }

            return physicalPage;
        }

        public PhysicalDestination GetPhysicalDestination(int pageNumber, RectangleF area)
        {
            if (!_pageNumberMap.TryGetValue(pageNumber, out var physicalPage))
            {
                return null;
            }

            // The matrix entry exists here because AddPage writes both dictionaries under the same
            // key.
            var pa = Transform(_matrixStore[pageNumber], area);

            return new PhysicalDestination(physicalPage, pa);
        }

        private static RectangleF Transform(Matrix3x2 matrix, RectangleF area)
        {
            var points = new[]
            {
                new PointF(area.Left, area.Top),
                new PointF(area.Right, area.Bottom),
            };
            MatrixEx.TransformPoints(matrix, points);
            // Only two opposite corners are transformed, and a flip can swap their order, so these
            // branches rebuild a rectangle with left below right and top below bottom; for
            // example, (0,0) and (10,5) under a Y flip become (0,0) and (10,-5), giving left 0,
            // top -5, right 10, bottom 0.
            if (points[0].X < points[1].X)
            {
                if (points[0].Y < points[1].Y)
                    return RectangleF.FromLTRB(points[0].X, points[0].Y, points[1].X, points[1].Y);
                return RectangleF.FromLTRB(points[0].X, points[1].Y, points[1].X, points[0].Y);
            }

            if (points[0].Y < points[1].Y)
                return RectangleF.FromLTRB(points[1].X, points[0].Y, points[0].X, points[1].Y);
            return RectangleF.FromLTRB(points[1].X, points[1].Y, points[0].X, points[0].Y);
        }
    }
}
