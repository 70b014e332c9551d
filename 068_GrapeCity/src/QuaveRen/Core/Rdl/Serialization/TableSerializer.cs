/*
 * Reads and writes the RDL Table report item and its nested header, details, footer, group,
 * column, row and cell structures. Reading starts in ReadContent, which drives the base
 * ReadElement loop and sends each child element to ReadTableElement. That method and the other
 * element callbacks pick a field by namespace and local name and go down into the nested readers.
 * The callbacks are static and receive the serializer as ElementSerializer<Table>, so they cast it
 * back to TableSerializer to reach the instance readers ReadDetails, ReadHeader, ReadFooter and
 * ReadTableRows. Writing goes through WriteSpecificContent, which emits children in a fixed order,
 * leaves out most values equal to their defaults and writes extension fields with the "dd" prefix.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	/// <summary>
	/// Surrogate for Table: the reader half fills a Table from XML, and the writer half emits the
	/// matching Table element.
	/// </summary>
	internal sealed class TableSerializer : ElementSurrogate<Table>
	{
		/// <summary>
		/// Passes "Table" to the base as the element name this surrogate handles.
		/// </summary>
		public TableSerializer(SerializationContext manager)
			: base(manager, "Table")
		{
		}

		protected override void ReadContent(XmlElementReader reader, Table table)
		{
			// Details is cleared first so a Table with no Details child keeps it null; the writer
			// checks for null and then emits no Details element.
			table.Details = null;
			// The Name attribute is taken by the attribute callback, and each child element goes
			// to ReadTableElement.
			ReadElement(reader, table, ReadTableElement, (t, r) => t.Name = r.GetAttribute("Name"));
		}

		/// <summary>
		/// Returns true when it consumed the current element and false when the name is not one it
		/// recognizes.
		/// </summary>
		private static bool ReadTableElement(Table table, XmlElementReader reader, ElementSerializer<Table> serializer)
		{
			// Elements shared by all report items are tried first, so the switches below only see
			// table-specific names.
			if (ReadReportItemElement(table, reader, serializer))
				return true;

			// Extension-namespace elements have their own switch; an unknown extension name
			// returns false here and never reaches the standard switch, so an extension element
			// named Header is not read as a header.
			if (serializer.NamespaceHelper.IsDDRdlExtensionNamespace(reader.NamespaceURI))
			{
				switch (reader.LocalName)
				{
					case "FixedHeight":
						// Read as a length with the bounds 0 and 160 passed to ReadLength; the
						// same bounds are used for FixedWidth, column Width and row Height.
						table.FixedHeight = ReadLength(reader, 0, 160);
						return true;
					case "FixedWidth":
						table.FixedWidth = ReadLength(reader, 0, 160);
						return true;
					case "OverflowName":
						table.OverflowName = reader.ReadString();
						return true;
					case "RepeatToFill":
						table.RepeatToFill = reader.ReadBool();
						return true;
					case "PreventOrphanedFooter":
						table.PreventOrphanedFooter = reader.ReadBool();
						return true;
					case "LayerName":
						table.LayerName = reader.ReadString();
						return true;
					default:
						return false;
				}
			}

			switch (reader.LocalName)
			{
				case "Action":
					table.Action = serializer.ReadChild<Action>(reader);
					return true;
				case "DetailDataCollectionName":
					table.DetailDataCollectionName = reader.ReadString();
					return true;
				case "DetailDataElementName":
					table.DetailDataElementName = reader.ReadString();
					return true;
				case "DetailDataElementOutput":
					table.DetailDataElementOutput = EnumReader.ReadEnum<DataElementOutput>(reader, table.DetailDataElementOutput, false);
					return true;
				case "Details":
					// The cast is needed because ReadDetails is an instance method while this
					// callback is static; a serializer of another type would throw
					// InvalidCastException.
					table.Details = ((TableSerializer)serializer).ReadDetails(reader);
					return true;
				case "FillPage":
					table.FillPage = EnumReader.Read(reader, table.FillPage);
					return true;
				case "Footer":
					table.Footer = ((TableSerializer)serializer).ReadFooter(reader);
					return true;
				case "Header":
					table.Header = ((TableSerializer)serializer).ReadHeader(reader);
					return true;
				case "KeepTogether":
					table.KeepTogether = EnumReader.Read(reader, table.KeepTogether);
					return true;
				case "LinkToChild":
					table.LinkToChild = reader.ReadString();
					return true;
				case "PageBreakAtEnd":
					table.PageBreakAtEnd = EnumReader.Read(reader, table.PageBreakAtEnd);
					return true;
				case "PageBreakAtStart":
					table.PageBreakAtStart = EnumReader.Read(reader, table.PageBreakAtStart);
					return true;
				case "TableColumns":
					// AddRange appends to the existing columns, so a second TableColumns element
					// adds columns instead of replacing them; TableGroups behaves the same way.
					table.TableColumns.AddRange(serializer.ReadCollection<TableColumn>(reader, new TableColumnCollection(), "TableColumn", ReadTableColumnElement, null, false));
					return true;
				case "TableGroups":
					table.TableGroups.AddRange(serializer.ReadCollection<TableGroup>(reader, new TableGroupCollection(), "TableGroup", ReadTableGroupElement, null, false));
					return true;
				case "FrozenRows":
					// Any non-negative Int32 is accepted for FrozenRows, and the same holds for
					// FrozenColumns.
					table.FrozenRows = ReadInt32(reader, 0, int.MaxValue);
					return true;
				case "FrozenColumns":
					table.FrozenColumns = ReadInt32(reader, 0, int.MaxValue);
					return true;
				default:
					return false;
			}
		}

		private Details ReadDetails(XmlElementReader reader)
		{
			return ReadElement(reader, new Details(), ReadDetailsElement, null);
		}

		/// <summary>
		/// Handles the children of a Details element; the same Details object is filled across
		/// every call for one element.
		/// </summary>
		private static bool ReadDetailsElement(Details details, XmlElementReader reader, ElementSerializer<Table> serializer)
		{
			switch (reader.LocalName)
			{
				// Both element names, Grouping and Group, fill the same Grouping property.
				case "Grouping":
				case "Group":
					details.Grouping = serializer.ReadChild<Grouping>(reader);
					return true;
				case "Sorting":
					// ReadItems can yield null, and the empty sequence substituted here keeps
					// AddRange from receiving null.
					details.Sorting.AddRange(serializer.ReadItems<SortByCollection>("Sorting", reader) ?? Enumerable.Empty<SortBy>());
					return true;
				case "TableRows":
					details.TableRows.AddRange(((TableSerializer)serializer).ReadTableRows(reader));
					return true;
				case "Visibility":
					details.Visibility = serializer.ReadChild<Visibility>(reader);
					return true;
				case "KeepTogether":
					// Unlike the other KeepTogether cases, false is passed here instead of the
					// current value.
					details.KeepTogether = EnumReader.Read(reader, false);
					return true;
				default:
					return false;
			}
		}

		private Header ReadHeader(XmlElementReader reader)
		{
			return ReadElement(reader, new Header(), ReadHeaderElement, null);
		}

		private static bool ReadHeaderElement(Header header, XmlElementReader reader, ElementSerializer<Table> serializer)
		{
			switch (reader.LocalName)
			{
				case "RepeatOnNewPage":
					header.RepeatOnNewPage = EnumReader.Read(reader, header.RepeatOnNewPage);
					return true;
				case "TableRows":
					header.TableRows.AddRange(((TableSerializer)serializer).ReadTableRows(reader));
					return true;
				case "FixedHeader":
					header.FixedHeader = EnumReader.Read(reader, header.FixedHeader);
					return true;
				default:
					return false;
			}
		}

		private Footer ReadFooter(XmlElementReader reader)
		{
			return ReadElement(reader, new Footer(), ReadFooterElement, null);
		}

		private static bool ReadFooterElement(Footer footer, XmlElementReader reader, ElementSerializer<Table> serializer)
		{
			switch (reader.LocalName)
			{
				case "PrintAtBottom":
					// PrintAtBottom is accepted only in the extension namespace; the writer emits
					// it there with the "dd" prefix.
					if (!EnumReader.IsDDRdlExtensionNamespace(reader))
						return false;
					footer.PrintAtBottom = reader.ReadBool();
					return true;
				case "RepeatOnNewPage":
					footer.RepeatOnNewPage = EnumReader.Read(reader, footer.RepeatOnNewPage);
					return true;
				case "TableRows":
					footer.TableRows.AddRange(((TableSerializer)serializer).ReadTableRows(reader));
					return true;
				default:
					return false;
			}
		}

		private static bool ReadTableColumnElement(TableColumn tableColumn, XmlElementReader reader, ElementSerializer<Table> serializer)
		{
			switch (reader.LocalName)
			{
				case "Width":
					tableColumn.Width = ReadLength(reader, 0, 160);
					return true;
				case "Visibility":
					tableColumn.Visibility = serializer.ReadChild<Visibility>(reader);
					return true;
				case "FixedHeader":
					tableColumn.FixedHeader = EnumReader.Read(reader, tableColumn.FixedHeader);
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Group reading follows the table pattern: extension-namespace names first, then standard
		/// names.
		/// </summary>
		private static bool ReadTableGroupElement(TableGroup tableGroup, XmlElementReader reader, ElementSerializer<Table> serializer)
		{
			if (serializer.NamespaceHelper.IsDDRdlExtensionNamespace(reader.NamespaceURI))
			{
				switch (reader.LocalName)
				{
					case "KeepTogether":
						// In the extension namespace KeepTogether is a plain bool on the group;
						// the writer emits it there too.
						tableGroup.KeepTogether = reader.ReadBool();
						return true;
					case "PreventOrphanedFooter":
						tableGroup.PreventOrphanedFooter = reader.ReadBool();
						return true;
					default:
						return false;
				}
			}

			switch (reader.LocalName)
			{
				case "Footer":
					tableGroup.Footer = ((TableSerializer)serializer).ReadFooter(reader);
					return true;
				case "Grouping":
				case "Group":
					tableGroup.Grouping = serializer.ReadChild<Grouping>(reader);
					return true;
				case "Header":
					tableGroup.Header = ((TableSerializer)serializer).ReadHeader(reader);
					return true;
				case "Sorting":
					tableGroup.Sorting.AddRange(serializer.ReadItems<SortByCollection>("Sorting", reader) ?? Enumerable.Empty<SortBy>());
					return true;
				case "Visibility":
					tableGroup.Visibility = serializer.ReadChild<Visibility>(reader);
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Shared by header, footer and details rows; each TableRow element is filled by
		/// ReadTableRowElement.
		/// </summary>
		private ICollection<TableRow> ReadTableRows(XmlElementReader reader)
		{
			return ReadCollection<TableRow>(reader, new TableRowCollection(), "TableRow", ReadTableRowElement, null, false);
		}

		private static bool ReadTableRowElement(TableRow tableRow, XmlElementReader reader, ElementSerializer<Table> serializer)
		{
			switch (reader.LocalName)
			{
				case "Height":
					tableRow.Height = ReadLength(reader, 0, 160);
					return true;
				case "TableCells":
					tableRow.TableCells.AddRange(serializer.ReadCollection<TableCell>(reader, new TableCellCollection(), "TableCell", ReadTableCellElement, null, false));
					return true;
				case "Visibility":
					tableRow.Visibility = serializer.ReadChild<Visibility>(reader);
					return true;
				default:
					return false;
			}
		}

		private static bool ReadTableCellElement(TableCell tableCell, XmlElementReader reader, ElementSerializer<Table> serializer)
		{
			if (serializer.NamespaceHelper.IsDDRdlExtensionNamespace(reader.NamespaceURI))
			{
				switch (reader.LocalName)
				{
					case "AutoMerge":
						// The bool AutoMerge only upgrades Never to Always. For example, Never
						// with True becomes Always, while any mode that is already set, or a False
						// value, keeps the current mode. The writer emits AutoMerge before
						// AutoMergeMode, so a later AutoMergeMode replaces the Always set here.
						tableCell.AutoMergeMode = reader.ReadBool() && tableCell.AutoMergeMode == MergePolicy.Never ? MergePolicy.Always : tableCell.AutoMergeMode;
						return true;
					case "AutoMergeMode":
						tableCell.AutoMergeMode = EnumReader.ReadEnum<MergePolicy>(reader, MergePolicy.Never, false);
						return true;
					case "RowSpan":
						// RowSpan must be at least 1, which matches the writer leaving out a span
						// of 1.
						tableCell.RowSpan = ReadInt32(reader, 1, int.MaxValue);
						return true;
					default:
						return false;
				}
			}

			switch (reader.LocalName)
			{
				case "ColSpan":
					tableCell.ColSpan = ReadInt32(reader, 1, int.MaxValue);
					return true;
				case "ReportItems":
					tableCell.ReportItems.AddRange(serializer.ReadItems<ReportItemCollection>("ReportItems", reader) ?? Enumerable.Empty<ReportItem>());
					// With more than one item an error is traced but every item stays in the cell;
					// images are resolved only when exactly one item is present, and an empty cell
					// gets neither step.
					if (tableCell.ReportItems.Count > 1)
					{
						Trace.TraceError("A cell in the table contains more than one report item.  Each table cell should only contain one report item.", new System.NotSupportedException());
					}
					else if (tableCell.ReportItems.Count == 1)
					{
						ElementSerializerBase.ResolveImages( tableCell.ReportItems[0] );
					}
					return true;
				default:
					return false;
			}
		}

		protected override void WriteSpecificContent( XmlWriter writer, Table table )
		{
			// Ensure that if the client generates an invalid object
			// it does not corrupt all of the rest of the report.
			if( table == null || table.Name.Length == 0 )
			{
				// An invalid table writes nothing at all, not even an empty Table element, and
				// only a verbose message is recorded.
				NamespaceHelper.RegisterVerbose( "Table object passed in is null" );
				return;
			}

			writer.WriteStartElement("Table");

			writer.WriteAttributeString("Name", table.Name);

			// Children follow a fixed order: report item content, then detail data settings,
			// sections, layout, extension values, style, columns, groups and the frozen counts.
			WriteRdlOutControlCollection(table.Action, "Action", writer);

			// Bookmark
			WriteRdlOutControl( writer, "Bookmark", table.Bookmark, IsNotEmptyExpression );

			// CustomProperty
			if( !string.IsNullOrEmpty(table.Custom.InnerXML) )
				WriteRdlOutControlCollection(table.Custom, "Custom", writer);

			// DataElementName
			if (table.DataElementName.Length > 0 && table.DataElementName != table.Name)
				writer.WriteElementString("DataElementName", table.DataElementName);

			// DataElementOuput
			WriteRdlOutControl( writer, "DataElementOutput", table.DataElementOutput, ReadyToWriteWhenNotDefaultValue( NamespaceHelper.Defaults.DataElementOutputDefault ) );

			// The content shared by report items is written between DataElementOutput and the
			// detail data settings.
			WriteReportItemContent( writer, table );

			WriteRdlOutControl( writer, "DetailDataCollectionName", table.DetailDataCollectionName, IsNotEmptyString );
			WriteRdlOutControl( writer, "DetailDataElementName", table.DetailDataElementName, IsNotEmptyString );
			WriteRdlOutControl( writer, "DetailDataElementOutput", table.DetailDataElementOutput, ReadyToWriteWhenNotDefaultValue( DataElementOutput.Output ) );

			// FillPage
			if( table.FillPage != NamespaceHelper.Defaults.DefaultFillPage )
				writer.WriteElementString( "FillPage", XmlConvert.ToString( table.FillPage ) );

			// Header
			if( table.Header != null && table.Header.TableRows != null && table.Header.TableRows.Count > 0 )
				WriteTableHeaderFooter( table.Header, writer, "Header" );

			// Details
			if( table.Details != null && table.Details.TableRows != null && table.Details.TableRows.Count > 0 )
				WriteTableDetails(table.Details, writer);

			// Footer
			if( table.Footer != null && table.Footer.TableRows != null && table.Footer.TableRows.Count > 0 )
				WriteTableHeaderFooter( table.Footer, writer, "Footer" );

			// Filters
			if( table.Filters != null && table.Filters.Count > 0 )
				WriteRdlOutControlCollection(table.Filters, "Filters", writer);

			// Height
			if( !ElementSerializerBase.IsHtmlAnimatableInReport( table ) )
			{
				// Height is written only when the table is not HTML-animatable and the length is
				// both defined and valid; Left, Top and Width use the same guard.
				if( !table.Height.IsUndefined && table.Height.IsValid )
				{
					writer.WriteElementString("Height", (string)table.Height);
				}
			}

			// KeepTogether
			if( table.KeepTogether != NamespaceHelper.Defaults.KeepTogetherDefault )
				writer.WriteElementString("KeepTogether", XmlConvert.ToString(table.KeepTogether));

			// Label
			WriteRdlOutControl( writer, "Label", table.Label, IsNotEmptyExpression );

			// Left
			if (!ElementSerializerBase.IsHtmlAnimatableInReport(table))
			{
				if (!table.Left.IsUndefined && table.Left.IsValid)
				{
					// A zero Left is left out, so a table at the origin has no Left element.
					if (!table.Left.IsZero)
					{
						writer.WriteElementString("Left", (string)table.Left);
					}
				}
			}

			// LinkToChild
			WriteRdlOutControl( writer, "LinkToChild", table.LinkToChild, IsNotEmptyString );

			// NoRows
			WriteRdlOutControl( writer, "NoRows", table.NoRows, IsNotEmptyExpression );

			// PageBreakAtEnd
			WriteRdlOutControl( writer, "PageBreakAtEnd", table.PageBreakAtEnd, ReadyToWriteWhenNotDefaultValue( NamespaceHelper.Defaults.PageBreakAtEndDefault ) );

			// PageBreakAtStart
			WriteRdlOutControl( writer, "PageBreakAtStart", table.PageBreakAtStart, ReadyToWriteWhenNotDefaultValue( NamespaceHelper.Defaults.PageBreakAtStartDefault ) );

			// PreventOrphanedFooter
			if( table.PreventOrphanedFooter != NamespaceHelper.Defaults.PreventOrphanedFooter )
				writer.WriteElementString( "dd", "PreventOrphanedFooter", NamespaceHelper.GetNamespaceUri( NamespaceUriIdentifier.RdlExtension ), XmlConvert.ToString( table.PreventOrphanedFooter ) );

			// NewSection
			if( table.NewSection != NamespaceHelper.Defaults.NewSectionDefault )
				writer.WriteElementString( "dd", "NewSection", NamespaceHelper.GetNamespaceUri( NamespaceUriIdentifier.RdlExtension ), XmlConvert.ToString( table.NewSection ) );

			// FixedHeight and FixedWidth go into the extension namespace, where ReadTableElement
			// reads them back.
			if( !table.FixedHeight.IsUndefined && table.FixedHeight.IsValid )
			{
				writer.WriteElementString("dd", "FixedHeight", NamespaceHelper.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), (string)table.FixedHeight);
			}

			if( !table.FixedWidth.IsUndefined && table.FixedWidth.IsValid )
			{
				writer.WriteElementString("dd", "FixedWidth", NamespaceHelper.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), (string)table.FixedWidth);
			}

			if (!string.IsNullOrEmpty(table.OverflowName))
				writer.WriteElementString("dd", "OverflowName", NamespaceHelper.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), table.OverflowName);

			if( table.RepeatToFill != NamespaceHelper.Defaults.RepeatToFillDefault )
				writer.WriteElementString( "dd", "RepeatToFill", NamespaceHelper.GetNamespaceUri( NamespaceUriIdentifier.RdlExtension ), XmlConvert.ToString( table.RepeatToFill ) );

			// Style
			WriteRdlOutControlCollection(table.Style, "Style", writer);

			WriteTableColumns(table.TableColumns, writer);

			WriteTableGroups(table.TableGroups, writer);

			// ToolTip
			if( table.ToolTip != null && table.ToolTip != ExpressionInfo.EmptyString )
				writer.WriteElementString("ToolTip", (string)table.ToolTip);

			// Top
			if( !ElementSerializerBase.IsHtmlAnimatableInReport( table ) )
			{
				if( !table.Top.IsUndefined && table.Top.IsValid )
				{
					// Top is also left out when it converts to 0 twips.
					if( table.Top.ToTwips() != 0 )
						writer.WriteElementString("Top", (string)table.Top );
				}
			}

			// Visibility
			WriteRdlOutControlCollection(table.Visibility, "Visibility", writer);

			// Width
			if( !ElementSerializerBase.IsHtmlAnimatableInReport( table ) )
			{
				if( !table.Width.IsUndefined && table.Width.IsValid )
				{
					writer.WriteElementString("Width", (string)table.Width);
				}
			}

			// ZIndex
			WriteRdlOutControl( writer, "ZIndex", table.ZIndex, ReadyToWriteWhenNotDefaultValue( NamespaceHelper.Defaults.ZIndexDefault ) );

			// FrozenRows and FrozenColumns are written without a namespace prefix, which matches
			// the standard switch in the reader.
			WriteRdlOutControl(writer, "FrozenRows", table.FrozenRows, ReadyToWriteWhenNotDefaultValue(NamespaceHelper.Defaults.FrozenRowsDefault));
			WriteRdlOutControl(writer, "FrozenColumns", table.FrozenColumns, ReadyToWriteWhenNotDefaultValue(NamespaceHelper.Defaults.FrozenColumnsDefault));

			if (!string.IsNullOrEmpty(table.LayerName))
			{
				// A layer named "default", in any letter case, is not written, so reading the file
				// leaves LayerName at whatever value the Table has by default.
				if (!string.Equals(table.LayerName, "default", System.StringComparison.InvariantCultureIgnoreCase))
					writer.WriteElementString("dd", "LayerName", NamespaceHelper.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), table.LayerName);
			}

			// Closes the Table element opened at the start of the method.
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes the Details element for a table that has at least one detail row.
		/// </summary>
		private void WriteTableDetails( Details details, XmlWriter writer )
		{
			NamespaceHelper.RegisterVerbose( "Begin WriteDetails" );

			writer.WriteStartElement( "Details" );

			if (details.Grouping != null)
			{
				// Grouping is written only when it has a name and at least one expression, and it
				// is left out when its only expression is an empty string. For example, one empty
				// expression is skipped, while two expressions are written even if the first is
				// empty.
				if (details.Grouping.Name.Length > 0 && details.Grouping.GroupExpressions.Count > 0)
				{
					if (details.Grouping.GroupExpressions.Count != 1 || !details.Grouping.GroupExpressions[0].IsEmptyString)
					{
						WriteRdlOutControlCollection(details.Grouping, "Grouping", writer);
					}
				}
			}

			// Sorting
			if( details.Sorting != null )
				WriteRdlOutControlCollection(details.Sorting, "Sorting", writer);

			// Tablerows
			if( details.TableRows != null && details.TableRows.Count > 0 )
				WriteTableRows(details.TableRows, writer);

			// Visibility is handed over even when absent, and the collection helper decides
			// whether anything is written.
			WriteRdlOutControlCollection(details.Visibility, "Visibility", writer);

			WriteRdlOutControl( writer, "KeepTogether", details.KeepTogether, ReadyToWriteWhenNotDefaultValue( NamespaceHelper.Defaults.KeepTogetherDefault ) );

			writer.WriteEndElement();

			NamespaceHelper.RegisterVerbose( "End WriteDetails" );
		}

		/// <summary>
		/// WriteCollection emits the TableRows wrapper and runs the lambda once for each TableRow.
		/// </summary>
		private void WriteTableRows( TableRowCollection tableRows, XmlWriter writer )
		{
			NamespaceHelper.RegisterVerbose( "Begin WriteTableRows" );
			WriteCollection<TableRow>( writer, "TableRows", "TableRow", tableRows, 
				( w, tableRow ) =>
				{
					// Height is written for every row with no default check.
					w.WriteElementString( "Height", (string)tableRow.Height );

					if( tableRow.TableCells != null )
						WriteTableCells(tableRow.TableCells, w );
					WriteRdlOutControlCollection(tableRow.Visibility, "Visibility", w);
				} );
			NamespaceHelper.RegisterVerbose( "End WriteTableRows" );
		}

		private void WriteTableCells( TableCellCollection tableCells, XmlWriter writer )
		{
			NamespaceHelper.RegisterVerbose( "Begin WriteTableCells" );
			WriteCollection<TableCell>( writer, "TableCells", "TableCell", tableCells,
				( w, tableCell ) =>
				{
					// A mode other than Never writes AutoMerge True followed by AutoMergeMode. On
					// reading, the first element sets Always and the second then sets the actual
					// mode.
					if( tableCell.AutoMergeMode != MergePolicy.Never )
					{
						w.WriteElementString( "dd", "AutoMerge", NamespaceHelper2.RdlExtensionNs( NamespaceHelper ), "True" );
						writer.WriteElementString( "dd", "AutoMergeMode", NamespaceHelper2.RdlExtensionNs( NamespaceHelper ), tableCell.AutoMergeMode.ToString() );
					}
					WriteRdlOutControl( w, "ColSpan", tableCell.ColSpan, ReadyToWriteWhenNotDefaultValue(1));
					// RowSpan goes into the extension namespace only when it is not 1, while
					// ColSpan stays in the standard namespace.
					if (tableCell.RowSpan != 1)
						writer.WriteElementString("dd", "RowSpan", NamespaceHelper2.RdlExtensionNs( NamespaceHelper ), XmlConvert.ToString(tableCell.RowSpan));

					if( tableCell.ReportItems.Count > 0 )
						WriteRdlOutControlCollection(tableCell.ReportItems, "ReportItems", w);
				} );
			NamespaceHelper.RegisterVerbose( "End WriteTableCells" );
		}

		/// <summary>
		/// Shared by table and group headers and footers. The runtime type decides the extra child:
		/// FixedHeader for a Header and the extension PrintAtBottom for a Footer.
		/// </summary>
		private void WriteTableHeaderFooter( HeaderFooter headerFooter, XmlWriter writer, string elementName )
		{
			NamespaceHelper.RegisterVerbose( "Beign WriteHeaderFooter for {0}", elementName );

			writer.WriteStartElement( elementName );
			if( headerFooter.RepeatOnNewPage != NamespaceHelper.Defaults.RepeatOnNewPageDefault )
				writer.WriteElementString( "RepeatOnNewPage", XmlConvert.ToString( headerFooter.RepeatOnNewPage ) );
			// Rows are checked again here because group headers and footers reach this method by
			// their own path.
			if( headerFooter.TableRows != null && headerFooter.TableRows.Count > 0 )
				WriteTableRows(headerFooter.TableRows, writer );

			var header = headerFooter as Header;
			if (header != null)
			{
				if (header.FixedHeader != NamespaceHelper.Defaults.FixedHeaderDefault)
					writer.WriteElementString("FixedHeader", XmlConvert.ToString(header.FixedHeader));
			}

			var footer = headerFooter as Footer;
			if (footer != null)
			{
				if( footer.PrintAtBottom != NamespaceHelper.Defaults.PrintAtBottomDefault )
					writer.WriteElementString( "dd", "PrintAtBottom", NamespaceHelper.GetNamespaceUri( NamespaceUriIdentifier.RdlExtension ), XmlConvert.ToString( footer.PrintAtBottom ) );
			}

			writer.WriteEndElement();

			NamespaceHelper.RegisterVerbose( "End WriteHeaderFooter for {0}", elementName);
		}

		private void WriteTableColumns( TableColumnCollection tableColumns, XmlWriter writer )
		{
			NamespaceHelper.RegisterVerbose( "Begin WriteTableColumns" );
			// Every column always gets a Width element; FixedHeader is written only when it is not
			// the default.
			WriteCollection<TableColumn>( writer, "TableColumns", "TableColumn", tableColumns, 
				( w, tableColumn ) =>
				{
					w.WriteElementString("Width", (string)tableColumn.Width);
					WriteRdlOutControl( w, "FixedHeader", tableColumn.FixedHeader, ReadyToWriteWhenNotDefaultValue( NamespaceHelper.Defaults.FixedHeaderDefault ) );
					WriteRdlOutControlCollection(tableColumn.Visibility, "Visibility", w);
				} );
			NamespaceHelper.RegisterVerbose( "End WriteTableColumns" );
		}

		private void WriteTableGroups( TableGroupCollection tableGroups, XmlWriter writer )
		{
			NamespaceHelper.RegisterVerbose( "Being WriteTableGroups" );
			WriteCollection<TableGroup>( writer, "TableGroups", "TableGroup", tableGroups, 
				( w, tableGroup ) =>
				{
					// A group's header and footer are written only when they have rows, which
					// mirrors the table-level checks.
					if( tableGroup.Header.TableRows != null && tableGroup.Header.TableRows.Count > 0 )
						WriteTableHeaderFooter(tableGroup.Header, w, "Header");
					if( tableGroup.Footer.TableRows != null && tableGroup.Footer.TableRows.Count > 0 )
						WriteTableHeaderFooter(tableGroup.Footer, w, "Footer");
					if( tableGroup.Grouping != null && tableGroup.Grouping.Name.Length > 0 )
						WriteRdlOutControlCollection( tableGroup.Grouping, "Grouping", w );
					if( tableGroup.Sorting != null )
						WriteRdlOutControlCollection( tableGroup.Sorting, "Sorting", w );
					WriteRdlOutControlCollection(tableGroup.Visibility, "Visibility", w);
					// KeepTogether and PreventOrphanedFooter are written in the extension
					// namespace, matching the extension switch in ReadTableGroupElement.
					if( tableGroup.KeepTogether != NamespaceHelper.Defaults.KeepTogetherDefault )
						w.WriteElementString( "dd", "KeepTogether", NamespaceHelper.GetNamespaceUri( NamespaceUriIdentifier.RdlExtension ), XmlConvert.ToString( tableGroup.KeepTogether ) );

					if( tableGroup.PreventOrphanedFooter != NamespaceHelper.Defaults.PreventOrphanedFooter )
						w.WriteElementString( "dd", "PreventOrphanedFooter", NamespaceHelper.GetNamespaceUri( NamespaceUriIdentifier.RdlExtension ), XmlConvert.ToString( tableGroup.PreventOrphanedFooter ) );
				} );
			NamespaceHelper.RegisterVerbose( "End WriteTableGroups" );
		}
	}
}
