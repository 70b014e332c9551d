/*
 * Builds sets of Unicode code points from explicit ranges and named blocks, and finds which block
 * a code point falls in. A static table, filled once in the static constructor and indexed by
 * UnicodeBlock value, gives each block its first and last code. GetUnicodeBlock binary-searches
 * that table and GetInterval reads it directly. Each instance keeps an ordered list of
 * Utf32Interval entries, each an inclusive range marked as include or exclude. Append and Exclude
 * only add entries and return the same instance for chaining. Nothing is merged until ToHashSet
 * replays the list in order, so the order of calls decides the result.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Text
{
    /// <summary>
    /// Represents a set of UTF-32 characters.
    /// </summary>
    public class Utf32CodeSet
    {
        /// <summary>
        /// One slot per UnicodeBlock name, indexed by the block's numeric value, so indexing only
        /// works while those values run densely from 0 to count - 1. The None slot is never
        /// assigned and keeps default(Utf32Interval), with FirstCode and LastCode both 0. Any other
        /// slot left unassigned would also hold (0, 0) and break the rising order the binary search
        /// relies on.
        /// </summary>
        static readonly Utf32Interval[] blockIntervals =
            new Utf32Interval[Enum.GetNames(typeof(UnicodeBlock)).Length];

        /// <summary>
        /// Entries stay in the order they were added. Duplicates and overlaps are kept as they are,
        /// and include and exclude entries are interleaved, so this list is a sequence of steps
        /// rather than a normalized set. The Intervals property hands out this same list instance,
        /// so changes made through it change the set.
        /// </summary>
        private readonly List<Utf32Interval> m_Intervals;

        /// <summary>
        /// Runs once before the type is first used. GetUnicodeBlock searches the slots by index and
        /// needs their ranges, read in index order, to rise without overlapping. Code points that
        /// fall between two listed ranges, such as 0x10200 to 0x1027F between PhaistosDisc and
        /// Lycian, belong to no slot and resolve to None.
        /// </summary>
        static Utf32CodeSet()
        {
            // Initialize blockIntervals.
            // For details, see:
            // https://en.wikipedia.org/wiki/Unicode_block

            blockIntervals[(int)UnicodeBlock.BasicLatin] = new Utf32Interval(0x0000, 0x007F);
            // Each line fills the slot named by its block. A new block needs both an enum value
            // and a range that keep the table rising by index; otherwise the binary search can
            // stop on the wrong slot.
            blockIntervals[(int)UnicodeBlock.Latin1Supplement] = new Utf32Interval(0x0080, 0x00FF);
            blockIntervals[(int)UnicodeBlock.LatinExtendedA] = new Utf32Interval(0x0100, 0x017F);
            blockIntervals[(int)UnicodeBlock.LatinExtendedB] = new Utf32Interval(0x0180, 0x024F);
            blockIntervals[(int)UnicodeBlock.IpaExtensions] = new Utf32Interval(0x0250, 0x02AF);
            blockIntervals[(int)UnicodeBlock.SpacingModifierLetters] = new Utf32Interval(0x02B0, 0x02FF);
            blockIntervals[(int)UnicodeBlock.CombiningDiacriticalMarks] = new Utf32Interval(0x0300, 0x036F);
            blockIntervals[(int)UnicodeBlock.GreekAndCoptic] = new Utf32Interval(0x0370, 0x03FF);
            blockIntervals[(int)UnicodeBlock.Cyrillic] = new Utf32Interval(0x0400, 0x04FF);
            blockIntervals[(int)UnicodeBlock.CyrillicSupplement] = new Utf32Interval(0x0500, 0x052F);
            blockIntervals[(int)UnicodeBlock.Armenian] = new Utf32Interval(0x0530, 0x058F);
            blockIntervals[(int)UnicodeBlock.Hebrew] = new Utf32Interval(0x0590, 0x05FF);
            blockIntervals[(int)UnicodeBlock.Arabic] = new Utf32Interval(0x0600, 0x06FF);
            blockIntervals[(int)UnicodeBlock.Syriac] = new Utf32Interval(0x0700, 0x074F);
            blockIntervals[(int)UnicodeBlock.ArabicSupplement] = new Utf32Interval(0x0750, 0x077F);
            blockIntervals[(int)UnicodeBlock.Thaana] = new Utf32Interval(0x0780, 0x07BF);
            blockIntervals[(int)UnicodeBlock.Nko] = new Utf32Interval(0x07C0, 0x07FF);
            blockIntervals[(int)UnicodeBlock.Samaritan] = new Utf32Interval(0x0800, 0x083F);
            blockIntervals[(int)UnicodeBlock.Mandaic] = new Utf32Interval(0x0840, 0x085F);
            blockIntervals[(int)UnicodeBlock.Syriac_Supplement] = new Utf32Interval(0x0860, 0x086F);
            blockIntervals[(int)UnicodeBlock.Arabic_Extended_B] = new Utf32Interval(0x0870, 0x089F);
            blockIntervals[(int)UnicodeBlock.Arabic_Extended_A] = new Utf32Interval(0x08A0, 0x08FF);
            blockIntervals[(int)UnicodeBlock.Devanagari] = new Utf32Interval(0x0900, 0x097F);
            blockIntervals[(int)UnicodeBlock.Bengali] = new Utf32Interval(0x0980, 0x09FF);
            blockIntervals[(int)UnicodeBlock.Gurmukhi] = new Utf32Interval(0x0A00, 0x0A7F);
            blockIntervals[(int)UnicodeBlock.Gujarati] = new Utf32Interval(0x0A80, 0x0AFF);
            blockIntervals[(int)UnicodeBlock.Oriya] = new Utf32Interval(0x0B00, 0x0B7F);
            blockIntervals[(int)UnicodeBlock.Tamil] = new Utf32Interval(0x0B80, 0x0BFF);
            blockIntervals[(int)UnicodeBlock.Telugu] = new Utf32Interval(0x0C00, 0x0C7F);
            blockIntervals[(int)UnicodeBlock.Kannada] = new Utf32Interval(0x0C80, 0x0CFF);
            blockIntervals[(int)UnicodeBlock.Malayalam] = new Utf32Interval(0x0D00, 0x0D7F);
            blockIntervals[(int)UnicodeBlock.Sinhala] = new Utf32Interval(0x0D80, 0x0DFF);
            blockIntervals[(int)UnicodeBlock.Thai] = new Utf32Interval(0x0E00, 0x0E7F);
            blockIntervals[(int)UnicodeBlock.Lao] = new Utf32Interval(0x0E80, 0x0EFF);
            blockIntervals[(int)UnicodeBlock.Tibetan] = new Utf32Interval(0x0F00, 0x0FFF);
            blockIntervals[(int)UnicodeBlock.Myanmar] = new Utf32Interval(0x1000, 0x109F);
            blockIntervals[(int)UnicodeBlock.Georgian] = new Utf32Interval(0x10A0, 0x10FF);
            blockIntervals[(int)UnicodeBlock.HangulJamo] = new Utf32Interval(0x1100, 0x11FF);
            blockIntervals[(int)UnicodeBlock.Ethiopic] = new Utf32Interval(0x1200, 0x137F);
            blockIntervals[(int)UnicodeBlock.EthiopicSupplement] = new Utf32Interval(0x1380, 0x139F);
            blockIntervals[(int)UnicodeBlock.Cherokee] = new Utf32Interval(0x13A0, 0x13FF);
            blockIntervals[(int)UnicodeBlock.CanadianAboriginalSyllabics] = new Utf32Interval(0x1400, 0x167F);
            blockIntervals[(int)UnicodeBlock.Ogham] = new Utf32Interval(0x1680, 0x169F);
            blockIntervals[(int)UnicodeBlock.Runic] = new Utf32Interval(0x16A0, 0x16FF);
            blockIntervals[(int)UnicodeBlock.Tagalog] = new Utf32Interval(0x1700, 0x171F);
            blockIntervals[(int)UnicodeBlock.Hanunoo] = new Utf32Interval(0x1720, 0x173F);
            blockIntervals[(int)UnicodeBlock.Buhid] = new Utf32Interval(0x1740, 0x175F);
            blockIntervals[(int)UnicodeBlock.Tagbanwa] = new Utf32Interval(0x1760, 0x177F);
            blockIntervals[(int)UnicodeBlock.Khmer] = new Utf32Interval(0x1780, 0x17FF);
            blockIntervals[(int)UnicodeBlock.Mongolian] = new Utf32Interval(0x1800, 0x18AF);
            blockIntervals[(int)UnicodeBlock.CanadianAboriginalSyllabicsExtended] = new Utf32Interval(0x18B0, 0x18FF);
            blockIntervals[(int)UnicodeBlock.Limbu] = new Utf32Interval(0x1900, 0x194F);
            blockIntervals[(int)UnicodeBlock.TaiLe] = new Utf32Interval(0x1950, 0x197F);
            blockIntervals[(int)UnicodeBlock.NewTaiLue] = new Utf32Interval(0x1980, 0x19DF);
            blockIntervals[(int)UnicodeBlock.Khmer_Symbols] = new Utf32Interval(0x19E0, 0x19FF);
            blockIntervals[(int)UnicodeBlock.Buginese] = new Utf32Interval(0x1A00, 0x1A1F);
            blockIntervals[(int)UnicodeBlock.TaiTham] = new Utf32Interval(0x1A20, 0x1AAF);
            blockIntervals[(int)UnicodeBlock.CombiningDiacriticalMarksExtended] = new Utf32Interval(0x1AB0, 0x1AFF);
            blockIntervals[(int)UnicodeBlock.Balinese] = new Utf32Interval(0x1B00, 0x1B7F);
            blockIntervals[(int)UnicodeBlock.Sundanese] = new Utf32Interval(0x1B80, 0x1BBF);
            blockIntervals[(int)UnicodeBlock.Batak] = new Utf32Interval(0x1BC0, 0x1BFF);
            blockIntervals[(int)UnicodeBlock.Lepcha] = new Utf32Interval(0x1C00, 0x1C4F);
            blockIntervals[(int)UnicodeBlock.OlChiki] = new Utf32Interval(0x1C50, 0x1C7F);
            blockIntervals[(int)UnicodeBlock.Cyrillic_Extended_C] = new Utf32Interval(0x1C80, 0x1C8F);
            blockIntervals[(int)UnicodeBlock.Georgian_Extended] = new Utf32Interval(0x1C90, 0x1CBF);
            blockIntervals[(int)UnicodeBlock.SundaneseSupplement] = new Utf32Interval(0x1CC0, 0x1CCF);
            blockIntervals[(int)UnicodeBlock.VedicExtensions] = new Utf32Interval(0x1CD0, 0x1CFF);
            blockIntervals[(int)UnicodeBlock.PhoneticExtensions] = new Utf32Interval(0x1D00, 0x1D7F);
            blockIntervals[(int)UnicodeBlock.PhoneticExtensionsSupplement] = new Utf32Interval(0x1D80, 0x1DBF);
            blockIntervals[(int)UnicodeBlock.CombiningDiacriticalMarksSupplement] = new Utf32Interval(0x1DC0, 0x1DFF);
            blockIntervals[(int)UnicodeBlock.LatinExtendedAdditional] = new Utf32Interval(0x1E00, 0x1EFF);
            blockIntervals[(int)UnicodeBlock.GreekExtended] = new Utf32Interval(0x1F00, 0x1FFF);
            blockIntervals[(int)UnicodeBlock.GeneralPunctuation] = new Utf32Interval(0x2000, 0x206F);
            blockIntervals[(int)UnicodeBlock.SuperscriptsAndSubscripts] = new Utf32Interval(0x2070, 0x209F);
            blockIntervals[(int)UnicodeBlock.CurrencySymbols] = new Utf32Interval(0x20A0, 0x20CF);
            blockIntervals[(int)UnicodeBlock.CombiningDiacriticalMarksForSymbols] = new Utf32Interval(0x20D0, 0x20FF);
            blockIntervals[(int)UnicodeBlock.LetterlikeSymbols] = new Utf32Interval(0x2100, 0x214F);
            blockIntervals[(int)UnicodeBlock.NumberForms] = new Utf32Interval(0x2150, 0x218F);
            blockIntervals[(int)UnicodeBlock.Arrows] = new Utf32Interval(0x2190, 0x21FF);
            blockIntervals[(int)UnicodeBlock.MathematicalOperators] = new Utf32Interval(0x2200, 0x22FF);
            blockIntervals[(int)UnicodeBlock.MiscellaneousTechnical] = new Utf32Interval(0x2300, 0x23FF);
            blockIntervals[(int)UnicodeBlock.ControlPictures] = new Utf32Interval(0x2400, 0x243F);
            blockIntervals[(int)UnicodeBlock.OpticalCharacterRecognition] = new Utf32Interval(0x2440, 0x245F);
            blockIntervals[(int)UnicodeBlock.EnclosedAlphanumerics] = new Utf32Interval(0x2460, 0x24FF);
            blockIntervals[(int)UnicodeBlock.BoxDrawing] = new Utf32Interval(0x2500, 0x257F);
            blockIntervals[(int)UnicodeBlock.BlockElements] = new Utf32Interval(0x2580, 0x259F);
            blockIntervals[(int)UnicodeBlock.GeometricShapes] = new Utf32Interval(0x25A0, 0x25FF);
            blockIntervals[(int)UnicodeBlock.MiscellaneousSymbols] = new Utf32Interval(0x2600, 0x26FF);
            blockIntervals[(int)UnicodeBlock.Dingbats] = new Utf32Interval(0x2700, 0x27BF);
            blockIntervals[(int)UnicodeBlock.MiscellaneousMathematicalSymbolsA] = new Utf32Interval(0x27C0, 0x27EF);
            blockIntervals[(int)UnicodeBlock.SupplementalArrowsA] = new Utf32Interval(0x27F0, 0x27FF);
            blockIntervals[(int)UnicodeBlock.BraillePatterns] = new Utf32Interval(0x2800, 0x28FF);
            blockIntervals[(int)UnicodeBlock.SupplementalArrowsB] = new Utf32Interval(0x2900, 0x297F);
            blockIntervals[(int)UnicodeBlock.MiscellaneousMathematicalSymbolsB] = new Utf32Interval(0x2980, 0x29FF);
            blockIntervals[(int)UnicodeBlock.SupplementalMathematicalOperators] = new Utf32Interval(0x2A00, 0x2AFF);
            blockIntervals[(int)UnicodeBlock.MiscellaneousSymbolsandArrows] = new Utf32Interval(0x2B00, 0x2BFF);
            blockIntervals[(int)UnicodeBlock.Glagolitic] = new Utf32Interval(0x2C00, 0x2C5F);
            blockIntervals[(int)UnicodeBlock.LatinExtendedC] = new Utf32Interval(0x2C60, 0x2C7F);
            blockIntervals[(int)UnicodeBlock.Coptic] = new Utf32Interval(0x2C80, 0x2CFF);
            blockIntervals[(int)UnicodeBlock.GeorgianSupplement] = new Utf32Interval(0x2D00, 0x2D2F);
            blockIntervals[(int)UnicodeBlock.Tifinagh] = new Utf32Interval(0x2D30, 0x2D7F);
            blockIntervals[(int)UnicodeBlock.EthiopicExtended] = new Utf32Interval(0x2D80, 0x2DDF);
            blockIntervals[(int)UnicodeBlock.CyrillicExtendedA] = new Utf32Interval(0x2DE0, 0x2DFF);
            blockIntervals[(int)UnicodeBlock.SupplementalPunctuation] = new Utf32Interval(0x2E00, 0x2E7F);
            blockIntervals[(int)UnicodeBlock.CjkRadicalsSupplement] = new Utf32Interval(0x2E80, 0x2EFF);
            blockIntervals[(int)UnicodeBlock.KangxiRadicals] = new Utf32Interval(0x2F00, 0x2FDF);
            blockIntervals[(int)UnicodeBlock.IdeographicDescriptionCharacters] = new Utf32Interval(0x2FF0, 0x2FFF);
            blockIntervals[(int)UnicodeBlock.CjkSymbolsAndPunctuation] = new Utf32Interval(0x3000, 0x303F);
            blockIntervals[(int)UnicodeBlock.Hiragana] = new Utf32Interval(0x3040, 0x309F);
            blockIntervals[(int)UnicodeBlock.Katakana] = new Utf32Interval(0x30A0, 0x30FF);
            blockIntervals[(int)UnicodeBlock.Bopomofo] = new Utf32Interval(0x3100, 0x312F);
            blockIntervals[(int)UnicodeBlock.HangulCompatibilityJamo] = new Utf32Interval(0x3130, 0x318F);
            blockIntervals[(int)UnicodeBlock.Kanbun] = new Utf32Interval(0x3190, 0x319F);
            blockIntervals[(int)UnicodeBlock.BopomofoExtended] = new Utf32Interval(0x31A0, 0x31BF);
            blockIntervals[(int)UnicodeBlock.CjkStrokes] = new Utf32Interval(0x31C0, 0x31EF);
            blockIntervals[(int)UnicodeBlock.KatakanaPhoneticExtensions] = new Utf32Interval(0x31F0, 0x31FF);
            blockIntervals[(int)UnicodeBlock.EnclosedCjkLettersAndMonths] = new Utf32Interval(0x3200, 0x32FF);
            blockIntervals[(int)UnicodeBlock.CjkCompatibility] = new Utf32Interval(0x3300, 0x33FF);
            // This range covers 0x3400 to 0x4DBF. The next slot starts at 0x4DC0, so there is no
            // gap before YijingHexagramSymbols.
            blockIntervals[(int)UnicodeBlock.CjkUnifiedIdeographsExtensionA] = new Utf32Interval(0x3400, 0x4DBF);
            blockIntervals[(int)UnicodeBlock.YijingHexagramSymbols] = new Utf32Interval(0x4DC0, 0x4DFF);
            // Spans 0x4E00 to 0x9FFF inclusive, which is 0x9FFF - 0x4E00 + 1 = 20,992 codes.
            // Appending this block therefore adds 20,992 entries to the set that ToHashSet builds.
            blockIntervals[(int)UnicodeBlock.CjkUnifiedIdeographs] = new Utf32Interval(0x4E00, 0x9FFF);
            blockIntervals[(int)UnicodeBlock.YiSyllables] = new Utf32Interval(0xA000, 0xA48F);
            blockIntervals[(int)UnicodeBlock.YiRadicals] = new Utf32Interval(0xA490, 0xA4CF);
            blockIntervals[(int)UnicodeBlock.Lisu] = new Utf32Interval(0xA4D0, 0xA4FF);
            blockIntervals[(int)UnicodeBlock.Vai] = new Utf32Interval(0xA500, 0xA63F);
            blockIntervals[(int)UnicodeBlock.CyrillicExtendedB] = new Utf32Interval(0xA640, 0xA69F);
            blockIntervals[(int)UnicodeBlock.Bamum] = new Utf32Interval(0xA6A0, 0xA6FF);
            blockIntervals[(int)UnicodeBlock.ModifierToneLetters] = new Utf32Interval(0xA700, 0xA71F);
            blockIntervals[(int)UnicodeBlock.LatinExtendedD] = new Utf32Interval(0xA720, 0xA7FF);
            blockIntervals[(int)UnicodeBlock.Syloti_Nagri] = new Utf32Interval(0xA800, 0xA82F);
            blockIntervals[(int)UnicodeBlock.CommonIndicNumberForms] = new Utf32Interval(0xA830, 0xA83F);
            blockIntervals[(int)UnicodeBlock.Phags_pa] = new Utf32Interval(0xA840, 0xA87F);
            blockIntervals[(int)UnicodeBlock.Saurashtra] = new Utf32Interval(0xA880, 0xA8DF);
            blockIntervals[(int)UnicodeBlock.DevanagariExtended] = new Utf32Interval(0xA8E0, 0xA8FF);
            blockIntervals[(int)UnicodeBlock.KayahLi] = new Utf32Interval(0xA900, 0xA92F);
            blockIntervals[(int)UnicodeBlock.Rejang] = new Utf32Interval(0xA930, 0xA95F);
            blockIntervals[(int)UnicodeBlock.HangulJamoExtendedA] = new Utf32Interval(0xA960, 0xA97F);
            blockIntervals[(int)UnicodeBlock.JavaneseSkippable] = new Utf32Interval(0xA980, 0xA9DF);
            blockIntervals[(int)UnicodeBlock.Myanmar_Extended_B] = new Utf32Interval(0xA9E0, 0xA9FF);
            blockIntervals[(int)UnicodeBlock.Cham] = new Utf32Interval(0xAA00, 0xAA5F);
            blockIntervals[(int)UnicodeBlock.Myanmar_Extended_A] = new Utf32Interval(0xAA60, 0xAA7F);
            blockIntervals[(int)UnicodeBlock.Tai_Viet] = new Utf32Interval(0xAA80, 0xAADF);
            blockIntervals[(int)UnicodeBlock.Meetei_Mayek_Extensions] = new Utf32Interval(0xAAE0, 0xAAFF);
            blockIntervals[(int)UnicodeBlock.Ethiopic_Extended_A] = new Utf32Interval(0xAB00, 0xAB2F);
            blockIntervals[(int)UnicodeBlock.LatinExtendedE] = new Utf32Interval(0xAB30, 0xAB6F);
            blockIntervals[(int)UnicodeBlock.Cherokee_Supplement] = new Utf32Interval(0xAB70, 0xABBF);
            blockIntervals[(int)UnicodeBlock.MeeteiMayek] = new Utf32Interval(0xABC0, 0xABFF);
            // Spans 0xAC00 to 0xD7AF, which is 11,184 codes. It ends just before
            // HangulJamoExtendedB at 0xD7B0.
            blockIntervals[(int)UnicodeBlock.HangulSyllables] = new Utf32Interval(0xAC00, 0xD7AF);
            blockIntervals[(int)UnicodeBlock.HangulJamoExtendedB] = new Utf32Interval(0xD7B0, 0xD7FF);
            // Surrogate halves get their own slots. GetUnicodeBlock accepts any int up to
            // 0x10FFFF, so a lone value such as 0xD800 reports HighSurrogates, while a full code
            // point built from a pair, such as 0x1F600, lands in EmoticonsEmoji.
            blockIntervals[(int)UnicodeBlock.HighSurrogates] = new Utf32Interval(0xD800, 0xDB7F);
            blockIntervals[(int)UnicodeBlock.HighPrivateUseSurrogates] = new Utf32Interval(0xDB80, 0xDBFF);
            blockIntervals[(int)UnicodeBlock.LowSurrogates] = new Utf32Interval(0xDC00, 0xDFFF);
            blockIntervals[(int)UnicodeBlock.PrivateUseArea] = new Utf32Interval(0xE000, 0xF8FF);
            blockIntervals[(int)UnicodeBlock.CjkCompatibilityIdeographs] = new Utf32Interval(0xF900, 0xFAFF);
            blockIntervals[(int)UnicodeBlock.AlphabeticPresentationForms] = new Utf32Interval(0xFB00, 0xFB4F);
            blockIntervals[(int)UnicodeBlock.ArabicPresentationForms_A] = new Utf32Interval(0xFB50, 0xFDFF);
            blockIntervals[(int)UnicodeBlock.VariationSelectors] = new Utf32Interval(0xFE00, 0xFE0F);
            blockIntervals[(int)UnicodeBlock.VerticalForms] = new Utf32Interval(0xFE10, 0xFE1F);
            blockIntervals[(int)UnicodeBlock.CombiningHalfMarks] = new Utf32Interval(0xFE20, 0xFE2F);
            blockIntervals[(int)UnicodeBlock.CjkCompatibilityForms] = new Utf32Interval(0xFE30, 0xFE4F);
            blockIntervals[(int)UnicodeBlock.SmallFormVariants] = new Utf32Interval(0xFE50, 0xFE6F);
            blockIntervals[(int)UnicodeBlock.ArabicPresentationForms_B] = new Utf32Interval(0xFE70, 0xFEFF);
            blockIntervals[(int)UnicodeBlock.HalfwidthAndFullwidthForms] = new Utf32Interval(0xFF00, 0xFFEF);
            blockIntervals[(int)UnicodeBlock.Specials] = new Utf32Interval(0xFFF0, 0xFFFF);
            // The table continues straight from 0xFFFF in Specials to 0x10000 here, so there is no
            // gap where the 16-bit range ends.
            blockIntervals[(int)UnicodeBlock.LinearBSyllabary] = new Utf32Interval(0x10000, 0x1007F);
            blockIntervals[(int)UnicodeBlock.LinearBIdeograms] = new Utf32Interval(0x10080, 0x100FF);
            blockIntervals[(int)UnicodeBlock.AegeanNumbers] = new Utf32Interval(0x10100, 0x1013F);
            blockIntervals[(int)UnicodeBlock.AncientGreekNumbers] = new Utf32Interval(0x10140, 0x1018F);
            blockIntervals[(int)UnicodeBlock.AncientSymbols] = new Utf32Interval(0x10190, 0x101CF);
            blockIntervals[(int)UnicodeBlock.PhaistosDisc] = new Utf32Interval(0x101D0, 0x101FF);
            // PhaistosDisc ends at 0x101FF and Lycian starts at 0x10280, so codes 0x10200 to
            // 0x1027F have no slot and GetUnicodeBlock returns None for them.
            blockIntervals[(int)UnicodeBlock.Lycian] = new Utf32Interval(0x10280, 0x1029F);
            blockIntervals[(int)UnicodeBlock.Carian] = new Utf32Interval(0x102A0, 0x102DF);
            blockIntervals[(int)UnicodeBlock.CopticEpactNumbers] = new Utf32Interval(0x102E0, 0x102FF);
            blockIntervals[(int)UnicodeBlock.OldItalic] = new Utf32Interval(0x10300, 0x1032F);
            blockIntervals[(int)UnicodeBlock.Gothic] = new Utf32Interval(0x10330, 0x1034F);
            blockIntervals[(int)UnicodeBlock.OldPermic] = new Utf32Interval(0x10350, 0x1037F);
            blockIntervals[(int)UnicodeBlock.Ugaritic] = new Utf32Interval(0x10380, 0x1039F);
            blockIntervals[(int)UnicodeBlock.OldPersian] = new Utf32Interval(0x103A0, 0x103DF);
            blockIntervals[(int)UnicodeBlock.Deseret] = new Utf32Interval(0x10400, 0x1044F);
            blockIntervals[(int)UnicodeBlock.Shavian] = new Utf32Interval(0x10450, 0x1047F);
            blockIntervals[(int)UnicodeBlock.Osmanya] = new Utf32Interval(0x10480, 0x104AF);
            blockIntervals[(int)UnicodeBlock.Osage] = new Utf32Interval(0x104B0, 0x104FF);
            blockIntervals[(int)UnicodeBlock.Elbasan] = new Utf32Interval(0x10500, 0x1052F);
            blockIntervals[(int)UnicodeBlock.CaucasianAlbanian] = new Utf32Interval(0x10530, 0x1056F);
            blockIntervals[(int)UnicodeBlock.Vithkuqi] = new Utf32Interval(0x10570, 0x105BF);
            blockIntervals[(int)UnicodeBlock.Linear_A] = new Utf32Interval(0x10600, 0x1077F);
            blockIntervals[(int)UnicodeBlock.LatinExtendedF] = new Utf32Interval(0x10780, 0x107BF);
            blockIntervals[(int)UnicodeBlock.CypriotSyllabary] = new Utf32Interval(0x10800, 0x1083F);
            blockIntervals[(int)UnicodeBlock.ImperialAramaic] = new Utf32Interval(0x10840, 0x1085F);
            blockIntervals[(int)UnicodeBlock.Palmyrene] = new Utf32Interval(0x10860, 0x1087F);
            blockIntervals[(int)UnicodeBlock.Nabataean] = new Utf32Interval(0x10880, 0x108AF);
            blockIntervals[(int)UnicodeBlock.Hatran] = new Utf32Interval(0x108E0, 0x108FF);
            blockIntervals[(int)UnicodeBlock.Phoenician] = new Utf32Interval(0x10900, 0x1091F);
            blockIntervals[(int)UnicodeBlock.Lydian] = new Utf32Interval(0x10920, 0x1093F);
            blockIntervals[(int)UnicodeBlock.Meroitic_Hieroglyphs] = new Utf32Interval(0x10980, 0x1099F);
            blockIntervals[(int)UnicodeBlock.Meroitic_Cursive] = new Utf32Interval(0x109A0, 0x109FF);
            blockIntervals[(int)UnicodeBlock.Kharoshthi] = new Utf32Interval(0x10A00, 0x10A5F);
            blockIntervals[(int)UnicodeBlock.Old_South_Arabian] = new Utf32Interval(0x10A60, 0x10A7F);
            blockIntervals[(int)UnicodeBlock.Old_North_Arabian] = new Utf32Interval(0x10A80, 0x10A9F);
            blockIntervals[(int)UnicodeBlock.Manichaean] = new Utf32Interval(0x10AC0, 0x10AFF);
            blockIntervals[(int)UnicodeBlock.Avestan] = new Utf32Interval(0x10B00, 0x10B3F);
            blockIntervals[(int)UnicodeBlock.InscriptionalParthian] = new Utf32Interval(0x10B40, 0x10B5F);
            blockIntervals[(int)UnicodeBlock.InscriptionalPahlavi] = new Utf32Interval(0x10B60, 0x10B7F);
            blockIntervals[(int)UnicodeBlock.PsalterPahlavi] = new Utf32Interval(0x10B80, 0x10BAF);
            blockIntervals[(int)UnicodeBlock.Old_Turkic] = new Utf32Interval(0x10C00, 0x10C4F);
            blockIntervals[(int)UnicodeBlock.Old_Hungarian] = new Utf32Interval(0x10C80, 0x10CFF);
            blockIntervals[(int)UnicodeBlock.HanifiRohingya] = new Utf32Interval(0x10D00, 0x10D3F);
            blockIntervals[(int)UnicodeBlock.RumiNumeralSymbols] = new Utf32Interval(0x10E60, 0x10E7F);
            blockIntervals[(int)UnicodeBlock.Yezidi] = new Utf32Interval(0x10E80, 0x10EBF);
            blockIntervals[(int)UnicodeBlock.ArabicExtendedC] = new Utf32Interval(0x10EC0, 0x10EFF);
            blockIntervals[(int)UnicodeBlock.Old_Sogdian] = new Utf32Interval(0x10F00, 0x10F2F);
            blockIntervals[(int)UnicodeBlock.Sogdian] = new Utf32Interval(0x10F30, 0x10F6F);
            blockIntervals[(int)UnicodeBlock.OldUyghur] = new Utf32Interval(0x10F70, 0x10FAF);
            blockIntervals[(int)UnicodeBlock.Chorasmian] = new Utf32Interval(0x10FB0, 0x10FDF);
            blockIntervals[(int)UnicodeBlock.Elymaic] = new Utf32Interval(0x10FE0, 0x10FFF);
            blockIntervals[(int)UnicodeBlock.Brahmi] = new Utf32Interval(0x11000, 0x1107F);
            blockIntervals[(int)UnicodeBlock.Kaithi] = new Utf32Interval(0x11080, 0x110CF);
            blockIntervals[(int)UnicodeBlock.SoraSompeng] = new Utf32Interval(0x110D0, 0x110FF);
            blockIntervals[(int)UnicodeBlock.Chakma] = new Utf32Interval(0x11100, 0x1114F);
            blockIntervals[(int)UnicodeBlock.Mahajani] = new Utf32Interval(0x11150, 0x1117F);
            blockIntervals[(int)UnicodeBlock.Sharada] = new Utf32Interval(0x11180, 0x111DF);
            blockIntervals[(int)UnicodeBlock.SinhalaArchaicNumbers] = new Utf32Interval(0x111E0, 0x111FF);
            blockIntervals[(int)UnicodeBlock.Khojki] = new Utf32Interval(0x11200, 0x1124F);
            blockIntervals[(int)UnicodeBlock.Multani] = new Utf32Interval(0x11280, 0x112AF);
            blockIntervals[(int)UnicodeBlock.Khudawadi] = new Utf32Interval(0x112B0, 0x112FF);
            blockIntervals[(int)UnicodeBlock.Grantha] = new Utf32Interval(0x11300, 0x1137F);
            blockIntervals[(int)UnicodeBlock.Newa] = new Utf32Interval(0x11400, 0x1147F);
            blockIntervals[(int)UnicodeBlock.Tirhuta] = new Utf32Interval(0x11480, 0x114DF);
            blockIntervals[(int)UnicodeBlock.Siddham] = new Utf32Interval(0x11580, 0x115FF);
            blockIntervals[(int)UnicodeBlock.Modi] = new Utf32Interval(0x11600, 0x1165F);
            blockIntervals[(int)UnicodeBlock.Mongolian_Supplement] = new Utf32Interval(0x11660, 0x1167F);
            blockIntervals[(int)UnicodeBlock.Takri] = new Utf32Interval(0x11680, 0x116CF);
            blockIntervals[(int)UnicodeBlock.Ahom] = new Utf32Interval(0x11700, 0x1174F);
            blockIntervals[(int)UnicodeBlock.Dogra] = new Utf32Interval(0x11800, 0x1184F);
            blockIntervals[(int)UnicodeBlock.WarangCiti] = new Utf32Interval(0x118A0, 0x118FF);
            blockIntervals[(int)UnicodeBlock.DivesAkuru] = new Utf32Interval(0x11900, 0x1195F);
            blockIntervals[(int)UnicodeBlock.Nandinagari] = new Utf32Interval(0x119A0, 0x119FF);
            blockIntervals[(int)UnicodeBlock.ZanabazarSquare] = new Utf32Interval(0x11A00, 0x11A4F);
            blockIntervals[(int)UnicodeBlock.Soyombo] = new Utf32Interval(0x11A50, 0x11AAF);
            blockIntervals[(int)UnicodeBlock.CanadianAboriginalSyllabicsExtendedA] = new Utf32Interval(0x11AB0, 0x11ABF);
            blockIntervals[(int)UnicodeBlock.PauCinHau] = new Utf32Interval(0x11AC0, 0x11AFF);
            blockIntervals[(int)UnicodeBlock.DevanagariExtendedA] = new Utf32Interval(0x11B00, 0x11B5F);
            blockIntervals[(int)UnicodeBlock.Bhaiksuki] = new Utf32Interval(0x11C00, 0x11C6F);
            blockIntervals[(int)UnicodeBlock.Marchen] = new Utf32Interval(0x11C70, 0x11CBF);
            blockIntervals[(int)UnicodeBlock.Masaram_Gondi] = new Utf32Interval(0x11D00, 0x11D5F);
            blockIntervals[(int)UnicodeBlock.Gunjala_Gondi] = new Utf32Interval(0x11D60, 0x11DAF);
            blockIntervals[(int)UnicodeBlock.Makasar] = new Utf32Interval(0x11EE0, 0x11EFF);
            blockIntervals[(int)UnicodeBlock.Kawi] = new Utf32Interval(0x11F00, 0x11F5F);
            blockIntervals[(int)UnicodeBlock.LisuSupplement] = new Utf32Interval(0x11FB0, 0x11FBF);
            blockIntervals[(int)UnicodeBlock.Tamil_Supplement] = new Utf32Interval(0x11FC0, 0x11FFF);
            blockIntervals[(int)UnicodeBlock.Cuneiform] = new Utf32Interval(0x12000, 0x123FF);
            blockIntervals[(int)UnicodeBlock.CuneiformNumbersAndPunctuation] = new Utf32Interval(0x12400, 0x1247F);
            blockIntervals[(int)UnicodeBlock.EarlyDynasticCuneiform] = new Utf32Interval(0x12480, 0x1254F);
            blockIntervals[(int)UnicodeBlock.CyproMinoan] = new Utf32Interval(0x12F90, 0x12FFF);
            blockIntervals[(int)UnicodeBlock.EgyptianHieroglyphs] = new Utf32Interval(0x13000, 0x1342F);
            blockIntervals[(int)UnicodeBlock.EgyptianHieroglyphFormatControls] = new Utf32Interval(0x13430, 0x1345F);
            blockIntervals[(int)UnicodeBlock.AnatolianHieroglyphs] = new Utf32Interval(0x14400, 0x1467F);
            blockIntervals[(int)UnicodeBlock.BamumSupplement] = new Utf32Interval(0x16800, 0x16A3F);
            blockIntervals[(int)UnicodeBlock.Mro] = new Utf32Interval(0x16A40, 0x16A6F);
            blockIntervals[(int)UnicodeBlock.Tangsa] = new Utf32Interval(0x16A70, 0x16ACF);
            blockIntervals[(int)UnicodeBlock.BassaVah] = new Utf32Interval(0x16AD0, 0x16AFF);
            blockIntervals[(int)UnicodeBlock.PahawhHmong] = new Utf32Interval(0x16B00, 0x16B8F);
            blockIntervals[(int)UnicodeBlock.Medefaidrin] = new Utf32Interval(0x16E40, 0x16E9F);
            blockIntervals[(int)UnicodeBlock.Miao] = new Utf32Interval(0x16F00, 0x16F9F);
            blockIntervals[(int)UnicodeBlock.IdeographicSymbolsAndPunctuation] = new Utf32Interval(0x16FE0, 0x16FFF);
            // Spans 0x17000 to 0x187FF, which is 6,144 codes. TangutComponents follows directly at
            // 0x18800.
            blockIntervals[(int)UnicodeBlock.Tangut] = new Utf32Interval(0x17000, 0x187FF);
            blockIntervals[(int)UnicodeBlock.TangutComponents] = new Utf32Interval(0x18800, 0x18AFF);
            blockIntervals[(int)UnicodeBlock.KhitanSmallScript] = new Utf32Interval(0x18B00, 0x18CFF);
            blockIntervals[(int)UnicodeBlock.TangutSupplement] = new Utf32Interval(0x18D00, 0x18D7F);
            blockIntervals[(int)UnicodeBlock.KanaExtendedB] = new Utf32Interval(0x1AFF0, 0x1AFFF);
            blockIntervals[(int)UnicodeBlock.KanaSupplement] = new Utf32Interval(0x1B000, 0x1B0FF);
            blockIntervals[(int)UnicodeBlock.KanaExtendedA] = new Utf32Interval(0x1B100, 0x1B12F);
            blockIntervals[(int)UnicodeBlock.SmallKanaExtension] = new Utf32Interval(0x1B130, 0x1B16F);
            blockIntervals[(int)UnicodeBlock.Nushu] = new Utf32Interval(0x1B170, 0x1B2FF);
            blockIntervals[(int)UnicodeBlock.Duployan] = new Utf32Interval(0x1BC00, 0x1BC9F);
            blockIntervals[(int)UnicodeBlock.ShorthandFormatControls] = new Utf32Interval(0x1BCA0, 0x1BCAF);
            blockIntervals[(int)UnicodeBlock.ZnamennyMusicalNotation] = new Utf32Interval(0x1CF00, 0x1CFCF);
            blockIntervals[(int)UnicodeBlock.ByzantineMusicalSymbols] = new Utf32Interval(0x1D000, 0x1D0FF);
            blockIntervals[(int)UnicodeBlock.MusicalSymbols] = new Utf32Interval(0x1D100, 0x1D1FF);
            blockIntervals[(int)UnicodeBlock.AncientGreekMusicalNotation] = new Utf32Interval(0x1D200, 0x1D24F);
            blockIntervals[(int)UnicodeBlock.KaktovikNumerals] = new Utf32Interval(0x1D2C0, 0x1D2DF);
            blockIntervals[(int)UnicodeBlock.MayanNumerals] = new Utf32Interval(0x1D2E0, 0x1D2FF);
            blockIntervals[(int)UnicodeBlock.TaiXuanJingSymbols] = new Utf32Interval(0x1D300, 0x1D35F);
            blockIntervals[(int)UnicodeBlock.CountingRodNumerals] = new Utf32Interval(0x1D360, 0x1D37F);
            blockIntervals[(int)UnicodeBlock.MathematicalAlphanumericSymbols] = new Utf32Interval(0x1D400, 0x1D7FF);
            blockIntervals[(int)UnicodeBlock.SuttonSignWriting] = new Utf32Interval(0x1D800, 0x1DAAF);
            blockIntervals[(int)UnicodeBlock.LatinExtendedG] = new Utf32Interval(0x1DF00, 0x1DFFF);
            blockIntervals[(int)UnicodeBlock.GlagoliticSupplement] = new Utf32Interval(0x1E000, 0x1E02F);
            blockIntervals[(int)UnicodeBlock.CyrillicExtendedD] = new Utf32Interval(0x1E030, 0x1E08F);
            blockIntervals[(int)UnicodeBlock.NyiakengPuachueHmong] = new Utf32Interval(0x1E100, 0x1E14F);
            blockIntervals[(int)UnicodeBlock.Toto] = new Utf32Interval(0x1E290, 0x1E2BF);
            blockIntervals[(int)UnicodeBlock.Wancho] = new Utf32Interval(0x1E2C0, 0x1E2FF);
            blockIntervals[(int)UnicodeBlock.NagMundari] = new Utf32Interval(0x1E4D0, 0x1E4FF);
            blockIntervals[(int)UnicodeBlock.EthiopicExtendedB] = new Utf32Interval(0x1E7E0, 0x1E7FF);
            blockIntervals[(int)UnicodeBlock.MendeKikakui] = new Utf32Interval(0x1E800, 0x1E8DF);
            blockIntervals[(int)UnicodeBlock.AdlamPlus] = new Utf32Interval(0x1E900, 0x1E95F);
            blockIntervals[(int)UnicodeBlock.IndicSiyaqNumbers] = new Utf32Interval(0x1EC70, 0x1ECBF);
            blockIntervals[(int)UnicodeBlock.OttomanSiyaqNumbers] = new Utf32Interval(0x1ED00, 0x1ED4F);
            blockIntervals[(int)UnicodeBlock.ArabicMathematicalAlphabeticSymbols] = new Utf32Interval(0x1EE00, 0x1EEFF);
            blockIntervals[(int)UnicodeBlock.MahjongTiles] = new Utf32Interval(0x1F000, 0x1F02F);
            blockIntervals[(int)UnicodeBlock.DominoTiles] = new Utf32Interval(0x1F030, 0x1F09F);
            blockIntervals[(int)UnicodeBlock.PlayingCards] = new Utf32Interval(0x1F0A0, 0x1F0FF);
            blockIntervals[(int)UnicodeBlock.EnclosedAlphanumericSupplement] = new Utf32Interval(0x1F100, 0x1F1FF);
            blockIntervals[(int)UnicodeBlock.EnclosedIdeographicSupplement] = new Utf32Interval(0x1F200, 0x1F2FF);
            blockIntervals[(int)UnicodeBlock.MiscellaneousSymbolsAndPictographs] = new Utf32Interval(0x1F300, 0x1F5FF);
            blockIntervals[(int)UnicodeBlock.EmoticonsEmoji] = new Utf32Interval(0x1F600, 0x1F64F);
            blockIntervals[(int)UnicodeBlock.OrnamentalDingbats] = new Utf32Interval(0x1F650, 0x1F67F);
            blockIntervals[(int)UnicodeBlock.TransportAndMapSymbols] = new Utf32Interval(0x1F680, 0x1F6FF);
            blockIntervals[(int)UnicodeBlock.AlchemicalSymbols] = new Utf32Interval(0x1F700, 0x1F77F);
            blockIntervals[(int)UnicodeBlock.Geometric_Shapes_Extended] = new Utf32Interval(0x1F780, 0x1F7FF);
            blockIntervals[(int)UnicodeBlock.SupplementalArrowsC] = new Utf32Interval(0x1F800, 0x1F8FF);
            blockIntervals[(int)UnicodeBlock.SupplementalSymbolsAndPictographs] = new Utf32Interval(0x1F900, 0x1F9FF);
            blockIntervals[(int)UnicodeBlock.ChessSymbols] = new Utf32Interval(0x1FA00, 0x1FA6F);
            blockIntervals[(int)UnicodeBlock.SymbolsAndPictographsExtendedA] = new Utf32Interval(0x1FA70, 0x1FAFF);
            blockIntervals[(int)UnicodeBlock.SymbolsForLegacyComputing] = new Utf32Interval(0x1FB00, 0x1FBFF);
            // Extension B ends at 0x2A6DF and Extension C starts at 0x2A700, so codes 0x2A6E0 to
            // 0x2A6FF resolve to None.
            blockIntervals[(int)UnicodeBlock.CjkUnifiedIdeographsExtensionB] = new Utf32Interval(0x20000, 0x2A6DF);
            blockIntervals[(int)UnicodeBlock.CjkUnifiedIdeographsExtensionC] = new Utf32Interval(0x2A700, 0x2B73F);
            blockIntervals[(int)UnicodeBlock.CjkUnifiedIdeographsExtensionD] = new Utf32Interval(0x2B740, 0x2B81F);
            blockIntervals[(int)UnicodeBlock.CjkUnifiedIdeographsExtensionE] = new Utf32Interval(0x2B820, 0x2CEAF);
            blockIntervals[(int)UnicodeBlock.CjkUnifiedIdeographsExtensionF] = new Utf32Interval(0x2CEB0, 0x2EBEF);
            blockIntervals[(int)UnicodeBlock.CjkCompatibilityIdeographsSupplement] = new Utf32Interval(0x2F800, 0x2FA1F);
            blockIntervals[(int)UnicodeBlock.CjkUnifiedIdeographsExtensionG] = new Utf32Interval(0x30000, 0x3134F);
            blockIntervals[(int)UnicodeBlock.CjkUnifiedIdeographsExtensionH] = new Utf32Interval(0x31350, 0x323AF);
            // The last CJK range ends at 0x323AF, and the table then jumps to 0xE0000. Every code
            // point in between resolves to None.
            blockIntervals[(int)UnicodeBlock.Tags] = new Utf32Interval(0xE0000, 0xE007F);
            blockIntervals[(int)UnicodeBlock.VariationSelectorsSupplement] = new Utf32Interval(0xE0100, 0xE01EF);
            // Tags and variation selectors end at 0xE01EF, so codes from 0xE01F0 up to 0xEFFFF
            // resolve to None before this range begins at 0xF0000.
            blockIntervals[(int)UnicodeBlock.SupplementaryPrivateUseArea_A] = new Utf32Interval(0xF0000, 0xFFFFF);
            // Ends exactly at 0x10FFFF, the same upper limit GetUnicodeBlock checks before it
            // searches. The range holds 0x10FFFF - 0x100000 + 1 = 65,536 codes.
            blockIntervals[(int)UnicodeBlock.SupplementaryPrivateUseArea_B] = new Utf32Interval(0x100000, 0x10FFFF);
        }

        /// <summary>
        /// Returns the Unicode block of the code point.
        /// </summary>
        public static UnicodeBlock GetUnicodeBlock(int codePoint)
        {
            // Rejects negative values and anything above 0x10FFFF before the table is touched, so
            // -1 or 0x110000 return None without a search.
            if (codePoint < 0 || codePoint > 0x10FFFF)
                return UnicodeBlock.None;

            // Binary search in blockIntervals
            var intervals = blockIntervals;
            var length = intervals.Length;
            // Searching from index 1 skips the None slot. Its default (0, 0) range would otherwise
            // match code point 0 and return None ahead of BasicLatin.
            int start = 1;  // The 1st is None, so starts from 2nd.
            int end = length - 1;
            // A lower-bound search. When the loop exits, start is the first index whose LastCode
            // is at least codePoint, or length if no slot qualifies. The loop ends once end drops
            // below start.
            while (end >= start)
            {
                int i = (start + end) >> 1;  // end - start is whithin int range, so just do raw divide by two.
                // The strict < only moves past slots that end before the code point. A slot whose
                // LastCode equals it stays a candidate because end moves down instead, so 0x7F
                // resolves to the slot ending at 0x7F rather than the next one.
                if (intervals[i].LastCode < codePoint)
                    start = i + 1;
                else
                    end = i - 1;
            }

            // start equals length only when codePoint is above every LastCode. This guard keeps
            // the array read in bounds and lets that case fall through to None.
            if (start < length)
            {
                var blockRange = intervals[start];
                // The slot found ends at or after codePoint but can start after it when the code
                // lies in a gap. For 0x10200, start lands on Lycian (0x10280 to 0x1029F), and
                // since 0x10200 < 0x10280 the result is None. For 0x0416, start lands on Cyrillic
                // (0x0400 to 0x04FF) and that index is returned, cast to UnicodeBlock because slot
                // index and enum value coincide.
                if (codePoint >= blockRange.FirstCode)
                    return (UnicodeBlock)start;
            }

            // Reached for a gap code or when no slot ends at or after the code point.
            return UnicodeBlock.None;
        }

        /// <summary>
        /// Retrieves the character range of the specified Unicode block.
        /// </summary>
        public static (int firstCode, int lastCode) GetInterval(UnicodeBlock unicodeBlock)
        {
            // None has no range and returns (-1, -1), which cannot be confused with a real block
            // because every table range starts at 0 or above. Any other value indexes the table
            // directly, so a value outside the array bounds throws IndexOutOfRangeException.
            if (unicodeBlock == UnicodeBlock.None)
                return (-1, -1);

            var interval = blockIntervals[(int)unicodeBlock];
            return (interval.FirstCode, interval.LastCode);
        }

        /// <summary>
        /// The list starts empty, so ToHashSet on a new instance returns an empty set. Every other
        /// constructor chains here first.
        /// </summary>
        public Utf32CodeSet()
        {
            m_Intervals = new List<Utf32Interval>();
        }

        /// <summary>
        /// Specifies an array of <see cref="int"/> elements representing Unicode code point ranges.
        /// This can be specified as a standard .NET array (<see cref="Array"/>) or as parameter (params <see cref="int"/>[]).
        /// </summary>
        /// <param name="firstLastCodes">An array in which arrays represent first and last code points of range pairs.</param>
        public Utf32CodeSet(params int[] firstLastCodes)
            : this()
        {
            // A null array gives an empty set.
            if (firstLastCodes != null)
            {
                int len = firstLastCodes.Length;
                // Reads the values as (first, last) pairs, both ends inclusive. With an odd count
                // the final value has no partner, and reading firstLastCodes[i + 1] then throws
                // IndexOutOfRangeException.
                for (int i = 0; i < len; i += 2)
                {
                    int firstCode = firstLastCodes[i];
                    int lastCode = firstLastCodes[i + 1];
                    // A pair with last below first is dropped without error, so 0x41, 0x5A, 0x30,
                    // 0x20 keeps only 0x41..0x5A. A pair with first equal to last adds a single
                    // code. Values are not checked against 0..0x10FFFF.
                    if (lastCode >= firstCode)
                        m_Intervals.Add(new Utf32Interval(firstCode, lastCode));
                }
            }
        }

        /// <summary>
        /// Specifies an array of <see cref="UnicodeBlock"/>s directly representing Unicode blocks.
        /// This can be specified as a standard .NET array (<see cref="Array"/>) or as parameter (params <see cref="UnicodeBlock"/>[]).
        /// </summary>
        public Utf32CodeSet(params UnicodeBlock[] unicodeBlocks)
            : this()
        {
            // A null array adds nothing.
            if (unicodeBlocks != null)
            {
                for (int i = 0; i < unicodeBlocks.Length; i++)
                {
                    var unicodeBlock = unicodeBlocks[i];
                    // Each block other than None becomes an include entry that spans the block's
                    // table range and carries the block in its flags. None entries are skipped,
                    // and a repeated block is added again as a second entry.
                    if (unicodeBlock != UnicodeBlock.None)
                    {
                        var interval = blockIntervals[(int)unicodeBlock];
                        m_Intervals.Add(Utf32Interval.CreateWithBlock(interval.FirstCode, interval.LastCode, unicodeBlock));
                    }
                }
            }
        }

        /// <summary>
        /// Gets the <see cref="Utf32Interval"/> collection.
        /// </summary>
        public List<Utf32Interval> Intervals => m_Intervals;

        /// <summary>
        /// Convert a Unicode codepoint interval to a <see cref="HashSet{Int32}"/>.
        /// </summary>
        public HashSet<int> ToHashSet()
        {
            // Each call builds a new set, so Append or Exclude calls made afterwards do not change
            // a set that was already returned.
            var hashSet = new HashSet<int>();
            var intervals = m_Intervals;
            // Replays the entries in list order. Include entries add every code in their range and
            // exclude entries remove them. An exclusion only removes codes added by earlier
            // entries: Append(0x41, 0x5A).Exclude(0x45, 0x45) yields 25 codes, while Exclude(0x45,
            // 0x45).Append(0x41, 0x5A) yields all 26.
            for (int i = 0; i < intervals.Count; i++)
            {
                var interval = intervals[i];
                var firstCode = interval.FirstCode;
                // The inclusive length, so 0x41..0x5A gives 0x5A - 0x41 + 1 = 26. Codes are added
                // one at a time, so the cost grows with the total width of the ranges; one
                // SupplementaryPrivateUseArea_B entry alone adds 65,536 codes.
                var length = interval.LastCode - firstCode + 1;
                if (!interval.Exclude)
                {
                    for (int j = 0; j < length; j++)
                        hashSet.Add(firstCode + j);
                }
                else
                {
                    // HashSet.Remove on a code that is absent does nothing, so excluding a range
                    // that no earlier entry added leaves the set unchanged.
                    for (int j = 0; j < length; j++)
                        hashSet.Remove(firstCode + j);
                }
            }

            return hashSet;
        }

        /// <summary>
        /// Adds a unicode codepoint range to this.
        /// </summary>
        /// <param name="firstCode">Specifies the first code.</param>
        /// <param name="lastCode">Specifies the last code.</param>
        public Utf32CodeSet Append(int firstCode, int lastCode)
        {
            // A reversed range is ignored without error, and the instance is returned either way
            // so calls can be chained. Nothing is merged or deduplicated when the entry is added.
            if (lastCode >= firstCode)
                m_Intervals.Add(new Utf32Interval(firstCode, lastCode));

            return this;
        }

        /// <summary>
        /// Adds a <see cref="UnicodeBlock"/> to this.
        /// </summary>
        public Utf32CodeSet Append(UnicodeBlock unicodeBlock)
        {
            // None is skipped. Any other block adds its table range tagged with the block, the
            // same way the UnicodeBlock[] constructor does.
            if (unicodeBlock != UnicodeBlock.None)
            {
                var interval = blockIntervals[(int)unicodeBlock];
                m_Intervals.Add(Utf32Interval.CreateWithBlock(interval.FirstCode, interval.LastCode, unicodeBlock));
            }

            return this;
        }

        /// <summary>
        /// Specifies an array of <see cref="UnicodeBlock"/>s directly representing Unicode blocks.
        /// This can be specified as a standard .NET array (a type derived from <see cref="Array"/>) or
        /// as parameter (params <see cref="UnicodeBlock"/>[]).
        /// </summary>
        public Utf32CodeSet Append(params UnicodeBlock[] unicodeBlocks)
        {
            // Applies the same rule to each element as the UnicodeBlock[] constructor. A null
            // array adds nothing and the method still returns this.
            if (unicodeBlocks != null)
            {
                for (int i = 0; i < unicodeBlocks.Length; i++)
                {
                    var unicodeBlock = unicodeBlocks[i];
                    if (unicodeBlock != UnicodeBlock.None)
                    {
                        var interval = blockIntervals[(int)unicodeBlock];
                        m_Intervals.Add(Utf32Interval.CreateWithBlock(interval.FirstCode, interval.LastCode, unicodeBlock));
                    }
                }
            }

            return this;
        }

        /// <summary>
        /// Excludes a unicode codepoint range.
        /// </summary>
        /// <param name="firstCode">Specifies the first code.</param>
        /// <param name="lastCode">Specifies the last code.</param>
        public Utf32CodeSet Exclude(int firstCode, int lastCode)
        {
            // Records an exclude entry rather than removing anything now. It takes effect only
            // when ToHashSet reaches it, and only against codes added before it in the list. A
            // reversed range is ignored.
            if (lastCode >= firstCode)
                m_Intervals.Add(new Utf32Interval(firstCode, lastCode, true));

            return this;
        }

        /// <summary>
        /// Excludes a <see cref="UnicodeBlock"/>.
        /// </summary>
        public Utf32CodeSet Exclude(UnicodeBlock unicodeBlock)
        {
            // Goes through CreateExcludedWithBlock, so the entry reports this block through
            // UnicodeBlock and true through Exclude. None adds nothing.
            if (unicodeBlock != UnicodeBlock.None)
            {
                var interval = blockIntervals[(int)unicodeBlock];
                m_Intervals.Add(Utf32Interval.CreateExcludedWithBlock(interval.FirstCode, interval.LastCode, unicodeBlock, true));
            }

            return this;
        }

        /// <summary>
        /// Excludes array of <see cref="UnicodeBlock"/>s.
        /// </summary>
        public Utf32CodeSet Exclude(params UnicodeBlock[] unicodeBlocks)
        {
            // A null array adds nothing. Blocks other than None each become an exclude entry in
            // array order.
            if (unicodeBlocks != null)
            {
                for (int i = 0; i < unicodeBlocks.Length; i++)
                {
                    var unicodeBlock = unicodeBlocks[i];
                    if (unicodeBlock != UnicodeBlock.None)
                    {
                        var interval = blockIntervals[(int)unicodeBlock];
                        m_Intervals.Add(Utf32Interval.CreateExcludedWithBlock(interval.FirstCode, interval.LastCode, unicodeBlock, true));
                    }
                }
            }

            return this;
        }
    }

    /// <summary>
    /// Represents a interval of UTF-32 characters in a <see cref="Utf32CodeSet"/>.
    /// </summary>
    public struct Utf32Interval
    {
        /// <summary>
        /// Layout of m_FlagsValue: bits 0 to 15 hold the UnicodeBlock value and bit 16 holds the
        /// exclude flag. flagValue1 is 1 &lt;&lt; 16 = 0x10000, just above the 0xFFFF block mask,
        /// so the two parts stay separate as long as block values remain below 65,536.
        /// </summary>
        private const int flagExcludeIndex = 16;
        private const int flagValue1 = 1 << flagExcludeIndex;
        const int unicodeBlockMask = 0xffff;  // UnicodeBlock value is always < 65536.

        private readonly int m_FirstValue;
        private readonly int m_LastValue;
        /// <summary>
        /// Not readonly because the factory methods set it through an object initializer after the
        /// constructor has stored 0.
        /// </summary>
        private int m_FlagsValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="Utf32Interval"/> class.
        /// </summary>
        public Utf32Interval(int firstCode, int lastCode)
        {
            // Intervals built this way keep block bits 0, so UnicodeBlock reports (UnicodeBlock)0.
            // The codes are stored without any range or order check.
            m_FirstValue = firstCode;
            m_LastValue = lastCode;
            m_FlagsValue = 0;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Utf32Interval"/> class.
        /// </summary>
        public Utf32Interval(int firstCode, int lastCode, bool exclude)
        {
            m_FirstValue = firstCode;
            m_LastValue = lastCode;
            // With exclude true the flags are 0x10000 and the block bits stay 0.
            m_FlagsValue = exclude ? flagValue1 : 0;
        }

        /// <summary>
        /// Puts the block value in the low bits with the exclude bit clear. The initializer
        /// overwrites the 0 that the two-argument constructor stored.
        /// </summary>
        internal static Utf32Interval CreateWithBlock(int firstCode, int lastCode, UnicodeBlock unicodeBlock) =>
            new Utf32Interval(firstCode, lastCode) { m_FlagsValue = (int)unicodeBlock };

        internal static Utf32Interval CreateExcludedWithBlock(int firstCode, int lastCode, UnicodeBlock unicodeBlock, bool exclude)
        {
            // For a block whose value is 5 and exclude true, the flags become 5 | 0x10000 =
            // 0x10005. UnicodeBlock then masks this back to 5, and Exclude reads bit 16 as set.
            var flagValue = (int)unicodeBlock;
            if (exclude)
                flagValue |= flagValue1;

            return new Utf32Interval(firstCode, lastCode) { m_FlagsValue = flagValue };
        }

        /// <summary>
        /// Gets the first code of the interval. This code is included in the range.
        /// </summary>
        public int FirstCode => m_FirstValue;

        /// <summary>
        /// Gets the last code of the interval. This code is included in the range.
        /// </summary>
        public int LastCode => m_LastValue;

        /// <summary>
        /// Masks off the exclude bit, so an excluded block entry still reports its block.
        /// </summary>
        public UnicodeBlock UnicodeBlock => (UnicodeBlock)(m_FlagsValue & unicodeBlockMask);

        /// <summary>
        /// Gets a value indicating whether the characters denoted by the interval is to be excluded.
        /// </summary>
        public bool Exclude => (m_FlagsValue & flagValue1) != 0;
    }
}
