using GrapeCity.Documents.Excel;
using System;
using System.Collections.Generic;
using System.Linq;

#nullable disable
namespace GrapeCity.Documents.Excel
{
  partial class Themes
  {
    /// <summary>
    /// This list stores the custom themes added by the user through Add(name, basetheme) method.
    /// </summary>
    readonly List<ITheme> _userThemes = new List<ITheme>();

    /// <summary>
    /// Default constructor for Themes type.
    /// </summary>
    public Themes()
    {
    }

    /// <summary>
    /// Finds a theme by a name.
    /// </summary>
    /// <param name="name">The name of the theme.</param>
    /// <returns>The theme object.</returns>
    
    public ITheme this[string name]
    {
      get
      {
        // The name is trimmed first, so a lookup ignores surrounding spaces and letter case.
        name = name.Trim();
        if (BuiltInThemes.cj_.Values.Any(x => x.Equals(name, StringComparison.OrdinalIgnoreCase)))
        {
          // Every built-in lookup builds a new Theme from its definition, so changes made to one
          // returned instance do not persist.
          return FromDefinition(BuiltInThemes.e(name.Trim()));
        }
        else
        {
          // Returns null when no user theme has that name.
          return _userThemes.FirstOrDefault(y => y.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
        }
      }
    }

    /// <summary>
    /// Creates a new theme object by copying a base theme and returns the
    /// new theme object.
    /// </summary>
    /// <remarks>
    /// If the base theme is not specified, the new theme is created from OfficeTheme.
    /// </remarks>
    /// <param name="themeName">Name of the new theme.</param>
    /// <param name="baseTheme">Base theme object.</param>
    /// <returns>The new theme object created.</returns>
    
    public ITheme Add(string themeName, ITheme baseTheme = null)
    {
      // A null or empty name is allowed and replaced with a generated name below. A name that
      // clashes with a built-in theme or an existing user theme throws.
      if (!string.IsNullOrEmpty(themeName)  && !NameDoesNotExist(themeName))
        throw new ArgumentException(GrapeCity.Documents.Excel.Resources.ResourceStrings.ExceptionThemeInvalidName2);

      ITheme newTheme = null;
      // With no base theme the new theme is built from the Office definition. Otherwise the base
      // theme is cloned, and the clone must be a Theme.
      if (baseTheme == null)
        newTheme = FromDefinition(BuiltInThemes.f(ThemeName.OfficeTheme));
      else
        newTheme = ((Theme)baseTheme).Clone();

      ((Theme)newTheme).IsBuiltIn = false;
      themeName = string.IsNullOrEmpty(themeName) ? GenerateThemeName() : themeName;
      ((Theme)newTheme).Name = themeName;
      _userThemes.Add(newTheme);
      return newTheme;
    }

    /// <summary>
    /// The number of built-in and user-defined themes.
    /// </summary>
    public int Count
    {
      // The count covers every built-in name plus the user themes, even though built-in themes are
      // never stored in this collection.
      get { return BuiltInThemes.cj_.Count + _userThemes.Count; }
    }

    /// <summary>Gets the Office theme.</summary>
    public static ITheme OfficeTheme
    {
      // Each static accessor returns a fresh, unshared Theme built from the stored definition.
      get { return FromDefinition(BuiltInThemes.f(ThemeName.OfficeTheme)); }
    }

    /// <summary>Gets the Badge theme.</summary>
    public static ITheme Badge
    {
      get { return FromDefinition(BuiltInThemes.f(ThemeName.Badge)); }
    }

    /// <summary>Gets the Banded theme.</summary>
    public static ITheme Banded
    {
      get { return FromDefinition(BuiltInThemes.f(ThemeName.Banded)); }
    }

    /// <summary>Gets the Basis theme.</summary>
    public static ITheme Basis
    {
      get { return FromDefinition(BuiltInThemes.f(ThemeName.Basis)); }
    }

    /// <summary>Gets the Berlin theme.</summary>
    public static ITheme Berlin
    {
      get { return FromDefinition(BuiltInThemes.f(ThemeName.Berlin)); }
    }

    /// <summary>Gets the Celestial theme.</summary>
    public static ITheme Celestial
    {
      get { return FromDefinition(BuiltInThemes.f(ThemeName.Celestial)); }
    }

    /// <summary>Gets the Circuit theme.</summary>
    public static ITheme Circuit
    {
      get { return FromDefinition(BuiltInThemes.f(ThemeName.Circuit)); }
    }

    /// <summary>Gets the Crop theme.</summary>
    public static ITheme Crop
    {
      get { return FromDefinition(BuiltInThemes.f(ThemeName.Crop)); }
    }

    /// <summary>Gets the Damask theme.</summary>
    public static ITheme Damask
    {
      get { return FromDefinition(BuiltInThemes.f(ThemeName.Damask)); }
    }

    /// <summary>Gets the Depth theme.</summary>
    public static ITheme Depth
    {
      get { return FromDefinition(BuiltInThemes.f(ThemeName.Depth)); }
    }

    /// <summary>Gets the Dividend theme.</summary>
    public static ITheme Dividend
    {
      get { return FromDefinition(BuiltInThemes.f(ThemeName.Dividend)); }
    }

    /// <summary>Gets the Droplet theme.</summary>
    public static ITheme Droplet
    {
      get { return FromDefinition(BuiltInThemes.f(ThemeName.Droplet)); }
    }

    /// <summary>Gets the Facet theme.</summary>
    public static ITheme Facet
    {
      get { return FromDefinition(BuiltInThemes.f(ThemeName.Facet)); }
    }

    /// <summary>Gets the Feathered theme.</summary>
    public static ITheme Feathered
    {
      get { return FromDefinition(BuiltInThemes.f(ThemeName.Feathered)); }
    }

    /// <summary>Gets the Frame theme.</summary>
    public static ITheme Frame
    {
      get { return FromDefinition(BuiltInThemes.f(ThemeName.Frame)); }
    }

    /// <summary>Gets the Gallery theme.</summary>
    public static ITheme Gallery
    {
      get { return FromDefinition(BuiltInThemes.f(ThemeName.Gallery)); }
    }

    /// <summary>Gets the Headlines theme.</summary>
    public static ITheme Headlines
    {
      get { return FromDefinition(BuiltInThemes.f(ThemeName.Headlines)); }
    }

    /// <summary>Gets the Integral theme.</summary>
    public static ITheme Integral
    {
      get { return FromDefinition(BuiltInThemes.f(ThemeName.Integral)); }
    }

    /// <summary>Gets the Ion Boardroom theme.</summary>
    public static ITheme IonBoardroom
    {
      get { return FromDefinition(BuiltInThemes.f(ThemeName.IonBoardroom)); }
    }

    /// <summary>Gets the Ion theme.</summary>
    public static ITheme Ion
    {
      get { return FromDefinition(BuiltInThemes.f(ThemeName.Ion)); }
    }

    /// <summary>Gets the Main Event theme.</summary>
    public static ITheme MainEvent
    {
      get { return FromDefinition(BuiltInThemes.f(ThemeName.MainEvent)); }
    }

    /// <summary>Gets the Mesh theme.</summary>
    public static ITheme Mesh
    {
      get { return FromDefinition(BuiltInThemes.f(ThemeName.Mesh)); }
    }

    /// <summary>Gets the Metropolitan theme.</summary>
    public static ITheme Metropolitan
    {
      get { return FromDefinition(BuiltInThemes.f(ThemeName.Metropolitan)); }
    }

    /// <summary>Gets the Organic theme.</summary>
    public static ITheme Organic
    {
      get { return FromDefinition(BuiltInThemes.f(ThemeName.Organic)); }
    }

    /// <summary>Gets the Parcel theme.</summary>
    public static ITheme Parcel
    {
      get { return FromDefinition(BuiltInThemes.f(ThemeName.Parcel)); }
    }

    /// <summary>Gets the Parallax theme.</summary>
    public static ITheme Parallax
    {
      get { return FromDefinition(BuiltInThemes.f(ThemeName.Parallax)); }
    }

    /// <summary>Gets the Quotable theme.</summary>
    public static ITheme Quotable
    {
      get { return FromDefinition(BuiltInThemes.f(ThemeName.Quotable)); }
    }

    /// <summary>Gets the Retrospect theme.</summary>
    public static ITheme Retrospect
    {
      get { return FromDefinition(BuiltInThemes.f(ThemeName.Retrospect)); }
    }

    /// <summary>Gets the Savon theme.</summary>
    public static ITheme Savon
    {
      get { return FromDefinition(BuiltInThemes.f(ThemeName.Savon)); }
    }

    /// <summary>Gets the Slate theme.</summary>
    public static ITheme Slate
    {
      get { return FromDefinition(BuiltInThemes.f(ThemeName.Slate)); }
    }

    /// <summary>Gets the Slice theme.</summary>
    public static ITheme Slice
    {
      get { return FromDefinition(BuiltInThemes.f(ThemeName.Slice)); }
    }

    /// <summary>Gets the Vapor Trail theme.</summary>
    public static ITheme VaporTrail
    {
      get { return FromDefinition(BuiltInThemes.f(ThemeName.VaporTrail)); }
    }

    /// <summary>Gets the View theme.</summary>
    public static ITheme View
    {
      get { return FromDefinition(BuiltInThemes.f(ThemeName.View)); }
    }

    /// <summary>Gets the Wisp theme.</summary>
    public static ITheme Wisp
    {
      get { return FromDefinition(BuiltInThemes.f(ThemeName.Wisp)); }
    }

    /// <summary>Gets the Wood Type theme.</summary>
    public static ITheme WoodType
    {
      get { return FromDefinition(BuiltInThemes.f(ThemeName.WoodType)); }
    }

    /// <summary>Gets the Office 2007 theme.</summary>
    public static ITheme Office2007
    {
      get { return FromDefinition(BuiltInThemes.f(ThemeName.Office2007)); }
    }

    /// <summary>Gets the Apex theme.</summary>
    public static ITheme Apex
    {
      get { return FromDefinition(BuiltInThemes.f(ThemeName.Apex)); }
    }

    /// <summary>Gets the Aspect theme.</summary>
    public static ITheme Aspect
    {
      get { return FromDefinition(BuiltInThemes.f(ThemeName.Aspect)); }
    }

    /// <summary>Gets the Civic theme.</summary>
    public static ITheme Civic
    {
      get { return FromDefinition(BuiltInThemes.f(ThemeName.Civic)); }
    }

    /// <summary>Gets the Concourse theme.</summary>
    public static ITheme Concourse
    {
      get { return FromDefinition(BuiltInThemes.f(ThemeName.Concourse)); }
    }

    /// <summary>Gets the Equity theme.</summary>
    public static ITheme Equity
    {
      get { return FromDefinition(BuiltInThemes.f(ThemeName.Equity)); }
    }

    /// <summary>Gets the Flow theme.</summary>
    public static ITheme Flow
    {
      get { return FromDefinition(BuiltInThemes.f(ThemeName.Flow)); }
    }

    /// <summary>Gets the Foundry theme.</summary>
    public static ITheme Foundry
    {
      get { return FromDefinition(BuiltInThemes.f(ThemeName.Foundry)); }
    }

    /// <summary>Gets the Median theme.</summary>
    public static ITheme Median
    {
      get { return FromDefinition(BuiltInThemes.f(ThemeName.Median)); }
    }

    /// <summary>Gets the Metro theme.</summary>
    public static ITheme Metro
    {
      get { return FromDefinition(BuiltInThemes.f(ThemeName.Metro)); }
    }

    /// <summary>Gets the Module theme.</summary>
    public static ITheme Module
    {
      get { return FromDefinition(BuiltInThemes.f(ThemeName.Module)); }
    }

    /// <summary>Gets the Opulent theme.</summary>
    public static ITheme Opulent
    {
      get { return FromDefinition(BuiltInThemes.f(ThemeName.Opulent)); }
    }

    /// <summary>Gets the Oriel theme.</summary>
    public static ITheme Oriel
    {
      get { return FromDefinition(BuiltInThemes.f(ThemeName.Oriel)); }
    }

    /// <summary>Gets the Origin theme.</summary>
    public static ITheme Origin
    {
      get { return FromDefinition(BuiltInThemes.f(ThemeName.Origin)); }
    }

    /// <summary>Gets the Paper theme.</summary>
    public static ITheme Paper
    {
      get { return FromDefinition(BuiltInThemes.f(ThemeName.Paper)); }
    }

    /// <summary>Gets the Solstice theme.</summary>
    public static ITheme Solstice
    {
      get { return FromDefinition(BuiltInThemes.f(ThemeName.Solstice)); }
    }

    /// <summary>Gets the Technic theme.</summary>
    public static ITheme Technic
    {
      get { return FromDefinition(BuiltInThemes.f(ThemeName.Technic)); }
    }

    /// <summary>Gets the Trek theme.</summary>
    public static ITheme Trek
    {
      get { return FromDefinition(BuiltInThemes.f(ThemeName.Trek)); }
    }

    /// <summary>Gets the Urban theme.</summary>
    public static ITheme Urban
    {
      get { return FromDefinition(BuiltInThemes.f(ThemeName.Urban)); }
    }

    /// <summary>Gets the Verve theme.</summary>
    public static ITheme Verve
    {
      get { return FromDefinition(BuiltInThemes.f(ThemeName.Verve)); }
    }

    /// <summary>
    /// The name is trimmed and compared case-insensitively, matching the rules the indexer uses.
    /// </summary>
    private bool NameDoesNotExist(string themeName)
    {
      themeName = themeName.Trim();
      if (BuiltInThemes.cj_.Values.Any(x => x.Equals(themeName, StringComparison.OrdinalIgnoreCase)))
      {
        return false;
      }
      return !_userThemes.Any(x => x.Name.Equals(themeName, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// Finds the smallest positive number not used by a user theme whose name, from the sixth
    /// character on, parses as an integer. For example, with names Theme1 and Theme3 it returns
    /// "Theme2". With only Theme1, the range widens to 1..3 and it returns "Theme2".
    /// </summary>
    private string GenerateThemeName()
    {
      const string baseName = "Theme1";
      if (_userThemes.Count == 0)
        return baseName;
      List<int> themeNumbers = new List<int>();

      foreach (var item in _userThemes)
      {
        int number;
        // Only the text from index 5 onward is checked for a number, so a name such as "ThemeX7"
        // also counts as 7.
        if (item.Name.Length > 5 && int.TryParse(item.Name.Substring(5), out number))
          themeNumbers.Add(number);
      }

      if (themeNumbers.Count == 0)
        return baseName;

      int first = 1;
      int range = themeNumbers.Max();
      // Raising the maximum to at least 2 guarantees the candidate range contains at least one
      // free number.
      range = range <= 1 ? 2 : range;
      var possibleValues = Enumerable.Range(first, range + 1).Except(themeNumbers);
      if (possibleValues != null && possibleValues.Count() > 0)
        return "Theme" + possibleValues.First();

      return baseName;
    }
  }
}
