/*
 * Reads and writes the RDL DataSource element. The element carries either a DataSourceReference to
 * an external source or inline ConnectionProperties, plus a Transaction setting. Reading
 * dispatches children by local name through the base ReadChildren, and a nested ReadChildren call
 * builds a new ConnectionProperties object. Writing treats the two forms as exclusive. A non-empty
 * reference suppresses the connection properties entirely, so inline settings held alongside a
 * reference are not written out.
 */
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    /// <summary>
    /// Surrogate implementation for the DataSource type.
    /// </summary>
    internal sealed class DataSourceSurrogate : ElementSerializer<DataSource>
    {
        public DataSourceSurrogate(SerializationContext manager) : base(manager, "DataSource")
        {
        }

        protected override void ReadProperties(XmlElementReader reader, DataSource parentObject)
        {
            ReadChildren(reader, parentObject,
                (c, childReader, surrogate) =>
                {
                    var propertyName = childReader.LocalName;
                    switch (propertyName)
                    {
                        case "ConnectionProperties":
                            // The surrogate argument is cast back to DataSourceSurrogate to reach
                            // the private ReadConnectionProperties. The result replaces any
                            // ConnectionProperties already on the data source.
                            c.ConnectionProperties = ((DataSourceSurrogate)surrogate).ReadConnectionProperties(childReader);
                            break;
                        case "DataSourceReference":
                            c.DataSourceReference = childReader.ReadString();
                            break;
                        case "Transaction":
                            // The current Transaction value is passed to EnumReader.Read together
                            // with the reader. On write, the value is emitted through XmlConvert
                            // only when it differs from the context default.
                            c.Transaction = EnumReader.Read(childReader, c.Transaction);
                            break;
                        default:
                            return false;
                    }
                    return true;
                },
                (ds, r) => ds.Name = r.GetAttribute("Name"));
        }

        private ConnectionProperties ReadConnectionProperties(XmlElementReader reader)
        {
            // Child elements that are not recognised return false and are left to the base helper.
            // The null last argument means no attributes are read from the ConnectionProperties
            // element itself.
            return ReadChildren(reader, new ConnectionProperties(),
                                    (c, childReader, surrogate) =>
                                    {
                                        var propertyName = childReader.LocalName;
                                        switch (propertyName)
                                        {
                                            case "ConnectString":
                                                // ConnectString is read as an expression, while
                                                // DataProvider and Prompt stay plain strings.
                                                c.ConnectString = ReadExpression(childReader);
                                                break;
                                            case "DataProvider":
                                                c.DataProvider = childReader.ReadString();
                                                break;
                                            case "IntegratedSecurity":
                                                c.IntegratedSecurity = EnumReader.Read(childReader, c.IntegratedSecurity);
                                                break;
                                            case "Prompt":
                                                c.Prompt = childReader.ReadString();
                                                break;
                                            default:
                                                return false;
                                        }
                                        return true;
                                    },
                                    null);
        }

        protected override void WriteProperties(XmlWriter writer, DataSource dataSource)
        {
            writer.WriteStartElement("DataSource");
            writer.WriteAttributeString("Name", dataSource.Name);
            // The reference wins whenever it is non-empty. Only an empty reference sends control
            // to WriteConnectionProperties.
            if (dataSource.DataSourceReference.Length > 0)
                writer.WriteElementString("DataSourceReference", dataSource.DataSourceReference);
            else
                WriteConnectionProperties(dataSource.ConnectionProperties, writer);
            if (dataSource.Transaction != Manager.Defaults.TransactionDefault)
                writer.WriteElementString("Transaction", XmlConvert.ToString(dataSource.Transaction));
            writer.WriteEndElement();
        }

        private void WriteConnectionProperties(ConnectionProperties connectionProperties, XmlWriter writer)
        {
            Manager.RegisterVerbose("Begin WriteConnectionProperties");
            // An empty DataProvider suppresses the whole ConnectionProperties element, including
            // any ConnectString, Prompt or IntegratedSecurity value. In that case only the Begin
            // message is logged.
            if (connectionProperties.DataProvider.Length == 0)
            {
                return;
            }
            writer.WriteStartElement("ConnectionProperties");

            // ConnectString goes through the base WriteElementString together with the
            // IsEmptyExpression test instead of being written directly.
            WriteElementString(writer, "ConnectString", connectionProperties.ConnectString,
                IsEmptyExpression);
            if (connectionProperties.DataProvider.Length > 0)
                writer.WriteElementString("DataProvider", connectionProperties.DataProvider);
            // IntegratedSecurity is written through XmlConvert, and only when it differs from the
            // context default.
            if (connectionProperties.IntegratedSecurity != Manager.Defaults.IntegratedSecurityDefault)
                writer.WriteElementString("IntegratedSecurity", XmlConvert.ToString(connectionProperties.IntegratedSecurity));
            if (connectionProperties.Prompt.Length > 0)
                writer.WriteElementString("Prompt", connectionProperties.Prompt);

            writer.WriteEndElement();
            Manager.RegisterVerbose("End WriteConnectionProperties");
        }
    }
}
