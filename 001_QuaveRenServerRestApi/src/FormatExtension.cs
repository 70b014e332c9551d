/*
 * Renders bindings and semantic expressions as short readable text. An expression with a node is
 * formatted recursively by node kind: function calls, bracketed attribute names and typed
 * literals. An expression without a node falls back to its name. Nodes of any other kind use their
 * own ToString.
 */
using System;
using System.Globalization;
using System.Linq;
using QuaveRen.DataModel.SemanticModeling.Definition;
using LiteralNode = QuaveRen.DataModel.SemanticModeling.Definition.LiteralNode;

namespace QuaveRen.Server.RestApi
{
    internal static class FormatExtension
    {
        public static string Format(this Binding binding)
        {
            ThrowIfNull(binding, "binding");
            return FormatBinding(binding.Name);
        }

        public static string FormatBinding(this string bindingName)
        {
            // The binding is parsed into schema and table names. A schema dbo with table Orders
            // yields "dbo_Orders", and a binding without a schema yields just "Orders".
            var dbTableName = QuaveRen.DataModel.RelationalProvider.Definition.DbTableName.ParseFromBinding(bindingName);
            if (!string.IsNullOrEmpty(dbTableName.SchemaName))
            {
                return string.Format("{0}_{1}", dbTableName.SchemaName, dbTableName.TableName);
            }
            return dbTableName.TableName;
        }

        public static string Format(this Expression expression)
        {
            ThrowIfNull(expression, "expression");
            if (expression.Node != null)
                return Format(expression.Node);
            return expression.Name;
        }

        private static string Format(this ExpressionNode node)
        {
            if (node is FunctionNode)
                return Format((FunctionNode)node);
            if (node is AttributeReferenceNode)
                return Format((AttributeReferenceNode)node);
            if (node is LiteralNode)
                return Format((LiteralNode) node);
            return node.ToString();
        }

        private static string Format(this FunctionNode node)
        {
            // EqualTo and NotEqualTo are written as infix comparisons using their first two
            // arguments. Any further arguments are not shown.
            if (node.FunctionName == "EqualTo")
            {
                return string.Format("{0} = {1}", node.Arguments[0].Format(), node.Arguments[1].Format());
            }

            if (node.FunctionName == "NotEqualTo")
            {
                return string.Format("{0} <> {1}", node.Arguments[0].Format(), node.Arguments[1].Format());
            }

            if (node.FunctionName == "GetUserValue")
            {
                // The key argument formats as a quoted string literal, and its quotes are
                // stripped. So GetUserValue('Region') becomes UserContext.Region.
                var str = Format(node.Arguments[0].Node);
                return string.Format("UserContext.{0}", str.Replace("'", ""));
            }

            // Other functions print as name(arg1, arg2), with each argument formatted through the
            // Expression overload.
            return string.Format("{0}({1})", node.FunctionName, string.Join(", ", node.Arguments.Select(Format).ToArray()));
        }

        private static string Format(this AttributeReferenceNode node)
        {
            return string.Format("[{0}]", node.Attribute.Name);
        }

        private static string Format(this LiteralNode node)
        {
            string valueFormat;
            // The match on DataType picks a format pattern. NULL has no placeholder, so the value
            // is ignored. Strings are wrapped in single quotes. Any unlisted data type throws.
            switch (node.DataType)
            {
                case DataType.DateTime:
                case DataType.Double:
                case DataType.Decimal:
                case DataType.Int64:
                case DataType.Boolean:
                    valueFormat = "{0}";
                    break;
                case DataType.Null:
                    valueFormat = "NULL";
                    break;
                case DataType.String:
                    valueFormat = "'{0}'";
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            // Numbers and dates are formatted with the current UI culture, so the text can differ
            // between users.
            return string.Format(CultureInfo.CurrentUICulture, valueFormat, node.Value);
        }

        private static void ThrowIfNull(object arg, string argName)
        {
            if (arg == null)
            {
                throw new ArgumentNullException(argName);
            }
        }
    }
}
