using System;
using System.Xml;

namespace GrapeCity.QuaveRen.Rendering.RenderingTree.Components.FormattedText.SgmlReader
{
    /// <summary>
    /// An exception thrown during SGML parsing.
    /// </summary>
    internal class SgmlParseException : XmlException
    {       
        /// <summary>
        /// Stays null unless the entity constructor received a non-null entity.
        /// </summary>
        private string m_entityContext;

        /// <summary>
        /// Constructs a new instance of the ParseException
        /// </summary>
        public SgmlParseException() { }

        /// <summary>
        /// Constructs a new instance of the ParseException
        /// <param name="message">Exception message.</param>
        /// </summary>
        public SgmlParseException(string message) : 
            base(message) { }

        /// <summary>
        /// Constructs a new instance of the ParseException
        /// <param name="message">Exception message.</param>
        /// </summary>
        public SgmlParseException(string message, Entity e) :
            base(message)
        {
            // A null entity is allowed and leaves EntityContext null.
            if (e != null)
            {
                // The context text is captured when the exception is built, so it reflects the
                // entity at the moment of the error.
                m_entityContext = e.Context();
            }
        }

        /// <summary>
        /// Constructs a new instance of the ParseException
        /// <param name="message">Exception message.</param>
        /// <param name="innerException">Inner exception as the cause.</param>
        /// </summary>
        public SgmlParseException(string message,
                      Exception innerException) :
            base(message, innerException) { }

        /// <summary>
        ///Entity the error occurred in
        /// </summary>
        public string EntityContext
        {
            // Returns null for every constructor except the one given a non-null entity.
            get { return m_entityContext; }
        }
    }
}
