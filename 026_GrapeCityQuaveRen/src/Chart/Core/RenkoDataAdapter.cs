/*
 * Turns a single value series into Renko bricks of fixed BoxSize. After the first value, dwnCur is
 * the level rises are measured from and upsCur the level falls are measured from. A move of at
 * least one box past either level adds as many whole bricks as fit, each tagged with the source
 * index that produced it.
 */
using System;
using System.Collections;

using GrapeCity.QuaveRen.Chart.Core.Objects;

namespace GrapeCity.QuaveRen.Chart.Core
{
    internal sealed class RenkoDataAdapter : PriceChangeChartDataAdapter
    {
        private readonly SeriesStyleRenko _styleRenko;

        public RenkoDataAdapter(SeriesStyleRenko styleRenko, IDataPointNameProvider labelProvider, ISeriesDataProvider seriesDataProvider)
            : base(labelProvider, seriesDataProvider)
        {
            _styleRenko = styleRenko;
        }

        protected override void TransformData(out double[] data, out int[] indexes)
        {
            var dataProvider = _externalSeriesDataProvider;
            if (dataProvider.Count < 2)
            {
                data = new double[0];
                indexes = new int[0];
                return;
            }

            var boxSize = _styleRenko.BoxSize;
            var resData = new ArrayList();
            var resIndexes = new ArrayList();

            var prev = dataProvider[0];
            resData.Add(prev);
            resIndexes.Add(0);

            var upsCur = prev;
            var dwnCur = prev;
            // Trace with box 2 and input 10, 15, 11, 6: 15 adds bricks 12 and 14 at index 1 and
            // sets upsCur to 12, 11 moves less than a box from either level, and 6 adds 10, 8 and
            // 6 at index 3.
            for (int i = 1; i < dataProvider.Count; ++i)
            {
                var cur = dataProvider[i];
                var delta = cur - dwnCur;
                if (delta >= boxSize)
                {
                    var count = Convert.ToInt32(Math.Floor(delta/boxSize));
                    for (int j = 1; j <= count; j++)
                    {
                        dwnCur += boxSize;
                        resData.Add(dwnCur);
                        resIndexes.Add(i);
                    }
                    upsCur = dwnCur - boxSize;
                    continue;
                }
                delta = upsCur - cur;
                if (delta >= boxSize)
                {
                    var count = Convert.ToInt32(Math.Floor(delta / boxSize));
                    for (int j = 1; j <= count; j++)
                    {
                        upsCur -= boxSize;
                        resData.Add(upsCur);
                        resIndexes.Add(i);
                    }
                    dwnCur = upsCur + boxSize;
                    continue;
                }
            }
            resIndexes.Add(0); // this is the blank item, if the indexes are attached to the provider they are ignored

            data = (double[])resData.ToArray(typeof(double));
            indexes = (int[])resIndexes.ToArray(typeof(int));
        }

        /// <summary>
        /// Blanks all but the last of several bricks from one source point, e.g. indexes 0, 1, 1, 3
        /// give point 1 a single space and point 2 the label of source point 1; out-of-range points
        /// get an empty string.
        /// </summary>
        public override object GetPointName(int pointIndex)
        {
            if (Indexes == null || pointIndex < 0 || pointIndex >= Indexes.Length)
                return String.Empty;
            else
            {
                if (pointIndex > 0 && pointIndex < Indexes.Length - 1 && Indexes[pointIndex] == Indexes[pointIndex + 1])
                    return " ";
                else
                    return _externalLabelProvider.GetPointName(Indexes[pointIndex]);
            }
        }
    }
}
