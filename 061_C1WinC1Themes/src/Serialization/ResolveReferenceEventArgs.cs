/*
 * Carries one pending reference for the serializer: the object being filled, the path text that
 * names the target, and the target once it has been supplied. Setting Ref stores the target and
 * marks the reference resolved, while RefResolved can also be set or cleared on its own.
 */
using System.ComponentModel;
using C1.Win.C1Themes.Utils;

namespace C1.Win.C1Themes.Serialization
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class
    ResolveReferenceEventArgs
    {
        public
        ResolveReferenceEventArgs(object dest, string refPath)
        {
            m_Dest = dest;
            m_RefPath = refPath;
        }

        public object
        Dest
        {
            get { return m_Dest; }
        }

        public string
        RefPath
        {
            get { return m_RefPath; }
        }

        public object
        Ref
        {
            get { return m_Ref; }
            // Assigning Ref counts as resolving the reference, even when the assigned target is
            // null.
            set
            {
                m_Ref = value;
                m_RefResolved = true;
            }
        }

        public bool
        RefResolved
        {
            get { return m_RefResolved; }
            set { m_RefResolved = value; }
        }

        private string m_RefPath;
        private object m_Dest;

        private object m_Ref;
        private bool m_RefResolved;
    }
}
