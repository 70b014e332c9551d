/*
 * Reads and writes the XML form of a Tablix report item and its nested structure: the corner, the
 * body's columns and rows, cells, and the recursive row and column member hierarchies. ReadElement
 * walks the element's children in whatever order they appear, and delegates to private Read
 * helpers that each loop until the end tag of the element they were entered on. WriteElement does
 * the reverse in a fixed order, mostly skipping values equal to the Manager's defaults. Shared
 * pieces such as styles, visibility, sorting, grouping and embedded report items go through other
 * surrogates. The line-position fields are the only state kept between calls.
 */
namespace GrapeCity.QuaveRen.ReportObjectModel.Rdl.Surrogates
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Xml;
	using GrapeCity.QuaveRen.Extensibility.Definition.Components;
	using GrapeCity.QuaveRen.PageReportModel;
	using GrapeCity.QuaveRen.ReportObjectModel.Rdl.Persistence;
	using GrapeCity.QuaveRen.ReportsCore.ReportObjectModel.Rdl.Surrogates;
	using GrapeCity.Enterprise.Data.DataEngine.Expressions;

	/// <summary>
	/// Reading and writing share the same Manager instance. The constructor forks it with Fork2008
	/// and registers under the element name "Tablix", so every Manager call below goes to that
	/// forked instance.
	/// </summary>
	internal sealed class TablixSurrogate : DataRegionSurrogate<Tablix>
	{
		/// <summary>
		/// Line of the most recent non-extension Tablix child element. It is passed to the error
		/// reporter when a value fails to parse or validate.
		/// </summary>
		private int _lineNumber;

		/// <summary>
		/// Column partner of _lineNumber. Both fields are only assigned in ReadElement, so nested
		/// readers report the position of the top-level Tablix child they are inside, such as
		/// TablixBody.
		/// </summary>
		private int _linePosition;

		/// <summary>
		/// Constructor for the TablixSurrogate class.
		/// </summary>
		/// <param name="manager">Reference to the manager object.</param>
		public TablixSurrogate(Manager manager)
			: base(manager.Fork2008(), "Tablix") //Custom Manager
		{
		}

		/// <summary>
		/// Deserialize the object.
		/// </summary>
		/// <param name="reader">XmlReader used to deserialize the object.</param>
		/// <param name="tablix">Tablix object being deserialized.</param>
		protected override void ReadElement(ManagedXmlReader reader, Tablix tablix)
		{
			// tablix cannot be empty
			if (reader.IsEmptyElement)
				return;

			// When attributes are present, Name is taken from them. Reading it this way leaves
			// Name unchanged when the element has no attributes at all.
			if (reader.AttributeCount > 0)
			{
				tablix.Name = reader.GetAttribute("Name");
				// Returns the reader to the element node so the child loop starts from the Tablix
				// element itself, not from an attribute.
				reader.MoveToElement();
			}

			// ReadNextElement advances to each child element and stops at the closing "Tablix"
			// tag, so children may appear in any order.
			while (ReadNextElement(reader, ElementName))
			{
				// Properties common to every data region are offered to the base class first. Only
				// elements it does not claim fall through to the Tablix-specific handling.
				if (!ReadDataRegionProperty(tablix, reader))
				{
					// Elements in the extension namespace are matched by local name separately. A
					// name that exists in both namespaces therefore never reaches the main switch.
					if (Manager.IsDDRdlExtensionNamespace(reader.NamespaceURI))
					{
						switch (reader.LocalName)
						{
							case "FixedHeight":
								// ValidateLength checks the text against the bounds 0 and 160. The
								// same bounds are used for every length read in this class except
								// the span counts.
								tablix.FixedHeight = SurrogateCommon.ValidateLength(reader.ReadString(), "FixedHeight", 0f, 160f);
								break;
							case "FixedWidth":
								tablix.FixedWidth = SurrogateCommon.ValidateLength(reader.ReadString(), "FixedWidth", 0f, 160f);
								break;
							case "LayerName":
								tablix.LayerName = reader.ReadString();
								break;
							case "OverflowName":
								tablix.OverflowName = reader.ReadString();
								break;
							default:
								// Unknown extension elements only register a warning, and reading
								// continues with the next sibling.
								Manager.RegisterWarning("Expected element 'Properties'.");
								break;
						}
					}
					else
					{
						// The position is captured before the value is read, so a later error
						// points at the start of the offending element.
						_lineNumber = reader.LineNumber;
						_linePosition = reader.LinePosition;
						switch( reader.LocalName)
						{
							// Each case reads one child. Sub-structures go to a dedicated helper
							// or another surrogate, and scalars are parsed from the element text.
							case ("ActionInfo"):
								tablix.ActionInfo = ReadUsingSurrogate<ActionInfo>("ActionInfo", reader);
								break;
							case ("Bookmark"):
								tablix.Bookmark = ExpressionInfo.Parse(reader.ReadString());
								break;
							case ("TablixCorner"):
								tablix.TablixCorner = ReadTablixCorner(reader);
								break;
							case ("TablixBody"):
								ReadTablixBody(reader, tablix.TablixBody);
								break;
							case( "TablixColumnHierarchy"):
								ReadTablixHierarchy(reader, tablix.TablixColumnHierarchy);
								break;
							case ("TablixRowHierarchy"):
								ReadTablixHierarchy(reader, tablix.TablixRowHierarchy);
								break;
							case ("LayoutDirection"):
								try
								{
									string layoutDirection = reader.ReadString();
									// The parse ignores case, so "ltr" matches the LTR member. A
									// value that matches no member throws ArgumentException, which
									// is reported as an invalid data type and leaves the previous
									// LayoutDirection in place.
									tablix.LayoutDirection = (LayoutDirection)Enum.Parse(typeof(LayoutDirection), layoutDirection, true);
								}
								catch (ArgumentException)
								{
									SurrogateCommon.ProcessInvalidDataTypeError(reader.LocalName, _lineNumber, _linePosition);
								}
								break;
							// ValidateInteger takes the lower and upper bounds plus the stored
							// position for its error report. Here the range is 0 through
							// Int32.MaxValue.
							case ("GroupsBeforeRowHeaders"):
								// There is no upper limit, only requirement is for it to be >= 0.
								tablix.GroupsBeforeRowHeaders = SurrogateCommon.ValidateInteger(reader.ReadString(), "GroupsBeforeRowHeaders", 0, Int32.MaxValue, _lineNumber, _linePosition);
								break;
							case ("RepeatColumnHeaders"):
								try
								{
									// ReadBool throws FormatException on text it cannot convert.
									// Each boolean case catches that, reports it, and keeps the
									// property's current value.
									tablix.RepeatColumnHeaders = reader.ReadBool();
								}
								catch (FormatException)
								{
									SurrogateCommon.ProcessInvalidDataTypeError("RepeatColumnHeaders", _lineNumber, _linePosition);
								}
								break;
							case ("RepeatRowHeaders"):
								try
								{
									tablix.RepeatRowHeaders = reader.ReadBool();
								}
								catch (FormatException)
								{
									SurrogateCommon.ProcessInvalidDataTypeError("RepeatRowHeaders", _lineNumber, _linePosition);
								}
								break;
							case ("FixedColumnHeaders"):
								try
								{
									tablix.FixedColumnHeaders = reader.ReadBool();
								}
								catch (FormatException)
								{
									SurrogateCommon.ProcessInvalidDataTypeError("FixedColumnHeaders", _lineNumber, _linePosition);
								}
								break;
							case ("FixedRowHeaders"):
								try
								{
									tablix.FixedRowHeaders = reader.ReadBool();
								}
								catch (FormatException)
								{
									SurrogateCommon.ProcessInvalidDataTypeError("FixedRowHeaders", _lineNumber, _linePosition);
								}
								break;
							case ("RepeatToFill"):
								try
								{
									tablix.RepeatToFill = reader.ReadBool();
								}
								catch (FormatException)
								{
									SurrogateCommon.ProcessInvalidDataTypeError("RepeatToFill", _lineNumber, _linePosition);
								}
								break;
							case ("FrozenRows"):
								// There is no upper limit, only requirement is for it to be >= 0.
								tablix.FrozenRows = SurrogateCommon.ValidateInteger(reader.ReadString(), "FrozenRows", 0, Int32.MaxValue, _lineNumber, _linePosition);
								break;
							case ("FrozenColumns"):
								//There is no documented upper limit for this right now so I use Int32.Max as the limit.
								tablix.FrozenColumns = SurrogateCommon.ValidateInteger(reader.ReadString(), "FrozenColumns", 0, Int32.MaxValue, _lineNumber, _linePosition);
								break;
							case ("OmitBorderOnPageBreak"):
								try
								{
									tablix.OmitBorderOnPageBreak = reader.ReadBool();
								}
								catch (FormatException)
								{
									SurrogateCommon.ProcessInvalidDataTypeError("OmitBorderOnPageBreak", _lineNumber, _linePosition);
								}
								break;
							case ("Custom"):
								tablix.Custom = ReadUsingSurrogate<Custom>("Custom", reader);
								break;
							case ("DataElementName"):
								tablix.DataElementName = reader.ReadString();
								break;
							case ("DataElementOutput"):
								try
								{
									// Unlike LayoutDirection, this parse is case-sensitive. A name
									// that differs from a member only in letter case throws
									// ArgumentException and is reported.
									tablix.DataElementOutput = (DataElementOutput)Enum.Parse(typeof(DataElementOutput), reader.ReadString());
								}
								catch (ArgumentException)
								{
									SurrogateCommon.ProcessInvalidDataTypeError(reader.LocalName, _lineNumber, _linePosition);
								}
								break;
							case ("SortExpressions"):
								// Parsed sort expressions are appended to the existing Sorting
								// collection rather than replacing it. If the element appears
								// twice, both sets accumulate.
								SortByCollection collSort = ReadUsingSurrogate<SortByCollection>("SortExpressions", reader);

								//attributes/properties can be null in case of an error
								if (collSort != null)
									tablix.Sorting.AddRange(collSort);
								break;
							case ("PageName"):
								tablix.PageName = ExpressionInfo.Parse(reader.ReadString());
								break;
							case( "CustomProperties"):
								//For CustomProperty
								ReadCustomProperties(tablix.CustomProperties, reader);
								break;
							case( "Height"):
									//For ReportItem
								tablix.Height = SurrogateCommon.ValidateLength(reader.ReadString(), "Height", 0f, 160f);
								break;
							case ("KeepTogether"):
							//For ReportItem
								try
								{
									tablix.KeepTogether = reader.ReadBool();
								}
								catch (FormatException)
								{
									SurrogateCommon.ProcessInvalidDataTypeError("KeepTogether", _lineNumber, _linePosition);
								}
								break;
							case ("DocumentMapLabel"):
							//For ReportItem
								tablix.Label = ExpressionInfo.Parse(reader.ReadString());
								break;
							case ("Left"):
							//For ReportItem
								tablix.Left = SurrogateCommon.ValidateLength(reader.ReadString(), "Left", 0f, 160f);
								break;
							case ("LinkToChild"):
							//For ReportItem
								tablix.LinkToChild = reader.ReadString();
								break;
							case ("NoRowsMessage"):
							//For ReportItem
								tablix.NoRows = ExpressionInfo.Parse(reader.ReadString());
								break;
							case ("PageBreak"):
							//For ReportItem
								tablix.PageBreak = ReadUsingSurrogate<PageBreak>("PageBreak", reader);
								break;
							case ("PageBreakAtEnd"):
							//For ReportItem
								try
								{
									tablix.PageBreakAtEnd = reader.ReadBool();
								}
								catch (FormatException)
								{
									SurrogateCommon.ProcessInvalidDataTypeError("PageBreakAtEnd", _lineNumber, _linePosition);
								}
								break;
							case ("PageBreakAtStart"):
							//For ReportItem
								try
								{
									tablix.PageBreakAtStart = reader.ReadBool();
								}
								catch (FormatException)
								{
									SurrogateCommon.ProcessInvalidDataTypeError("PageBreakAtStart", _lineNumber, _linePosition);
								}
								break;
							case ("RepeatWith"):
							//For ReportItem
								tablix.RepeatWith = reader.ReadString();
								break;
							case ("Style"):
							//For ReportItem
								tablix.Style = ReadUsingSurrogate<Style>("Style", reader);
								break;
							case ("ToolTip"):
							//For ReportItem
								tablix.ToolTip = ExpressionInfo.Parse(reader.ReadString());
								break;
							case ("Top"):
							//For ReportItem
								tablix.Top = SurrogateCommon.ValidateLength(reader.ReadString(), "Top", 0f, 160f);
								break;
							case ("Visibility"):
							//For ReportItem
								tablix.Visibility = ReadUsingSurrogate<Visibility>("Visibility", reader);
								break;
							case ("Width"):
							//For ReportItem
								tablix.Width = SurrogateCommon.ValidateLength(reader.ReadString(), "Width", 0f, 160f);
								break;
							case ("ZIndex"):
							//For ReportItem
								//There is no documented upper limit for this right now so I use Int32.Max as the limit.
								tablix.ZIndex = SurrogateCommon.ValidateInteger(reader.ReadString(), "ZIndex", 0, Int32.MaxValue, _lineNumber, _linePosition);
								break;
							case ("TopMargin"):
							//For ReportItem
								tablix.TopMargin = SurrogateCommon.ValidateLength(reader.ReadString(), "TopMargin", 0f, 160f);
								break;
							case ("LeftMargin"):
							//For ReportItem
								tablix.LeftMargin = SurrogateCommon.ValidateLength(reader.ReadString(), "LeftMargin", 0f, 160f);
								break;
							case ("RightMargin"):
							//For ReportItem
								tablix.RightMargin = SurrogateCommon.ValidateLength(reader.ReadString(), "RightMargin", 0f, 160f);
								break;
							case ("BottomMargin"):
							//For ReportItem
								tablix.BottomMargin = SurrogateCommon.ValidateLength(reader.ReadString(), "BottomMargin", 0f, 160f);
								break;
							case ("CanScroll"):
								try
								{
									tablix.CanScroll = reader.ReadBool();
								}
								catch (FormatException)
								{
									SurrogateCommon.ProcessInvalidDataTypeError("CanScroll", _lineNumber, _linePosition);
								}
								break;
							case ("BandLayoutOptions"):
								tablix.BandLayoutOptions = ReadUsingSurrogate<BandLayoutOptions>("BandLayoutOptions", reader);
								break;
							default:
								// Anything not matched by the base class or these cases is
								// reported as a warning and skipped. Reading is not aborted.
								Manager.RegisterWarning("Unexpected node for Tablix: {0},", reader.LocalName);
								break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Reads a TablixCells collection. Every child element is treated as one cell whether or
		/// not it is named TablixCell, and all of its children are read up to the closing
		/// "TablixCell" tag.
		/// </summary>
		private List<TablixCell> ReadTablixCells(ManagedXmlReader reader)
		{
			Manager.RegisterVerbose("Begin Read" + reader.LocalName);

			// The current element's name is remembered so the outer loop ends at the matching end
			// tag.
			var endElementName = reader.LocalName;
			var listTablixCells = new List<TablixCell>();

			// Each iteration of this loop consumes one cell element, including its subtree.
			while (ReadNextElement(reader, endElementName))
			{
				var tablixCell = new TablixCell();
				// An empty cell element has no end tag, so the inner loop is skipped and a default
				// cell is still added to the list.
				if (!reader.IsEmptyElement)
					while (ReadNextElement(reader, "TablixCell"))
					{
						// AutoMerge is the only extension element recognised on a cell. Other
						// extension elements fall through without a warning, and continue moves on
						// to the next child.
						if (Manager.IsDDRdlExtensionNamespace(reader.NamespaceURI))
						{
							switch (reader.LocalName)
							{
								case "AutoMerge":
									try
									{
										tablixCell.AutoMerge = reader.ReadBool();
									}
									catch (FormatException)
									{
										SurrogateCommon.ProcessInvalidDataTypeError("AutoMerge", _lineNumber, _linePosition);
									}
									break;
							}

							// Without this continue, an extension element would also reach the
							// standard switch below and produce an unexpected-node warning.
							continue;
						}

						// ReadBool errors here report _lineNumber and _linePosition, which were
						// set while reading the enclosing top-level Tablix child.
						switch (reader.LocalName)
						{
							case ("DataElementName"):
								tablixCell.DataElementName = reader.ReadString();
								break;
							case ("DataElementOutput"):
								try
								{
									tablixCell.DataElementOutput = (DataElementOutput)Enum.Parse(typeof(DataElementOutput), reader.ReadString());
								}
								catch (ArgumentException)
								{
									SurrogateCommon.ProcessInvalidDataTypeError(reader.LocalName, _lineNumber, _linePosition);
								}
								break;
							case ("CellContents"):
								tablixCell.CellContents = ReadCellContents(reader);
								break;
							default:
								Manager.RegisterWarning("Unexpected node for TablixCell: {0},", reader.LocalName);
								break;
						}
					}

				// The cell is added even when none of its children were recognised, so the list
				// count matches the number of cell elements.
				listTablixCells.Add(tablixCell);
			}

			Manager.RegisterVerbose("End Read" + endElementName);
			return listTablixCells;
		}

		/// <summary>
		/// Reads TablixRows. Each child element becomes one TablixRow whose Height and cells are
		/// read until the closing "TablixRow" tag.
		/// </summary>
		private List<TablixRow> ReadTablixRows(ManagedXmlReader reader)
		{
			Manager.RegisterVerbose("Begin Read" + reader.LocalName);

			var endElementName = reader.LocalName;
			var listTablixRows = new List<TablixRow>();

			// Unlike ReadTablixCells, there is no empty-element check before entering a row's
			// inner loop.
			while (ReadNextElement(reader, endElementName))
			{
				var tablixRow = new TablixRow();
				// Nested cells are read through ReadTablixCells and appended in document order.
				// Cell positions in the list are their column positions in the row.
				while (ReadNextElement(reader, "TablixRow"))
				{
					switch (reader.LocalName)
					{
						case ("Height"):
							tablixRow.Height = SurrogateCommon.ValidateLength(reader.ReadString(), "Height", 0f, 160f);
							break;

						case "TablixCells":
							tablixRow.TablixCells.AddRange(ReadTablixCells(reader));
							break;

						default:
							Manager.RegisterWarning("Unexpected node for TablixRow: {0},", reader.LocalName);
							break;
					}
				}

				listTablixRows.Add(tablixRow);
			}

			Manager.RegisterVerbose("End Read" + endElementName);
			return listTablixRows;
		}

		/// <summary>
		/// Reads TablixCornerRows using three nested loops: the collection, each corner row, and
		/// each corner cell. Every child of a corner row is taken as a TablixCornerCell.
		/// </summary>
		private List<TablixCornerRow> ReadTablixCornerRows(ManagedXmlReader reader)
		{
			Manager.RegisterVerbose("Begin Read" + reader.LocalName);

			var endElementName = reader.LocalName;
			var lsttablixCornerRow = new List<TablixCornerRow>();

			// The outer loop ends at the collection's own end tag, recorded in endElementName.
			while (ReadNextElement(reader, endElementName))
			{
				var tablixCornerRow = new TablixCornerRow();
				// Each pass of this middle loop creates exactly one corner cell, so a row with
				// three child elements yields three cells even if some contain nothing recognised.
				while (ReadNextElement(reader, "TablixCornerRow"))
				{
					var tablixCornerCell = new TablixCornerCell();
					// Only CellContents is meaningful inside a corner cell. Other children produce
					// a warning.
					while (ReadNextElement(reader, "TablixCornerCell"))
					{
						switch (reader.LocalName)
						{
							case ("CellContents"):
								tablixCornerCell.CellContents = ReadCellContents(reader);
								break;

							default:
								Manager.RegisterWarning("Unexpected node for TablixCornerCell: {0},", reader.LocalName);
								break;
						}
					}
					tablixCornerRow.TablixCornerCell.Add(tablixCornerCell);
				}
				lsttablixCornerRow.Add(tablixCornerRow);
			}

			Manager.RegisterVerbose("End Read" + endElementName);
			return lsttablixCornerRow;
		}

		/// <summary>
		/// Reads a TablixMembers collection and recurses for nested TablixMembers. The depth of the
		/// resulting TablixMember tree matches the nesting depth in the XML.
		/// </summary>
		private List<TablixMember> ReadTablixMembers(ManagedXmlReader reader)
		{
			Manager.RegisterVerbose("Begin Read" + reader.LocalName);

			var endElementName = reader.LocalName;
			var listTablixMembers = new List<TablixMember>();

			while (ReadNextElement(reader, endElementName))
			{
				var tablixMember = new TablixMember();
				while (ReadNextElement(reader, "TablixMember"))
				{
					switch (reader.LocalName)
					{
						// The XML element is "Group", but the surrogate is looked up under
						// "Grouping". The writer also passes "Grouping" when writing this value.
						case ("Group"):
							tablixMember.Grouping = ReadUsingSurrogate<Grouping>("Grouping", reader);
							break;

						case ("SortExpressions"):
							var collSort = ReadUsingSurrogate<SortByCollection>("SortExpressions", reader);

							//attributes/properties can be null in case of an error
							if (collSort != null)
								tablixMember.Sorting.AddRange(collSort);
							break;

						case ("Visibility"):
							tablixMember.Visibility = ReadUsingSurrogate<Visibility>("Visibility", reader);
							break;

						// The header's Parent is set right after reading so it can navigate back
						// to its member. This assumes ReadTablixHeader always returns an instance,
						// which it does.
						case ("TablixHeader"):
							tablixMember.TablixHeader = ReadTablixHeader(reader);
							tablixMember.TablixHeader.Parent = tablixMember;
							break;

						// Recursive call. The nested collection's end tag becomes the inner loop's
						// stop condition, so the outer loop resumes after it.
						case ("TablixMembers"):
							tablixMember.TablixMembers.AddRange(ReadTablixMembers(reader));
							break;

						case("CustomProperties"):
							ReadCustomProperties(tablixMember.CustomProperties, reader);
							break;

						case ("FixedData"):
							try
							{
								tablixMember.FixedData = reader.ReadBool();
							}
							catch (FormatException)
							{
								SurrogateCommon.ProcessInvalidDataTypeError("FixedData", _lineNumber, _linePosition);
							}
							break;

						case ("HideIfNoRows"):
							try
							{
								tablixMember.HideIfNoRows = reader.ReadBool();
							}
							catch (FormatException)
							{
								SurrogateCommon.ProcessInvalidDataTypeError("HideIfNoRows", _lineNumber, _linePosition);
							}
							break;

						case ("RepeatOnNewPage"):
							try
							{
								tablixMember.RepeatOnNewPage = reader.ReadBool();
							}
							catch (FormatException)
							{
								SurrogateCommon.ProcessInvalidDataTypeError("RepeatOnNewPage", _lineNumber, _linePosition);
							}
							break;

						case ("KeepTogether"):
							try
							{
								tablixMember.KeepTogether = reader.ReadBool();
							}
							catch (FormatException)
							{
								SurrogateCommon.ProcessInvalidDataTypeError("KeepTogether", _lineNumber, _linePosition);
							}
							break;

						case ("DataElementName"):
							tablixMember.DataElementName = reader.ReadString();
							break;

						case ("DataElementOutput"):
							try
							{
								tablixMember.DataElementOutput = (DataElementOutput)Enum.Parse(typeof(DataElementOutput), reader.ReadString());
							}
							catch (ArgumentException)
							{
								SurrogateCommon.ProcessInvalidDataTypeError(reader.LocalName, _lineNumber, _linePosition);
							}
							break;

						case ("KeepWithGroup"):
							try
							{
								// KeepWithGroup is parsed ignoring case, like LayoutDirection, so
								// "before" and "Before" map to the same member if such a member
								// exists.
								tablixMember.KeepWithGroup = (KeepWithGroup)Enum.Parse(typeof(KeepWithGroup), reader.ReadString(), true);
							}
							catch (ArgumentException)
							{
								SurrogateCommon.ProcessInvalidDataTypeError(reader.LocalName, _lineNumber, _linePosition);
							}
							break;

						default:
							Manager.RegisterWarning("Unexpected node for TablixMember: {0},", reader.LocalName);
							break;
					}
				}

				// One member is added per child element, in document order. That order defines the
				// order of groups in the hierarchy.
				listTablixMembers.Add(tablixMember);
			}

			Manager.RegisterVerbose("End Read" + endElementName);
			return listTablixMembers;
		}

		/// <summary>
		/// Reads TablixColumns. Each child element becomes a TablixColumn carrying only a Width,
		/// and columns keep their document order.
		/// </summary>
		private List<TablixColumn> ReadTablixColumns(ManagedXmlReader reader)
		{
			Manager.RegisterVerbose("Begin Read" + reader.LocalName);

			var endElementName = reader.LocalName;
			var tablixColumns = new List<TablixColumn>();

			while (ReadNextElement(reader, endElementName))
			{
				var tablixColumn = new TablixColumn();
				while (ReadNextElement(reader, "TablixColumn"))
				{
					switch (reader.LocalName)
					{
						case ("Width"):
							tablixColumn.Width = SurrogateCommon.ValidateLength(reader.ReadString(), "Width", 0f, 160f);
							break;
						default:
							Manager.RegisterWarning("Unexpected node for TablixColumn: {0},", reader.LocalName);
							break;
					}
				}
				tablixColumns.Add(tablixColumn);
			}

			Manager.RegisterVerbose("End Read" + endElementName);
			return tablixColumns;
		}

		/// <summary>
		/// Reads one CellContents element. ColSpan and RowSpan are validated integers, and any
		/// other child is taken as the single embedded report item.
		/// </summary>
		private CellContents ReadCellContents(ManagedXmlReader reader)
		{
			Manager.RegisterVerbose("Begin ReadCellContents");

			var endElementName = reader.LocalName;
			var cellContents = new CellContents();

			// An empty CellContents element yields a default CellContents with no report item.
			if (!reader.IsEmptyElement)
				while (ReadNextElement(reader, endElementName))
				{
					switch (reader.LocalName)
					{
						// Span values must be at least 1, unlike the other integers here, which
						// allow 0. A ColSpan of "0" is therefore reported as invalid.
						case ("ColSpan"):
							cellContents.ColSpan = SurrogateCommon.ValidateInteger(reader.ReadString(), "ColSpan", 1, Int32.MaxValue, _lineNumber, _linePosition);
							break;

						case ("RowSpan"):
							cellContents.RowSpan = SurrogateCommon.ValidateInteger(reader.ReadString(), "RowSpan", 1, Int32.MaxValue, _lineNumber, _linePosition);
							break;

						default:
							// The child's local name selects the surrogate, so a Textbox element
							// is read by whatever surrogate is registered under "Textbox". If
							// several item elements appear, the last one read wins.
							var reportItem = ReadUsingSurrogate<ReportItem>(reader.LocalName, reader);
							//If the item deserialized wasn't a ReportItem quit
							if (reportItem == null)
							{
								// The error names the element using this surrogate's NamespaceURI
								// joined to the child's local name with ':'.
								Manager.RegisterError("ReportItem deserialization failed for element: [{0}].", string.Concat(NamespaceURI,
									':', reader.LocalName));
								// Skip consumes the unreadable element and its subtree so the loop
								// can continue with the next sibling.
								reader.Skip();
							}
							else
							{
								// ResetLocation is applied before the item is attached, because
								// the item's position inside a cell is governed by the cell, not
								// by its own Top and Left.
								SurrogateBase.ResetLocation(reportItem);
								cellContents.ReportItem = reportItem;
								reportItem.Parent = cellContents;
							}

							break;
					}
				}

			Manager.RegisterVerbose("End ReadCellContents");
			return cellContents;
		}

		/// <summary>
		/// Reads a TablixHeader: its Size length and its CellContents. Any other child produces a
		/// warning.
		/// </summary>
		private TablixHeader ReadTablixHeader(ManagedXmlReader reader)
		{
			Manager.RegisterVerbose("Begin ReadTablixHeader");

			var endElementName = reader.LocalName;
			var tablixHeader = new TablixHeader();

			while (ReadNextElement(reader, endElementName))
			{
				switch (reader.LocalName)
				{
					case ("Size"):
						tablixHeader.Size = SurrogateCommon.ValidateLength(reader.ReadString(), "Size", 0f, 160f);
						break;

					case ("CellContents"):
						tablixHeader.CellContents = ReadCellContents(reader);
						break;

					default:
						Manager.RegisterWarning("Unexpected node for TablixHeader: {0},", reader.LocalName);
						break;
				}
			}

			Manager.RegisterVerbose("End ReadTablixHeader");
			return tablixHeader;
		}

		/// <summary>
		/// Reads TablixCorner. Only the TablixCornerRows child is recognised, and its rows are
		/// appended to the corner's existing collection.
		/// </summary>
		private TablixCorner ReadTablixCorner(ManagedXmlReader reader)
		{
			Manager.RegisterVerbose("Begin ReadTablixCorner");

			var endElementName = reader.LocalName;
			var tablixCorner = new TablixCorner();

			while (ReadNextElement(reader, endElementName))
			{
				switch (reader.LocalName)
				{
					case ("TablixCornerRows"):
						tablixCorner.TablixCornerRows.AddRange(ReadTablixCornerRows(reader));
						break;

					default:
						Manager.RegisterWarning("Unexpected node for TablixCorner: {0},", reader.LocalName);
						break;
				}
			}

			Manager.RegisterVerbose("End ReadTablixCorner");
			return tablixCorner;
		}

		/// <summary>
		/// Fills the supplied TablixBody in place rather than returning a new one. Columns and rows
		/// are appended to the collections it already holds.
		/// </summary>
		private void ReadTablixBody(ManagedXmlReader reader, TablixBody tablixBody)
		{
			Manager.RegisterVerbose("Begin ReadTablixBody");

			var endElementName = reader.LocalName;
			while (ReadNextElement(reader, endElementName))
			{
				switch (reader.LocalName)
				{
					case ("TablixColumns"):
						tablixBody.TablixColumns.AddRange(ReadTablixColumns(reader));
						break;

					case ("TablixRows"):
						tablixBody.TablixRows.AddRange(ReadTablixRows(reader));
						break;

					default:
						Manager.RegisterWarning("Unexpected node for TablixBody: {0},", reader.LocalName);
						break;
				}
			}

			Manager.RegisterVerbose("End ReadTablixBody");
		}

		/// <summary>
		/// Fills the supplied row or column hierarchy in place, appending the top-level members
		/// read from its TablixMembers child.
		/// </summary>
		private void ReadTablixHierarchy(ManagedXmlReader reader, TablixHierarchy tablixHierarchy)
		{
			Manager.RegisterVerbose("Begin ReadTablixHierarchy");

			var endElementName = reader.LocalName;
			while (ReadNextElement(reader, endElementName))
			{
				switch (reader.LocalName)
				{
					case ("TablixMembers"):
						tablixHierarchy.TablixMembers.AddRange(ReadTablixMembers(reader));
						break;

					default:
						Manager.RegisterWarning("Unexpected node for TablixHierarchy: {0},", reader.LocalName);
						break;
				}
			}

			Manager.RegisterVerbose("End ReadTablixHierarchy");
		}

		#region Write Methods

		/// <summary>
		/// This method serializes the tablix objects.
		/// </summary>
		/// <param name="writer">XmlWriter used to serialize the object.</param>
		/// <param name="tablix">Tablix object being serialized.</param>
		protected override void WriteElement(XmlWriter writer, Tablix tablix)
		{
			// A tablix without a name is not written at all. Nothing is emitted, not even an empty
			// element. The Length check throws if Name is null.
			if (tablix == null || tablix.Name.Length == 0)
			{
				Manager.RegisterVerbose("Tablix object passed in is null or contains no name.");
				return;
			}

			// The write order from here on is fixed: structure first, then tablix settings, data
			// region properties, report item properties, and extension elements.
			writer.WriteStartElement("Tablix");
			writer.WriteAttributeString("Name", tablix.Name);

			// The corner is written before the body, and both are skipped entirely when they have
			// nothing to write.
			WriteTablixCorner(tablix.TablixCorner, writer);
			WriteTablixBody(tablix.TablixBody, writer);

			// Both hierarchy elements are always emitted, even when their member collections are
			// empty and WriteTablixMembers writes nothing inside them.
			writer.WriteStartElement("TablixColumnHierarchy");
			WriteTablixMembers(tablix.TablixColumnHierarchy.TablixMembers, writer);
			writer.WriteEndElement();

			writer.WriteStartElement("TablixRowHierarchy");
			WriteTablixMembers(tablix.TablixRowHierarchy.TablixMembers, writer);
			writer.WriteEndElement();

			// Written upper-cased with the invariant culture, for example a member named Rtl would
			// become "RTL". The case-insensitive parse in ReadElement reads it back either way.
			if (tablix.LayoutDirection != LayoutDirection.LTR)
				writer.WriteElementString("LayoutDirection", tablix.LayoutDirection.ToString().ToUpper(CultureInfo.InvariantCulture));

			// Each scalar is written only when it differs from the Manager's default, so a round
			// trip of a default-valued tablix omits these elements.
			if (tablix.GroupsBeforeRowHeaders != Manager.Defaults.GroupsBeforeRowHeadersDefault)
				writer.WriteElementString("GroupsBeforeRowHeaders", XmlConvert.ToString(tablix.GroupsBeforeRowHeaders));

			if (tablix.RepeatColumnHeaders != Manager.Defaults.RepeatColumnHeadersDefault)
				writer.WriteElementString("RepeatColumnHeaders", XmlConvert.ToString(tablix.RepeatColumnHeaders));

			if (tablix.RepeatToFill != Manager.Defaults.RepeatToFillDefault)
				writer.WriteElementString("RepeatToFill", XmlConvert.ToString(tablix.RepeatToFill));

			if (tablix.RepeatRowHeaders != Manager.Defaults.RepeatRowHeadersDefault)
				writer.WriteElementString("RepeatRowHeaders", XmlConvert.ToString(tablix.RepeatRowHeaders));

			if (tablix.FrozenRows != Manager.Defaults.FrozenRowsDefault)
				writer.WriteElementString("FrozenRows", XmlConvert.ToString(tablix.FrozenRows));

			if (tablix.FrozenColumns != Manager.Defaults.FrozenColumnsDefault)
				writer.WriteElementString("FrozenColumns", XmlConvert.ToString(tablix.FrozenColumns));

			if (tablix.FixedColumnHeaders != Manager.Defaults.FixedColumnHeadersDefault)
				writer.WriteElementString("FixedColumnHeaders", XmlConvert.ToString(tablix.FixedColumnHeaders));

			if (tablix.FixedRowHeaders != Manager.Defaults.FixedRowHeadersDefault)
				writer.WriteElementString("FixedRowHeaders", XmlConvert.ToString(tablix.FixedRowHeaders));

			if (tablix.OmitBorderOnPageBreak != Manager.Defaults.OmitBorderOnPageBreakDefault)
				writer.WriteElementString("OmitBorderOnPageBreak", XmlConvert.ToString(tablix.OmitBorderOnPageBreak));

			// KeepTogether is written only when true, and then always as "true", rather than being
			// compared with a Manager default.
			if (tablix.KeepTogether)
				writer.WriteElementString("KeepTogether", XmlConvert.ToString(tablix.KeepTogether));

			// NoRows is compared with ExpressionInfo.EmptyString, so an empty message is not
			// written.
			if (tablix.NoRows != ExpressionInfo.EmptyString)
				writer.WriteElementString("NoRowsMessage", tablix.NoRows);

			// Shared data region elements are written here, between the tablix-specific settings
			// and the page break settings.
			WriteDataRegionProperties(writer, tablix);

			// <PageBreak>
			if (tablix.PageBreak.BreakLocation != Manager.Defaults.PageBreakDefault)
				WriteUsingSurrogate(tablix.PageBreak, "PageBreak", writer);

			// PageBreakAtEnd and PageBreakAtStart follow the default-comparison rule, like the
			// settings above.
			if (tablix.PageBreakAtEnd != Manager.Defaults.PageBreakAtEndDefault)
				writer.WriteElementString("PageBreakAtEnd", XmlConvert.ToString(tablix.PageBreakAtEnd));

			if (tablix.PageBreakAtStart != Manager.Defaults.PageBreakAtStartDefault)
				writer.WriteElementString("PageBreakAtStart", XmlConvert.ToString(tablix.PageBreakAtStart));

			// <Filters>
			if (tablix.Filters != null && tablix.Filters.Count > 0)
				WriteUsingSurrogate(tablix.Filters, "Filters", writer);

			// <SortExpressions>
			if (tablix.Sorting.Count > 0)
				WriteUsingSurrogate(tablix.Sorting, "SortExpressions", writer);

			// PageName is written only when it is neither null nor the empty expression.
			if (null != tablix.PageName && ExpressionInfo.EmptyString != tablix.PageName)
				writer.WriteElementString("PageName", tablix.PageName);

			// <Action>
			if (tablix.ActionInfo != null)
				WriteUsingSurrogate(tablix.ActionInfo, "ActionInfo", writer);

			// ############ Report Item properties ############
			if (!SurrogateBase.IsCellLocated(tablix))
				if (!tablix.Top.IsUndefined)
					if (tablix.Top.IsValid)
						if (tablix.Top.ToTwips() != 0)
							writer.WriteElementString("Top", tablix.Top);

			// Top and Left are omitted for a tablix placed in a cell, and also when the value is
			// undefined, invalid, or converts to 0 twips. A Left of 0 is therefore never written.
			if (!SurrogateBase.IsCellLocated(tablix))
				if (!tablix.Left.IsUndefined)
					if (tablix.Left.IsValid)
						if (tablix.Left.ToTwips() != 0)
							writer.WriteElementString("Left", tablix.Left);

			// Height and Width use the same cell and validity checks as Top and Left, but a zero
			// value is still written.
			if (!SurrogateBase.IsCellLocated(tablix))
				if (!tablix.Height.IsUndefined)
					if (tablix.Height.IsValid)
						writer.WriteElementString("Height", tablix.Height);

			if (!SurrogateBase.IsCellLocated(tablix))
				if (!tablix.Width.IsUndefined)
					if (tablix.Width.IsValid)
						writer.WriteElementString("Width", tablix.Width);

			// ZIndex is written only when it differs from the Manager default.
			if (tablix.ZIndex != Manager.Defaults.ZIndexDefault)
				writer.WriteElementString("ZIndex", XmlConvert.ToString(tablix.ZIndex));

			// Visibility is always handed to its surrogate, with no null or default check here.
			// Whether anything is written is up to that surrogate.
			WriteUsingSurrogate(tablix.Visibility, "Visibility", writer);

			// ToolTip is compared directly with EmptyString, while Label and Bookmark below are
			// also checked for null first.
			if (tablix.ToolTip != ExpressionInfo.EmptyString)
				writer.WriteElementString("ToolTip", tablix.ToolTip);

			if (tablix.Label != null && tablix.Label != ExpressionInfo.EmptyString)
				writer.WriteElementString("DocumentMapLabel", tablix.Label);

			// LinkToChild and RepeatWith are written when non-empty. Their Length checks assume
			// the strings are not null.
			if (tablix.LinkToChild.Length > 0)
				writer.WriteElementString("LinkToChild", tablix.LinkToChild);

			if (tablix.Bookmark != null && tablix.Bookmark != ExpressionInfo.EmptyString)
				writer.WriteElementString("Bookmark", tablix.Bookmark);

			if (tablix.RepeatWith.Length > 0)
				writer.WriteElementString("RepeatWith", tablix.RepeatWith);

			//For ReportItem
			if (tablix.CustomProperties.Count > 0)
				WriteUsingSurrogate(tablix.CustomProperties, "CustomProperties", writer);

			//For ReportItem
			if (tablix.DataElementName.Length > 0 && tablix.DataElementName != tablix.Name)
				writer.WriteElementString("DataElementName", tablix.DataElementName);

			//For ReportItem
			if (tablix.DataElementOutput != Manager.Defaults.DataElementOutputDefault)
				writer.WriteElementString("DataElementOutput", tablix.DataElementOutput.ToString());

			// NewSection and the extension elements that follow are written with the "dd" prefix
			// in the extension namespace.
			if (tablix.NewSection != Manager.Defaults.NewSectionDefault)
				writer.WriteElementString("dd", "NewSection", Manager.RdlExtensionNs(), XmlConvert.ToString(tablix.NewSection));

			// FixedHeight and FixedWidth are written whenever they are defined and valid, with no
			// default comparison.
			if (!tablix.FixedHeight.IsUndefined)
				if (tablix.FixedHeight.IsValid)
					writer.WriteElementString("dd", "FixedHeight", Manager.RdlExtensionNs(), tablix.FixedHeight);

			if (!tablix.FixedWidth.IsUndefined)
				if (tablix.FixedWidth.IsValid)
					writer.WriteElementString("dd", "FixedWidth", Manager.RdlExtensionNs(), tablix.FixedWidth);

			// OverflowName is written in the extension namespace, with the namespace looked up by
			// identifier rather than through RdlExtensionNs.
			if (!string.IsNullOrEmpty(tablix.OverflowName))
				writer.WriteElementString("dd", "OverflowName", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), tablix.OverflowName);

			//For ReportItem
			WriteUsingSurrogate(tablix.Style, "Style", writer);

			// The Custom block is written only when its InnerXML is non-empty.
			if (tablix.Custom.InnerXML.Length > 0)
				WriteUsingSurrogate(tablix.Custom, "Custom", writer);

			// Each margin is compared with a null Length first, and is written only when it
			// converts to a non-zero number of twips.
			if(tablix.LeftMargin != (Length)null)
				if(tablix.LeftMargin.ToTwips() != 0)
					writer.WriteElementString("LeftMargin", tablix.LeftMargin);

			if (tablix.TopMargin != (Length)null)
				if(tablix.TopMargin.ToTwips() != 0)
					writer.WriteElementString("TopMargin", tablix.TopMargin);

			if (tablix.RightMargin != (Length)null)					
				if(tablix.RightMargin.ToTwips() != 0)
					writer.WriteElementString("RightMargin", tablix.RightMargin);

			if (tablix.BottomMargin != (Length)null)
				if(tablix.BottomMargin.ToTwips() != 0)
					writer.WriteElementString("BottomMargin", tablix.BottomMargin);

			if (tablix.BandLayoutOptions != null)
				WriteUsingSurrogate(tablix.BandLayoutOptions, "BandLayoutOptions", writer);

			// CanScroll is written only when it differs from the Manager default.
			if (tablix.CanScroll != Manager.Defaults.CanScrollDefault)
				writer.WriteElementString("CanScroll", XmlConvert.ToString(tablix.CanScroll));

			// A LayerName equal to "default", in any letter case, is not written, just like an
			// empty or null name.
			if (!string.IsNullOrEmpty(tablix.LayerName)
				&& !string.Equals(tablix.LayerName, "default", StringComparison.InvariantCultureIgnoreCase))
				writer.WriteElementString("dd", "LayerName", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), tablix.LayerName);

			// Closes the Tablix element opened at the start of this method.
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes TablixBody with its columns followed by its rows. Either part is left out when
		/// its collection is empty.
		/// </summary>
		private void WriteTablixBody(TablixBody tablixBody, XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin WriteTablixBody");
			if (tablixBody == null)
			{
				Manager.RegisterVerbose("TablixBody object passed in is null or empty");
				return;
			}

			writer.WriteStartElement("TablixBody");

			WriteTablixColumns(tablixBody.TablixColumns, writer);
			WriteTablixRows(tablixBody.TablixRows, writer);

			writer.WriteEndElement();
			Manager.RegisterVerbose("End WriteTablixBody");
		}

		/// <summary>
		/// Writes one CellContents element: the embedded report item first, then any spans that
		/// differ from the Manager defaults.
		/// </summary>
		private void WriteCellContents(CellContents cellContents, XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin WriteCellContents");
			if (cellContents == null)
			{
				Manager.RegisterVerbose("CellContents object passed in is null or empty");
				return;
			}

			writer.WriteStartElement("CellContents");

			// The report item is written by whichever surrogate the Manager resolves for the
			// item's type. If none is found, the item is silently left out.
			if (cellContents.ReportItem != null)
			{
				Manager.RegisterVerbose("Finding ReportItem Surrogate");

				SurrogateBase surrogate = Manager.Surrogates.GetSurrogate(cellContents.ReportItem);
                if (surrogate != null)
				    surrogate.Write(cellContents.ReportItem, writer);
			}

			// ColSpan and RowSpan are written only when they differ from the defaults, so a 1×1
			// cell carries no span elements.
			if (cellContents.ColSpan != Manager.Defaults.ColSpanDefault)
				writer.WriteElementString("ColSpan", XmlConvert.ToString(cellContents.ColSpan));

			if (cellContents.RowSpan != Manager.Defaults.RowSpanDefault)
				writer.WriteElementString("RowSpan", XmlConvert.ToString(cellContents.RowSpan));

			writer.WriteEndElement();
			Manager.RegisterVerbose("End WriteCellContents");
		}

		/// <summary>
		/// Writes a TablixHeader. Size is always emitted, followed by the header's cell contents.
		/// </summary>
		private void WriteTablixHeader(TablixHeader tablixHeader, XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin WriteTablixHeader");
			if (tablixHeader == null)
			{
				Manager.RegisterVerbose("TablixHeader object passed in is null or empty");
				return;
			}

			writer.WriteStartElement("TablixHeader");

			// Size is written unconditionally, with no validity check, unlike the tablix's own
			// Height and Width.
			writer.WriteElementString("Size", tablixHeader.Size);

			WriteCellContents(tablixHeader.CellContents, writer);

			writer.WriteEndElement();
			Manager.RegisterVerbose("End WriteTablixHeader");
		}

		/// <summary>
		/// Writes the corner as TablixCorner &gt; TablixCornerRows &gt; TablixCornerRow &gt;
		/// TablixCornerCell, mirroring ReadTablixCorner and ReadTablixCornerRows.
		/// </summary>
		private void WriteTablixCorner(TablixCorner tablixCorner, XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin WriteTablixCorner");
			// A corner with no rows is skipped entirely, so no empty TablixCorner element is
			// produced.
			if (tablixCorner == null || tablixCorner.TablixCornerRows.Count == 0)
			{
				Manager.RegisterVerbose("TablixCorner object passed in is null or empty");
				return;
			}

			writer.WriteStartElement("TablixCorner");
			writer.WriteStartElement("TablixCornerRows");

			// Rows and cells are written in list order. Reading them back preserves the same
			// positions.
			foreach (var tablixCornerRow in tablixCorner.TablixCornerRows)
			{
				writer.WriteStartElement("TablixCornerRow");

				foreach (var tablixCornerCell in tablixCornerRow.TablixCornerCell)
					WriteTablixCornerCell(tablixCornerCell, writer);

				writer.WriteEndElement();
			}

			writer.WriteEndElement();
			writer.WriteEndElement();

			Manager.RegisterVerbose("End WriteTablixCorner");
		}

		/// <summary>
		/// Writes one TablixCornerCell wrapping its CellContents. A null cell produces no element.
		/// </summary>
		private void WriteTablixCornerCell(TablixCornerCell tablixCornerCell, XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin WriteTablixCornerCell");
			if (tablixCornerCell == null)
			{
				Manager.RegisterVerbose("TablixCornerCell object passed in is null or empty");
				return;
			}

			writer.WriteStartElement("TablixCornerCell");

			WriteCellContents(tablixCornerCell.CellContents, writer);

			writer.WriteEndElement();
			Manager.RegisterVerbose("End WriteTablixCornerCell");
		}

		/// <summary>
		/// Writes TablixColumns with one TablixColumn per entry. Only the Width is written for each
		/// column.
		/// </summary>
		private void WriteTablixColumns(IList<TablixColumn> tablixColumns, XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin WriteTablixColumns");
			if (tablixColumns == null || tablixColumns.Count == 0)
			{
				Manager.RegisterVerbose("tablixColumns object passed in is null or empty");
				return;
			}

			writer.WriteStartElement("TablixColumns");

			foreach (var tablixColumn in tablixColumns)
			{
				writer.WriteStartElement("TablixColumn");

				// Width is written for every column, with no validity or default check.
				writer.WriteElementString("Width", tablixColumn.Width);

				writer.WriteEndElement();
			}

			writer.WriteEndElement();
			Manager.RegisterVerbose("End WriteTablixColumns");
		}

		/// <summary>
		/// Writes TablixRows. Each row gets its Height followed by its cells.
		/// </summary>
		private void WriteTablixRows(TablixItems<TablixRow> tablixRows, XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin WriteTablixRows");
			if (tablixRows == null || tablixRows.Count == 0)
			{
				Manager.RegisterVerbose("tablixRows object passed in is null or empty");
				return;
			}

			writer.WriteStartElement("TablixRows");

			foreach (var tablixRow in tablixRows)
			{
				writer.WriteStartElement("TablixRow");

				// Height is always written for each row, mirroring the unconditional Width of
				// columns.
				writer.WriteElementString("Height", tablixRow.Height);

				WriteTablixCells(tablixRow.TablixCells, writer);

				writer.WriteEndElement();
			}

			writer.WriteEndElement();
			Manager.RegisterVerbose("End WriteTablixRows");
		}

		/// <summary>
		/// Writes a row's TablixCells wrapper, or nothing when the row has no cells.
		/// </summary>
		private void WriteTablixCells(TablixItems<TablixCell> tablixCells, XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin WriteTablixCells");
			if (tablixCells == null || tablixCells.Count == 0)
			{
				Manager.RegisterVerbose("TablixCells object pass in is null or empty");
				return;
			}

			writer.WriteStartElement("TablixCells");

			foreach (var tablixCell in tablixCells)
				WriteTablixCell(tablixCell, writer);

			writer.WriteEndElement();
			Manager.RegisterVerbose("End WriteTablixCells");
		}

		/// <summary>
		/// Writes one TablixCell: its contents first, then the data element settings and the
		/// AutoMerge extension flag.
		/// </summary>
		private void WriteTablixCell(TablixCell tablixCell, XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin WriteTablixCell");
			if (tablixCell == null)
			{
				Manager.RegisterVerbose("TablixCell object passed in is null or empty");
				return;
			}

			writer.WriteStartElement("TablixCell");

			WriteCellContents(tablixCell.CellContents, writer);

			// The name is skipped when empty or equal to TablixCell.CellDataElementNameDefault, so
			// default-named cells stay compact.
			if (!string.IsNullOrEmpty(tablixCell.DataElementName) && tablixCell.DataElementName != PageReportModel.TablixCell.CellDataElementNameDefault)
				writer.WriteElementString("DataElementName", tablixCell.DataElementName);

			if (tablixCell.DataElementOutput != Manager.Defaults.TablixCellDataElementOutputDefault)
				writer.WriteElementString("DataElementOutput", tablixCell.DataElementOutput.ToString());

			// AutoMerge is written only when true, and uses bool.ToString(), which produces "True"
			// rather than XmlConvert's "true".
			if (tablixCell.AutoMerge)
				writer.WriteElementString("dd", "AutoMerge", Manager.RdlExtensionNs(), tablixCell.AutoMerge.ToString());

			writer.WriteEndElement();
			Manager.RegisterVerbose("End WriteTablixCell");
		}

		/// <summary>
		/// Writes a TablixMembers collection and recurses into each member's nested members. The
		/// output nests exactly as the member tree does.
		/// </summary>
		private void WriteTablixMembers(TablixItems<TablixMember> tablixMembers, XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin WriteTablixMembers");
			if (tablixMembers == null || tablixMembers.Count == 0)
			{
				Manager.RegisterVerbose("TablixMembers object pass in is null or empty");
				return;
			}

			writer.WriteStartElement("TablixMembers");

			foreach (var tablixMember in tablixMembers)
			{
				writer.WriteStartElement("TablixMember");

				// Grouping is written under the "Grouping" name, while the reader recognises the
				// element as "Group".
				if (tablixMember.Grouping != null)
					WriteUsingSurrogate(tablixMember.Grouping, "Grouping", writer);

				if (tablixMember.Sorting != null)
					WriteUsingSurrogate(tablixMember.Sorting, "SortExpressions", writer);

				// The header is written before the nested members, and both are skipped by their
				// writers when null or empty.
				WriteTablixHeader(tablixMember.TablixHeader, writer);
				// Recursive call. An empty nested collection writes nothing, which ends the
				// recursion at leaf members.
				WriteTablixMembers(tablixMember.TablixMembers, writer);

				if (tablixMember.CustomProperties.Count > 0)
					WriteUsingSurrogate(tablixMember.CustomProperties, "CustomProperties", writer);

				// Each member setting after this point follows the default-comparison rule, except
				// KeepTogether, which is written only when true.
				if (tablixMember.FixedData != Manager.Defaults.FixedDataDefault)
					writer.WriteElementString("FixedData", XmlConvert.ToString(tablixMember.FixedData));

				WriteUsingSurrogate(tablixMember.Visibility, "Visibility", writer);

				if (tablixMember.HideIfNoRows != Manager.Defaults.HideIfNoRowsDefault)
					writer.WriteElementString("HideIfNoRows", XmlConvert.ToString(tablixMember.HideIfNoRows));

				if (tablixMember.KeepWithGroup != Manager.Defaults.KeepWithGroupDefault)
					writer.WriteElementString("KeepWithGroup", tablixMember.KeepWithGroup.ToString());

				if (tablixMember.RepeatOnNewPage != Manager.Defaults.RepeatOnNewPageDefault)
					writer.WriteElementString("RepeatOnNewPage", XmlConvert.ToString(tablixMember.RepeatOnNewPage));

				// DataElementName is omitted when it equals the member's GetDefaultName() value,
				// so only custom names are written.
				if (!string.IsNullOrEmpty(tablixMember.DataElementName) && tablixMember.DataElementName != tablixMember.GetDefaultName())
					writer.WriteElementString("DataElementName", tablixMember.DataElementName);

				if (tablixMember.DataElementOutput != Manager.Defaults.DataElementOutputDefault)
					writer.WriteElementString("DataElementOutput", tablixMember.DataElementOutput.ToString());

				// KeepTogether is written only when true, as at the tablix level.
				if (tablixMember.KeepTogether)
					writer.WriteElementString("KeepTogether", XmlConvert.ToString(tablixMember.KeepTogether));

				writer.WriteEndElement();
			}

			writer.WriteEndElement();
			Manager.RegisterVerbose("End WriteTablixMembers");
		}

		/// <summary>
		/// Read the CustomProperties node using the CustomPropertySurrogate
		/// </summary>
		/// <param name="properties">The collection to add custom properties to.</param>
		/// <param name="reader">The managed reader from the surrogate</param>
		private void ReadCustomProperties(CustomPropertyDefinitionCollection properties, ManagedXmlReader reader)
		{
			// The CustomProperties surrogate is looked up by element name in the Manager's
			// namespace. When none is registered, the method returns without reading.
			SurrogateBase surrogate = Manager.Surrogates.GetSurrogate("CustomProperties", Manager.NamespaceUri);
			if(surrogate == null)
				return;

			Manager.RegisterVerbose("Returned from CustomProperties Surrogate");
			// surrogate.Read receives only the reader, so the target collection is handed over by
			// pushing it onto Manager.Context. The push must happen before the Read call.
			Manager.Context.Push(properties);

			// The surrogate reads the CustomProperties element from the reader's current position.
			surrogate.Read(reader);
		}
		#endregion
	}
}
