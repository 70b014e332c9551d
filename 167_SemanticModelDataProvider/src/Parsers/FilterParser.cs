/*
 * Parses a filter string into a tree of WhereItem nodes using Sprache combinators. ParseFilter
 * runs FilterExpression, which must consume the whole input, and turns Sprache failures into
 * ArgumentException. The grammar is a precedence ladder from loosest to tightest binding: Filter
 * (and/or), Condition (comparisons), Expr (+, -), Term (*, /, %), InnerTerm (^), Operand (unary
 * minus or not) and Factor (parenthesised filters, functions, bracketed attributes, @parameters,
 * null and constants). Most rules consume whitespace on both sides, so tokens may be spaced
 * freely. Every property access builds a fresh parser object.
 */
using System;
using System.Data;
using System.Linq;
using SemanticModelDataProvider.Parsers.Bases;
using SemanticModelDataProvider.Parsers.Models;
using SemanticModelDataProvider.Resources;
using Sprache;
using static SemanticModelDataProvider.Sprache.ParserExtensions;

namespace SemanticModelDataProvider.Parsers
{
    internal class FilterParser : AttributeParser
    {
        private const String TrueString = "true";
        private const String FalseString = "false";
        private const String NullString = "null";
        private const String Not = "not";
        private const String AddOperator = "+";
        private const String SubtractOperator = "-";
        private const String MultiplyOperator = "*";
        private const String DivideOperator = "/";
        private const String ModuloOperator = "%";
        private const String EqualToOperator = "=";
        private const String ExponentialOperator = "^";
        private const String GreaterThanOperator = ">";
        private const String GreaterThanOrEqualToOperator = ">=";
        private const String LessThanOperator = "<";
        private const String LessThanOrEqualToOperator = "<=";
        private const String NotEqualToOperator = "<>";
        private const String AndOperator = "and";
        private const String OrOperator = "or";
        private const Char CommaSymbol = ',';
        private const Char LeftBracketSymbol = '(';
        private const Char RightBracketSymbol = ')';
        private const Char AtSignSymbol = '@';
        private const Char DoubleQuoteSymbol = '"';
        private const Char BackslashSymbol = '\\';
        private const Char MinusSymbol = '-';
        private const Char UnderscoreSymbol = '_';

        /// <summary>
        /// An empty string is rejected with ArgumentNullException, the same as null. Any
        /// ParseException, including one for leftover text after a valid filter, is rethrown as
        /// ArgumentException with the resource message and the original as the inner exception.
        /// </summary>
        public WhereItem ParseFilter(String input)
        {
            if (String.IsNullOrEmpty(input))
            {
                throw new ArgumentNullException(nameof(input));
            }
            try
            {
                return FilterExpression.Parse(input);
            }
            catch (ParseException exception)
            {
                throw new ArgumentException(SemanticModelDataProvider.Resources.SemanticModelDataProvider.FilterIsInvalidMessage, exception);
            }
        }

        /// <summary>
        /// The identifier must start with a letter or underscore and may continue with letters,
        /// digits or underscores, so "_a1" is accepted and "1a" is not. Trailing whitespace is
        /// swallowed, so a function name may be separated from its '(' by spaces.
        /// </summary>
        private Parser<String> Identifier =>
            from leading in Parse.WhiteSpace.Many()
            from identifier in Parse.Letter.Or(Parse.Char(UnderscoreSymbol)).AtLeastOnce().Text().Then(head => Parse.LetterOrDigit.Or(Parse.Char(UnderscoreSymbol)).Many().Text().Select(t => head + t))
            from trailing in Parse.WhiteSpace.Many()
            select identifier;

        /// <summary>
        /// The name segments are rejoined with periods. Each comma-separated argument is a full
        /// Filter, so arguments may hold comparisons and and/or. With no arguments, as in "f()",
        /// the node gets an empty child array.
        /// </summary>
        private Parser<WhereItem> Function =>
            from leading in Parse.WhiteSpace.Many()
            from names in Identifier.DelimitedBy(Dot)
            from lparen in Parse.Char(LeftBracketSymbol)
            from expressions in Filter.DelimitedBy(Parse.Char(CommaSymbol)).Optional()
            from rparen in Parse.Char(RightBracketSymbol)
            from trailing in Parse.WhiteSpace.Many()
            select new WhereItem(String.Join(@".", names.ToArray()), ExpressionType.Function, expressions.GetOrElse(Enumerable.Empty<WhereItem>()).ToArray());

        /// <summary>
        /// Each segment of the bracketed path may itself be bracketed or plain. GetFullName's
        /// result on the segment list becomes the Attribute node's name.
        /// </summary>
        private Parser<WhereItem> Attribute =>
            from leading in Parse.WhiteSpace.Many()
            from open in Parse.Char(LeftSquareBracketSymbol)
            from fullName in NameWithBrackets.Or(NameWithoutBrackets).DelimitedBy(Dot)
            from close in Parse.Char(RightSquareBracketSymbol)
            from trailing in Parse.WhiteSpace.Many()
            select new WhereItem(GetFullName(fullName), ExpressionType.Attribute);

        /// <summary>
        /// Wraps the base parser's result in square brackets, so a bracketed segment keeps its
        /// brackets when the segments reach GetFullName.
        /// </summary>
        protected override Parser<String> NameWithBrackets => base.NameWithBrackets.Select(nameInBrackets => $@"{LeftSquareBracketSymbol}{nameInBrackets}{RightSquareBracketSymbol}");

        private Parser<WhereItem> Parameter =>
            from leading in Parse.WhiteSpace.Many()
            from open in Parse.Char(AtSignSymbol)
            from parameter in Identifier
            from trailing in Parse.WhiteSpace.Many()
            select new WhereItem(parameter, ExpressionType.Parameter);

        private Parser<WhereItem> Null =>
            from leading in Parse.WhiteSpace.Many()
            from nul in Parse.IgnoreCase(NullString)
            from trailing in Parse.WhiteSpace.Many()
            select new WhereItem(DBNull.Value, ExpressionType.Null);

        /// <summary>
        /// The text between the quotes is kept without them. A backslash escapes the next
        /// character, so "a\"b" yields a"b. The grammar does not tell strings and date-times apart;
        /// both become Constant nodes holding text.
        /// </summary>
        private Parser<WhereItem> StringOrDateTimeConstant =>
            from leading in Parse.WhiteSpace.Many()
            from open in Parse.Char(DoubleQuoteSymbol)
            from stringOrDateTime in Parse.Text(InnerQuotedString.Or(QuotedString).Many())
            from close in Parse.Char(DoubleQuoteSymbol)
            from trailing in Parse.WhiteSpace.Many()
            select new WhereItem(stringOrDateTime, ExpressionType.Constant);

        /// <summary>
        /// Listed after InnerQuotedString in the Or, so a backslash is read as an escape before it
        /// could be taken as a plain character.
        /// </summary>
        private Parser<Char> QuotedString => Parse.CharExcept(DoubleQuoteSymbol).Select(symbol => symbol);

        private Parser<Char> InnerQuotedString =>
            from backslash in Parse.Char(BackslashSymbol)
            from symbol in Parse.AnyChar
            select symbol;

        /// <summary>
        /// Invariant decimal syntax is tried first, then Parse.Decimal, which uses the current
        /// culture. The node stores the matched text, not a numeric value. A leading minus is not
        /// read here; NegativeNumericFactor handles it.
        /// </summary>
        private Parser<WhereItem> NumberConstant =>
            from leading in Parse.WhiteSpace.Many()
            from number in Parse.DecimalInvariant.Or(Parse.Decimal)
            from trailing in Parse.WhiteSpace.Many()
            select new WhereItem(number, ExpressionType.Constant);

        /// <summary>
        /// bool.Parse ignores case, so "TRUE" or "False" become real booleans.
        /// </summary>
        private Parser<WhereItem> BooleanConstant =>
            from leading in Parse.WhiteSpace.Many()
            from boolean in Parse.Text(Parse.IgnoreCase(TrueString).Or(Parse.IgnoreCase(FalseString)))
            from trailing in Parse.WhiteSpace.Many()
            select new WhereItem(bool.Parse(boolean), ExpressionType.Constant);

        /// <summary>
        /// A bare word becomes a Constant holding its text, e.g. Active in "status = Active". The
        /// lookahead rejects a word followed by '(', so a call that Function failed to parse is not
        /// silently taken as a word.
        /// </summary>
        private Parser<WhereItem> OtherConstant =>
            from leading in Parse.WhiteSpace.Many()
            from otherConstant in Identifier
            from notLeftBracket in Parse.Not(Parse.Char(LeftBracketSymbol))
            from trailing in Parse.WhiteSpace.Many()
            select new WhereItem(otherConstant, ExpressionType.Constant);

        /// <summary>
        /// Sprache's Or moves on to the next alternative when one fails, so order decides ties.
        /// Function must precede OtherConstant, and Null and BooleanConstant must also precede it,
        /// or these words would become plain constants.
        /// </summary>
        private Parser<WhereItem> Factor =>
            FilterInParentheses
                .Or(Function).Or(Attribute).Or(Parameter).Or(Null).Or(StringOrDateTimeConstant).Or(NumberConstant).Or(BooleanConstant).Or(OtherConstant);

        private Parser<WhereItem> NegativeFactor => NegativeNumericFactor.Or(NegativeBooleanFactor);

        /// <summary>
        /// Any factor may follow the minus, e.g. "-(a + b)" or "-f(x)". The result is a
        /// UnaryOperator node "-" with one child.
        /// </summary>
        private Parser<WhereItem> NegativeNumericFactor =>
            from leading in Parse.WhiteSpace.Many()
            from negative in Parse.Char(MinusSymbol)
            from factor in Factor
            from trailing in Parse.WhiteSpace.Many()
            select new WhereItem(MinusSymbol.ToString(), ExpressionType.UnaryOperator, new[] { factor });

        /// <summary>
        /// The lookahead keeps a word like "nothing" from splitting into "not" plus "hing". The
        /// node text is always lowercase "not", whatever case was typed. The operand is a single
        /// factor, so "not a = 1" parses as (not a) = 1; "not (a = 1)" negates the comparison.
        /// </summary>
        private Parser<WhereItem> NegativeBooleanFactor =>
            from leading in Parse.WhiteSpace.Many()
            from negative in Parse.IgnoreCase(Not)
            from boundary in Parse.Not(Parse.LetterOrDigit.Or(Parse.Char(UnderscoreSymbol)))
            from factor in Factor
            from trailing in Parse.WhiteSpace.Many()
            select new WhereItem(Not, ExpressionType.UnaryOperator, new[] { factor });

        private Parser<WhereItem> Operand => NegativeFactor.Or(Factor);

        /// <summary>
        /// ^ binds tightest among the binary operators and groups right to left: "2^3^2" is
        /// 2^(3^2). Unary operands bind tighter still, so "-2^2" is (-2)^2.
        /// </summary>
        private Parser<WhereItem> InnerTerm =>
            from leading in Parse.WhiteSpace.Many()
            from innerTerm in Exponential.ChainRightOperator(Operand, WhereItem.CreateBinaryOperator)
            from trailing in Parse.WhiteSpace.Many()
            select innerTerm;

        /// <summary>
        /// The returned text is exactly as typed, so "AND" reaches CreateBinaryOperator in
        /// uppercase, unlike the normalised "not".
        /// </summary>
        private Parser<String> Operator(String operatorSymbol) =>
            from leading in Parse.WhiteSpace.Many()
            from op in Parse.Text(Parse.IgnoreCase(operatorSymbol))
            from trailing in Parse.WhiteSpace.Many()
            select op;
        private Parser<String> Add => Operator(AddOperator);
        private Parser<String> Subtract => Operator(SubtractOperator);

        private Parser<String> Multiply => Operator(MultiplyOperator);
        private Parser<String> Divide => Operator(DivideOperator);
        private Parser<String> Modulo => Operator(ModuloOperator);

        private Parser<String> EqualTo => Operator(EqualToOperator);

        private Parser<String> Exponential => Operator(ExponentialOperator);

        private Parser<String> GreaterThan => Operator(GreaterThanOperator);
        private Parser<String> GreaterThanOrEqualTo => Operator(GreaterThanOrEqualToOperator);

        private Parser<String> LessThan => Operator(LessThanOperator);
        private Parser<String> LessThanOrEqualTo => Operator(LessThanOrEqualToOperator);

        private Parser<String> NotEqualTo => Operator(NotEqualToOperator);

        private Parser<String> And => Operator(AndOperator);

        private Parser<String> Or => Operator(OrOperator);

        /// <summary>
        /// *, / and % share one level and group left to right: "8 / 4 * 2" is (8 / 4) * 2.
        /// </summary>
        private Parser<WhereItem> Term =>
            from leading in Parse.WhiteSpace.Many()
            from term in Multiply.Or(Divide).Or(Modulo).ChainOperator(InnerTerm, WhereItem.CreateBinaryOperator)
            from trailing in Parse.WhiteSpace.Many()
            select term;

        /// <summary>
        /// "1 + 2 * 3" becomes 1 + (2 * 3), and "5 - 2 - 1" becomes (5 - 2) - 1.
        /// </summary>
        private Parser<WhereItem> Expr =>
            from leading in Parse.WhiteSpace.Many()
            from expr in Add.Or(Subtract).ChainOperator(Term, WhereItem.CreateBinaryOperator)
            from trailing in Parse.WhiteSpace.Many()
            select expr;

        /// <summary>
        /// Longer operators are tried before their prefixes. If "&lt;" came before "&lt;=", then "a
        /// &lt;= 1" would take "&lt;" and fail on "=". Comparisons also chain left, so "a = b = c"
        /// is (a = b) = c.
        /// </summary>
        private Parser<WhereItem> Condition =>
            from leading in Parse.WhiteSpace.Many()
            from condition in NotEqualTo.Or(EqualTo).Or(GreaterThanOrEqualTo).Or(LessThanOrEqualTo).Or(GreaterThan).Or(LessThan).ChainOperator(Expr, WhereItem.CreateBinaryOperator)
            from trailing in Parse.WhiteSpace.Many()
            select condition;

        /// <summary>
        /// A parenthesised filter counts as a Factor, which is how and/or expressions nest inside
        /// comparisons and arithmetic.
        /// </summary>
        private Parser<WhereItem> FilterInParentheses =>
            from leading in Parse.WhiteSpace.Many()
            from lparen in Parse.Char(LeftBracketSymbol)
            from filter in Filter
            from rparen in Parse.Char(RightBracketSymbol)
            from trailing in Parse.WhiteSpace.Many()
            select filter;

        /// <summary>
        /// and and or share one precedence level and group left to right, so "a or b and c" becomes
        /// (a or b) and c. Condition is only read inside the SelectMany lambda that the second from
        /// compiles to, so building this property does not recurse through FilterInParentheses
        /// until parsing runs.
        /// </summary>
        private Parser<WhereItem> Filter =>
            from leading in Parse.WhiteSpace.Many()
            from filter in And.Or(Or).ChainOperator(Condition, WhereItem.CreateBinaryOperator)
            from trailing in Parse.WhiteSpace.Many()
            select filter;

        /// <summary>
        /// Parse.End rejects anything left after trailing whitespace, so "a = 1)" fails instead of
        /// returning the tree for a = 1.
        /// </summary>
        private Parser<WhereItem> FilterExpression =>
            from leading in Parse.WhiteSpace.Many()
            from filter in Filter
            from end in Parse.End(Parse.WhiteSpace.Many())
            select filter;
    }
}
