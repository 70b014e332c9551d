/*
 * Renders bindings and semantic expressions as readable text. A binding name is parsed into schema
 * and table. An expression is formatted by its node type: functions become comparisons,
 * UserContext references or call syntax, attribute references are bracketed, and literals are
 * quoted or not by data type.
 */
namespace QuaveRen.Server.RestApi
{
  using System;
  using System.Linq;
  using System.Globalization;
  using DataModel.SemanticModeling.Definition;
  using DataModel.RelationalProvider.Definition;

  internal static class FormatExtension
  {
    public static string Format(this Binding binding)
    {
      ThrowIfNull(binding, nameof(binding));
      return FormatBinding(binding.Name);
    }

    public static string FormatBinding(this string bindingName)
    {
      // For schema "dbo" and table "Orders" the result is "dbo_Orders"; without a schema it is
      // just "Orders".
      var dbTableName = DbTableName.ParseFromBinding(bindingName);
      if (string.IsNullOrEmpty(dbTableName.SchemaName))
      {
        return dbTableName.TableName;
      }
      return $"{ dbTableName.SchemaName}_{ dbTableName.TableName}";
    }

    public static string Format(this Expression expression)
    {
      ThrowIfNull(expression, nameof(expression));

      // An expression with no node is shown by its Name.
      if (expression.Node != null)
      {
        return Format(expression.Node);
      }

      return expression.Name;
    }

    private static string Format(this ExpressionNode node)
    {
      if (node is FunctionNode)
      {
        return Format((FunctionNode)node);
      }

      if (node is AttributeReferenceNode)
      {
        return Format((AttributeReferenceNode)node);
      }

      if (node is LiteralNode)
      {
        return Format((LiteralNode)node);
      }

      // Any other node kind falls back to its own ToString.
      return node.ToString();
    }

    private static string Format(this FunctionNode node)
    {
      // Comparisons use exactly the first two arguments, each formatted recursively, so EqualTo on
      // attribute a and the string x gives [a] = 'x'.
      if (node.FunctionName == "EqualTo")
      {
        return $"{Format(node.Arguments[0])} = {Format(node.Arguments[1])}";
      }

      if (node.FunctionName == "NotEqualTo")
      {
        return $"{Format(node.Arguments[0])} <> {Format(node.Arguments[1])}";
      }

      if (node.FunctionName == "GetUserValue")
      {
        var argument = node.Arguments[0];
        var argumentValue = Format(argument.Node);
        // The string literal argument renders as 'Key' with quotes, which are stripped to give
        // UserContext.Key.
        var userContextParameter = argumentValue.Replace("'", "");
        return $"UserContext.{userContextParameter}";
      }

      // Any other function becomes Name(arg1, arg2), with each argument formatted recursively.
      return $"{node.FunctionName}({string.Join(", ", node.Arguments.Select(Format).ToArray())})";
    }

    private static string Format(this AttributeReferenceNode node)
    {
      return $"[{node.Attribute.Name}]";
    }

    private static string Format(this LiteralNode node)
    {
      string nodeValuePattern;
      switch (node.DataType)
      {
        case DataType.DateTime:
        case DataType.Float:
        case DataType.Decimal:
        case DataType.Integer:
        case DataType.Boolean:
          // The quotes is not needed
          nodeValuePattern = "{0}";
          break;
        case DataType.Null:
          nodeValuePattern = "NULL";
          break;
        case DataType.String:
          nodeValuePattern = "'{0}'";
          break;
        default:
          throw new ArgumentOutOfRangeException();
      }

      // Values are formatted with the current UI culture, so decimals and dates follow the user's
      // settings; the NULL pattern has no placeholder and ignores the value.
      return string.Format(CultureInfo.CurrentUICulture, nodeValuePattern, node.Value);
    }

    private static void ThrowIfNull(object arg, string argName)
    {
      if (arg == null)
        throw new ArgumentNullException(argName);
    }
  }
}
