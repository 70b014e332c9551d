/*
 * Base of the expression tree, linking it to SQL text in both directions: Parse runs the SQL
 * grammar over a string and converts the first child of the parse tree's root, while Format
 * renders a node through QueryTextGenerator for a dialect. Equality here requires the same
 * NodeType, the same runtime type and the same MsSql rendering.
 */
using System;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl
{
    /// <summary>
    /// Абстрактный класс, описывающий некоторое выражение в запросе.
    /// </summary>
    internal abstract class Expression
    {
        public static Expression Parse(string s, SqlDialect dialect)
        {
            var sqlGrammar = new SqlGrammar(dialect);
            // The grammar root is set to ExpressionRoot before the parser is built over the
            // grammar, so the input is read as an expression.
            sqlGrammar.Root = sqlGrammar.ExpressionRoot;
            var parser = new GrammarParser(sqlGrammar);
            var parseTree = parser.Parse(s);
            var expressionHelper = new QueryBuilderInternal();
            return (Expression)expressionHelper.ParseExpression(parseTree.Root.ChildNodes[0]);
        }

        protected Expression()
        {
        }
        
        protected Expression(ExpressionType type)
        {
            NodeType = type;
        }

        /// <summary>
        /// Тип выражения.
        /// </summary>
        public ExpressionType NodeType { get; set; }

        public bool IsBracketed { get; set; }

        public virtual string Format(SqlDialect dialect)
        {
            var generator = new QueryTextGenerator(dialect);
            return generator.GetExpressionText(this);
        }

        public override bool Equals(object obj)
        {
            if (obj == this)
                return true;
            
            if (!(obj is Expression other))
                return false;

            if (this.NodeType != other.NodeType)
                return false;

            if (this.GetType() != other.GetType())
                return false;

            // Two nodes that differ in structure but render the same MsSql text count as equal.
            return string.Equals(other.Format(SqlDialect.MsSql), this.Format(SqlDialect.MsSql));
        }

        public override int GetHashCode()
        {
            // Hashes the same MsSql text that Equals compares, so equal nodes get equal hashes.
            return NodeType.GetHashCode() * 397 ^ Format(SqlDialect.MsSql).GetHashCode();
        }
    }
}
