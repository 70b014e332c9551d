/*
 * Reads and writes the XML form of a matrix report item, converting between a Matrix object and
 * its nested column groupings, row groupings, corner, matrix columns, rows, cells and subtotals.
 * Reading goes through ReadNode and ReadCollection, which hand each child element to a property
 * callback. A callback returns true when it handled the element name and false otherwise, and the
 * matrix-level callback first offers every element to the shared report item reader. Static
 * callbacks get the surrogate as a parameter and cast it back to MatrixSurrogate to reach the
 * instance helpers. Writing emits elements in a fixed order and skips most values that are empty
 * or equal to a default.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
	/// <summary>
	/// Reads and writes Matrix items. Every nested part of the matrix is handled by a private
	/// helper in this class rather than by a separate surrogate.
	/// </summary>
	internal sealed class MatrixSurrogate : ReportItemSurrogate<Matrix>
	{
		public MatrixSurrogate(Manager manager) : base(manager, "Matrix") { }

		protected override void ReadElement(ManagedXmlReader reader, Matrix matrix)
		{
			// The lambda reads only the Name attribute. Each child element goes to ReadMatrixProp.
			ReadNode(reader, matrix, ReadMatrixProp, (m, r) => m.Name = r.GetAttribute("Name"));
		}

		/// <summary>
		/// Handles one child element of a Matrix and returns false for names it does not know, so
		/// the caller can treat them as unknown. Collection elements are appended to the matrix's
		/// existing collections rather than replacing them, so reading into a matrix that already
		/// holds rows or groupings adds to it.
		/// </summary>
		static bool ReadMatrixProp(Matrix matrix, ManagedXmlReader reader, SurrogateBase<Matrix> surr)
		{
			// Shared report item properties are tried first, so a name that ReadReportItemProp
			// handles never reaches the switch below.
			if (ReportItemSurrogate<Matrix>.ReadReportItemProp(reader, matrix, surr)) return true;

			switch (reader.LocalName)
			{
				case "NewSection":
					matrix.NewSection = ManagedXmlReaderExtension.Read(reader, matrix.NewSection);
					break;
				case "FixedHeight":
					// The text is checked by ValidateLength against a range of 0 to 160. Every
					// length read in this file uses that same range.
					matrix.FixedHeight = SurrogateCommon.ValidateLength(reader.ReadString(), "FixedHeight", 0f, 160f);
					break;
				case "FixedWidth":
					matrix.FixedWidth = SurrogateCommon.ValidateLength(reader.ReadString(), "FixedWidth", 0f, 160f);
					break;
				case "OverflowName":
					matrix.OverflowName = reader.ReadString();
					break;
				case "LayerName":
					matrix.LayerName = reader.ReadString();
					break;
				case "Action":
					matrix.Action = surr.ReadUsingSurrogate<PageReportModel.Action>(reader);
					break;
				case "CellDataElementName":
					matrix.CellDataElementName = reader.ReadString();
					break;
				case "CellDataElementOutput":
					matrix.CellDataElementOutput = ManagedXmlReaderExtension.ReadEnum(reader, matrix.CellDataElementOutput, false);
					break;
				case "ColumnGroupings":
					// ReadColumnGroupings is an instance method, so the static callback casts
					// surr. This assumes the surrogate driving the read is a MatrixSurrogate; any
					// other type would fail the cast.
					matrix.ColumnGroupings.AddRange(((MatrixSurrogate)surr).ReadColumnGroupings(reader));
					break;
				case "Corner":
					matrix.Corner = ((MatrixSurrogate)surr).ReadCorner(reader);
					break;
				case "DataSetName":
					matrix.DataSetName = reader.ReadString();
					break;
				case "PageName":
					matrix.PageName = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "Filters":
					// If the surrogate returns null, an empty sequence is used, so the element
					// adds no filters and AddRange never receives null.
					matrix.Filters.AddRange(surr.ReadUsingSurrogate<IList<Filter>>("Filters", reader) ?? Enumerable.Empty<Filter>());
					break;
				case "GroupsBeforeRowHeaders":
					// The accepted range is 0 up to Int32.MaxValue, so negative counts are outside
					// it.
					matrix.GroupsBeforeRowHeaders = ReadInt(reader, 0, Int32.MaxValue);
					break;
				case "KeepTogether":
					matrix.KeepTogether = ManagedXmlReaderExtension.Read(reader, matrix.KeepTogether);
					break;
				case "LayoutDirection":
					matrix.LayoutDirection = ManagedXmlReaderExtension.ReadEnum(reader, matrix.LayoutDirection, true);
					break;
				case "LinkToChild":
					matrix.LinkToChild = reader.ReadString();
					break;
				case "MatrixColumns":
					matrix.MatrixColumns.AddRange(surr.ReadCollection(reader, new MatrixColumnCollection(), "MatrixColumn", ReadMatrixColumnProp));
					break;
				case "MatrixRows":
					matrix.MatrixRows.AddRange(surr.ReadCollection(reader, new MatrixRowCollection(), "MatrixRow", ReadMatrixRowProp));
					break;
				case "NoRows":
					matrix.NoRows = ReadStringExpr(reader);
					break;
				case "PageBreakAtEnd":
					matrix.PageBreakAtEnd = ManagedXmlReaderExtension.Read(reader, matrix.PageBreakAtEnd);
					break;
				case "PageBreakAtStart":
					matrix.PageBreakAtStart = ManagedXmlReaderExtension.Read(reader, matrix.PageBreakAtStart);
					break;
				case "RowGroupings":
					matrix.RowGroupings.AddRange(surr.ReadCollection(reader, new RowGroupingCollection(), "RowGrouping", ReadRowGroupingProp));
					break;
				default:
					return false;
			}
			return true;
		}

		/// <summary>
		/// Reads every ColumnGrouping child and passes each one to ReadColumnGroupingProp.
		/// </summary>
		ICollection<ColumnGrouping> ReadColumnGroupings(ManagedXmlReader reader)
		{
			return ReadCollection(reader, new ColumnGroupingCollection(), "ColumnGrouping", ReadColumnGroupingProp);
		}

		/// <summary>
		/// Handles the children of one ColumnGrouping. DynamicColumns replaces any earlier value,
		/// while StaticColumns are appended.
		/// </summary>
		static bool ReadColumnGroupingProp(ColumnGrouping columnGrouping, ManagedXmlReader reader, SurrogateBase<Matrix> surr)
		{
			switch (reader.LocalName)
			{
				case "Height":
					columnGrouping.Height = ReadLength(reader, 0, 160);
					break;
				case "DynamicColumns":
					// The dynamic part is read by the same helper that RowGrouping uses for
					// DynamicRows.
					columnGrouping.DynamicColumns = ((MatrixSurrogate)surr).ReadDynamicColumnsRows(reader);
					break;
				case "StaticColumns":
					columnGrouping.StaticColumns.AddRange(((MatrixSurrogate)surr).ReadStaticRowsColumns(reader,"StaticColumn"));
					break;
				case "FixedHeader":
					columnGrouping.FixedHeader = ManagedXmlReaderExtension.Read(reader, columnGrouping.FixedHeader);
					break;
				default:
					return false;
			}
			return true;
		}

		/// <summary>
		/// Builds a new DynamicColumnsRows from the current element. Null is passed as the
		/// attribute reader because this element carries no attributes that are read.
		/// </summary>
		DynamicColumnsRows ReadDynamicColumnsRows(ManagedXmlReader reader)
		{
			return ReadNode(reader, new DynamicColumnsRows(), ReadDynamicCollumnsRowsProp, null);
		}

		/// <summary>
		/// Handles the children of a DynamicColumns or DynamicRows element. These may hold
		/// grouping, sorting, a subtotal, one report item and visibility.
		/// </summary>
		static bool ReadDynamicCollumnsRowsProp(DynamicColumnsRows dynamicItem, ManagedXmlReader reader, SurrogateBase<Matrix> surr)
		{
			switch (reader.LocalName)
			{
				case "Grouping":
				// Both element names are accepted and both fill the same Grouping property.
				case "Group":
					dynamicItem.Grouping = surr.ReadUsingSurrogate<Grouping>(reader);
					break;
				case "Sorting":
					dynamicItem.Sorting.AddRange(surr.ReadUsingSurrogate<SortByCollection>("Sorting", reader) ?? Enumerable.Empty<SortBy>());
					break;
				case "Subtotal":
					dynamicItem.Subtotal = ((MatrixSurrogate)surr).ReadSubtotal(reader);
					break;
				case "ReportItems":
					dynamicItem.ReportItems.AddRange(surr.ReadUsingSurrogate<ReportItemCollection>("ReportItems", reader) ?? Enumerable.Empty<ReportItem>());
					// The count is checked after AddRange, so it includes items from earlier
					// ReportItems elements. For example, two ReportItems elements with one item
					// each give a count of 2 and throw.
					if (dynamicItem.ReportItems.Count > 1)
					{
						throw new ReportDefinitionException("The matrix DynamicRow or DynamicColumn contains multiple controls.  The matrix DynamicRow and DynamicColum must contain only one control.");
					}
					// Only the single remaining item is passed to ResetLocation.
					if (dynamicItem.ReportItems.Count > 0)
						ResetLocation(dynamicItem.ReportItems[0]);
					break;
				case "Visibility":
					dynamicItem.Visibility = surr.ReadUsingSurrogate<Visibility>(reader);
					break;
				default:
					return false;
			}
			return true;
		}

		/// <summary>
		/// rowOrColumn is the name of each child element, either "StaticColumn" or "StaticRow".
		/// Each child is read into a fresh StaticRowColumn through the lambda.
		/// </summary>
		ICollection<StaticRowColumn> ReadStaticRowsColumns(ManagedXmlReader reader, string rowOrColumn)
		{
			return ReadCollection(reader, new StaticRowColumnCollection(), rowOrColumn, (r, s) => s.ReadNode(r, new StaticRowColumn(), ReadStaticRowColumnProp, null), false);
		}

		/// <summary>
		/// This callback is an instance method, so it reads the report items through this surrogate
		/// rather than through the surr parameter.
		/// </summary>
		bool ReadStaticRowColumnProp(StaticRowColumn staticItem, ManagedXmlReader reader, SurrogateBase<Matrix> surr)
		{
			switch (reader.LocalName)
			{
				case "ReportItems":
					staticItem.ReportItems.AddRange(ReadUsingSurrogate<ReportItemCollection>("ReportItems", reader) ?? Enumerable.Empty<ReportItem>());
					// The same single-item rule as in the dynamic case applies. More than one
					// accumulated item throws, and one item is passed to ResetLocation.
					if (staticItem.ReportItems.Count > 1)
					{
						throw new ReportDefinitionException("The matrix StaticRow or StaticColumn contains multiple controls.  The matrix StaticRow or StaticColum must contain only one control.");
					}
					if (staticItem.ReportItems.Count > 0)
						ResetLocation(staticItem.ReportItems[0]);
					break;
				default:
					return false;
			}
			return true;
		}

		/// <summary>
		/// Builds a new Corner from the current element. Only its ReportItems child is recognized.
		/// </summary>
		Corner ReadCorner(ManagedXmlReader reader)
		{
			return ReadNode(reader, new Corner(), ReadCornerProp, null);
		}

		static bool ReadCornerProp(Corner corner, ManagedXmlReader reader, SurrogateBase<Matrix> surr)
		{
			switch (reader.LocalName)
			{
				case "ReportItems":
					corner.ReportItems.AddRange(surr.ReadUsingSurrogate<ReportItemCollection>("ReportItems", reader) ?? Enumerable.Empty<ReportItem>());
					// A corner may hold at most one report item. The count includes items from any
					// earlier ReportItems element.
					if (corner.ReportItems.Count > 1)
					{
						throw new ReportDefinitionException("The matrix Corner contains multiple controls.  The matrix Corner must contain only one control.");
					}
					if (corner.ReportItems.Count > 0)
						ResetLocation(corner.ReportItems[0]);
					break;
				default:
					return false;
			}
			return true;
		}

		/// <summary>
		/// A MatrixColumn recognizes only Width, which is limited to the 0 to 160 range.
		/// </summary>
		static bool ReadMatrixColumnProp(MatrixColumn matrixColumn, ManagedXmlReader reader, SurrogateBase<Matrix> surr)
		{
			switch (reader.LocalName)
			{
				case "Width":
					matrixColumn.Width = ReadLength(reader, 0, 160);
					break;
				default:
					return false;
			}
			return true;
		}

		/// <summary>
		/// Handles one MatrixRow: its Height, and its cells, which are appended through
		/// ReadMatrixCelProp.
		/// </summary>
		static bool ReadMatrixRowProp(MatrixRow matrixRow, ManagedXmlReader reader, SurrogateBase<Matrix> surr)
		{
			switch (reader.LocalName)
			{
				case "Height":
					matrixRow.Height = ReadLength(reader, 0, 160);
					break;
				case "MatrixCells":
					matrixRow.MatrixCells.AddRange(surr.ReadCollection(reader, new MatrixCellCollection(), "MatrixCell", ReadMatrixCelProp));
					break;
				default:
					return false;
			}
			return true;
		}

		/// <summary>
		/// Each MatrixCell holds at most one report item. An empty cell leaves ReportItems empty,
		/// which keeps its position in the row.
		/// </summary>
		static bool ReadMatrixCelProp(MatrixCell matrixCell, ManagedXmlReader reader, SurrogateBase<Matrix> surr)
		{
			switch (reader.LocalName)
			{
				case "ReportItems":
					matrixCell.ReportItems.AddRange(surr.ReadUsingSurrogate<ReportItemCollection>("ReportItems", reader) ?? Enumerable.Empty<ReportItem>());
					if (matrixCell.ReportItems.Count > 1)
					{
						throw new ReportDefinitionException("The matrix MatrixCell contains multiple controls.  The matrix MatrixCell must contain only one control.");
					}
					if (matrixCell.ReportItems.Count > 0)
						ResetLocation(matrixCell.ReportItems[0]);
					break;
				default:
					return false;
			}
			return true;
		}

		/// <summary>
		/// Mirrors ReadColumnGroupingProp for rows. Width takes the place of Height, and
		/// DynamicRows and StaticRows take the place of their column counterparts.
		/// </summary>
		static bool ReadRowGroupingProp(RowGrouping rowGrouping, ManagedXmlReader reader, SurrogateBase<Matrix> surr)
		{
			switch (reader.LocalName)
			{
				case "Width":
					rowGrouping.Width = ReadLength(reader, 0, 160);
					break;
				case "DynamicRows":
					rowGrouping.DynamicRows = ((MatrixSurrogate) surr).ReadDynamicColumnsRows(reader);
					break;
				case "StaticRows":
					rowGrouping.StaticRows.AddRange(((MatrixSurrogate) surr).ReadStaticRowsColumns(reader, "StaticRow"));
					break;
				case "FixedHeader":
					rowGrouping.FixedHeader = ManagedXmlReaderExtension.Read(reader, rowGrouping.FixedHeader);
					break;
				default:
					return false;
			}
			return true;
		}

		/// <summary>
		/// Builds a new Subtotal from the current element, with no attribute handling.
		/// </summary>
		Subtotal ReadSubtotal(ManagedXmlReader reader)
		{
			return ReadNode(reader, new Subtotal(), ReadSubtotalProp, null);
		}
		static bool ReadSubtotalProp(Subtotal subtotal, ManagedXmlReader reader, SurrogateBase<Matrix> surr)
		{
			switch (reader.LocalName)
			{
				case "ReportItems":
					subtotal.ReportItems.AddRange(surr.ReadUsingSurrogate<ReportItemCollection>("ReportItems", reader) ?? Enumerable.Empty<ReportItem>());
							// This is stricter than the other parts: the single item must also be
							// a TextBox. For example, one TextBox passes, no items passes, and one
							// item of another type throws, as do two TextBoxes.
							if (subtotal.ReportItems.Count > 1 || (subtotal.ReportItems.Count == 1 && !(subtotal.ReportItems[0] is TextBox)))
					{
						throw new ReportDefinitionException("The matrix Subtotal contains an invalid report item.  The matrix Subtotal must contain only one textbox.");
					}
					if (subtotal.ReportItems.Count > 0)
						ResetLocation(subtotal.ReportItems[0]);
					break;
				case "Style":
					subtotal.Style = surr.ReadUsingSurrogate<Style>(reader);
					break;
				case "Position":
					subtotal.Position = ManagedXmlReaderExtension.ReadEnum(reader, subtotal.Position, false);
					break;
				case "DataElementName":
					subtotal.DataElementName = reader.ReadString();
					break;
				case "DataElementOutput":
					subtotal.DataElementOutput = ManagedXmlReaderExtension.ReadEnum(reader, subtotal.DataElementOutput, false);
					break;
				default:
					return false;
			}
			return true;
		}

		/// <summary>
		/// Writes the Name attribute and the shared report item properties, then the matrix
		/// elements in a fixed order. Most elements are skipped when they are empty or equal to
		/// their default. FixedHeader, Height and Width inside groupings, columns and rows are
		/// always written.
		/// </summary>
		protected override void WriteElement(XmlWriter writer, Matrix matrix)
		{
			writer.WriteStartElement("Matrix");
			writer.WriteAttributeString("Name", matrix.Name);
			WriteReportItemProperties(writer, matrix);

			WriteUsingSurrogate(matrix.Action, "Action", writer);
			// WriteIf writes the element only when the predicate accepts the value. Here that
			// means the value differs from Matrix.CellDataElementNameDefault.
			WriteIf(writer, "CellDataElementName", matrix.CellDataElementName, IsNotDefault(Matrix.CellDataElementNameDefault));
			WriteIf(writer, "CellDataElementOutput", matrix.CellDataElementOutput, IsNotDefault(DataElementOutput.Output));
			WriteColumnGroupings(matrix.ColumnGroupings, writer);
			WriteCorner(matrix.Corner, writer);
			if (matrix.Custom.InnerXML.Length > 0)
			{
				WriteUsingSurrogate(matrix.Custom, "Custom", writer);
			}
			// A DataElementName that is empty or equal to the item's Name is not written.
			if (matrix.DataElementName.Length > 0 && matrix.DataElementName != matrix.Name)
			{
				writer.WriteElementString("DataElementName", matrix.DataElementName);
			}
			if (matrix.DataElementOutput != Manager.Defaults.DataElementOutputDefault)
			{
				writer.WriteElementString("DataElementOutput", matrix.DataElementOutput.ToString());
			}
			WriteIf(writer, "DataSetName", matrix.DataSetName, IsNotEmpty);
			WriteIf(writer, "PageName", matrix.PageName, IsNotEmpty);
			if (matrix.Filters != null && matrix.Filters.Count > 0)
			{
				WriteUsingSurrogate(matrix.Filters, "Filters", writer);
			}
			// Zero is not written, so reading a file without this element has to yield zero for
			// the round trip to match.
			if (matrix.GroupsBeforeRowHeaders > 0)
			{
				writer.WriteElementString("GroupsBeforeRowHeaders", XmlConvert.ToString(matrix.GroupsBeforeRowHeaders));
			}
			if (matrix.KeepTogether != Manager.Defaults.KeepTogetherDefault)
			{
				writer.WriteElementString("KeepTogether", XmlConvert.ToString(matrix.KeepTogether));
			}
			// Null labels and labels equal to ExpressionInfo.EmptyString are both skipped.
			if (matrix.Label != null && matrix.Label != ExpressionInfo.EmptyString)
			{
				writer.WriteElementString("Label", matrix.Label);
			}
			if (matrix.LayoutDirection != LayoutDirection.LTR)
			{
				// The enum name is upper-cased with the invariant culture, so the output does not
				// depend on the current culture.
				writer.WriteElementString("LayoutDirection", matrix.LayoutDirection.ToString().ToUpper(CultureInfo.InvariantCulture));
			}
			WriteIf(writer, "LinkToChild", matrix.LinkToChild, IsNotEmpty);
			WriteMatrixColumns(matrix.MatrixColumns, writer);
			WriteMatrixRows(matrix.MatrixRows, writer);
			WriteIf(writer, "NoRows", matrix.NoRows, IsNotEmpty);
			WriteIf(writer, "PageBreakAtEnd", matrix.PageBreakAtEnd, IsNotDefault(Manager.Defaults.PageBreakAtEndDefault));
			WriteIf(writer, "PageBreakAtStart", matrix.PageBreakAtStart, IsNotDefault(Manager.Defaults.PageBreakAtStartDefault));
			// These four elements go through WriteDDElementString with the Manager, unlike the
			// plain WriteElementString calls above.
			if (matrix.NewSection != Manager.Defaults.NewSectionDefault)
			{
				writer.WriteDDElementString("NewSection", XmlConvert.ToString(matrix.NewSection), Manager);
			}
			// A fixed size is written only when it is both defined and valid. Its string cast
			// supplies the text.
			if (!matrix.FixedHeight.IsUndefined && matrix.FixedHeight.IsValid)
				writer.WriteDDElementString("FixedHeight", (string)matrix.FixedHeight, Manager);
			if (!matrix.FixedWidth.IsUndefined && matrix.FixedWidth.IsValid)
				writer.WriteDDElementString("FixedWidth", (string)matrix.FixedWidth, Manager);
			if (!string.IsNullOrEmpty(matrix.OverflowName))
				writer.WriteDDElementString("OverflowName", matrix.OverflowName, Manager);
			WriteRowGroupings(matrix.RowGroupings, writer);
			WriteIf(writer, "ToolTip", matrix.ToolTip, IsNotEmpty);

			writer.WriteEndElement();
		}

		/// <summary>
		/// A corner with no report items is written as nothing at all, not as an empty Corner
		/// element.
		/// </summary>
		void WriteCorner(Corner corner, XmlWriter writer)
		{
			if (corner == null || corner.ReportItems.Count == 0) return;

			writer.WriteStartElement("Corner");
			WriteUsingSurrogate(corner.ReportItems, "ReportItems", writer);
			writer.WriteEndElement();
		}

		void WriteColumnGroupings(ColumnGroupingCollection columnGroupings, XmlWriter writer)
		{
			if (columnGroupings == null || columnGroupings.Count == 0) return;

			writer.WriteStartElement("ColumnGroupings");

			// Each grouping writes its FixedHeader only when it differs from the manager default.
			// It then writes DynamicColumns, Height and StaticColumns in that order.
			foreach (var colGrouping in columnGroupings)
			{
				writer.WriteStartElement("ColumnGrouping");
				if (colGrouping.FixedHeader != Manager.Defaults.FixedHeaderDefault)
					writer.WriteElementString("FixedHeader", XmlConvert.ToString(colGrouping.FixedHeader));
				WriteDynamicColumnsRows(colGrouping.DynamicColumns, writer, "DynamicColumns");
				// Height is written for every grouping, even when it holds a default value.
				writer.WriteElementString("Height", (string)colGrouping.Height);
				WriteStaticRowsColumns(colGrouping.StaticColumns, writer, "StaticColumns");
				writer.WriteEndElement();
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// elementName is either "DynamicColumns" or "DynamicRows". The child content is the same
		/// for both.
		/// </summary>
		void WriteDynamicColumnsRows(DynamicColumnsRows dynamicItem, XmlWriter writer, string elementName)
		{
			// The whole element is dropped when there are no report items, even if Grouping,
			// Sorting or Subtotal are set.
			if (dynamicItem == null || dynamicItem.ReportItems == null || dynamicItem.ReportItems.Count == 0) return;

			writer.WriteStartElement(elementName);
			WriteUsingSurrogate(dynamicItem.Grouping, "Grouping", writer);
			WriteUsingSurrogate(dynamicItem.Sorting, "Sorting", writer);
			WriteSubtotal(dynamicItem.Subtotal, writer);
			WriteUsingSurrogate(dynamicItem.ReportItems, "ReportItems", writer);
			// A Visibility element is always written; when none is set, a new default Visibility
			// is written in its place.
			WriteUsingSurrogate(dynamicItem.Visibility ?? new Visibility(), "Visibility", writer);
			writer.WriteEndElement();
		}

		void WriteStaticRowsColumns(StaticRowColumnCollection staticItems, XmlWriter writer, string elementName)
		{
			if (staticItems == null || staticItems.Count == 0) return;

			writer.WriteStartElement(elementName);
			foreach (var staticItem in staticItems)
			{
				// The child name comes from the container name. "StaticRows" gives "StaticRow",
				// and any other name, such as "StaticColumns", gives "StaticColumn".
				writer.WriteStartElement(elementName == "StaticRows" ? "StaticRow" : "StaticColumn");
				WriteUsingSurrogate(staticItem.ReportItems, "ReportItems", writer);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// A subtotal with no report items is left out entirely, along with its Style and other
		/// settings.
		/// </summary>
		void WriteSubtotal(Subtotal subtotal, XmlWriter writer)
		{
			if (subtotal == null || subtotal.ReportItems == null || subtotal.ReportItems.Count == 0) return;

			writer.WriteStartElement("Subtotal");
			// Each of these is skipped when it equals its default: Position After, DataElementName
			// "Total", and DataElementOutput NoOutput.
			WriteIf(writer, "Position", subtotal.Position, IsNotDefault(SubtotalPosition.After));
			WriteIf(writer, "DataElementName", subtotal.DataElementName, IsNotDefault("Total"));
			WriteIf(writer, "DataElementOutput", subtotal.DataElementOutput, IsNotDefault(DataElementOutput.NoOutput));
			WriteUsingSurrogate(subtotal.Style, "Style", writer);
			WriteUsingSurrogate(subtotal.ReportItems, "ReportItems", writer);
			writer.WriteEndElement();
		}

		void WriteMatrixColumns(MatrixColumnCollection matrixColumns, XmlWriter writer)
		{
			if (matrixColumns == null || matrixColumns.Count == 0) return;

			writer.WriteStartElement("MatrixColumns");
			foreach (var matrixCol in matrixColumns)
			{
				writer.WriteStartElement("MatrixColumn");
				// Every column writes its Width, including default widths.
				writer.WriteElementString("Width", (string)matrixCol.Width);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		void WriteMatrixRows(MatrixRowCollection matrixRows, XmlWriter writer)
		{
			if (matrixRows == null || matrixRows.Count == 0) return;

			writer.WriteStartElement("MatrixRows");
			foreach (var matrixRow in matrixRows)
			{
				writer.WriteStartElement("MatrixRow");
				// Height is always written. The cells follow only when at least one of them has
				// report items.
				writer.WriteElementString("Height", (string)matrixRow.Height);
				WriteMatrixCells(matrixRow.MatrixCells, writer);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		void WriteMatrixCells(MatrixCellCollection matrixCells, XmlWriter writer)
		{
			// If no cell has report items, the whole MatrixCells element is left out. Otherwise
			// every cell gets a MatrixCell element, and empty cells are written as empty elements
			// so cell positions are kept.
			if (matrixCells == null || !matrixCells.Any(c => c.ReportItems != null && c.ReportItems.Count > 0))
				return;

			writer.WriteStartElement("MatrixCells");

			foreach (var cell in matrixCells)
			{
				writer.WriteStartElement("MatrixCell");
				if (cell.ReportItems != null && cell.ReportItems.Count > 0)
				{
					WriteUsingSurrogate(cell.ReportItems, "ReportItems", writer);
				}
				writer.WriteEndElement();
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// Mirrors WriteColumnGroupings for rows, in the order FixedHeader, DynamicRows, Width and
		/// StaticRows.
		/// </summary>
		void WriteRowGroupings(RowGroupingCollection rowGroupings, XmlWriter writer)
		{
			if (rowGroupings == null || rowGroupings.Count == 0) return;

			writer.WriteStartElement("RowGroupings");

			foreach (var rowGrouping in rowGroupings)
			{
				writer.WriteStartElement("RowGrouping");
				if (rowGrouping.FixedHeader != Manager.Defaults.FixedHeaderDefault)
					writer.WriteElementString("FixedHeader", XmlConvert.ToString(rowGrouping.FixedHeader));
				WriteDynamicColumnsRows(rowGrouping.DynamicRows, writer, "DynamicRows");
				// Width is written for every row grouping, even when it holds a default value.
				writer.WriteElementString("Width", (string)rowGrouping.Width);
				WriteStaticRowsColumns(rowGrouping.StaticRows, writer, "StaticRows");
				writer.WriteEndElement();
			}

			writer.WriteEndElement();
		}
	}
}
