/*
 * Translates between the Windows Forms ImeMode and ImeSentenceMode values and the open status,
 * enable flag, conversion flags and sentence mode of an Ime object, and pushes a given string into
 * its composition window. The nested ImeModeMapping picks a ten-entry ImeMode table from the
 * current input language. GetImeMode reads the IME state and returns one entry of that table.
 * SetImeMode goes the other way: it enables and opens or closes the IME, then adds and removes
 * conversion flags taken from a lazily built map. For input languages outside the listed Chinese,
 * Korean and Japanese ones, GetImeMode reports NoControl and SetImeMode changes nothing.
 */
using System;
using System.Windows.Forms;
using C1.Win.Input.GrapeCity.Framework.Input;

namespace C1.Win.Input.GrapeCity.Framework.Input
{
    internal class ImeHelper
    {
        /// <summary>
        /// Holds the index constants used to read the per-language tables. Each instance holds a
        /// pair of flag masks, which SetImeMode ORs into the conversion mode and then masks out.
        /// </summary>
        class ImeModeMapping
        {
            /// <summary>
            /// Each constant is an index into the three ten-entry tables below. Hiragana and
            /// FullShapeHiragana share index 4, so either name reads the same entry.
            /// </summary>
            public const int Default = 0;
            public const int Disabled = 1;
            public const int Off = 2;
            public const int Closed = 3;
            public const int Hiragana = 4;
            public const int FullShapeHiragana = 4;
            public const int KatakanaFullShape = 5;
            public const int Katakana = 6;
            public const int FullShape = 7;
            public const int Alphanumeric = 8;
            public const int HalfAlphanumeric = 9;

            /// <summary>
            /// The tables are read only by index and compared by reference, so their order must
            /// stay aligned with the constants above. For example, JapaneseModes[7] is
            /// KatakanaHalf, which GetImeMode returns for a native, katakana, half-shape conversion
            /// mode.
            /// </summary>
            public static readonly ImeMode[] ChineseModes = new ImeMode[] { ImeMode.Inherit, ImeMode.Disable, ImeMode.Off, ImeMode.Close, ImeMode.On, ImeMode.On, ImeMode.On, ImeMode.On, ImeMode.Off, ImeMode.Off };
            public static readonly ImeMode[] JapaneseModes = new ImeMode[] { ImeMode.Inherit, ImeMode.Disable, ImeMode.Off, ImeMode.Off, ImeMode.Hiragana, ImeMode.Hiragana, ImeMode.Katakana, ImeMode.KatakanaHalf, ImeMode.AlphaFull, ImeMode.Alpha };
            public static readonly ImeMode[] KoreanModes = new ImeMode[] { ImeMode.Inherit, ImeMode.Disable, ImeMode.Alpha, ImeMode.Alpha, ImeMode.HangulFull, ImeMode.Hangul, ImeMode.HangulFull, ImeMode.Hangul, ImeMode.AlphaFull, ImeMode.Alpha };
            /// <summary>
            /// Returned for unsupported languages; callers test for it by reference rather than by
            /// length.
            /// </summary>
            public static readonly ImeMode[] EmptyModes = new ImeMode[] { };
            private static System.Collections.Generic.Dictionary<ImeMode, ImeModeMapping> s_map;
            public readonly Ime.ImeConversionMode SetFlags;
            public readonly Ime.ImeConversionMode ClearFlags;

            public static ImeMode[] ModesForLanguage
            {
                get
                {
                    // The low 16 bits of the input language handle are its language identifier,
                    // which the cases below compare against.
                    int lcid = (int)InputLanguage.CurrentInputLanguage.Handle & 0xffff;
                    switch (lcid)
                    {
                        case 1028: // Chinese, Traditional 
                        case 2052: // Chinese, Simple 
                        case 3076: // Chinese, HongKong 
                        case 4100: // Chinese, Singapore 
                        case 5124: // Chinese, Macao 
                            return ChineseModes;
                        case 1042: // Korean, Korean letters 
                        case 2066: // Korean, Johab 
                            return KoreanModes;
                        case 1041: // Japanese 
                            return JapaneseModes;
                    }
                    return EmptyModes;
                }
            }

            public static System.Collections.Generic.Dictionary<ImeMode, ImeModeMapping> ModeMappings
            {
                get
                {
                    // Built on first access and reused afterwards. A mode with no entry here leads
                    // SetImeMode to make no flag change.
                    if (s_map == null)
                    {
                        s_map = new System.Collections.Generic.Dictionary<ImeMode, ImeModeMapping>();
                        s_map.Add(ImeMode.Hiragana, new ImeModeMapping(Ime.ImeConversionMode.Native | Ime.ImeConversionMode.FullShape, Ime.ImeConversionMode.Katakana));
                        s_map.Add(ImeMode.Katakana, new ImeModeMapping(Ime.ImeConversionMode.Native | Ime.ImeConversionMode.Katakana | Ime.ImeConversionMode.FullShape, Ime.ImeConversionMode.Alphanumeric));
                        s_map.Add(ImeMode.KatakanaHalf, new ImeModeMapping(Ime.ImeConversionMode.Language, Ime.ImeConversionMode.FullShape));
                        s_map.Add(ImeMode.AlphaFull, new ImeModeMapping(Ime.ImeConversionMode.FullShape, Ime.ImeConversionMode.Language));
                        // Alpha adds Alphanumeric and removes the native, katakana and full-shape
                        // bits, leaving any other bits untouched.
                        s_map.Add(ImeMode.Alpha, new ImeModeMapping(Ime.ImeConversionMode.Alphanumeric, Ime.ImeConversionMode.Native | Ime.ImeConversionMode.Katakana | Ime.ImeConversionMode.FullShape));
                        s_map.Add(ImeMode.HangulFull, new ImeModeMapping(Ime.ImeConversionMode.Native | Ime.ImeConversionMode.FullShape, Ime.ImeConversionMode.Alphanumeric));
                        s_map.Add(ImeMode.Hangul, new ImeModeMapping(Ime.ImeConversionMode.Native, Ime.ImeConversionMode.FullShape));
                    }
                    return s_map;
                }
            }

            /// <summary>
            /// Private, so only ModeMappings creates instances.
            /// </summary>
            ImeModeMapping(Ime.ImeConversionMode setFlags, Ime.ImeConversionMode clearFlags)
            {
                this.SetFlags = setFlags;
                this.ClearFlags = clearFlags;
            }
        }

        public static ImeMode GetImeMode(Ime ime)
        {
            // The table reference decides the language. EmptyModes means the IME state cannot be
            // mapped, so NoControl is reported.
            ImeMode[] array = ImeModeMapping.ModesForLanguage;
            if (array == ImeModeMapping.EmptyModes)
            {
                return ImeMode.NoControl;
            }
            // Checks run from coarse to fine: a disabled IME reports the Disabled entry and a
            // closed one the Closed entry. Only an open IME is decoded from its conversion flags.
            if (!(ime.Enable))
            {
                return (array[ImeModeMapping.Disabled]);
            }
            if (ime.StatusWindow.Status == Ime.ImeStatus.Off)
            {
                return (array[ImeModeMapping.Closed]);
            }
            Ime.ImeConversionMode conversionMode = ime.StatusWindow.ConversionMode;
            if ((conversionMode & Ime.ImeConversionMode.Native) != 0)
            {
                // With native and katakana bits set, full shape reads index 6 and half shape index
                // 7, which give Katakana and KatakanaHalf in the Japanese table.
                if ((conversionMode & Ime.ImeConversionMode.Katakana) != 0)
                {
                    return ((conversionMode & Ime.ImeConversionMode.FullShape) != 0) ? (array[ImeModeMapping.Katakana]) : (array[ImeModeMapping.FullShape]);
                }
                // Full width reads index 4 and half width index 5 (Hangul in the Korean table).
                return ((conversionMode & Ime.ImeConversionMode.FullShape) != 0) ? (array[ImeModeMapping.FullShapeHiragana]) : (array[ImeModeMapping.KatakanaFullShape]);
            }
            // Without the native bit only the shape matters. Full shape reads index 8 (AlphaFull
            // for Japanese and Korean, Off for Chinese); otherwise index 9 is read.
            return ((conversionMode & Ime.ImeConversionMode.FullShape) != 0) ? (array[ImeModeMapping.Alphanumeric]) : (array[ImeModeMapping.HalfAlphanumeric]);
        }

        /// <summary>
        /// Applies a requested mode in two stages. First it sets the enable flag and open status;
        /// then, after turning On, Off and Close into a concrete mode, it applies the conversion
        /// flags from ModeMappings.
        /// </summary>
        public static void SetImeMode(Ime ime, ImeMode imeMode)
        {
            // Inherit and NoControl mean the IME is left alone. Unsupported languages have no
            // table. In both cases the method returns before anything is changed.
            if (imeMode == ImeMode.Inherit || imeMode == ImeMode.NoControl)
            {
                return;
            }
            if (ImeModeMapping.ModesForLanguage == ImeModeMapping.EmptyModes)
            {
                return;
            }
            // Every mode other than Disable enables the IME and opens it if it is closed; Disable
            // disables the IME and closes it if it is open.
            bool enable = (imeMode != ImeMode.Disable);

            ime.Enable = enable;
            if (enable)
            {
                if (ime.StatusWindow.Status == Ime.ImeStatus.Off)
                {
                    ime.StatusWindow.Status = Ime.ImeStatus.On;
                }
            }
            else
            {
                if (ime.StatusWindow.Status == Ime.ImeStatus.On)
                {
                    ime.StatusWindow.Status = Ime.ImeStatus.Off;
                }
            }

            switch (imeMode)
            {
                case ImeMode.NoControl:
                case ImeMode.Disable:
                    return;
                // On has no flag entry of its own and becomes Hiragana for every supported
                // language. A Chinese or Korean IME therefore also gets Native and FullShape set
                // and Katakana cleared.
                case ImeMode.On:
                    imeMode = ImeMode.Hiragana;
                    break;
                // For Japanese, Off closes the IME and keeps the current flags. Other languages
                // stay open and switch to Alpha.
                case ImeMode.Off:
                    if (ImeModeMapping.ModesForLanguage == ImeModeMapping.JapaneseModes)
                    {
                        ime.StatusWindow.Status = Ime.ImeStatus.Off;
                        return;
                    }
                    imeMode = ImeMode.Alpha;
                    break;
                // Close closes the IME for every supported language except Korean, where it stays
                // open in Alpha.
                case ImeMode.Close:
                    if (ImeModeMapping.ModesForLanguage != ImeModeMapping.KoreanModes)
                    {
                        ime.StatusWindow.Status = Ime.ImeStatus.Off;
                        return;
                    }
                    imeMode = ImeMode.Alpha;
                    break;
            }

            // Worked example: Hangul sets Native and clears FullShape, so a current mode of
            // Native|FullShape becomes Native. The OR runs before the AND-NOT, so a bit present in
            // both masks ends up cleared.
            if (ImeModeMapping.ModeMappings.ContainsKey(imeMode))
            {
                var mapping = ImeModeMapping.ModeMappings[imeMode];
                ime.StatusWindow.ConversionMode = (ime.StatusWindow.ConversionMode | mapping.SetFlags) & ~mapping.ClearFlags;
            }
        }

        /// <summary>
        /// Only an IME whose language culture is ja-JP is touched. For other cultures, and for
        /// sentence modes without a case such as NoControl, the IME sentence mode stays as it was.
        /// </summary>
        public static void SetImeSentenceMode(Ime ime, ImeSentenceMode sentenceMode)
        {
            if (ime.Language.Culture.Name != "ja-JP")
            {
                return;
            }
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


        /// <summary>
        /// Inverse of SetImeSentenceMode for ja-JP. Any other culture, or an IME sentence mode
        /// without a case, reports NoControl.
        /// </summary>
        public static ImeSentenceMode GetImeSentenceMode(Ime ime)
        {
            if (ime.Language.Culture.Name != "ja-JP")
            {
                return ImeSentenceMode.NoControl;
            }
            switch (ime.StatusWindow.SentenceMode)
            {
                case Ime.ImeSentenceMode.Conversation:
                    return ImeSentenceMode.BiasForSpeech;
                case Ime.ImeSentenceMode.PhrasePredict:
                    return ImeSentenceMode.Normal;
                case Ime.ImeSentenceMode.PluralClause:
                    return ImeSentenceMode.BiasForNames;
                case Ime.ImeSentenceMode.None:
                    return ImeSentenceMode.Direct;
            }
            return ImeSentenceMode.NoControl;
        }

        /// <summary>
        /// Each mode first cancels the composition in progress and then places the string in the
        /// composition window. NoCandidate stops there and FirstInCandidate also converts.
        /// ShowCandidate additionally shows the first candidate window and selects its first
        /// candidate.
        /// </summary>
        public static void Convert(Ime ime, string convertString, ConvertMode mode)
        {
            // A null or empty string, or an IME that is not open, leaves everything untouched.
            if (convertString == null || convertString == string.Empty)
            {
                return;
            }
            else if (ime.StatusWindow.Status == Ime.ImeStatus.On)
            {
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
