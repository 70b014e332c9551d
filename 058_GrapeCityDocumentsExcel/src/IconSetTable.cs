/*
 * Maps each built-in icon set to the icons it shows and converts between icon set values and their
 * names. iconSets holds one row per IconSetType2 value from Icon3Arrows (1) to Icon5Boxes (20) in
 * enum order, and GetIcons finds a row by subtracting one from the enum value. The rows are built
 * from the IconSetSelection values in IconSetEntries, and several rows borrow entries tagged with
 * another set, so an entry's IconSet can differ from the row it sits in. ToName and ParseIconSet
 * translate between enum values and names such as 3Arrows.
 */
using System;
using GrapeCity.Documents.Excel.Resources;
using static GrapeCity.Documents.Excel.IconSetEntries;

namespace GrapeCity.Documents.Excel
{
  static class IconSetTable
  {
    /// <summary>
    /// Row order must follow IconSetType2 numbering, since GetIcons indexes by enum value minus
    /// one; each row has as many entries as the count in its set's name. Borrowed entries include
    /// the last one of the 3Signs row (TrafficLights3Set1Index2), the last three of the
    /// 4TrafficLights row (from 3TrafficLights1) and the last one of the 5Quarters row
    /// (RedToBlack4Index0).
    /// </summary>
    static readonly IconSetSelection[][] iconSets = new[]
    {
      new[] {Arrows3Index0, Arrows3Index1, Arrows3Index2},
      new[] {Arrows3GrayIndex0, Arrows3GrayIndex1, Arrows3GrayIndex2},
      new[] {Flags3Index0, Flags3Index1, Flags3Index2},
      new[] {TrafficLights3Set1Index0, TrafficLights3Set1Index1, TrafficLights3Set1Index2},
      new[] {TrafficLights3Set2Index0, TrafficLights3Set2Index1, TrafficLights3Set2Index2},
      new[] {Signs3Index0, Signs3Index1, TrafficLights3Set1Index2},
      new[] {Symbols3Index0, Symbols3Index1, Symbols3Index2},
      new[] {Symbols3Set2Index0, Symbols3Set2Index1, Symbols3Set2Index2},
      new[] {Arrows3Index0, Arrows4Index1, Arrows4Index2, Arrows3Index2},
      new[] {Arrows3GrayIndex0, Arrows4GrayIndex1, Arrows4GrayIndex2, Arrows3GrayIndex2},
      new[] {RedToBlack4Index0, RedToBlack4Index1, RedToBlack4Index2, RedToBlack4Index3},
      new[] {Rating4Index0, Rating4Index1, Rating4Index2, Rating4Index3},
      new[] {TrafficLights4Index0, TrafficLights3Set1Index0, TrafficLights3Set1Index1, TrafficLights3Set1Index2},
      new[] {Arrows3Index0, Arrows4Index1, Arrows3Index1, Arrows4Index2, Arrows3Index2},
      new[] {Arrows3GrayIndex0, Arrows4GrayIndex1, Arrows3GrayIndex1, Arrows4GrayIndex2, Arrows3GrayIndex2},
      new[] {Rating5Index0, Rating4Index0, Rating4Index1, Rating4Index2, Rating4Index3},
      new[] {Quarters5Index0, Quarters5Index1, Quarters5Index2, Quarters5Index3, RedToBlack4Index0},
      new[] {Stars3Index0, Stars3Index1, Stars3Index2},
      new[] {Triangles3Index0, Triangles3Index1, Triangles3Index2},
      new[] {Boxes5Index0, Boxes5Index1, Boxes5Index2, Boxes5Index3, Boxes5Index4}
    };

    public static IconSetSelection[][] IconSets
    {
      get
      {
        // Returns the shared table itself, not a copy, so a change to any row is seen by GetIcons
        // and by every other caller.
        return iconSets;
      }
    }

    public static string ToName(this IconSetType2 iconSet)
    {
      // Names are the enum member names without the Icon prefix, the form ParseIconSet expects
      // back. CustomSet is the exception: it gives Custom, and ParseIconSet does not map that back
      // because iconCustom names no member. A value outside the enum throws
      // ArgumentOutOfRangeException.
      switch (iconSet)
      {
        case IconSetType2.CustomSet: return "Custom";
        case IconSetType2.Icon3Arrows: return "3Arrows";
        case IconSetType2.Icon3ArrowsGray: return "3ArrowsGray";
        case IconSetType2.Icon3Flags: return "3Flags";
        case IconSetType2.Icon3TrafficLights1: return "3TrafficLights1";
        case IconSetType2.Icon3TrafficLights2: return "3TrafficLights2";
        case IconSetType2.Icon3Signs: return "3Signs";
        case IconSetType2.Icon3Symbols: return "3Symbols";
        case IconSetType2.Icon3Symbols2: return "3Symbols2";
        case IconSetType2.Icon4Arrows: return "4Arrows";
        case IconSetType2.Icon4ArrowsGray: return "4ArrowsGray";
        case IconSetType2.Icon4RedToBlack: return "4RedToBlack";
        case IconSetType2.Icon4Rating: return "4Rating";
        case IconSetType2.Icon4TrafficLights: return "4TrafficLights";
        case IconSetType2.Icon5Arrows: return "5Arrows";
        case IconSetType2.Icon5ArrowsGray: return "5ArrowsGray";
        case IconSetType2.Icon5Rating: return "5Rating";
        case IconSetType2.Icon5Quarters: return "5Quarters";
        case IconSetType2.Icon3Stars: return "3Stars";
        case IconSetType2.Icon3Triangles: return "3Triangles";
        case IconSetType2.Icon5Boxes: return "5Boxes";
        case IconSetType2.IconNoIcons: return "NoIcons";
        default:
          throw new ArgumentOutOfRangeException(nameof(iconSet), ResourceStrings.ExceptionOutOfRange2 + iconSet);
      }
    }

    public static IconSetSelection[] GetIcons(this IconSetType2 iconSet)
    {
      // Enum value n reads row n - 1, so Icon3Arrows (1) reads row 0 and Icon5Boxes (20) reads row
      // 19. CustomSet (0) and negative values are not decremented and also read row 0, while
      // IconNoIcons (21) and any larger value give an empty array instead of throwing.
      var index = 0;
      if ((int)iconSet > 0) index = (int)iconSet - 1;
      if (index >= 0 && index < iconSets.Length)
        return iconSets[index];
      return new IconSetSelection[0];
    }

    public static bool IsExtended(this IconSetType2 iconSet)
    {
      // True for the values 18 to 21: Icon3Stars, Icon3Triangles, Icon5Boxes and IconNoIcons.
      return (int)iconSet >= 18 && (int)iconSet <= 21;
    }

    public static IconSetType2 ParseIconSet(string name)
    {
      // Adds the icon prefix and parses ignoring case, so 3arrows and 3Arrows both give
      // Icon3Arrows; a name that matches no member makes Enum.Parse throw ArgumentException.
      name = "icon" + name;
      return (IconSetType2)Enum.Parse(typeof(IconSetType2), name, true);
    }
  }

  /// <summary>
  /// Named IconSetSelection values, each pairing a set with a zero-based icon index, shared by the
  /// rows of IconSetTable. IconSetSelection is a struct (ConditionalFormatRule holds it as a
  /// nullable), so these readonly fields hand out copies and cannot be changed through them. Some
  /// sets define only part of their indices here, and their rows fill the other positions with
  /// entries of other sets.
  /// </summary>
  static class IconSetEntries
  {
    public static readonly IconSetSelection Arrows3Index0 = new IconSetSelection {IconSet = IconSetType2.Icon3Arrows, IconIndex = 0 };
    public static readonly IconSetSelection Arrows3Index1 = new IconSetSelection {IconSet = IconSetType2.Icon3Arrows, IconIndex = 1 };
    public static readonly IconSetSelection Arrows3Index2 = new IconSetSelection {IconSet = IconSetType2.Icon3Arrows, IconIndex = 2 };

    public static readonly IconSetSelection Arrows3GrayIndex0 = new IconSetSelection {IconSet = IconSetType2.Icon3ArrowsGray, IconIndex = 0 };
    public static readonly IconSetSelection Arrows3GrayIndex1 = new IconSetSelection {IconSet = IconSetType2.Icon3ArrowsGray, IconIndex = 1 };
    public static readonly IconSetSelection Arrows3GrayIndex2 = new IconSetSelection {IconSet = IconSetType2.Icon3ArrowsGray, IconIndex = 2 };

    public static readonly IconSetSelection Flags3Index0 = new IconSetSelection {IconSet = IconSetType2.Icon3Flags, IconIndex = 0 };
    public static readonly IconSetSelection Flags3Index1 = new IconSetSelection {IconSet = IconSetType2.Icon3Flags, IconIndex = 1 };
    public static readonly IconSetSelection Flags3Index2 = new IconSetSelection {IconSet = IconSetType2.Icon3Flags, IconIndex = 2 };

    public static readonly IconSetSelection TrafficLights3Set1Index0 = new IconSetSelection {IconSet = IconSetType2.Icon3TrafficLights1, IconIndex = 0 };
    public static readonly IconSetSelection TrafficLights3Set1Index1 = new IconSetSelection {IconSet = IconSetType2.Icon3TrafficLights1, IconIndex = 1 };
    public static readonly IconSetSelection TrafficLights3Set1Index2 = new IconSetSelection {IconSet = IconSetType2.Icon3TrafficLights1, IconIndex = 2 };

    public static readonly IconSetSelection TrafficLights3Set2Index0 = new IconSetSelection {IconSet = IconSetType2.Icon3TrafficLights2, IconIndex = 0 };
    public static readonly IconSetSelection TrafficLights3Set2Index1 = new IconSetSelection {IconSet = IconSetType2.Icon3TrafficLights2, IconIndex = 1 };
    public static readonly IconSetSelection TrafficLights3Set2Index2 = new IconSetSelection {IconSet = IconSetType2.Icon3TrafficLights2, IconIndex = 2 };

    /// <summary>
    /// Icon3Signs has only indices 0 and 1; position 2 of its row is TrafficLights3Set1Index2.
    /// </summary>
    public static readonly IconSetSelection Signs3Index0 = new IconSetSelection {IconSet = IconSetType2.Icon3Signs, IconIndex = 0 };
    public static readonly IconSetSelection Signs3Index1 = new IconSetSelection {IconSet = IconSetType2.Icon3Signs, IconIndex = 1 };

    public static readonly IconSetSelection Symbols3Index0 = new IconSetSelection {IconSet = IconSetType2.Icon3Symbols, IconIndex = 0 };
    public static readonly IconSetSelection Symbols3Index1 = new IconSetSelection {IconSet = IconSetType2.Icon3Symbols, IconIndex = 1 };
    public static readonly IconSetSelection Symbols3Index2 = new IconSetSelection {IconSet = IconSetType2.Icon3Symbols, IconIndex = 2 };

    public static readonly IconSetSelection Symbols3Set2Index0 = new IconSetSelection {IconSet = IconSetType2.Icon3Symbols2, IconIndex = 0 };
    public static readonly IconSetSelection Symbols3Set2Index1 = new IconSetSelection {IconSet = IconSetType2.Icon3Symbols2, IconIndex = 1 };
    public static readonly IconSetSelection Symbols3Set2Index2 = new IconSetSelection {IconSet = IconSetType2.Icon3Symbols2, IconIndex = 2 };

    /// <summary>
    /// Icon4Arrows defines only indices 1 and 2; positions 0 and 3 of its row come from
    /// Icon3Arrows.
    /// </summary>
    public static readonly IconSetSelection Arrows4Index1 = new IconSetSelection {IconSet = IconSetType2.Icon4Arrows, IconIndex = 1 };
    public static readonly IconSetSelection Arrows4Index2 = new IconSetSelection {IconSet = IconSetType2.Icon4Arrows, IconIndex = 2 };

    public static readonly IconSetSelection Arrows4GrayIndex1 = new IconSetSelection {IconSet = IconSetType2.Icon4ArrowsGray, IconIndex = 1 };
    public static readonly IconSetSelection Arrows4GrayIndex2 = new IconSetSelection {IconSet = IconSetType2.Icon4ArrowsGray, IconIndex = 2 };

    public static readonly IconSetSelection RedToBlack4Index0 = new IconSetSelection {IconSet = IconSetType2.Icon4RedToBlack, IconIndex = 0 };
    public static readonly IconSetSelection RedToBlack4Index1 = new IconSetSelection {IconSet = IconSetType2.Icon4RedToBlack, IconIndex = 1 };
    public static readonly IconSetSelection RedToBlack4Index2 = new IconSetSelection {IconSet = IconSetType2.Icon4RedToBlack, IconIndex = 2 };
    public static readonly IconSetSelection RedToBlack4Index3 = new IconSetSelection {IconSet = IconSetType2.Icon4RedToBlack, IconIndex = 3 };

    public static readonly IconSetSelection Quarters5Index0 = new IconSetSelection {IconSet = IconSetType2.Icon5Quarters, IconIndex = 0 };
    public static readonly IconSetSelection Quarters5Index1 = new IconSetSelection {IconSet = IconSetType2.Icon5Quarters, IconIndex = 1 };
    public static readonly IconSetSelection Quarters5Index2 = new IconSetSelection {IconSet = IconSetType2.Icon5Quarters, IconIndex = 2 };
    public static readonly IconSetSelection Quarters5Index3 = new IconSetSelection {IconSet = IconSetType2.Icon5Quarters, IconIndex = 3 };

    public static readonly IconSetSelection Rating4Index0 = new IconSetSelection {IconSet = IconSetType2.Icon4Rating, IconIndex = 0 };
    public static readonly IconSetSelection Rating4Index1 = new IconSetSelection {IconSet = IconSetType2.Icon4Rating, IconIndex = 1 };
    public static readonly IconSetSelection Rating4Index2 = new IconSetSelection {IconSet = IconSetType2.Icon4Rating, IconIndex = 2 };
    public static readonly IconSetSelection Rating4Index3 = new IconSetSelection {IconSet = IconSetType2.Icon4Rating, IconIndex = 3 };

    /// <summary>
    /// Icon4TrafficLights and Icon5Rating each define only index 0; their rows take the remaining
    /// positions from 3TrafficLights1 and 4Rating.
    /// </summary>
    public static readonly IconSetSelection TrafficLights4Index0 = new IconSetSelection {IconSet = IconSetType2.Icon4TrafficLights, IconIndex = 0 };

    public static readonly IconSetSelection Rating5Index0 = new IconSetSelection {IconSet = IconSetType2.Icon5Rating, IconIndex = 0 };

    public static readonly IconSetSelection Stars3Index0 = new IconSetSelection {IconSet = IconSetType2.Icon3Stars, IconIndex = 0 };
    public static readonly IconSetSelection Stars3Index1 = new IconSetSelection {IconSet = IconSetType2.Icon3Stars, IconIndex = 1 };
    public static readonly IconSetSelection Stars3Index2 = new IconSetSelection {IconSet = IconSetType2.Icon3Stars, IconIndex = 2 };

    public static readonly IconSetSelection Triangles3Index0 = new IconSetSelection {IconSet = IconSetType2.Icon3Triangles, IconIndex = 0 };
    public static readonly IconSetSelection Triangles3Index1 = new IconSetSelection {IconSet = IconSetType2.Icon3Triangles, IconIndex = 1 };
    public static readonly IconSetSelection Triangles3Index2 = new IconSetSelection {IconSet = IconSetType2.Icon3Triangles, IconIndex = 2 };

    public static readonly IconSetSelection Boxes5Index0 = new IconSetSelection {IconSet = IconSetType2.Icon5Boxes, IconIndex = 0 };
    public static readonly IconSetSelection Boxes5Index1 = new IconSetSelection {IconSet = IconSetType2.Icon5Boxes, IconIndex = 1 };
    public static readonly IconSetSelection Boxes5Index2 = new IconSetSelection {IconSet = IconSetType2.Icon5Boxes, IconIndex = 2 };
    public static readonly IconSetSelection Boxes5Index3 = new IconSetSelection {IconSet = IconSetType2.Icon5Boxes, IconIndex = 3 };
    public static readonly IconSetSelection Boxes5Index4 = new IconSetSelection {IconSet = IconSetType2.Icon5Boxes, IconIndex = 4 };
  }
}
