/*
 * Serializes a List data region to RDL XML and parses it back. WriteFromSurrogate skips a null or
 * unnamed list, then writes a List element. Most of its children are emitted only when they are
 * non-empty or differ from the manager's defaults. The shared data-region part goes through
 * WriteDataRegion, and several extension values are written under the "dd" prefix in the RDL
 * extension namespace. On reading, ReadChildElements sets Name from the attribute and passes each
 * child to ReadToSurrogate, which tries the shared data-region reader first and then dispatches by
 * namespace.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	
	/// <exclude/>
	internal sealed class ManagerSurrogate13 : DataRegionSerializer<global::GrapeCity.QuaveRen.PageReportModel.List>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ManagerSurrogate13" /> class.
		/// </summary>
		/// <param name="manager">The manager.</param>
		public ManagerSurrogate13( RdlManager manager ) :
			base( manager, "List" )
		{
		}

		protected override void WriteFromSurrogate( XmlWriter writer, global::GrapeCity.QuaveRen.PageReportModel.List item )
		{
			// A list that is null or has an empty Name produces no output at all, not even an
			// empty List element; the case is only logged through RegisterVerbose.
			if ( item == null || item.Name.Length == 0 )
			{
				Manager.RegisterVerbose( "List object passed in is either null or empty", Array.Empty<object>() );
				return;
			}

			writer.WriteStartElement( "List" );
			writer.WriteAttributeString( "Name", item.Name );

			WriteSurrogate( item.Action, "Action", writer );
			WriteOptionalElement<ExpressionInfo>( writer, "Bookmark", item.Bookmark, new Predicate<ExpressionInfo>[] { IsEmptyExpression } );

			// Custom is written only when its inner XML is non-empty.
			if ( item.Custom.InnerXML.Length > 0 )
				WriteSurrogate( item.Custom, "Custom", writer );

			if ( item.DataElementName.Length > 0 && item.DataElementName != item.Name )
				writer.WriteElementString( "DataElementName", item.DataElementName );

			if ( item.DataElementOutput != Manager.Defaults.DataElementOutputDefault )
				writer.WriteElementString( "DataElementOutput", item.DataElementOutput.ToString() );

			// DataInstanceElementOutput is compared with DataElementOutput.Output directly rather
			// than with a manager default, so only other values are written.
			if ( item.DataInstanceElementOutput != DataElementOutput.Output )
				writer.WriteElementString( "DataInstanceElementOutput", item.DataInstanceElementOutput.ToString() );

			if ( item.DataInstanceName.Length > 0 )
				writer.WriteElementString( "DataInstanceName", item.DataInstanceName );

			// WriteDataRegion runs after DataInstanceName and before Filters, so the elements it
			// writes appear at this position in the output.
			WriteDataRegion( writer, item );

			if ( item.Filters != null && item.Filters.Count > 0 )
				WriteSurrogate( item.Filters, "Filters", writer );

			// Grouping is written only when it exists, has a non-empty name and has at least one
			// group expression; a grouping that lacks either is dropped.
			if ( item.Grouping != null && item.Grouping.Name.Length > 0 &&
			     item.Grouping.GroupExpressions != null && item.Grouping.GroupExpressions.Count > 0 )
				WriteSurrogate( item.Grouping, "Grouping", writer );

			// Height, Left, Top and Width are skipped when IsWithinDataRegion reports that the
			// list sits inside another data region; outside one, Left and Top are also dropped at
			// zero twips.
			if ( !ReportObjectSerializer.IsWithinDataRegion( item ) && !item.Height.IsUndefined && item.Height.IsValid )
				writer.WriteElementString( "Height", (string) item.Height );

			if ( item.KeepTogether != Manager.Defaults.KeepTogetherDefault )
				writer.WriteElementString( "KeepTogether", XmlConvert.ToString( item.KeepTogether ) );

			// Label and ToolTip are compared inline against ExpressionInfo.EmptyString, while
			// Bookmark and NoRows go through WriteOptionalElement with IsEmptyExpression.
			if ( item.Label != (ExpressionInfo) null && item.Label != ExpressionInfo.EmptyString )
				writer.WriteElementString( "Label", (string) item.Label );

			if ( !ReportObjectSerializer.IsWithinDataRegion( item ) && !item.Left.IsUndefined && item.Left.IsValid && item.Left.ToTwips() != 0f )
				writer.WriteElementString( "Left", (string) item.Left );

			WriteOptionalElement<string>( writer, "LinkToChild", item.LinkToChild, new Predicate<string>[] { IsEmptyString } );
			WriteOptionalElement<ExpressionInfo>( writer, "NoRows", item.NoRows, new Predicate<ExpressionInfo>[] { IsEmptyExpression } );

			// IsEqualTo builds a predicate from the manager's default, so a page-break flag equal
			// to that default is omitted.
			WriteOptionalElement<bool>( writer, "PageBreakAtEnd", item.PageBreakAtEnd, new Predicate<bool>[] { IsEqualTo<bool>( Manager.Defaults.PageBreakAtEndDefault ) } );
			WriteOptionalElement<bool>( writer, "PageBreakAtStart", item.PageBreakAtStart, new Predicate<bool>[] { IsEqualTo<bool>( Manager.Defaults.PageBreakAtStartDefault ) } );

			if ( item.NewSection != Manager.Defaults.NewSectionDefault )
				writer.WriteElementString( "dd", "NewSection",
									Manager.GetNamespaceUri( GrapeCity.QuaveRen.Rdl.NamespaceUriIdentifier.RdlExtension ), XmlConvert.ToString( item.NewSection ) );

			// FixedHeight and FixedWidth use the same defined-and-valid test as Height, but they
			// are written in the extension namespace and regardless of data-region nesting.
			if ( !item.FixedHeight.IsUndefined && item.FixedHeight.IsValid )
				writer.WriteElementString( "dd", "FixedHeight",
					Manager.GetNamespaceUri( GrapeCity.QuaveRen.Rdl.NamespaceUriIdentifier.RdlExtension ), (string) item.FixedHeight );

			if ( !item.FixedWidth.IsUndefined && item.FixedWidth.IsValid )
				writer.WriteElementString( "dd", "FixedWidth",
					Manager.GetNamespaceUri( GrapeCity.QuaveRen.Rdl.NamespaceUriIdentifier.RdlExtension ), (string) item.FixedWidth );

			if ( !string.IsNullOrEmpty( item.OverflowName ) )
				writer.WriteElementString( "dd", "OverflowName",
					Manager.GetNamespaceUri( GrapeCity.QuaveRen.Rdl.NamespaceUriIdentifier.RdlExtension ), item.OverflowName );

			if ( item.ReportItems.Count > 0 )
				WriteSurrogate( item.ReportItems, "ReportItems", writer );

			if ( item.Sorting != null )
				WriteSurrogate( item.Sorting, "Sorting", writer );
			
			WriteSurrogate( item.Style, "Style", writer );

			if ( item.ToolTip != ExpressionInfo.EmptyString )
				writer.WriteElementString( "ToolTip", (string) item.ToolTip );

			if ( !ReportObjectSerializer.IsWithinDataRegion( item ) && !item.Top.IsUndefined && item.Top.IsValid && item.Top.ToTwips() != 0f )
				writer.WriteElementString( "Top", (string) item.Top );

			WriteSurrogate( item.Visibility, "Visibility", writer );

			if ( !ReportObjectSerializer.IsWithinDataRegion( item ) && !item.Width.IsUndefined && item.Width.IsValid )
				writer.WriteElementString( "Width", (string) item.Width );

			if ( item.ZIndex != Manager.Defaults.ZIndexDefault )
				writer.WriteElementString( "ZIndex", XmlConvert.ToString( item.ZIndex ) );

			if ( !string.IsNullOrEmpty( item.LayerName ) &&
			     !string.Equals( item.LayerName, "default", StringComparison.InvariantCultureIgnoreCase ) )
				writer.WriteElementString( "dd", "LayerName",
					Manager.GetNamespaceUri( GrapeCity.QuaveRen.Rdl.NamespaceUriIdentifier.RdlExtension ), item.LayerName );

			// ConsumeWhiteSpace is written only when true, using bool.ToString, which yields
			// "True" rather than the lowercase XmlConvert form used for NewSection and
			// KeepTogether.
			if ( item.ConsumeWhiteSpace )
				writer.WriteElementString( "dd", "ConsumeWhiteSpace",
					Manager.GetNamespaceUri( GrapeCity.QuaveRen.Rdl.NamespaceUriIdentifier.RdlExtension ), item.ConsumeWhiteSpace.ToString() );

			writer.WriteEndElement();
		}

		protected override void ReadItem( ReportXmlReader reader, global::GrapeCity.QuaveRen.PageReportModel.List item )
		{
			ReadChildElements( reader, item, ReadToSurrogate,
				( list, listReader ) => list.Name = listReader.GetAttribute( "Name" ) );
		}

		private static bool ReadToSurrogate( global::GrapeCity.QuaveRen.PageReportModel.List item, ReportXmlReader reader, ElementSurrogate<global::GrapeCity.QuaveRen.PageReportModel.List> surr )
		{
			// Elements common to data regions are tried first, so a name matched there never
			// reaches the switches below.
			if ( ReadDataRegionElement( item, reader, surr ) )
				return true;

			// The namespace decides which switch runs, so an element such as Action in the
			// extension namespace matches nothing and yields false.
			if ( surr.Manager.IsDDRdlExtensionNamespace( reader.NamespaceURI ) )
			{
				switch ( reader.LocalName )
				{
					case "FixedHeight":
						// FixedHeight and FixedWidth are checked against the range 0 to 160 by
						// ValueValidator.ValidateLength, whose second argument names the property.
						item.FixedHeight = ValueValidator.ValidateLength( reader.ReadString(), "FixedHeight", 0f, 160f );
						return true;
					case "FixedWidth":
						item.FixedWidth = ValueValidator.ValidateLength( reader.ReadString(), "FixedWidth", 0f, 160f );
						return true;
					case "OverflowName":
						item.OverflowName = reader.ReadString();
						return true;
					case "LayerName":
						item.LayerName = reader.ReadString();
						return true;
					case "ConsumeWhiteSpace":
						item.ConsumeWhiteSpace = reader.ReadBool();
						return true;
				}
			}
			else
			{
				switch ( reader.LocalName )
				{
					case "Action":
						item.Action = surr.ReadSurrogateByType<global::GrapeCity.QuaveRen.PageReportModel.Action>( reader );
						return true;
					case "DataInstanceElementOutput":
						item.DataInstanceElementOutput = ReaderExtensions.ReadEnum<DataElementOutput>( reader, item.DataInstanceElementOutput, false );
						return true;
					case "DataInstanceName":
						item.DataInstanceName = reader.ReadString();
						return true;
					case "Grouping":
						item.Grouping = surr.ReadSurrogateByType<Grouping>( reader );
						return true;
					case "KeepTogether":
						item.KeepTogether = ReaderExtensions.Read( reader, item.KeepTogether );
						return true;
					case "LinkToChild":
						item.LinkToChild = reader.ReadString();
						return true;
					case "PageBreakAtEnd":
						item.PageBreakAtEnd = ReaderExtensions.Read( reader, item.PageBreakAtEnd );
						return true;
					case "PageBreakAtStart":
						item.PageBreakAtStart = ReaderExtensions.Read( reader, item.PageBreakAtStart );
						return true;
					case "ReportItems":
						// Report items and sort keys that are read are appended to the existing
						// collections instead of replacing them, and a null result adds nothing.
						IEnumerable<ReportItem> reportItems = surr.ReadSurrogate<ReportItemCollection>( "ReportItems", reader );
						item.ReportItems.AddRange( reportItems ?? Enumerable.Empty<ReportItem>() );
						return true;
					case "Sorting":
						IEnumerable<SortBy> sorting = surr.ReadSurrogate<SortByCollection>( "Sorting", reader );
						item.Sorting.AddRange( sorting ?? Enumerable.Empty<SortBy>() );
						return true;
				}
			}

			// Unlike the Line serializer, this method does not pass unmatched elements to a base
			// handler; returning false reports the element as not handled.
			return false;
		}
	}
}
