using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Represents information about digit zero/non-zero regions.
    /// </summary>
    internal class DigitRun
    {
        private ValueClassification kind;
        private int start;
        private int end;

        /// <summary>
        /// Initializes a new instance of the <see cref="DigitRun"/> class.
        /// </summary>
        public DigitRun(ValueClassification kind, int start, int end)
        {
            this.Kind = kind;
            this.Start = start;
            this.End = end;
        }

        /// <summary>
        /// Gets the type of the region.
        /// </summary>
        public ValueClassification Kind
        {
            get => this.kind;
            set => this.kind = value;
        }

        /// <summary>
        /// Gets the start position of the region.
        /// </summary>
        public int Start
        {
            get => this.start;
            private set => this.start = value;
        }

        /// <summary>
        /// Gets the end position of the region.
        /// </summary>
        public int End
        {
            get => this.end;
            private set => this.end = value;
        }

        /// <summary>
        /// Parses the given number for finding zero/non-zero regions.
        /// </summary>
        /// <param name="value">The number to parse.</param>
        /// <param name="digits">Digits of the number.</param>
        /// <returns>List of found regions.</returns>
        public static IReadOnlyList<DigitRun> SplitRuns(long value, out IReadOnlyList<int> digits)
        {
            digits = DigitSplitter.SplitDigits(value);
            return DigitRun.FindRuns(digits);
        }

        /// <summary>
        /// Parses the given number for finding zero/non-zero regions.
        /// </summary>
        /// <param name="slice">The number to parse.</param>
        /// <param name="digits">Digits of the number.</param>
        /// <returns>List of found regions.</returns>
        public static IReadOnlyList<DigitRun> SplitRuns(DecimalNumber.DigitSlice slice, out IReadOnlyList<int> digits)
        {
            int length = slice.PaddedLength;
            int[] source = new int[length];
            for (int index = 0; index < length; ++index)
                source[length - 1 - index] = (int) slice[index];
            digits = source;
            return DigitRun.FindRuns(digits);
        }

        private static IReadOnlyList<DigitRun> FindRuns(IReadOnlyList<int> digits)
        {
            // Scans least-significant-first digits into alternating zero and non-zero runs with
            // inclusive bounds. Input with no digits gives one Unknown run [0, 0].
            List<DigitRun> runs = new();
            ValueClassification kind = ValueClassification.Unknown;
            int start = 0;
            int end = 0;
            int index = 0;
            while (index < digits.Count)
            {
                switch (kind)
                {
                    case ValueClassification.Unknown:
                        kind = digits[index] == 0 ? ValueClassification.Zero : ValueClassification.NonZero;
                        // continue does not move the index, so the first digit is counted again in
                        // its new state.
                        continue;
                    case ValueClassification.Zero:
                        if (digits[index] != 0)
                        {
                            // end has already gone one past the last digit of the run, so the
                            // closed run ends at end - 1.
                            runs.Add(new DigitRun(kind, start, end - 1));
                            start = index;
                            end = index;
                            kind = ValueClassification.NonZero;
                            continue;
                        }

                        ++end;
                        break;
                    case ValueClassification.NonZero:
                        if (digits[index] == 0)
                        {
                            runs.Add(new DigitRun(kind, start, end - 1));
                            start = index;
                            end = index;
                            kind = ValueClassification.Zero;
                            continue;
                        }

                        ++end;
                        break;
                    default:
                        throw new InvalidOperationException();
                }

                ++index;
            }

            runs.Add(new DigitRun(kind, start, end));
            // The last run is stretched to the final digit index.
            if (end + 1 != digits.Count)
                runs[runs.Count - 1].End = digits.Count - 1;
            // Leading zeros in the lowest positions are marked Nop when other runs follow them.
            // For 100, [0, 0, 1] gives runs Nop[0..1] and NonZero[2..2].
            if (runs.Count > 1 && runs[0].Kind == ValueClassification.Zero)
                runs[0].Kind = ValueClassification.Nop;
            return (IReadOnlyList<DigitRun>) runs;
        }
    }
}
