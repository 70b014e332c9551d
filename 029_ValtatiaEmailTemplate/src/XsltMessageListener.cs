/*
 * Collects the text of every xsl:message raised through one XsltArgumentList so that
 * TemplateProcessor can turn it into a subject line.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Xsl;


namespace Valtatia.EmailTemplate
{
    internal class XsltMessageListener
    {
        private XsltArgumentList _m_xalArgs;

        /// <summary>
        /// Setting this moves the handler subscription from the old argument list to the new one;
        /// the removal works because a new delegate for the same method and target compares equal.
        /// </summary>
        private XsltArgumentList m_xalArgs
        {
            get { return _m_xalArgs; }
            set
            {
	                XsltMessageEncounteredEventHandler xmeehHandler =
		                new XsltMessageEncounteredEventHandler(m_xalArgs_XsltMessageEncountered);

                if (_m_xalArgs != null)
                    _m_xalArgs.XsltMessageEncountered -= xmeehHandler;
                _m_xalArgs = value;
                if (_m_xalArgs != null)
                    _m_xalArgs.XsltMessageEncountered += xmeehHandler;
            }
        }

        private List<string> _MessageList;

        public List<string> MessageList
        {
            get { return _MessageList; }
        }

        public string Message
        {
            get
            {
                // Joins the messages with no separator; an empty list gives an empty string.
                return string.Join("", MessageList.ToArray());
            }
        }

        public XsltMessageListener(XsltArgumentList xalArgs)
        {
            _MessageList = new List<string>();
            m_xalArgs = xalArgs;
        }

        private void m_xalArgs_XsltMessageEncountered(object sender, XsltMessageEncounteredEventArgs e)
        {
            MessageList.Add(e.Message);
        }
    }
}
