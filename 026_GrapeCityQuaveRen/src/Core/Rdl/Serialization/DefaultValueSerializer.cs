/*
 * Reads and writes an RDL DefaultValue element, which holds an optional DataSetReference and a
 * list of Values expressions. ReadContent routes DataSetReference to the registered surrogate and
 * Values to ReadValues. OnWrite skips the element when there is nothing to store; otherwise it
 * writes the reference first and then the values.
 */
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal sealed class DefaultValueSerializer : ElementSurrogate<DefaultValue>
	{
		public DefaultValueSerializer( RdlManager manager ) : base( manager, "DefaultValue" ) { }

		protected override void ReadContent( ReportXmlReader reader, DefaultValue defaultValue )
		{
			ReadElements( reader, defaultValue,
				( dv, r, s ) =>
				{
					switch ( r.LocalName )
					{
						case "DataSetReference":
							dv.DataSetReference = s.ReadSurrogate<DataSetReference>( "DataSetReference", r );
							break;
						case "Values":
							dv.Values.AddRange( ( ( DefaultValueSerializer )s ).ReadValues( r ) );
							break;
						default:
							return false;
					}
					return true;
				}, null );
		}

		private ExpressionInfoCollection ReadValues( ReportXmlReader reader )
		{
			Manager.RegisterVerbose( "Begin ReadDefaultValues" );
			string element = reader.LocalName;

			var values = new ExpressionInfoCollection();
			if ( reader.IsEmptyElement )
				return values;

			bool done = false;
			// Steps past the Values start tag so the loop sees only its children. Each child
			// element's text is parsed as a Variant expression, regardless of the child's name.
			reader.Read();
			do
			{
				switch ( reader.NodeType )
				{
					case XmlNodeType.Element:
						values.Add( ExpressionInfo.Parse( reader.ReadString(), ExpressionResultType.Variant ) );
						break;

					case XmlNodeType.EndElement:
						if ( reader.LocalName == element )
							done = true;
						break;
				}
			} while ( !done && reader.Read() );

			Manager.RegisterVerbose( "End ReadDefaultValues" );
			return values;
		}

		protected override void OnWrite( XmlWriter writer, DefaultValue defaultValue )
		{
			// && binds tighter than ||, so this returns when Values is null, or when Values is
			// empty and the reference is either null or has empty DataSetName, LabelField and
			// ValueField. For example, an empty Values list with DataSetName "Cities" still writes
			// a DefaultValue that holds only the DataSetReference.
			if ( defaultValue.Values == null || defaultValue.Values.Count == 0 && ( defaultValue.DataSetReference == null || defaultValue.DataSetReference.DataSetName.Length == 0 && defaultValue.DataSetReference.LabelField.Length == 0 && defaultValue.DataSetReference.ValueField.Length == 0 ) )
			{
				Manager.RegisterVerbose( "DefaultValues object passed in is either null or empty" );
				return;
			}

			writer.WriteStartElement( "DefaultValue" );
			if ( defaultValue.DataSetReference != null )
				WriteSurrogate( defaultValue.DataSetReference, "DataSetReference", writer );
			if ( defaultValue.Values != null && defaultValue.Values.Count > 0 )
				WriteValues( defaultValue.Values, writer );
			writer.WriteEndElement();
		}

		private void WriteValues( ExpressionInfoCollection values, XmlWriter writer )
		{
			Manager.RegisterVerbose( "Begin WriteValues" );
			// Repeats the caller's empty check, so a null or empty list writes no Values element.
			if ( values == null || values.Count == 0 )
			{
				Manager.RegisterVerbose( "Values passed in is either null or empty" );
				return;
			}
			writer.WriteStartElement( "Values" );
			foreach ( ExpressionInfo value in values )
				writer.WriteElementString( "Value", value );
			writer.WriteEndElement();
			Manager.RegisterVerbose( "End WriteValues" );
		}
	}
}
