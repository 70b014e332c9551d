using System;
using System.Linq;
using SemanticModelDataProvider.Parsers;
using SemanticModelDataProvider.Parsers.Models;
using SemanticModelDataProvider.Query;
using Xunit;

namespace Web.Tests
{
    public class SemanticModelParserTests
    {
        /// <summary>The parsed filter as an S-expression: (operator arguments), [attribute], @parameter, constant.</summary>
        private static string Show(WhereItem item)
        {
            switch (item.Type)
            {
                case ExpressionType.Attribute: return "[" + item.Value + "]";
                case ExpressionType.Parameter: return "@" + item.Value;
                case ExpressionType.Null: return "null";
                case ExpressionType.Constant: return item.Value is string ? "'" + item.Value + "'" : item.Value.ToString();
                default: return "(" + item.Value + " " + string.Join(" ", item.Arguments.Select(Show)) + ")";
            }
        }

        private static string Filter(string text)
        {
            return Show(new FilterParser().ParseFilter(text));
        }

        [Fact]
        public void QueryTextGivesBaseEntitySelectedFieldsAndOneJoinedFilter()
        {
            var parser = new QueryParser();
            parser.ParseQuery("Query\r\n[Sales].[Orders]\r\nSelect\r\nAmount\r\n\r\n[Customer].[Full Name]\r\nWHERE\r\n[Amount] > 100\r\n[Customer.Region] = @region");

            Assert.Equal("Sales.Orders", parser.BaseEntity);
            Assert.Equal(new[] { "Amount", "[Customer].[Full Name]" }, parser.SelectItems.Select(s => s.FullName));
            Assert.Equal(new[] { "Customer" }, parser.SelectItems[1].Path);
            Assert.Equal("Full Name", parser.SelectItems[1].Name);
            Assert.False(parser.SelectItems[0].ContainsPath);
            Assert.Equal("(And (> [Amount] '100') (= [Customer.Region] @region))", Show(parser.WhereItems.Single()));
        }

        [Fact]
        public void ShortQueryGivesOnlyTheBaseEntityAndEmptyQueryIsRefused()
        {
            var parser = new QueryParser();
            parser.ParseQuery("Query\r\nOrders\r\nSelect");
            Assert.Equal("Orders", parser.BaseEntity);
            Assert.Empty(parser.SelectItems);
            Assert.Empty(parser.WhereItems);
            Assert.Throws<ArgumentNullException>(() => parser.ParseQuery(""));
        }

        [Fact]
        public void FilterKeepsOperatorPrecedenceAndAssociativity()
        {
            Assert.Equal("(+ '1' (* '2' (^ '3' (^ '2' '2'))))", Filter("1 + 2 * 3 ^ 2 ^ 2"));
            Assert.Equal("(- (- '8' '3') '2')", Filter("8 - 3 - 2"));
            Assert.Equal("(^ (- '2') '2')", Filter("-2 ^ 2"));
            Assert.Equal("(AND (or [a] [b]) (not [c]))", Filter("[a] or [b] AND not [c]"));
            Assert.Equal("(or (<> [a] '1') (<= [b] @p))", Filter("[a] <> 1 or [b] <= @p"));
        }

        [Fact]
        public void FilterReadsFunctionsAttributesAndConstants()
        {
            Assert.Equal("(= (Date.Year [[Order Date]]) '2021')", Filter("Date.Year([[Order Date]]) = 2021"));
            Assert.Equal("(Sum [Orders.Amount] 'say \"hi\"' True null 'Euro')", Filter("Sum([Orders.Amount], \"say \\\"hi\\\"\", true, NULL, Euro)"));
        }

        [Fact]
        public void InvalidOrIncompleteFilterIsRefused()
        {
            var error = Assert.Throws<ArgumentException>(() => Filter("[a] = 1 )"));
            Assert.IsType<Sprache.ParseException>(error.InnerException);
            Assert.Throws<ArgumentException>(() => Filter("[a] = "));
            Assert.Throws<ArgumentNullException>(() => Filter(""));
        }

        [Fact]
        public void OperatorsMapToSemanticFunctionsByArity()
        {
            Assert.Equal("Negate", FunctionMapper.GetSemanticFunction("-", true));
            Assert.Equal("Subtract", FunctionMapper.GetSemanticFunction("-", false));
            Assert.Equal("And", FunctionMapper.GetSemanticFunction("AND", false));
            Assert.Null(FunctionMapper.GetSemanticFunction("not", false));
        }

        [Fact]
        public void FilterReadsCallsWithoutArgumentsAndNamesStartingWithNot()
        {
            Assert.Equal("(= (Today ) [a])", Filter("Today() = [a]"));
            Assert.Equal("(= 'nothing' '1')", Filter("nothing = 1"));
        }
    }
}
