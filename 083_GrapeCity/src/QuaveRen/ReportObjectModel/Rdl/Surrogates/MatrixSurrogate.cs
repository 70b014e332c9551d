/*
 * Reads and writes a matrix report item as RDL XML, turning the element's children into a Matrix
 * component and back again. OnRead walks the element with a forward-only reader. It hands nested
 * parts to private readers for groupings, corner, columns, rows, cells and subtotal; each of these
 * consumes its element up to its own end tag and returns an object or collection that OnRead
 * stores on the matrix. Shared parts such as Style, Action, Visibility, Filters, Grouping, Sorting
 * and ReportItems go to other surrogates looked up through Manager.Surrogates. OnWrite mirrors
 * this with one private writer per part, writing RDL children in alphabetical name order and
 * leaving out values equal to their defaults. The surrogate keeps the position of the last RDL
 * child element in two fields, and the nested readers reuse them when reporting bad values.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using GrapeCity.QuaveRen.Diagnostics;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.ReportObjectModel.Rdl.Persistence;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.ReportObjectModel.Rdl.Surrogates
{
	/// <summary>
	/// Processes information about a particular report item. Complies with the RDL specification.
	/// </summary>
	internal sealed class MatrixSurrogate : SurrogateBase
	{
		#region Declarations
		/// <summary>
		/// Line number of the most recent RDL child of the Matrix element that OnRead reached. It
		/// is set just before each RDL child is handled and passed to the error reports of OnRead
		/// and of the nested readers, which never update it. An invalid FixedHeader inside
		/// ColumnGroupings is therefore reported at the ColumnGroupings element's position.
		/// </summary>
		private int _lineNumber;
		/// <summary>
		/// Line position paired with _lineNumber and set at the same moment; extension-namespace
		/// elements change neither field.
		/// </summary>
		private int _linePosition;
		#endregion

		#region Constructors
		/// <summary>
		/// Passes the manager to the base class; everything below reaches it through Manager for
		/// component creation, diagnostics, defaults and lookup of other surrogates.
		/// </summary>
		public MatrixSurrogate(Manager manager) : base(manager) { }
		#endregion

		#region Properties
		/// <summary>
		/// The format element name.
		/// </summary>
		public override String ElementName
		{
			get
			{
				// OnRead compares end tags with this name to know when the Matrix element is
				// finished; OnWrite writes the same literal name itself.
				return "Matrix";
			}
		}

		/// <summary>
		/// Gets the type information related to the allocator object used for persistence.
		/// </summary>
		public override Type ObjectType
		{
			get
			{
				// The component type this surrogate handles; OnRead creates its instance through
				// Manager.CreateComponent with this same type.
				return typeof(Matrix);
			}
		}
		#endregion

		#region Overridden Methods

		/// <summary>
		/// Reads the matrix.
		/// </summary>
		protected override object OnRead(ManagedXmlReader reader)
		{
			Manager.RegisterVerbose("Begin Matrix surrogate OnRead");
			// The component comes from the manager, and this one object is returned in every case,
			// including an empty element or one whose children all fail to parse.
			Matrix matrix = (Matrix)Manager.CreateComponent(typeof(Matrix));

			// A self-closing element has no children and no end tag, and the read loop below only
			// stops on an end tag, so it must not run here.
			if (reader.IsEmptyElement)
				return matrix;

			if (reader.AttributeCount > 0)
			{
				// Only the Name attribute is taken; when it is missing, GetAttribute gives null.
				matrix.Name = reader.GetAttribute("Name");
				// Puts the reader back on the element node so the following Read moves into the
				// children rather than continuing from an attribute.
				reader.MoveToElement();
			}

			bool endOfElement = false;
			// Runs until the Matrix end tag or the end of input; text, whitespace and other node
			// types fall through the switch without effect.
			while (!endOfElement && reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						// Report-designer extension elements are handled first and leave through
						// the break at the end of this block. They therefore never update the
						// stored line position and never reach the RDL switch below.
						if (Manager.IsDDRdlExtensionNamespace(reader.NamespaceURI))
						{
							switch (reader.LocalName)
							{
								case "NewSection":
									object newSection = reader.ReadBool();
									// The value is held as object and assigned only when it is a
									// boxed bool, so a null result leaves NewSection unchanged.
									if ((newSection == null) || !(newSection is bool))
										break;
									matrix.NewSection = (bool)newSection;
									break;
								case "FixedHeight":
									// Every length in this surrogate passes through ValidateLength
									// with the element name and the bounds 0 and 160.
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
								default:
									// An unknown extension element only logs a warning, and the
									// loop continues with the next node.
									Manager.RegisterWarning("Expected element 'Properties'.");
									break;
							}
							break;
						}
						// Recorded before ReadString or a child surrogate moves the reader, so a
						// later error report points at the start of this child element.
						_lineNumber = reader.LineNumber;
						_linePosition = reader.LinePosition;
						switch (reader.LocalName)
						{
							case "Action":
								Manager.RegisterVerbose("Finding Action Surrogate");
								// Child surrogates are looked up by element name in the manager's
								// namespace. When none is registered, the element is not consumed,
								// so the loop goes on into its inner elements and treats them as
								// Matrix children.
								SurrogateBase action = Manager.Surrogates.GetSurrogate("Action", Manager.NamespaceUri);
								if (action == null)
									break;
								Manager.RegisterVerbose("Returned from Action surrogate");
								// The as cast leaves Action null if the surrogate returns some
								// other type.
								matrix.Action = action.Read(reader) as PageReportModel.Action;
								break;
							case "Bookmark":
								// Bookmark, Label, NoRows and ToolTip are parsed into expressions;
								// the other string properties keep the raw text.
								matrix.Bookmark = ExpressionInfo.Parse(reader.ReadString());
								break;
							case "CellDataElementName":
								matrix.CellDataElementName = reader.ReadString();
								break;
							case "CellDataElementOutput":
								try
								{
									// Enum names are matched case-sensitively here. An unknown
									// name makes Enum.Parse throw ArgumentException, which is
									// reported as invalid data at the stored position and leaves
									// the property unchanged.
									matrix.CellDataElementOutput = (DataElementOutput)Enum.Parse(typeof(DataElementOutput), reader.ReadString());
								}
								catch (ArgumentException)
								{
									SurrogateCommon.ProcessInvalidDataTypeError(reader.LocalName, _lineNumber, _linePosition);
								}
								break;
							case "ColumnGroupings":
								// The nested reader consumes everything through the
								// ColumnGroupings end tag. Its items are appended, so a second
								// ColumnGroupings element adds to the first rather than replacing
								// it.
								matrix.ColumnGroupings.AddRange(ReadColumnGroupings(reader));
								break;
							case "Corner":
								// The corner is replaced, so with repeated Corner elements the
								// last one wins.
								matrix.Corner = ReadCorner(reader);
								break;
							case "Custom":
								Manager.RegisterVerbose("Finding Custom Surrogate");
								SurrogateBase custom = Manager.Surrogates.GetSurrogate("Custom", Manager.NamespaceUri);
								if (custom == null)
									break;
								Manager.RegisterVerbose("Returned from Custom surrogate");
								matrix.Custom = custom.Read(reader) as Custom;
								break;
							case "DataElementName":
								matrix.DataElementName = reader.ReadString();
								break;
							case "DataElementOutput":
								try
								{
									matrix.DataElementOutput = (DataElementOutput)Enum.Parse(typeof(DataElementOutput), reader.ReadString());
								}
								catch (ArgumentException)
								{
									SurrogateCommon.ProcessInvalidDataTypeError(reader.LocalName, _lineNumber, _linePosition);
								}
								break;
							case "DataSetName":
								matrix.DataSetName = reader.ReadString();
								break;
							case "Filters":
								Manager.RegisterVerbose("Finding Filters Surrogate");
								SurrogateBase filters = Manager.Surrogates.GetSurrogate("Filters", Manager.NamespaceUri);
								if (filters == null)
									break;
								Manager.RegisterVerbose("Returned from Filters surrogate");
								// Filters from the surrogate are appended to the matrix's existing
								// filter list.
								matrix.Filters.AddRange(filters.Read(reader) as IList<Filter>);
								break;
							case "GroupsBeforeRowHeaders":
								// GroupsBeforeRowHeaders and ZIndex must be whole numbers from 0
								// to Int32.MaxValue; the stored line position goes along for the
								// error report.
								matrix.GroupsBeforeRowHeaders = SurrogateCommon.ValidateInteger(reader.ReadString(), "GroupsBeforeRowHeaders", 0, Int32.MaxValue, _lineNumber, _linePosition);
								break;
							case "Height":
								matrix.Height = SurrogateCommon.ValidateLength(reader.ReadString(), "Height", 0f, 160f);
								break;
							case "KeepTogether":
								try
								{
									// Booleans are parsed by ReadBool; a FormatException is
									// reported as invalid data at the stored position and leaves
									// the previous value.
									matrix.KeepTogether = reader.ReadBool();
								}
								catch (FormatException)
								{
									SurrogateCommon.ProcessInvalidDataTypeError("KeepTogether", _lineNumber, _linePosition);
								}
								break;
							case "Label":
								matrix.Label = ExpressionInfo.Parse(reader.ReadString());
								break;
							case "LayoutDirection":
								try
								{
									// Names here match ignoring case, which lets the upper-case
									// names that OnWrite produces be read back.
									matrix.LayoutDirection = (LayoutDirection)Enum.Parse(typeof(LayoutDirection), reader.ReadString(), true);
								}
								catch (ArgumentException)
								{
									SurrogateCommon.ProcessInvalidDataTypeError(reader.LocalName, _lineNumber, _linePosition);
								}
								break;
							case "Left":
								matrix.Left = SurrogateCommon.ValidateLength(reader.ReadString(), "Left", 0f, 160f);
								break;
							case "LinkToChild":
								matrix.LinkToChild = reader.ReadString();
								break;
							case "MatrixColumns":
								// Columns and rows are appended in document order, which is the
								// order OnWrite later writes them.
								matrix.MatrixColumns.AddRange(ReadMatrixColumns(reader));
								break;
							case "MatrixRows":
								matrix.MatrixRows.AddRange(ReadMatrixRows(reader));
								break;
							case "NoRows":
								matrix.NoRows = ExpressionInfo.Parse(reader.ReadString());
								break;
							case "PageBreakAtEnd":
								try
								{
									matrix.PageBreakAtEnd = reader.ReadBool();
								}
								catch (FormatException)
								{
									SurrogateCommon.ProcessInvalidDataTypeError("PageBreakAtEnd", _lineNumber, _linePosition);
								}
								break;
							case "PageBreakAtStart":
								try
								{
									matrix.PageBreakAtStart = reader.ReadBool();
								}
								catch (FormatException)
								{
									SurrogateCommon.ProcessInvalidDataTypeError("PageBreakAtStart", _lineNumber, _linePosition);
								}
								break;
							case "RepeatWith":
								matrix.RepeatWith = reader.ReadString();
								break;
							case "RowGroupings":
								matrix.RowGroupings.AddRange(ReadRowGroupings(reader));
								break;
							case "Style":
								Manager.RegisterVerbose("Finding Style Surrogate");
								SurrogateBase style = Manager.Surrogates.GetSurrogate("Style", Manager.NamespaceUri);
								if (style == null)
									break;
								Manager.RegisterVerbose("Returned from style Surrogate");
								matrix.Style = style.Read(reader) as Style;
								break;
							case "ToolTip":
								matrix.ToolTip = ExpressionInfo.Parse(reader.ReadString());
								break;
							case "Top":
								matrix.Top = SurrogateCommon.ValidateLength(reader.ReadString(), "Top", 0f, 160f);
								break;
							case "Visibility":
								Manager.RegisterVerbose("Finding Visibility Surrogate");
								SurrogateBase visibility = Manager.Surrogates.GetSurrogate("Visibility", Manager.NamespaceUri);
								if (visibility == null)
									break;
								Manager.RegisterVerbose("Retruned from visiblity Surrogate");
								matrix.Visibility = visibility.Read(reader) as Visibility;
								break;
							case "Width":
								matrix.Width = SurrogateCommon.ValidateLength(reader.ReadString(), "Width", 0f, 160f);
								break;
							case "ZIndex":
								matrix.ZIndex = SurrogateCommon.ValidateInteger(reader.ReadString(), "ZIndex", 0, Int32.MaxValue, _lineNumber, _linePosition);
								break;
							default:
								// An unrecognised RDL child only produces a warning; its inner
								// nodes are then read by this same loop.
								Manager.RegisterWarning("Unexpected node for Matrix: {0},", reader.LocalName);
								break;
						}
						break;
					case XmlNodeType.EndElement:
						// Only an end tag named Matrix stops the loop; end tags of children have
						// other names and are ignored.
						if (ElementName == reader.LocalName)
						{
							endOfElement = true;
						}
						break;
				}
			}
			Manager.RegisterVerbose("End Matrix surrogate OnRead");
			// If the input ends before the Matrix end tag, Read returns false and the partly
			// filled matrix is still returned.
			return matrix;
		} //End OnRead

		/// <summary>
		/// Reads the matrix column groupings.
		/// </summary>
		private ColumnGroupingCollection ReadColumnGroupings(ManagedXmlReader reader)
		{
			Manager.RegisterVerbose("Begin Read" + reader.LocalName);
			// The element's own name is kept because the reader moves on; its end tag is what
			// stops the outer loop.
			String tempName = reader.LocalName;

			ColumnGroupingCollection columnGroupings = new ColumnGroupingCollection();

			bool endOfElement = false;
			while (!endOfElement && reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						// Every child element starts a new ColumnGrouping, whatever its name, and
						// the inner loop fills it until a ColumnGrouping end tag.
						ColumnGrouping columnGrouping = new ColumnGrouping();
						bool endOfItem = false;
						while (!endOfItem && reader.Read())
						{
							switch (reader.NodeType)
							{
								case XmlNodeType.Element:
									switch (reader.LocalName)
									{
										case "Height":
											columnGrouping.Height = SurrogateCommon.ValidateLength(reader.ReadString(), "Height", 0f, 160f);
											break;
										case "DynamicColumns":
											// DynamicColumns is replaced by each occurrence, while
											// StaticColumns below is appended to.
											columnGrouping.DynamicColumns = ReadDynamicColumnsRows(reader);
											break;
										case "StaticColumns":
											columnGrouping.StaticColumns.AddRange(ReadStaticRowsColumns(reader));
											break;
										case "FixedHeader":
											try
											{
												columnGrouping.FixedHeader = reader.ReadBool();
											}
											catch (FormatException)
											{
												// Reports the position stored by OnRead, which
												// belongs to the enclosing ColumnGroupings element.
												SurrogateCommon.ProcessInvalidDataTypeError("FixedHeader", _lineNumber, _linePosition);
											}
											break;
										default:
											Manager.RegisterWarning("Unexpected node for ColumnGroupings: {0},", reader.LocalName);
											break;
									}
									break;
								case XmlNodeType.EndElement:
									if (reader.LocalName == "ColumnGrouping")
									{
										endOfItem = true;
									}
									break;
							}
						}
						// The grouping is added even when none of its children were recognised, so
						// each child element of ColumnGroupings yields one entry.
						columnGroupings.Add(columnGrouping);
						break;
					case XmlNodeType.EndElement:
						if (reader.LocalName == tempName)
						{
							endOfElement = true;
						}
						break;
				}
			}
			Manager.RegisterVerbose("End Read" + tempName);
			return columnGroupings;
		} //End ReadColumnGroupings

		/// <summary>
		/// Reads the matrix dynamic column/row groupings.
		/// </summary>
		private DynamicColumnsRows ReadDynamicColumnsRows(ManagedXmlReader reader)
		{
			Manager.RegisterVerbose("Begin Read" + reader.LocalName);
			// This reader serves both DynamicColumns and DynamicRows; the name taken here decides
			// which end tag stops the loop.
			String tempName = reader.LocalName;
			DynamicColumnsRows dynamicItem = new DynamicColumnsRows();

			bool endOfElement = false;
			while (!endOfElement && reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						switch (reader.LocalName)
						{
							case "Grouping":
							// Grouping and Group are both read by the Grouping surrogate into the
							// same property.
							case "Group":
								Manager.RegisterVerbose("Finding Grouping Surrogate");
								SurrogateBase grouping = Manager.Surrogates.GetSurrogate("Grouping", Manager.NamespaceUri);
								if (grouping == null)
									break;
								Manager.RegisterVerbose("Returned from Grouping surrogate");
								dynamicItem.Grouping = grouping.Read(reader) as Grouping;
								break;
							case "Sorting":
								Manager.RegisterVerbose("Finding Sorting Surrogate");
								SurrogateBase sorting = Manager.Surrogates.GetSurrogate("Sorting", Manager.NamespaceUri);
								if (sorting == null)
									break;
								Manager.RegisterVerbose("Returned from Sorting Surrogate");
								// Sort entries are appended to the item's existing Sorting
								// collection.
								dynamicItem.Sorting.AddRange(sorting.Read(reader) as SortByCollection);
								break;
							case "Subtotal":
								dynamicItem.Subtotal = ReadSubtotal(reader);
								break;
							case "ReportItems":
								{
									Manager.RegisterVerbose("Finding ReportItems Surrogate");
									SurrogateBase reportItemsSurr = Manager.Surrogates.GetSurrogate("ReportItems", Manager.NamespaceUri);

									if (reportItemsSurr == null)
										break;
									// This item's ReportItems collection is pushed on the manager
									// context before the ReportItems surrogate reads. The count
									// checks that follow rely on the read controls ending up in
									// this collection.
									Manager.Context.Push(dynamicItem.ReportItems);
									reportItemsSurr.Read(reader);

									bool onlyOneReportItem = dynamicItem.ReportItems.Count == 1;

									// More than one control raises a diagnostic; with zero
									// controls the flag is false and no item is repositioned.
									if (dynamicItem.ReportItems.Count > 1)
									{
										onlyOneReportItem = false;
										DiagContext.RaiseException("The matrix DynamicRow or DynamicColumn contains multiple controls.  The matrix DynamicRow and DynamicColum must contain only one control.", new ApplicationException());
									}

									// With exactly one control, that control is passed to
									// ResetLocation, as in each cell-like part this surrogate
									// reads.
									if (onlyOneReportItem)
										ResetLocation(dynamicItem.ReportItems[0]);
									Manager.RegisterVerbose("Returned from ReportItems Surrogate.");
									break;
								}
							case "Visibility":
								Manager.RegisterVerbose("Finding Visibility Surrogate");
								SurrogateBase visibility = Manager.Surrogates.GetSurrogate("Visibility", Manager.NamespaceUri);
								if (visibility == null)
									break;
								Manager.RegisterVerbose("Returned from visiblity Surrogate");
								dynamicItem.Visibility = visibility.Read(reader) as Visibility;
								break;
							default:
								Manager.RegisterWarning("Unexpected node for DynamicColmns/Rows: {0},", reader.LocalName);
								break;
						}
						break;
					case XmlNodeType.EndElement:
						if (reader.LocalName == tempName)
						{
							endOfElement = true;
						}
						break;
				}
			}
			Manager.RegisterVerbose("End Read" + tempName);
			return dynamicItem;
		} //End ReadDynamicColumnsRows

		/// <summary>
		/// Reads the matrix static columns/rows.
		/// </summary>
		private StaticRowColumnCollection ReadStaticRowsColumns(ManagedXmlReader reader)
		{
			Manager.RegisterVerbose("Begin Read" + reader.LocalName);
			// Shared by StaticColumns and StaticRows; the container name taken here ends the outer
			// loop.
			String tempName = reader.LocalName;
			StaticRowColumnCollection staticItems = new StaticRowColumnCollection();

			bool endOfElement = false;
			while (!endOfElement && reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						// Every child element becomes a StaticRowColumn, whatever its name.
						StaticRowColumn staticItem = new StaticRowColumn();
						bool endOfItem = false;
						while (!endOfItem && reader.Read())
						{
							switch (reader.NodeType)
							{
								case XmlNodeType.Element:
									switch (reader.LocalName)
									{
										case "ReportItems":
										{
											Manager.RegisterVerbose("Finding ReportItems Surrogate");
											SurrogateBase reportItemsSurr = Manager.Surrogates.GetSurrogate("ReportItems", Manager.NamespaceUri);
											if (reportItemsSurr != null)
											{
												// The static item's ReportItems collection is pushed
												// so the ReportItems surrogate's results are counted
												// against it.
												Manager.Context.Push(staticItem.ReportItems);
												reportItemsSurr.Read(reader);

												bool onlyOneReportItem = true;
												// A second control raises a diagnostic through
												// DiagContext and stops the location reset.
												if (staticItem.ReportItems.Count > 1)
												{
													onlyOneReportItem = false;
													DiagContext.RaiseException("The matrix StaticRow or StaticColumn contains multiple controls.  The matrix StaticRow or StaticColum must contain only one control.", new ApplicationException());
												}

												if (onlyOneReportItem)
													ResetLocation(staticItem.ReportItems[0]);
												Manager.RegisterVerbose("Returned from ReportItems Surrogate.");
											}

											break;
										}
										default:
											Manager.RegisterWarning("Unexpected node for StaticRow/Column: {0},", reader.LocalName);
											break;
									}
									break;
								case XmlNodeType.EndElement:
									// Either a StaticRow or a StaticColumn end tag finishes the
									// item, which lets one reader serve both axes; the writer
									// picks the matching tag from the container name.
									if (reader.LocalName == "StaticRow" || reader.LocalName == "StaticColumn")
									{
										endOfItem = true;
									}
									break;
							}
						}
						// The item is added even without controls, so each child element yields
						// one entry.
						staticItems.Add(staticItem);
						break;
					case XmlNodeType.EndElement:
						if (reader.LocalName == tempName)
						{
							endOfElement = true;
						}
						break;
				}
			}
			Manager.RegisterVerbose("End Read" + tempName);
			return staticItems;
		} //End ReadStaticRowColumns

		/// <summary>
		/// Reads the matrix corner.
		/// </summary>
		private Corner ReadCorner(ManagedXmlReader reader)
		{
			Manager.RegisterVerbose("Begin ReadCorner");
			String tempName = reader.LocalName;

			Corner corner = new Corner();

			bool endOfElement = false;
			while (!endOfElement && reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						switch (reader.LocalName)
						{
							case "ReportItems":
							{
								Manager.RegisterVerbose("Finding ReportItems Surrogate");
								SurrogateBase reportItemsSurr = Manager.Surrogates.GetSurrogate("ReportItems", Manager.NamespaceUri);

								if (reportItemsSurr == null)
									break;

								// The corner's ReportItems collection is pushed so the controls
								// read next are counted against it.
								Manager.Context.Push(corner.ReportItems);
								reportItemsSurr.Read(reader);
								bool onlyOneReportItem = true;
								// The corner must hold one control; more than one raises a
								// diagnostic through DiagContext and skips ResetLocation.
								if (corner.ReportItems.Count > 1)
								{
									onlyOneReportItem = false;
									DiagContext.RaiseException("The matrix Corner contains multiple controls.  The matrix Corner must contain only one control.", new ApplicationException());
								}

								if (onlyOneReportItem)
									ResetLocation(corner.ReportItems[0]);
								Manager.RegisterVerbose("Returned from ReportItems Surrogate.");
								break;
							}
							default:
								// Anything other than ReportItems inside Corner only logs a
								// warning.
								Manager.RegisterWarning("Unexpected node for Corner: {0},", reader.LocalName);
								break;
						}
						break;
					case XmlNodeType.EndElement:
						if (reader.LocalName == tempName)
						{
							endOfElement = true;
						}
						break;
				}
			}
			Manager.RegisterVerbose("End ReadCorner");
			return corner;
		} //End ReadCorner

		/// <summary>
		/// Reads the matrix columns.
		/// </summary>
		private MatrixColumnCollection ReadMatrixColumns(ManagedXmlReader reader)
		{
			Manager.RegisterVerbose("Begin ReadMatrixColumns");
			String tempName = reader.LocalName;

			MatrixColumnCollection matrixColumns = new MatrixColumnCollection();

			bool endOfElement = false;
			while (!endOfElement && reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						// Every child element becomes a MatrixColumn; Width is its only recognised
						// child.
						MatrixColumn matrixColumn = new MatrixColumn();
						bool endOfItem = false;
						while (!endOfItem && reader.Read())
						{
							switch (reader.NodeType)
							{
								case XmlNodeType.Element:
									switch (reader.LocalName)
									{
										case "Width":
											matrixColumn.Width = SurrogateCommon.ValidateLength(reader.ReadString(), "Width", 0f, 160f);
											break;
										default:
											Manager.RegisterWarning("Unexpected node for MatrixColumn: {0},", reader.LocalName);
											break;
									}
									break;
								case XmlNodeType.EndElement:
									if (reader.LocalName == "MatrixColumn")
									{
										endOfItem = true;
									}
									break;
							}
						}
						// Columns are added in document order, so column positions follow the XML.
						matrixColumns.Add(matrixColumn);
						break;
					case XmlNodeType.EndElement:
						if (reader.LocalName == tempName)
						{
							endOfElement = true;
						}
						break;
				}
			}
			Manager.RegisterVerbose("End ReadMatrixColumn");
			return matrixColumns;
		} //End ReadMatrixColumns

		/// <summary>
		/// Reads the matrix rows.
		/// </summary>
		private MatrixRowCollection ReadMatrixRows(ManagedXmlReader reader)
		{
			Manager.RegisterVerbose("Begin ReadMatrixRow");
			String tempName = reader.LocalName;

			MatrixRowCollection matrixRows = new MatrixRowCollection();

			bool endOfElement = false;
			while (!endOfElement && reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						// Every child element becomes a MatrixRow carrying a Height and its cells.
						MatrixRow matrixRow = new MatrixRow();
						bool endOfItem = false;
						while (!endOfItem && reader.Read())
						{
							switch (reader.NodeType)
							{
								case XmlNodeType.Element:
									switch (reader.LocalName)
									{
										case "Height":
											matrixRow.Height = SurrogateCommon.ValidateLength(reader.ReadString(), "Height", 0f, 160f);
											break;
										case "MatrixCells":
											// Cells are appended to the row, so repeated
											// MatrixCells elements add to one another.
											matrixRow.MatrixCells.AddRange(ReadMatrixCells(reader));
											break;
										default:
											Manager.RegisterWarning("Unexpected node for MatrixRow: {0},", reader.LocalName);
											break;
									}
									break;
								case XmlNodeType.EndElement:
									if (reader.LocalName == "MatrixRow")
									{
										endOfItem = true;
									}
									break;
							}
						}
						matrixRows.Add(matrixRow);
						break;
					case XmlNodeType.EndElement:
						if (reader.LocalName == tempName)
						{
							endOfElement = true;
						}
						break;
				}
			}
			Manager.RegisterVerbose("End ReadMatrixRow");
			return matrixRows;
		} //End ReadMatrixRows

		/// <summary>
		/// Reads the matrix cells.
		/// </summary>
		private MatrixCellCollection ReadMatrixCells(ManagedXmlReader reader)
		{
			Manager.RegisterVerbose("Begin ReadMatrixCell");
			String tempName = reader.LocalName;

			MatrixCellCollection matrixCells = new MatrixCellCollection();

			bool endOfElement = false;
			while (!endOfElement && reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						// Every child element becomes a MatrixCell, whatever its name.
						MatrixCell matrixCell = new MatrixCell();
						bool endOfItem = false;
						while (!endOfItem && reader.Read())
						{
							switch (reader.NodeType)
							{
								case XmlNodeType.Element:
									switch (reader.LocalName)
									{
										case "ReportItems":
										{
											Manager.RegisterVerbose("Finding ReportItems Surrogate");
											SurrogateBase reportItemsSurr = Manager.Surrogates.GetSurrogate("ReportItems", Manager.NamespaceUri);
											if (reportItemsSurr != null)
											{
												// The cell's ReportItems collection is pushed so the
												// controls read next are counted against it.
												Manager.Context.Push(matrixCell.ReportItems);
												reportItemsSurr.Read(reader);

												// Starting from Count == 1 lets an empty cell, which
												// is allowed here, skip ResetLocation; for example
												// zero controls give false and nothing is reset.
												bool onlyOneReportItem = matrixCell.ReportItems.Count == 1;
												if (matrixCell.ReportItems.Count > 1)
												{
													onlyOneReportItem = false;
													DiagContext.RaiseException("The matrix MatrixCell contains multiple controls.  The matrix MatrixCell must contain only one control.", new ApplicationException());
												}

												if (onlyOneReportItem)
													ResetLocation(matrixCell.ReportItems[0]);
												Manager.RegisterVerbose("Returned from ReportItems Surrogate.");
											}
											break;
										}
										default:
											Manager.RegisterWarning("Unexpected node for MatrixCell: {0},", reader.LocalName);
											break;
									}
									break;
								case XmlNodeType.EndElement:
									if (reader.LocalName == "MatrixCell")
									{
										endOfItem = true;
									}
									break;
							}
						}
						// Empty cells are still added, which keeps cell positions in the row
						// aligned with the XML.
						matrixCells.Add(matrixCell);
						break;
					case XmlNodeType.EndElement:
						if (reader.LocalName == tempName)
						{
							endOfElement = true;
						}
						break;
				}
			}
			Manager.RegisterVerbose("End ReadMatrixCell");
			return matrixCells;
		} //End ReadMatrixCells

		/// <summary>
		/// Reads the matrix row groupings.
		/// </summary>
		private RowGroupingCollection ReadRowGroupings(ManagedXmlReader reader)
		{
			Manager.RegisterVerbose("Begin ReadRowGroupings");
			String tempName = reader.LocalName;

			RowGroupingCollection rowGroupings = new RowGroupingCollection();

			bool endOfElement = false;
			while (!endOfElement && reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						// Every child element becomes a RowGrouping carrying Width, DynamicRows,
						// StaticRows and FixedHeader.
						RowGrouping rowGrouping = new RowGrouping();
						bool endOfItem = false;
						while (!endOfItem && reader.Read())
						{
							switch (reader.NodeType)
							{
								case XmlNodeType.Element:
									switch (reader.LocalName)
									{
										case "Width":
											rowGrouping.Width = SurrogateCommon.ValidateLength(reader.ReadString(), "Width", 0f, 160f);
											break;
										case "DynamicRows":
											// The same dynamic reader as for columns; the
											// DynamicRows name it captures ends its loop.
											rowGrouping.DynamicRows = ReadDynamicColumnsRows(reader);
											break;
										case "StaticRows":
											rowGrouping.StaticRows.AddRange(ReadStaticRowsColumns(reader));
											break;
										case "FixedHeader":
											try
											{
												rowGrouping.FixedHeader = reader.ReadBool();
											}
											catch (FormatException)
											{
												// Reports the position stored by OnRead, which
												// belongs to the enclosing RowGroupings element.
												SurrogateCommon.ProcessInvalidDataTypeError("FixedHeader", _lineNumber, _linePosition);
											}
											break;
										default:
											Manager.RegisterWarning("Unexpected node for MatrixCell: {0},", reader.LocalName);
											break;
									}
									break;
								case XmlNodeType.EndElement:
									if (reader.LocalName == "RowGrouping")
									{
										endOfItem = true;
									}
									break;
							}
						}
						// The grouping is added even when no child was recognised.
						rowGroupings.Add(rowGrouping);
						break;
					case XmlNodeType.EndElement:
						if (reader.LocalName == tempName)
						{
							endOfElement = true;
						}
						break;
				}
			}
			Manager.RegisterVerbose("End ReadRowGroupings");
			return rowGroupings;
		} //End ReadRowGroupings

		/// <summary>
		/// Reads the matrix subtotal.
		/// </summary>
		private Subtotal ReadSubtotal(ManagedXmlReader reader)
		{
			Manager.RegisterVerbose("Begin ReadSubtotal");
			// The Subtotal element's name is kept; its end tag stops the loop.
			String tempName = reader.LocalName;

			Subtotal subtotal = new Subtotal();

			bool endOfElement = false;
			while (!endOfElement && reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						switch (reader.LocalName)
						{
							case "ReportItems":
								{
									Manager.RegisterVerbose("Finding ReportItems Surrogate");
									SurrogateBase reportItemsSurr = Manager.Surrogates.GetSurrogate("ReportItems", Manager.NamespaceUri);

									if (reportItemsSurr == null)
										break;
									// The subtotal's ReportItems collection is pushed so the
									// controls read next are counted against it.
									Manager.Context.Push(subtotal.ReportItems);
									reportItemsSurr.Read(reader);

									bool onlyOneReportItem = true;
									// A subtotal is stricter than the other parts: its only
									// control must be a TextBox. Two text boxes, or one control of
									// any other type, both raise the diagnostic and skip
									// ResetLocation.
									if (subtotal.ReportItems.Count > 1 || (subtotal.ReportItems.Count == 1 && !(subtotal.ReportItems[0] is TextBox)))
									{
										onlyOneReportItem = false;
										DiagContext.RaiseException("The matrix Subtotal contains an invalid report item.  The matrix Subtotal must contain only one textbox.", new ApplicationException());
									}

									if (onlyOneReportItem)
										ResetLocation(subtotal.ReportItems[0]);
									Manager.RegisterVerbose("Returned from ReportItems Surrogate.");
									break;
								}
							case "Style":
								Manager.RegisterVerbose("Finding Style Surrogate");
								SurrogateBase style = Manager.Surrogates.GetSurrogate("Style", Manager.NamespaceUri);
								if (style == null)
									break;
								Manager.RegisterVerbose("Returned from style Surrogate");
								subtotal.Style = style.Read(reader) as Style;
								break;
							case "Position":
								try
								{
									// Position names are matched case-sensitively; an unknown name
									// is reported as invalid data and leaves Position unchanged.
									subtotal.Position = (SubtotalPosition)Enum.Parse(typeof(SubtotalPosition), reader.ReadString());
								}
								catch (ArgumentException)
								{
									SurrogateCommon.ProcessInvalidDataTypeError(reader.LocalName, _lineNumber, _linePosition);
								}
								break;
							case "DataElementName":
								subtotal.DataElementName = reader.ReadString();
								break;
							case "DataElementOutput":
								try
								{
									subtotal.DataElementOutput = (DataElementOutput)Enum.Parse(typeof(DataElementOutput), reader.ReadString());
								}
								catch (ArgumentException)
								{
									SurrogateCommon.ProcessInvalidDataTypeError(reader.LocalName, _lineNumber, _linePosition);
								}
								break;
							default:
								// Unknown children of Subtotal only log a warning.
								Manager.RegisterWarning("Unexpected node for DynamicColmns/Rows: {0},", reader.LocalName);
								break;
						}
						break;
					case XmlNodeType.EndElement:
						if (reader.LocalName == tempName)
						{
							endOfElement = true;
						}
						break;
				}
			}
			Manager.RegisterVerbose("End ReadSubtotal");
			return subtotal;
		} //End ReadSubtotal

		/// <summary>
		/// Writes the provided matrix.
		/// </summary>
		protected override void OnWrite(object matrixObject, XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin Matrix Surrogate OnWrite");

			// The as cast turns a non-Matrix argument into null, which is then handled like a
			// missing matrix.
			Matrix matrix = matrixObject as Matrix;

			// Nothing at all is written for a null matrix or one with an empty name, so every
			// written Matrix element carries a non-empty Name attribute.
			if (matrix == null || matrix.Name.Length == 0)
			{
				Manager.RegisterVerbose("Matrix object passed in is null or contains no name.");
				return;
			}

			// Children follow in alphabetical order of their RDL names, with the extension
			// elements grouped after RepeatWith and LayerName last. An optional value is left out
			// when it equals its default, which relies on the reader leaving an absent element at
			// the component's initial value.
			writer.WriteStartElement("Matrix"); //+1
				writer.WriteAttributeString("Name", matrix.Name);

				Manager.RegisterVerbose("Finding Action Surrogate");
				// The Action surrogate is called even when matrix.Action is null; whether anything
				// is written is left to that surrogate.
				SurrogateBase action = Manager.Surrogates.GetSurrogate("Action", NamespaceURI);
				if (action != null)
				{
					Manager.RegisterVerbose("Returned Action Surrogate");
					action.Write(matrix.Action, writer);
				}

				// Bookmark is skipped when it is null or equals ExpressionInfo.EmptyString.
				if (matrix.Bookmark != null && matrix.Bookmark != ExpressionInfo.EmptyString)
					writer.WriteElementString("Bookmark", matrix.Bookmark);

				// CellDataElementName is compared with Matrix.CellDataElementNameDefault, and
				// CellDataElementOutput with Output, rather than with values from
				// Manager.Defaults.
				if (matrix.CellDataElementName != Matrix.CellDataElementNameDefault)
					writer.WriteElementString("CellDataElementName", matrix.CellDataElementName);
				if (matrix.CellDataElementOutput != DataElementOutput.Output)
					writer.WriteElementString("CellDataElementOutput", matrix.CellDataElementOutput.ToString());

				// WriteColumnGroupings and WriteCorner write nothing for missing or empty parts,
				// so these calls need no checks here.
				WriteColumnGroupings(matrix.ColumnGroupings, writer);

				WriteCorner(matrix.Corner, writer);

				// Custom is written only when it has inner XML. The action variable is reused for
				// each surrogate lookup from here on.
				if (matrix.Custom.InnerXML.Length > 0)
				{
					Manager.RegisterVerbose("Finding Custom Surrogate");
					action = Manager.Surrogates.GetSurrogate("Custom", NamespaceURI);
					if (action != null)
					{
						Manager.RegisterVerbose("Returned Custom Surrogate");
						action.Write(matrix.Custom, writer);
					}
				}

				// DataElementName is left out when it is empty or equal to the matrix name.
				if (matrix.DataElementName.Length > 0 && matrix.DataElementName != matrix.Name)
					writer.WriteElementString("DataElementName", matrix.DataElementName);
				if (matrix.DataElementOutput != Manager.Defaults.DataElementOutputDefault)
					writer.WriteElementString("DataElementOutput", matrix.DataElementOutput.ToString());

				if (matrix.DataSetName.Length > 0)
					writer.WriteElementString("DataSetName", matrix.DataSetName);

				if (matrix.Filters != null && matrix.Filters.Count > 0)
				{
					Manager.RegisterVerbose("Finding Filters Surrogate");
					action = Manager.Surrogates.GetSurrogate("Filters", NamespaceURI);
					if (action != null)
					{
						Manager.RegisterVerbose("Returned Filters Surrogate");
						action.Write(matrix.Filters, writer);
					}
				}

				// Only values above zero are written; with the reader's range of 0 upward, zero is
				// the one value omitted.
				if (matrix.GroupsBeforeRowHeaders > 0)
					writer.WriteElementString("GroupsBeforeRowHeaders", XmlConvert.ToString(matrix.GroupsBeforeRowHeaders));

			// Height, Left, Top and Width are written only when IsCellLocated returns false for
			// this matrix; Height additionally needs a defined, valid length.
			if (!IsCellLocated(matrix))
				if (!matrix.Height.IsUndefined)
					if (matrix.Height.IsValid)
						writer.WriteElementString("Height", matrix.Height);

				if (matrix.KeepTogether != Manager.Defaults.KeepTogetherDefault)
					writer.WriteElementString("KeepTogether", XmlConvert.ToString(matrix.KeepTogether));
				if (matrix.Label != null && matrix.Label != ExpressionInfo.EmptyString)
					writer.WriteElementString("Label", matrix.Label);
				// A LayoutDirection whose numeric value is 0 is left out. Any other value is
				// written as its enum name upper-cased with the invariant culture, so the output
				// does not change with the current culture, and OnRead parses it ignoring case.
				if (matrix.LayoutDirection != 0)
					writer.WriteElementString("LayoutDirection", matrix.LayoutDirection.ToString().ToUpper(CultureInfo.InvariantCulture));

			// Left and Top also skip a zero offset, checked after conversion to twips, so a matrix
			// at 0 has no Left element; Height and Width have no such check.
			if (!IsCellLocated(matrix))
				if (!matrix.Left.IsUndefined)
					if (matrix.Left.IsValid)
						if (matrix.Left.ToTwips() != 0)
							writer.WriteElementString("Left", matrix.Left);

				if (matrix.LinkToChild.Length > 0)
					writer.WriteElementString("LinkToChild", matrix.LinkToChild);

				// WriteMatrixRows writes each row's cells through WriteMatrixCells.
				WriteMatrixColumns(matrix.MatrixColumns, writer);

				WriteMatrixRows(matrix.MatrixRows, writer);

				// NoRows and ToolTip are compared only with ExpressionInfo.EmptyString, while
				// Bookmark and Label are also tested for null.
				if (matrix.NoRows != ExpressionInfo.EmptyString)
					writer.WriteElementString("NoRows", matrix.NoRows);
				if (matrix.PageBreakAtEnd != Manager.Defaults.PageBreakAtEndDefault)
					writer.WriteElementString("PageBreakAtEnd", XmlConvert.ToString(matrix.PageBreakAtEnd));
				if (matrix.PageBreakAtStart != Manager.Defaults.PageBreakAtStartDefault)
					writer.WriteElementString("PageBreakAtStart", XmlConvert.ToString(matrix.PageBreakAtStart));
				if (matrix.RepeatWith.Length > 0)
					writer.WriteElementString("RepeatWith", matrix.RepeatWith);
				// Extension elements use the dd prefix bound to the RDL extension namespace URI
				// from the manager; OnRead reads them in its extension branch when
				// IsDDRdlExtensionNamespace accepts their namespace.
				if (matrix.NewSection != Manager.Defaults.NewSectionDefault)
					writer.WriteElementString("dd", "NewSection", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), XmlConvert.ToString(matrix.NewSection));
				// FixedHeight and FixedWidth are written only when defined and valid; zero is not
				// skipped.
				if (!matrix.FixedHeight.IsUndefined)
					if (matrix.FixedHeight.IsValid)
						writer.WriteElementString("dd", "FixedHeight", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), matrix.FixedHeight);
                if (!matrix.FixedWidth.IsUndefined)
				    if (matrix.FixedWidth.IsValid)
						writer.WriteElementString("dd", "FixedWidth", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), matrix.FixedWidth);
                // OverflowName is written only when it is neither null nor empty.
                if(!String.IsNullOrEmpty(matrix.OverflowName))
					writer.WriteElementString("dd", "OverflowName", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), matrix.OverflowName);

				WriteRowGroupings(matrix.RowGroupings, writer);

				Manager.RegisterVerbose("Finding Style Surrogate");
				// Style and Visibility are handed to their surrogates unconditionally; those
				// surrogates decide whether anything is written.
				action = Manager.Surrogates.GetSurrogate("Style", NamespaceURI);
				if (action != null)
				{
					Manager.RegisterVerbose("Returned Style Surrogate");
					action.Write(matrix.Style, writer);
				}

				if (matrix.ToolTip != ExpressionInfo.EmptyString)
					writer.WriteElementString("ToolTip", matrix.ToolTip);

			if (!IsCellLocated(matrix))
				if (!matrix.Top.IsUndefined)
					if (matrix.Top.IsValid)
						if (matrix.Top.ToTwips() != 0)
							writer.WriteElementString("Top", matrix.Top);

				Manager.RegisterVerbose("Finding Visibility Surrogate");
				action = Manager.Surrogates.GetSurrogate("Visibility", NamespaceURI);
				if (action != null)
				{
					Manager.RegisterVerbose("Returned Visibility Surrogate");
					action.Write(matrix.Visibility, writer);
				}

			if (!IsCellLocated(matrix))
				if (!matrix.Width.IsUndefined)
					if (matrix.Width.IsValid)
						writer.WriteElementString("Width", matrix.Width);

			// ZIndex is compared with the manager's default and written with XmlConvert, so the
			// text does not depend on culture.
			if (matrix.ZIndex != Manager.Defaults.ZIndexDefault)
				writer.WriteElementString("ZIndex", XmlConvert.ToString(matrix.ZIndex));

			// LayerName is left out when it is empty or equals "default" in any letter case.
			if (!string.IsNullOrEmpty(matrix.LayerName) && !string.Equals(matrix.LayerName, "default", StringComparison.InvariantCultureIgnoreCase))
				writer.WriteElementString("dd", "LayerName", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), matrix.LayerName);

			// Closes the Matrix element opened above; every nested writer closes the elements it
			// opens itself.
			writer.WriteEndElement();

			Manager.RegisterVerbose("End Matrix Surrogate OnWrite");
		}

		/// <summary>
		/// Writes the matrix column groupings.
		/// </summary>
		private void WriteColumnGroupings(ColumnGroupingCollection columnGroupings, XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin WriteColumnGroupings");

			// A missing or empty collection writes no ColumnGroupings element at all.
			if (columnGroupings == null || columnGroupings.Count == 0)
			{
				Manager.RegisterVerbose("ColumnGroupings pass in is null or empty");
				return;
			}

			writer.WriteStartElement("ColumnGroupings"); //+1
				foreach (ColumnGrouping columnGrouping in columnGroupings)
				{
					writer.WriteStartElement("ColumnGrouping"); //+2
						// Each grouping writes FixedHeader (only when it differs from the
						// default), DynamicColumns, Height and StaticColumns, in that order;
						// Height is always written.
						if (columnGrouping.FixedHeader != Manager.Defaults.FixedHeaderDefault)
							writer.WriteElementString("FixedHeader", XmlConvert.ToString(columnGrouping.FixedHeader));

					// The element name is passed in because the same writer produces DynamicRows
					// for row groupings.
					WriteDynamicColumnsRows(columnGrouping.DynamicColumns, writer, "DynamicColumns");

					writer.WriteElementString("Height", columnGrouping.Height);

					// The container name passed here decides that the items are written as
					// StaticColumn elements.
					WriteStaticRowsColumns(columnGrouping.StaticColumns, writer, "StaticColumns");
					writer.WriteEndElement(); //-2
				}
			writer.WriteEndElement(); //-1

			Manager.RegisterVerbose("End WriteColumnGroupings");
		} //End WriteColumnGroupings

		/// <summary>
		/// Writes the matrix dynamic columns/rows.
		/// </summary>
		private void WriteDynamicColumnsRows(DynamicColumnsRows dynamicItem, XmlWriter writer, string elementName)
		{
			Manager.RegisterVerbose("Begin WriteDynamicColumnsRows");

			// A dynamic part without controls is left out entirely, even when it has a grouping,
			// sorting or subtotal.
			if (dynamicItem == null || dynamicItem.ReportItems == null || dynamicItem.ReportItems.Count == 0)
			{
				Manager.RegisterVerbose(elementName + " object passed in is null or empty");
				return;
			}

			writer.WriteStartElement(elementName); //+1

				SurrogateBase surrogate = null;
				// The grouping is written only when it has a non-empty name.
				if (dynamicItem.Grouping != null && dynamicItem.Grouping.Name.Length > 0)
				{
					Manager.RegisterVerbose("Finding Grouping Surrogate");
					surrogate = Manager.Surrogates.GetSurrogate("Grouping", NamespaceURI);
					if (surrogate != null)
					{
						Manager.RegisterVerbose("Returned Grouping Surrogate");
						surrogate.Write(dynamicItem.Grouping, writer);
					}
				}

				// Sorting is handed to its surrogate whenever the collection exists, even when it
				// is empty.
				if (dynamicItem.Sorting != null)
				{
					Manager.RegisterVerbose("Finding Soring Surrogate");
					surrogate = Manager.Surrogates.GetSurrogate("Sorting", NamespaceURI);
					if (surrogate != null)
					{
						Manager.RegisterVerbose("Returned Sorting Surrogate");
						surrogate.Write(dynamicItem.Sorting, writer);
					}
				}

				// WriteSubtotal leaves the Subtotal element out when it has no controls.
				WriteSubtotal(dynamicItem.Subtotal, writer);

				Manager.RegisterVerbose("Finding ReportItems Surrogate");
				// The controls are written after Grouping, Sorting and Subtotal and before
				// Visibility.
				surrogate = Manager.Surrogates.GetSurrogate("ReportItems", NamespaceURI);
				if (surrogate != null)
				{
					Manager.RegisterVerbose("Returned ReportItems Surrogate");
					surrogate.Write(dynamicItem.ReportItems, writer);
				}

				Manager.RegisterVerbose("Finding Visibility Surrogate");
				surrogate = Manager.Surrogates.GetSurrogate("Visibility", NamespaceURI);
				if (surrogate != null)
				{
					Manager.RegisterVerbose("Returned Visibility Surrogate");
					surrogate.Write(dynamicItem.Visibility, writer);
				}

			writer.WriteEndElement(); //-1

			Manager.RegisterVerbose("End WriteDynamicColumnsRows");
		} //End WriteDynamicColumnsRows

		/// <summary>
		/// Writes the matrix static rows/columns.
		/// </summary>
		private void WriteStaticRowsColumns(StaticRowColumnCollection staticItems, XmlWriter writer, string elementName)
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
					// The child tag follows the container: StaticRows gets StaticRow, and any
					// other name gets StaticColumn; on read, either end tag closes an item.
					if(elementName == "StaticRows")
						writer.WriteStartElement("StaticRow");
					else
						writer.WriteStartElement("StaticColumn");
						// A static item without controls is still written as an empty element, so
						// the number of items is kept.
						if (staticItem.ReportItems != null && staticItem.ReportItems.Count > 0)
						{
							Manager.RegisterVerbose("Finding ReportItems Surrogate");
							SurrogateBase surrogate = Manager.Surrogates.GetSurrogate("ReportItems", NamespaceURI);
							if (surrogate != null)
							{
								Manager.RegisterVerbose("Returned ReportItems Surrogate");
								surrogate.Write(staticItem.ReportItems, writer);
							}
						}
					writer.WriteEndElement();
				}
			writer.WriteEndElement();

			Manager.RegisterVerbose("End WriteStaticRowsColumns");
		} //End WriteStaticRowsColumns

		/// <summary>
		/// Writes the matrix subtotal.
		/// </summary>
		private void WriteSubtotal(Subtotal subtotal, XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin WriteSubtotal");

			// A subtotal without controls is left out entirely, including its Position and Style.
			if (subtotal == null || subtotal.ReportItems == null || subtotal.ReportItems.Count == 0)
			{
				Manager.RegisterVerbose("Subtotal object passed in is null or empty");
				return;
			}

			writer.WriteStartElement("Subtotal");
				// Subtotal defaults are fixed here rather than taken from Manager.Defaults:
				// Position Auto, DataElementName "Total" and DataElementOutput NoOutput are all
				// left out.
				if (subtotal.Position != SubtotalPosition.Auto)
					writer.WriteElementString("Position", subtotal.Position.ToString());
				if (subtotal.DataElementName != "Total")
					writer.WriteElementString("DataElementName", subtotal.DataElementName);
				if (subtotal.DataElementOutput != DataElementOutput.NoOutput)
					writer.WriteElementString("DataElementOutput", subtotal.DataElementOutput.ToString());

				Manager.RegisterVerbose("Finding Style Surrogate");
				// The style is written before the controls, and the Style surrogate decides
				// whether it produces output.
				SurrogateBase surrogate = Manager.Surrogates.GetSurrogate("Style", NamespaceURI);
				if (surrogate != null)
				{
					Manager.RegisterVerbose("Returned Style Surrogate");
					surrogate.Write(subtotal.Style, writer);
				}

				Manager.RegisterVerbose("Finding ReportItems Surrogate");
				surrogate = Manager.Surrogates.GetSurrogate("ReportItems", NamespaceURI);
				if (surrogate != null)
				{
					Manager.RegisterVerbose("Returned ReportItems Surrogate");
					surrogate.Write(subtotal.ReportItems, writer);
				}

			writer.WriteEndElement();

			Manager.RegisterVerbose("End WriteSubtotal");
		} //End WriteSubtotal

		/// <summary>
		/// Writes the matrix corner.
		/// </summary>
		private void WriteCorner(Corner corner, XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin Corner OnWrite");

			// The Corner element is left out when the corner is null or has no controls.
			if (corner == null || corner.ReportItems.Count == 0)
			{
				Manager.RegisterVerbose("Corner object passed in is null or empty");
				return;
			}

			writer.WriteStartElement("Corner");

				Manager.RegisterVerbose("Finding ReportItems Surrogate");
				SurrogateBase surrogate = Manager.Surrogates.GetSurrogate("ReportItems", NamespaceURI);
				if (surrogate != null)
				{
					Manager.RegisterVerbose("Returned ReportItems Surrogate");
					surrogate.Write(corner.ReportItems, writer);
				}

			writer.WriteEndElement();

			Manager.RegisterVerbose("End WriteCorner");
		} //End WriteCorner

		/// <summary>
		/// Writes the matrix columns.
		/// </summary>
		private void WriteMatrixColumns(MatrixColumnCollection matrixColumns, XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin WriteMatrixColumns");

			if (matrixColumns == null || matrixColumns.Count == 0)
			{
				Manager.RegisterVerbose("MatrixColumns object pass in is null or empty");
				return;
			}

			writer.WriteStartElement("MatrixColumns");
				// Each column writes only its Width, always, as one MatrixColumn per entry in
				// collection order.
				foreach(MatrixColumn column in matrixColumns)
				{
					writer.WriteStartElement("MatrixColumn");
						writer.WriteElementString("Width", column.Width);
					writer.WriteEndElement();
				}
			writer.WriteEndElement();

			Manager.RegisterVerbose("End WriteMatrixColumns");
		} //End WriteMatrixColumns

		/// <summary>
		/// Writes the matrix rows.
		/// </summary>
		private void WriteMatrixRows(MatrixRowCollection matrixRows, XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin WriteMatrixRows");

			if (matrixRows == null || matrixRows.Count == 0)
			{
				Manager.RegisterVerbose("MatrixRows object pass in is null or empty");
				return;
			}

			writer.WriteStartElement("MatrixRows");
				// Each row always writes its Height, then its cells; WriteMatrixCells may leave
				// the MatrixCells element out.
				foreach(MatrixRow row in matrixRows)
				{
					writer.WriteStartElement("MatrixRow");
						writer.WriteElementString("Height", row.Height);

						WriteMatrixCells(row.MatrixCells, writer);
					writer.WriteEndElement();
				}
			writer.WriteEndElement();

			Manager.RegisterVerbose("End WriteMatrixRows");
		} //End WriteMatrixRows

		/// <summary>
		/// Writes the matrix cells.
		/// </summary>
		private void WriteMatrixCells(MatrixCellCollection matrixCells, XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin WriteMatrixCells");

			if(matrixCells == null || matrixCells.Count == 0)
			{
				Manager.RegisterVerbose("MatrixCells object pass in is null or empty");
				return;
			}

			// If no cell has controls the whole MatrixCells element is left out.
			if(!HasCellItems(matrixCells))
			{
				Manager.RegisterVerbose("MatixCells ReportItems are empty");
				return;
			}

			writer.WriteStartElement("MatrixCells"); //+1
				// Once any cell has controls, every cell is written, empty ones as empty
				// MatrixCell elements, so the count of MatrixCell elements matches the collection.
				foreach(MatrixCell cell in matrixCells)
				{
					writer.WriteStartElement("MatrixCell"); //+2
						if(cell.ReportItems != null && cell.ReportItems.Count > 0)
						{
							Manager.RegisterVerbose("Finding ReportItems Surrogate");
							SurrogateBase surrogate = Manager.Surrogates.GetSurrogate("ReportItems", NamespaceURI);
							if (surrogate != null)
							{
								Manager.RegisterVerbose("Returned ReportItems Surrogate");
								surrogate.Write(cell.ReportItems, writer);
							}
						}
					writer.WriteEndElement(); //-2
				}
			writer.WriteEndElement(); //-1

			Manager.RegisterVerbose("End WriteMatrixCells");
		} //End WriteMatrixCells

		/// <summary>
		/// Returns true at the first cell that holds at least one control; an empty collection, or
		/// one of only empty cells, gives false. For example, cells with 0, 0 and 1 controls return
		/// true at the third cell.
		/// </summary>
		private static bool HasCellItems(MatrixCellCollection matrixCells)
		{
			foreach (MatrixCell cell in matrixCells)
				if (cell.ReportItems != null && cell.ReportItems.Count > 0)
					return true;
			return false;
		}

		/// <summary>
		/// Writes the matrix row groupings.
		/// </summary>
		private void WriteRowGroupings(RowGroupingCollection rowGroupings, XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin WriteRowGroupings");

			if (rowGroupings == null || rowGroupings.Count == 0)
			{
				Manager.RegisterVerbose("RowGroupings object pass in is null or empty");
				return;
			}

			writer.WriteStartElement("RowGroupings"); //+1
				foreach (RowGrouping rowGrouping in rowGroupings)
				{
					writer.WriteStartElement("RowGrouping"); //+2
					// Each grouping writes FixedHeader (when it differs from the default),
					// DynamicRows, Width and StaticRows; row groupings write Width where column
					// groupings write Height.
					if (rowGrouping.FixedHeader != Manager.Defaults.FixedHeaderDefault)
						writer.WriteElementString("FixedHeader", XmlConvert.ToString(rowGrouping.FixedHeader));

					// The DynamicRows name passed here is also the end tag that
					// ReadDynamicColumnsRows uses to stop when the element is read back.
					WriteDynamicColumnsRows(rowGrouping.DynamicRows, writer, "DynamicRows");

					writer.WriteElementString("Width", rowGrouping.Width);

					WriteStaticRowsColumns(rowGrouping.StaticRows, writer, "StaticRows");
				writer.WriteEndElement(); //-2
				}
			writer.WriteEndElement(); //-1

			Manager.RegisterVerbose("End WriteRowGroupings");
		} //End WriteRowGroupings
		#endregion
	}
}
