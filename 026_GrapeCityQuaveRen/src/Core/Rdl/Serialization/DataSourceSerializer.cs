/*
 * Reads and writes an RDL DataSource element: its Name attribute, then either a shared
 * DataSourceReference or inline ConnectionProperties, plus a Transaction flag. On read,
 * ReadElements hands each child element to a switch, and ConnectionProperties gets its own nested
 * ReadElements pass. On write, the same structure is produced, but values that are empty or equal
 * to the Manager's defaults are left out.
 */
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal sealed class DataSourceSerializer : ElementSurrogate<DataSource>
	{
		public DataSourceSerializer( RdlManager manager ) : base( manager, "DataSource" ) { }
		protected override void ReadContent( ReportXmlReader reader, DataSource dataSource )
		{
			// The handler returns true for children it consumed and false for any other name,
			// marking them as not handled here. The second callback sets Name from the element's
			// attribute.
			ReadElements( reader, dataSource,
				( ds, r, s ) =>
				{
					switch ( r.LocalName )
					{
						case "DataSourceReference":
							ds.DataSourceReference = r.ReadString();
							break;
						case "ConnectionProperties":
							// The lambda receives the serializer as s, so it casts back to reach
							// the private ConnectionProperties reader.
							ds.ConnectionProperties = ( ( DataSourceSerializer )s ).ReadConnectionProperties( r );
							break;
						case "Transaction":
							ds.Transaction = ReaderExtensions.Read( r, ds.Transaction );
							break;
						default:
							return false;
					}
					return true;
				}, ( ds, r ) => ds.Name = r.GetAttribute( "Name" ) );
		}

		private ConnectionProperties ReadConnectionProperties( ReportXmlReader reader )
		{
			return ReadElements( reader, new ConnectionProperties(),
				( c, r, s ) =>
				{
					switch ( r.LocalName )
					{
						case "ConnectString":
							c.ConnectString = ReadExpressionInfo( r );
							break;
						case "DataProvider":
							c.DataProvider = r.ReadString();
							break;
						case "IntegratedSecurity":
							c.IntegratedSecurity = ReaderExtensions.Read( r, c.IntegratedSecurity );
							break;
						case "Prompt":
							c.Prompt = r.ReadString();
							break;
						default:
							return false;
					}
					return true;
				}, null );
		}

		protected override void OnWrite( XmlWriter writer, DataSource dataSource )
		{
			writer.WriteStartElement( "DataSource" );
			writer.WriteAttributeString( "Name", dataSource.Name );

			// A non-empty reference wins, and inline connection properties are then not written at
			// all, so a DataSource carrying both keeps only the reference.
			if(dataSource.DataSourceReference.Length > 0)
				writer.WriteElementString("DataSourceReference", dataSource.DataSourceReference);
			else
				WriteConnectionProperties( dataSource.ConnectionProperties, writer );

			// Transaction is written only when it differs from Manager.Defaults, so a default
			// value round-trips as an absent element.
			if ( dataSource.Transaction != Manager.Defaults.TransactionDefault )
				writer.WriteElementString( "Transaction", XmlConvert.ToString( dataSource.Transaction ) );
			writer.WriteEndElement();
		}

		private void WriteConnectionProperties( ConnectionProperties connectionProperties, XmlWriter writer )
		{
			Manager.RegisterVerbose( "Begin WriteConnectionProperties" );

			// Without a DataProvider the whole ConnectionProperties element is skipped, even if
			// ConnectString or Prompt are set.
			if ( connectionProperties.DataProvider.Length == 0 )
				return;

			writer.WriteStartElement( "ConnectionProperties" );
			WriteExpressionInfo( writer, "ConnectString", connectionProperties.ConnectString, IsRestExpandContext );
			if ( connectionProperties.DataProvider.Length > 0 )
				writer.WriteElementString( "DataProvider", connectionProperties.DataProvider );
			if ( connectionProperties.IntegratedSecurity != Manager.Defaults.IntegratedSecurityDefault )
				writer.WriteElementString( "IntegratedSecurity", XmlConvert.ToString( connectionProperties.IntegratedSecurity ) );
			if ( connectionProperties.Prompt.Length > 0 )
				writer.WriteElementString( "Prompt", connectionProperties.Prompt );
			writer.WriteEndElement();

			Manager.RegisterVerbose( "End WriteConnectionProperties" );
		}
	}
}
