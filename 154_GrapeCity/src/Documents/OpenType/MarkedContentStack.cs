/*
 * Keeps a stack of nested marked content in which only optional-content scopes carry data. Other
 * marked content is pushed as a null marker, so each Pop still matches its push. currentScope
 * always names the innermost scope still on the stack, or null.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.OpenType
{
    internal class MarkedContentStack : List<MarkedContentEntry2>
    {
        /// <summary>
        /// Updated by Push and Pop. Null when no OptionalContentScope remains on the stack.
        /// </summary>
        public OptionalContentScope currentScope;
        public OptionalContentScope Push(GrapeCity.Documents.Pdf.Layers.OptionalContentIdentifier identifier, bool isVisible)
        {
            OptionalContentScope ab1 = new OptionalContentScope(identifier, isVisible);
            this.currentScope = ab1;
            this.Add(ab1);
            return ab1;
        }
        public void PushMarker()
        {
            this.Add(null);
        }
        public void Pop()
        {
            // An unbalanced Pop on an empty stack is ignored.
            if (this.Count <= 0)
                return;
            MarkedContentEntry2 x = this[this.Count - 1];
            this.RemoveAt(this.Count - 1);
            // Only removing a scope can change currentScope. Earlier entries are searched downward
            // for the nearest remaining scope; null markers fail the type test.
            if (x is OptionalContentScope)
            {
                this.currentScope = null;
                for (int i = this.Count - 1; i >= 0; i--)
                {
                    if (this[i] is OptionalContentScope ab2)
                    {
                        this.currentScope = ab2;
                        break;
                    }
                }
            }
        }
    }
}
