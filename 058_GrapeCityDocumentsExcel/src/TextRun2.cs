using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// A range [Start, End) of text with an optional color. A null color stays distinct from any
    /// palette color.
    /// </summary>
    internal struct TextRun2
    {
        public int Start;

        public int End;

        public PaletteColor? Color;

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="TextRun2"/>
        /// structure.
        /// </summary>
        public TextRun2(int start, int end, PaletteColor? color)
            : this()
        {
            this.Start = start;
            this.End = end;
            this.Color = color;
        }

        /// <summary>
        /// Returns the character information list of an elapsed format substring in reverse order,
        /// with the offsets recomputed for the reversed text.
        /// </summary>
        /// <param name="runs">The character information list to be reversed.</param>
        public static List<TextRun2> ReverseOffsets(List<TextRun2> runs)
        {
            // An empty list comes back as the same instance, while other input always returns a
            // new list.
            if (runs.Count == 0)
                return runs;
            var list = new List<TextRun2>();
            int newEnd = 0;
            for (int index = runs.Count - 1; index >= 0; --index)
            {
                TextRun2 run1 = runs[index];
                // The new start is the running offset, and newEnd moves on by the run length.
                // Lengths [2,3] reversed become [0,3) and [3,5).
                var run2 = new TextRun2(newEnd, newEnd = newEnd + (run1.End - run1.Start), run1.Color);
                list.Add(run2);
            }

            return list;
        }

        /// <summary>
        /// Compacts the character info information.
        /// </summary>
        /// <param name="runs">The character information.</param>
        public static void MergeSameColor(IList<TextRun2> runs)
        {
            // Merges neighboring runs with equal colors in place, keeping the first run's Start
            // and taking the last run's End. Runs are assumed to be contiguous.
            if (runs.Count <= 1)
                return;
            for (int index1 = 1; index1 < runs.Count; ++index1)
            {
                TextRun2 run1 = runs[index1 - 1];
                TextRun2 run2 = runs[index1];
                while (true)
                {
                    PaletteColor? nullable1 = run1.Color;
                    PaletteColor? nullable2 = run2.Color;
                    if (nullable1.GetValueOrDefault() == nullable2.GetValueOrDefault() & nullable1.HasValue == nullable2.HasValue)
                    {
                        run1.End = run2.End;
                        runs[index1 - 1] = run1;
                        runs.RemoveAt(index1);
                        // After a removal the same index now holds the next run, so the loop
                        // compares again without moving on.
                        if (index1 < runs.Count)
                            run2 = runs[index1];
                        else
                            return;
                    }
                    else
                        break;
                }
            }
        }

        /// <summary>
        /// Creates a list of substrings.
        /// </summary>
        /// <param name="runs">The runs.</param>
        /// <param name="text">The character sequence.</param>
        public static List<FormatPart2> ToTextRuns(IReadOnlyList<TextRun2> runs, string text)
        {
            // Each run becomes one part with its own substring. Runs must lie within the text.
            var list = new List<FormatPart2>();
            for (int index = 0; index < runs.Count; ++index)
            {
                TextRun2 run = runs[index];
                var part = new FormatPart2
                {
                    Text = text.Substring(run.Start, run.End - run.Start),
                    Color = run.Color
                };
                list.Add(part);
            }

            return list;
        }
    }
}
