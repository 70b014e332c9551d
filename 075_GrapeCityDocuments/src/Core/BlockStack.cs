/*
 * Tracks template blocks that have been opened but not yet closed, as a last-in-first-out stack:
 * openers are pushed, a closer pops only when it matches the innermost opener, and whatever
 * remains can be listed afterwards.
 */
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Core
{
    internal class BlockStack
    {
        private Stack<TemplateNode> openBlocks = new Stack<TemplateNode>();

        public void Push(TemplateNode item) => this.openBlocks.Push(item);

        /// <summary>
        /// Additionally pops stack if matches
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool TryPopMatching(TemplateNode item)
        {
            // An empty stack yields no match, so a closer with nothing open returns false.
            var value = this.openBlocks.Any() ? this.openBlocks.Peek() : null;
            if (value == null)
                return false;
            // Blocks are matched by expression text against the innermost opener only; on a
            // mismatch the stack is left as is, so that opener still counts as open.
            bool matches = value.Expression == item.Expression;
            if (matches)
                this.openBlocks.Pop();
            return matches;
        }

        public IReadOnlyList<TemplateNode> GetOpenBlocks() => this.openBlocks.ToList();
    }
}
