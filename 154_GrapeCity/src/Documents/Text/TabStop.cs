/*
 * Holds one tab stop as plain settable values: an offset, an alignment, a leader and a separator
 * code, none of them validated. The char constructor forces Separator alignment; the other
 * constructors leave Separator at 0.
 */
namespace GrapeCity.Documents.Text
{
    public class TabStop
    {
        private float m_Location;
        private TabStopAlignment m_Alignment;
        private TabStopLeader m_Leader;
        private int m_Separator;

        public TabStop(float offset, 
            TabStopAlignment alignment = TabStopAlignment.Leading, 
            TabStopLeader leader = TabStopLeader.None)
        {
            Offset = offset;
            Alignment = alignment;
            Leader = leader;
        }

        /// <summary>
        /// A char converts to int implicitly, so '.' is stored as 46. The leader keeps its default
        /// value.
        /// </summary>
        public TabStop(float offset, char separator)
        {
            Offset = offset;
            Alignment = TabStopAlignment.Separator;
            Separator = separator;
        }

        /// <summary>
        /// Copies all four fields directly.
        /// </summary>
        public TabStop(TabStop source)
        {
            m_Location = source.m_Location;
            m_Alignment = source.m_Alignment;
            m_Leader = source.m_Leader;
            m_Separator = source.m_Separator;
        }

        public float Offset
        {
            get => m_Location;
            set => m_Location = value;
        }

        public TabStopAlignment Alignment
        {
            get => m_Alignment;
            set => m_Alignment = value;
        }

        public TabStopLeader Leader
        {
            get => m_Leader;
            set => m_Leader = value;
        }

        public int Separator
        {
            get => m_Separator;
            set => m_Separator = value;
        }
    }
}
