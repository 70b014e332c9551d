/*
 * Shared string constants for a default dash pattern and a round line join.
 */
namespace GrapeCity.Documents.Excel
{
  internal class DefaultStyleValues
  {
    public static readonly string DashPattern = "1 1";
    public static readonly string LineJoinStyle = "round";
  }
}
