using System;
using System.Collections.Generic;
using System.Text;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Contains static helper methods.
    /// </summary>
    internal static class DigitWriter
    {
        /// <summary>
        /// Converts a digit to a char.
        /// </summary>
        /// <param name="digit">The digit.</param>
        /// <param name="digitShapes">Custom digit shapes. May be null, in which case, ASCII digits are used.</param>
        /// <returns>The corresponding Unicode character.</returns>
        public static char GetDigitChar(int digit, char[] digitShapes)
        {
            // With no custom shapes, 48 is '0', so digits 0 to 9 map to ASCII. A custom shape
            // array must have at least ten entries.
            return digitShapes != null ? digitShapes[digit] : (char)(digit + 48);
        }

        /// <summary>
        /// Appends digits in the specified range. If the array of digit shapes is non-null,
        /// it is used instead of ASCII digits. Used for integers.
        /// </summary>
        /// <param name="builder">The text builder.</param>
        /// <param name="count">Size of the range to append.</param>
        /// <param name="start">Start position of the range to append.</param>
        /// <param name="digitShapes">Custom digit shapes. May be null, in which case, ASCII digits are used.</param>
        /// <param name="digits">The digits to append.</param>
        /// <returns>Start position of the part of the range that was not appended.</returns>
        public static int AppendDigits(StringBuilder builder, int count, int start, char[] digitShapes, IReadOnlyList<int> digits)
        {
            // The digits at [start, start + count) are written in list order. If count is 0
            // nothing is written and start is returned.
            for (int index = count + start - 1, i = start; i <= index; ++i)
            {
                int num1 = digits[i];
                char ch = DigitWriter.GetDigitChar(num1, digitShapes);
                builder.Append(ch);
            }
            int num2 = start + count;
            return num2;
        }

        /// <summary>
        /// Appends digits in the specified range. If the array of digit shapes is non-null,
        /// it is used instead of ASCII digits. Used for fractions.
        /// </summary>
        /// <param name="writer">The text builder.</param>
        /// <param name="count">Size of the range to append.</param>
        /// <param name="start">Start position of the range to append.</param>
        /// <param name="beforeDot">Whether to append before or after the dot.</param>
        /// <param name="digits">The digits to append.</param>
        /// <param name="digitShapes">Custom digit shapes. May be null, in which case, ASCII digits are used.</param>
        /// <returns>Start position of the part of the range that was not appended.</returns>
        public static int WriteDigits(DigitWriter2 writer, int count, int start, bool beforeDot, IReadOnlyList<int> digits, char[] digitShapes)
        {
            // num1 is the last index written. The dot flag only picks which writer method receives
            // the characters.
            int num1 = count + start - 1;
            if (beforeDot)
            {
                for (int index = start; index <= num1; ++index)
                {
                    int num2 = digits[index];
                    writer.f(DigitWriter.GetDigitChar(num2, digitShapes));
                }
            }
            else
            {
                for (int index = start; index <= num1; ++index)
                {
                    int num2 = digits[index];
                    writer.h(DigitWriter.GetDigitChar(num2, digitShapes));
                }
            }
            int num3 = start + count;
            return num3;
        }

        /// <summary>
        /// Appends digits in the specified range in the reverse order. If the array of digit shapes is non-null,
        /// it is used instead of ASCII digits.
        /// </summary>
        /// <param name="builder">The text builder.</param>
        /// <param name="count">Size of the range to append.</param>
        /// <param name="start">Start position of the range to append.</param>
        /// <param name="digits">The digits to append.</param>
        /// <param name="digitShapes">Custom digit shapes. May be null, in which case, ASCII digits are used.</param>
        /// <returns>Start position of the part of the range that was not appended.</returns>
        public static int AppendDigitsReversed(StringBuilder builder, int count, int start, IReadOnlyList<int> digits, char[] digitShapes)
        {
            // The same range as AppendDigits, but written from the highest index down. This suits
            // digit lists stored least significant first.
            for (int index = count + start - 1; index >= start; --index)
            {
                int num = digits[index];
                char ch = DigitWriter.GetDigitChar(num, digitShapes);
                builder.Append(ch);
            }
            int num1 = start + count;
            return num1;
        }

        /// <summary>
        /// Appends a range of zeroes to a string builder. If the array of digit shapes is non-null,
        /// it is used instead of ASCII digits.
        /// </summary>
        /// <param name="writer">String builder to append to.</param>
        /// <param name="start">Start position.</param>
        /// <param name="end">End position.</param>
        /// <param name="beforeDot">Whether to append before or after the dot.</param>
        /// <param name="digitShapes">Custom digit shapes. May be null, in which case, ASCII digits are used.</param>
        public static void WriteFill(DigitWriter2 writer, int start, int end, bool beforeDot, char[] digitShapes)
        {
            // The zero shape is looked up once. The loops write end - start copies, and none when
            // end <= start.
            char ch = DigitWriter.GetDigitChar(0, digitShapes);
            if (beforeDot)
            {
                for (int index = start; index < end; ++index)
                    writer.f(ch);
            }
            else
            {
                for (int index = start; index < end; ++index)
                    writer.h(ch);
            }
        }

        /// <summary>
        /// Appends a range of zeroes to a string builder. If the array of digit shapes is non-null,
        /// it is used instead of ASCII digits.
        /// </summary>
        /// <param name="builder">String builder to append to.</param>
        /// <param name="start">Start position.</param>
        /// <param name="end">End position.</param>
        /// <param name="digitShapes">Custom digit shapes. May be null, in which case, ASCII digits are used.</param>
        public static void AppendFill(StringBuilder builder, int start, int end, char[] digitShapes)
        {
            char ch = DigitWriter.GetDigitChar(0, digitShapes);
            // Throws if end < start, because the repeat count would be negative.
            builder.Append(ch, end - start);
        }

        /// <summary>
        /// Appends literal parts to the resulting format substrings retaining certain substring structure.
        /// </summary>
        /// <param name="parts">The target substrings.</param>
        /// <param name="writer">The text builder.</param>
        /// <param name="color">The replacement color.</param>
        /// <param name="start">The start index of the placeholders to append.</param>
        /// <param name="end">The end index of the placeholders to append.</param>
        /// <param name="numeric">Whether this is a numeric literal (as used in an exponent).</param>
        /// <param name="tokens">The placeholders to append.</param>
        /// <param name="fillKind">The fill kind used for placeholders of positive width. May be null.</param>
        public static void BuildRuns(List<FormatPart2> parts, DigitWriter2 writer, PaletteColor? color, int start, int end, bool numeric, IReadOnlyList<FormatToken> tokens, FillKind? fillKind)
        {
            // Runs hold offsets into the builder when the input is not numeric, and into the
            // writer's buffer when it is.
            StringBuilder builder = StringBuilderCache.Acquire(16);
            var runs = new List<TextRun2>();
            for (int index1 = start; index1 < end; ++index1)
            {
                FormatToken token = tokens[index1];
                // Numeric tokens are finished and literal tokens are reset before they are
                // measured, so SignedWidth reflects the current mode.
                if (numeric)
                    token.Finish();
                else
                    token.Reset();
                FillKind kind;
                // A negative width means a solid color run and zero means transparent. A positive
                // width splits the run at that width, using fillKind when one is given and
                // color-then-transparent otherwise.
                int width1 = token.SignedWidth;
                if (width1 < 0)
                    kind = FillKind.SolidColor;
                else if (width1 == 0)
                    kind = FillKind.Transparent;
                else if (fillKind.HasValue)
                    kind = fillKind.Value;
                else
                    kind = FillKind.ColorTransparent;

                int start1;
                int end1;
                if (numeric)
                {
                    start1 = writer.ch_;
                    int ch = writer.ch_;
                    token.WriteTo(writer);
                    // In numeric mode the width grows by the characters actually written beyond
                    // the token's span, so the colored part covers the real output.
                    int num2 = writer.ch_ - ch - token.Span.Count;
                    width1 = width1 + num2;
                    end1 = writer.ch_;
                }
                else
                {
                    start1 = builder.Length;
                    token.AppendTo(builder);
                    end1 = builder.Length;
                }

                switch (kind)
                {
                    case FillKind.SolidColor:
                        var run1 = new TextRun2(start1, end1, color);
                        runs.Add(run1);
                        break;
                    case FillKind.ColorTransparent:
                        var run2 = new TextRun2(start1, start1 + width1, color);
                        runs.Add(run2);
                        var run3 = new TextRun2(start1 + width1, end1, PaletteColor.Transparent);
                        runs.Add(run3);
                        break;
                    case FillKind.TransparentColor:
                        var run4 = new TextRun2(start1, start1 + width1, PaletteColor.Transparent);
                        runs.Add(run4);
                        var run5 = new TextRun2(start1 + width1, end1, color);
                        runs.Add(run5);
                        break;
                    case FillKind.Transparent:
                        var run6 = new TextRun2(start1, end1, PaletteColor.Transparent);
                        runs.Add(run6);
                        break;
                }
            }
            // The numeric writer's offsets are turned around to match the order of the text
            // returned by x().
            if (numeric)
                runs = TextRun2.ReverseOffsets(runs);
            // When there are no runs, parts is left untouched, but the pooled builder is still
            // released.
            if (runs.Count > 0)
            {
                string text;
                if (numeric)
                {
                    char[] chArray = writer.x();
                    text = new string(chArray);
                }
                else
                    text = builder.ToString();

                DigitWriter.MergeRuns(parts, runs, text);
            }
            StringBuilderCache.Release(builder);
        }

        /// <summary>
        /// Appends a character sequence to an array of text substrings.
        /// </summary>
        /// <param name="parts">The target text substrings.</param>
        /// <param name="runs">The character information.</param>
        /// <param name="text">The character sequence.</param>
        public static void MergeRuns(IList<FormatPart2> parts, IList<TextRun2> runs, string text)
        {
            // Adjacent runs of the same color are merged first. This keeps the join with the
            // previous part to a single first run.
            TextRun2.MergeSameColor(runs);
            TextRun2 first = runs[0];
            int index = 0;
            if (parts.Count > 0)
            {
                FormatPart2 part = parts[parts.Count - 1];
                PaletteColor? nullable1 = part.Color;
                PaletteColor? nullable2 = first.Color;
                // Nullable equality: two null colors count as equal, and null never equals a
                // value.
                if (nullable1.GetValueOrDefault() == nullable2.GetValueOrDefault() & nullable1.HasValue == nullable2.HasValue)
                {
                    // The first run continues the last part instead of starting a new one, so a
                    // color boundary is never split twice.
                    part.Text += text.Substring(first.Start, first.End - first.Start);
                    ++index;
                    parts[parts.Count - 1] = part;
                }
            }

            while (index < runs.Count)
            {
                TextRun2 run = runs[index];
                var part = new FormatPart2
                {
                    Text = text.Substring(run.Start, run.End - run.Start),
                    Color = run.Color
                };
                parts.Add(part);
                ++index;
            }
        }

        /// <summary>
        /// A helper structure that pairs a color with a list of indices.
        /// </summary>
        private struct ColorIndexState
        {
            /// <summary>
            /// The color applicable to the group.
            /// </summary>
            public PaletteColor Color;

            /// <summary>
            /// The indices of the group.
            /// </summary>
            public List<int> Indices;

            /// <summary>
            /// Clears all fields before setting them, so the struct is fully assigned.
            /// </summary>
            public ColorIndexState(PaletteColor color)
            {
                this = new DigitWriter.ColorIndexState();
                this.Color = color;
                this.Indices = new List<int>();
            }
        }
    }
}
