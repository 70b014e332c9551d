/*
 * A command whose CommandText holds the data itself. Executing it reads that text through a
 * StringReader into a TextDataReader, and the connection passed in is stored but not consulted
 * during execution.
 */
using System.Data;
using System.Data.Common;
using System.IO;
using System.Xml.XPath;
using GrapeCity.BI.Data.DataProviders.TextProvidersBase;

namespace GrapeCity.QuaveRen.Core.DataProviders.Support
{
    internal sealed class StringDbCommand : TextDbCommand
    {

        public StringDbCommand()
            : this("")
        {
        }

        public StringDbCommand(string xmlString)
            : this(xmlString, null)
        {
        }
        public StringDbCommand(string xmlString, EmbeddedTextConnection connection)
        {
            CommandText = xmlString;
            Connection = connection;
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            // The behavior flags are ignored, and each call starts a fresh reader at the beginning
            // of the text.
            return new TextDataReader(new StringReader(CommandText));
        }
    }
}
