namespace GrapeCity.QuaveRen.Chart
{
  /// <summary>
  /// ICustomBorderDrawer interface.
  /// </summary>
  public interface ICustomBorderDrawer
  {
    /// <summary>
    /// Measure border.
    /// </summary>
    /// <returns>Border sizes.</returns>
    BorderSizes MeasureBorder();

    /// <summary>
    /// Draw border.
    /// </summary>
    /// <param name="drawSpace">Draw area.</param>
    /// <param name="drawer">Drawer object.</param>
    void DrawBorder(System.Drawing.RectangleF drawSpace, object drawer);
  }
}
