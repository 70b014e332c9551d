/*
 * Maps a character index in a function signature to the part it falls on: the function name, one
 * argument, or neither. Each overload has an inclusive start/end span for its name and an array of
 * argument spans, both chosen by the overload number passed to HitTest, which also returns the
 * matched span's bounds.
 */
using GrapeCity.CalcEngine;
using System.ComponentModel;

namespace GrapeCity.Spreadsheet.UI
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class FunctionIntelliSense
    {
        /// <summary>
        /// Sentinel results of HitTest; any non-negative result is an argument's position in its
        /// overload's span array.
        /// </summary>
        public const int HT_FUNCTION = -1;
        public const int HT_TRANSPARENT = -2;

        /// <summary>
        /// Inclusive argument spans for each overload; an overload's entry may be null.
        /// </summary>
        TupleCore<int, int>[][] _argPositions;
        TupleCore<int, int>[] _funcLength;
        readonly int _selectedIndex;
        readonly RichText _richText;

        internal FunctionIntelliSense(RichText richText, TupleCore<int, int>[] funcLength, TupleCore<int, int>[][] argPositions, int selectedIndex)
        {
            _richText = richText;
            _funcLength = funcLength;
            _argPositions = argPositions;
            _selectedIndex = selectedIndex;
        }

        public int SelectedIndex
        {
            get
            {
                return _selectedIndex;
            }
        }

        public RichText Text
        {
            get
            {
                return _richText;
            }
        }

        /// <summary>
        /// With name span (0,3) and argument spans (5,7),(9,12), index 10 returns 1 with start 9
        /// and end 12, while index 4 returns HT_TRANSPARENT.
        /// </summary>
        public int HitTest(int overload, int index, out int start, out int end)
        {
            TupleCore<int, int> funLen = _funcLength[overload];

            // Indexes past the name's end are tested only against argument spans, and the first
            // span that contains the index wins; a gap between spans or a null array falls through
            // to HT_TRANSPARENT.
            if (index > funLen.Item2)
            {
                TupleCore<int, int>[] args = _argPositions[overload];
                if(args != null)
                for (int i = 0; i < args.Length; i++)
                {
                    if (index >= args[i].Item1 && index <= args[i].Item2)
                    {
                        start = args[i].Item1;
                        end = args[i].Item2;
                        return i;
                    }
                }
            }

            else if (index <= funLen.Item2 && index >= funLen.Item1)
            {
                start = funLen.Item1;
                end = funLen.Item2;
                return HT_FUNCTION;
            }

            // Callers get -1 bounds whenever no part is hit.
            start = end = -1;
            return HT_TRANSPARENT;
        }
    }
}
