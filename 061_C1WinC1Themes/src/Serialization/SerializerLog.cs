/*
 * Records serializer messages as a plain list of items. Each item holds a category, a source, the
 * message text, and the XML line number and position the message refers to.
 */
using System.Collections.Generic;

namespace C1.Win.C1Themes.Serialization
{
    public class
    SerializerLogItem
    {
        public string
        Category
        {
            get { return m_Category; }
            set { m_Category = value; }
        }

        public string
        Source
        {
            get { return m_Source; }
            set { m_Source = value; }
        }

        public string
        Message
        {
            get { return m_Message; }
            set { m_Message = value; }
        }

        /// <summary>
        /// Both position fields are plain ints that stay 0 unless the creator of the item assigns
        /// them.
        /// </summary>
        public int
        XmlLineNumber
        {
            get { return m_XmlLineNumber; }
            set { m_XmlLineNumber = value; }
        }

        public int
        XmlLinePosition
        {
            get { return m_XmlLinePosition; }
            set { m_XmlLinePosition = value; }
        }

        private string m_Category;
        private string m_Source;
        private string m_Message;
        private int m_XmlLineNumber;
        private int m_XmlLinePosition;
    }

    /// <summary>
    /// The log adds no members to List&lt;SerializerLogItem&gt;, so items are appended, ordered and
    /// counted with the ordinary list methods.
    /// </summary>
    public class
    SerializerLog
    : List<SerializerLogItem>
    {
        public SerializerLog()
        {
        }
    }
}
