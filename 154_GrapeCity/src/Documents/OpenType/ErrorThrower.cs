/*
 * Turns font-parsing and text-layout failures into exceptions. Each internal method picks one
 * message from the shared localized Strings class and throws a plain System.Exception with it.
 * Fixed messages go straight to Throw, while messages that take the caller's values first pass
 * through one of the private ThrowFormat overloads. None of the methods return normally, yet all
 * are declared void, so the C# compiler cannot see that control stops at a call. Callers still
 * need a return or throw after the call wherever a return value or definite assignment would
 * otherwise be demanded. The class keeps no fields, so calls do not depend on each other or on any
 * order.
 */
using System;

namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// Only the base Exception type is ever raised here, so a catch that wants to handle these
    /// errors must catch Exception itself and can tell them apart only by the Message text taken
    /// from the Strings resource.
    /// </summary>
    static internal class ErrorThrower
    {
        /// <summary>
        /// The fixed-message methods pass the resource text unchanged to Throw, so any braces in
        /// that text are kept literally rather than treated as format placeholders.
        /// </summary>
        internal static void ThrowError01()
        {
            Throw(GrapeCity.Documents.Common.Localization.Strings.BadCompressionMethod);
        }

        internal static void ThrowError02()
        {
            Throw(GrapeCity.Documents.Common.Localization.Strings.BalancingRequiresBothMaxDimensions);
        }

        internal static void ThrowError03()
        {
            Throw(GrapeCity.Documents.Common.Localization.Strings.CallToMissingSubr);
        }

        internal static void ThrowError04()
        {
            Throw(GrapeCity.Documents.Common.Localization.Strings.CffStackIsEmpty);
        }

        /// <summary>
        /// Both ints are boxed and handed to string.Format in order. For example, a call with 5 and
        /// 3 puts "5" wherever the resource text has {0} and "3" wherever it has {1}.
        /// </summary>
        internal static void ThrowErrorIntPair01(int first, int second)
        {
            ThrowFormat(GrapeCity.Documents.Common.Localization.Strings.CffStackIndexOutOfRange, first, second);
        }

        /// <summary>
        /// The int is formatted with the current culture's number rules, so a negative value keeps
        /// its minus sign in the message.
        /// </summary>
        internal static void ThrowErrorInt01(int value)
        {
            ThrowFormat(GrapeCity.Documents.Common.Localization.Strings.CffStackOverflow, value);
        }

        internal static void ThrowErrorInt02(int value)
        {
            ThrowFormat(GrapeCity.Documents.Common.Localization.Strings.CffSubrNestingOverflow, value);
        }

        internal static void ThrowError05()
        {
            Throw(GrapeCity.Documents.Common.Localization.Strings.CorruptedDataInInputStream);
        }

        internal static void ThrowError06()
        {
            Throw(GrapeCity.Documents.Common.Localization.Strings.CorruptedUCDFile);
        }

        internal static void ThrowError07()
        {
            Throw(GrapeCity.Documents.Common.Localization.Strings.CycledContoursInGlyf);
        }

        internal static void ThrowError08()
        {
            Throw(GrapeCity.Documents.Common.Localization.Strings.EmptyFolderName);
        }

        internal static void ThrowError09()
        {
            Throw(GrapeCity.Documents.Common.Localization.Strings.EmptyFontFileName);
        }

        internal static void ThrowError10()
        {
            Throw(GrapeCity.Documents.Common.Localization.Strings.EmptyFontPath);
        }

        /// <summary>
        /// When text is null, string.Format renders that argument as empty text, so the exception
        /// is still thrown with the rest of the message intact.
        /// </summary>
        internal static void ThrowErrorText01(string text)
        {
            ThrowFormat(GrapeCity.Documents.Common.Localization.Strings.FontNameNotFound, text);
        }

        internal static void ThrowErrorIntPair02(int first, int second)
        {
            ThrowFormat(GrapeCity.Documents.Common.Localization.Strings.InconsistentCffIndices, first, second);
        }

        internal static void ThrowErrorIntPair03(int first, int second)
        {
            ThrowFormat(GrapeCity.Documents.Common.Localization.Strings.InconsistentCoverageGlyphCount, first, second);
        }

        internal static void ThrowErrorInt03(int value)
        {
            ThrowFormat(GrapeCity.Documents.Common.Localization.Strings.IncorrectDTImageDataFormat, value);
        }

        internal static void ThrowError11()
        {
            Throw(GrapeCity.Documents.Common.Localization.Strings.IncorrectFontSizeInTextFormat);
        }

        internal static void ThrowErrorInt04(int value)
        {
            ThrowFormat(GrapeCity.Documents.Common.Localization.Strings.IncorrectLCIndexFormat, value);
        }

        internal static void ThrowErrorInt05(int value)
        {
            ThrowFormat(GrapeCity.Documents.Common.Localization.Strings.IncorrectLookupType, value);
        }

        internal static void ThrowErrorInt06(int value)
        {
            ThrowFormat(GrapeCity.Documents.Common.Localization.Strings.IncorrectPosFormat, value);
        }

        internal static void ThrowError12()
        {
            Throw(GrapeCity.Documents.Common.Localization.Strings.IncorrectType1FontProgram);
        }

        internal static void ThrowErrorInt07(int value)
        {
            ThrowFormat(GrapeCity.Documents.Common.Localization.Strings.InsufficientSizeOfInputStream, value);
        }

        internal static void ThrowErrorText02(string text)
        {
            ThrowFormat(GrapeCity.Documents.Common.Localization.Strings.MissingRequiredFontTable, text);
        }

        internal static void ThrowError13()
        {
            Throw(GrapeCity.Documents.Common.Localization.Strings.NoBinaryDataForFloatOperand);
        }

        internal static void ThrowError14()
        {
            Throw(GrapeCity.Documents.Common.Localization.Strings.NoCffTableInFont);
        }

        internal static void ThrowErrorInt08(int value)
        {
            ThrowFormat(GrapeCity.Documents.Common.Localization.Strings.NoCffValue, value);
        }

        internal static void ThrowError15()
        {
            Throw(GrapeCity.Documents.Common.Localization.Strings.NoFDArrayInCff2Font);
        }

        internal static void ThrowError16()
        {
            Throw(GrapeCity.Documents.Common.Localization.Strings.NoGlyphsInCff2Font);
        }

        internal static void ThrowErrorText03(string text)
        {
            ThrowFormat(GrapeCity.Documents.Common.Localization.Strings.NoGlyphsInCffFont, text);
        }

        /// <summary>
        /// An enum argument is written through its ToString, which gives the member name for a
        /// defined value and the plain number for an undefined one.
        /// </summary>
        internal static void ThrowDictOperatorError01(GrapeCity.Documents.Text.CffTable.DictOperator op)
        {
            ThrowFormat(GrapeCity.Documents.Common.Localization.Strings.NoOperatorInDict, op);
        }

        /// <summary>
        /// This method and the next two share the NotEnoughCSOperands message but take different
        /// operator enum types. Across all three, the operator fills {0}, the expected count fills
        /// {1} and the actual count fills {2}.
        /// </summary>
        internal static void ThrowCharStringError(GrapeCity.Documents.Text.CffTable.CharString.CharStringCommand op, int expected, int actual)
        {
            ThrowFormat(GrapeCity.Documents.Common.Localization.Strings.NotEnoughCSOperands, op, expected, actual);
        }

        internal static void ThrowFontChunkError(CffFont.CharString2.CharStringOperator op, int expected, int actual)
        {
            ThrowFormat(GrapeCity.Documents.Common.Localization.Strings.NotEnoughCSOperands, op, expected, actual);
        }

        internal static void ThrowType1TokenError(GrapeCity.Documents.Text.Type1Font.Type1CharString.Type1Token op, int expected, int actual)
        {
            ThrowFormat(GrapeCity.Documents.Common.Localization.Strings.NotEnoughCSOperands, op, expected, actual);
        }

        /// <summary>
        /// This method and ThrowDictOperatorError02 share the NotEnoughDictOperands text but take
        /// different DictOperator types. The argument order is operator, expected count, then
        /// actual count.
        /// </summary>
        internal static void ThrowCffDictOperatorError01(CffFont.DictOperator op, int expected, int actual)
        {
            ThrowFormat(GrapeCity.Documents.Common.Localization.Strings.NotEnoughDictOperands, op, expected, actual);
        }

        internal static void ThrowDictOperatorError02(GrapeCity.Documents.Text.CffTable.DictOperator op, int expected, int actual)
        {
            ThrowFormat(GrapeCity.Documents.Common.Localization.Strings.NotEnoughDictOperands, op, expected, actual);
        }

        internal static void ThrowError17()
        {
            Throw(GrapeCity.Documents.Common.Localization.Strings.ObjectRectsNeedBothMaxDimensions);
        }

        internal static void ThrowError18()
        {
            Throw(GrapeCity.Documents.Common.Localization.Strings.OperandHasNoIntValue);
        }

        internal static void ThrowError19()
        {
            Throw(GrapeCity.Documents.Common.Localization.Strings.OutOfBoundsSubr);
        }

        /// <summary>
        /// Whatever string.Format produces for the error object ends up in the message: its
        /// ToString result, or empty text when it is null.
        /// </summary>
        internal static void ThrowPsError(GrapeCity.Documents.PostScript.PsError error)
        {
            ThrowFormat(GrapeCity.Documents.Common.Localization.Strings.PostScriptError, error);
        }

        internal static void ThrowError20()
        {
            Throw(GrapeCity.Documents.Common.Localization.Strings.RequiredNearAlignment);
        }

        /// <summary>
        /// This is the only method mixing a string with two ints. The text fills {0} and the two
        /// numbers fill {1} and {2}, passed through the three-argument ThrowFormat.
        /// </summary>
        internal static void ThrowErrorTextIntPair(string text, int first, int second)
        {
            ThrowFormat(GrapeCity.Documents.Common.Localization.Strings.SameFontDifferentRevision, text, first, second);
        }

        internal static void ThrowError21()
        {
            Throw(GrapeCity.Documents.Common.Localization.Strings.SameRestLayout);
        }

        internal static void ThrowError22()
        {
            Throw(GrapeCity.Documents.Common.Localization.Strings.SplitRequiresNearAlignment);
        }

        internal static void ThrowError23()
        {
            Throw(GrapeCity.Documents.Common.Localization.Strings.SplitAndBalanceRequiresWrap);
        }

        internal static void ThrowError24()
        {
            Throw(GrapeCity.Documents.Common.Localization.Strings.SurrogateInUTF32);
        }

        internal static void ThrowError25()
        {
            Throw(GrapeCity.Documents.Common.Localization.Strings.TextFormatWithoutFont);
        }

        internal static void ThrowErrorInt09(int value)
        {
            ThrowFormat(GrapeCity.Documents.Common.Localization.Strings.UnknownCff2DictOperator, value);
        }

        internal static void ThrowErrorInt10(int value)
        {
            ThrowFormat(GrapeCity.Documents.Common.Localization.Strings.UnknownCffDictOperator, value);
        }

        internal static void ThrowErrorInt11(int value)
        {
            ThrowFormat(GrapeCity.Documents.Common.Localization.Strings.UnknownCharstringOperator, value);
        }

        internal static void ThrowErrorInt12(int value)
        {
            ThrowFormat(GrapeCity.Documents.Common.Localization.Strings.UnknownFontCacheFormat, value);
        }

        internal static void ThrowErrorInt13(int value)
        {
            ThrowFormat(GrapeCity.Documents.Common.Localization.Strings.UnknownFontIndexFormat, value);
        }

        internal static void ThrowErrorText04(string text)
        {
            ThrowFormat(GrapeCity.Documents.Common.Localization.Strings.UnorderedSurrogates, text);
        }

        internal static void ThrowErrorInt14(int value)
        {
            ThrowFormat(GrapeCity.Documents.Common.Localization.Strings.UnrecognizedCmapSubtable, value);
        }

        /// <summary>
        /// A uint is formatted as an unsigned decimal unless the resource's placeholder carries its
        /// own format specifier. For example, 65536 appears as "65536", not as a negative number or
        /// in hex.
        /// </summary>
        internal static void ThrowErrorUInt01(uint value)
        {
            ThrowFormat(GrapeCity.Documents.Common.Localization.Strings.UnrecognizedSfntVersion, value);
        }

        internal static void ThrowErrorInt15(int value)
        {
            ThrowFormat(GrapeCity.Documents.Common.Localization.Strings.UnsupportedCharstringType, value);
        }

        /// <summary>
        /// This takes uint like ThrowErrorUInt01, so values above int.MaxValue print as large
        /// positive decimals.
        /// </summary>
        internal static void ThrowErrorUInt02(uint value)
        {
            ThrowFormat(GrapeCity.Documents.Common.Localization.Strings.UnsupportedMaxpVersion, value);
        }

        internal static void ThrowError26()
        {
            Throw(GrapeCity.Documents.Common.Localization.Strings.Woff2Unsupported);
        }

        internal static void ThrowError27()
        {
            Throw(GrapeCity.Documents.Common.Localization.Strings.WrapRequired);
        }

        internal static void ThrowError28()
        {
            Throw(GrapeCity.Documents.Common.Localization.Strings.WrongScaleFactor);
        }

        /// <summary>
        /// string.Format uses the current culture for numbers. If the resource text referenced a
        /// placeholder index past the arguments given, string.Format would raise a FormatException
        /// before the intended Exception is created.
        /// </summary>
        static private void ThrowFormat(string format, object a)
        {
            throw new Exception(string.Format(format, a));
        }

        /// <summary>
        /// This behaves like the one-argument overload, with a filling {0} and b filling {1}.
        /// </summary>
        static private void ThrowFormat(string format, object a, object b)
        {
            throw new Exception(string.Format(format, a, b));
        }

        /// <summary>
        /// The three-argument form serves the operand-count and revision messages, where the second
        /// and third values are ints boxed to object.
        /// </summary>
        static private void ThrowFormat(string format, object a, object b, object c)
        {
            throw new Exception(string.Format(format, a, b, c));
        }

        /// <summary>
        /// The message is used as given with no formatting pass, so it is the direct base for every
        /// zero-argument method above.
        /// </summary>
        static private void Throw(string message)
        {
            throw new Exception(message);
        }
    }
}
