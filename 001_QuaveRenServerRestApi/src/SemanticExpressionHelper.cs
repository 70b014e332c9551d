/*
 * Builds semantic expressions from request parameter values and inspects GetUserValue calls. A
 * parameter value that is not special becomes a literal, after conversion to the parameter's CLR
 * type. "(null)" becomes a null node. Other special values become a GetUserValue call, wrapped in
 * a cast to the target semantic type. GetOrdinalValueFromParameterValue resolves "UserContext."
 * values against the current user's context.
 */
using System.Globalization;
using System.Linq;

using QuaveRen.DataModel.SemanticModeling.Definition;
using QuaveRen.DataModel.SemanticModeling.Extensibility;
using QuaveRen.Server.RestApi.DataContracts;
using QuaveRen.Server.RestApi.Servicing;
using QuaveRen.Server.Servicing;
using IServiceProvider = QuaveRen.Server.Servicing.IServiceProvider;

namespace QuaveRen.Server.RestApi
{
    internal static class SemanticExpressionHelper
    {
        private const string NullSpecialValue = "(null)";

        public static Expression NewLiteral(this object value)
        {
            return new Expression { Node = new LiteralNode { Value = value } };
        }

        public static Expression NewNull()
        {
            return new Expression { Node = new NullNode() };
        }

        public static Expression NewFunction(string functionName, params Expression[] args)
        {
            var functionNode = new FunctionNode(functionName);
            functionNode.Arguments.AddRange(args);
            return new Expression { Node = functionNode };
        }

        /// <summary>
        /// Wraps the expression in a conversion function matching the semantic type. Strings pass
        /// through unchanged, and Boolean or any other type throws.
        /// </summary>
        public static Expression CastStringToSemanticType(this Expression right, DataType type)
        {
            switch (type)
            {
                case DataType.Double:
                    right = NewFunction("Float", right);
                    break;
                case DataType.Decimal:
                    right = NewFunction("Decimal", right);
                    break;
                case DataType.Int64:
                    right = NewFunction("Int", right);
                    break;
                case DataType.DateTime:
                    right = NewFunction("Date", right);
                    break;
                case DataType.String:
                    break;
                default:
                    throw new System.InvalidOperationException(
                        $"Can not cast '{type}' data type to string.");
            }
            return right;
        }

        public static string GetUserContextKey(this FunctionNode function)
        {
            // If the function is not GetUserValue itself, a depth-first search of nested function
            // arguments finds the first GetUserValue. If none exists, the key is "".
            function = IsGetUserValueFunction(function) ? function : GetUserValueFunction(function);
            if (function == null)
                return "";

            // The key is the first argument that is a non-array string literal, or "" if no
            // argument qualifies.
            return function.Arguments
                .Where(x =>
                {
                        var literalNode = x.Node as LiteralNode;
                    return literalNode != null && !literalNode.IsArray && literalNode.DataType == DataType.String;
                })
                .Select(x => ((LiteralNode) x.Node).Value as string)
                .FirstOrDefault() ?? "";
        }

        /// <summary>
        /// Recursion descends only through arguments whose node is a FunctionNode, and the first
        /// match in argument order wins.
        /// </summary>
        private static FunctionNode GetUserValueFunction(FunctionNode function)
        {
            foreach (var node in function.Arguments.Select(arg => arg.Node).OfType<FunctionNode>())
            {
                if (IsGetUserValueFunction(node))
                {
                    return node;
                }
                var result = GetUserValueFunction(node);
                if (result != null)
                    return result;
            }
            return null;
        }

        public static bool IsGetUserValueFunction(FunctionNode function)
        {
            return function.FunctionName == "GetUserValue";
        }

        public static Expression ConvertValueToExpression(this ValueContract value, DataType semanticType, System.Type parameterType, string parameterName, IServiceProvider serviceProvider)
        {
            if (!value.IsSpecial)
                return NewLiteral(GetOrdinalValueFromParameterValue(value, parameterType, parameterName, serviceProvider));
            // A special value of "UserContext.Region" for an Int64 parameter becomes
            // Int(GetUserValue("Region")). Every occurrence of "UserContext." is removed, not only
            // a leading one.
            if (value.StringValue == NullSpecialValue)
                return NewNull();

            var expression = NewFunction("GetUserValue", NewLiteral(value.StringValue.Replace("UserContext.", "")));
            try
            {
                return CastStringToSemanticType(expression, semanticType);
            }
            catch (System.InvalidOperationException)
            {
                throw new System.InvalidOperationException(
                            $"Can not use parameter {parameterName} with '{semanticType}' data type with user tenant specific value.");
            }
        }

        public static object GetOrdinalValueFromParameterValue(this ValueContract parameterValue, System.Type valueType, string parameterName, IServiceProvider serviceProvider)
        {
            // A non-special value with a null string means no value.
            if (!parameterValue.IsSpecial && parameterValue.StringValue == null)
                return null;
            object value = null;
            // A special value without "UserContext." leaves value null, so it returns null below.
            if (parameterValue.IsSpecial && parameterValue.StringValue.Contains("UserContext."))
            {
                var userContext = serviceProvider.Get<IUserContextProvider>().GetUserContext();
                var key = parameterValue.StringValue.Replace("UserContext.", "");
                value = userContext.GetValue(key);
            }
            else if (!parameterValue.IsSpecial)
                value = parameterValue.StringValue;
            if (value == null)
                return null;
            try
            {
                // Conversion uses the invariant culture, so "12.5" converts to the double 12.5
                // whatever the server culture. Any failure becomes an InvalidRequestException
                // naming the expected semantic type.
                value = System.Convert.ChangeType(value, valueType, CultureInfo.InvariantCulture);
            }
            catch
            {
                throw new InvalidRequestException($"Specified value '{parameterValue.StringValue}' is invalid for parameter '{parameterName}'. {valueType.ToSemanticType()} value expected.");
            }
            return value;
        }
    }
}
