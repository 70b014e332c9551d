/*
 * Converts between a Windows Forms ImeMode and an Ime object's enable flag, open/closed status and
 * conversion-mode bits, maps sentence modes, and pushes a string into IME composition. The nested
 * ImeModeConversion picks a per-language ImeMode table from the low 16 bits of the current input
 * language handle, and keeps, for each of several ImeModes, the conversion bits to set and to
 * clear. GetImeMode turns enable, status and conversion bits into a slot index in that table;
 * SetImeMode first enables and opens or closes the IME, then rewrites the conversion bits. The
 * sentence-mode methods act only when the IME language is ja-JP.
 */
using ImeSentenceMode = GrapeCity.Framework.Input.ImeSentenceMode;
using ConvertMode = GrapeCity.Framework.Input.ConvertMode;
using System;
using System.Collections.Generic;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Input
{
    /// <summary>
    /// IMEの状態を必要最低限取得/セットするクラスです
    /// </summary>
    internal class ImeHelper
    {
        /// <summary>
        /// Holds the per-language ImeMode tables, indexed by the constants below, plus a set/clear
        /// bit pair per ImeMode that SetImeMode applies.
        /// </summary>
        private class ImeModeConversion
        {
            /// <summary>
            /// Each language table has ten entries, one per index constant from NotAvailable (0) to
            /// ImeAlphaHalf (9), and the trailing comments name the slot; here direct input and
            /// closed both give Off, and both hiragana slots give Hiragana.
            /// </summary>
            public readonly static System.Windows.Forms.ImeMode[] JapaneseTable = 
                new System.Windows.Forms.ImeMode[] { System.Windows.Forms.ImeMode.Inherit, //ImeNotAvailable 
                                                     System.Windows.Forms.ImeMode.Disable,   //ImeDisabled
                                                     System.Windows.Forms.ImeMode.Off,      //ImeDirectInput
                                                     System.Windows.Forms.ImeMode.Off,      //ImeClosed
                                                     System.Windows.Forms.ImeMode.Hiragana, //ImeNativeInput
                                                     System.Windows.Forms.ImeMode.Hiragana, //Hiragana
                                                     System.Windows.Forms.ImeMode.Katakana, //Katakana
                                                     System.Windows.Forms.ImeMode.KatakanaHalf, //KatakanaHalf
                                                     System.Windows.Forms.ImeMode.AlphaFull, //AlphaFull
                                                     System.Windows.Forms.ImeMode.Alpha };  //Alpha
            /// <summary>
            /// The kana slots fall back to Hangul forms: full-width for slots 4 and 6, half-width
            /// Hangul for 5 and 7, while direct input and closed both give Alpha.
            /// </summary>
            public readonly static System.Windows.Forms.ImeMode[] KoreanTable =
                new System.Windows.Forms.ImeMode[] { System.Windows.Forms.ImeMode.Inherit, //ImeNotAvailable 
                                                     System.Windows.Forms.ImeMode.Disable,   //ImeDisabled
                                                     System.Windows.Forms.ImeMode.Alpha,      //ImeDirectInput
                                                     System.Windows.Forms.ImeMode.Alpha,      //ImeClosed
                                                     System.Windows.Forms.ImeMode.HangulFull,    //ImeNativeInput
                                                     System.Windows.Forms.ImeMode.Hangul,    //Hiragana
                                                     System.Windows.Forms.ImeMode.HangulFull,    //Katakana
                                                     System.Windows.Forms.ImeMode.Hangul,    //KatakanaHalf
                                                     System.Windows.Forms.ImeMode.AlphaFull, //AlphaFull
                                                     System.Windows.Forms.ImeMode.Alpha };  //Alpha
            /// <summary>
            /// Only on and off are told apart here: every native slot gives On, both alphanumeric
            /// slots give Off, and the closed slot gives Close.
            /// </summary>
            public readonly static System.Windows.Forms.ImeMode[] ChineseTable =
                new System.Windows.Forms.ImeMode[] { System.Windows.Forms.ImeMode.Inherit, //ImeNotAvailable 
                                                     System.Windows.Forms.ImeMode.Disable,   //ImeDisabled
                                                     System.Windows.Forms.ImeMode.Off,      //ImeDirectInput
                                                     System.Windows.Forms.ImeMode.Close,      //ImeClosed
                                                     System.Windows.Forms.ImeMode.On,    //ImeNativeInput
                                                     System.Windows.Forms.ImeMode.On,    //Hiragana
                                                     System.Windows.Forms.ImeMode.On,    //Katakana
                                                     System.Windows.Forms.ImeMode.On,    //KatakanaHalf
                                                     System.Windows.Forms.ImeMode.Off, //AlphaFull
                                                     System.Windows.Forms.ImeMode.Off };  //Alpha
            /// <summary>
            /// Empty and used as a marker: callers compare the table reference with it and return
            /// before indexing, since any index into it would throw.
            /// </summary>
            public readonly static System.Windows.Forms.ImeMode[] UnsupportedTable =
                new System.Windows.Forms.ImeMode[0];

            /// <summary>
            /// ImeNativeInput and ImeNativeFullHiragana share index 4, so the generic native slot
            /// and the full-width hiragana slot are the same entry.
            /// </summary>
            public const int NotAvailable = 0;
            public const int ImeDisabled = 1;
            public const int ImeDirectInput = 2;
            public const int ImeClosed = 3;
            public const int ImeNativeInput = 4;
            public const int ImeNativeFullHiragana = 4;
            public const int ImeNativeHalfHiragana = 5;
            public const int ImeNativeFullKatakana = 6;
            public const int ImeNativeHalfKatakana = 7;
            public const int ImeAlphaFull = 8;
            public const int ImeAlphaHalf = 9;

            public static System.Windows.Forms.ImeMode[] InputLanguageTable
            {
                get
                {
                    // Only the low 16 bits of the handle are compared, and every read recomputes
                    // the choice, so the table follows the input language at the moment of the
                    // call; for example a low word of 0x411 yields JapaneseTable whatever the
                    // higher bits hold.
                    switch (System.Windows.Forms.InputLanguage.CurrentInputLanguage.Handle.ToInt64() & 0xFFFF)
                    {
                        case 0x404: 
                        case 0x804:
                        case 0xC04: 
                        case 0x1004:
                        case 0x1404:
                            return ChineseTable;

                        case 0x412: 
                        case 0x812:
                            return KoreanTable;

                        case 0x411:
                            return JapaneseTable;

                        default:
                            return UnsupportedTable;
                    }
                }
            }

            /// <summary>
            /// Built on the first read of ImeModeConversionBits and then reused for every later
            /// call.
            /// </summary>
            private static Dictionary<System.Windows.Forms.ImeMode, ImeModeConversion> _imeModeConversionBits;
            public static Dictionary<System.Windows.Forms.ImeMode, ImeModeConversion> ImeModeConversionBits
            {
                get
                {
                    if (_imeModeConversionBits == null)
                    {
                        _imeModeConversionBits = new Dictionary<System.Windows.Forms.ImeMode, ImeModeConversion>();
                        // Each entry is (bits to set, bits to clear): Hiragana sets Native and
                        // FullShape and clears Katakana, while Alpha sets Alphanumeric and clears
                        // Native, Katakana and FullShape.
                        _imeModeConversionBits.Add(System.Windows.Forms.ImeMode.Hiragana, new ImeModeConversion(Ime.ImeConversionMode.Native | Ime.ImeConversionMode.FullShape, Ime.ImeConversionMode.Katakana));
                        _imeModeConversionBits.Add(System.Windows.Forms.ImeMode.Katakana, new ImeModeConversion(Ime.ImeConversionMode.Native | Ime.ImeConversionMode.Katakana | Ime.ImeConversionMode.FullShape, Ime.ImeConversionMode.Alphanumeric));
                        _imeModeConversionBits.Add(System.Windows.Forms.ImeMode.KatakanaHalf, new ImeModeConversion(Ime.ImeConversionMode.Language, Ime.ImeConversionMode.FullShape));
                        _imeModeConversionBits.Add(System.Windows.Forms.ImeMode.AlphaFull, new ImeModeConversion(Ime.ImeConversionMode.FullShape, Ime.ImeConversionMode.Language));
                        _imeModeConversionBits.Add(System.Windows.Forms.ImeMode.Alpha, new ImeModeConversion(Ime.ImeConversionMode.Alphanumeric, Ime.ImeConversionMode.Native | Ime.ImeConversionMode.Katakana | Ime.ImeConversionMode.FullShape));
                        _imeModeConversionBits.Add(System.Windows.Forms.ImeMode.HangulFull, new ImeModeConversion(Ime.ImeConversionMode.Native | Ime.ImeConversionMode.FullShape, Ime.ImeConversionMode.Alphanumeric));
                        _imeModeConversionBits.Add(System.Windows.Forms.ImeMode.Hangul, new ImeModeConversion(Ime.ImeConversionMode.Native, Ime.ImeConversionMode.FullShape));
                    }
                    return _imeModeConversionBits;
                }
            }

            /// <summary>
            /// SetImeMode applies these as (current | SetBits) &amp; ~ClearBits, so a bit present
            /// in both ends up cleared.
            /// </summary>
            public readonly Ime.ImeConversionMode SetBits;
            public readonly Ime.ImeConversionMode ClearBits;
            /// <summary>
            /// Private, so the only instances are the ones built into ImeModeConversionBits.
            /// </summary>
            private ImeModeConversion(Ime.ImeConversionMode setBits, Ime.ImeConversionMode clearBits)
            {
                SetBits = setBits;
                ClearBits = clearBits;
            }
        }

        /// <summary>
        /// Checks run in order: an unsupported language gives NoControl, a disabled IME gives the
        /// ImeDisabled slot, a closed IME gives the ImeClosed slot, and only an enabled, open IME
        /// has its conversion bits decoded. Example with the Japanese table: Native|Katakana
        /// without FullShape picks index 7, KatakanaHalf.
        /// </summary>
        public static System.Windows.Forms.ImeMode GetImeMode(Ime ime)
        {
            System.Windows.Forms.ImeMode[] tableForCurrentLanguage = ImeModeConversion.InputLanguageTable;
            if (tableForCurrentLanguage == ImeModeConversion.UnsupportedTable)
                return System.Windows.Forms.ImeMode.NoControl;

            if (ime.Enable == false)
                return tableForCurrentLanguage[ImeModeConversion.ImeDisabled];
            if (ime.StatusWindow.Status == Ime.ImeStatus.Off)
                return tableForCurrentLanguage[ImeModeConversion.ImeClosed];

            Ime.ImeConversionMode conversionMode = ime.StatusWindow.ConversionMode;
            // Native chooses between the kana slots and the alphanumeric slots; inside Native,
            // Katakana chooses katakana over hiragana, and FullShape then chooses full or half
            // width.
            if (0 != (conversionMode & Ime.ImeConversionMode.Native))
            {
                if (0 != (conversionMode & Ime.ImeConversionMode.Katakana))
                    return tableForCurrentLanguage[0 != (conversionMode & Ime.ImeConversionMode.FullShape) ? ImeModeConversion.ImeNativeFullKatakana : ImeModeConversion.ImeNativeHalfKatakana];
                // Native without Katakana gives full-width hiragana when FullShape is set, and
                // half-width hiragana otherwise. With the Japanese table both results are Hiragana.
                return tableForCurrentLanguage[ 0 != (conversionMode & Ime.ImeConversionMode.FullShape) ? ImeModeConversion.ImeNativeFullHiragana : ImeModeConversion.ImeNativeHalfHiragana];
            }
            // Without Native only FullShape matters, so Katakana is ignored; for example FullShape
            // alone picks index 8, AlphaFull in the Japanese table.
            return tableForCurrentLanguage[0 != (conversionMode & Ime.ImeConversionMode.FullShape) ? ImeModeConversion.ImeAlphaFull : ImeModeConversion.ImeAlphaHalf];
        }

        /// <summary>
        /// Works in three stages: set the enable flag and open or close the IME, resolve On, Off
        /// and Close into a concrete mode or an early close, then apply the set/clear conversion
        /// bits. NoControl and Inherit change nothing, nor does any call made under an unsupported
        /// input language.
        /// </summary>
        public static void SetImeMode(Ime ime, System.Windows.Forms.ImeMode imeMode)
        {
            // ImeMode.NoControl || ImeMode.Inherit
            if (imeMode == System.Windows.Forms.ImeMode.NoControl || imeMode == System.Windows.Forms.ImeMode.Inherit)
                return;

            if (ImeModeConversion.InputLanguageTable == ImeModeConversion.UnsupportedTable)
                return;

            // Every mode except Disable enables the IME and opens it if closed, so Off or Close
            // first opens the IME and may close it again in the switch below.
            bool imeEnable = imeMode != System.Windows.Forms.ImeMode.Disable;
            ime.Enable = imeEnable;
            if (imeEnable)
            {
                if (ime.StatusWindow.Status == Ime.ImeStatus.Off)
                    ime.StatusWindow.Status = Ime.ImeStatus.On;
            }
            else
            {
                // Disabling also closes an IME that was open.
                if (ime.StatusWindow.Status == Ime.ImeStatus.On)
                    ime.StatusWindow.Status = Ime.ImeStatus.Off;
            }

            switch (imeMode)
            {
                case System.Windows.Forms.ImeMode.NoControl:
                // Disable stops here after the IME has been disabled and closed, leaving the
                // conversion bits as they were.
                case System.Windows.Forms.ImeMode.Disable:
                    return;
                // On is handled as Hiragana, so it sets Native and FullShape and clears Katakana.
                case System.Windows.Forms.ImeMode.On:
                    imeMode = System.Windows.Forms.ImeMode.Hiragana;
                    break;
                case System.Windows.Forms.ImeMode.Off:
                    // Under the Japanese table Off just closes the IME; under the Korean or
                    // Chinese table the IME stays open and switches to alphanumeric input through
                    // the Alpha bits.
                    if (ImeModeConversion.InputLanguageTable == ImeModeConversion.JapaneseTable)
                    {
                        ime.StatusWindow.Status = Ime.ImeStatus.Off;
                        return;
                    }
                    imeMode = System.Windows.Forms.ImeMode.Alpha;
                    break;
                case System.Windows.Forms.ImeMode.Close:
                    // Close closes the IME except under the Korean table, where the IME stays open
                    // in Alpha mode instead.
                    if (ImeModeConversion.InputLanguageTable != ImeModeConversion.KoreanTable)
                    {
                        ime.StatusWindow.Status = Ime.ImeStatus.Off;
                        return;
                    }
                    imeMode = System.Windows.Forms.ImeMode.Alpha;
                    break;
            }

            // A mode with no entry keeps only the enable and open changes made above. Bits that
            // neither list names are kept; for example Native|Katakana|FullShape set to Hiragana
            // becomes Native|FullShape.
            if (ImeModeConversion.ImeModeConversionBits.ContainsKey(imeMode) == true)
            {
                ImeModeConversion bits = ImeModeConversion.ImeModeConversionBits[imeMode];
                ime.StatusWindow.ConversionMode = (ime.StatusWindow.ConversionMode | bits.SetBits) & ~bits.ClearBits;
            }
        }

        public static void SetImeSentenceMode(Ime ime, ImeSentenceMode sentenceMode)
        {
            // Only a ja-JP IME is changed; the four sentence modes map one-to-one onto IME
            // sentence modes, and any other value leaves the IME sentence mode as it is.
            if (ime.Language.Culture.Name != "ja-JP")
                return;

            switch (sentenceMode)
            {
                case ImeSentenceMode.Normal:
                    ime.StatusWindow.SentenceMode = Ime.ImeSentenceMode.PhrasePredict;
                    break;
                case ImeSentenceMode.BiasForNames:
                    ime.StatusWindow.SentenceMode = Ime.ImeSentenceMode.PluralClause;
                    break;
                case ImeSentenceMode.BiasForSpeech:
                    ime.StatusWindow.SentenceMode = Ime.ImeSentenceMode.Conversation;
                    break;
                case ImeSentenceMode.Direct:
                    ime.StatusWindow.SentenceMode = Ime.ImeSentenceMode.None;
                    break;
            }
        }

        public static ImeSentenceMode GetImeSentenceMode(Ime ime)
        {
            // The inverse of SetImeSentenceMode: a non-ja-JP IME, or an IME sentence mode outside
            // the four mapped ones, reports NoControl.
            if (ime.Language.Culture.Name != "ja-JP")
                return ImeSentenceMode.NoControl;

            switch (ime.StatusWindow.SentenceMode)
            {
                case Ime.ImeSentenceMode.PhrasePredict:
                    return ImeSentenceMode.Normal;
                    
                case Ime.ImeSentenceMode.PluralClause:
                    return ImeSentenceMode.BiasForNames;

                case Ime.ImeSentenceMode.Conversation:
                    return ImeSentenceMode.BiasForSpeech;

                case Ime.ImeSentenceMode.None:
                    return ImeSentenceMode.Direct;
            }
            return ImeSentenceMode.NoControl;
        }

        public static void Convert(Ime ime, string convertString, ConvertMode mode)
        {
            // Nothing happens for a null or empty string or while the IME is closed.
            if (convertString == null || convertString == string.Empty)
                return;

            if (ime.StatusWindow.Status == Ime.ImeStatus.On)
            {
                // Every mode cancels any pending composition before placing the new string, so the
                // old text is dropped; ShowCandidate and FirstInCandidate also convert it, and
                // ShowCandidate then shows the first candidate window and selects its first entry.
                switch (mode)
                {
                    case ConvertMode.NoCandidate:
                        ime.CompositionWindow.Cancel();
                        ime.CompositionWindow.String = convertString;
                        break;

                    case ConvertMode.ShowCandidate:
                        ime.CompositionWindow.Cancel();
                        ime.CompositionWindow.String = convertString;
                        ime.CompositionWindow.Convert();
                        ime.CandidateWindows[0].Show();
                        ime.CandidateWindows[0].SelectedCandidateIndex = 0;
                        break;

                    case ConvertMode.FirstInCandidate:
                        ime.CompositionWindow.Cancel();
                        ime.CompositionWindow.String = convertString;
                        ime.CompositionWindow.Convert();
                        break;
                }
            }
        }
    }
}
