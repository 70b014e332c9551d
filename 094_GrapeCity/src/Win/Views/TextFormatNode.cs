using System;
using System.Collections.Generic;

namespace GrapeCity.Win.Views
{
    /// <summary>A piece of a parsed TextFormat: literal text or a column's value.</summary>
    internal abstract class TextFormatNode
    {
        /// <summary>
        /// The nodes of a format string. An empty format has none. The format's syntax (how a
        /// column is written in it) is shown by no file of the code base, so no non-empty format
        /// is parsed: it is refused rather than read under an invented syntax.
        /// </summary>
        internal static List<TextFormatNode> Parse(string format)
        {
            if (string.IsNullOrEmpty(format))
            {
                return new List<TextFormatNode>();
            }
            throw new NotSupportedException();
        }
    }

    internal sealed class LiteralNode : TextFormatNode
    {
        public LiteralNode(string literalText)
        {
            LiteralText = literalText;
        }

        public string LiteralText { get; private set; }
    }

    internal sealed class ColumnNode : TextFormatNode
    {
        public ColumnNode(int columnIndex)
        {
            ColumnIndex = columnIndex;
        }

        public int ColumnIndex { get; private set; }
    }
}
