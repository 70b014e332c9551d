/*
 * Reads and writes a report data source element, with its Name attribute and its
 * ConnectionProperties, DataSourceReference and Transaction children. ReadElement passes each
 * child to a callback that fills the DataSource and sends ConnectionProperties to a nested reader.
 * WriteElement emits either a shared reference or inline connection properties, never both.
 */
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
	internal sealed class DataSourceSurrogate : SurrogateBase<DataSource>
	{
		public DataSourceSurrogate(Manager manager) : base(manager, "DataSource")
		{
		}

		protected override void ReadElement(ManagedXmlReader reader, DataSource dataSource)
		{
			// The callback returns true for the three child names it recognizes and false for any
			// other, while the second lambda copies the Name attribute onto the data source.
			ReadNode(reader, dataSource,
				(c, r, s) =>
				{
					switch (r.LocalName)
					{
						case "ConnectionProperties":
							// The surrogate argument is cast back to this type so the lambda can
							// reach the private nested reader.
							c.ConnectionProperties = ((DataSourceSurrogate) s).ReadConnectionProperties(r);
							return true;
						case "DataSourceReference":
							c.DataSourceReference = r.ReadString();
							return true;
						case "Transaction":
							c.Transaction = r.Read(c.Transaction);
							return true;
					}

					return false;
				},
				(ds, r) => { ds.Name = r.GetAttribute("Name"); }
			);
		}

		private ConnectionProperties ReadConnectionProperties(ManagedXmlReader reader)
		{
			return ReadNode(reader, new ConnectionProperties(),
				(c, r, s) =>
				{
					switch (r.LocalName)
					{
						case "ConnectString":
							// ConnectString is read as an expression, while DataProvider and
							// Prompt stay plain strings.
							c.ConnectString = ReadStringExpr(r);
							return true;
						case "DataProvider":
							c.DataProvider = r.ReadString();
							return true;
						case "IntegratedSecurity":
							c.IntegratedSecurity = r.Read(c.IntegratedSecurity);
							return true;
						case "Prompt":
							c.Prompt = r.ReadString();
							return true;
					}

					return false;
				}
			);
		}

		protected override void WriteElement(XmlWriter writer, DataSource dataSource)
		{
			writer.WriteStartElement(ElementName);
			writer.WriteAttributeString("Name", dataSource.Name);
			// A non-empty reference takes precedence, and the inline connection properties are
			// then not written at all.
			if (dataSource.DataSourceReference.Length > 0)
			{
				writer.WriteElementString("DataSourceReference", dataSource.DataSourceReference);
			}
			else
			{
				WriteConnectionProperties(dataSource.ConnectionProperties, writer);
			}

			// Transaction is written only when it differs from the manager's default, so a default
			// value leaves no element.
			if (dataSource.Transaction != Manager.Defaults.TransactionDefault)
				writer.WriteElementString("Transaction", XmlConvert.ToString(dataSource.Transaction));

			writer.WriteEndElement();
		}
		
		private void WriteConnectionProperties(ConnectionProperties connectionProperties, XmlWriter writer)
		{
			// Without a data provider the whole ConnectionProperties element is skipped, including
			// any connect string or prompt.
			if (connectionProperties.DataProvider.Length == 0)
				return;
			writer.WriteStartElement("ConnectionProperties");
			WriteIf(writer, "ConnectString", connectionProperties.ConnectString, IsNotEmpty);
			if (connectionProperties.DataProvider.Length > 0)
				writer.WriteElementString("DataProvider", connectionProperties.DataProvider);
			if (connectionProperties.IntegratedSecurity != Manager.Defaults.IntegratedSecurityDefault)
				writer.WriteElementString("IntegratedSecurity", XmlConvert.ToString(connectionProperties.IntegratedSecurity));
			if (connectionProperties.Prompt.Length > 0)
				writer.WriteElementString("Prompt", connectionProperties.Prompt);
			writer.WriteEndElement();
		}
	}
}
