/*
 * An exception whose Message reports a parse failure and includes the text of the stored
 * ParseError.
 */
using System;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
    class GraphXmlException : Exception
    {
        private ParseError node;

        public GraphXmlException(ParseError node)
        {
            this.node = node;
        }

        public override string Message
        {
            get
            {
                return "Cannot parse NodeDescription: " + node.ToString();
            }
        }
    }
}
