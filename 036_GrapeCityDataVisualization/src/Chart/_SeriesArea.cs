/*
 * Splits the filled region between an upper and a lower line into pieces wherever the two lines
 * cross. The pieces are built by a caller-supplied callback. _createSeriesAreaPieces first drops
 * points that have no usable coordinates. It then tests each upper segment against each lower
 * segment and cuts a piece at every crossing found. Each piece carries the crossing before it and
 * the crossing after it, and a final piece takes what is left.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _SeriesArea<TLocation, TSeriesAreaPiece> : _BaseSeriesArea<TLocation, TSeriesAreaPiece>, ICrossPointSplitSeriesArea
        where TLocation : IXyLocation
        where TSeriesAreaPiece : ISeriesAreaPiece
    {
        /// <summary>
        /// Builds each piece from its upper and lower points and its bounding crossings;
        /// _createSeriesAreaPiece only forwards to it.
        /// </summary>
        private readonly ICreateSeriesAreaPieceCallback<ICrossPointSplitSeriesArea, TLocation, TSeriesAreaPiece> _createSeriesAreaPieceCallback;

        public _SeriesArea(IAreaSeriesGraphicShapeView owner, List<TLocation> upperPoints, List<TLocation> lowerPoints, ICreateSeriesAreaPieceCallback<ICrossPointSplitSeriesArea, TLocation, TSeriesAreaPiece> createSeriesAreaPieceCallback)
            : base(owner, upperPoints, lowerPoints)
        {
            _createSeriesAreaPieceCallback = createSeriesAreaPieceCallback;
        }

        /// <summary>
        /// Pieces hold the original points, including unconvertible ones, while crossings are
        /// computed only on the converted points.
        /// </summary>
        protected override List<TSeriesAreaPiece> _createSeriesAreaPieces(List<TLocation> upperPoints, List<TLocation> lowerPoints)
        {
            var pieces = new List<TSeriesAreaPiece>();

            var uppers = upperPoints.map(it => this._convert(it));
            var uppersF = uppers.filter(it => it != null);
            var lowers = lowerPoints.map(it => this._convert(it));
            var lowersF = lowers.filter(it => it != null);

            // Original indices of the points kept in uppersF and lowersF.
            var upperIdx = new List<int>();
            for (var i = 0; i < upperPoints.Count; i++)
                if (this._convert(upperPoints[i]) != null)
                    upperIdx.Add(i);
            var lowerIdx = new List<int>();
            for (var i = 0; i < lowerPoints.Count; i++)
                if (this._convert(lowerPoints[i]) != null)
                    lowerIdx.Add(i);

            // When any lower point reports a negative range, no crossings are searched and the
            // whole area becomes one piece.
            bool hasNegativeRange = lowerPoints.some(it => (object)it is IRangeAreaPoint irp && irp._hasNegativeRange);

            // ll is the next unassigned upper index and lu the next unassigned lower index;
            // despite the names, ll walks upperPoints and lu walks lowerPoints.
            var ll = 0;
            var lu = 0;

            // Stays null for the first piece, which therefore has no left crossing.
            IPoint preCrossPoint = null;

            if(!hasNegativeRange)
            {
                // Every upper segment is checked against every lower segment, so cost grows with
                // the product of the two point counts.
                for (var u = 0; u < upperIdx.Count - 1; u++)
                {
                    for (var l = 0; l < lowerIdx.Count - 1; l++)
                    {
                        var up = uppersF.get(u);
                        var up1 = uppersF.get(u + 1);
                        var lo = lowersF.get(l);
                        var lo1 = lowersF.get(l + 1);

                        var crossPoint = _AlgorithmUtils._getCrossPoint(up, up1, lo, lo1);
                        if (crossPoint == null)
                            continue;

                        // A crossing lying on the start point of either segment is not taken from
                        // these segments.
                        if (crossPoint.equalsWith(up) || crossPoint.equalsWith(lo))
                            continue;

                        var pUppers = new List<TLocation>();
                        // upperIdx maps the filtered position back to the original index, so
                        // dropped points between kept ones still land in the piece.
                        for (var l2 = ll; l2 <= upperIdx[u]; l2++)
                            pUppers.push(upperPoints[l2]);

                        var pLowers = new List<TLocation>();
                        for (var u2 = lu; u2 <= lowerIdx[l]; u2++)
                            pLowers.push(lowerPoints[u2]);

                        var piece = this._createSeriesAreaPiece(this, pUppers, pLowers, preCrossPoint, crossPoint);
                        // Example: with a crossing C between upper points 1–2 and lower points
                        // 1–2, the first piece gets upper 0..1 and lower 0..1 with (null, C), and
                        // the next piece starts at index 2 of both lists.
                        ll = upperIdx[u] + 1;
                        lu = lowerIdx[l] + 1;

                        pieces.push(piece);

                        preCrossPoint = crossPoint;
                    }
                }

            }

            // Always added, so at least one piece is returned even with no crossings or empty
            // input.
            var pUppers2 = new List<TLocation>();
            for (var l2 = ll; l2 < upperPoints.Count; l2++)
                pUppers2.push(upperPoints[l2]);

            var pLowers2 = new List<TLocation>();
            for (var u2 = lu; u2 <= lowerPoints.Count - 1; u2++)
                pLowers2.push(lowerPoints[u2]);

            var remainPiece = this._createSeriesAreaPiece(this, pUppers2, pLowers2, preCrossPoint, null);
            pieces.push(remainPiece);

            return pieces;
        }

        protected TSeriesAreaPiece _createSeriesAreaPiece(ICrossPointSplitSeriesArea owner, List<TLocation> upperPoints, List<TLocation> lowerPoints, IPoint crossPoint1, IPoint crossPoint2)
        {
            return this._createSeriesAreaPieceCallback.Invoke(owner, upperPoints, lowerPoints, crossPoint1, crossPoint2);
        }

        /// <summary>
        /// Returns null unless both coordinates are present and neither is NaN.
        /// </summary>
        private IPoint _convert(IXyLocation a)
        {
            var x = a._getX();
            var y = a._getY();
            if (x != null && y != null)
            {
                if (!double.IsNaN(x.Value) && !double.IsNaN(y.Value))
                {
                    return new _Point(x.Value, y.Value);
                }
            }

            return null;
        }
    }
}
