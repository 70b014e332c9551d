/*
 * Turns a single value series into Kagi chart points. The shared base calls TransformData once, on
 * first access to its Data. The result holds the first value, then the base value at each
 * reversal, then the last base value if it differs. FindDirection fixes the starting swing before
 * the main pass, and the reversal threshold is either the fixed ReversalAmount or, in Percent
 * mode, that percentage of the current base value.
 */
using System;
using System.Collections;

using GrapeCity.QuaveRen.Chart.Core.Objects;

namespace GrapeCity.QuaveRen.Chart.Core
{
    internal sealed class KagiDataAdapter : PriceChangeChartDataAdapter
    {
        private readonly SeriesStyleKagi _styleKagi;

        public KagiDataAdapter(SeriesStyleKagi styleKagi, IDataPointNameProvider labelProvider, ISeriesDataProvider seriesDataProvider)
            : base(labelProvider, seriesDataProvider)
        {
            _styleKagi = styleKagi;
        }

        /// <summary>
        /// Trace with a fixed ReversalAmount of 2 and input 10, 12, 11, 15, 9: the start is an
        /// upswing, 12 and 15 extend it, and 11 is a small pullback that is skipped. 9 falls more
        /// than 2 below 15, so 15 is recorded at index 4 and then 9 is appended; data becomes 10,
        /// 15, 9 and indexes 0, 4, 4 plus the blank entry.
        /// </summary>
        protected override void TransformData(out double[] data, out int[] indexes)
        {
            var dataProvider = _externalSeriesDataProvider;
            bool isUpswing;
            // Fewer than two values, or no value ever moving a full reversal away from the first,
            // yields empty arrays.
            if (dataProvider.Count < 2 || !FindDirection(out isUpswing))
            {
                data = new double[0];
                indexes = new int[0];
                return;
            }

            double chainSize = _styleKagi.ReversalAmount;
            var resData = new ArrayList();
            var resIndexes = new ArrayList();

            var valueToPut = dataProvider[0];
            resData.Add(valueToPut);
            resIndexes.Add(0);

            var chainCurBaseValue = valueToPut;
            var lastIndex = 0;
            for (int i = 1; i < dataProvider.Count; i++)
            {
                var cur = dataProvider[i];
                if (_styleKagi.ReversalType == KagiReversalingType.Percent)
                {
                    // Percent mode recomputes the threshold from the current base on each step,
                    // e.g. base 200 with amount 5 gives 10.
                    chainSize = chainCurBaseValue * _styleKagi.ReversalAmount / 100;
                }

                if (isUpswing)
                {
                    if (chainCurBaseValue - chainSize <= cur && cur <= chainCurBaseValue)
                        continue;

                    if (cur <= chainCurBaseValue - chainSize)
                    {
                        resData.Add(chainCurBaseValue);
                        resIndexes.Add(i);
                        isUpswing = false;
                    }
                }
                else
                {
                    if (chainCurBaseValue < cur && cur <= chainCurBaseValue + chainSize)
                        continue;

                    if (cur >= chainCurBaseValue + chainSize)
                    {
                        resData.Add(chainCurBaseValue);
                        resIndexes.Add(i);
                        isUpswing = true;
                    }
                }

                chainCurBaseValue = cur;
                lastIndex = i;
            }
            // Closes the last segment when the final base was not already recorded at a reversal.
            if ((double)resData[resData.Count - 1] != chainCurBaseValue)
            {
                    resData.Add(chainCurBaseValue);
                    resIndexes.Add(lastIndex);
            }
            resIndexes.Add(0); // this is the blank item, if the indexes are attached to the provider they are ignored

            data = (double[])resData.ToArray(typeof(double));
            indexes = (int[])resIndexes.ToArray(typeof(int));
        }

        private bool FindDirection(out bool isUpswing)
        {
            isUpswing = false;
            bool found = false;

            var dataProvider = _externalSeriesDataProvider;
            if (dataProvider.Count < 2)
                return found;

            var valueToPut = dataProvider[0];
            double chainSize = _styleKagi.ReversalAmount;
            if (_styleKagi.ReversalType == KagiReversalingType.Percent)
            {
                chainSize = valueToPut * _styleKagi.ReversalAmount / 100;
            }

            for (int i = 0; i < dataProvider.Count; i++)
            {
                var cur = dataProvider[i];

                if (cur <= valueToPut - chainSize)
                {
                    // Downswing
                    isUpswing = false;
                    found = true;
                }
                else if (cur >= valueToPut + chainSize)
                {
                    // Upswing
                    isUpswing = true;
                    found = true;
                }

                if (found)
                    break;
            }

            return found;
        }
    }
}
