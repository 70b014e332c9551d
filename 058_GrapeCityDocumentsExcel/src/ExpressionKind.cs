/*
 * Expression node kinds 0 to 5; Text is 0, the default.
 */
namespace GrapeCity.Documents.Excel
{
  internal enum ExpressionKind
  {
    Text,
    DataField = 1,
    Function = 2,
    Expression = 3,
    Image = 4,
    Root = 5,
  }
}
