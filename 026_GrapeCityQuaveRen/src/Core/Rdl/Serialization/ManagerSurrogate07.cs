/*
 * Writes a page-report Line to RDL XML and reads it back. WriteFromSurrogate emits a Line element
 * with a Name attribute. It writes only the child elements whose values differ from a default or
 * empty state. ReadItem hands each child element to ReadToSurrogate, which sets the few properties
 * it knows and passes the rest to the shared ElementSerializer handler. LayerName travels in the
 * RDL extension namespace under the "dd" prefix, so writing and reading must agree on that
 * namespace.
 */
using System.Xml;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	/// <exclude/>
	internal sealed class ManagerSurrogate07 : ElementSerializer<global::GrapeCity.QuaveRen.PageReportModel.Line>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ManagerSurrogate07" /> class.
		/// </summary>
		/// <param name="manager">The manager.</param>
		public ManagerSurrogate07( RdlManager manager ) :
			base( manager, "Line" )
		{
		}

		protected override void WriteFromSurrogate( XmlWriter writer, global::GrapeCity.QuaveRen.PageReportModel.Line item )
		{
			writer.WriteStartElement( "Line" );
			writer.WriteAttributeString( "Name", item.Name );
			WriteSurrogate( item.Action, "Action", writer );
			WriteOptionalElement<ExpressionInfo>( writer, "Bookmark", item.Bookmark, new System.Predicate<ExpressionInfo>[] { IsEmptyExpression } );

			WriteSurrogate( item.Custom, "Custom", writer );

			// DataElementName is omitted when it is empty or equal to Name, so a line named
			// "Line1" whose DataElementName is also "Line1" writes no element.
			if ( item.DataElementName.Length > 0 && item.DataElementName != item.Name )
				writer.WriteElementString( "DataElementName", item.DataElementName );

			if ( item.DataElementOutput != Manager.Defaults.DataElementOutputDefault )
				writer.WriteElementString( "DataElementOutput", item.DataElementOutput.ToString() );

			// Height and Width are written whenever they are defined and valid, even at zero,
			// while Left and Top below are also dropped when they convert to zero twips.
			if ( !item.Height.IsUndefined && item.Height.IsValid )
				writer.WriteElementString( "Height", (string) item.Height );

			WriteOptionalElement<ExpressionInfo>( writer, "Label", item.Label, new System.Predicate<ExpressionInfo>[] { IsEmptyExpression } );

			if ( !item.Left.IsUndefined && item.Left.IsValid && item.Left.ToTwips() != 0f )
				writer.WriteElementString( "Left", (string) item.Left );

			if ( item.LinkToChild.Length > 0 )
				writer.WriteElementString( "LinkToChild", item.LinkToChild );

			WriteSurrogate( item.Style, "Style", writer );
			WriteOptionalElement<ExpressionInfo>( writer, "ToolTip", item.ToolTip, new System.Predicate<ExpressionInfo>[] { IsEmptyExpression } );

			if ( !item.Top.IsUndefined && item.Top.IsValid && item.Top.ToTwips() != 0f )
				writer.WriteElementString( "Top", (string) item.Top );

			WriteSurrogate( item.Visibility, "Visibility", writer );

			if ( !item.Width.IsUndefined && item.Width.IsValid )
				writer.WriteElementString( "Width", (string) item.Width );

			if ( item.ZIndex != Manager.Defaults.ZIndexDefault )
				writer.WriteElementString( "ZIndex", XmlConvert.ToString( item.ZIndex ) );

			// A layer name that is null, empty or "default" in any letter case is left out; any
			// other name, such as "Shapes", is written as dd:LayerName in the RDL extension
			// namespace.
			if ( !string.IsNullOrEmpty( item.LayerName ) &&
			     !string.Equals( item.LayerName, "default", System.StringComparison.InvariantCultureIgnoreCase ) )
				writer.WriteElementString( "dd", "LayerName",
					Manager.GetNamespaceUri( GrapeCity.QuaveRen.Rdl.NamespaceUriIdentifier.RdlExtension ), item.LayerName );

			writer.WriteEndElement();
		}

		protected override void ReadItem( ReportXmlReader reader, global::GrapeCity.QuaveRen.PageReportModel.Line item )
		{
			ReadChildElements( reader, item, ReadToSurrogate,
				( line, lineReader ) => line.Name = lineReader.GetAttribute( "Name" ) );
		}

		private static bool ReadToSurrogate( global::GrapeCity.QuaveRen.PageReportModel.Line item, ReportXmlReader reader, ElementSurrogate<global::GrapeCity.QuaveRen.PageReportModel.Line> surr )
		{
			switch ( reader.LocalName )
			{
				case "Action":
					item.Action = surr.ReadSurrogateByType<global::GrapeCity.QuaveRen.PageReportModel.Action>( reader );
					break;

				case "LayerName":
					// LayerName is read only from the extension namespace; an element with that
					// local name in any other namespace goes to the base handler like any unknown
					// element.
					if ( ReaderExtensions.IsDDRdlExtensionNamespace( reader ) )
					{
						item.LayerName = reader.ReadString();
					}
					else
					{
						return ElementSerializer<global::GrapeCity.QuaveRen.PageReportModel.Line>.ReadToSurrogate( reader, item, surr );
					}
					break;

				case "Height":
					// ReadSize receives the bounds -160 and 160 for both Height and Width, so
					// negative sizes within that range are passed in here.
					item.Height = ReadSize( reader, -160, 160 );
					break;

				case "Width":
					item.Width = ReadSize( reader, -160, 160 );
					break;

				case "LinkToChild":
					item.LinkToChild = reader.ReadString();
					break;

				default:
					// Returning the base handler's result lets it decide whether an element not
					// matched here counts as handled; the true at the end marks the cases above as
					// handled.
					return ElementSerializer<global::GrapeCity.QuaveRen.PageReportModel.Line>.ReadToSurrogate( reader, item, surr );
			}

			return true;
		}
	}
}
