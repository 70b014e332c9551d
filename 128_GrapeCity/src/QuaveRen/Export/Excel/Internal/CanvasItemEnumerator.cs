/*
 * Walks a list of canvas items forward with a cursor and lets a caller look ahead past the current
 * item without moving it. MoveNext advances the cursor and clears the look-ahead count, so several
 * PeekNext calls between two MoveNext calls step further and further ahead. Disposing empties the
 * list it was handed and drops it.
 */
namespace GrapeCity.QuaveRen.Export.Excel.Internal
{
    using System.Diagnostics.CodeAnalysis;
    using System.Collections;
    using System.Collections.Generic;
    using global::GrapeCity.QuaveRen.Document.Section;

    internal class CanvasItemEnumerator : ItemEnumeratorBase, IEnumerator<CanvasItem>
    {
        public CanvasItemEnumerator(IList al)
        {
            m_index = -1;
            m_list = al;
        }

        [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations", Justification = "(Alex) this exception is expected to happen when the enumerator is used improperly. See MSDN.")]
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "object", Justification = "(Alex) Naming this identifier type item would muddle the meaning.")]
        public override CanvasItem Current
        {
            // Valid only while the cursor is inside the list. Before the first MoveNext (index
            // -1), or after MoveNext has returned false, this throws.
            get { if (m_index < m_list.Count && m_index >= 0) return (CanvasItem)m_list[m_index]; else throw new System.InvalidOperationException("You must call MoveNext() before using Current.  And the last call to MoveNext() must return true."); }
        }

        object IEnumerator.Current
        {
            get { return this.Current; }
        }

        public override System.Boolean MoveNext()
        {
            m_index++;
            m_peakCount = 0;
            // The cursor keeps moving past the end, so further calls keep returning false until
            // Reset.
            if (m_index < m_list.Count) return true; else return false;
        }

        public void Reset()
        {
            m_index = -1;
            m_peakCount = 0;
        }

        [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Next", Justification = "(Alex) Current is already being implemented, so this should be OK.")]
        public override CanvasItem PeekNext()
        {
            // Each call looks one item further ahead. With index 2 in a five-item list, the first
            // call returns item 3 and the second returns item 4. The third returns null, because 2
            // + 2 is not below 4.
            if (m_index + m_peakCount < m_list.Count - 1)
            {
                m_peakCount++;
                return (CanvasItem)m_list[m_index + m_peakCount];
            }
            else
                return null;
        }

        void System.IDisposable.Dispose()
        {
            if (m_list != null)
            {
                // The list reference was stored, not copied, so this also clears the caller's
                // list.
                m_list.Clear();
                m_list = null;
            }
        }

        private IList m_list;
        private int m_index;
        private int m_peakCount = 0;
    }
}
