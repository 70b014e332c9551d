/*
 * Represents a node of a filter expression tree made of a value, an expression type and child
 * nodes.
 */
using System;
using System.Collections.Generic;

namespace SemanticModelDataProvider.Parsers.Models
{
    internal sealed class WhereItem
    {
        internal WhereItem(object value, ExpressionType type)
        {
            // A null value is stored as DBNull.Value, so Value is never null.
            Value = value ?? DBNull.Value;
            Type = type;
            Arguments = new List<WhereItem>();
        }

        internal WhereItem(object value, ExpressionType type, IEnumerable<WhereItem> arguments)
        {
            if (arguments == null)
            {
                throw new ArgumentNullException("arguments");
            }

            Value = value ?? DBNull.Value;
            Type = type;
            // The children are copied into a new list; null entries are kept as they are.
            Arguments = new List<WhereItem>(arguments);
        }

        internal object Value { get; private set; }

        internal ExpressionType Type { get; private set; }

        internal List<WhereItem> Arguments { get; private set; }

        #region methods

        #region create methods for specific data types

        /// <summary>
        /// Builds a BinaryOperator node whose Arguments hold exactly the two operands, first
        /// operand then second.
        /// </summary>
        internal static WhereItem CreateBinaryOperator(object value, WhereItem firstArgument, WhereItem secondArgument)
        {
            return new WhereItem(value, ExpressionType.BinaryOperator, new[] { firstArgument, secondArgument });
        }

        #endregion

        #endregion
    }
}
