/*
 * Converts a Matrix report item to and from its RDL XML form. On reading, ReadProperties hands
 * each child element to TryReadContents, which tries the elements every report item shares, then
 * the extension-namespace elements, then the matrix-specific ones. Nested parts (groupings,
 * dynamic and static members, corner, rows, cells, subtotals) are read by callbacks given to
 * ReadCollection or ReadCustom; each returns true only when it consumed the element. Several
 * callbacks cast the serializer argument back to MatrixSerializer to reach instance helpers. On
 * writing, WriteProperties emits children in a fixed order and skips values that are empty or
 * equal a default.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Globalization;
using System.Xml;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Tools;
using NamespaceUriIdentifier = GrapeCity.QuaveRen.Rdl.NamespaceUriIdentifier;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	/// <summary>
	/// Reads and writes the RDL representation of a Matrix report item.
	/// </summary>
	sealed class MatrixSerializer : ReportItemSurrogate<Matrix>
	{
		/// <summary>
		/// Passes the shared context and the element name "Matrix" to the base surrogate.
		/// </summary>
		public MatrixSerializer(SerializationContext manager)
			: base(manager, "Matrix")
		{
		}

		/// <summary>
		/// Child elements go to TryReadContents and the Name attribute is read by the delegate;
		/// both write into the same matrix instance.
		/// </summary>
		protected override void ReadProperties(XmlElementReader reader, Matrix matrix)
		{
			ReadCustom(reader, matrix, TryReadContents,
				delegate(Matrix m, XmlElementReader r) { m.Name = r.GetAttribute("Name"); });
		}

		/// <summary>
		/// Returns true when the current element was consumed and false so the caller can handle an
		/// unknown element. Common report-item elements are tried first, so those names never reach
		/// the matrix-specific switches below.
		/// </summary>
		static bool TryReadContents(Matrix matrix, XmlElementReader reader, ElementSerializer<Matrix> surr)
		{
			if (ReportItemSurrogate<Matrix>.TryReadReportItemElement(reader, matrix, surr))
				return true;

			// Elements in the extension namespace are matched only against the extension names
			// here. Any other local name in that namespace returns false and never falls through
			// to the standard switch.
			if (surr.Context.IsDDRdlExtensionNamespace(reader.NamespaceURI))
			{
				switch (reader.LocalName)
				{
					case "NewSection":
						matrix.NewSection = EnumReader.Read(reader, matrix.NewSection); return true;
						
					case "FixedHeight":
						// The text is parsed as a length and checked against the bounds 0 and 160
						// given to ValidateLength, under the label FixedHeight.
						matrix.FixedHeight = ValueValidator.ValidateLength(reader.ReadString(), "FixedHeight", 0f, 160f);
						return true;

					case "FixedWidth":
						matrix.FixedWidth = ValueValidator.ValidateLength(reader.ReadString(), "FixedWidth", 0f, 160f);
						return true;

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
					matrix.Action = surr.ReadValueType<PageReportModel.Action>(reader);
					return true;

				case "CellDataElementName":
					matrix.CellDataElementName = reader.ReadString();
					return true;

				case "CellDataElementOutput":
					matrix.CellDataElementOutput = EnumReader.ReadEnum<DataElementOutput>(reader,
						matrix.CellDataElementOutput, false);
					return true;

				case "ColumnGroupings":
					// ReadColumnGroupings is an instance method, so this needs surr to be a
					// MatrixSerializer. Results are appended, so a repeated ColumnGroupings
					// element adds to the existing list instead of replacing it.
					matrix.ColumnGroupings.AddRange((surr as MatrixSerializer).ReadColumnGroupings(reader));
					return true;

				case "Corner":
					matrix.Corner = (surr as MatrixSerializer).ReadCorner(reader);
					return true;

				case "DataSetName":
					matrix.DataSetName = reader.ReadString();
					return true;

				case "PageName":
					matrix.PageName = ExpressionInfo.Parse(reader.ReadString());
					return true;

				case "Filters":
					// A null from ReadReferenceType becomes an empty sequence, so AddRange then
					// adds nothing instead of receiving null.
					matrix.Filters.AddRange(surr.ReadReferenceType<IList<Filter>>("Filters", reader) ?? Enumerable.Empty<Filter>());
					return true;

				case "GroupsBeforeRowHeaders":
					// Accepts only values from 0 to int.MaxValue, so a negative count is rejected
					// by the restricted reader.
					matrix.GroupsBeforeRowHeaders = ElementSerializer<Matrix>.ReadRestrictedInt32(reader, 0, int.MaxValue);
					return true;

				case "KeepTogether":
					matrix.KeepTogether = EnumReader.Read(reader, matrix.KeepTogether);
					return true;

				case "LayoutDirection":
					matrix.LayoutDirection = EnumReader.ReadEnum<LayoutDirection>(reader, matrix.LayoutDirection,
						true);
					return true;

				case "LinkToChild":
					matrix.LinkToChild = reader.ReadString();
					return true;

				case "MatrixColumns":
					// Each MatrixColumn is read into a fresh collection by
					// ReadMatrixColumnContents, then appended to the matrix's columns.
					matrix.MatrixColumns.AddRange(surr.ReadCollection(reader, new MatrixColumnCollection(), "MatrixColumn",
						ReadMatrixColumnContents, null, false));
					return true;

				case "MatrixRows":
					// Each MatrixRow and its cells are read through ReadMatrixRowContents and
					// appended in document order.
					matrix.MatrixRows.AddRange(surr.ReadCollection(reader, new MatrixRowCollection(), "MatrixRow",
						ReadMatrixRowContents, null, false));
					return true;

				case "NoRows":
					matrix.NoRows = ElementSerializer<Matrix>.ReadExpressionInfo(reader);
					return true;

				case "PageBreakAtEnd":
					matrix.PageBreakAtEnd = EnumReader.Read(reader, matrix.PageBreakAtEnd);
					return true;

				case "PageBreakAtStart":
					matrix.PageBreakAtStart = EnumReader.Read(reader, matrix.PageBreakAtStart);
					return true;

				case "RowGroupings":
					// Row groupings are read inline here, unlike column groupings, which go
					// through the instance helper ReadColumnGroupings.
					matrix.RowGroupings.AddRange(surr.ReadCollection(reader, new RowGroupingCollection(), "RowGrouping",
						ReadRowGroupingContents, null, false));
					return true;
			}
			return false;
		}

		/// <summary>
		/// Reads each ColumnGrouping child through ReadColumnGroupingContents into a new
		/// collection, which the caller appends to the matrix.
		/// </summary>
		ICollection<ColumnGrouping> ReadColumnGroupings(XmlElementReader reader)
		{
			return ReadCollection(reader, new ColumnGroupingCollection(), "ColumnGrouping",
				ReadColumnGroupingContents, null, false);
		}

		/// <summary>
		/// Handles one child of a ColumnGrouping. Dynamic and static members go through instance
		/// helpers, so surr must be a MatrixSerializer.
		/// </summary>
		private static bool ReadColumnGroupingContents(ColumnGrouping columnGrouping, XmlElementReader reader, ElementSerializer<Matrix> surr)
		{
			switch (reader.LocalName)
			{
				case "FixedHeader":
					columnGrouping.FixedHeader = EnumReader.Read(reader, columnGrouping.FixedHeader);
					return true;

				case "Height":
					// Height must lie between 0 and 160 as checked by the restricted length
					// reader.
					columnGrouping.Height = ElementSerializer<Matrix>.ReadRestrictedLengthWithValidate(reader, 0, 160);
					return true;

				case "DynamicColumns":
					columnGrouping.DynamicColumns = (surr as MatrixSerializer).ReadDynamicColumns(reader);
					return true;

				case "StaticColumns":
					columnGrouping.StaticColumns.AddRange((surr as MatrixSerializer).ReadStaticRowColumns(reader, "StaticColumn"));
					return true;
			}
			return false;
		}

		/// <summary>
		/// Used for both DynamicColumns and DynamicRows, since the two share the DynamicColumnsRows
		/// type. The callback fills one new instance element by element.
		/// </summary>
		DynamicColumnsRows ReadDynamicColumns(XmlElementReader reader)
		{
			return ReadCustom(reader, new DynamicColumnsRows(), delegate(DynamicColumnsRows dynamicItem, XmlElementReader r, ElementSerializer<Matrix> s)
			{
				switch(r.LocalName) {
					// "Grouping" and "Group" both set the same property, so if both appear the
					// later one wins.
					case "Grouping":
						dynamicItem.Grouping = s.ReadValueType<Grouping>(r);
						return true;

					case "Group":
						dynamicItem.Grouping = s.ReadValueType<Grouping>(r);
						return true;

					case "Sorting":
						// Sort entries are appended; a missing collection counts as empty.
						dynamicItem.Sorting.AddRange(s.ReadReferenceType<SortByCollection>("Sorting", r) ?? Enumerable.Empty<SortBy>());
						return true;

					case "Subtotal":
						// The subtotal reader is an instance method, so the cast needs s to be a
						// MatrixSerializer.
						dynamicItem.Subtotal = (s as MatrixSerializer).ReadSubtotal(r);
						return true;
					
					case "ReportItems":
						dynamicItem.ReportItems.AddRange(s.ReadReferenceType<ReportItemCollection>("ReportItems", r) ?? Enumerable.Empty<ReportItem>());
						// A dynamic member may hold at most one control; a second one throws while
						// the element is read.
						if (dynamicItem.ReportItems.Count > 1)
							throw new ReportDefinitionException(
								"The matrix DynamicRow or DynamicColumn contains multiple controls.  The matrix DynamicRow and DynamicColum must contain only one control.");
						// Make sure we set the correct parent.
						SetParent(dynamicItem.ReportItems[0]);
						return true;

					case "Visibility":
						dynamicItem.Visibility = s.ReadValueType<Visibility>(r);
						return true;
				}
				return false;
			}, null);

		}

		/// <summary>
		/// rowOrColumn is the name of each child entry, "StaticColumn" or "StaticRow". Each entry
		/// is read into a new StaticRowColumn through TryReadStaticRowColumnContents.
		/// </summary>
		ICollection<StaticRowColumn> ReadStaticRowColumns(XmlElementReader reader, string rowOrColumn)
		{
			return ReadCollection(reader, new StaticRowColumnCollection(), rowOrColumn, delegate(XmlElementReader r, ElementSerializer<Matrix> s)
				{
					return s.ReadCustom(r, new StaticRowColumn(), TryReadStaticRowColumnContents, null);
				}, false);
		}


		/// <summary>
		/// An instance method, so it reads ReportItems through this serializer and ignores the surr
		/// argument. Only ReportItems is recognized; any other child returns false.
		/// </summary>
		private bool TryReadStaticRowColumnContents(StaticRowColumn staticItem, XmlElementReader reader, ElementSerializer<Matrix> surr)
		{
			if (reader.LocalName == "ReportItems")
			{
				staticItem.ReportItems.AddRange(ReadReferenceType<ReportItemCollection>("ReportItems", reader) ?? Enumerable.Empty<ReportItem>());
				// A static member may hold at most one control; more than one throws.
				if (staticItem.ReportItems.Count > 1)
					throw new ReportDefinitionException(
						"The matrix StaticRow or StaticColumn contains multiple controls.  The matrix StaticRow or StaticColum must contain only one control.");
				// Make sure we set the correct parent.
				SetParent(staticItem.ReportItems[0]);
				return true;
			}
			return false;

		}

		/// <summary>
		/// Reads a Corner into a new instance; only its ReportItems child is recognized.
		/// </summary>
		Corner ReadCorner(XmlElementReader reader)
		{
			return ReadCustom(reader, new Corner(), TryReadCornerContents, null);
		}

		/// <summary>
		/// Accepts a single control in the corner and throws when more are present.
		/// </summary>
		static bool TryReadCornerContents(Corner corner, XmlElementReader reader, ElementSerializer<Matrix> surr)
		{
			if (reader.LocalName == "ReportItems")
			{
				corner.ReportItems.AddRange(surr.ReadReferenceType<ReportItemCollection>("ReportItems", reader) ?? Enumerable.Empty<ReportItem>());
				if (corner.ReportItems.Count > 1)
					throw new ReportDefinitionException("The matrix Corner contains multiple controls.  The matrix Corner must contain only one control.");
				// Make sure we set the correct parent.
				SetParent(corner.ReportItems[0]);
				return true;
			}
			return false;
		}

		/// <summary>
		/// A MatrixColumn recognizes only Width, limited to the 0 to 160 range.
		/// </summary>
		static bool ReadMatrixColumnContents(MatrixColumn matrixColumn, XmlElementReader reader, ElementSerializer<Matrix> surr)
		{
			if (reader.LocalName == "Width")
			{
				matrixColumn.Width = ElementSerializer<Matrix>.ReadRestrictedLengthWithValidate(reader,0,160);
				return true;
			}
			return false;
		}

		/// <summary>
		/// A MatrixRow holds a Height in the 0 to 160 range and a MatrixCells list read through
		/// ReadMatrixCellContents.
		/// </summary>
		static bool ReadMatrixRowContents(MatrixRow matrixRow, XmlElementReader reader, ElementSerializer<Matrix> surr)
		{
			switch (reader.LocalName)
			{
				case "Height":
					matrixRow.Height = ElementSerializer<Matrix>.ReadRestrictedLengthWithValidate(reader, 0, 160);
					return true;

				case "MatrixCells":
					matrixRow.MatrixCells.AddRange(surr.ReadCollection(reader, new MatrixCellCollection(), "MatrixCell", ReadMatrixCellContents, null, false));
					return true;
			}
			return false;
		}

		/// <summary>
		/// Each cell may hold one control at most; more than one throws.
		/// </summary>
		static bool ReadMatrixCellContents(MatrixCell matrixCell, XmlElementReader reader, ElementSerializer<Matrix> surr)
		{
			if (reader.LocalName == "ReportItems")
			{
				matrixCell.ReportItems.AddRange(surr.ReadReferenceType<ReportItemCollection>("ReportItems", reader) ?? Enumerable.Empty<ReportItem>());
				if (matrixCell.ReportItems.Count > 1)
					throw new ReportDefinitionException(
						"The matrix MatrixCell contains multiple controls.  The matrix MatrixCell must contain only one control.");
				// Make sure we set the correct parent.
				SetParent(matrixCell.ReportItems[0]);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Mirrors ReadColumnGroupingContents with Width in place of Height and rows in place of
		/// columns.
		/// </summary>
		static bool ReadRowGroupingContents(RowGrouping rowGrouping, XmlElementReader reader, ElementSerializer<Matrix> surr)
		{
			switch (reader.LocalName)
			{
				case "FixedHeader":
					rowGrouping.FixedHeader = EnumReader.Read(reader, rowGrouping.FixedHeader);
					return true;

				case "Width":
					rowGrouping.Width = ElementSerializer<Matrix>.ReadRestrictedLengthWithValidate(reader, 0, 160);
					return true;

				case "DynamicRows":
					// Dynamic rows use the same reader as dynamic columns, so the Grouping/Group,
					// Sorting, Subtotal, ReportItems and Visibility rules apply equally.
					rowGrouping.DynamicRows = (surr as MatrixSerializer).ReadDynamicColumns(reader);
					return true;

				case "StaticRows":
					rowGrouping.StaticRows.AddRange((surr as MatrixSerializer).ReadStaticRowColumns(reader, "StaticRow"));
					return true;
			}
			return false;
		}

		/// <summary>
		/// Reads a Subtotal into a new instance. Unknown children return false to the caller.
		/// </summary>
		Subtotal ReadSubtotal(XmlElementReader reader)
		{
			return ReadCustom(reader, new Subtotal(), delegate(Subtotal subtotal, XmlElementReader r, ElementSerializer<Matrix> s)
			{
				switch (r.LocalName)
				{
					case "Position":
						subtotal.Position = EnumReader.ReadEnum<SubtotalPosition>(r, subtotal.Position, false);
						return true;

					case "Style":
						subtotal.Style = s.ReadValueType<Style>(r);
						return true;

					case "DataElementName":
						subtotal.DataElementName = r.ReadString();
						return true;

					case "DataElementOutput":
						subtotal.DataElementOutput = EnumReader.ReadEnum<DataElementOutput>(r, subtotal.DataElementOutput, false);
						return true;

					case "ReportItems":
						subtotal.ReportItems.AddRange(s.ReadReferenceType<ReportItemCollection>("ReportItems", r) ?? Enumerable.Empty<ReportItem>());
						// When present, the subtotal content must be exactly one TextBox: two
						// items, or one item of another type, throws.
						if ((subtotal.ReportItems.Count > 1) ||
							((subtotal.ReportItems.Count == 1) && !(subtotal.ReportItems[0] is TextBox)))
							throw new ReportDefinitionException(
								"The matrix Subtotal contains an invalid report item.  The matrix Subtotal must contain only one textbox.");
						// Make sure we set the correct parent.
						SetParent(subtotal.ReportItems[0]);
						return true;
				}
				return false;
			}, null);


		}

		#region Writing the RDL element

		/// <summary>
		/// Children are written in a fixed order, and most are written only when they differ from a
		/// default or are non-empty, so a default-valued property leaves no element.
		/// </summary>
		protected override void WriteProperties(
			System.Xml.XmlWriter writer,
			Matrix matrix)
		{
			writer.WriteStartElement("Matrix");
			{
				writer.WriteAttributeString("Name", matrix.Name);

				Write(matrix.Action, "Action", writer);

				// WriteValue takes a predicate that decides when to skip the value, here a null or
				// empty expression.
				ElementSerializer<Matrix>.WriteValue(writer, "Bookmark", matrix.Bookmark, ElementSerializer<Matrix>.IsNullOrEmptyExpression);

				ElementSerializer<Matrix>.WriteValue(writer, "CellDataElementName", matrix.CellDataElementName, ElementSerializer<Matrix>.DefaultIs(Matrix.CellDataElementNameDefault));

				ElementSerializer<Matrix>.WriteValue(writer, "CellDataElementOutput", matrix.CellDataElementOutput, ElementSerializer<Matrix>.DefaultIs(DataElementOutput.Output));

				WriteColumnGroupings(matrix.ColumnGroupings, writer);

				WriteCorner(matrix.Corner, writer);

				if (matrix.Custom.InnerXML.Length > 0)
					Write(matrix.Custom, "Custom", writer);

				// A DataElementName equal to the matrix Name is omitted, as is an empty one.
				if (matrix.DataElementName.Length > 0 && matrix.DataElementName != matrix.Name)
					writer.WriteElementString("DataElementName", matrix.DataElementName);

				if (matrix.DataElementOutput != Context.Defaults.DataElementOutputDefault)
					writer.WriteElementString("DataElementOutput", matrix.DataElementOutput.ToString());

				ElementSerializer<Matrix>.WriteValue(writer, "DataSetName", matrix.DataSetName,
					ElementSerializer<Matrix>.IsNullOrEmptyString);

				ElementSerializer<Matrix>.WriteValue(writer, "PageName", matrix.PageName, ElementSerializer<Matrix>.IsNullOrEmptyExpression);

				if (matrix.Filters != null && matrix.Filters.Count > 0)
					Write(matrix.Filters, "Filters", writer);

				if (matrix.GroupsBeforeRowHeaders > 0)
					writer.WriteElementString("GroupsBeforeRowHeaders", XmlConvert.ToString(matrix.GroupsBeforeRowHeaders));

				// Geometry is written only when the layout is not implicit and the length is both
				// defined and valid.
				if (!ElementSerializerBase.IsLayoutImplicit(matrix))
					if (!matrix.Height.IsUndefined)
						if (matrix.Height.IsValid)
							writer.WriteElementString("Height", (string)matrix.Height);

				if (matrix.KeepTogether != Context.Defaults.KeepTogetherDefault)
					writer.WriteElementString("KeepTogether", XmlConvert.ToString(matrix.KeepTogether));

				// Label is skipped when null or equal to the empty expression.
				if (matrix.Label != null && matrix.Label != ExpressionInfo.EmptyString)
					writer.WriteElementString("Label", (string)matrix.Label);

				// Written only when not the enum's default value, as the member name upper-cased
				// with the invariant culture.
				if (matrix.LayoutDirection != default(LayoutDirection))
					writer.WriteElementString("LayoutDirection",
						matrix.LayoutDirection.ToString().ToUpper(CultureInfo.InvariantCulture));

				// Unlike Height and Width, Left is also skipped when it converts to 0 twips; Top
				// below follows the same rule.
				if (!ElementSerializerBase.IsLayoutImplicit(matrix))
					if (!matrix.Left.IsUndefined)
						if (matrix.Left.IsValid)
							if (matrix.Left.ToTwips() != 0f)
								writer.WriteElementString("Left", (string)matrix.Left);

				ElementSerializer<Matrix>.WriteValue(writer, "LinkToChild", matrix.LinkToChild, ElementSerializer<Matrix>.IsNullOrEmptyString);

				WriteMatrixColumns(matrix.MatrixColumns, writer);

				WriteMatrixRows(matrix.MatrixRows, writer);

				ElementSerializer<Matrix>.WriteValue(writer, "NoRows", matrix.NoRows, ElementSerializer<Matrix>.IsNullOrEmptyExpression);

				ElementSerializer<Matrix>.WriteValue(writer, "PageBreakAtEnd", matrix.PageBreakAtEnd, ElementSerializer<Matrix>.DefaultIs(Context.Defaults.PageBreakAtEndDefault));

				ElementSerializer<Matrix>.WriteValue(writer, "PageBreakAtStart", matrix.PageBreakAtStart, ElementSerializer<Matrix>.DefaultIs(Context.Defaults.PageBreakAtStartDefault));

				// Extension properties are written with the "dd" prefix in the RDL extension
				// namespace URI taken from the context.
				if (matrix.NewSection != Context.Defaults.NewSectionDefault)
					writer.WriteElementString("dd", "NewSection", Context.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), XmlConvert.ToString(matrix.NewSection));

				if (!matrix.FixedHeight.IsUndefined)
					if (matrix.FixedHeight.IsValid)
						writer.WriteElementString("dd", "FixedHeight", Context.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), (string)matrix.FixedHeight);

				if (!matrix.FixedWidth.IsUndefined)
					if (matrix.FixedWidth.IsValid)
						writer.WriteElementString("dd", "FixedWidth", Context.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), (string)matrix.FixedWidth);

				if (!string.IsNullOrEmpty(matrix.OverflowName))
					writer.WriteElementString("dd", "OverflowName", Context.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), matrix.OverflowName);

				WriteRowGroupings(matrix.RowGroupings, writer);

				Write(matrix.Style, "Style", writer);

				ElementSerializer<Matrix>.WriteValue(writer, "ToolTip", matrix.ToolTip, ElementSerializer<Matrix>.IsNullOrEmptyExpression);

				if (!ElementSerializerBase.IsLayoutImplicit(matrix))
					if (!matrix.Top.IsUndefined)
						if (matrix.Top.IsValid)
							if (matrix.Top.ToTwips() != 0f)
								writer.WriteElementString("Top", (string)matrix.Top);

				Write(matrix.Visibility, "Visibility", writer);

				if (!ElementSerializerBase.IsLayoutImplicit(matrix))
					if (!matrix.Width.IsUndefined)
						if (matrix.Width.IsValid)
							writer.WriteElementString("Width", (string)matrix.Width);

				ElementSerializer<Matrix>.WriteValue(writer, "ZIndex", matrix.ZIndex, ElementSerializer<Matrix>.DefaultIs(Context.Defaults.ZIndexDefault));

				// LayerName is omitted when empty or equal to "default" in any letter case, so
				// "Default" is not written either.
				if (!string.IsNullOrEmpty(matrix.LayerName) && !matrix.LayerName.Equals("default", StringComparison.InvariantCultureIgnoreCase))
					writer.WriteElementString("dd", "LayerName", Context.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), matrix.LayerName);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes a Corner only when it exists and holds report items. The early return skips the
		/// closing verbose message.
		/// </summary>
		void WriteCorner(Corner corner, System.Xml.XmlWriter writer)
		{
			Context.RegisterVerbose("Begin Corner OnWrite");
			if ((corner != null) && (corner.ReportItems.Count > 0))
			{
				writer.WriteStartElement("Corner");
				Write(corner.ReportItems, "ReportItems", writer);
				writer.WriteEndElement();
			}
			else
			{
				Context.RegisterVerbose("Corner object passed in is null or empty");
				return;
			}
			Context.RegisterVerbose("End WriteCorner");
		}

		/// <summary>
		/// Writes nothing when the list is null or empty. Inside each grouping the order is
		/// FixedHeader, DynamicColumns, Height, StaticColumns; Height is always written, while
		/// FixedHeader appears only when it differs from the context default.
		/// </summary>
		void WriteColumnGroupings(ColumnGroupingCollection columnGroupings, System.Xml.XmlWriter writer)
		{
			Context.RegisterVerbose("Begin WriteColumnGroupings");
			if ((columnGroupings != null) && (columnGroupings.Count > 0))
			{
				writer.WriteStartElement("ColumnGroupings");
				foreach (ColumnGrouping cGrouping in columnGroupings)
				{
					writer.WriteStartElement("ColumnGrouping");
					if (cGrouping.FixedHeader != Context.Defaults.FixedHeaderDefault)
						writer.WriteElementString("FixedHeader", XmlConvert.ToString(cGrouping.FixedHeader));
					WriteDynamicColumns(cGrouping.DynamicColumns, writer, "DynamicColumns");
					writer.WriteElementString("Height", (string)cGrouping.Height);
					WriteStaticRowColumns(cGrouping.StaticColumns, writer, "StaticColumns");
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}
			else
			{
				Context.RegisterVerbose("ColumnGroupings pass in is null or empty");
				return;
			}

			Context.RegisterVerbose("End WriteColumnGroupings");
		}

		/// <summary>
		/// Shared by rows and columns; elementName picks the wrapper. The whole member is omitted
		/// when it has no report items, even if Grouping or Sorting are set.
		/// </summary>
		void WriteDynamicColumns(DynamicColumnsRows dynamicItem, System.Xml.XmlWriter writer, string elementName)
		{
			Context.RegisterVerbose("Begin WriteDynamicColumnsRows");
			if ((dynamicItem != null) && (dynamicItem.ReportItems != null) && (dynamicItem.ReportItems.Count > 0))
			{
				writer.WriteStartElement(elementName);
				Write(dynamicItem.Grouping, "Grouping", writer);
				Write(dynamicItem.Sorting, "Sorting", writer);
				WriteSubtotal(dynamicItem.Subtotal, writer);
				Write(dynamicItem.ReportItems, "ReportItems", writer);
				Write(dynamicItem.Visibility, "Visibility", writer);
				writer.WriteEndElement();
			}
			else
			{
				Context.RegisterVerbose(string.Concat(elementName, " object passed in is null or empty"));
				return;
			}

			Context.RegisterVerbose("End WriteDynamicColumnsRows");
		}

		void WriteStaticRowColumns(StaticRowColumnCollection staticItems, System.Xml.XmlWriter writer, string elementName)
		{
			Context.RegisterVerbose("Begin WriteStaticRowColumns");
			if ((staticItems != null) && (staticItems.Count > 0))
			{
				writer.WriteStartElement(elementName);
				foreach (StaticRowColumn sRowColumn in staticItems)
				{
					// The child name comes from the wrapper: "StaticRows" gives "StaticRow", any
					// other name gives "StaticColumn".
					writer.WriteStartElement((elementName == "StaticRows") ? "StaticRow" : "StaticColumn");
					Write(sRowColumn.ReportItems, "ReportItems", writer);
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}
			else
			{
				Context.RegisterVerbose(elementName + " pass in is null or empty");
				return;
			}

			Context.RegisterVerbose("End WriteStaticRowsColumns");
		}

		/// <summary>
		/// A subtotal without report items is not written. Position After, DataElementName "Total"
		/// and DataElementOutput NoOutput are treated as defaults and omitted.
		/// </summary>
		void WriteSubtotal(Subtotal subtotal, System.Xml.XmlWriter writer)
		{
			Context.RegisterVerbose("Begin WriteSubtotal");
			if ((subtotal != null) && (subtotal.ReportItems != null) && (subtotal.ReportItems.Count > 0))
			{
				writer.WriteStartElement("Subtotal");
				ElementSerializer<Matrix>.WriteValue(writer, "Position", subtotal.Position, ElementSerializer<Matrix>.DefaultIs(SubtotalPosition.After));
				ElementSerializer<Matrix>.WriteValue(writer, "DataElementName", subtotal.DataElementName, ElementSerializer<Matrix>.DefaultIs("Total"));
				ElementSerializer<Matrix>.WriteValue(writer, "DataElementOutput", subtotal.DataElementOutput, ElementSerializer<Matrix>.DefaultIs(DataElementOutput.NoOutput));
				Write(subtotal.Style, "Style", writer);
				Write(subtotal.ReportItems, "ReportItems", writer);
				writer.WriteEndElement();
			}
			else
			{
				Context.RegisterVerbose("Subtotal object passed in is null or empty");
				return;
			}
			Context.RegisterVerbose("End WriteSubtotal");
		}

		/// <summary>
		/// Each column writes its Width unconditionally, with no check that the length is defined
		/// or valid.
		/// </summary>
		void WriteMatrixColumns(MatrixColumnCollection matrixColumns, System.Xml.XmlWriter writer)
		{
			Context.RegisterVerbose("Begin WriteMatrixColumns");
			if ((matrixColumns != null) && (matrixColumns.Count > 0))
			{
				writer.WriteStartElement("MatrixColumns");
				foreach (MatrixColumn mColumn in matrixColumns)
				{
					writer.WriteStartElement("MatrixColumn");
					writer.WriteElementString("Width", (string)mColumn.Width);
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}
			else
			{
				Context.RegisterVerbose("MatrixColumns object pass in is null or empty");
				return;
			}
			Context.RegisterVerbose("End WriteMatrixColumns");
		}

		/// <summary>
		/// Each row writes its Height, then its cells through WriteMatrixCells.
		/// </summary>
		void WriteMatrixRows(MatrixRowCollection matrixRows, System.Xml.XmlWriter writer)
		{
			Context.RegisterVerbose("Begin WriteMatrixRows");
			if ((matrixRows != null) && (matrixRows.Count > 0))
			{
				writer.WriteStartElement("MatrixRows");
				foreach (MatrixRow mRow in matrixRows)
				{
					writer.WriteStartElement("MatrixRow");
					writer.WriteElementString("Height", (string)mRow.Height);
					WriteMatrixCells(mRow.MatrixCells, writer);
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}
			else
			{
				Context.RegisterVerbose("MatrixRows object pass in is null or empty");
				return;
			}
			Context.RegisterVerbose("End WriteMatrixRows");
		}

		/// <summary>
		/// Whether to write any cells is decided by the first cell alone. If it has report items,
		/// every cell gets a MatrixCell element, empty for cells without items; if it has none, no
		/// cells are written even when later cells have items.
		/// </summary>
		void WriteMatrixCells(MatrixCellCollection matrixCells, System.Xml.XmlWriter writer)
		{
			Context.RegisterVerbose("Begin WriteMatrixCells");
			if ((matrixCells != null) && (matrixCells.Count > 0))
			{
				if ((matrixCells[0].ReportItems != null) && (matrixCells[0].ReportItems.Count > 0))
				{
					writer.WriteStartElement("MatrixCells");
					foreach (MatrixCell mCell in matrixCells)
					{
						writer.WriteStartElement("MatrixCell");
						if ((mCell.ReportItems != null) && (mCell.ReportItems.Count > 0))
							Write(mCell.ReportItems, "ReportItems", writer);
						writer.WriteEndElement();
					}
					writer.WriteEndElement();
				}
				else
				{
					Context.RegisterVerbose("MatixCells ReportItems are empty");
					return;
				}
			}
			else
			{
				Context.RegisterVerbose("MatrixCells object pass in is null or empty");
				return;
			}
			Context.RegisterVerbose("End WriteMatrixCells");
		}

		/// <summary>
		/// Mirrors WriteColumnGroupings: FixedHeader when non-default, then DynamicRows, an
		/// unconditional Width, and StaticRows.
		/// </summary>
		void WriteRowGroupings(RowGroupingCollection rowGroupings, System.Xml.XmlWriter writer)
		{
			Context.RegisterVerbose("Begin WriteRowGroupings");
			if ((rowGroupings != null) && (rowGroupings.Count > 0))
			{
				writer.WriteStartElement("RowGroupings");
				foreach (RowGrouping rGrouping in rowGroupings)
				{
					writer.WriteStartElement("RowGrouping");
					if (rGrouping.FixedHeader != Context.Defaults.FixedHeaderDefault)
						writer.WriteElementString("FixedHeader", XmlConvert.ToString(rGrouping.FixedHeader));
					WriteDynamicColumns(rGrouping.DynamicRows, writer, "DynamicRows");
					writer.WriteElementString("Width", (string)rGrouping.Width);
					WriteStaticRowColumns(rGrouping.StaticRows, writer, "StaticRows");
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}
			else
			{
				Context.RegisterVerbose("RowGroupings object pass in is null or empty");
				return;
			}

			Context.RegisterVerbose("End WriteRowGroupings");
		}

		#endregion
	}
}
