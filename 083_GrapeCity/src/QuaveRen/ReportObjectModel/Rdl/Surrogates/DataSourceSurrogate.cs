/*
 * Converts a DataSource and its nested ConnectionProperties between model objects and XML, using a
 * Manager that collects warnings and verbose messages. OnRead builds the DataSource from its Name
 * attribute and its child elements. It hands the ConnectionProperties child to
 * ReadConnectionProperties, which reads up to that child's own end tag, so the outer loop picks up
 * after it. OnWrite does the reverse through WriteConnectionProperties and leaves out values that
 * are empty or equal to the Manager's defaults. The two line fields are shared scratch state: they
 * are overwritten at each child start tag and used when a boolean fails to parse.
 */
using System;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.ReportObjectModel.Rdl.Persistence;
using System.Xml;

namespace GrapeCity.QuaveRen.ReportObjectModel.Rdl.Surrogates
{
	internal sealed class DataSourceSurrogate : SurrogateBase
	{
		/// <summary>
		/// Line and position of the latest child start tag. They are recorded before each value is
		/// read, so a FormatException can be passed on with that element's location.
		/// </summary>
		int _lineNumber;
		int _linePosition;

		public DataSourceSurrogate(Manager manager)
			: base(manager)
		{
		}

		public override Type ObjectType
		{
			get { return typeof(DataSource); }
		}

		public override string ElementName
		{
			get { return "DataSource"; }
		}

		protected override object OnRead(ManagedXmlReader reader)
		{
			var dataSource = new DataSource();
			// The Name attribute is read only when attributes exist. MoveToElement follows, so the
			// emptiness check and the reads below start from the element node.
			if (reader.AttributeCount > 0)
			{
				dataSource.Name = reader.GetAttribute("Name");
				reader.MoveToElement();
			}
			// A self-closing DataSource has no children to read, so the loop is skipped and the
			// returned DataSource carries only its Name.
			if (!reader.IsEmptyElement)
			{
				while (reader.Read())
				{
					if (reader.NodeType == XmlNodeType.Element)
					{
						_lineNumber = reader.LineNumber;
						_linePosition = reader.LinePosition;
						// Each recognized child ends with continue, which skips the warning below.
						// Any other element name falls out of the switch and only raises a
						// warning, and the loop then goes on reading into that element node by
						// node.
						switch (reader.LocalName)
						{
							case "ConnectionProperties":
								{
									dataSource.ConnectionProperties = ReadConnectionProperties(reader);
									continue;
								}
							case "DataSourceReference":
								{
									dataSource.DataSourceReference = reader.ReadString();
									continue;
								}
							case "Transaction":
								{
									// An unparsable Transaction value goes to
									// ProcessInvalidDataTypeError with the recorded position, and
									// dataSource.Transaction is not assigned in that case.
									try
									{
										dataSource.Transaction = reader.ReadBool();
									}
									catch (FormatException)
									{
										SurrogateCommon.ProcessInvalidDataTypeError("Transaction", _lineNumber, _linePosition);
									}
									continue;
								}
						}
						Manager.RegisterWarning("Unexpected node for DataSource: {0},", reader.LocalName);
					}
					else if (reader.NodeType == XmlNodeType.EndElement)
					{
						// Only the DataSource end tag ends the loop; other end tags reached here
						// are passed over.
						if (reader.LocalName == "DataSource")
							break;
					}
				}
			}
			return dataSource;
		}

		/// <summary>
		/// Reads the children of the element the reader is currently on. It keeps that element's
		/// name so the loop stops at the matching end tag and the caller's loop resumes after it.
		/// </summary>
		ConnectionProperties ReadConnectionProperties(ManagedXmlReader reader)
		{
			Manager.RegisterVerbose("Begin ReadConnectionProperties");
			var elementName = reader.LocalName;
			var connectionProperties = new ConnectionProperties();
			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					_lineNumber = reader.LineNumber;
					_linePosition = reader.LinePosition;
					switch (reader.LocalName)
					{
						case "ConnectString":
							{
								// ConnectString is stored as a parsed expression, while
								// DataProvider and Prompt stay plain strings.
								connectionProperties.ConnectString = ExpressionInfo.Parse(reader.ReadString());
								continue;
							}
						case "DataProvider":
							{
								connectionProperties.DataProvider = reader.ReadString();
								continue;
							}
						case "IntegratedSecurity":
							{
								try
								{
									connectionProperties.IntegratedSecurity = reader.ReadBool();
								}
								catch (FormatException)
								{
									SurrogateCommon.ProcessInvalidDataTypeError("IntegratedSecurity", _lineNumber, _linePosition);
								}
								continue;
							}
						case "Prompt":
							{
								connectionProperties.Prompt = reader.ReadString();
								continue;
							}
					}
					Manager.RegisterWarning("Unexpected node for ConnectionProperties: {0},", reader.LocalName);
				}
				else if (reader.NodeType == XmlNodeType.EndElement)
				{
					if (reader.LocalName == elementName)
						break;
				}
			}
			Manager.RegisterVerbose("End ReadConnectionProperties");
			return connectionProperties;
		}

		/// <summary>
		/// Name is always written as an attribute. DataSourceReference is written only when
		/// non-empty, and Transaction only when it differs from
		/// Manager.Defaults.TransactionDefault, so a default Transaction is stored as a missing
		/// element.
		/// </summary>
		protected override void OnWrite(object reportObject, XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin DataSet Surrogate OnWrite");
			var dataSource = reportObject as DataSource;
			writer.WriteStartElement("DataSource");
			writer.WriteAttributeString("Name", dataSource.Name);
			WriteConnectionProperties(dataSource.ConnectionProperties, writer);
			if (dataSource.DataSourceReference.Length > 0)
				writer.WriteElementString("DataSourceReference", dataSource.DataSourceReference);
			if (dataSource.Transaction != Manager.Defaults.TransactionDefault)
				writer.WriteElementString("Transaction", XmlConvert.ToString(dataSource.Transaction));
			writer.WriteEndElement();
			Manager.RegisterVerbose("End DataSource Surrogate OnWrite");
		}

		/// <summary>
		/// Writes nothing when DataProvider is empty, so in that case any ConnectString,
		/// IntegratedSecurity or Prompt values are not written either.
		/// </summary>
		void WriteConnectionProperties(ConnectionProperties connectionProperties, XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin WriteConnectionProperties");
			if (connectionProperties.DataProvider.Length == 0)
				return;
			writer.WriteStartElement("ConnectionProperties");
			if (!connectionProperties.ConnectString.IsEmptyString)
				writer.WriteElementString("ConnectString", connectionProperties.ConnectString);
			if (connectionProperties.DataProvider.Length > 0)
				writer.WriteElementString("DataProvider", connectionProperties.DataProvider);
			// IntegratedSecurity follows the same rule as Transaction: it is written only when it
			// differs from the Manager default.
			if (connectionProperties.IntegratedSecurity != Manager.Defaults.IntegratedSecurityDefault)
				writer.WriteElementString("IntegratedSecurity", XmlConvert.ToString(connectionProperties.IntegratedSecurity));
			if (connectionProperties.Prompt.Length > 0)
				writer.WriteElementString("Prompt", connectionProperties.Prompt);
			writer.WriteEndElement();
			Manager.RegisterVerbose("End WriteConnectionProperties");
		}
	}
}
