/*
 * Turns semantic-model expression trees into report expression text. ConvertImpl walks a node
 * recursively. For each field reference it joins the parent path, the node's role names and the
 * entity or attribute name through FormatName, passes that name to the caller's
 * semanticFieldAction, and emits a Fields expression. Function nodes are rendered through
 * SemanticRdlFunctionsMap by FormatFunction, and parameters and literals are emitted directly.
 * ConvertQueryFilter is a separate recursion that resolves roles against the entity graph and
 * yields filter text with bracketed field paths and @parameters. The static tables are only read,
 * so no call order is required between the public methods.
 */
using QuaveRen.DataModel.SemanticModeling.Definition;
using GrapeCity.Enterprise.Data.DataEngine;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using QuaveRen.Server.RestApi.Extensions;

namespace QuaveRen.Server.RestApi.SemanticTransform
{
    /// <summary>
    /// Provides methods for working with semantic expression.
    /// </summary>
    internal static class ExpressionConverter
    {
        #region constants

        /// <summary>
        /// Besides letters and digits, these are the characters that FormatName lets through
        /// without brackets; only Underscore is also accepted by IsAlphanumericName.
        /// </summary>
        private const char At = '@';
        private const char Hash = '#';
        private const char Space = ' ';
        private const char Underscore = '_';

        #endregion //constants

        #region public methods

        /// <summary>
        /// Make field expression info by field name.
        /// </summary>
        /// <param name="fieldName">Name of the field.</param>
        /// <returns>Field expression info.</returns>
        /// <exception cref="System.ArgumentNullException">fieldName</exception>
        public static ExpressionInfo MakeFieldExpressionInfo(string fieldName)
        {
            // Empty names are rejected the same way as null, with ArgumentNullException.
            if (string.IsNullOrEmpty(fieldName))
            {
                throw new ArgumentNullException("fieldName");
            }

            // Example: "Total_1" gives "Fields!Total_1.Value", while "Customer.Name" contains '.',
            // fails IsAlphanumericName and gives "Fields.Item(\"Customer.Name\").Value".
            string exp = IsAlphanumericName(fieldName)
                ? string.Format("Fields!{0}.Value", fieldName)
                : string.Format("Fields.Item(\"{0}\").Value", fieldName);

            // The string is returned where an ExpressionInfo is declared, so an implicit
            // conversion from string to ExpressionInfo applies here and in the other Make methods.
            return exp;
        }

        /// <summary>
        /// Determines whether exression is simple field expression.
        /// </summary>
        /// <param name="expressionInfo">The expression info.</param>
        /// <returns>True if expression is simple field expression, otherwise false.</returns>
        /// <exception cref="System.ArgumentNullException">expressionInfo</exception>
        public static bool IsSimpleFieldExpression(ExpressionInfo expressionInfo)
        {
            if (expressionInfo == null)
            {
                throw new ArgumentNullException("expressionInfo");
            }

            // Only the "Fields!" prefix is tested, so the Fields.Item form built by either Make
            // method for non-alphanumeric names yields false.
            return expressionInfo.Expression.StartsWith("Fields!");
        }

        /// <summary>
        /// Make complex field expression info by field name.
        /// </summary>
        /// <param name="fieldName">The field name from semantic view.</param>
        ///	<remarks>Use Fields.Item("") expression for all cases.
        /// /// </remarks>
        /// <returns>Field expression info.</returns>
        /// <exception cref="System.ArgumentNullException">fieldName</exception>
        public static ExpressionInfo MakeComplexFieldExpressionInfo(string fieldName)
        {
            if (string.IsNullOrEmpty(fieldName))
            {
                throw new ArgumentNullException("fieldName");
            }

            // The Item form is used whatever the characters are, so "Amount" gives
            // "Fields.Item(\"Amount\").Value".
            string exp  = string.Format("Fields.Item(\"{0}\").Value", fieldName);
            return exp;
        }

        /// <summary>
        /// Make paramerer expression info by parameter name.
        /// </summary>
        /// <param name="parameterName">Name of the parameter.</param>
        /// <returns>Parameter expression info.</returns>
        /// <exception cref="System.ArgumentNullException">parameterName</exception>
        public static ExpressionInfo MakeParameterExpressionInfo(string parameterName)
        {
            if (string.IsNullOrEmpty(parameterName))
            {
                throw new ArgumentNullException("parameterName");
            }

            // The name is inserted as given, so "Year" gives "Parameters!Year.Value"; unlike
            // fields, there is no Item form for other characters.
            string exp = string.Format("Parameters!{0}.Value", parameterName);
            return exp;
        }

        /// <summary>
        /// Gets the field name from given expression.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">expression</exception>
        public static string GetNameFromExpression(string expression)
        {
            if (string.IsNullOrEmpty(expression))
            {
                throw new ArgumentNullException("expression");
            }

            // An '=' is prepended only when missing, so "Fields!A.Value" and "=Fields!A.Value" are
            // parsed alike before the name is taken from the parsed expression.
            var expr = ExpressionInfo.FromString(expression.StartsWith("=")
                ? expression
                : string.Format("={0}", expression));
            return expr.GetFieldName();
        }

        /// <summary>
        /// Validates both arguments once so the recursive implementation can assume them non-null.
        /// </summary>
        public static string ConvertQueryFilter(Expression queryFilterExpression, Entity baseEntity)
        {
            if (queryFilterExpression == null)
            {
                throw new ArgumentNullException("queryFilterExpression");
            }
            if (baseEntity == null)
            {
                throw new ArgumentNullException("baseEntity");
            }

            return ConvertQueryFilterImpl(queryFilterExpression, baseEntity);
        }

        private static string ConvertQueryFilterImpl(Expression expression, Entity baseEntity)
        {
            // Node kinds are tested in order: function, attribute reference, parameter, literal,
            // then null; any other node throws NotImplementedException.
            var func = expression.Node as FunctionNode;
            if (func != null)
            {
                // Arguments are converted recursively against the same base entity, and the lazy
                // Select runs when string.Join consumes it. The function name is emitted
                // unchanged, not mapped through SemanticRdlFunctionsMap, e.g. "EqualTo([Name],
                // \"x\")".
                var argExpressions = func.Arguments.Select(a =>
                {
                    return ConvertQueryFilterImpl(a, baseEntity);
                });

                return string.Format("{0}({1})", func.FunctionName, string.Join(", ", argExpressions));
            }

            var attributeReferenceNode = expression.Node as AttributeReferenceNode;
            if (attributeReferenceNode != null)
            {
                var path = new Collection<string>();
                var entity = baseEntity;

                // Roles are resolved one after another, starting at baseEntity and moving to each
                // role's related entity. Example: path Customer then Address with attribute City
                // gives "[Customer.Address.City]".
                foreach (var item in expression.Path)
                {
                    var role = entity.Roles.Find(item.Role.Name);
                    if (role == null)
                    {
                        // A role name missing from the current entity stops the whole conversion
                        // with a plain Exception naming both the role and the entity.
                        throw new Exception(string.Format("The Role {0} is not found in the Entity {1}", item.Role.Name, entity.Name));
                    }

                    entity = role.RelatedEntity;
                    path.Add(role.Name);
                }

                path.Add(attributeReferenceNode.Attribute.Name);

                var fieldName = JoinReferencePath(path);
                // The joined path is wrapped in outer brackets; segments that FormatName already
                // bracketed keep their own brackets, e.g. "[Customer.[Full-Name]]".
                return string.Format("[{0}]", fieldName);
            }

            var paramNode = expression.Node as ParameterReferenceNode;
            if (paramNode != null)
            {
                // Parameters become "@Name" in filter text, not Parameters!Name.Value.
                return string.Format("@{0}", paramNode.ParameterName);
            }

            var literalNode = expression.Node as LiteralNode;
            if (literalNode != null)
            {
                switch (literalNode.DataType)
                {
                    // Binary literals are not rendered, and the value "null" is emitted instead.
                    case DataType.Binary:
                        {
                            return "null";
                        }
                    case DataType.Boolean:
                    case DataType.DateTime:
                    case DataType.Decimal:
                    case DataType.Double:
                    case DataType.Int64:
                    case DataType.String:
                        // Array literals are joined with "," without a space here, while
                        // ConvertImpl joins them with ", ".
                        return string.Join(",", PrepareValues(literalNode));
                    default:
                        throw new ArgumentException(string.Format("Data type '{0}' is not supported.", literalNode.DataType));
                }
            }

            if (expression.Node is NullNode)
            {
                return "null";
            }

            throw new NotImplementedException(string.Format("Processing node type '{0}' is not implemented.", expression.Node.GetType()));
        }

        private static string[] PrepareValues(LiteralNode literal)
        {
            if (literal == null)
            {
                throw new ArgumentNullException("literal");
            }

            // Only an array literal whose Value really is object[] is expanded element by element.
            // Any other value, including an IsArray literal holding another type, is wrapped as a
            // single element.
            return (literal.IsArray && literal.Value is Object[] ? literal.Value as Object[] : new[] { literal.Value })
                .Select(val =>
                {
                    // String and DateTime values are quoted and inner quotes become \"; other
                    // types use invariant culture, so 1.5 prints as 1.5 on every server locale.
                    return string.Format(literal.DataType == DataType.String || literal.DataType == DataType.DateTime
                        ? "\"{0}\""
                        : "{0}",
                        System.Convert.ToString(val, CultureInfo.InvariantCulture).Replace("\"", "\\\""));
                })
                .ToArray();
        }

        /// <summary>
        /// Converts semantic model expression syntax to the new equal RDL 2017 syntax.
        /// </summary>
        /// <param name="expression">The semantic expression to be converted.</param>
        /// <param name="baseEntity">Semantic model base entity.</param>
        /// <param name="semanticFieldAction">Action providing semantic field to datasource mapping; action parameter can be changed inside assigned action.</param>
        /// <returns><see cref="ExpressionInfo"/> with converted semantic expression.</returns>
        /// <exception cref="ArgumentNullException">
        /// expression
        /// or 
        /// baseEntity
        /// or 
        /// semanticFieldAction
        /// </exception>
        public static ExpressionInfo Convert(Expression expression, Entity baseEntity, Action<string> semanticFieldAction)
        {
            if (expression == null)
            {
                throw new ArgumentNullException("expression");
            }
            if (baseEntity == null)
            {
                throw new ArgumentNullException("baseEntity");
            }
            if (semanticFieldAction == null)
            {
                throw new ArgumentNullException("semanticFieldAction");
            }

            // An empty parent path makes every field name start from the base entity's own roles.
            return ConvertImpl(expression, baseEntity, semanticFieldAction, Enumerable.Empty<string>());
        }

        /// <summary>
        /// Converts semantic model expression syntax to the new equal RDL 2017 syntax.
        /// </summary>
        /// <param name="expression">The semantic expression to be converted.</param>
        /// <param name="baseEntity">Semantic model base entity.</param>
        /// <param name="semanticFieldAction">Action providing semantic field to datasource mapping; action parameter can be changed inside assigned action.</param>
        /// <param name="parentPath">Semantic path which is introduced from parent semantic data source. The required for ".Fields.Item()" and ".Parameters.Item()" generation in situation when parent semantic data source exists.</param>
        /// <returns><see cref="ExpressionInfo"/> with converted semantic expression.</returns>
        /// <exception cref="ArgumentNullException">
        /// expression
        /// or 
        /// baseEntity
        /// or 
        /// semanticFieldAction
        /// or
        /// parentPath
        /// </exception>
        public static ExpressionInfo Convert(Expression expression, Entity baseEntity, Action<string> semanticFieldAction, IEnumerable<string> parentPath)
        {
            if (expression == null)
            {
                throw new ArgumentNullException("expression");
            }
            if (baseEntity == null)
            {
                throw new ArgumentNullException("baseEntity");
            }
            if (semanticFieldAction == null)
            {
                throw new ArgumentNullException("semanticFieldAction");
            }
            if (parentPath == null)
            {
                throw new ArgumentNullException("parentPath");
            }

            return ConvertImpl(expression, baseEntity, semanticFieldAction, parentPath);
        }

        private static string JoinReferencePath(IEnumerable<string> path)
        {
            // Each segment is bracketed separately if needed before joining with '.': ["Order",
            // "Unit Price"] gives "Order.Unit Price", and ["Order", "Net-Total"] gives
            // "Order.[Net-Total]".
            return string.Join(".", path.Select(FormatName));
        }

        private static ExpressionInfo ConvertImpl(Expression expression, Entity baseEntity,
            Action<string> semanticFieldAction, IEnumerable<string> parentPath)
        {
            var node = expression.Node;

            // Parameter.
            var parameterNode = node as ParameterReferenceNode;
            if (parameterNode != null)
            {
                // Parameters are handled before any path is built, so the parent path has no
                // effect on them.
                return MakeParameterExpressionInfo(parameterNode.ParameterName);
            }

            // Field.
            // Merge given parent path with new path calculated from current expression.
            var fields = new Collection<string>();

            // The parent path comes first, then the role names on this node's own path, giving the
            // full dotted field name.
            fields.AddRange(parentPath);
            fields.AddRange(node.Expression.Path.Select(pi => pi.Role.Name));




            // A bare entity reference (empty path) must point at the base entity, and its name
            // becomes the final segment. With a non-empty path, the role names alone form the
            // field.
            var entityNode = node as EntityReferenceNode;
            if (entityNode != null)
            {
                if (entityNode.Expression.Path.Count == 0)
                {
                    if (baseEntity != entityNode.Entity)
                    {
                        // For entity path should be always defined.
                        throw new InvalidDefinitionException(
                            string.Format("Entity reference '{0}' should have path with BaseEntity root.",
                            entityNode.Entity.Name));
                    }

                    fields.Add(entityNode.Entity.Name);
                }

                var fld = JoinReferencePath(fields);

                // The callback receives the joined name once per field reference, including every
                // field found inside function arguments.
                semanticFieldAction.Invoke(fld);

                // A joined name with '.' or brackets fails IsAlphanumericName, so multi-segment
                // fields come out as Fields.Item("A.B").Value and only single plain names use
                // Fields!Name.Value.
                return MakeFieldExpressionInfo(fld);
            }

            var relatedNode = node as AttributeReferenceNode;
            if (relatedNode != null)
            {
                // Attribute references end the path with the attribute name, e.g. parent "Sales",
                // role "Customer" and attribute "Name" give "Sales.Customer.Name".
                fields.Add(relatedNode.Attribute.Name);

                var fld = JoinReferencePath(fields);

                semanticFieldAction.Invoke(fld);

                return MakeFieldExpressionInfo(fld);
            }

            // Function. 
            var funcNode = node as FunctionNode;
            if (funcNode != null)
            {
                // The accumulated fields, holding the parent path plus this node's roles, become
                // the parent path for every argument, and each argument appends its own roles.
                return ConvertFunction(funcNode, baseEntity, semanticFieldAction, fields);
            }

            var literalNode = node as LiteralNode;
            if (literalNode != null)
            {
                var values = PrepareValues(literalNode);
                // Array values are joined with ", " into one string, so a list such as "1, 2, 3"
                // fills a single placeholder, as in the "In" template.
                return string.Join(", ", values);
            }

            throw new NotImplementedException(string.Format("Semantic path for node type '{0}' is not implemented.", node.GetType()));
        }

        /// <summary>
        /// Consulted by IsSimpleName to decide whether FormatName brackets a name.
        /// </summary>
        private static readonly List<char> SimpleSymbols = new List<char>
        {
            At, Hash, Space, Underscore
        };

        /// <summary>
        /// Names here count as unsupported even if present in the map, so FormatFunction emits them
        /// as direct calls.
        /// </summary>
        private static readonly string[] NotSupportedFunctions =
        {
            "Aggregate",
            "Binary16",
            "Filter",
            "GetUserValue",
            "GetUserValues",
            "Guid",
            "Switch"
        };

        /// <summary>
        /// Semantic to RDL functions map.
        /// </summary>
        /// <remarks>
        /// {0} is a place holder for the first argument, 
        /// {1} is a place holder for the second argument, 
        /// {2} is a place holder for the third argument.
        /// </remarks>
        private static readonly Dictionary<string, string> SemanticRdlFunctionsMap = new Dictionary<string, string>
        {
            {"Add", "({0}) + ({1})"},
            {"And", "({0}) And ({1})"},
            {"Avg", "Avg({0})"},
            {"BeginsWith", "InStr({0}, {1}) = 1"},
            {"Between", "(({1}) <= ({0})) And (({0}) <= ({2}))"},
            {"Concat", "{0} & {1}"},
            {"Contains", "InStr({0}, {1}) > 0"},
            {"Count", "Count({0})"},
            {"CountDistinct", "CountDistinct({0})"},
            {"Date", "DateSerial({0}, {1}, {2})"},
            {"DateAdd", "DateAdd({0}, {1}, {2})"},
            {"DateDiff", "DateDiff({0}, {1}, {2})"},
            {"DateOnly", "FormatDateTime({0}, 2)"},
            {"Day", "Day({0})"},
            {"DayOfWeek", "Weekday({0})"},
            {"DayOfYear", "DatePart(\"y\", {0})"},
            {"Decimal", "ToDecimal({0})"},
            {"Divide", "({0}) / ({1})"},
            {"DoesNotBeginWith", "InStr({0}, {1}) <> 1"},
            {"DoesNotContain", "InStr({0}, {1}) = 0"},
            {"EqualTo", "({0}) = ({1})"},
            {"Exponential", "({0}) ^ ({1})"},
            {"Find", "InStr({0}, {1})"},
            {"Float", "ToSingle({0})"},
            {"GreaterThan", "({0}) > ({1})"},
            {"GreaterThanOrEqualTo", "({0}) >= ({1})"},
            {"Hour", "Hour({0})"},
            {"If", "IIF({0}, {1}, {2})"},
            {"In", "Code.InArray({0}, {1})"},
            {"NotIn", "Code.NotInArray({0}, {1})"},
            {"Int", "ToInt32({0})"},
            {"Left", "Left({0}, {1})" },
            {"LeftTrim", "LTrim({0})"},
            { "Length", "Len({0})"},
            {"LessThan", "({0}) < ({1})"},
            {"LessThanOrEqualTo", "({0}) <= ({1})"},
            {"Lower", "LCase({0})"},
            {"Max", "Max({0})"},
            {"Min", "Min({0})"},
            {"Minute", "Minute({0})"},
            {"Mod", "({0}) Mod ({1})"},
            {"Month", "Month({0})"},
            {"Multiply", "({0}) * ({1})"},
            {"Negate", "-({0})"},
            {"Not", "Not ({0})"},
            {"NotEqualTo", "({0}) <> ({1})"},
            {"Now", "Now()"},
            { "Or", "({0}) Or ({1})"},
            {"Quarter", "DatePart(\"q\", {0})"},
            {"Replace", "Replace({0}, {1}, {2})" },
            {"Right", "Right({0}, {1})" },
            {"RightTrim", "RTrim({0})"},
            {"Round", "Round({0}, {1})" },
            {"Second", "Second({0})"},
            {"SqSum", "Sum(({0}) ^ 2)"},
            {"StDev", "StDev({0})"},
            {"StDevP", "StDevP({0})"},
            {"Substring", "Mid({0}, {1}, {2})" },
            {"Subtract", "({0}) - ({1})"},
            {"Sum", "Sum({0})"},
            {"Text", "ToString({0})"},
            {"Today", "Today()"},
            {"Trunc", "Trunc({0}, {1})" },
            {"Upper", "UCase({0})"},
            {"Var", "Var({0})"},
            {"VarP", "VarP({0})"},
            {"Week", "DatePart(\"ww\", {0})"},
            {"Year", "Year({0})"}
        };

        /// <summary>
        /// Mapped functions fill the template positionally. For example, "Between" with x, 1 and 10
        /// gives "((1) &lt;= (x)) And ((x) &lt;= (10))". Extra arguments are ignored, and fewer
        /// arguments than placeholders make string.Format throw FormatException.
        /// </summary>
        internal static string FormatFunction(string functionName, string[] args)
        {
            if (functionName == null)
            {
                throw new ArgumentNullException("functionName");
            }
            if (args == null)
            {
                throw new ArgumentNullException("args");
            }

            // Unmapped names are emitted as a plain call with comma-separated arguments, e.g.
            // "Foo(a, b)".
            if (!IsFunctionSupported(functionName))
            {
                // Try to call function directly.
                return string.Format("{0}({1})", functionName, string.Join(", ", args));
            }

            // The indexer is safe here because IsFunctionSupported has just confirmed the key
            // exists.
            var rdlFunc = SemanticRdlFunctionsMap[functionName];

            return string.Format(rdlFunc, args);
        }

        private static ExpressionInfo ConvertFunction(FunctionNode function, Entity baseEntity,
            Action<string> semanticFieldAction, IEnumerable<string> parentPath)
        {
            if (function == null)
            {
                throw new ArgumentNullException("function");
            }

            // Arguments are converted left to right when ToArray runs, so semanticFieldAction
            // fires in argument order.
            var arguments = function.Arguments.Select(arg =>
                            {
                                var converted = ConvertImpl(arg, baseEntity, semanticFieldAction, parentPath);
                                return converted.ToString();
                            });

            return FormatFunction(function.FunctionName, arguments.ToArray());
        }

        private static bool IsFunctionSupported(string functionName)
        {
            // The dictionary uses the default case-sensitive string comparison, so "sum" is not
            // matched to "Sum" and is emitted directly.
            return !NotSupportedFunctions.Contains(functionName) && SemanticRdlFunctionsMap.ContainsKey(functionName);
        }

        private static bool IsAlphanumericName(string name)
        {
            // Letters, digits and underscore only; no caller reaches this with an empty string
            // because each rejects empty input first.
            return name.All(symbol => char.IsLetter(symbol) ||
                                      char.IsDigit(symbol) ||
                                      symbol == Underscore);
        }

        private static bool IsSimpleName(string name)
        {
            // Wider than IsAlphanumericName: '@', '#' and space are also allowed, so "Unit Price"
            // is simple here but not alphanumeric.
            return name.All(symbol => char.IsLetter(symbol) ||
                                      char.IsDigit(symbol) ||
                                      SimpleSymbols.Contains(symbol));
        }

        /// <summary>
        /// Surrounds the name with brackets if it contains symbols other than letters, digits, '#', '@', ' ' or '_'.
        /// </summary>
        /// <param name="name">data field name</param>
        /// <returns>Normalized name</returns>
        /// 
        public static string FormatName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }
            
            // "Unit Price" stays as it is, while "Net-Total" becomes "[Net-Total]" and "a.b"
            // becomes "[a.b]", so a dot inside one segment cannot be mistaken for a path
            // separator.
            return IsSimpleName(name) ? name : string.Format("[{0}]", name);
        }

        #endregion //public methods
    }
}
