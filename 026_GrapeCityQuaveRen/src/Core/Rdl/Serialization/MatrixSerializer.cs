/*
 * Converts a matrix report item between its XML report-definition form and the in-memory Matrix
 * model, in both directions. On read, ReadContent hands each child element to ReadMatrixElement,
 * which dispatches on the element's namespace and local name. Nested parts (groupings, dynamic and
 * static headers, corner, subtotal, rows, columns and cells) are handled by per-element callbacks
 * that fill a fresh model object and return true when they consumed the element. On write,
 * WriteContent emits the children in a fixed order and omits values equal to their defaults. Each
 * nested Write helper returns early, writing nothing, when its input is null or empty.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using System.Xml;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal sealed class MatrixSerializer : ElementSerializer<Matrix>
	{
		/// <summary>
		/// Registers this serializer under the element name "Matrix" with the shared manager, which
		/// supplies namespace lookups, defaults and verbose logging.
		/// </summary>
		public MatrixSerializer(RdlManager manager) : base(manager, "Matrix")
		{
		}

		/// <summary>
		/// The lambda fills Name from the element's "Name" attribute. The nested ReadElement calls
		/// below pass null there because those elements carry no attribute that is read.
		/// </summary>
		protected override void ReadContent(ReportXmlReader reader, Matrix matrix)
		{
			ReadElement<Matrix>(reader, matrix, ReadMatrixElement, (m, r) => { m.Name = r.GetAttribute("Name"); });
		}

		/// <summary>
		/// Returns true when the current element was consumed and false when it is not one this
		/// matrix understands. Common report-item elements are tried first, so only matrix-specific
		/// names reach the switches below.
		/// </summary>
		private static bool ReadMatrixElement(Matrix matrix, ReportXmlReader reader, ElementSurrogate<Matrix> surr)
		{
			if (ElementSerializer<Matrix>.ReadCommonElement(reader, matrix, surr))
			{
				return true;
			}
			// Extension-namespace elements are matched separately, so a name such as "FixedHeight"
			// counts only in that namespace. Any other extension element returns false without
			// falling through to the standard switch.
			if (surr.Manager.IsDDRdlExtensionNamespace(reader.NamespaceURI))
			{
				switch (reader.LocalName)
				{
					case "NewSection":
						matrix.NewSection = ReaderExtensions.Read(reader, matrix.NewSection); return true;
					case "FixedHeight":
						// The raw text is validated as a length between 0 and 160. This uses the
						// same bounds as the ReadLength calls for row heights and column widths
						// below.
						matrix.FixedHeight = ValueValidator.ValidateLength(reader.ReadString(), "FixedHeight", 0f, 160f); return true;
					case "FixedWidth":
						matrix.FixedWidth = ValueValidator.ValidateLength(reader.ReadString(), "FixedWidth", 0f, 160f); return true;
					case "OverflowName":
						matrix.OverflowName = reader.ReadString(); return true;
					case "LayerName":
						matrix.LayerName = reader.ReadString(); return true;
				}
				return false;
			}
			switch (reader.LocalName)
			{
				case "Action":
					matrix.Action = surr.ReadSurrogateByType<Action>(reader); return true;
				case "CellDataElementName":
					matrix.CellDataElementName = reader.ReadString(); return true;
				case "CellDataElementOutput":
					matrix.CellDataElementOutput = ReaderExtensions.ReadEnum<DataElementOutput>(reader, matrix.CellDataElementOutput, false); return true;
				case "ColumnGroupings":
					// The nested readers are instance methods, so they are reached by casting the
					// surrogate to this serializer.
					matrix.ColumnGroupings.AddRange(((MatrixSerializer)(object)surr).ReadCollectionColumnGroupings(reader)); return true;
				case "Corner":
					matrix.Corner = ((MatrixSerializer)(object)surr).ReadContentCorner(reader); return true;
				case "DataSetName":
					matrix.DataSetName = reader.ReadString(); return true;
				case "PageName":
					matrix.PageName = ExpressionInfo.Parse(reader.ReadString()); return true;
				case "Filters":
					// A null result from ReadSurrogate becomes an empty sequence, so AddRange
					// never receives null and an empty Filters element simply adds nothing.
					matrix.Filters.AddRange(surr.ReadSurrogate<IList<Filter>>("Filters", reader) ?? Enumerable.Empty<Filter>()); return true;
				case "GroupsBeforeRowHeaders":
					// Any value from 0 up to int.MaxValue is accepted; on write, only values above
					// 0 are emitted.
					matrix.GroupsBeforeRowHeaders = ElementSurrogate<Matrix>.ReadInteger(reader, 0, int.MaxValue); return true;
				case "KeepTogether":
					matrix.KeepTogether = ReaderExtensions.Read(reader, matrix.KeepTogether); return true;
				case "LayoutDirection":
					// The final argument differs from the CellDataElementOutput read above (true
					// here, false there). The writer emits this value upper-cased, for example
					// "RTL".
					matrix.LayoutDirection = ReaderExtensions.ReadEnum<LayoutDirection>(reader, matrix.LayoutDirection, true); return true;
				case "LinkToChild":
					matrix.LinkToChild = reader.ReadString(); return true;
				case "MatrixColumns":
					// Each MatrixColumn child is read by ReadMatrixColumnElement into a new
					// MatrixColumnCollection. The items are then appended, so repeated
					// MatrixColumns elements accumulate rather than replace.
					matrix.MatrixColumns.AddRange(surr.ReadCollection<MatrixColumn>(reader, new MatrixColumnCollection(), XName.Get("MatrixColumn"), ReadMatrixColumnElement, null, false)); return true;
				case "MatrixRows":
					matrix.MatrixRows.AddRange(surr.ReadCollection<MatrixRow>(reader, new MatrixRowCollection(), XName.Get("MatrixRow"), ReadMatrixRowElement, null, false)); return true;
				case "NoRows":
					matrix.NoRows = ElementSurrogate<Matrix>.ReadExpression(reader); return true;
				case "PageBreakAtEnd":
					matrix.PageBreakAtEnd = ReaderExtensions.Read(reader, matrix.PageBreakAtEnd); return true;
				case "PageBreakAtStart":
					matrix.PageBreakAtStart = ReaderExtensions.Read(reader, matrix.PageBreakAtStart); return true;
				case "RowGroupings":
					matrix.RowGroupings.AddRange(surr.ReadCollection<RowGrouping>(reader, new RowGroupingCollection(), XName.Get("RowGrouping"), ReadRowGroupingElement, null, false)); return true;
			}
			return false;
		}

		private System.Collections.Generic.ICollection<ColumnGrouping> ReadCollectionColumnGroupings(ReportXmlReader reader)
			=> ReadCollection<ColumnGrouping>(
				reader
				, new ColumnGroupingCollection()
				, XName.Get("ColumnGrouping")
				, ReadColumnGroupingElement
				, null, false);

		/// <summary>
		/// Handles one child of a ColumnGrouping. Height is limited to 0–160, DynamicColumns
		/// becomes a single DynamicColumnsRows, and StaticColumns items are read as "StaticColumn"
		/// elements.
		/// </summary>
		private static bool ReadColumnGroupingElement(ColumnGrouping columnGrouping, ReportXmlReader reader, ElementSurrogate<Matrix> surr)
		{
			switch (reader.LocalName)
			{
				case "Height": columnGrouping.Height = ElementSurrogate<Matrix>.ReadLength(reader, 0, 160); return true;
				case "DynamicColumns": columnGrouping.DynamicColumns = ((MatrixSerializer)(object)surr).ReadContentDynamicColumnsRows(reader); return true;
				case "StaticColumns": columnGrouping.StaticColumns.AddRange(((MatrixSerializer)(object)surr).ReadCollectionWithinCollectionColumnGroupingStaticRowColumn(reader, "StaticColumn")); return true;
				case "FixedHeader": columnGrouping.FixedHeader = ReaderExtensions.Read(reader, columnGrouping.FixedHeader); return true;
			}
			return false;
		}

		/// <summary>
		/// Shared by DynamicColumns and DynamicRows: both are read into the same DynamicColumnsRows
		/// shape with ReadDynamicColumnsRowsElement.
		/// </summary>
		private DynamicColumnsRows ReadContentDynamicColumnsRows(ReportXmlReader reader)
			=> ReadElement<DynamicColumnsRows>(
				reader
				, new DynamicColumnsRows()
				, ReadDynamicColumnsRowsElement
				, null);

		private static bool ReadDynamicColumnsRowsElement(DynamicColumnsRows dynamicItem, ReportXmlReader reader, ElementSurrogate<Matrix> surr)
		{
			switch (reader.LocalName)
			{
				// Both "Grouping" and "Group" are accepted as the grouping element; the writer
				// always emits "Grouping".
				case "Grouping":
				case "Group":
					dynamicItem.Grouping = surr.ReadSurrogateByType<Grouping>(reader); return true;
				case "Sorting":
					dynamicItem.Sorting.AddRange(surr.ReadSurrogate<SortByCollection>("Sorting", reader) ?? Enumerable.Empty<SortBy>()); return true;
				case "Subtotal":
					dynamicItem.Subtotal = ((MatrixSerializer)(object)surr).ReadContentSubtotal(reader); return true;
				case "ReportItems":
					// A dynamic header holds at most one control. For example, two textboxes
					// inside ReportItems raise ReportDefinitionException. The kept item has its
					// position cleared, since the matrix lays it out itself.
					dynamicItem.ReportItems.AddRange(surr.ReadSurrogate<ReportItemCollection>("ReportItems", reader) ?? Enumerable.Empty<ReportItem>());
					if (dynamicItem.ReportItems.Count > 1)
					{
						throw new ReportDefinitionException("The matrix DynamicRow or DynamicColumn contains multiple controls.  The matrix DynamicRow and DynamicColum must contain only one control.");
					}
					ReportObjectSerializer.ClearPosition(dynamicItem.ReportItems[0]);
					return true;
				case "Visibility":
					dynamicItem.Visibility = surr.ReadSurrogateByType<Visibility>(reader); return true;
			}
			return false;
		}

		/// <summary>
		/// Reads a static rows or columns list. rowOrColumn names the item element ("StaticRow" or
		/// "StaticColumn"), and each item is read with ReadElement into a new StaticRowColumn.
		/// </summary>
		private System.Collections.Generic.ICollection<StaticRowColumn> ReadCollectionWithinCollectionColumnGroupingStaticRowColumn(ReportXmlReader reader, string rowOrColumn)
			=> ReadCollectionItems<StaticRowColumn>(
				reader
				, new StaticRowColumnCollection()
				, XName.Get(rowOrColumn)
				, (r, s) => s.ReadElement<StaticRowColumn>(r, new StaticRowColumn(), ReadStaticRowColumnElement, null)
				, false);

		/// <summary>
		/// This is an instance method and calls this serializer's own ReadSurrogate rather than the
		/// one on surr.
		/// </summary>
		private bool ReadStaticRowColumnElement(StaticRowColumn staticItem, ReportXmlReader reader, ElementSurrogate<Matrix> surr)
		{
			switch (reader.LocalName)
			{
				case "ReportItems":
					staticItem.ReportItems.AddRange(ReadSurrogate<ReportItemCollection>("ReportItems", reader) ?? Enumerable.Empty<ReportItem>());
					if (staticItem.ReportItems.Count > 1)
					{
						throw new ReportDefinitionException("The matrix StaticRow or StaticColumn contains multiple controls.  The matrix StaticRow or StaticColum must contain only one control.");
					}
					// An empty ReportItems is allowed here; position is cleared only when exactly
					// one item was read.
					if (staticItem.ReportItems.Count == 1)
					{
						ReportObjectSerializer.ClearPosition(staticItem.ReportItems[0]);
					}
					return true;
			}
			return false;
		}

		private Corner ReadContentCorner(ReportXmlReader reader)
			=> ReadElement<Corner>(
				reader
				, new Corner()
				, ReadCornerElement
				, null);

		/// <summary>
		/// The corner keeps at most one control; more than one raises ReportDefinitionException
		/// before positions are touched.
		/// </summary>
		private static bool ReadCornerElement(Corner corner, ReportXmlReader reader, ElementSurrogate<Matrix> surr)
		{
			switch (reader.LocalName)
			{
				case "ReportItems":
					corner.ReportItems.AddRange(surr.ReadSurrogate<ReportItemCollection>("ReportItems", reader) ?? Enumerable.Empty<ReportItem>());
					if (corner.ReportItems.Count > 1)
					{
						throw new ReportDefinitionException("The matrix Corner contains multiple controls.  The matrix Corner must contain only one control.");
					}
					ReportObjectSerializer.ClearPosition(corner.ReportItems[0]);
					return true;
			}
			return false;
		}

		private static bool ReadMatrixColumnElement(MatrixColumn matrixColumn, ReportXmlReader reader, ElementSurrogate<Matrix> surr)
		{
			switch (reader.LocalName) { case "Width": matrixColumn.Width = ElementSurrogate<Matrix>.ReadLength(reader, 0, 160); return true; }
			return false;
		}

		private static bool ReadMatrixRowElement(MatrixRow matrixRow, ReportXmlReader reader, ElementSurrogate<Matrix> surr)
		{
			// Height is limited to 0–160. MatrixCells are read cell by cell with
			// ReadMatrixCellElement and appended to this row's existing cells.
			switch (reader.LocalName) { case "Height": matrixRow.Height = ElementSurrogate<Matrix>.ReadLength(reader, 0, 160); return true; case "MatrixCells": matrixRow.MatrixCells.AddRange(surr.ReadCollection<MatrixCell>(reader, new MatrixCellCollection(), XName.Get("MatrixCell"), ReadMatrixCellElement, null, false)); return true; }
			return false;
		}

		private static bool ReadMatrixCellElement(MatrixCell matrixCell, ReportXmlReader reader, ElementSurrogate<Matrix> surr)
		{
			switch (reader.LocalName)
			{
				case "ReportItems":
					// Each data cell may hold one control; a second one raises
					// ReportDefinitionException, and the remaining item's position is cleared.
					matrixCell.ReportItems.AddRange(surr.ReadSurrogate<ReportItemCollection>("ReportItems", reader) ?? Enumerable.Empty<ReportItem>());
					if (matrixCell.ReportItems.Count > 1)
					{
						throw new ReportDefinitionException("The matrix MatrixCell contains multiple controls.  The matrix MatrixCell must contain only one control.");
					}
					ReportObjectSerializer.ClearPosition(matrixCell.ReportItems[0]);
					return true;
			}
			return false;
		}

		/// <summary>
		/// Mirrors ReadColumnGroupingElement for rows: Width instead of Height, DynamicRows instead
		/// of DynamicColumns, and static items named "StaticRow".
		/// </summary>
		private static bool ReadRowGroupingElement(RowGrouping rowGrouping, ReportXmlReader reader, ElementSurrogate<Matrix> surr)
		{
			switch (reader.LocalName)
			{
				case "Width":
					rowGrouping.Width = ElementSurrogate<Matrix>.ReadLength(reader, 0, 160);
					return true;
				case "DynamicRows":
					rowGrouping.DynamicRows = ((MatrixSerializer)(object)surr).ReadContentDynamicColumnsRows(reader);
					return true;
				case "StaticRows":
					rowGrouping.StaticRows.AddRange(((MatrixSerializer)(object)surr).ReadCollectionWithinCollectionColumnGroupingStaticRowColumn(reader, "StaticRow"));
					return true;
				case "FixedHeader":
					rowGrouping.FixedHeader = ReaderExtensions.Read(reader, rowGrouping.FixedHeader);
					return true;
			}
			return false;
		}

		private Subtotal ReadContentSubtotal(ReportXmlReader reader)
			=> ReadElement<Subtotal>(
				reader
				, new Subtotal()
				, ReadSubtotalElement
				, null);

		private static bool ReadSubtotalElement(Subtotal subtotal, ReportXmlReader reader, ElementSurrogate<Matrix> surr)
		{
			switch (reader.LocalName)
			{
				case "ReportItems":
					subtotal.ReportItems.AddRange(surr.ReadSurrogate<ReportItemCollection>("ReportItems", reader) ?? Enumerable.Empty<ReportItem>());
					// The subtotal accepts exactly one TextBox. Two items fail, and so does a
					// single non-TextBox item such as an image; both raise the same exception.
					if (subtotal.ReportItems.Count > 1 || subtotal.ReportItems.Count == 1 && !(subtotal.ReportItems[0] is TextBox))
					{
						throw new ReportDefinitionException("The matrix Subtotal contains an invalid report item.  The matrix Subtotal must contain only one textbox.");
					}
					ReportObjectSerializer.ClearPosition(subtotal.ReportItems[0]);
					return true;
				case "Style": subtotal.Style = surr.ReadSurrogateByType<Style>(reader); return true;
				case "Position": subtotal.Position = ReaderExtensions.ReadEnum<SubtotalPosition>(reader, subtotal.Position, false); return true;
				case "DataElementName": subtotal.DataElementName = reader.ReadString(); return true;
				case "DataElementOutput": subtotal.DataElementOutput = ReaderExtensions.ReadEnum<DataElementOutput>(reader, subtotal.DataElementOutput, false); return true;
			}
			return false;
		}

		/// <summary>
		/// Element order here is fixed and is the order a later read sees. Each WriteElement call
		/// skips the element when any of its predicates matches, for example an empty expression or
		/// a value equal to its default.
		/// </summary>
		protected override void WriteContent(System.Xml.XmlWriter writer, Matrix matrix)
		{
			writer.WriteStartElement("Matrix");
			writer.WriteAttributeString("Name", matrix.Name);
			WriteSurrogate(matrix.Action, "Action", writer);
			ElementSurrogate<Matrix>.WriteElement<ExpressionInfo>(writer, XName.Get("Bookmark"), matrix.Bookmark, new System.Predicate<ExpressionInfo>[] { ElementSurrogate<Matrix>.IsEmptyExpression });
			ElementSurrogate<Matrix>.WriteElement<string>(writer, XName.Get("CellDataElementName"), matrix.CellDataElementName, new System.Predicate<string>[] { ElementSurrogate<Matrix>.EqualsDefault<string>(Matrix.CellDataElementNameDefault) });
			ElementSurrogate<Matrix>.WriteElement<DataElementOutput>(writer, XName.Get("CellDataElementOutput"), matrix.CellDataElementOutput, new System.Predicate<DataElementOutput>[] { ElementSurrogate<Matrix>.EqualsDefault<DataElementOutput>(DataElementOutput.Output) });
			WriteCollectionColumnGroupings(matrix.ColumnGroupings, writer);
			WriteContentCorner(matrix.Corner, writer);
			if (matrix.Custom.InnerXML.Length > 0)
			{
				WriteSurrogate(matrix.Custom, "Custom", writer);
			}
			// DataElementName is written only when it is set and differs from Name. For example, a
			// matrix named "m1" with DataElementName "m1" writes nothing here.
			if (matrix.DataElementName.Length > 0 && matrix.DataElementName != matrix.Name)
			{
				writer.WriteElementString("DataElementName", matrix.DataElementName);
			}
			if (matrix.DataElementOutput != Manager.Defaults.DataElementOutputDefault)
			{
				writer.WriteElementString("DataElementOutput", matrix.DataElementOutput.ToString());
			}
			ElementSurrogate<Matrix>.WriteElement<string>(writer, XName.Get("DataSetName"), matrix.DataSetName, new System.Predicate<string>[] { ElementSurrogate<Matrix>.IsEmptyString });
			ElementSurrogate<Matrix>.WriteElement<ExpressionInfo>(writer, XName.Get("PageName"), matrix.PageName, new System.Predicate<ExpressionInfo>[] { ElementSurrogate<Matrix>.IsEmptyExpression });
			if (matrix.Filters != null && matrix.Filters.Count > 0)
			{
				WriteSurrogate(matrix.Filters, "Filters", writer);
			}
			if (matrix.GroupsBeforeRowHeaders > 0)
			{
				writer.WriteElementString("GroupsBeforeRowHeaders", XmlConvert.ToString(matrix.GroupsBeforeRowHeaders));
			}
			// Position and size (Height, Left, Top, Width) are written only when the matrix is not
			// inside another data region. The value must also be defined and valid; Left and Top
			// are further skipped when they equal 0 twips.
			if (!ReportObjectSerializer.IsWithinDataRegion(matrix) && !matrix.Height.IsUndefined && matrix.Height.IsValid)
			{
				writer.WriteElementString("Height", (string)matrix.Height);
			}
			if (matrix.KeepTogether != Manager.Defaults.KeepTogetherDefault)
			{
				writer.WriteElementString("KeepTogether", XmlConvert.ToString(matrix.KeepTogether));
			}
			// Label is written only when it is neither null nor the empty-string expression.
			if (matrix.Label != (ExpressionInfo)null && matrix.Label != ExpressionInfo.EmptyString)
			{
				writer.WriteElementString("Label", (string)matrix.Label);
			}
			if (matrix.LayoutDirection != LayoutDirection.LTR)
			{
				// Enum names are upper-cased with the invariant culture, so LTR, the default, is
				// omitted and any other direction is written in capitals.
				writer.WriteElementString("LayoutDirection", matrix.LayoutDirection.ToString().ToUpper(System.Globalization.CultureInfo.InvariantCulture));
			}
			if (!ReportObjectSerializer.IsWithinDataRegion(matrix) && !matrix.Left.IsUndefined && matrix.Left.IsValid && matrix.Left.ToTwips() != 0f)
			{
				writer.WriteElementString("Left", (string)matrix.Left);
			}
			ElementSurrogate<Matrix>.WriteElement<string>(writer, XName.Get("LinkToChild"), matrix.LinkToChild, new System.Predicate<string>[] { ElementSurrogate<Matrix>.IsEmptyString });
			WriteCollectionMatrixColumns(matrix.MatrixColumns, writer);
			WriteCollectionMatrixRows(matrix.MatrixRows, writer);
			ElementSurrogate<Matrix>.WriteElement<ExpressionInfo>(writer, XName.Get("NoRows"), matrix.NoRows, new System.Predicate<ExpressionInfo>[] { ElementSurrogate<Matrix>.IsEmptyExpression });
			ElementSurrogate<Matrix>.WriteElement<bool>(writer, XName.Get("PageBreakAtEnd"), matrix.PageBreakAtEnd, new System.Predicate<bool>[] { ElementSurrogate<Matrix>.EqualsDefault<bool>(Manager.Defaults.PageBreakAtEndDefault) });
			ElementSurrogate<Matrix>.WriteElement<bool>(writer, XName.Get("PageBreakAtStart"), matrix.PageBreakAtStart, new System.Predicate<bool>[] { ElementSurrogate<Matrix>.EqualsDefault<bool>(Manager.Defaults.PageBreakAtStartDefault) });
			if (matrix.NewSection != Manager.Defaults.NewSectionDefault)
			{
				// Extension values are written with the "dd" prefix and the extension namespace
				// URI from the manager. This matches the namespace that ReadMatrixElement tests
				// before its extension switch.
				writer.WriteElementString("dd", "NewSection", Manager.GetNamespaceUri(GrapeCity.QuaveRen.Rdl.NamespaceUriIdentifier.RdlExtension), XmlConvert.ToString(matrix.NewSection));
			}
			if (!matrix.FixedHeight.IsUndefined && matrix.FixedHeight.IsValid)
			{
				writer.WriteElementString("dd", "FixedHeight", Manager.GetNamespaceUri(GrapeCity.QuaveRen.Rdl.NamespaceUriIdentifier.RdlExtension), (string)matrix.FixedHeight);
			}
			if (!matrix.FixedWidth.IsUndefined && matrix.FixedWidth.IsValid)
			{
				writer.WriteElementString("dd", "FixedWidth", Manager.GetNamespaceUri(GrapeCity.QuaveRen.Rdl.NamespaceUriIdentifier.RdlExtension), (string)matrix.FixedWidth);
			}
			if (!string.IsNullOrEmpty(matrix.OverflowName))
			{
				writer.WriteElementString("dd", "OverflowName", Manager.GetNamespaceUri(GrapeCity.QuaveRen.Rdl.NamespaceUriIdentifier.RdlExtension), matrix.OverflowName);
			}
			WriteCollectionRowGroupings(matrix.RowGroupings, writer);
			WriteSurrogate(matrix.Style, "Style", writer);
			ElementSurrogate<Matrix>.WriteElement<ExpressionInfo>(writer, XName.Get("ToolTip"), matrix.ToolTip, new System.Predicate<ExpressionInfo>[] { ElementSurrogate<Matrix>.IsEmptyExpression });
			if (!ReportObjectSerializer.IsWithinDataRegion(matrix) && !matrix.Top.IsUndefined && matrix.Top.IsValid && matrix.Top.ToTwips() != 0f)
			{
				writer.WriteElementString("Top", (string)matrix.Top);
			}
			WriteSurrogate(matrix.Visibility, "Visibility", writer);
			if (!ReportObjectSerializer.IsWithinDataRegion(matrix) && !matrix.Width.IsUndefined && matrix.Width.IsValid)
			{
				writer.WriteElementString("Width", (string)matrix.Width);
			}
			ElementSurrogate<Matrix>.WriteElement<int>(writer, XName.Get("ZIndex"), matrix.ZIndex, new System.Predicate<int>[] { ElementSurrogate<Matrix>.EqualsDefault<int>(Manager.Defaults.ZIndexDefault) });
			// LayerName is omitted when empty or when it equals "default" in any letter case, such
			// as "Default".
			if (!string.IsNullOrEmpty(matrix.LayerName) && !string.Equals(matrix.LayerName, "default", System.StringComparison.InvariantCultureIgnoreCase))
			{
				writer.WriteElementString("dd", "LayerName", Manager.GetNamespaceUri(GrapeCity.QuaveRen.Rdl.NamespaceUriIdentifier.RdlExtension), matrix.LayerName);
			}
			writer.WriteEndElement();
		}
		/// <summary>
		/// A corner with no report items writes nothing, so an empty Corner element never appears
		/// in the output.
		/// </summary>
		private void WriteContentCorner(Corner corner, System.Xml.XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin Corner OnWrite");
			if (corner == null || corner.ReportItems.Count == 0)
			{
				Manager.RegisterVerbose("Corner object passed in is null or empty");
				return;
			}
			writer.WriteStartElement("Corner");
			WriteSurrogate(corner.ReportItems, "ReportItems", writer);
			writer.WriteEndElement();
			Manager.RegisterVerbose("End WriteCorner");
		}
		/// <summary>
		/// Within each ColumnGrouping, FixedHeader is written only when it differs from the
		/// default, while Height is written every time. Dynamic columns come before static ones.
		/// </summary>
		private void WriteCollectionColumnGroupings(ColumnGroupingCollection columnGroupings, System.Xml.XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin WriteColumnGroupings");
			if (columnGroupings == null || columnGroupings.Count == 0)
			{
				Manager.RegisterVerbose("ColumnGroupings pass in is null or empty");
				return;
			}
			writer.WriteStartElement("ColumnGroupings");
			foreach (ColumnGrouping columnGrouping in columnGroupings)
			{
				writer.WriteStartElement("ColumnGrouping");
				if (columnGrouping.FixedHeader != Manager.Defaults.FixedHeaderDefault)
				{
					writer.WriteElementString("FixedHeader", XmlConvert.ToString(columnGrouping.FixedHeader));
				}
				WriteContentDynamicColumnsRows(columnGrouping.DynamicColumns, writer, "DynamicColumns");
				writer.WriteElementString("Height", (string)columnGrouping.Height);
				WriteCollectionStaticRowColumn(columnGrouping.StaticColumns, writer, "StaticColumns");
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
			Manager.RegisterVerbose("End WriteColumnGroupings");
		}
		private void WriteContentDynamicColumnsRows(DynamicColumnsRows dynamicItem, System.Xml.XmlWriter writer, string elementName)
		{
			Manager.RegisterVerbose("Begin WriteDynamicColumnsRows");
			// A dynamic header with no report items is dropped entirely, including its Grouping,
			// Sorting, Subtotal and Visibility.
			if (dynamicItem == null || dynamicItem.ReportItems == null || dynamicItem.ReportItems.Count == 0)
			{
				Manager.RegisterVerbose(elementName + " object passed in is null or empty");
				return;
			}
			writer.WriteStartElement(elementName);
			WriteSurrogate(dynamicItem.Grouping, "Grouping", writer);
			WriteSurrogate(dynamicItem.Sorting, "Sorting", writer);
			WriteContentSubtotal(dynamicItem.Subtotal, writer);
			WriteSurrogate(dynamicItem.ReportItems, "ReportItems", writer);
			WriteSurrogate(dynamicItem.Visibility, "Visibility", writer);
			writer.WriteEndElement();
			Manager.RegisterVerbose("End WriteDynamicColumnsRows");
		}
		/// <summary>
		/// elementName selects the item tag: "StaticRows" yields "StaticRow" items and any other
		/// value yields "StaticColumn" items.
		/// </summary>
		private void WriteCollectionStaticRowColumn(StaticRowColumnCollection staticItems, System.Xml.XmlWriter writer, string elementName)
		{
			Manager.RegisterVerbose("Begin WriteStaticRowColumns");
			if (staticItems == null || staticItems.Count == 0)
			{
				Manager.RegisterVerbose(elementName + " pass in is null or empty");
				return;
			}
			writer.WriteStartElement(elementName);
			foreach (StaticRowColumn staticItem in staticItems)
			{
				writer.WriteStartElement(elementName == "StaticRows" ? "StaticRow" : "StaticColumn");
				WriteSurrogate(staticItem.ReportItems, "ReportItems", writer);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
			Manager.RegisterVerbose("End WriteStaticRowsColumns");
		}
		private void WriteContentSubtotal(Subtotal subtotal, System.Xml.XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin WriteSubtotal");
			// A subtotal with no report items writes nothing. Position, DataElementName and
			// DataElementOutput are skipped when they equal After, "Total" and NoOutput
			// respectively.
			if (subtotal == null || subtotal.ReportItems == null || subtotal.ReportItems.Count == 0)
			{
				Manager.RegisterVerbose("Subtotal object passed in is null or empty");
				return;
			}
			writer.WriteStartElement("Subtotal");
			ElementSurrogate<Matrix>.WriteElement<SubtotalPosition>(writer, XName.Get("Position"), subtotal.Position, new System.Predicate<SubtotalPosition>[] { ElementSurrogate<Matrix>.EqualsDefault<SubtotalPosition>(SubtotalPosition.After) });
			ElementSurrogate<Matrix>.WriteElement<string>(writer, XName.Get("DataElementName"), subtotal.DataElementName, new System.Predicate<string>[] { ElementSurrogate<Matrix>.EqualsDefault<string>("Total") });
			ElementSurrogate<Matrix>.WriteElement<DataElementOutput>(writer, XName.Get("DataElementOutput"), subtotal.DataElementOutput, new System.Predicate<DataElementOutput>[] { ElementSurrogate<Matrix>.EqualsDefault<DataElementOutput>(DataElementOutput.NoOutput) });
			WriteSurrogate(subtotal.Style, "Style", writer);
			WriteSurrogate(subtotal.ReportItems, "ReportItems", writer);
			writer.WriteEndElement();
			Manager.RegisterVerbose("End WriteSubtotal");
		}
		private void WriteCollectionMatrixColumns(MatrixColumnCollection matrixColumns, System.Xml.XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin WriteMatrixColumns");
			if (matrixColumns == null || matrixColumns.Count == 0)
			{
				Manager.RegisterVerbose("MatrixColumns object pass in is null or empty");
				return;
			}
			writer.WriteStartElement("MatrixColumns");
			foreach (MatrixColumn matrixColumn in matrixColumns)
			{
				writer.WriteStartElement("MatrixColumn");
				// Width is written for every column without a defined or valid check.
				writer.WriteElementString("Width", (string)matrixColumn.Width);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
			Manager.RegisterVerbose("End WriteMatrixColumns");
		}
		private void WriteCollectionMatrixRows(MatrixRowCollection matrixRows, System.Xml.XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin WriteMatrixRows");
			if (matrixRows == null || matrixRows.Count == 0)
			{
				Manager.RegisterVerbose("MatrixRows object pass in is null or empty");
				return;
			}
			writer.WriteStartElement("MatrixRows");
			foreach (MatrixRow matrixRow in matrixRows)
			{
				writer.WriteStartElement("MatrixRow");
				// Height is written for every row, and its cells follow in the same MatrixRow
				// element.
				writer.WriteElementString("Height", (string)matrixRow.Height);
				WriteCollectionMatrixCells(matrixRow.MatrixCells, writer);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
			Manager.RegisterVerbose("End WriteMatrixRows");
		}
		private void WriteCollectionMatrixCells(MatrixCellCollection matrixCells, System.Xml.XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin WriteMatrixCells");
			if (matrixCells == null || matrixCells.Count == 0)
			{
				Manager.RegisterVerbose("MatrixCells object pass in is null or empty");
				return;
			}
			// If no cell in this row has controls, the whole MatrixCells element for this row is
			// omitted.
			if (matrixCells.Cast<MatrixCell>().All(c => c.ReportItems == null
				|| c.ReportItems.Count == 0))
			{
				Manager.RegisterVerbose("MatixCells ReportItems are empty");
				return;
			}
			writer.WriteStartElement("MatrixCells");
			// Once at least one cell has controls, every cell is written, with empty ones as bare
			// MatrixCell elements. This keeps each cell's position in the row. For example, three
			// cells where only the second has a textbox give three MatrixCell elements, and only
			// the middle one has content.
			foreach (MatrixCell matrixCell in matrixCells)
			{
				writer.WriteStartElement("MatrixCell");
				if (matrixCell.ReportItems != null && matrixCell.ReportItems.Count > 0)
				{
					WriteSurrogate(matrixCell.ReportItems, "ReportItems", writer);
				}
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
			Manager.RegisterVerbose("End WriteMatrixCells");
		}
		private void WriteCollectionRowGroupings(RowGroupingCollection rowGroupings, System.Xml.XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin WriteRowGroupings");
			if (rowGroupings == null || rowGroupings.Count == 0)
			{
				Manager.RegisterVerbose("RowGroupings object pass in is null or empty");
				return;
			}
			writer.WriteStartElement("RowGroupings");
			foreach (RowGrouping rowGrouping in rowGroupings)
			{
				writer.WriteStartElement("RowGrouping");
				// Each RowGrouping follows the ColumnGrouping layout: optional FixedHeader,
				// dynamic rows, Width always written, then static rows.
				if (rowGrouping.FixedHeader != Manager.Defaults.FixedHeaderDefault)
				{
					writer.WriteElementString("FixedHeader", XmlConvert.ToString(rowGrouping.FixedHeader));
				}
				WriteContentDynamicColumnsRows(rowGrouping.DynamicRows, writer, "DynamicRows");
				writer.WriteElementString("Width", (string)rowGrouping.Width);
				WriteCollectionStaticRowColumn(rowGrouping.StaticRows, writer, "StaticRows");
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
			Manager.RegisterVerbose("End WriteRowGroupings");
		}
	}
}
