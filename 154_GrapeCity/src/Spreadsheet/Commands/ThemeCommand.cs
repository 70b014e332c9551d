/*
 * Changes a workbook's theme as an undoable command: the whole theme, only its color scheme, or
 * only its font scheme. Each factory sets exactly one of the three fields. ExecuteCoreInternal
 * checks them in that order and builds color or font changes on a clone of the current theme
 * before assigning the result. SaveUndoStateCore keeps the current theme object, which Undo
 * assigns back. Execution and Undo both tell the UI manager whether colors, fonts or both changed.
 */
#nullable disable
using System.ComponentModel;
using GrapeCity.Core;
using GrapeCity.Spreadsheet.Localization;
using GrapeCity.Spreadsheet.UI;
namespace GrapeCity.Spreadsheet.Commands
{
  [EditorBrowsable(EditorBrowsableState.Never)]
  public sealed class ThemeCommand : Command
  {
    private GrapeCity.Core.Theme _previousTheme;
    private GrapeCity.Core.Theme _theme;
    private ThemeColorScheme _themeColorScheme;
    private ThemeFontScheme _themeFontScheme;

    private ThemeCommand(IWorkbook workbook)
      : base(workbook)
    {
    }

    public static ThemeCommand ChangeTheme(IWorkbook workbook, GrapeCity.Core.Theme theme) => new ThemeCommand(workbook)
    {
      _theme = theme
    };

    public static ThemeCommand ChangeThemeColors(IWorkbook workbook, ThemeColorScheme colorScheme) => new ThemeCommand(workbook)
    {
      _themeColorScheme = colorScheme
    };

    public static ThemeCommand ChangeThemeFonts(IWorkbook workbook, ThemeFontScheme fontScheme) => new ThemeCommand(workbook)
    {
      _themeFontScheme = fontScheme
    };

    protected internal override void SaveUndoStateCore()
    {
      // Saves the theme object itself; color and font changes are made on a clone, so this saved
      // object is not modified by them.
      this._previousTheme = this._workbook.Theme;
    }

    public override string ToString()
    {
      if (this._theme != null)
        return Localizer.ResourceStrings.GetLocalizedText("Action.Description.PageLayout.Themes.Modify", (string) null);
      if (this._themeColorScheme != null)
        return Localizer.ResourceStrings.GetLocalizedText("Action.Description.PageLayout.Themes.ModifyColors", (string) null);
      // Falls back to the base description when no field is set.
      return this._themeFontScheme != null ? Localizer.ResourceStrings.GetLocalizedText("Action.Description.PageLayout.Themes.ModifyFonts", (string) null) : base.ToString();
    }

    internal override void ExecuteCoreInternal(ref CommandResult commandResult, bool redo)
    {
      GrapeCity.Core.Theme theme = this._workbook.Theme;
      bool changeFonts;
      bool changeColors;
      GrapeCity.Core.Theme newTheme;
      if (this._theme != null)
      {
        newTheme = this._theme;
        changeFonts = true;
        changeColors = true;
      }
      else if (this._themeColorScheme != null)
      {
        newTheme = GrapeCity.Core.Theme.ChangeColorScheme(this._workbook.Theme.Clone(), this._themeColorScheme);
        changeColors = true;
        changeFonts = false;
      }
      else
      {
        // With none of the three fields set, nothing changes and no event fires.
        if (this._themeFontScheme == null)
          return;
        newTheme = GrapeCity.Core.Theme.ChangeFontScheme(this._workbook.Theme.Clone(), this._themeFontScheme);
        changeColors = false;
        changeFonts = true;
      }
      this._workbook.Theme = newTheme;
      this.FireStateChanged(changeFonts, changeColors);
    }

    public override CommandResult Undo(bool fireEvent = true)
    {
      this._workbook.Theme = this._previousTheme;
      // The flags follow the same rule as execution: a whole theme reports both fonts and colors,
      // a color scheme reports only colors, and a font scheme reports only fonts.
      this.FireStateChanged(this._theme != null || this._themeFontScheme != null, this._theme != null || this._themeColorScheme != null);
      return CommandResult.Succeed;
    }

    private void FireStateChanged(bool changeFonts, bool changeColors)
    {
      UIManager uiManager = this._workbook._workbookSet._uiManager;
      // Nothing is sent when there is no UI manager or it declines to fire state changes.
      if (uiManager == null || !uiManager.ShouldFireStateChanged())
        return;
      uiManager.OnStateChanged((StateEventArgs) new WorkbookStateEventArgs()
      {
        ThemeColors = changeColors,
        ThemeFonts = changeFonts
      });
    }
  }
}
