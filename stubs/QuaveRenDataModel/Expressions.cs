// Stand-in for the semantic-model library's expression building (QuaveRen.DataModel.SemanticModeling
// .Definition.ExpressionExtensions): calculations written as function nodes over attribute
// references and literals, as the REST API's model generator builds them.
using System.Linq;

namespace QuaveRen.DataModel.SemanticModeling.Definition
{
    public enum DatePart { Day }

    public static class ExpressionExtensions
    {
        /// <summary>The attribute's value.</summary>
        public static Expression Reference(this Attribute attribute) => new Expression(null, new AttributeReferenceNode(attribute));

        public static Expression Literal(object value) => new Expression(null, new LiteralNode { Value = value });

        public static Expression DateOnly(this Expression date) => Call("DateOnly", date);
        public static Expression Day(this Expression date) => Call("Day", date);
        public static Expression Month(this Expression date) => Call("Month", date);
        public static Expression Quarter(this Expression date) => Call("Quarter", date);
        public static Expression DayOfYear(this Expression date) => Call("DayOfYear", date);
        public static Expression Negate(this Expression value) => Call("Negate", value);
        public static Expression Add(this Expression value, object addend) => Call("Add", value, Literal(addend));

        /// <summary>The date moved by the number of parts (days, ...).</summary>
        public static Expression DateAdd(this Expression date, DatePart part, Expression number) => Call("DateAdd", Literal(part.ToString()), number, date);

        /// <summary>The date of the year, month and day.</summary>
        public static Expression Date(Expression year, Expression month, object day) => Call("Date", year, month, Literal(day));

        static Expression Call(string function, params Expression[] arguments)
        {
            var node = new FunctionNode(function);
            node.Arguments.AddRange(arguments.Select(a => new Expression(a.Name, a.Node)));
            return new Expression(null, node);
        }
    }
}
