/*
 * Keeps ordered lists of colors, each wrapped in a PaletteColorEntry with a name and sometimes a
 * description, plus a static set of predefined palettes keyed by OfficeColorPalette. The static
 * constructor first fills a table that maps ARGB integers to named System.Drawing colors, then
 * builds the predefined palettes, so a color made through Opaque or ColorFromArgb comes back as
 * the named Color whenever one matches. Standard, Highlight and Office are filled with Add.
 * GrayScale is a Clone of Office, and each later theme is a Clone of the theme built just before
 * it, with indexes 2 to 9 rewritten by Set. Callers get a shared palette from GetColorPalette, or
 * Clone one to get a copy they can edit, and read entries by index, by Color search or by
 * enumeration.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using C1.Win.Ribbon;
using C1.Win.Ribbon.Localization;

#nullable disable

#nullable disable
#pragma warning disable
/// <summary>
/// An ordered, growable list of entries with a theme name; entries keep insertion order, duplicate
/// colors are allowed, and each entry is created with a reference to the palette that owns it.
/// </summary>
internal class ColorPalette : 
  IEnumerable,
  IEnumerable<PaletteColorEntry>
{
  /// <summary>
  /// Backing list for every instance member; it is created in the constructor and never reassigned,
  /// so Clear empties it rather than swapping it out.
  /// </summary>
  private List<PaletteColorEntry> entries;
  /// <summary>
  /// Display name of the theme; the Standard and Highlight palettes pass string.Empty here.
  /// </summary>
  private string themeName;
  /// <summary>
  /// Shared predefined palettes, filled once by InitializePalettes. GetColorPalette hands out these
  /// same instances, so Add, Set or Clear on one of them is seen by every later caller.
  /// </summary>
  private static Dictionary<OfficeColorPalette , ColorPalette> palettes;
  /// <summary>
  /// Maps an ARGB integer to the first named Color registered for it; ColorFromArgb reads it so
  /// palette colors can compare equal to named colors.
  /// </summary>
  private static Dictionary<int , Color> knownColors;

  /// <summary>
  /// Both enumerators walk the backing list itself, so an Add or Clear during enumeration makes the
  /// list enumerator throw InvalidOperationException.
  /// </summary>
  IEnumerator IEnumerable.GetEnumerator() => (IEnumerator) this.entries.GetEnumerator();

  /// <summary>
  /// Yields the live entries in insertion order; foreach over a ColorPalette goes through this
  /// typed form.
  /// </summary>
  IEnumerator<PaletteColorEntry> IEnumerable<PaletteColorEntry>.GetEnumerator() 
  {
    return (IEnumerator<PaletteColorEntry>) this.entries.GetEnumerator();
  }

  /// <summary>
  /// Settable after construction; Clone does not copy it but takes the new name as an argument.
  /// </summary>
  public string ThemeName
  {
    get => this.themeName;
    set => this.themeName = value;
  }

  /// <summary>
  /// Throws ArgumentOutOfRangeException for an index outside 0 to Count - 1, as the backing List
  /// does.
  /// </summary>
  public PaletteColorEntry this[int index] => this.entries[index];

  /// <summary>
  /// Valid indexes for the indexer and Set, and every non-negative IndexOf result, run from 0 to
  /// Count - 1.
  /// </summary>
  public int Count => this.entries.Count;

  /// <summary>
  /// Linear scan using Color.Equals, which compares the name and kind of a color as well as its
  /// ARGB value, so Color.FromArgb of Black's value does not equal Color.Black. Palette colors made
  /// through Opaque are swapped for the registered named instance, so Contains(Color.Black) does
  /// find an entry built from Opaque(0). An empty palette returns false.
  /// </summary>
  public bool Contains(Color color)
  {
    for (int index = 0; index < this.entries.Count; ++index)
    {
      if (this.entries[index].Color.Equals((object) color))
        return true;
    }
    return false;
  }

  /// <summary>
  /// Same matching as Contains, returning the first matching index, or -1 when nothing matches or
  /// the palette is empty. In GrayScale, indexes 1 and 3 both hold Opaque(0), so
  /// IndexOf(Color.Black) stops at 1.
  /// </summary>
  public int IndexOf(Color color)
  {
    for (int index = 0; index < this.entries.Count; ++index)
    {
      if (this.entries[index].Color.Equals((object) color))
        return index;
    }
    return -1;
  }

  /// <summary>
  /// Each Add overload appends at the end, so the new entry's index equals Count before the call;
  /// nothing checks for a color that is already present.
  /// </summary>
  public void Add(Color color) => this.entries.Add(new PaletteColorEntry(this, color));

  /// <summary>
  /// Named form; every entry of the Standard and Highlight palettes is added through it.
  /// </summary>
  public void Add(Color color, string colorName)
  {
    this.entries.Add(new PaletteColorEntry(this, color, colorName));
  }

  /// <summary>
  /// Form used only for the Office palette in this file; its name and description are later copied
  /// by Clone into GrayScale and every theme derived from it.
  /// </summary>
  public void Add(Color color, string colorName, string description)
  {
    this.entries.Add(new PaletteColorEntry(this, color, colorName, description));
  }

  /// <summary>
  /// Changes the entry already at the index instead of replacing it, so the position and Count stay
  /// the same; an index outside the list throws ArgumentOutOfRangeException rather than appending.
  /// </summary>
  public void Set(int index, Color color) => this.entries[index].SetColor(color);

  /// <summary>
  /// Every themed palette calls this on indexes 2 to 9 right after cloning. What the entry keeps
  /// besides color and name is up to SetColor.
  /// </summary>
  public void Set(int index, Color color, string colorName)
  {
    this.entries[index].SetColor(color, colorName);
  }

  /// <summary>
  /// Removes all entries but keeps ThemeName; on a palette from GetColorPalette this empties the
  /// shared instance for all callers.
  /// </summary>
  public void Clear() => this.entries.Clear();

  /// <summary>
  /// Builds a separate palette whose new entries point to the copy, not to this palette, so a later
  /// Set on the copy leaves the source alone. Color, name and description are read at call time,
  /// which is why InitializePalettes finishes every Set on one theme before cloning it for the
  /// next.
  /// </summary>
  public ColorPalette Clone(string themeName)
  {
    ColorPalette withThemeName = new ColorPalette(themeName);
    // Entries are copied in order, so index n in the copy is the same slot as index n in the
    // source.
    foreach (PaletteColorEntry entry in this.entries)
      withThemeName.entries.Add(new PaletteColorEntry(withThemeName, entry.Color, entry.ColorName, entry.Description));
    return withThemeName;
  }

  /// <summary>
  /// Starts empty; themeName is stored as given, including string.Empty or null.
  /// </summary>
  public ColorPalette(string themeName)
  {
    this.entries = new List<PaletteColorEntry>();
    this.themeName = themeName;
  }

  /// <summary>
  /// Returns the shared instance stored for the key; a value that InitializePalettes never stored
  /// makes the dictionary indexer throw KeyNotFoundException. Clone the result to get a copy whose
  /// edits stay private.
  /// </summary>
  public static ColorPalette GetColorPalette(OfficeColorPalette colorPalette)
  {
    return ColorPalette.palettes[colorPalette];
  }

  /// <summary>
  /// Prefers the named Color registered for the exact ARGB value and falls back to an unnamed
  /// Color.FromArgb. For example 0xFF000000 returns Color.Black, while 0x7F000000 has a different
  /// alpha byte, is not in the table and yields an unnamed color.
  /// </summary>
  internal static Color ColorFromArgb(int argb)
  {
    Color color;
    // TryGetValue leaves color unset on a miss, and the fallback fills it, so no exception is
    // raised for values without a name.
    if (!ColorPalette.knownColors.TryGetValue(argb, out color))
      color = Color.FromArgb(argb);
    return color;
  }

  /// <summary>
  /// Runs once, before the first instance is created or any static member is used, so palettes and
  /// knownColors are ready whenever GetColorPalette or ColorFromArgb is called.
  /// </summary>
  static ColorPalette()
  {
    ColorPalette.InitializePalettes();
  }

  /// <summary>
  /// Fills the known-color table first and the palettes second. The order matters because each
  /// Opaque call looks its value up in knownColors; palettes built before registration would hold
  /// only unnamed colors, and Contains or IndexOf with named colors would miss them.
  /// </summary>
  private static void InitializePalettes()
  {
    // Both dictionaries are created here, before anything reads them.
    ColorPalette.palettes = new Dictionary<OfficeColorPalette, ColorPalette>();
    ColorPalette.knownColors = new Dictionary<int, Color>();
    // Registers the named web colors by ARGB value. Some names share one value, as Aqua and Cyan
    // or Fuchsia and Magenta do; RegisterKnownColor keeps the first, so ColorFromArgb returns Aqua
    // and Fuchsia for those values.
    ColorPalette.RegisterKnownColor(Color.AliceBlue);
    ColorPalette.RegisterKnownColor(Color.AntiqueWhite);
    ColorPalette.RegisterKnownColor(Color.Aqua);
    ColorPalette.RegisterKnownColor(Color.Aquamarine);
    ColorPalette.RegisterKnownColor(Color.Azure);
    ColorPalette.RegisterKnownColor(Color.Beige);
    ColorPalette.RegisterKnownColor(Color.Bisque);
    ColorPalette.RegisterKnownColor(Color.Black);
    ColorPalette.RegisterKnownColor(Color.BlanchedAlmond);
    ColorPalette.RegisterKnownColor(Color.Blue);
    ColorPalette.RegisterKnownColor(Color.BlueViolet);
    ColorPalette.RegisterKnownColor(Color.Brown);
    ColorPalette.RegisterKnownColor(Color.BurlyWood);
    ColorPalette.RegisterKnownColor(Color.CadetBlue);
    ColorPalette.RegisterKnownColor(Color.Chartreuse);
    ColorPalette.RegisterKnownColor(Color.Chocolate);
    ColorPalette.RegisterKnownColor(Color.Coral);
    ColorPalette.RegisterKnownColor(Color.CornflowerBlue);
    ColorPalette.RegisterKnownColor(Color.Cornsilk);
    ColorPalette.RegisterKnownColor(Color.Crimson);
    ColorPalette.RegisterKnownColor(Color.Cyan);
    ColorPalette.RegisterKnownColor(Color.DarkBlue);
    ColorPalette.RegisterKnownColor(Color.DarkCyan);
    ColorPalette.RegisterKnownColor(Color.DarkGoldenrod);
    ColorPalette.RegisterKnownColor(Color.DarkGray);
    ColorPalette.RegisterKnownColor(Color.DarkGreen);
    ColorPalette.RegisterKnownColor(Color.DarkKhaki);
    ColorPalette.RegisterKnownColor(Color.DarkMagenta);
    ColorPalette.RegisterKnownColor(Color.DarkOliveGreen);
    ColorPalette.RegisterKnownColor(Color.DarkOrange);
    ColorPalette.RegisterKnownColor(Color.DarkOrchid);
    ColorPalette.RegisterKnownColor(Color.DarkRed);
    ColorPalette.RegisterKnownColor(Color.DarkSalmon);
    ColorPalette.RegisterKnownColor(Color.DarkSeaGreen);
    ColorPalette.RegisterKnownColor(Color.DarkSlateBlue);
    ColorPalette.RegisterKnownColor(Color.DarkSlateGray);
    ColorPalette.RegisterKnownColor(Color.DarkTurquoise);
    ColorPalette.RegisterKnownColor(Color.DarkViolet);
    ColorPalette.RegisterKnownColor(Color.DeepPink);
    ColorPalette.RegisterKnownColor(Color.DeepSkyBlue);
    ColorPalette.RegisterKnownColor(Color.DimGray);
    ColorPalette.RegisterKnownColor(Color.DodgerBlue);
    ColorPalette.RegisterKnownColor(Color.Firebrick);
    ColorPalette.RegisterKnownColor(Color.FloralWhite);
    ColorPalette.RegisterKnownColor(Color.ForestGreen);
    ColorPalette.RegisterKnownColor(Color.Fuchsia);
    ColorPalette.RegisterKnownColor(Color.Gainsboro);
    ColorPalette.RegisterKnownColor(Color.GhostWhite);
    ColorPalette.RegisterKnownColor(Color.Gold);
    ColorPalette.RegisterKnownColor(Color.Goldenrod);
    ColorPalette.RegisterKnownColor(Color.Gray);
    ColorPalette.RegisterKnownColor(Color.Green);
    ColorPalette.RegisterKnownColor(Color.GreenYellow);
    ColorPalette.RegisterKnownColor(Color.Honeydew);
    ColorPalette.RegisterKnownColor(Color.HotPink);
    ColorPalette.RegisterKnownColor(Color.IndianRed);
    ColorPalette.RegisterKnownColor(Color.Indigo);
    ColorPalette.RegisterKnownColor(Color.Ivory);
    ColorPalette.RegisterKnownColor(Color.Khaki);
    ColorPalette.RegisterKnownColor(Color.Lavender);
    ColorPalette.RegisterKnownColor(Color.LavenderBlush);
    ColorPalette.RegisterKnownColor(Color.LawnGreen);
    ColorPalette.RegisterKnownColor(Color.LemonChiffon);
    ColorPalette.RegisterKnownColor(Color.LightBlue);
    ColorPalette.RegisterKnownColor(Color.LightCoral);
    ColorPalette.RegisterKnownColor(Color.LightCyan);
    ColorPalette.RegisterKnownColor(Color.LightGoldenrodYellow);
    ColorPalette.RegisterKnownColor(Color.LightGray);
    ColorPalette.RegisterKnownColor(Color.LightGreen);
    ColorPalette.RegisterKnownColor(Color.LightPink);
    ColorPalette.RegisterKnownColor(Color.LightSalmon);
    ColorPalette.RegisterKnownColor(Color.LightSeaGreen);
    ColorPalette.RegisterKnownColor(Color.LightSkyBlue);
    ColorPalette.RegisterKnownColor(Color.LightSlateGray);
    ColorPalette.RegisterKnownColor(Color.LightSteelBlue);
    ColorPalette.RegisterKnownColor(Color.LightYellow);
    ColorPalette.RegisterKnownColor(Color.Lime);
    ColorPalette.RegisterKnownColor(Color.LimeGreen);
    ColorPalette.RegisterKnownColor(Color.Linen);
    ColorPalette.RegisterKnownColor(Color.Magenta);
    ColorPalette.RegisterKnownColor(Color.Maroon);
    ColorPalette.RegisterKnownColor(Color.MediumAquamarine);
    ColorPalette.RegisterKnownColor(Color.MediumBlue);
    ColorPalette.RegisterKnownColor(Color.MediumOrchid);
    ColorPalette.RegisterKnownColor(Color.MediumPurple);
    ColorPalette.RegisterKnownColor(Color.MediumSeaGreen);
    ColorPalette.RegisterKnownColor(Color.MediumSlateBlue);
    ColorPalette.RegisterKnownColor(Color.MediumSpringGreen);
    ColorPalette.RegisterKnownColor(Color.MediumTurquoise);
    ColorPalette.RegisterKnownColor(Color.MediumVioletRed);
    ColorPalette.RegisterKnownColor(Color.MidnightBlue);
    ColorPalette.RegisterKnownColor(Color.MintCream);
    ColorPalette.RegisterKnownColor(Color.MistyRose);
    ColorPalette.RegisterKnownColor(Color.Moccasin);
    ColorPalette.RegisterKnownColor(Color.NavajoWhite);
    ColorPalette.RegisterKnownColor(Color.Navy);
    ColorPalette.RegisterKnownColor(Color.OldLace);
    ColorPalette.RegisterKnownColor(Color.Olive);
    ColorPalette.RegisterKnownColor(Color.OliveDrab);
    ColorPalette.RegisterKnownColor(Color.Orange);
    ColorPalette.RegisterKnownColor(Color.OrangeRed);
    ColorPalette.RegisterKnownColor(Color.Orchid);
    ColorPalette.RegisterKnownColor(Color.PaleGoldenrod);
    ColorPalette.RegisterKnownColor(Color.PaleGreen);
    ColorPalette.RegisterKnownColor(Color.PaleTurquoise);
    ColorPalette.RegisterKnownColor(Color.PaleVioletRed);
    ColorPalette.RegisterKnownColor(Color.PapayaWhip);
    ColorPalette.RegisterKnownColor(Color.PeachPuff);
    ColorPalette.RegisterKnownColor(Color.Peru);
    ColorPalette.RegisterKnownColor(Color.Pink);
    ColorPalette.RegisterKnownColor(Color.Plum);
    ColorPalette.RegisterKnownColor(Color.PowderBlue);
    ColorPalette.RegisterKnownColor(Color.Purple);
    ColorPalette.RegisterKnownColor(Color.Red);
    ColorPalette.RegisterKnownColor(Color.RosyBrown);
    ColorPalette.RegisterKnownColor(Color.RoyalBlue);
    ColorPalette.RegisterKnownColor(Color.SaddleBrown);
    ColorPalette.RegisterKnownColor(Color.Salmon);
    ColorPalette.RegisterKnownColor(Color.SandyBrown);
    ColorPalette.RegisterKnownColor(Color.SeaGreen);
    ColorPalette.RegisterKnownColor(Color.SeaShell);
    ColorPalette.RegisterKnownColor(Color.Sienna);
    ColorPalette.RegisterKnownColor(Color.Silver);
    ColorPalette.RegisterKnownColor(Color.SkyBlue);
    ColorPalette.RegisterKnownColor(Color.SlateBlue);
    ColorPalette.RegisterKnownColor(Color.SlateGray);
    ColorPalette.RegisterKnownColor(Color.Snow);
    ColorPalette.RegisterKnownColor(Color.SpringGreen);
    ColorPalette.RegisterKnownColor(Color.SteelBlue);
    ColorPalette.RegisterKnownColor(Color.Tan);
    ColorPalette.RegisterKnownColor(Color.Teal);
    ColorPalette.RegisterKnownColor(Color.Thistle);
    ColorPalette.RegisterKnownColor(Color.Tomato);
    // Transparent differs from White only in its alpha byte, which is zero, so it gets its own
    // key; Opaque never resolves to it because it forces alpha to 0xFF.
    ColorPalette.RegisterKnownColor(Color.Transparent);
    ColorPalette.RegisterKnownColor(Color.Turquoise);
    ColorPalette.RegisterKnownColor(Color.Violet);
    ColorPalette.RegisterKnownColor(Color.Wheat);
    ColorPalette.RegisterKnownColor(Color.White);
    ColorPalette.RegisterKnownColor(Color.WhiteSmoke);
    ColorPalette.RegisterKnownColor(Color.Yellow);
    ColorPalette.RegisterKnownColor(Color.YellowGreen);
    // Standard palette: ten named, fully opaque colors with an empty theme name and no description
    // argument.
    ColorPalette withThemeName1 = new ColorPalette(string.Empty);
    // Registered before its entries are added; the dictionary holds the reference, so the entries
    // added next are what GetColorPalette returns.
    ColorPalette.palettes[OfficeColorPalette.Standard] = withThemeName1;
    // Opaque turns each 24-bit RGB integer into an opaque ARGB value and returns the named Color
    // when that value is registered.
    withThemeName1.Add(ColorPalette.Opaque(12582912), Strings.Colors.DarkRed);
    withThemeName1.Add(ColorPalette.Opaque(16711680), Strings.Colors.Red);
    withThemeName1.Add(ColorPalette.Opaque(16760832), Strings.Colors.Orange);
    withThemeName1.Add(ColorPalette.Opaque(16776960), Strings.Colors.Yellow);
    withThemeName1.Add(ColorPalette.Opaque(9621584), Strings.Colors.LightGreen);
    withThemeName1.Add(ColorPalette.Opaque(45136), Strings.Colors.Green);
    withThemeName1.Add(ColorPalette.Opaque(45296), Strings.Colors.LightBlue);
    withThemeName1.Add(ColorPalette.Opaque(28864), Strings.Colors.Blue);
    withThemeName1.Add(ColorPalette.Opaque(8288), Strings.Colors.DarkBlue);
    withThemeName1.Add(ColorPalette.Opaque(7352480), Strings.Colors.Purple);
    // Highlight palette: fifteen named entries, also with an empty theme name.
    ColorPalette withThemeName2 = new ColorPalette(string.Empty);
    ColorPalette.palettes[OfficeColorPalette.Highlight] = withThemeName2;
    withThemeName2.Add(ColorPalette.Opaque(16776960), Strings.Colors.Yellow);
    withThemeName2.Add(ColorPalette.Opaque(65280), Strings.Colors.BrightGreen);
    withThemeName2.Add(ColorPalette.Opaque(65535), Strings.Colors.Turquoise);
    withThemeName2.Add(ColorPalette.Opaque(16711935), Strings.Colors.Pink);
    withThemeName2.Add(ColorPalette.Opaque(255), Strings.Colors.Blue);
    // The same value also sits in Standard at index 1; the two palettes each hold their own entry
    // for it.
    withThemeName2.Add(ColorPalette.Opaque(16711680), Strings.Colors.Red);
    withThemeName2.Add(ColorPalette.Opaque(128), Strings.Colors.DarkBlue);
    withThemeName2.Add(ColorPalette.Opaque(32896), Strings.Colors.Teal);
    withThemeName2.Add(ColorPalette.Opaque(32768), Strings.Colors.Green);
    withThemeName2.Add(ColorPalette.Opaque(8388736), Strings.Colors.Violet);
    withThemeName2.Add(ColorPalette.Opaque(8388608), Strings.Colors.DarkRed);
    withThemeName2.Add(ColorPalette.Opaque(8421376), Strings.Colors.DarkYellow);
    withThemeName2.Add(ColorPalette.Opaque(8421504), Strings.Colors.Gray50);
    withThemeName2.Add(ColorPalette.Opaque(12632256), Strings.Colors.Gray25);
    // Opaque(0) becomes 0xFF000000, Black's registered ARGB, so this entry holds Color.Black
    // itself.
    withThemeName2.Add(ColorPalette.Opaque(0), Strings.Colors.Black);
    // Office palette: ten entries, each with a name and a description. Indexes 0 and 1 are the
    // only slots that no later theme rewrites, so every derived palette keeps them.
    ColorPalette withThemeName3 = new ColorPalette(Strings.Palettes.Office);
    ColorPalette.palettes[OfficeColorPalette.Office] = withThemeName3;
    // Opaque(0xFFFFFF) becomes 0xFFFFFFFF, the ARGB of Color.White, so the named White is stored.
    withThemeName3.Add(ColorPalette.Opaque(16777215) /*0xFFFFFF*/, Strings.Colors.White, Strings.OfficeColorDescriptions.Background1);
    withThemeName3.Add(ColorPalette.Opaque(0), Strings.Colors.Black, Strings.OfficeColorDescriptions.Text1);
    withThemeName3.Add(ColorPalette.Opaque(15658209), Strings.Colors.Tan, Strings.OfficeColorDescriptions.Background2);
    withThemeName3.Add(ColorPalette.Opaque(2050429), Strings.Colors.DarkBlue, Strings.OfficeColorDescriptions.Text2);
    withThemeName3.Add(ColorPalette.Opaque(5210557), Strings.Colors.Blue, Strings.OfficeColorDescriptions.Accent1);
    withThemeName3.Add(ColorPalette.Opaque(12603469), Strings.Colors.Red, Strings.OfficeColorDescriptions.Accent2);
    withThemeName3.Add(ColorPalette.Opaque(10206041), Strings.Colors.OliveGreen, Strings.OfficeColorDescriptions.Accent3);
    withThemeName3.Add(ColorPalette.Opaque(8414370), Strings.Colors.Purple, Strings.OfficeColorDescriptions.Accent4);
    withThemeName3.Add(ColorPalette.Opaque(4959430), Strings.Colors.Aqua, Strings.OfficeColorDescriptions.Accent5);
    withThemeName3.Add(ColorPalette.Opaque(16225862), Strings.Colors.Orange, Strings.OfficeColorDescriptions.Accent6);
    // GrayScale starts as a renamed copy of Office and then rewrites indexes 2 to 9; every later
    // theme repeats this pattern from the palette just before it.
    ColorPalette grayScale = withThemeName3.Clone(Strings.Palettes.GrayScale);
    ColorPalette.palettes[OfficeColorPalette.GrayScale] = grayScale;
    grayScale.Set(2, ColorPalette.Opaque(16316664), Strings.Colors.White);
    grayScale.Set(3, ColorPalette.Opaque(0), Strings.Colors.Black);
    // Names can repeat with different colors, as Gray25 does at indexes 4 and 5, so a name does
    // not pick out a single entry.
    grayScale.Set(4, ColorPalette.Opaque(14540253), Strings.Colors.Gray25);
    grayScale.Set(5, ColorPalette.Opaque(11711154), Strings.Colors.Gray25);
    grayScale.Set(6, ColorPalette.Opaque(9868950), Strings.Colors.Gray50);
    grayScale.Set(7, ColorPalette.Opaque(8421504), Strings.Colors.Gray50);
    grayScale.Set(8, ColorPalette.Opaque(6250335), Strings.Colors.Gray80);
    grayScale.Set(9, ColorPalette.Opaque(5066061), Strings.Colors.Gray80);
    // Apex is cloned from the finished GrayScale; all of indexes 2 to 9 are rewritten below, so
    // only indexes 0 and 1 reach it unchanged from Office, along with whatever descriptions the
    // entries still hold.
    ColorPalette apex = grayScale.Clone(Strings.Palettes.Apex);
    ColorPalette.palettes[OfficeColorPalette.Apex] = apex;
    apex.Set(2, ColorPalette.Opaque(13222609), Strings.Colors.Lavender);
    apex.Set(3, ColorPalette.Opaque(6907757), Strings.Colors.Gray50);
    apex.Set(4, ColorPalette.Opaque(13547878), Strings.Colors.Tan);
    apex.Set(5, ColorPalette.Opaque(10268804), Strings.Colors.OliveGreen);
    apex.Set(6, ColorPalette.Opaque(7057865), Strings.Colors.Aqua);
    apex.Set(7, ColorPalette.Opaque(6653391), Strings.Colors.Blue);
    apex.Set(8, ColorPalette.Opaque(8285129), Strings.Colors.Lavender);
    apex.Set(9, ColorPalette.Opaque(10713531), Strings.Colors.Lavender);
    // Each theme is stored under its key before its Set calls; the dictionary keeps the reference,
    // so the stored palette ends up with the new colors.
    ColorPalette aspect = apex.Clone(Strings.Palettes.Aspect);
    ColorPalette.palettes[OfficeColorPalette.Aspect] = aspect;
    aspect.Set(2, ColorPalette.Opaque(14933713), Strings.Colors.Tan);
    aspect.Set(3, ColorPalette.Opaque(3289650), Strings.Colors.Gray80);
    aspect.Set(4, ColorPalette.Opaque(15761161), Strings.Colors.Orange);
    aspect.Set(5, ColorPalette.Opaque(10430774), Strings.Colors.Red);
    aspect.Set(6, ColorPalette.Opaque(1792124), Strings.Colors.DarkBlue);
    aspect.Set(7, ColorPalette.Opaque(5145922), Strings.Colors.DarkGreen);
    aspect.Set(8, ColorPalette.Opaque(6310008), Strings.Colors.DarkPurple);
    aspect.Set(9, ColorPalette.Opaque(12687449), Strings.Colors.Tan);
    ColorPalette civic = aspect.Clone(Strings.Palettes.Civic);
    ColorPalette.palettes[OfficeColorPalette.Civic] = civic;
    civic.Set(2, ColorPalette.Opaque(12964311), Strings.Colors.IceBlue);
    civic.Set(3, ColorPalette.Opaque(6581126), Strings.Colors.BlueGray);
    civic.Set(4, ColorPalette.Opaque(13722441), Strings.Colors.Red);
    civic.Set(5, ColorPalette.Opaque(13415424), Strings.Colors.DarkYellow);
    civic.Set(6, ColorPalette.Opaque(9219502), Strings.Colors.Teal);
    civic.Set(7, ColorPalette.Opaque(9206640), Strings.Colors.Brown);
    civic.Set(8, ColorPalette.Opaque(9416844), Strings.Colors.Green);
    civic.Set(9, ColorPalette.Opaque(13733961), Strings.Colors.Orange);
    // Set only changes entries that already exist, so each theme relies on the ten entries it
    // inherits through Clone; with fewer, Set(9, ...) would throw ArgumentOutOfRangeException.
    ColorPalette concourse = civic.Clone(Strings.Palettes.Concourse);
    ColorPalette.palettes[OfficeColorPalette.Concourse] = concourse;
    concourse.Set(2, ColorPalette.Opaque(14611962), Strings.Colors.LightTurquoise);
    concourse.Set(3, ColorPalette.Opaque(4605510), Strings.Colors.Gray80);
    concourse.Set(4, ColorPalette.Opaque(2990783), Strings.Colors.Turquoise);
    concourse.Set(5, ColorPalette.Opaque(14294824), Strings.Colors.Red);
    concourse.Set(6, ColorPalette.Opaque(15426587), Strings.Colors.Orange);
    concourse.Set(7, ColorPalette.Opaque(3761053), Strings.Colors.Blue);
    concourse.Set(8, ColorPalette.Opaque(4672376), Strings.Colors.Indigo);
    concourse.Set(9, ColorPalette.Opaque(8207434), Strings.Colors.DarkRed);
    ColorPalette equity = concourse.Clone(Strings.Palettes.Equity);
    ColorPalette.palettes[OfficeColorPalette.Equity] = equity;
    equity.Set(2, ColorPalette.Opaque(15328732), Strings.Colors.Tan);
    equity.Set(3, ColorPalette.Opaque(6906980), Strings.Colors.Gray50);
    equity.Set(4, ColorPalette.Opaque(13846551), Strings.Colors.Orange);
    equity.Set(5, ColorPalette.Opaque(10169631), Strings.Colors.DarkRed);
    equity.Set(6, ColorPalette.Opaque(10653290), Strings.Colors.Brown);
    equity.Set(7, ColorPalette.Opaque(9790033), Strings.Colors.Brown);
    equity.Set(8, ColorPalette.Opaque(9536645), Strings.Colors.Gray50);
    equity.Set(9, ColorPalette.Opaque(8740189), Strings.Colors.Brown);
    ColorPalette flow = equity.Clone(Strings.Palettes.Flow);
    ColorPalette.palettes[OfficeColorPalette.Flow] = flow;
    flow.Set(2, ColorPalette.Opaque(14415353), Strings.Colors.LightTurquoise);
    flow.Set(3, ColorPalette.Opaque(287099), Strings.Colors.DarkTeal);
    flow.Set(4, ColorPalette.Opaque(1011654), Strings.Colors.Blue);
    flow.Set(5, ColorPalette.Opaque(40409), Strings.Colors.Turquoise);
    flow.Set(6, ColorPalette.Opaque(774361), Strings.Colors.Turquoise);
    flow.Set(7, ColorPalette.Opaque(1101723), Strings.Colors.BrightGreen);
    flow.Set(8, ColorPalette.Opaque(8178274), Strings.Colors.Green);
    flow.Set(9, ColorPalette.Opaque(10863177), Strings.Colors.Lime);
    ColorPalette foundry = flow.Clone(Strings.Palettes.Foundry);
    ColorPalette.palettes[OfficeColorPalette.Foundry] = foundry;
    foundry.Set(2, ColorPalette.Opaque(15395806), Strings.Colors.Tan);
    foundry.Set(3, ColorPalette.Opaque(6777429), Strings.Colors.OliveGreen);
    foundry.Set(4, ColorPalette.Opaque(7512950), Strings.Colors.Green);
    foundry.Set(5, ColorPalette.Opaque(11586736), Strings.Colors.LightGreen);
    foundry.Set(6, ColorPalette.Opaque(11062743), Strings.Colors.SkyBlue);
    foundry.Set(7, ColorPalette.Opaque(12631727), Strings.Colors.Tan);
    foundry.Set(8, ColorPalette.Opaque(13550999), Strings.Colors.Tan);
    foundry.Set(9, ColorPalette.Opaque(15251383), Strings.Colors.Rose);
    // Every theme keeps the ten-slot layout from Office, so index n in one theme sits in the same
    // position as index n in any other.
    ColorPalette median = foundry.Clone(Strings.Palettes.Median);
    ColorPalette.palettes[OfficeColorPalette.Median] = median;
    median.Set(2, ColorPalette.Opaque(15457731), Strings.Colors.Tan);
    median.Set(3, ColorPalette.Opaque(7823189), Strings.Colors.Brown);
    median.Set(4, ColorPalette.Opaque(9746130), Strings.Colors.IceBlue);
    median.Set(5, ColorPalette.Opaque(14516295), Strings.Colors.Orange);
    median.Set(6, ColorPalette.Opaque(10857345), Strings.Colors.OliveGreen);
    median.Set(7, ColorPalette.Opaque(14201436), Strings.Colors.Gold);
    median.Set(8, ColorPalette.Opaque(8103837), Strings.Colors.Green);
    median.Set(9, ColorPalette.Opaque(9866380), Strings.Colors.Gray50);
    ColorPalette metro = median.Clone(Strings.Palettes.Metro);
    ColorPalette.palettes[OfficeColorPalette.Metro] = metro;
    metro.Set(2, ColorPalette.Opaque(14085375), Strings.Colors.LightBlue);
    metro.Set(3, ColorPalette.Opaque(5135215), Strings.Colors.BlueGray);
    metro.Set(4, ColorPalette.Opaque(8376635), Strings.Colors.Green);
    metro.Set(5, ColorPalette.Opaque(15340922), Strings.Colors.Pink);
    metro.Set(6, ColorPalette.Opaque(16693258), Strings.Colors.Gold);
    // Opaque keeps only the low 24 bits of its argument and sets the top byte to 0xFF, so a small
    // argument like this one still gives a fully opaque color.
    metro.Set(7, ColorPalette.Opaque(44508), Strings.Colors.Turquoise);
    metro.Set(8, ColorPalette.Opaque(7572168), Strings.Colors.Periwinkle);
    metro.Set(9, ColorPalette.Opaque(1749919), Strings.Colors.Teal);
    ColorPalette module = metro.Clone(Strings.Palettes.Module);
    ColorPalette.palettes[OfficeColorPalette.Module] = module;
    module.Set(2, ColorPalette.Opaque(13948118), Strings.Colors.Gray25);
    module.Set(3, ColorPalette.Opaque(5923704), Strings.Colors.BlueGray);
    module.Set(4, ColorPalette.Opaque(15772928), Strings.Colors.Gold);
    module.Set(5, ColorPalette.Opaque(6337996), Strings.Colors.Aqua);
    module.Set(6, ColorPalette.Opaque(15101053), Strings.Colors.Rose);
    module.Set(7, ColorPalette.Opaque(7059309), Strings.Colors.Green);
    module.Set(8, ColorPalette.Opaque(15238737), Strings.Colors.Orange);
    module.Set(9, ColorPalette.Opaque(12994631), Strings.Colors.Red);
    ColorPalette opulent = module.Clone(Strings.Palettes.Opulent);
    ColorPalette.palettes[OfficeColorPalette.Opulent] = opulent;
    opulent.Set(2, ColorPalette.Opaque(16050157), Strings.Colors.Lavender);
    opulent.Set(3, ColorPalette.Opaque(11616154), Strings.Colors.Pink);
    opulent.Set(4, ColorPalette.Opaque(12074344), Strings.Colors.Pink);
    opulent.Set(5, ColorPalette.Opaque(11298491), Strings.Colors.Purple);
    opulent.Set(6, ColorPalette.Opaque(14576694), Strings.Colors.Orange);
    opulent.Set(7, ColorPalette.Opaque(16365113), Strings.Colors.Gold);
    opulent.Set(8, ColorPalette.Opaque(13594020), Strings.Colors.Pink);
    opulent.Set(9, ColorPalette.Opaque(16420157), Strings.Colors.Orange);
    ColorPalette oriel = opulent.Clone(Strings.Palettes.Oriel);
    ColorPalette.palettes[OfficeColorPalette.Oriel] = oriel;
    oriel.Set(2, ColorPalette.Opaque(16774045), Strings.Colors.LightYellow);
    oriel.Set(3, ColorPalette.Opaque(5726061), Strings.Colors.BlueGray);
    oriel.Set(4, ColorPalette.Opaque(16680503), Strings.Colors.Orange);
    oriel.Set(5, ColorPalette.Opaque(7706841), Strings.Colors.Blue);
    oriel.Set(6, ColorPalette.Opaque(11742230), Strings.Colors.Red);
    oriel.Set(7, ColorPalette.Opaque(16108845), Strings.Colors.Gold);
    oriel.Set(8, ColorPalette.Opaque(11451093), Strings.Colors.IceBlue);
    oriel.Set(9, ColorPalette.Opaque(7830660), Strings.Colors.Gray50);
    ColorPalette origin = oriel.Clone(Strings.Palettes.Origin);
    ColorPalette.palettes[OfficeColorPalette.Origin] = origin;
    origin.Set(2, ColorPalette.Opaque(14543340), Strings.Colors.IceBlue);
    origin.Set(3, ColorPalette.Opaque(4605523), Strings.Colors.Indigo);
    origin.Set(4, ColorPalette.Opaque(7503011), Strings.Colors.BlueGray);
    origin.Set(5, ColorPalette.Opaque(10467533), Strings.Colors.IceBlue);
    origin.Set(6, ColorPalette.Opaque(13818490), Strings.Colors.Lime);
    origin.Set(7, ColorPalette.Opaque(16439930), Strings.Colors.LightYellow);
    origin.Set(8, ColorPalette.Opaque(12092530), Strings.Colors.Brown);
    origin.Set(9, ColorPalette.Opaque(9335658), Strings.Colors.Brown);
    ColorPalette paper = origin.Clone(Strings.Palettes.Paper);
    ColorPalette.palettes[OfficeColorPalette.Paper] = paper;
    paper.Set(2, ColorPalette.Opaque(16710345), Strings.Colors.LightYellow);
    paper.Set(3, ColorPalette.Opaque(4476198), Strings.Colors.DarkGreen);
    paper.Set(4, ColorPalette.Opaque(10859922), Strings.Colors.OliveGreen);
    paper.Set(5, ColorPalette.Opaque(15967303), Strings.Colors.Orange);
    paper.Set(6, ColorPalette.Opaque(15186985), Strings.Colors.Gold);
    paper.Set(7, ColorPalette.Opaque(13669031), Strings.Colors.Lavender);
    paper.Set(8, ColorPalette.Opaque(10257856), Strings.Colors.Lavender);
    paper.Set(9, ColorPalette.Opaque(8429250), Strings.Colors.BlueGray);
    ColorPalette solstice = paper.Clone(Strings.Palettes.Solstice);
    ColorPalette.palettes[OfficeColorPalette.Solstice] = solstice;
    solstice.Set(2, ColorPalette.Opaque(15195849), Strings.Colors.Tan);
    solstice.Set(3, ColorPalette.Opaque(5187356), Strings.Colors.Brown);
    solstice.Set(4, ColorPalette.Opaque(3707303), Strings.Colors.Aqua);
    // The same value appears in Metro at index 6; each palette holds its own entry, so changing
    // one does not affect the other.
    solstice.Set(5, ColorPalette.Opaque(16693258), Strings.Colors.Gold);
    solstice.Set(6, ColorPalette.Opaque(12791086), Strings.Colors.Red);
    solstice.Set(7, ColorPalette.Opaque(8694323), Strings.Colors.Green);
    solstice.Set(8, ColorPalette.Opaque(9847557), Strings.Colors.Brown);
    solstice.Set(9, ColorPalette.Opaque(4676237), Strings.Colors.Indigo);
    ColorPalette technic = solstice.Clone(Strings.Palettes.Technic);
    ColorPalette.palettes[OfficeColorPalette.Technic] = technic;
    technic.Set(2, ColorPalette.Opaque(13947600), Strings.Colors.Gray25);
    technic.Set(3, ColorPalette.Opaque(3881787), Strings.Colors.Gray80);
    technic.Set(4, ColorPalette.Opaque(7250096), Strings.Colors.Aqua);
    technic.Set(5, ColorPalette.Opaque(13414154), Strings.Colors.Gold);
    technic.Set(6, ColorPalette.Opaque(9275812), Strings.Colors.Lavender);
    technic.Set(7, ColorPalette.Opaque(7636320), Strings.Colors.OliveGreen);
    technic.Set(8, ColorPalette.Opaque(10392179), Strings.Colors.Brown);
    technic.Set(9, ColorPalette.Opaque(8291469), Strings.Colors.Gray50);
    ColorPalette trek = technic.Clone(Strings.Palettes.Trek);
    ColorPalette.palettes[OfficeColorPalette.Trek] = trek;
    trek.Set(2, ColorPalette.Opaque(16510665), Strings.Colors.LightYellow);
    trek.Set(3, ColorPalette.Opaque(5126960), Strings.Colors.Brown);
    trek.Set(4, ColorPalette.Opaque(15770158), Strings.Colors.Orange);
    trek.Set(5, ColorPalette.Opaque(10839118), Strings.Colors.Brown);
    trek.Set(6, ColorPalette.Opaque(11897728), Strings.Colors.Brown);
    trek.Set(7, ColorPalette.Opaque(12818541), Strings.Colors.Brown);
    trek.Set(8, ColorPalette.Opaque(10589556), Strings.Colors.Brown);
    trek.Set(9, ColorPalette.Opaque(12678441), Strings.Colors.Orange);
    ColorPalette urban = trek.Clone(Strings.Palettes.Urban);
    ColorPalette.palettes[OfficeColorPalette.Urban] = urban;
    urban.Set(2, ColorPalette.Opaque(14606046), Strings.Colors.Gray25);
    urban.Set(3, ColorPalette.Opaque(4342870), Strings.Colors.BlueGray);
    urban.Set(4, ColorPalette.Opaque(5461130), Strings.Colors.Indigo);
    urban.Set(5, ColorPalette.Opaque(4423814), Strings.Colors.Teal);
    urban.Set(6, ColorPalette.Opaque(10505635), Strings.Colors.Purple);
    urban.Set(7, ColorPalette.Opaque(12870957), Strings.Colors.Orange);
    urban.Set(8, ColorPalette.Opaque(9133373), Strings.Colors.Brown);
    urban.Set(9, ColorPalette.Opaque(6066869), Strings.Colors.BlueGray);
    // Verve is the last theme built, cloned from Urban; the static constructor is finished once
    // its indexes are set.
    ColorPalette verve = urban.Clone(Strings.Palettes.Verve);
    ColorPalette.palettes[OfficeColorPalette.Verve] = verve;
    verve.Set(2, ColorPalette.Opaque(13816530), Strings.Colors.Gray25);
    verve.Set(3, ColorPalette.Opaque(6710886), Strings.Colors.Gray50);
    verve.Set(4, ColorPalette.Opaque(16726156), Strings.Colors.Pink);
    verve.Set(5, ColorPalette.Opaque(14942297), Strings.Colors.Pink);
    verve.Set(6, ColorPalette.Opaque(10223743), Strings.Colors.Plum);
    verve.Set(7, ColorPalette.Opaque(6815871), Strings.Colors.DarkPurple);
    verve.Set(8, ColorPalette.Opaque(23507), Strings.Colors.Blue);
    verve.Set(9, ColorPalette.Opaque(13470), Strings.Colors.DarkBlue);
  }

  /// <summary>
  /// Adds a color under its ARGB key unless the key is taken, so the first name registered for a
  /// value wins and a repeated value never makes Dictionary.Add throw.
  /// </summary>
  private static void RegisterKnownColor(Color color)
  {
    int key = color.ToArgb();
    if (ColorPalette.knownColors.ContainsKey(key))
      return;
    ColorPalette.knownColors.Add(key, color);
  }

  /// <summary>
  /// Forces the alpha byte to 0xFF with a bitwise OR, keeps the low 24 bits as red, green and blue,
  /// and resolves the result through ColorFromArgb. Opaque(0xFFFFFF) gives 0xFFFFFFFF, which is
  /// Color.White; any bits already in the top byte are overwritten, since the OR sets all eight.
  /// </summary>
  private static Color Opaque(int value) => ColorPalette.ColorFromArgb(value | -16777216 /*0xFF000000*/);
}
#pragma warning restore
