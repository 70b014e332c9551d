/*
 * Models an editable document theme made of a color scheme, a font scheme, a format element set
 * and an extension list, and keeps the workbooks that use it in step. Every public setter calls
 * ThrowIfBuiltIn first, so a built-in theme is read-only. It then calls RefreshWorkbooks, which
 * writes the theme into each workbook in workbookRefs that is still alive. Construction copies a
 * base theme or the OfficeTheme definition, and it must clear IsBuiltIn before the name is set.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel
{
  /// <summary>
  ///  Represents a document theme.
  /// </summary>
  /// <remarks>
  ///   This can be used to create custom themes.
  /// </remarks>
  public class Theme : ITheme
  {
    #region private

    string _name = string.Empty;
    /// <summary>
    /// Weak references let a workbook be collected while it is still registered; RefreshWorkbooks
    /// drops the dead entries.
    /// </summary>
    internal List<WeakReference> workbookRefs = new List<WeakReference>();
    bool _isBuiltIn;
    internal IThemeColorScheme? themeColorScheme;
    internal IThemeFontScheme? themeFontScheme;
    ThemeElementSet _cfEasing;
    /// <summary>
    /// Whenever Name is set, each extension's relation is re-resolved with the new name.
    /// </summary>
    internal ThemeExtensionList usages = new ThemeExtensionList();

    #endregion

    #region New Api

    /// <summary>
    /// Creates a new Theme object with the specified name.
    /// </summary>
    /// <param name="themeName">Name of the theme to add</param>
    /// <param name="baseTheme">The theme on which the new theme is based on.</param>
    public Theme(string themeName, ITheme? baseTheme = null)
    {
      // Null and empty names are rejected, and so is any built-in name in any letter case.
      if (string.IsNullOrEmpty(themeName) || BuiltInThemes.cj_.Values.Any(e => e.Equals(themeName, StringComparison.OrdinalIgnoreCase)))
        throw new ArgumentException(GrapeCity.Documents.Excel.Resources.ResourceStrings.ExceptionThemeInvalidName2);

      if (baseTheme == null)
        GrapeCity.Documents.Excel.Themes.ApplyDefinition(this, BuiltInThemes.f(ThemeName.OfficeTheme));
      else
        ((Theme)baseTheme).CopyTo(this);

      // IsBuiltIn must be cleared before Name is set, because the copied definition or base theme
      // may have set it and the Name setter throws NotSupportedException on a built-in theme.
      IsBuiltIn = false;
      Name = themeName;
    }

    #region Public API

    /// <summary>
    /// Name of the theme
    /// </summary>
    public string Name
    {
      get { return _name; }
      set
      {
        ThrowIfBuiltIn();
        _name = value;
        // A rename also renames both schemes and the element set. The scheme setters run their own
        // built-in checks and workbook refreshes, and the color one passes isCalcObjInvalid as
        // true.
        if (themeColorScheme != null)
        {
          ((ThemeColorSchemeImpl)themeColorScheme).SchemeName = value;
        }
        if(themeFontScheme != null)
        {
          ((ThemeFontSchemeImpl)themeFontScheme).SchemeName = value;
        }
        if (_cfEasing != null)
        {
          _cfEasing.Name = value;
        }
        if (usages != null)
        {
          foreach (ThemeExtension item in usages.Extensions)
          {
            item.Relation.ResolveTheme(value);
          }
        }
      }
    }

    /// <summary>
    /// Indicates whether the theme is one of the builtin themes.
    /// </summary> 
    public bool IsBuiltIn { get => _isBuiltIn; internal set => _isBuiltIn = value; }

    /// <summary>
    /// Color scheme of the theme.
    /// </summary>
    public IThemeColorScheme? ThemeColorScheme
    {
      get { return themeColorScheme; }
      set
      {
        ThrowIfBuiltIn();
        themeColorScheme = value;
        // Only a ThemeColorSchemeImpl gets its Owner pointed back here, which is how edits to
        // single colors reach RefreshWorkbooks.
        var colorScheme = themeColorScheme as ThemeColorSchemeImpl;
        if(colorScheme!=null)
        {
          colorScheme.Owner = this;
        }
        RefreshWorkbooks(false);
      }
    }

    /// <summary>
    /// Font scheme of the theme.
    /// </summary>
    public IThemeFontScheme? ThemeFontScheme
    {
      get { return themeFontScheme; }
      set
      {
        ThrowIfBuiltIn();
        themeFontScheme = value;
        var fontScheme = themeFontScheme as ThemeFontSchemeImpl;
        if(fontScheme!=null)
        {
          fontScheme.Owner = this;
        }
        RefreshWorkbooks(false);
      }
    }

    #endregion

    #endregion

    #region internal members

    internal ThemeElementSet Extension
    {
      get
      {
        return _cfEasing;
      }
      set
      {
        _cfEasing = value;
      }
    }

    internal void ThrowIfBuiltIn()
    {
      if (IsBuiltIn)
      {
        throw new NotSupportedException();
      }
    }

    internal Workbook OwnerWorkbook
    {
      set
      {
        AddToWorkbook(value);
      }
    }

    void AddToWorkbook(Workbook wb)
    {
      if (wb == null)
      {
        return;
      }
      // A workbook that is already registered, compared by reference, is not added twice.
      if (workbookRefs.Exists(x => (x.Target as Workbook) == wb))
      {
        return;
      }
      var wr = new WeakReference(wb);
      workbookRefs.Add(wr);
    }

    internal void RefreshWorkbooks(bool isCalcObjInvalid = false)
    {
      // When a dead reference is removed, i is stepped back so the element that slides into its
      // slot is not skipped. With [dead, B], the entry at i = 0 is removed, i drops to -1, and the
      // loop then visits B at 0.
      for (int i = 0; i < workbookRefs.Count; i++)
      {
        var wr = workbookRefs[i];
        var wb = wr.Target as Workbook;
        if (wb == null)
        {
          workbookRefs.Remove(wr);
          i--;
        }
        else
        {
          wb.ThemeServices.WriteTheme(this);
          // Passing true writes the theme into the workbook but skips ApplyThemeChanges; in the
          // shown code only a color-scheme rename does this.
          if (!isCalcObjInvalid)
            wb.ApplyThemeChanges();
        }
      }
    }

    #endregion

    #region Internal APIs

    /// <summary>
    /// Skips the public constructor's name check, so FromDefinition and Clone can build themes that
    /// carry a built-in name.
    /// </summary>
    internal Theme(string themeName)
    {
      GrapeCity.Documents.Excel.Themes.ApplyDefinition(this, BuiltInThemes.f(ThemeName.OfficeTheme));
      IsBuiltIn = false;
      Name = themeName;
    }

    internal ITheme Clone()
    {
      // The copy starts from the OfficeTheme definition, and each part this theme has then
      // replaces the matching default. The copy has no registered workbooks.
      Theme newTheme = new Theme(this.Name);
      if (ThemeColorScheme != null)
        newTheme.ThemeColorScheme = ((ThemeColorSchemeImpl)ThemeColorScheme).Clone();

      if (ThemeFontScheme != null)
        newTheme.ThemeFontScheme = ((ThemeFontSchemeImpl)ThemeFontScheme).Clone();

      if (_cfEasing != null)
      {
        newTheme._cfEasing = _cfEasing.Clone();
      }


      if (usages != null)
      {
        newTheme.usages = usages.Clone();
      }

      // Copied last, because the scheme setters above would throw on a theme already marked
      // built-in.
      newTheme.IsBuiltIn = IsBuiltIn;

      return newTheme;
    }

    internal void CopyTo(Theme newTheme)
    {
      // The name goes first, while the target is still writable; any part this theme lacks leaves
      // the target's own in place.
      newTheme.Name = this.Name;
      if (ThemeColorScheme != null)
        newTheme.ThemeColorScheme = ((ThemeColorSchemeImpl)ThemeColorScheme).Clone();

      if (ThemeFontScheme != null)
        newTheme.ThemeFontScheme = ((ThemeFontSchemeImpl)ThemeFontScheme).Clone();

      if (_cfEasing != null)
      {
        newTheme._cfEasing = _cfEasing.Clone();
      }


      if (usages != null)
      {
        newTheme.usages = usages.Clone();
      }

      newTheme.IsBuiltIn = IsBuiltIn;
    }

    #endregion
  }
}
