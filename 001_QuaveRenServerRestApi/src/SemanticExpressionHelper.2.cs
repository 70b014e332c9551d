/*
 * Builds semantic expression trees from request parameter values and reads user-context keys back
 * out of them. An ordinary value becomes a literal after conversion to the parameter's CLR type.
 * The special "(null)" value becomes a null node. Other special values become a GetUserValue call
 * over the key, wrapped in a cast function for the semantic type. GetUserContextKey walks a
 * function tree depth-first to the first GetUserValue call and returns its first non-array string
 * literal argument.
 */
namespace QuaveRen.Server.RestApi
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using DataContracts;
  using DataModel.SemanticModeling.Definition;
  using DataModel.SemanticModeling.Extensibility;

  /// <summary>
  /// The SemanticExpressionHelper static class contains helper methods for generating the 
  /// SemanticExpression references and statements.
  /// </summary>
  internal static class SemanticExpressionHelper
  {
    /// <summary>
    /// Special parameter value that maps to a NULL expression rather than to a user-context lookup.
    /// </summary>
    private const string NullSpecialValue = "(null)";

    /// <summary>
    /// Initializes a new instance of the <see cref="Expression"/> class. 
    /// </summary>
    /// <param name="value">value for expression</param>
    public static Expression NewLiteral(object value)
    {
      return new Expression
      {
        Node = new LiteralNode
        {
          Value = value
        }
      };
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Expression"/> class. 
    /// </summary>
    public static Expression NewNull()
    {
      return new Expression
      {
        Node = new NullNode()
      };
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Expression"/> class. 
    /// </summary>
    /// <param name="functionName">name of function</param>
    /// <param name="args">function arguments</param>
    public static Expression NewFunction(string functionName, params Expression[] args)
    {
      var node = new FunctionNode(functionName);
      // Arguments keep the order given, which matters for binary functions such as EqualTo that
      // read the first and second argument.
      node.Arguments.AddRange(args);
      return new Expression
      {
        Node = node
      };
    }

    /// <summary>
    /// Casts the right string to semantic type.
    /// </summary>
    /// <param name="right">The right.</param>
    /// <param name="type">The type.</param>
    /// <exception cref="System.InvalidOperationException"></exception>
    public static Expression CastStringToSemanticType(Expression right, DataType type)
    {
      // For example, Integer wraps the expression as Int(expr), String passes it through
      // unchanged, and Boolean or any other type throws.
      switch (type)
      {
        case DataType.Float:
          right = NewFunction("Float", right);
          break;
        case DataType.Decimal:
          right = NewFunction("Decimal", right);
          break;
        case DataType.Integer:
          right = NewFunction("Int", right);
          break;
        case DataType.DateTime:
          right = NewFunction("Date", right);
          break;
        case DataType.String:
          break;
        default:
          throw new InvalidOperationException($"Can not cast '{type}' data type to string.");
      }
      return right;
    }

    /// <summary>
    /// Gets the name of the user context value by the GetUserValue function.
    /// </summary>
    /// <param name="function">The expression function.</param>
    public static string GetUserContextKey(FunctionNode function)
    {
      // If the given function is not GetUserValue itself, its arguments are searched depth-first;
      // with no match the key is empty.
      function = IsGetUserValueFunction(function) ? function : GetUserValueFunction(function);
      if (function == null)
      {
        return "";
      }
      var parameterValue = function.Arguments.
        Where(x => x.Node is LiteralNode literalnode
          && !literalnode.IsArray
          && literalnode.DataType == DataType.String)
        .Select(x =>
        {
          var value = x.Node as LiteralNode;
          return value.Value as string;
        })
        .FirstOrDefault();

      // For GetUserValue('Region') the key is Region; a call with no plain string literal argument
      // gives an empty string.
      return parameterValue ?? "";
    }

    public static Expression ConvertValueToExpression(ValueContract value, DataType semanticType, Type parameterType, string parameterName, Servicing.IServiceProvider serviceProvider)
    {
      // Non-special values are resolved right away into a literal holding the converted value.
      if (!value.IsSpecial)
      {
        return NewLiteral(GetOrdinalValueFromParameterValue(value, parameterType, parameterName, serviceProvider));
      }

      if (value.StringValue == NullSpecialValue)
      {
        return NewNull();
      }

      // Only the UserContext. prefix is stripped, so UserContext.Region becomes
      // GetUserValue('Region'), left as a call instead of being resolved here.
      var expression = NewFunction("GetUserValue", NewLiteral(value.StringValue.Replace("UserContext.", "")));
      try
      {
        return CastStringToSemanticType(expression, semanticType);
      }
      catch (InvalidCastException)
      {
        throw new InvalidOperationException($"Can not use parameter {parameterName} with '{semanticType}' data type with user tenant specific value.");
      }
    }

    public static object GetOrdinalValueFromParameterValue(ValueContract parameterValue, Type valueType, string parameterName, Servicing.IServiceProvider serviceProvider)
    {
      // A non-special value with no string gives null before any conversion is tried.
      if (!parameterValue.IsSpecial && parameterValue.StringValue == null)
      {
        return null;
      }

      object value = null;

      // Special values containing UserContext. are looked up in the current user's context through
      // the service provider; other special values such as (null) leave value null, so null is
      // returned.
      if (parameterValue.IsSpecial && parameterValue.StringValue.Contains("UserContext."))
      {
        var userContext = serviceProvider.Get<IUserContextProvider>().GetUserContext();
        var key = parameterValue.StringValue.Replace("UserContext.", "");
        value = userContext.GetValue(key);
      }
      else if (!parameterValue.IsSpecial)
      {
        value = parameterValue.StringValue;
      }

      if (value == null)
      {
        return null;
      }

      try
      {
        // Conversion uses the invariant culture, so "1.5" parses as 1.5 whatever the server
        // locale; any failure becomes an InvalidRequestException naming the expected semantic
        // type.
        value = Convert.ChangeType(value, valueType, System.Globalization.CultureInfo.InvariantCulture);
      }
      catch
      {
        throw new InvalidRequestException($"Specified value '{parameterValue.StringValue}' is invalid for parameter '{parameterName}'. {valueType.ToSemanticType()} value expected.");
      }

      return value;
    }

    private static FunctionNode GetUserValueFunction(FunctionNode function)
    {
      // Only arguments whose node is a function are searched, and each is checked before its own
      // children, so the first match in argument order wins.
      foreach (var expressionFunction in function.Arguments.Select(arg => arg.Node).OfType<FunctionNode>())
      {
        if (IsGetUserValueFunction(expressionFunction))
        {
          return expressionFunction;
        }
        var childExpressionFunction = GetUserValueFunction(expressionFunction);
        if (childExpressionFunction != null)
        {
          return childExpressionFunction;
        }
      }

      return null;
    }

    public static bool IsGetUserValueFunction(FunctionNode function)
    {
      return function.FunctionName == "GetUserValue";
    }
  }
}
