/*
 * Justify modes with implicit values 0 to 3; noControl is 0, the default.
 */
namespace GrapeCity.Documents.Excel
{
  internal enum HorizontalJustifyMode
  {
    noControl,
    left,
    center,
    distributed,
  }
}
