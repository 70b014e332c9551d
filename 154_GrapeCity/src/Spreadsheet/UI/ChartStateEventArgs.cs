/*
 * Records whether chart data changed, with a shared full-update instance that has Data set. Merge
 * ORs Data from another chart event into this instance and returns it. Any non-chart event turns
 * the merge into the shared full update for StateType.Any.
 */
using System;
using System.ComponentModel;

namespace GrapeCity.Spreadsheet.UI
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class ChartStateEventArgs : StateEventArgs
    {
        private static readonly ChartStateEventArgs _fullUpdateEventArgs;
        static ChartStateEventArgs()
        {
            _fullUpdateEventArgs = new ChartStateEventArgs { Data = true };
        }

        public ChartStateEventArgs() : base(false)
        {

        }

        private protected override StateEventArgs Merge(StateEventArgs args)
        {
            var chartArgs = args as ChartStateEventArgs;
            if (chartArgs != null)
            {
                Data |= chartArgs.Data;
                return this;
            }
            else
            {
                return StateEventArgs.GetFullUpdateEventArgs(StateType.Any);
            }
        }

        public static ChartStateEventArgs FullUpdateEventArgs => _fullUpdateEventArgs;

        public sealed override StateType Type => StateType.Chart;

        public bool Data { get; set; }
    }
}
