/*
 * Converts cell and range references between text in A1 or R1C1 notation and RangeReference or
 * CellReference values, and writes error codes and number arrays as text. The parsers pin the
 * input string, walk it with a pointer up to an end pointer, and return false on any malformed
 * input; they assign rangeRef only on the paths that return true. Absolute positions become
 * zero-based indexes, and relative positions become signed offsets: A1 offsets are measured from a
 * base row and column, while R1C1 offsets come from bracketed numbers. The unparsers append to a
 * StringBuilder, and each string-returning overload borrows a builder from StringBuilderCache and
 * hands it back together with the result. A sheet-source prefix is written as "name!" or
 * "name1:name2!", quoted when needed. The Extract helpers keep their working letter values in
 * instance state, and StartImporting and StopImporting switch the IsImporting property.
 */
using System;
using System.Text;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Security;
using System.Runtime.InteropServices;

namespace GrapeCity.CalcEngine
{
    public partial class FormulaEngine
    {
        /// <summary>
        /// Pins the string so that the pointer-based parser can read its characters in place. The
        /// pointer is valid only inside the fixed block, so it is used only for this one call.
        /// </summary>
        [SecuritySafeCritical]
        internal unsafe static bool TryParseR1C1ReferenceInternal(string @ref, ref RangeReference rangeRef)
        {
            fixed (char* characters = @ref)
            {
                return FormulaEngine.TryParseR1C1Reference(characters, @ref.Length, ref rangeRef);
            }
        }

        /// <summary>
        /// Public R1C1 entry point for text such as "R2C3", "R[-1]C", "C[2]" or "R1:R4". On false,
        /// rangeRef keeps whatever value the caller passed in.
        /// </summary>
        [SecuritySafeCritical]
        public static bool TryParseR1C1Reference(string @ref, ref RangeReference rangeRef)
        {
            return FormulaEngine.TryParseR1C1ReferenceInternal(@ref, ref rangeRef);
        }

        /// <summary>
        /// Reads an optional row part, an optional column part and an optional ':'-separated second
        /// corner. An absolute number becomes zero-based, so R3 gives 2, and a bracketed number is
        /// kept as a signed offset. An omitted number, as in a bare "R" or "C", becomes relative
        /// offset 0. A row or column that is absent entirely is stored as -1.
        /// </summary>
        [SecuritySafeCritical]
        internal unsafe static bool TryParseR1C1Reference(char* characters, int length, ref RangeReference rangeRef)
        {
            // Empty text cannot hold a reference.
            if (length == 0)
            {
                return false;
            }
            int num;
            int num2;
            int num3;
            int num4;
            CellRelation cellRelation;
            // ptr points one past the last character, and every read first checks that characters
            // has not reached it.
            char* ptr = characters + length;
            char c = *characters;
            char c2 = c;
            // Row-first form: the text starts with R or r.
            if (c2 == 'R' || c2 == 'r')
            {
                // "R" alone means the current row (relative offset 0) across every column, so the
                // column is -1.
                if (length == 1)
                {
                    rangeRef = new RangeReference(0, -1, CellRelation.RowRelative);
                    return true;
                }
                characters++;
                bool flag2;
                // Reads the number after R. "R0" is rejected because absolute 0 would become -1.
                // flag2 is true when the row is bracketed or omitted, which means row-relative.
                if (!FormulaEngine.ReadR1C1String(ref characters, ptr, out num, out flag2))
                {
                    return false;
                }
                if (characters != ptr)
                {
                    char c3 = *characters;
                    c2 = c3;
                    if (c3 == 'C' || c2 == 'c')
                    {
                        // "R…C" with nothing after the C means column offset 0. For example, "R3C"
                        // gives row 2 and column offset 0 with ColumnRelative, and "R[1]C" gives
                        // Relative. Every single-cell result of this parser fills the second
                        // corner with int.MinValue and Absolute.
                        if ((characters = characters + 1) == ptr)
                        {
                            if (flag2)
                            {
                                rangeRef = new RangeReference(num, 0, CellRelation.Relative, int.MinValue, int.MinValue, CellRelation.Absolute);
                            }
                            else
                            {
                                rangeRef = new RangeReference(num, 0, CellRelation.ColumnRelative, int.MinValue, int.MinValue, CellRelation.Absolute);
                            }
                            return true;
                        }
                        bool flag3;
                        if (!FormulaEngine.ReadR1C1String(ref characters, ptr, out num2, out flag3))
                        {
                            return false;
                        }
                        // A complete single cell. Both parts relative gives Relative, only the row
                        // gives RowRelative, only the column gives ColumnRelative, and neither
                        // gives Absolute. For example, "R[2]C3" gives row offset 2, column index
                        // 2, RowRelative.
                        if (characters == ptr)
                        {
                            if (flag2)
                            {
                                if (flag3)
                                {
                                    rangeRef = new RangeReference(num, num2, CellRelation.Relative, int.MinValue, int.MinValue, CellRelation.Absolute);
                                }
                                else
                                {
                                    rangeRef = new RangeReference(num, num2, CellRelation.RowRelative, int.MinValue, int.MinValue, CellRelation.Absolute);
                                }
                            }
                            else if (flag3)
                            {
                                rangeRef = new RangeReference(num, num2, CellRelation.ColumnRelative, int.MinValue, int.MinValue, CellRelation.Absolute);
                            }
                            else
                            {
                                rangeRef = new RangeReference(num, num2, CellRelation.Absolute, int.MinValue, int.MinValue, CellRelation.Absolute);
                            }
                            return true;
                        }
                        // Characters follow the column, so this cell becomes the first corner of a
                        // range. Its relation is recorded and control falls through to the ':'
                        // handling.
                        if (flag2)
                        {
                            cellRelation = (flag3 ? CellRelation.Relative : CellRelation.RowRelative);
                        }
                        else
                        {
                            cellRelation = (flag3 ? CellRelation.ColumnRelative : CellRelation.Absolute);
                        }
                    }
                    else
                    {
                        // The row is followed by something other than C, so the first corner is a
                        // whole row with column -1, as in "R1:R3".
                        num2 = -1;
                        cellRelation = (flag2 ? CellRelation.RowRelative : CellRelation.Absolute);
                    }
                }
                else
                {
                    // The text ends right after the row number, giving a whole-row reference. "R5"
                    // gives absolute row 4 and "R[-1]" gives row offset -1, RowRelative.
                    if (flag2)
                    {
                        rangeRef = new RangeReference(num, -1, CellRelation.RowRelative);
                    }
                    else
                    {
                        rangeRef = new RangeReference(num, -1, CellRelation.Absolute);
                    }
                    return true;
                }
            }
            else if (c2 == 'C' || c2 == 'c')
            {
                // Column-first form: num = -1 records that the first corner has no row.
                num = -1;
                if (length == 1)
                {
                    // "C" alone means the current column (relative offset 0) across every row.
                    rangeRef = new RangeReference(-1, 0, CellRelation.ColumnRelative);
                    return true;
                }
                characters++;
                bool flag4;
                if (!FormulaEngine.ReadR1C1String(ref characters, ptr, out num2, out flag4))
                {
                    return false;
                }
                // The text ends after the column number: "C2" gives absolute column 1, and "C[1]"
                // gives offset 1, ColumnRelative.
                if (characters == ptr)
                {
                    if (flag4)
                    {
                        rangeRef = new RangeReference(-1, num2, CellRelation.ColumnRelative);
                    }
                    else
                    {
                        rangeRef = new RangeReference(-1, num2, CellRelation.Absolute);
                    }
                    return true;
                }
                // More text follows, so the relation of this column-only corner is kept for the
                // range branch below.
                cellRelation = (flag4 ? CellRelation.ColumnRelative : CellRelation.Absolute);
            }
            else
            {
                // Any first character other than R, r, C or c fails.
                return false;
            }
            // A second corner is accepted only after ':' with at least one character following it;
            // the same expression consumes the ':'. Any other leftover text reaches the final
            // return false.
            if (characters != ptr && (c = *(characters++)) == ':' && characters != ptr)
            {
                char c4 = *(characters++);
                c2 = c4;
                if (c4 == 'R' || c2 == 'r')
                {
                    bool flag5;
                    if (length == 1)
                    {
                        rangeRef = new RangeReference(num, num2, cellRelation, 0, -1, CellRelation.RowRelative);
                        return true;
                    }
                    // Reads the second corner's row number. Every range built below reuses num,
                    // num2 and cellRelation from the first corner.
                    if (!FormulaEngine.ReadR1C1String(ref characters, ptr, out num3, out flag5))
                    {
                        return false;
                    }
                    if (characters != ptr)
                    {
                        char c5 = *characters;
                        c2 = c5;
                        if (c5 == 'C' || c2 == 'c')
                        {
                            // "…:R4C" ends right after C, so the second column is offset 0.
                            if ((characters = characters + 1) == ptr)
                            {
                                if (flag5)
                                {
                                    rangeRef = new RangeReference(num, num2, cellRelation, num3, 0, CellRelation.Relative);
                                }
                                else
                                {
                                    rangeRef = new RangeReference(num, num2, cellRelation, num3, 0, CellRelation.ColumnRelative);
                                }
                                return true;
                            }
                            bool flag6;
                            if (!FormulaEngine.ReadR1C1String(ref characters, ptr, out num4, out flag6))
                            {
                                return false;
                            }
                            // The second corner must end exactly at ptr. Text left over after its
                            // column skips this block and fails at the end of the method.
                            if (characters == ptr)
                            {
                                if (flag5)
                                {
                                    if (flag6)
                                    {
                                        rangeRef = new RangeReference(num, num2, cellRelation, num3, num4, CellRelation.Relative);
                                    }
                                    else
                                    {
                                        rangeRef = new RangeReference(num, num2, cellRelation, num3, num4, CellRelation.RowRelative);
                                    }
                                }
                                else if (flag6)
                                {
                                    rangeRef = new RangeReference(num, num2, cellRelation, num3, num4, CellRelation.ColumnRelative);
                                }
                                else
                                {
                                    rangeRef = new RangeReference(num, num2, cellRelation, num3, num4, CellRelation.Absolute);
                                }
                                return true;
                            }
                        }
                    }
                    else
                    {
                        // The second corner ends after its row, so it is a whole row. "R1:R3"
                        // gives rows 0 through 2 with column -1 for both corners.
                        if (flag5)
                        {
                            rangeRef = new RangeReference(num, num2, cellRelation, num3, -1, CellRelation.RowRelative);
                        }
                        else
                        {
                            rangeRef = new RangeReference(num, num2, cellRelation, num3, -1, CellRelation.Absolute);
                        }
                        return true;
                    }
                }
                else if (c2 == 'C' || c2 == 'c')
                {
                    // Column-only second corner: num3 = -1 marks that it has no row, and its
                    // number must run to the end of the text.
                    num3 = -1;
                    bool flag7;
                    if (!FormulaEngine.ReadR1C1String(ref characters, ptr, out num4, out flag7))
                    {
                        return false;
                    }
                    if (characters == ptr)
                    {
                        if (flag7)
                        {
                            rangeRef = new RangeReference(num, num2, cellRelation, -1, num4, CellRelation.ColumnRelative);
                        }
                        else
                        {
                            rangeRef = new RangeReference(num, num2, cellRelation, -1, num4, CellRelation.Absolute);
                        }
                        return true;
                    }
                }
            }
            // Reached when a separator other than ':' appears, text is left over, or the second
            // corner does not end cleanly.
            return false;
        }

        /// <summary>
        /// Reads one R1C1 number and moves characters past it. "[n]" or "[-n]" returns n or -n
        /// unchanged, and the minus sign counts only directly after '['. Plain digits "n" become
        /// the zero-based n-1. When there are no digits at all, number is 0 and hasBrackets is
        /// forced to true, so an omitted number reads as relative offset 0. Reading stops at the
        /// first character that is neither a digit nor ']', and that character is not consumed.
        /// </summary>
        private unsafe static bool ReadR1C1String(ref char* characters, char* end, out int number, out bool hasBrackets)
        {
            // '\0' stands in when already at the end, so the bracket test never reads past ptr.
            char c = characters != end ? *characters : '\0';
            bool flag;
            // The assignment inside the condition sets the out parameter and tests it in one step.
            if (hasBrackets = (c == '['))
            {
                char* ptr = characters + 1;
                characters = ptr;
                char c2 = ptr != end ? *ptr : '\0';
                if (c2 == '-')
                {
                    flag = true;
                    characters++;
                }
                else
                {
                    flag = false;
                }
            }
            else
            {
                flag = false;
            }
            bool flag2 = false;
            number = 0;
            while (characters != end)
            {
                // Subtracting 48 ('0') maps digits to 0–9. Any other character falls outside that
                // range.
                int num = (c = *characters) - 48;
                if (num >= 0 && num <= 9)
                {
                    number = number * 10 + num;
                    flag2 = true;
                }
                else
                {
                    // 93 is ']'; any other non-digit ends the number without being consumed.
                    if (c != 93)
                    {
                        break;
                    }
                    // The ']' is consumed. Bracketed values are not shifted: "[3]" gives 3, "[-2]"
                    // gives -2 and "[]" gives 0. Returning hasBrackets makes a ']' with no opening
                    // '[' fail.
                    characters++;
                    if (flag2)
                    {
                        number = (flag ? (-number) : number);
                    }
                    else
                    {
                        number = 0;
                    }
                    return hasBrackets;
                }
                characters++;
            }
            // Unbracketed digits are one-based, so "5" gives 4. "0" gives -1, which fails the
            // number >= 0 test.
            if (flag2)
            {
                number -= 1;
                return hasBrackets || (!hasBrackets && number >= 0);
            }
            // No digits were read, for example "C" at the end or directly before another letter.
            // The number becomes a relative zero offset.
            number = 0;
            hasBrackets = true;
            return true;
        }

        /// <summary>
        /// Writes both corners in A1 form joined by ':', with no sheet prefix. The range is passed
        /// by reference, so the struct is not copied.
        /// </summary>
        internal static string UnparseA1Reference(ref RangeReference rangeRef)
        {
            StringBuilder stringBuilder = StringBuilderCache.Acquire(16);
            FormulaEngine.UnparseA1Reference(ref rangeRef._topLeft, stringBuilder);
            stringBuilder.Append(':');
            FormulaEngine.UnparseA1Reference(ref rangeRef._bottomRight, stringBuilder);
            return StringBuilderCache.GetStringAndRelease(stringBuilder);
        }

        public static string UnparseA1Reference(RangeReference rangeRef)
        {
            StringBuilder stringBuilder = StringBuilderCache.Acquire(16);
            FormulaEngine.UnparseA1Reference(ref rangeRef._topLeft, stringBuilder);
            stringBuilder.Append(':');
            FormulaEngine.UnparseA1Reference(ref rangeRef._bottomRight, stringBuilder);
            return StringBuilderCache.GetStringAndRelease(stringBuilder);
        }

        /// <summary>
        /// Appends the source name, wrapping it in single quotes and doubling any quotes inside it
        /// when Expression.IsEncodeRequired reports that the bare name cannot be used. For example,
        /// it's becomes 'it''s'.
        /// </summary>
        public static void UnparseReferenceSource(IReferenceSource source, StringBuilder sb)
        {
            string name = source.Name;
            if (Expression.IsEncodeRequired(name))
            {
                sb.Append('\'');
                sb.Append(name.Replace("'", "''"));
                sb.Append('\'');
                return;
            }
            sb.Append(name);
        }

        /// <summary>
        /// Same quoting rule as the StringBuilder overload, but returns a new string.
        /// </summary>
        public static string UnparseReferenceSource(IReferenceSource source)
        {
            string name = source.Name;
            if (Expression.IsEncodeRequired(name))
            {
                return "'" + name.Replace("'", "''") + "'";
            }
            return name;
        }

        /// <summary>
        /// Range text with an optional "source1:source2!" prefix, built in a borrowed builder.
        /// </summary>
        public static string UnparseA1Reference(RangeReference rangeRef, IReferenceSource source1, IReferenceSource source2 = null)
        {
            StringBuilder stringBuilder = StringBuilderCache.Acquire(16);
            FormulaEngine.UnparseA1Reference(rangeRef, stringBuilder, source1, source2);
            return StringBuilderCache.GetStringAndRelease(stringBuilder);
        }

        public static string UnparseR1C1Reference(RangeReference rangeRef, IReferenceSource source1, IReferenceSource source2 = null)
        {
            StringBuilder stringBuilder = StringBuilderCache.Acquire(16);
            FormulaEngine.UnparseR1C1Reference(rangeRef, stringBuilder, source1, source2);
            return StringBuilderCache.GetStringAndRelease(stringBuilder);
        }

        public static string UnparseA1Reference(CellReference cellRef, IReferenceSource source1, IReferenceSource source2 = null)
        {
            StringBuilder stringBuilder = StringBuilderCache.Acquire(16);
            FormulaEngine.UnparseA1Reference(cellRef, stringBuilder, source1, source2);
            return StringBuilderCache.GetStringAndRelease(stringBuilder);
        }

        public static string UnparseR1C1Reference(CellReference cellRef, IReferenceSource source1, IReferenceSource source2 = null)
        {
            StringBuilder stringBuilder = StringBuilderCache.Acquire(16);
            FormulaEngine.UnparseR1C1Reference(cellRef, stringBuilder, source1, source2);
            return StringBuilderCache.GetStringAndRelease(stringBuilder);
        }

        /// <summary>
        /// The prefix is written only when source1 is set; source2 is ignored without source1. Both
        /// corners are always written, joined by ':', even when they are equal.
        /// </summary>
        public static void UnparseA1Reference(RangeReference rangeRef, StringBuilder sb, IReferenceSource source1, IReferenceSource source2 = null)
        {
            if (source1 != null)
            {
                FormulaEngine.UnparseReferenceSource(source1, sb);
                if (source2 != null)
                {
                    sb.Append(':');
                    FormulaEngine.UnparseReferenceSource(source2, sb);
                }
                sb.Append('!');
            }
            FormulaEngine.UnparseA1Reference(ref rangeRef._topLeft, sb);
            sb.Append(':');
            FormulaEngine.UnparseA1Reference(ref rangeRef._bottomRight, sb);
        }

        internal static void UnparseA1Reference(ref RangeReference rangeRef, StringBuilder sb)
        {
            FormulaEngine.UnparseA1Reference(ref rangeRef._topLeft, sb);
            sb.Append(':');
            FormulaEngine.UnparseA1Reference(ref rangeRef._bottomRight, sb);
        }

        internal static string UnparseR1C1Reference(ref RangeReference rangeRef)
        {
            StringBuilder stringBuilder = StringBuilderCache.Acquire(16);
            FormulaEngine.UnparseR1C1Reference(ref rangeRef._topLeft, stringBuilder);
            stringBuilder.Append(':');
            FormulaEngine.UnparseR1C1Reference(ref rangeRef._bottomRight, stringBuilder);
            return StringBuilderCache.GetStringAndRelease(stringBuilder);
        }

        public static string UnparseR1C1Reference(RangeReference rangeRef)
        {
            StringBuilder stringBuilder = StringBuilderCache.Acquire(16);
            FormulaEngine.UnparseR1C1Reference(ref rangeRef._topLeft, stringBuilder);
            stringBuilder.Append(':');
            FormulaEngine.UnparseR1C1Reference(ref rangeRef._bottomRight, stringBuilder);
            return StringBuilderCache.GetStringAndRelease(stringBuilder);
        }

        /// <summary>
        /// R1C1 counterpart of the prefixed A1 range writer, with the same prefix rules.
        /// </summary>
        public static void UnparseR1C1Reference(RangeReference rangeRef, StringBuilder sb, IReferenceSource source1, IReferenceSource source2 = null)
        {
            if (source1 != null)
            {
                FormulaEngine.UnparseReferenceSource(source1, sb);
                if (source2 != null)
                {
                    sb.Append(':');
                    FormulaEngine.UnparseReferenceSource(source2, sb);
                }
                sb.Append('!');
            }
            FormulaEngine.UnparseR1C1Reference(ref rangeRef._topLeft, sb);
            sb.Append(':');
            FormulaEngine.UnparseR1C1Reference(ref rangeRef._bottomRight, sb);
        }

        public static void UnparseR1C1Reference(RangeReference rangeRef, StringBuilder sb)
        {
            FormulaEngine.UnparseR1C1Reference(ref rangeRef._topLeft, sb);
            sb.Append(':');
            FormulaEngine.UnparseR1C1Reference(ref rangeRef._bottomRight, sb);
        }

        /// <summary>
        /// Looks up the text for an error by its numeric value cast to byte.
        /// </summary>
        public static string UnparseError(CalcError error)
        {
            return FormulaEngine.ERROR_2_STRING_MAP[(byte)error];
        }

        /// <summary>
        /// Writes the array as an array literal such as "{1,2.5}". The invariant culture keeps '.'
        /// as the decimal separator whatever the current culture is. At least one element is
        /// required, because values[0] is read unconditionally.
        /// </summary>
        public static string Unparse(double[] values)
        {
            StringBuilder stringBuilder = StringBuilderCache.Acquire(16);
            stringBuilder.Append('{');
            stringBuilder.Append(values[0].ToString(FormulaEngine.InvariantCultureInfo));
            for (int i = 1; i < values.Length; i++)
            {
                stringBuilder.Append(',');
                stringBuilder.Append(values[i].ToString(FormulaEngine.InvariantCultureInfo));
            }
            stringBuilder.Append('}');
            return StringBuilderCache.GetStringAndRelease(stringBuilder);
        }

        /// <summary>
        /// Pins the string for the pointer-based A1 parser, in the same way as the R1C1 wrapper.
        /// </summary>
        [SecuritySafeCritical]
        internal unsafe static bool TryParseA1ReferenceInternal(string @ref, int baseRow, int baseColumn, ref RangeReference rangeRef)
        {
            fixed (char* characters = @ref)
            {
                return FormulaEngine.TryParseA1Reference(characters, @ref.Length, baseRow, baseColumn, ref rangeRef);
            }
        }

        /// <summary>
        /// Public A1 entry point. baseRow and baseColumn are the zero-based position that relative
        /// (no '$') parts are measured from. On false, rangeRef is left unchanged.
        /// </summary>
        public static bool TryParseA1Reference(string @ref, int baseRow, int baseColumn, ref RangeReference rangeRef)
        {
            return FormulaEngine.TryParseA1ReferenceInternal(@ref, baseRow, baseColumn, ref rangeRef);
        }

        /// <summary>
        /// Accepts a cell ("B3"), a whole column ("C"), a whole row ("5") or a range of two parts
        /// of the same kind joined by ':'. '$' marks the part that follows it as absolute. Both
        /// corners of a range must have letters or both must lack them. The range is reordered when
        /// its first corner lies after its second.
        /// </summary>
        [SecuritySafeCritical]
        internal unsafe static bool TryParseA1Reference(char* characters, int length, int baseRow, int baseColumn, ref RangeReference rangeRef)
        {
            if (length == 0)
            {
                return false;
            }
            int num;
            int num2;
            int num3;
            int num4;
            // Both relations start as Absolute, and the relative bits are ORed in as each part is
            // read.
            CellRelation cellRelation = CellRelation.Absolute;
            CellRelation cellRelation2 = CellRelation.Absolute;
            bool flag;
            char* ptr = characters + length;
            char c = *characters;
            // A leading '$' makes the column absolute, or the row when no letters follow. A lone
            // "$" fails.
            if (c == '$')
            {
                flag = false;
                if ((characters = characters + 1) == ptr)
                {
                    return false;
                }
                c = *characters;
            }
            else
            {
                flag = true;
            }
            int[] array;
            bool flag2;
            // 65–90 are 'A'–'Z' and 97–122 are 'a'–'z'. Each letter is stored as its value 1–26.
            if (65 <= c && c <= 90)
            {
                array = new int[10];
                array[0] = c - 'A' + 1;
                flag2 = true;
            }
            else if (97 <= c && c <= 122)
            {
                array = new int[10];
                array[0] = c - 'a' + 1;
                flag2 = true;
            }
            else
            {
                array = null;
                flag2 = false;
            }
            if (flag2)
            {
                int i = 0;
                characters++;
                while (characters != ptr)
                {
                    if (65 <= (c = *characters) && c <= 90)
                    {
                        int num5 = i + 1;
                        i = num5;
                        // An eighth letter is rejected because the index would reach 7, so a
                        // column has at most 7 letters.
                        if (num5 >= 7)
                        {
                            return false;
                        }
                        array[i] = c - 'A' + 1;
                        characters++;
                    }
                    else
                    {
                        // Any character outside the letter ranges ends the column, and c keeps
                        // that character unconsumed for the row step.
                        if (c < 'a')
                        {
                            break;
                        }
                        if (122 < c)
                        {
                            break;
                        }
                        int num6 = i + 1;
                        i = num6;
                        if (num6 >= 7)
                        {
                            return false;
                        }
                        array[i] = c - 'a' + 1;
                        characters++;
                    }
                }
                // Folds the letters as bijective base 26: the last letter counts units and each
                // earlier letter counts 26 times more. "AB" gives 2 + 1×26 = 28, stored later as
                // 27. A negative sum means int overflow.
                num = array[i];
                int num7 = 26;
                while (i > 0)
                {
                    i--;
                    num += array[i] * num7;
                    if (num < 0)
                    {
                        return false;
                    }
                    num7 *= 26;
                }
                // A relative column subtracts baseColumn, so the stored num-1 becomes an offset.
                // "C" with baseColumn 2 gives 3-2 = 1, stored as 0, which is the base column
                // itself.
                if (flag)
                {
                    cellRelation = CellRelation.ColumnRelative;
                    num -= baseColumn;
                }
                else if (num <= 0)
                {
                    return false;
                }
                // Letters only: a whole column. "$C" gives absolute column 2 with row -1, and the
                // second corner takes the CellReference.EmptyInternal fields.
                if (characters == ptr)
                {
                    rangeRef = new RangeReference(-1, num - 1, cellRelation, CellReference.EmptyInternal._row, CellReference.EmptyInternal._column, CellReference.EmptyInternal._relation);
                    return true;
                }
                // A '$' between the letters and the digits makes the row absolute. A trailing "$"
                // fails.
                if (c == '$')
                {
                    flag = false;
                    if ((characters = characters + 1) == ptr)
                    {
                        return false;
                    }
                    c = *characters;
                }
                else
                {
                    flag = true;
                }
            }
            else
            {
                // No letters, so num = -1 records that there is no column.
                num = -1;
            }
            // A non-digit gives a value outside 0–9, so there is no row part.
            num2 = c - '0';
            if (num2 >= 0 && num2 <= 9)
            {
                char* ptr2 = characters;
                characters++;
                int num8;
                while (characters != ptr && (num8 = (c = *characters) - '0') >= 0 && num8 <= 9)
                {
                    num2 = num2 * 10 + num8;
                    if (num2 < 0)
                    {
                        return false;
                    }
                    characters++;
                }
                // Row 0 does not exist, so "A0" fails.
                if (num2 == 0 || (long)(ptr2 - characters) > 10L)
                {
                    return false;
                }
                // A relative row subtracts baseRow. "A4" with baseRow 3 gives 4-3 = 1, stored as
                // 0, which is an offset of zero from the base row.
                if (flag)
                {
                    cellRelation |= CellRelation.RowRelative;
                    num2 -= baseRow;
                }
                else if (num2 <= 0)
                {
                    return false;
                }
            }
            else
            {
                num2 = -1;
            }
            // Whitespace after the first part is skipped, which allows "A1 " and "A1 :B2".
            while (characters != ptr && CoreRT.IsWhiteSpace(c))
            {
                if (++characters != ptr)
                {
                    c = *characters;
                }
            }
            // The text ends after one part. With letters it is a cell: "C5" with bases 0 gives row
            // 4, column 2. Without letters it is a whole row: "5" gives row 4 with column -1.
            if (characters == ptr)
            {
                if (flag2)
                {
                    rangeRef = new RangeReference(num2 - 1, num - 1, cellRelation);
                    return true;
                }
                rangeRef = new RangeReference(num2 - 1, -1, cellRelation, CellReference.EmptyInternal._row, CellReference.EmptyInternal._column, CellReference.EmptyInternal._relation);
                return true;
            }
            // Anything other than ':' here fails, and so does a ':' with nothing after it.
            // Whitespace after the ':' is skipped.
            if (c != ':')
            {
                return false;
            }
            if (++characters == ptr)
            {
                return false;
            }
            c = *characters;
            if (CoreRT.IsWhiteSpace(c))
            {
                while (++characters != ptr)
                {
                    c = *characters;
                    if (!CoreRT.IsWhiteSpace(c))
                    {
                        break;
                    }
                }
            }
            if (characters == ptr)
            {
                return false;
            }
            // The second corner handles its own leading '$' independently of the first.
            if (c == '$')
            {
                flag = false;
                if ((characters = characters + 1) == ptr)
                {
                    return false;
                }
                c = *characters;
            }
            else
            {
                flag = true;
            }
            // Letters are allowed in the second part only when the first part had them, and they
            // are required in that case. "A1:5" and "1:A1" therefore fail. The letter buffer is
            // reused.
            if (65 <= c && c <= 90)
            {
                if (!flag2)
                {
                    return false;
                }
                array[0] = c - 'A' + 1;
            }
            else if (97 <= c && c <= 122)
            {
                if (!flag2)
                {
                    return false;
                }
                array[0] = c - 'a' + 1;
            }
            else if (flag2)
            {
                return false;
            }
            if (flag2)
            {
                int i = 0;
                characters++;
                while (characters != ptr)
                {
                    if (65 <= (c = *characters) && c <= 90)
                    {
                        int num9 = i + 1;
                        i = num9;
                        if (num9 >= 7)
                        {
                            return false;
                        }
                        array[i] = c - 'A' + 1;
                        characters++;
                    }
                    else
                    {
                        if (c < 'a')
                        {
                            break;
                        }
                        if (122 < c)
                        {
                            break;
                        }
                        int num10 = i + 1;
                        i = num10;
                        if (num10 >= 7)
                        {
                            return false;
                        }
                        array[i] = c - 'a' + 1;
                        characters++;
                    }
                }
                num3 = array[i];
                int num11 = 26;
                while (i > 0)
                {
                    i--;
                    num3 += array[i] * num11;
                    if (num3 < 0)
                    {
                        return false;
                    }
                    num11 *= 26;
                }
                if (flag)
                {
                    cellRelation2 = CellRelation.ColumnRelative;
                    num3 -= baseColumn;
                }
                else if (num3 <= 0)
                {
                    return false;
                }
                // A second part of letters only is allowed only when the first part had no row,
                // either absolute (num2 ≥ 0) or relative (RowRelative set, since a relative offset
                // can be negative). "A:C" passes and "A1:C" fails.
                if (characters == ptr)
                {
                    if (num2 >= 0)
                    {
                        return false;
                    }
                    if ((cellRelation & CellRelation.RowRelative) != 0)
                    {
                        return false;
                    }
                }
                else if (c == '$')
                {
                    flag = false;
                    if ((characters = characters + 1) == ptr)
                    {
                        return false;
                    }
                    c = *characters;
                }
                else
                {
                    flag = true;
                }
            }
            else
            {
                num3 = -1;
            }
            num4 = c - '0';
            // The second row's digits must run to the end of the text. Any trailing character,
            // whitespace included, fails.
            if (characters != ptr && num4 >= 0 && num4 <= 9)
            {
                characters++;
                while (characters != ptr)
                {
                    int num8 = (c = *characters) - '0';
                    if (num8 < 0 || num8 > 9)
                    {
                        return false;
                    }
                    num4 = num4 * 10 + num8;
                    if (num4 < 0)
                    {
                        return false;
                    }
                    characters++;
                }
                if (num4 == 0)
                {
                    return false;
                }
                // A row in the second part requires a row in the first, so "A:C5" fails.
                if (num2 < 0 && (cellRelation & CellRelation.RowRelative) == 0)
                {
                    return false;
                }
                if (flag)
                {
                    cellRelation2 |= CellRelation.RowRelative;
                    num4 -= baseRow;
                }
            }
            else
            {
                if (characters != ptr)
                {
                    return false;
                }
                num4 = -1;
            }
            // The first part has no row, so the result is whole columns. A row in the second part
            // fails.
            if (num2 < 0 && (cellRelation & CellRelation.RowRelative) == 0)
            {
                if (num4 >= 0 && (cellRelation2 & CellRelation.RowRelative) == 0)
                {
                    return false;
                }
                rangeRef = new RangeReference(-1, num - 1, cellRelation, -1, num3 - 1, cellRelation2);
                // Comparisons use the raw values, which are offsets from the base for relative
                // parts. "C:A" gives 3 > 1 and is reordered. ReorderAbsolute is used only when
                // both ends are Absolute, otherwise Reorder.
                if (num > num3)
                {
                    if (cellRelation == CellRelation.Absolute && cellRelation2 == CellRelation.Absolute)
                    {
                        rangeRef.ReorderAbsolute();
                    }
                    else
                    {
                        rangeRef.Reorder();
                    }
                }
            }
            else if (num < 0 && (cellRelation & CellRelation.ColumnRelative) == 0)
            {
                // The first part has no column, so the result is whole rows. A column in the
                // second part fails. "5:2" gives rows 4 and 1 and is reordered.
                if (num3 >= 0 && (cellRelation2 & CellRelation.ColumnRelative) == 0)
                {
                    return false;
                }
                rangeRef = new RangeReference(num2 - 1, -1, cellRelation, num4 - 1, -1, cellRelation2);
                if (num2 > num4)
                {
                    if (cellRelation == CellRelation.Absolute && cellRelation2 == CellRelation.Absolute)
                    {
                        rangeRef.ReorderAbsolute();
                    }
                    else
                    {
                        rangeRef.Reorder();
                    }
                }
            }
            else
            {
                // A full rectangle, reordered when either axis runs backwards, as in "B3:A1".
                rangeRef = new RangeReference(num2 - 1, num - 1, cellRelation, num4 - 1, num3 - 1, cellRelation2);
                if (num2 > num4 || num > num3)
                {
                    if (cellRelation == CellRelation.Absolute && cellRelation2 == CellRelation.Absolute)
                    {
                        rangeRef.ReorderAbsolute();
                    }
                    else
                    {
                        rangeRef.Reorder();
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Zero-based row 4 and column 2 give "C5".
        /// </summary>
        internal static string UnparseA1Reference(int row, int column)
        {
            return FormulaEngine.UnparseA1Column(column) + (row + 1).ToString(FormulaEngine.InvariantCultureInfo);
        }

        /// <summary>
        /// Zero-based row 4 and column 2 give "$C$5".
        /// </summary>
        internal static string UnparseA1AbsoluteReference(int row, int column)
        {
            return "$" + FormulaEngine.UnparseA1Column(column) + "$" + (row + 1).ToString(FormulaEngine.InvariantCultureInfo);
        }

        internal static string UnparseA1Reference(ref CellReference cellReference)
        {
            StringBuilder stringBuilder = StringBuilderCache.Acquire(16);
            FormulaEngine.UnparseA1Reference(ref cellReference, stringBuilder);
            return StringBuilderCache.GetStringAndRelease(stringBuilder);
        }

        public static string UnparseA1Reference(CellReference cellReference)
        {
            StringBuilder stringBuilder = StringBuilderCache.Acquire(16);
            FormulaEngine.UnparseA1Reference(ref cellReference, stringBuilder);
            return StringBuilderCache.GetStringAndRelease(stringBuilder);
        }

        internal static string UnparseR1C1Reference(ref CellReference cellReference)
        {
            StringBuilder stringBuilder = StringBuilderCache.Acquire(16);
            FormulaEngine.UnparseR1C1Reference(ref cellReference, stringBuilder);
            return StringBuilderCache.GetStringAndRelease(stringBuilder);
        }

        public static string UnparseR1C1Reference(CellReference cellReference)
        {
            StringBuilder stringBuilder = StringBuilderCache.Acquire(16);
            FormulaEngine.UnparseR1C1Reference(ref cellReference, stringBuilder);
            return StringBuilderCache.GetStringAndRelease(stringBuilder);
        }

        internal static void UnparseA1Reference(int top, int left, StringBuilder sb)
        {
            FormulaEngine.UnparseA1Column(left, sb);
            sb.Append((top + 1).ToString(FormulaEngine.InvariantCultureInfo));
        }

        /// <summary>
        /// Applies the same quoting and "source1:source2!" prefix rule as UnparseReferenceSource,
        /// written inline.
        /// </summary>
        public static void UnparseA1Reference(CellReference cellReference, StringBuilder sb, IReferenceSource source1, IReferenceSource source2 = null)
        {
            if (source1 != null)
            {
                if (Expression.IsEncodeRequired(source1.Name))
                {
                    sb.Append('\'');
                    sb.Append(source1.Name.Replace("'", "''"));
                    sb.Append('\'');
                }
                else
                {
                    sb.Append(source1.Name);
                }
                if (source2 != null)
                {
                    sb.Append(":");
                    if (Expression.IsEncodeRequired(source2.Name))
                    {
                        sb.Append('\'');
                        sb.Append(source2.Name.Replace("'", "''"));
                        sb.Append('\'');
                    }
                    else
                    {
                        sb.Append(source2.Name);
                    }
                }
                sb.Append('!');
            }
            FormulaEngine.UnparseA1Reference(ref cellReference, sb);
        }

        /// <summary>
        /// The relation decides which parts get '$'. Absolute writes "$C$5" for row 4, column 2,
        /// and leaves out any part below 0, so row -1 gives "$C". ColumnRelative gives "C$5" and
        /// RowRelative gives "$C5". Any other relation gives the plain form "C5" with no check for
        /// -1.
        /// </summary>
        internal static void UnparseA1Reference(ref CellReference cellReference, StringBuilder sb)
        {
            switch (cellReference._relation)
            {
                case CellRelation.Absolute:
                    if (cellReference._column >= 0)
                    {
                        sb.Append('$');
                        FormulaEngine.UnparseA1Column(cellReference._column, sb);
                    }
                    if (cellReference._row >= 0)
                    {
                        sb.Append('$');
                        sb.Append((cellReference._row + 1).ToString(FormulaEngine.InvariantCultureInfo));
                        return;
                    }
                    break;
                case CellRelation.ColumnRelative:
                    // In the ColumnRelative case the column is written without a negative check.
                    // Only the absolute row can be left out.
                    FormulaEngine.UnparseA1Column(cellReference._column, sb);
                    if (cellReference._row >= 0)
                    {
                        sb.Append('$');
                        sb.Append((cellReference._row + 1).ToString(FormulaEngine.InvariantCultureInfo));
                        return;
                    }
                    break;
                case CellRelation.RowRelative:
                    if (cellReference._column >= 0)
                    {
                        sb.Append('$');
                        FormulaEngine.UnparseA1Column(cellReference._column, sb);
                    }
                    sb.Append((cellReference._row + 1).ToString(FormulaEngine.InvariantCultureInfo));
                    return;
                default:
                    FormulaEngine.UnparseA1Column(cellReference._column, sb);
                    sb.Append((cellReference._row + 1).ToString(FormulaEngine.InvariantCultureInfo));
                    break;
            }
        }

        /// <summary>
        /// Writes '$' before every part whatever the relation, and leaves out any part below 0.
        /// </summary>
        internal static void UnparseA1AbsoluteReference(ref CellReference cellReference, StringBuilder sb)
        {
            if (cellReference._column >= 0)
            {
                sb.Append('$');
                FormulaEngine.UnparseA1Column(cellReference._column, sb);
            }
            if (cellReference._row >= 0)
            {
                sb.Append('$');
                sb.Append((cellReference._row + 1).ToString(FormulaEngine.InvariantCultureInfo));
            }
        }

        internal static void UnparseA1AbsoluteReference(int row, int column, StringBuilder sb)
        {
            if (column >= 0)
            {
                sb.Append('$');
                FormulaEngine.UnparseA1Column(column, sb);
            }
            if (row >= 0)
            {
                sb.Append('$');
                sb.Append((row + 1).ToString(FormulaEngine.InvariantCultureInfo));
            }
        }

        /// <summary>
        /// Zero-based bounds to text: (0,0,2,1) gives "A1:B3". A negative column gives rows only
        /// ("1:3"), and a negative row gives columns only ("A:B"), in which case row2 is not read.
        /// </summary>
        public static string UnparseA1Reference(int row, int column, int row2, int column2)
        {
            if (row >= 0)
            {
                row++;
                row2++;
                if (column >= 0)
                {
                    return FormulaEngine.UnparseA1Column(column) + row.ToString(FormulaEngine.InvariantCultureInfo) + ":" + FormulaEngine.UnparseA1Column(column2) + row2.ToString(FormulaEngine.InvariantCultureInfo);
                }
                return row.ToString(FormulaEngine.InvariantCultureInfo) + ":" + row2.ToString(FormulaEngine.InvariantCultureInfo);
            }
            else
            {
                return FormulaEngine.UnparseA1Column(column) + ":" + FormulaEngine.UnparseA1Column(column2);
            }
        }

        /// <summary>
        /// Zero-based column to letters in bijective base 26, filling a 10-character buffer from
        /// its end. Column 27 becomes 28: 27 splits into quotient 1 and remainder 1, giving 'B',
        /// then 0 gives 'A', so the result is "AB". Column 25 gives "Z". Columns below 0 produce an
        /// empty string.
        /// </summary>
        internal static string UnparseA1Column(int column)
        {
            column++;
            char[] array = new char[10];
            int num = 10;
            while (column > 0)
            {
                column--;
                int num2;
                column = MathOptimizer.DivRem(column, 26, out num2);
                array[--num] = (char)(num2 + 65);
            }
            return new string(array, num, 10 - num);
        }

        /// <summary>
        /// Same conversion as the string version, appended directly to sb.
        /// </summary>
        internal static void UnparseA1Column(int column, StringBuilder sb)
        {
            column++;
            char[] array = new char[10];
            int num = 10;
            while (column > 0)
            {
                column--;
                int num2;
                column = MathOptimizer.DivRem(column, 26, out num2);
                array[--num] = (char)(num2 + 65);
            }
            sb.Append(array, num, 10 - num);
        }

        /// <summary>
        /// Writes the R1C1 cell text with the same quoted prefix rule as the A1 writer.
        /// </summary>
        public static void UnparseR1C1Reference(CellReference cellReference, StringBuilder sb, IReferenceSource source1, IReferenceSource source2 = null)
        {
            if (source1 != null)
            {
                if (Expression.IsEncodeRequired(source1.Name))
                {
                    sb.Append('\'');
                    sb.Append(source1.Name.Replace("'", "''"));
                    sb.Append('\'');
                }
                else
                {
                    sb.Append(source1.Name);
                }
                if (source2 != null)
                {
                    sb.Append(":");
                    if (Expression.IsEncodeRequired(source2.Name))
                    {
                        sb.Append('\'');
                        sb.Append(source2.Name.Replace("'", "''"));
                        sb.Append('\'');
                    }
                    else
                    {
                        sb.Append(source2.Name);
                    }
                }
                sb.Append('!');
            }
            FormulaEngine.UnparseR1C1Reference(ref cellReference, sb);
        }

        /// <summary>
        /// Relative parts are written as bracketed offsets, with the brackets left out for zero,
        /// and absolute parts as one-based numbers. ColumnRelative writes "R5C[-1]" for row 4,
        /// column -1, and "R5C" for column 0. RowRelative writes "R[-2]C3". Relative writes
        /// "R[1]C[-1]", or "RC" when both are 0. Any other relation is treated as absolute, "R5C3",
        /// leaving out parts below 0, so row 4 alone gives "R5".
        /// </summary>
        internal static void UnparseR1C1Reference(ref CellReference cellReference, StringBuilder sb)
        {
            switch (cellReference._relation)
            {
                case CellRelation.ColumnRelative:
                    if (cellReference._row >= 0)
                    {
                        sb.Append('R');
                        sb.Append((cellReference._row + 1).ToString(FormulaEngine.InvariantCultureInfo));
                    }
                    sb.Append('C');
                    if (cellReference._column != 0)
                    {
                        sb.Append('[');
                        sb.Append(cellReference._column.ToString(FormulaEngine.InvariantCultureInfo));
                        sb.Append(']');
                        return;
                    }
                    break;
                case CellRelation.RowRelative:
                    sb.Append('R');
                    if (cellReference._row != 0)
                    {
                        sb.Append('[');
                        sb.Append(cellReference._row.ToString(FormulaEngine.InvariantCultureInfo));
                        sb.Append(']');
                    }
                    if (cellReference._column >= 0)
                    {
                        sb.Append('C');
                        sb.Append((cellReference._column + 1).ToString(FormulaEngine.InvariantCultureInfo));
                        return;
                    }
                    break;
                case CellRelation.Relative:
                    sb.Append('R');
                    if (cellReference._row != 0)
                    {
                        sb.Append('[');
                        sb.Append(cellReference._row.ToString(FormulaEngine.InvariantCultureInfo));
                        sb.Append(']');
                    }
                    sb.Append('C');
                    if (cellReference._column != 0)
                    {
                        sb.Append('[');
                        sb.Append(cellReference._column.ToString(FormulaEngine.InvariantCultureInfo));
                        sb.Append(']');
                        return;
                    }
                    break;
                default:
                    if (cellReference._row >= 0)
                    {
                        sb.Append('R');
                        sb.Append((cellReference._row + 1).ToString(FormulaEngine.InvariantCultureInfo));
                    }
                    if (cellReference._column >= 0)
                    {
                        sb.Append('C');
                        sb.Append((cellReference._column + 1).ToString(FormulaEngine.InvariantCultureInfo));
                        return;
                    }
                    break;
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static char ToUpperAsciiInvariant(char c)
        {
            if ('a' <= c && c <= 'z')
            {
                // Masking with '_' (0x5F) clears bit 0x20, which turns 'q' (0x71) into 'Q' (0x51).
                // Characters outside 'a'–'z' are returned unchanged.
                c = (char)(c & '_');
            }
            return c;
        }

        /// <summary>
        /// Skips one leading '$', reads letters until the first non-letter (which is consumed), and
        /// returns the zero-based column. "$AB7" gives 27. It returns -1 when the first character
        /// after the optional '$' is not a letter. Letter values are held in instance state, so
        /// calls on the same instance share that state.
        /// </summary>
        [SecuritySafeCritical]
        internal unsafe int ExtractA1Column(char* characters, int length)
        {
            char* ptr = characters + length;
            char c = *characters++;
            if (c == '$')
            {
                c = *characters++;
            }
            if ('A' <= c && c <= 'Z')
            {
                this._i[0] = c - 'A' + 1;
            }
            else
            {
                if ('a' > c || c > 'z')
                {
                    return -1;
                }
                this._i[0] = c - 'a' + 1;
            }
            int num = 0;
            while (characters != ptr)
            {
                char c2 = *characters++;
                if ('A' <= (c = c2) && c <= 'Z')
                {
                    int[] i = this._i;
                    int num2 = num + 1;
                    num = num2;
                    i[num2] = c - 'A' + 1;
                }
                else
                {
                    if ('a' > c || c > 'z')
                    {
                        break;
                    }
                    int[] i2 = this._i;
                    int num3 = num + 1;
                    num = num3;
                    i2[num3] = c - 'a' + 1;
                }
            }
            // Same base-26 fold as the parser: the last letter counts units, each earlier letter
            // counts 26 times more, and 1 is subtracted at the end.
            int num4 = this._i[num];
            int num5 = 26;
            while (num > 0)
            {
                num--;
                num4 += this._i[num] * num5;
                num5 *= 26;
            }
            return num4 - 1;
        }

        /// <summary>
        /// Splits text of letters followed directly by digits into a zero-based row and column.
        /// "B12" gives column 1 and row 11. Only a leading '$' is skipped, and the row characters
        /// are not validated. When there is no leading letter, both outputs are -1.
        /// </summary>
        [SecuritySafeCritical]
        internal unsafe void ExtractA1RowColumn(char* characters, int length, out int row, out int column)
        {
            char* ptr = characters + length;
            char c = *characters++;
            if (c == '$')
            {
                c = *characters++;
            }
            if ('A' <= c && c <= 'Z')
            {
                this._i[0] = c - 'A' + 1;
            }
            else
            {
                if ('a' > c || c > 'z')
                {
                    row = (column = -1);
                    return;
                }
                this._i[0] = c - 'a' + 1;
            }
            int num = 0;
            while (characters != ptr)
            {
                char c2 = *characters++;
                if ('A' <= (c = c2) && c <= 'Z')
                {
                    int[] i = this._i;
                    int num2 = num + 1;
                    num = num2;
                    i[num2] = c - 'A' + 1;
                }
                else
                {
                    if ('a' > c || c > 'z')
                    {
                        break;
                    }
                    int[] i2 = this._i;
                    int num3 = num + 1;
                    num = num3;
                    i2[num3] = c - 'a' + 1;
                }
            }
            column = this._i[num];
            int num4 = 26;
            while (num > 0)
            {
                num--;
                column += this._i[num] * num4;
                num4 *= 26;
            }
            column--;
            // c already holds the first character after the letters, which the loop consumed, so
            // the row number starts from it and continues with the remaining characters.
            row = c - '0';
            while (characters != ptr)
            {
                row = row * 10 + (*characters++ - '0');
            }
            row--;
        }

        /// <summary>
        /// Sets IsImporting until StopImporting clears it again.
        /// </summary>
        public void StartImporting()
        {
            this.IsImporting = true;
        }

        public void StopImporting()
        {
            this.IsImporting = false;
        }
    }
}
