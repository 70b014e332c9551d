#nullable disable

namespace GrapeCity.Documents.Excel
{
  class WorkbookThemeStore : IThemeHolder
  {
    #region private
    private readonly Workbook _workbook;
    Theme _workbookTheme;
    #endregion

    public WorkbookThemeStore(Workbook workbook)
    {
      _workbook = workbook;
    }

    public void WriteTheme(ITheme theme)
    {
      if (_workbook == null)
      {
        return;
      }

      // Nothing is written until the workbook model holds a theme settings container.
      var xl = _workbook.WorkbookModel.RenderContext.Styles;
      if (xl != null && theme != null)
      {
        _workbookTheme = (Theme)theme;
        xl.ThemeSettings = Themes.ToDefinition(theme);
        // The default theme version is reset to 0 after each write of the theme.
        // tp.s chosen as Shapes.DefaultThemeVersion: the model's int field (WorkbookProperties) the readers reset to 0 so.
        _workbook.WorkbookModel.Shapes.DefaultThemeVersion = 0;
      }
    }

    /// <summary>
    /// The theme is built once from stored settings and then cached. The loaded theme registers
    /// this workbook so that later edits to it flow back here.
    /// </summary>
    public ITheme LoadTheme()
    {
      if (_workbookTheme!=null)
      {
        return _workbookTheme;
      }

      var xl = _workbook.WorkbookModel.RenderContext.Styles;
      _workbookTheme = (Theme)Themes.FromDefinition(xl.ThemeSettings);
      _workbookTheme.OwnerWorkbook = _workbook;
      _workbookTheme.IsBuiltIn = xl.ThemeSettings.IsBuiltIn;
      return _workbookTheme;
    }

    public void ResetTheme()
    {
      // Clearing the cache makes the next LoadTheme rebuild the theme from the stored settings.
      _workbookTheme = null;
    }
  }
}
