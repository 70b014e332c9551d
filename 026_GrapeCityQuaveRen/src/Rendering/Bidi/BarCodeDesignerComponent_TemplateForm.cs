/*
 * Supplies the static helpers of a bidirectional text pass: characters are classified through
 * UnicodeClassifier, classes are folded into strong, weak or neutral categories, and text becomes
 * a CharType array carrying a paragraph LevelOverride. Arrays whose CharType levels differ are cut
 * into MapEntry ranges of equal level, and UpdateMap keeps those ranges aligned when an element is
 * removed. MirrorUnicodeString swaps paired characters through a code-point table that is built on
 * first use under a lock and then read without one. LevelOverride, LevelRun and MapEntry are plain
 * mutable structs, so code that edits one held in a list must write it back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.ReportsCore.Tools;

namespace GrapeCity.QuaveRen.Rendering.Bidi
{
  static public class Helper
  {
    /// <summary>
    /// Lock for building BidiMirroring, so concurrent first callers of MirrorUnicodeString cannot
    /// fill the table at the same time.
    /// </summary>
    private readonly static object syncRoot = new object();

    /// <summary>
    /// Set once the mirroring table has been completely filled.
    /// </summary>
    private static volatile bool mirrorLoaded;

    /// <summary>
    /// Reads only the code point at index 0, combining a surrogate pair; Char.ConvertToUtf32 throws
    /// for null or empty input and for an invalid surrogate at that index, and later characters are
    /// ignored.
    /// </summary>
    public static bool DetermineUnicodeClassIs(string unicodeCharacter, UnicodeClass unicodeClass)
    {
        return (DetermineUnicodeClassIs(Char.ConvertToUtf32(unicodeCharacter, 0), unicodeClass));
    }

    /// <summary>
    /// Compares the classifier's result for one code point with the expected class.
    /// </summary>
    public static bool DetermineUnicodeClassIs(int unicodeValue, UnicodeClass unicodeClass)
    {
      return UnicodeClassifier.Classify(unicodeValue) == unicodeClass;
    }

    /// <summary>
    /// Same first-code-point rule and the same exceptions as DetermineUnicodeClassIs(string), but
    /// returns the class itself.
    /// </summary>
    public static UnicodeClass DetermineUnicodeClass(string unicodeCharacter)
    {
      return UnicodeClassifier.Classify(Char.ConvertToUtf32(unicodeCharacter, 0));
    }

    /// <summary>
    /// Embeddings, overrides and the three strong letter classes are Strong; Pop, both number
    /// classes, separators, terminators, non-spacing marks and boundary neutrals are Weak;
    /// WhiteSpace, OtherNeutral and any class not listed fall to Neutral through default.
    /// </summary>
    public static UnicodeCharacterCategory DetermineCategory(UnicodeClass unicodeClass)
    {
      switch (unicodeClass)
      {
        // Strong Type
        case UnicodeClass.LeftToRight:
        case UnicodeClass.EmbedLtr:
        case UnicodeClass.OverrideLtr:
        case UnicodeClass.RightToLeft:
        case UnicodeClass.ArabicLetter:
        case UnicodeClass.EmbedRtl:
        case UnicodeClass.OverrideRtl:
          return UnicodeCharacterCategory.Strong;
        // Weak Type
        case UnicodeClass.Pop:
        case UnicodeClass.EuropeanNumber:
        case UnicodeClass.EuropeanSeparator:
        case UnicodeClass.EuropeanTerminator:
        case UnicodeClass.ArabicNumber:
        case UnicodeClass.CommonSeparator:
        case UnicodeClass.NonSpacingMark:
        case UnicodeClass.BoundaryNeutral:
          return UnicodeCharacterCategory.Weak;
        // Neutral Type
        case UnicodeClass.WhiteSpace:
        case UnicodeClass.OtherNeutral:
        default:
          return UnicodeCharacterCategory.Neutral;
      }
    }

    /// <summary>
    /// Differs from DetermineCategory only by counting EuropeanNumber and ArabicNumber as Strong:
    /// EuropeanNumber gives Strong here but Weak there, while every other class maps the same way
    /// in both.
    /// </summary>
    public static UnicodeCharacterCategory DetermineStrongTextCategory(UnicodeClass unicodeClass)
    {
        switch (unicodeClass)
        {
            // Strong Type
            case UnicodeClass.LeftToRight:
            case UnicodeClass.EmbedLtr:
            case UnicodeClass.OverrideLtr:
            case UnicodeClass.RightToLeft:
            case UnicodeClass.ArabicLetter:
            case UnicodeClass.EmbedRtl:
            case UnicodeClass.OverrideRtl:
            case UnicodeClass.EuropeanNumber:
            case UnicodeClass.ArabicNumber:
                return UnicodeCharacterCategory.Strong;
            // Weak Type
            case UnicodeClass.Pop:
            case UnicodeClass.EuropeanSeparator:
            case UnicodeClass.EuropeanTerminator:
            case UnicodeClass.CommonSeparator:
            case UnicodeClass.NonSpacingMark:
            case UnicodeClass.BoundaryNeutral:
                return UnicodeCharacterCategory.Weak;
            // Neutral Type
            case UnicodeClass.WhiteSpace:
            case UnicodeClass.OtherNeutral:
            default:
                return UnicodeCharacterCategory.Neutral;
        }
    }
        
    /// <summary>
    /// Concatenates Value over the half-open range [start, start + length); a length of zero or
    /// less gives an empty string, and an index past the array end throws IndexOutOfRangeException.
    /// Each += builds a new string.
    /// </summary>
    public static string StringFromCharType(CharType[] types, int start, int length)
    {
      string text = string.Empty;
      for (int j = start; j < start + length; j++)
        text += types[j].Value;
      return text;
    }

    /// <summary>
    /// Whole-array form of the overload above; an empty array yields an empty string, and a null
    /// array throws.
    /// </summary>
    public static string StringFromCharType(CharType[] types)
    {
        string text = string.Empty;
        foreach (CharType type in types)
            text += type.Value;
        return text;
    }
     
    /// <summary>
    /// Returns true as soon as any element's level differs from the first element's; empty and
    /// one-element arrays give false. When it is false on a non-empty array, GetSplitRanges would
    /// return the single range (0, Length).
    /// </summary>
    public static bool NeedsSplit(CharType[] types)
    {
      if (types.Length != 0)
      {
        // Each element is compared with the first element's level, not with its neighbour, and one
        // difference is enough.
        int level = types[0].LevelOverride.Level;
        for (int index = 1; index < types.Length; ++index)
        {
          if (types[index].LevelOverride.Level != level)
            return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Walks the array once, closing a range each time the level changes and opening the next at
    /// that index. Example: levels 0,0,1,1,1,0 give (0,2), (2,3), (5,1). An empty array throws at
    /// types[0].
    /// </summary>
    public static List<MapEntry> GetSplitRanges(CharType[] types)
    {
      List<MapEntry> mapEntryList = new List<MapEntry>();
      int level = types[0].LevelOverride.Level;
      // Stays -1 only until index 0, which always matches the starting level; after that the else
      // branch sets start directly.
      int start = -1;
      int num = 0;
      for (int index = 0; index < types.Length; ++index)
      {
        if (types[index].LevelOverride.Level == level)
        {
          if (start == -1)
            start = index;
          ++num;
        }
        else
        {
          if (num > 0)
            mapEntryList.Add(new MapEntry(start, num));
          // A level change ends the current range before this index and opens a new one of length
          // 1 here.
          level = types[index].LevelOverride.Level;
          num = 1;
          start = index;
        }
      }
      // Flushes the final run, which the loop never closes because no level change follows it.
      if (num > 0)
        mapEntryList.Add(new MapEntry(start, num));
      return mapEntryList;
    }

    /// <summary>
    /// Builds one byte per UTF-16 unit, holding the UnicodeClass value cast to byte. GetUnicodeChar
    /// takes i by ref, so the class is stored at the index i holds after that call; if the call
    /// moves i past a unit, the skipped slot keeps zero.
    /// </summary>
    public static byte[] GetCodes(string text)
    {
      byte[] numArray = new byte[text.Length];
      int i = 0;
      while (i < text.Length)
      {
          var unicodeChar = StringExtensions.GetUnicodeChar(text, ref i);
          numArray[i] = (byte)DetermineUnicodeClass(unicodeChar);
          i++;
      }
      return numArray;
    }

    /// <summary>
    /// Only LeftToRight, RightToLeft and ArabicLetter count; embedding and override classes, though
    /// Strong in DetermineCategory, give false here.
    /// </summary>
    public static bool IsFirstStrongCharacterType(UnicodeClass unicodeClass)
    {
      switch (unicodeClass)
      {
        case UnicodeClass.LeftToRight:
        case UnicodeClass.RightToLeft:
        case UnicodeClass.ArabicLetter:
          return true;
        default:
          return false;
      }
    }

    /// <summary>
    /// Produces one CharType per GetUnicodeChar call, each given the same paragraphLevel by value.
    /// index is advanced by ref inside that call and then once more here, so if the call steps over
    /// a surrogate pair the array is shorter than text.Length.
    /// </summary>
    public static CharType[] CreateCharTypesFromText(string text, LevelOverride paragraphLevel)
    {
      List<CharType> charTypeList = new List<CharType>();
      int index = 0;
      while (index < text.Length)
      {
        var unicodeChar = StringExtensions.GetUnicodeChar(text, ref index);
        charTypeList.Add(new CharType(unicodeChar, paragraphLevel));
        index++;
      }
        
      return charTypeList.ToArray();
    }

    /// <summary>
    /// Keeps ranges aligned after the element at indexRemoved is deleted: a range containing it
    /// loses one from Length, a range starting after it moves Start back by one, and a range ending
    /// at or before it is untouched. Example: (0,2), (2,3), (5,1) with index 3 removed become
    /// (0,2), (2,2), (4,1). A range can shrink to Length 0 and stays in the map.
    /// </summary>
    public static void UpdateMap(int indexRemoved, IList<MapEntry> map)
    {
      for (int index1 = 0; index1 < map.Count; ++index1)
      {
        MapEntry mapEntry = map[index1];
        if (indexRemoved < mapEntry.Start + mapEntry.Length)
        {
          if (indexRemoved >= mapEntry.Start)
          {
            --mapEntry.Length;
          }
          else 
          {
            --mapEntry.Start;
          }
          // MapEntry is a struct, so mapEntry is a copy; without this write-back the change would
          // be lost.
          map[index1] = mapEntry;
        }
      }
    }


    #region Special characters

    /// <summary>
    /// Maps a code point to its mirrored counterpart; null until LoadMirrorCharacters runs.
    /// </summary>
    private static IDictionary<int, int> BidiMirroring;  

    /// <summary>
    /// Returns s with each code point found in BidiMirroring replaced by its mapped value and every
    /// other code point left as is; a surrogate pair is looked up as one code point.
    /// </summary>
    public static string MirrorUnicodeString(string s)
    {
      // Double-checked loading: the volatile flag lets later calls skip the lock, and it is set
      // only after the table is filled, so a thread that sees true also sees every entry.
      if (!mirrorLoaded)
      {
        lock(syncRoot)
        {
          // Rechecks inside the lock because another thread may have built the table while this
          // one waited.
          if (BidiMirroring == null)
          {
            LoadMirrorCharacters();
          }

          mirrorLoaded = true;
        }
      }

      // If no change should be done just return original string
      // This method should consume as less resources as possible
      if (GetCodes(s).Any(x => x == 4))
        return (s);

      // Reached only when GetCodes finds no class code equal to 4; the capacity is just a starting
      // size and the builder grows if needed.
      var result = new System.Text.StringBuilder(s.Length);
      for (var i = 0; i < s.Length; i++)
      {
        // Starts as the single UTF-16 unit and is replaced below by the full code point when a
        // valid pair is found.
        int cp = s[i];

        if (Char.IsHighSurrogate(s[i]))
        {
          // it is necessary to convert surrogate to unicode codepoint
          if (i < s.Length - 1 && Char.IsLowSurrogate(s[i + 1]))
          {
            cp = Char.ConvertToUtf32(s[i], s[i + 1]);
            // Skips the low surrogate so it is not processed again as its own character.
            ++i;
          }
        }

        // A code point without an entry in the table is appended unchanged.
        if (BidiMirroring.TryGetValue(cp, out var mirroredChar) == true)
          cp = mirroredChar;

        // Re-encodes the code point, so a value above the Basic Multilingual Plane becomes two
        // UTF-16 units again.
        result.Append(Char.ConvertFromUtf32(cp));     
      }

      return (result.ToString());      
    }
      
    /// <summary>
    /// Fills the table with code-point pairs, entered as reciprocal entries, A→B alongside B→A, so
    /// mirroring twice restores the input. Dictionary.Add throws on a repeated key, so a key may
    /// appear only once; its single caller runs it under syncRoot.
    /// </summary>
    private static void LoadMirrorCharacters()
    {
      // Presized capacity; the dictionary still grows if more entries are added.
      BidiMirroring = new Dictionary<int, int>(333);
      BidiMirroring.Add(40, 41);
      BidiMirroring.Add(41, 40);
      BidiMirroring.Add(60, 62);
      BidiMirroring.Add(62, 60);
      BidiMirroring.Add(91, 93);
      BidiMirroring.Add(93, 91);
      BidiMirroring.Add(123, 125);
      BidiMirroring.Add(125, 123);
      BidiMirroring.Add(171, 187);
      BidiMirroring.Add(187, 171);
      BidiMirroring.Add(8249, 8250);
      BidiMirroring.Add(8250, 8249);
      BidiMirroring.Add(8261, 8262);
      BidiMirroring.Add(8262, 8261);
      BidiMirroring.Add(8317, 8318);
      BidiMirroring.Add(8318, 8317);
      BidiMirroring.Add(8333, 8334);
      BidiMirroring.Add(8334, 8333);
      BidiMirroring.Add(8712, 8715);
      BidiMirroring.Add(8713, 8716);
      BidiMirroring.Add(8714, 8717);
      BidiMirroring.Add(8715, 8712);
      BidiMirroring.Add(8716, 8713);
      BidiMirroring.Add(8717, 8714);
      BidiMirroring.Add(8725, 10741);
      BidiMirroring.Add(8764, 8765);
      BidiMirroring.Add(8765, 8764);
      BidiMirroring.Add(8771, 8909);
      BidiMirroring.Add(8786, 8787);
      BidiMirroring.Add(8787, 8786);
      BidiMirroring.Add(8788, 8789);
      BidiMirroring.Add(8789, 8788);
      BidiMirroring.Add(8804, 8805);
      BidiMirroring.Add(8805, 8804);
      BidiMirroring.Add(8806, 8807);
      BidiMirroring.Add(8807, 8806);
      BidiMirroring.Add(8808, 8809);
      BidiMirroring.Add(8809, 8808);
      BidiMirroring.Add(8810, 8811);
      BidiMirroring.Add(8811, 8810);
      BidiMirroring.Add(8814, 8815);
      BidiMirroring.Add(8815, 8814);
      BidiMirroring.Add(8816, 8817);
      BidiMirroring.Add(8817, 8816);
      BidiMirroring.Add(8818, 8819);
      BidiMirroring.Add(8819, 8818);
      BidiMirroring.Add(8820, 8821);
      BidiMirroring.Add(8821, 8820);
      BidiMirroring.Add(8822, 8823);
      BidiMirroring.Add(8823, 8822);
      BidiMirroring.Add(8824, 8825);
      BidiMirroring.Add(8825, 8824);
      BidiMirroring.Add(8826, 8827);
      BidiMirroring.Add(8827, 8826);
      BidiMirroring.Add(8828, 8829);
      BidiMirroring.Add(8829, 8828);
      BidiMirroring.Add(8830, 8831);
      BidiMirroring.Add(8831, 8830);
      BidiMirroring.Add(8832, 8833);
      BidiMirroring.Add(8833, 8832);
      BidiMirroring.Add(8834, 8835);
      BidiMirroring.Add(8835, 8834);
      BidiMirroring.Add(8836, 8837);
      BidiMirroring.Add(8837, 8836);
      BidiMirroring.Add(8838, 8839);
      BidiMirroring.Add(8839, 8838);
      BidiMirroring.Add(8840, 8841);
      BidiMirroring.Add(8841, 8840);
      BidiMirroring.Add(8842, 8843);
      BidiMirroring.Add(8843, 8842);
      BidiMirroring.Add(8847, 8848);
      BidiMirroring.Add(8848, 8847);
      BidiMirroring.Add(8849, 8850);
      BidiMirroring.Add(8850, 8849);
      BidiMirroring.Add(8856, 10680);
      BidiMirroring.Add(8866, 8867);
      BidiMirroring.Add(8867, 8866);
      BidiMirroring.Add(8870, 10974);
      BidiMirroring.Add(8872, 10980);
      BidiMirroring.Add(8873, 10979);
      BidiMirroring.Add(8875, 10981);
      BidiMirroring.Add(8880, 8881);
      BidiMirroring.Add(8881, 8880);
      BidiMirroring.Add(8882, 8883);
      BidiMirroring.Add(8883, 8882);
      BidiMirroring.Add(8884, 8885);
      BidiMirroring.Add(8885, 8884);
      BidiMirroring.Add(8886, 8887);
      BidiMirroring.Add(8887, 8886);
      BidiMirroring.Add(8905, 8906);
      BidiMirroring.Add(8906, 8905);
      BidiMirroring.Add(8907, 8908);
      BidiMirroring.Add(8908, 8907);
      BidiMirroring.Add(8909, 8771);
      BidiMirroring.Add(8912, 8913);
      BidiMirroring.Add(8913, 8912);
      BidiMirroring.Add(8918, 8919);
      BidiMirroring.Add(8919, 8918);
      BidiMirroring.Add(8920, 8921);
      BidiMirroring.Add(8921, 8920);
      BidiMirroring.Add(8922, 8923);
      BidiMirroring.Add(8923, 8922);
      BidiMirroring.Add(8924, 8925);
      BidiMirroring.Add(8925, 8924);
      BidiMirroring.Add(8926, 8927);
      BidiMirroring.Add(8927, 8926);
      BidiMirroring.Add(8928, 8929);
      BidiMirroring.Add(8929, 8928);
      BidiMirroring.Add(8930, 8931);
      BidiMirroring.Add(8931, 8930);
      BidiMirroring.Add(8932, 8933);
      BidiMirroring.Add(8933, 8932);
      BidiMirroring.Add(8934, 8935);
      BidiMirroring.Add(8935, 8934);
      BidiMirroring.Add(8936, 8937);
      BidiMirroring.Add(8937, 8936);
      BidiMirroring.Add(8938, 8939);
      BidiMirroring.Add(8939, 8938);
      BidiMirroring.Add(8940, 8941);
      BidiMirroring.Add(8941, 8940);
      BidiMirroring.Add(8944, 8945);
      BidiMirroring.Add(8945, 8944);
      BidiMirroring.Add(8946, 8954);
      BidiMirroring.Add(8947, 8955);
      BidiMirroring.Add(8948, 8956);
      BidiMirroring.Add(8950, 8957);
      BidiMirroring.Add(8951, 8958);
      BidiMirroring.Add(8954, 8946);
      BidiMirroring.Add(8955, 8947);
      BidiMirroring.Add(8956, 8948);
      BidiMirroring.Add(8957, 8950);
      BidiMirroring.Add(8958, 8951);
      BidiMirroring.Add(8968, 8969);
      BidiMirroring.Add(8969, 8968);
      BidiMirroring.Add(8970, 8971);
      BidiMirroring.Add(8971, 8970);
      BidiMirroring.Add(9001, 9002);
      BidiMirroring.Add(9002, 9001);
      BidiMirroring.Add(10088, 10089);
      BidiMirroring.Add(10089, 10088);
      BidiMirroring.Add(10090, 10091);
      BidiMirroring.Add(10091, 10090);
      BidiMirroring.Add(10092, 10093);
      BidiMirroring.Add(10093, 10092);
      BidiMirroring.Add(10094, 10095);
      BidiMirroring.Add(10095, 10094);
      BidiMirroring.Add(10096, 10097);
      BidiMirroring.Add(10097, 10096);
      BidiMirroring.Add(10098, 10099);
      BidiMirroring.Add(10099, 10098);
      BidiMirroring.Add(10100, 10101);
      BidiMirroring.Add(10101, 10100);
      BidiMirroring.Add(10179, 10180);
      BidiMirroring.Add(10180, 10179);
      BidiMirroring.Add(10181, 10182);
      BidiMirroring.Add(10182, 10181);
      BidiMirroring.Add(10197, 10198);
      BidiMirroring.Add(10198, 10197);
      BidiMirroring.Add(10205, 10206);
      BidiMirroring.Add(10206, 10205);
      BidiMirroring.Add(10210, 10211);
      BidiMirroring.Add(10211, 10210);
      BidiMirroring.Add(10212, 10213);
      BidiMirroring.Add(10213, 10212);
      BidiMirroring.Add(10214, 10215);
      BidiMirroring.Add(10215, 10214);
      BidiMirroring.Add(10216, 10217);
      BidiMirroring.Add(10217, 10216);
      BidiMirroring.Add(10218, 10219);
      BidiMirroring.Add(10219, 10218);
      BidiMirroring.Add(10627, 10628);
      BidiMirroring.Add(10628, 10627);
      BidiMirroring.Add(10629, 10630);
      BidiMirroring.Add(10630, 10629);
      BidiMirroring.Add(10631, 10632);
      BidiMirroring.Add(10632, 10631);
      BidiMirroring.Add(10633, 10634);
      BidiMirroring.Add(10634, 10633);
      BidiMirroring.Add(10635, 10636);
      BidiMirroring.Add(10636, 10635);
      BidiMirroring.Add(10637, 10640);
      BidiMirroring.Add(10638, 10639);
      BidiMirroring.Add(10639, 10638);
      BidiMirroring.Add(10640, 10637);
      BidiMirroring.Add(10641, 10642);
      BidiMirroring.Add(10642, 10641);
      BidiMirroring.Add(10643, 10644);
      BidiMirroring.Add(10644, 10643);
      BidiMirroring.Add(10645, 10646);
      BidiMirroring.Add(10646, 10645);
      BidiMirroring.Add(10647, 10648);
      BidiMirroring.Add(10648, 10647);
      BidiMirroring.Add(10680, 8856);
      BidiMirroring.Add(10688, 10689);
      BidiMirroring.Add(10689, 10688);
      BidiMirroring.Add(10692, 10693);
      BidiMirroring.Add(10693, 10692);
      BidiMirroring.Add(10703, 10704);
      BidiMirroring.Add(10704, 10703);
      BidiMirroring.Add(10705, 10706);
      BidiMirroring.Add(10706, 10705);
      BidiMirroring.Add(10708, 10709);
      BidiMirroring.Add(10709, 10708);
      BidiMirroring.Add(10712, 10713);
      BidiMirroring.Add(10713, 10712);
      BidiMirroring.Add(10714, 10715);
      BidiMirroring.Add(10715, 10714);
      BidiMirroring.Add(10741, 8725);
      BidiMirroring.Add(10744, 10745);
      BidiMirroring.Add(10745, 10744);
      BidiMirroring.Add(10748, 10749);
      BidiMirroring.Add(10749, 10748);
      BidiMirroring.Add(10795, 10796);
      BidiMirroring.Add(10796, 10795);
      BidiMirroring.Add(10797, 10798);
      BidiMirroring.Add(10798, 10797);
      BidiMirroring.Add(10804, 10805);
      BidiMirroring.Add(10805, 10804);
      BidiMirroring.Add(10812, 10813);
      BidiMirroring.Add(10813, 10812);
      BidiMirroring.Add(10852, 10853);
      BidiMirroring.Add(10853, 10852);
      BidiMirroring.Add(10873, 10874);
      BidiMirroring.Add(10874, 10873);
      BidiMirroring.Add(10877, 10878);
      BidiMirroring.Add(10878, 10877);
      BidiMirroring.Add(10879, 10880);
      BidiMirroring.Add(10880, 10879);
      BidiMirroring.Add(10881, 10882);
      BidiMirroring.Add(10882, 10881);
      BidiMirroring.Add(10883, 10884);
      BidiMirroring.Add(10884, 10883);
      BidiMirroring.Add(10891, 10892);
      BidiMirroring.Add(10892, 10891);
      BidiMirroring.Add(10897, 10898);
      BidiMirroring.Add(10898, 10897);
      BidiMirroring.Add(10899, 10900);
      BidiMirroring.Add(10900, 10899);
      BidiMirroring.Add(10901, 10902);
      BidiMirroring.Add(10902, 10901);
      BidiMirroring.Add(10903, 10904);
      BidiMirroring.Add(10904, 10903);
      BidiMirroring.Add(10905, 10906);
      BidiMirroring.Add(10906, 10905);
      BidiMirroring.Add(10907, 10908);
      BidiMirroring.Add(10908, 10907);
      BidiMirroring.Add(10913, 10914);
      BidiMirroring.Add(10914, 10913);
      BidiMirroring.Add(10918, 10919);
      BidiMirroring.Add(10919, 10918);
      BidiMirroring.Add(10920, 10921);
      BidiMirroring.Add(10921, 10920);
      BidiMirroring.Add(10922, 10923);
      BidiMirroring.Add(10923, 10922);
      BidiMirroring.Add(10924, 10925);
      BidiMirroring.Add(10925, 10924);
      BidiMirroring.Add(10927, 10928);
      BidiMirroring.Add(10928, 10927);
      BidiMirroring.Add(10931, 10932);
      BidiMirroring.Add(10932, 10931);
      BidiMirroring.Add(10939, 10940);
      BidiMirroring.Add(10940, 10939);
      BidiMirroring.Add(10941, 10942);
      BidiMirroring.Add(10942, 10941);
      BidiMirroring.Add(10943, 10944);
      BidiMirroring.Add(10944, 10943);
      BidiMirroring.Add(10945, 10946);
      BidiMirroring.Add(10946, 10945);
      BidiMirroring.Add(10947, 10948);
      BidiMirroring.Add(10948, 10947);
      BidiMirroring.Add(10949, 10950);
      BidiMirroring.Add(10950, 10949);
      BidiMirroring.Add(10957, 10958);
      BidiMirroring.Add(10958, 10957);
      BidiMirroring.Add(10959, 10960);
      BidiMirroring.Add(10960, 10959);
      BidiMirroring.Add(10961, 10962);
      BidiMirroring.Add(10962, 10961);
      BidiMirroring.Add(10963, 10964);
      BidiMirroring.Add(10964, 10963);
      BidiMirroring.Add(10965, 10966);
      BidiMirroring.Add(10966, 10965);
      BidiMirroring.Add(10974, 8870);
      BidiMirroring.Add(10979, 8873);
      BidiMirroring.Add(10980, 8872);
      BidiMirroring.Add(10981, 8875);
      BidiMirroring.Add(10988, 10989);
      BidiMirroring.Add(10989, 10988);
      BidiMirroring.Add(10999, 11000);
      BidiMirroring.Add(11000, 10999);
      BidiMirroring.Add(11001, 11002);
      BidiMirroring.Add(11002, 11001);
      BidiMirroring.Add(11778, 11779);
      BidiMirroring.Add(11779, 11778);
      BidiMirroring.Add(11780, 11781);
      BidiMirroring.Add(11781, 11780);
      BidiMirroring.Add(11785, 11786);
      BidiMirroring.Add(11786, 11785);
      BidiMirroring.Add(11788, 11789);
      BidiMirroring.Add(11789, 11788);
      BidiMirroring.Add(11804, 11805);
      BidiMirroring.Add(11805, 11804);
      BidiMirroring.Add(12296, 12297);
      BidiMirroring.Add(12297, 12296);
      BidiMirroring.Add(12298, 12299);
      BidiMirroring.Add(12299, 12298);
      BidiMirroring.Add(12300, 12301);
      BidiMirroring.Add(12301, 12300);
      BidiMirroring.Add(12302, 12303);
      BidiMirroring.Add(12303, 12302);
      BidiMirroring.Add(12304, 12305);
      BidiMirroring.Add(12305, 12304);
      BidiMirroring.Add(12308, 12309);
      BidiMirroring.Add(12309, 12308);
      BidiMirroring.Add(12310, 12311);
      BidiMirroring.Add(12311, 12310);
      BidiMirroring.Add(12312, 12313);
      BidiMirroring.Add(12313, 12312);
      BidiMirroring.Add(12314, 12315);
      BidiMirroring.Add(12315, 12314);
      BidiMirroring.Add(65288, 65289);
      BidiMirroring.Add(65289, 65288);
      BidiMirroring.Add(65308, 65310);
      BidiMirroring.Add(65310, 65308);
      BidiMirroring.Add(65339, 65341);
      BidiMirroring.Add(65341, 65339);
      BidiMirroring.Add(65371, 65373);
      BidiMirroring.Add(65373, 65371);
      BidiMirroring.Add(65375, 65376);
      BidiMirroring.Add(65376, 65375);
      BidiMirroring.Add(65378, 65379);
      BidiMirroring.Add(65379, 65378);
    }
    #endregion
  }

  /// <summary>
  /// Pairs an embedding level with its directional override status; as a struct it is passed by
  /// value, so each holder gets its own copy.
  /// </summary>
  public struct LevelOverride
  {
    public int Level;
    public DirectionalOverrideStatus OverrideStatus;

    public LevelOverride(int level, DirectionalOverrideStatus overrideStatus)
    {
      this.Level = level;
      this.OverrideStatus = overrideStatus;
    }
  }

  /// <summary>
  /// A run of characters at one Level; StartOfRunClass and EndOfRunClass are plain fields with no
  /// logic attached here.
  /// </summary>
  public struct LevelRun
  {    
    public UnicodeClass EndOfRunClass;
    public UnicodeClass StartOfRunClass;
    public int Level;
    public CharType[] Characters;

    /// <summary>
    /// Even levels order left to right and odd ones right to left: Level 2 gives LeftToRight and
    /// Level 1 gives RightToLeft. A negative odd level leaves remainder -1, which also gives
    /// RightToLeft.
    /// </summary>
    public UnicodeClass OrderingType
    {
      get
      {
        if ((this.Level % 2) == 0)
          return UnicodeClass.LeftToRight;
        else 
          return UnicodeClass.RightToLeft;
      }
    }
  }

  /// <summary>
  /// Start and Length of a range within a CharType array, produced by GetSplitRanges and adjusted
  /// in place by UpdateMap; the fields are public and mutable.
  /// </summary>
  public struct MapEntry
  {
    public int Start;
    public int Length;

    public MapEntry(int start, int length)
    {
      this.Start = start;
      this.Length = length;
    }
  }
}
