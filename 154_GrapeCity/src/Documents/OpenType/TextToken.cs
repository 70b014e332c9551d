/*
 * Wraps a TextLine4 as a node in a directed graph of neighbouring tokens, with an optional block
 * and a style. AddSuccessor, RemoveSuccessor and RemovePredecessor always update both ends of a
 * link, so A in B's predecessors matches B in A's successors. Link lists are null rather than
 * empty when a token has no links. Clone copies the whole reachable graph through a shared
 * context, so each original maps to exactly one copy.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.OpenType
{
    internal class TextToken
    {
        public TextRun3 Block;
        public readonly TextLine4 Data;
        public CellFlags Style;
        /// <summary>
        /// Null means no links; read the counts through PredecessorCount and SuccessorCount rather
        /// than touching the lists directly.
        /// </summary>
        public List<TextToken> Predecessors;
        public List<TextToken> Successors;

        public TextToken(TextLine4 data)
        {
            Data = data;
        }

        /// <summary>
        /// Returns the copy already made for this token if the context has one, so the links of a
        /// cloned graph point at copies, not originals.
        /// </summary>
        public TextToken Clone(LayoutAnalyzer.PropertyBag2 context)
        {
            if (context.TryGetValueAs<TextToken>(this, out var result)) return result;
            result = new TextToken(Data);
            // Registered before cloning Block and the lists: with A→B, cloning B's predecessors
            // reaches A again and finds this entry instead of recursing forever.
            context.Add(this, result);
            result.Block = Block?.Copy(context);
            result.Style = Style;
            CloneList(Predecessors, ref result.Predecessors);
            CloneList(Successors, ref result.Successors);
            return result;

            void CloneList(List<TextToken> src, ref List<TextToken> trg)
            {
                // A null source leaves the target null, keeping the null-means-none rule in the
                // copy.
                if (src == null)
                {
                    return;
                }

                trg = new List<TextToken>();

                foreach (var token in src)
                {
                    trg.Add(token.Clone(context));
                }
            }
        }

        /// <summary>
        /// Null whenever Block is null.
        /// </summary>
        public TextLine5 Bounds => Block?.ParentLine;

        public int PredecessorCount
        {
            get { return Predecessors == null ? 0 : Predecessors.Count; }
        }

        public int SuccessorCount
        {
            get { return Successors == null ? 0 : Successors.Count; }
        }

        /// <summary>
        /// No duplicate check: adding the same child twice stores two links on each side, and each
        /// Remove call drops only one of them.
        /// </summary>
        public void AddSuccessor(TextToken child)
        {
            if (Successors == null) Successors = new List<TextToken>();
            Successors.Add(child);
            if (child.Predecessors == null) child.Predecessors = new List<TextToken>();
            child.Predecessors.Add(this);
        }

        public void RemoveSuccessor(TextToken child)
        {
            if (Successors != null)
            {
                Successors.Remove(child);
                // Resets an emptied list to null so the null-means-none rule holds.
                if (Successors.Count <= 0) Successors = null;
            }

            if (child.Predecessors != null)
            {
                child.Predecessors.Remove(this);
                if (child.Predecessors.Count <= 0) child.Predecessors = null;
            }
        }

        public void RemovePredecessor(TextToken parent)
        {
            if (Predecessors != null)
            {
                Predecessors.Remove(parent);
                if (Predecessors.Count <= 0) Predecessors = null;
            }

            if (parent.Successors != null)
            {
                parent.Successors.Remove(this);
                if (parent.Successors.Count <= 0) parent.Successors = null;
            }
        }

        /// <summary>
        /// Each call removes entry 0 from this token's list, so the count drops by one per pass and
        /// each loop ends; the other side's list loses its matching link too.
        /// </summary>
        public void ClearRelations()
        {
            while (PredecessorCount > 0)
            {
                RemovePredecessor(Predecessors[0]);
            }

            while (SuccessorCount > 0)
            {
                RemoveSuccessor(Successors[0]);
            }
        }
    }
}
