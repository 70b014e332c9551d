/*
 * Reads and writes a DataValues element as a DataValueCollection of DataValue entries, each
 * holding a Name and a Value expression. OnRead walks the reader node by node, builds one
 * DataValue per child element and stops at the end tag matching the starting element's name.
 * WriteObject emits the same structure in reverse.
 */
using System;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal sealed class DataValuesSerializer : ReportObjectSerializer
	{
		public DataValuesSerializer( RdlManager manager )
			: base( manager )
		{
		}

		public override string ElementName
		{
			get
			{
				return "DataValues";
			}
		}

		public override Type ObjectType
		{
			get
			{
				return typeof( DataValue );
			}
		}

		protected override object OnRead( ReportXmlReader reader )
		{
			Manager.RegisterVerbose( "Begin ReadDataValues" );
			string element = reader.LocalName;

			DataValueCollection dataValues = new DataValueCollection();
			// A self-closing DataValues element yields an empty collection and leaves the reader
			// where it is.
			if ( reader.IsEmptyElement )
				return dataValues;

			bool done = false;
			do
			{
				switch ( reader.NodeType )
				{
					case XmlNodeType.Element:
						// The first Element seen is the wrapper itself, which is skipped. Any
						// other element, whatever its name, begins a new DataValue.
						if ( reader.LocalName == element )
							break;
					DataValue dataValue = new DataValue();

						// The inner loop consumes Name and Value children up to the DataValue end
						// tag. Other child elements are logged as warnings and ignored.
						while ( reader.Read() )
						{
							if ( reader.NodeType == XmlNodeType.EndElement && reader.LocalName == "DataValue" )
								break;
							if ( reader.NodeType != XmlNodeType.Element )
								continue;

							string localName = reader.LocalName;
							switch ( localName )
							{
								case "Value":
									dataValue.Value = ExpressionInfo.Parse( reader.ReadString() );
									break;
								case "Name":
									dataValue.Name = ExpressionInfo.Parse( reader.ReadString() );
									break;
								default:
									Manager.RegisterWarning( "Unexpected node for DataValue: {0},", reader.LocalName );
									break;
							}
						}
						dataValues.Add( dataValue );
						break;

					case XmlNodeType.EndElement:
						// Only the end tag named like the starting element ends the outer loop, so
						// inner DataValue end tags pass through.
						if ( reader.LocalName == element )
							done = true;
						break;
				}
			} while ( !done && reader.Read() );

			Manager.RegisterVerbose( "End ReadDataValue" );

			return dataValues;
		}

		protected override void WriteObject( object reportObject, XmlWriter writer )
		{
			Manager.RegisterVerbose( "Begin WriteDataValues" );
			Manager.RegisterVerbose( "Begin Chart Surrogate OnWrite" );
			DataValueCollection dataValues = reportObject as DataValueCollection;
			// An empty collection writes nothing, not even an empty DataValues element.
			if ( dataValues == null || dataValues.Count == 0 )
			{
				Manager.RegisterVerbose( "DataValues object passed in is either null or empty" );
				return;
			}
			writer.WriteStartElement( "DataValues" );
			foreach ( DataValue dataValue in dataValues )
			{
				writer.WriteStartElement( "DataValue" );
				if ( dataValue.Name != ExpressionInfo.EmptyString )
					writer.WriteElementString( "Name", dataValue.Name );
				// Name is optional, but Value is always written, as an element with empty text
				// when it equals ExpressionInfo.EmptyString.
				if ( dataValue.Value != ExpressionInfo.EmptyString )
					writer.WriteElementString( "Value", dataValue.Value );
				else
					writer.WriteElementString( "Value", "" );
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
			Manager.RegisterVerbose( "End WriteDataValues" );
		}
	}
}
