/*
 * Maps a LabelData item to a LabelData element with Key, Label and DataSetName children, and maps
 * it back. Writing emits all three children every time, with no default checks. Reading passes
 * each child to ReadToSurrogate, which copies the string into the matching property and returns
 * false for any other name.
 */
namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	/// <exclude/>
	internal sealed class ManagerSurrogate37 : ElementSurrogate<global::GrapeCity.QuaveRen.PageReportModel.LabelData>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ManagerSurrogate37" /> class.
		/// </summary>
		/// <param name="manager">The manager.</param>
		public ManagerSurrogate37( RdlManager manager ) :
			base( manager, "LabelData" )
		{
		}

		protected override void WriteFromSurrogate( System.Xml.XmlWriter writer, global::GrapeCity.QuaveRen.PageReportModel.LabelData item )
		{
			writer.WriteStartElement( "LabelData" );
			writer.WriteElementString( "Key", item.Key );
			writer.WriteElementString( "Label", item.Label );
			writer.WriteElementString( "DataSetName", item.DataSetName );
			writer.WriteEndElement();
		}

		protected override void ReadContent( ReportXmlReader reader, global::GrapeCity.QuaveRen.PageReportModel.LabelData item )
		{
			// No attribute callback is given, because LabelData is written without attributes.
			ReadChildElements( reader, item, ReadToSurrogate, null );
		}

		private static bool ReadToSurrogate( global::GrapeCity.QuaveRen.PageReportModel.LabelData item, ReportXmlReader reader, ElementSurrogate<global::GrapeCity.QuaveRen.PageReportModel.LabelData> surr )
		{
			switch ( reader.LocalName )
			{
				case "Key":
					item.Key = reader.ReadString();
					break;
				case "Label":
					item.Label = reader.ReadString();
					break;
				case "DataSetName":
					item.DataSetName = reader.ReadString();
					break;
				default:
					// False marks an unknown child as unhandled, while the three known names reach
					// the true below.
					return false;
			}

			return true;
		}
	}
}
