/*
 * Records, for each layout page number, the physical page it was placed on and the matrix that
 * maps its coordinates there. It then turns an area on a layout page into a destination on the
 * physical page. AddPage must run for a page before any lookup, and a repeated page number
 * replaces the earlier entry. GetPhysicalPageNumber answers -1 and GetPhysicalDestination answers
 * null for a page never added.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Numerics;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.Documents.Pdf;

namespace GrapeCity.QuaveRen.Export.Pdf.Page
{
    /// <summary>
    /// The virtual page service.
    /// </summary>
    internal sealed class DestinationService
    {
        /// <summary>
        /// The page number map.
        /// </summary>
        private readonly IDictionary<int, int> _pageNumberMap = new Dictionary<int, int>();

        /// <summary>
        /// The page matrix map.
        /// </summary>
        private readonly IDictionary<int, Matrix3x2> _matrixStore = new Dictionary<int, Matrix3x2>();

        /// <summary>
        /// Add page.
        /// </summary>
        /// <param name="page">
        /// The <see cref="ILayoutPage" />.
        /// </param>
        /// <param name="matrix">
        /// The <see cref="Matrix3x2" />.
        /// </param>
        /// <param name="physicalPageNumber"></param>
        public void AddPage(ILayoutPage page, Matrix3x2 matrix, int physicalPageNumber)
        {
            // Both maps are written together under the same key, which is why the matrix lookup in
            // GetPhysicalDestination needs no check once the page number is found.
            _pageNumberMap[page.PageNumber] = physicalPageNumber;
            _matrixStore[page.PageNumber] = matrix;
        }

        public int GetPhysicalPageNumber(int pageNumber)
        {
            return _pageNumberMap.TryGetValue(pageNumber, out var value) ? value : -1;
        }


        public Destination GetPhysicalDestination(int pageNumber, RectangleF area)
        {
            int physicalPageNumber;
            if (!_pageNumberMap.TryGetValue(pageNumber, out physicalPageNumber))
                return null;

            var newArea = Transform(_matrixStore[pageNumber], area);
            return new Destination(physicalPageNumber, newArea);
        }

        private static RectangleF Transform(Matrix3x2 matrix, RectangleF area)
        {
            // Only the top-left and bottom-right corners are mapped; the result is then put back
            // into left-top-right-bottom order whatever flips the matrix applied.
            var line = new[] { new PointF(area.Left, area.Top), new PointF(area.Right, area.Bottom) };

            MatrixEx.TransformPoints(matrix, line);

            // For a matrix that negates Y, the area from (0,0) to (10,20) maps to (0,0) and
            // (10,-20), so the second branch builds left 0, top -20, right 10, bottom 0.
            return line[0].X < line[1].X
                ? line[0].Y < line[1].Y ? RectangleF.FromLTRB(line[0].X, line[0].Y, line[1].X, line[1].Y) : RectangleF.FromLTRB(line[0].X, line[1].Y, line[1].X, line[0].Y)
                : line[0].Y < line[1].Y ? RectangleF.FromLTRB(line[1].X, line[0].Y, line[0].X, line[1].Y) : RectangleF.FromLTRB(line[1].X, line[1].Y, line[0].X, line[0].Y);
        }

        /// <summary>
        /// Holds a physical page number and an area in that page's coordinates; both are set only
        /// by the constructor.
        /// </summary>
        public sealed class Destination
        {
            public Destination(int pageNumber, RectangleF area)
            {
                PageNumber = pageNumber;
                Area = new RectangleF(area.X, area.Y, area.Width, area.Height);
            }

            public int PageNumber { get; private set; }
            public RectangleF Area { get; private set; }
        }
    }
}
