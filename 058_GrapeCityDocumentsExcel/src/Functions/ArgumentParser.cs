/*
 * Helpers for barcode worksheet functions that read arguments through an ArgumentReader by
 * position and turn them into text, integers or settings objects. They also check arguments
 * against format rules. Each validator reports failure the same way: it sets context.Error to
 * CalcError.Value and returns false, so callers can chain validators with && and stop at the first
 * failure. Several validators always read argument 0 instead of taking an index, so they assume
 * the value to encode comes first.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Functions
{
    internal static class ArgumentParser
    {
        internal static string GetArgumentText(EvalContext context, ArgumentReader reader, int index)
        {
            // Number values use the default ToString, logicals become "TRUE" or "FALSE", and any
            // other kind gives an empty string.
            var value = reader.GetScalarAt(context, index);
            switch (value.Type)
            {
                case ValueKind2.Number:
                    return value.NumberValue.ToString();
                case ValueKind2.Text:
                    return value.GetText(reader.Settings);
                case ValueKind2.Logical:
                    return value.LogicalValue.ToString().ToUpperInvariant();
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Reads five consecutive text arguments starting at index, then the font size from index +
        /// 5. With Gs1128BarcodeBuilder's defaults, the size argument is "12" and becomes 12.
        /// </summary>
        internal static BarcodeFontSettings BuildLabelSettings(EvalContext context, ArgumentReader reader, int index)
        {
            var settings = new BarcodeFontSettings
            {
                FontFamily = reader.GetTextAt(context, index),
                FontStyle = reader.GetTextAt(context, index + 1),
                FontColor = reader.GetTextAt(context, index + 2),
                BackColor = reader.GetTextAt(context, index + 3),
                FontName = reader.GetTextAt(context, index + 4)
            };

            // A size that fails to parse sets #VALUE! but does not stop the method, so the
            // settings are still returned, with FontSize left unassigned.
            try
            {
                settings.FontSize = ParseLength(reader.GetScalarAt(context, index + 5), reader);
            }
            catch (System.Exception e) when (e is System.FormatException || e is System.OverflowException)
            {
                context.Error = CalcError.Value;
            }

            return settings;
        }

        /// <summary>
        /// The cast truncates toward zero, so 3.9 gives 3 and -2.7 gives -2; non-number values fall
        /// back to defaultValue.
        /// </summary>
        internal static int GetIntOr(CalcValue value, int defaultValue)
        {
            if (value.Type.Equals(ValueKind2.Number))
            {
                return (int)value.NumberValue;
            }

            return defaultValue;
        }

        /// <summary>
        /// Reads four consecutive numeric arguments as left, top, right, bottom. A margin is read
        /// and truncated to int only when reader.IsPending reports true for its position; otherwise
        /// it stays null.
        /// </summary>
        internal static BarcodeMarginSettings GetNullableInts(EvalContext context, ArgumentReader reader, int index)
        {
            int? left = (reader.IsPending(index) ? ((int?)(int)reader.GetNumberAt(context, index)) : ((int?)null));
            int? top = (reader.IsPending(index + 1) ? ((int?)(int)reader.GetNumberAt(context, index + 1)) : ((int?)null));
            int? right = (reader.IsPending(index + 2) ? ((int?)(int)reader.GetNumberAt(context, index + 2)) : ((int?)null));
            var bottom = (reader.IsPending(index + 3) ? ((int?)(int)reader.GetNumberAt(context, index + 3)) : ((int?)null));
            var result = new BarcodeMarginSettings
            {
                MarginLeft = left,
                MarginTop = top,
                MarginRight = right,
                MarginBottom = bottom
            };

            return result;
        }

        /// <summary>
        /// Accepts a number or text such as "12px", which becomes 12. Every "px" in the text is
        /// removed, not only the suffix. Non-integer text makes int.Parse throw; BuildLabelSettings
        /// turns that into a #VALUE! error.
        /// </summary>
        internal static int ParseLength(CalcValue value, ArgumentReader reader)
        {
            // The "px" test is ordinal and case-sensitive, so "12PX" is not stripped and goes
            // through the ToObject path.
            var text = (((value.Type == ValueKind2.Text) && value.GetText(reader.Settings).EndsWith("px", System.StringComparison.Ordinal)) ? value.GetText(reader.Settings).Replace("px", null) : value.ToObject(reader.Settings).ToString());
            return int.Parse(text);
        }

        /// <summary>
        /// Accepts either an integer inside [min, max] or exactly the lowercase text "auto"; "Auto"
        /// fails because the comparison is ordinal.
        /// </summary>
        internal static bool ValidateIntOrAuto(EvalContext context, string text, ArgumentReader reader, int min, int max)
        {
            if (int.TryParse(text, out var result))
            {
                return IsWithinRange(context, result, reader, min, max);
            }

            if (!"auto".Equals(text))
            {
                context.Error = CalcError.Value;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Both bounds are inclusive: with min 1 and max 10, both 1 and 10 pass and 11 fails.
        /// </summary>
        internal static bool IsWithinRange(EvalContext context, int value, ArgumentReader reader, int min, int max)
        {
            if (value >= min && value <= max)
            {
                return true;
            }

            context.Error = CalcError.Value;
            return false;
        }

        /// <summary>
        /// int.TryParse accepts surrounding spaces and a sign, so " 2" and "+3" pass as well as "2"
        /// and "3".
        /// </summary>
        internal static bool ValidateTwoOrThree(EvalContext context, string text)
        {
            if (int.TryParse(text, out var value))
            {
                if (value == 2 || value == 3)
                {
                    return true;
                }
            }

            context.Error = CalcError.Value;
            return false;
        }

        /// <summary>
        /// The length limit is exclusive: with maxLength 5, "12.5" (4 characters) passes and
        /// "123.5" (5 characters) fails.
        /// </summary>
        internal static bool ValidateFloatLength(EvalContext context, int maxLength, ArgumentReader reader)
        {
            var text = reader.GetTextAt(context, 0);
            if (!float.TryParse(text, out var _) || text.Length >= maxLength)
            {
                context.Error = CalcError.Value;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Passes only when every character in chars is in allowed; an empty chars array passes.
        /// </summary>
        internal static bool ValidateCharSet(EvalContext context, HashSet<char> allowed, char[] chars, ArgumentReader reader)
        {
            if (allowed.IsSupersetOf(chars))
            {
                return true;
            }

            context.Error = CalcError.Value;
            return false;
        }

        /// <summary>
        /// Compares each UTF-16 code unit against 127, or 255 when extended is true; empty text
        /// passes.
        /// </summary>
        internal static bool ValidateAscii(EvalContext context, ArgumentReader reader, bool extended, int index)
        {
            var text = reader.GetTextAt(context, index);
            int limit;
            if (extended)
            {
                limit = 255;
            }
            else
            {
                limit = 127;
            }

            foreach (var ch in text.ToCharArray())
            {
                if (ch > limit)
                {
                    context.Error = CalcError.Value;
                    return false;
                }
            }

            return true;
        }

        internal static bool ValidateNotEmpty(EvalContext context, ArgumentReader reader)
        {
            if (string.IsNullOrEmpty(reader.GetTextAt(context, 0)))
            {
                context.Error = CalcError.Value;
                return false;
            }

            return true;
        }

        internal static bool ValidateCheckDigit(EvalContext context, ArgumentReader reader, int length)
        {
            var text = reader.GetTextAt(context, 0);
            // Substring(length - 1) takes everything from that position to the end, so the check
            // digit is the final character only when the text is exactly length characters long.
            var checkDigit = int.Parse(text.Substring(length - 1));
            var body = text.Substring(0, length - 1);
            var weightedSum = 0;
            var plainSum = 0;
            var array = body.ToCharArray();
            int i;
            // For length 13 the odd positions get weight 3; for other lengths the even positions
            // do. Example "4006381333931": the odd digits sum to 23 and the even digits to 20, and
            // 23*3 + 20 = 89.
            if (length == 13)
            {
                for (i = 0; i < length - 1; i++)
                {
                    if (i % 2 == 1)
                    {
                        weightedSum += int.Parse(array[i].ToString());
                        continue;
                    }

                    plainSum += int.Parse(array[i].ToString());
                }
            }
            else
            {
                for (i = 0; i < length - 1; i++)
                {
                    if (i % 2 == 0)
                    {
                        weightedSum += int.Parse(array[i].ToString());
                        continue;
                    }

                    plainSum += int.Parse(array[i].ToString());
                }
            }

            // The outer % 10 turns a remainder of 0 into check digit 0 instead of 10. For 89 the
            // result is (10 - 9) % 10 = 1. For "96385074" the sums are 24 and 14, giving 86 and
            // check digit 4.
            if ((10 - (weightedSum * 3 + plainSum) % 10) % 10 == checkDigit)
            {
                return true;
            }

            context.Error = CalcError.Value;
            return false;
        }

        internal static bool ValidateCodabar(EvalContext context, ArgumentReader reader)
        {
            var text = reader.GetTextAt(context, 0);
            var hashSet = new HashSet<char>
            {
                'A',
                'B',
                'C',
                'D',
                '+',
                '-',
                ':',
                '.',
                '/',
                '$',
                '0',
                '1',
                '2',
                '3',
                '4',
                '5',
                '6',
                '7',
                '8',
                '9'
            };

            var hashSet2 = new HashSet<char>
            {
                'A',
                'B',
                'C',
                'D'
            };

            var array = text.ToCharArray();
            var flag = true;
            // The first pass requires every character to be a digit, one of the symbols, or A–D.
            if (hashSet.IsSupersetOf(array))
            {
                int index = 0;
                while (index < array.Length)
                {
                    // Only the first and last characters may be A–D; any A–D in the middle fails.
                    // "A123B" passes and "1A2" fails at index 1. Empty text skips the loop and
                    // passes.
                    flag = ((index != 0 && index != array.Length - 1) ? (!hashSet2.Contains(array[index])) : hashSet.Contains(array[index]));
                    if (flag)
                    {
                        index++;
                        continue;
                    }

                    context.Error = CalcError.Value;
                    break;
                }
            }
            else
            {
                context.Error = CalcError.Value;
                flag = false;
            }

            return flag;
        }
    }
}
