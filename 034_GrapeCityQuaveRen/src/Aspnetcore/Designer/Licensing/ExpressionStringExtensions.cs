/*
 * Turns a constant expression into its string value; null or non-constant expressions become an
 * empty string, as does a constant that evaluates to null.
 */
namespace GrapeCity.QuaveRen.Aspnetcore.Designer.Licensing
{
  using GrapeCity.Enterprise.Data.Expressions;
  using GrapeCity.Enterprise.Data.Expressions.Evaluation;

  internal static class ExpressionStringExtensions
  {
    public static string EvaluateAsString(this ExpressionInfo expression)
    {
      if (expression == (ExpressionInfo) null || !expression.IsConstant)
        return string.Empty;
      return (expression.EvalConst(false) ?? (object) string.Empty).ToString();
    }
  }
}
