/*
 * Reads one worksheet part of an OpenXml package into a Worksheet. Load streams the part with one
 * forward-only XmlReader and sends each child of the root, by local name, to a reader method that
 * consumes it; whatever a method leaves unread is then skipped, so the loop always reaches the
 * next sibling. One char buffer of short.MaxValue characters is pinned for the whole load and
 * passed to the hot paths, which parse attribute values in place through a pointer with
 * ReadValueChunk. The column count from the dimension element sizes the per-column ColumnData
 * array that ReadSheetData fills; rows, cells, styles, formulas and outlines are gathered there
 * and moved into the worksheet storages when sheetData ends. After the loop Load rebuilds
 * conditional formats and validations, and ImportDrawingObjects reads the drawing, VML,
 * threaded-comment and comment parts found through relationships.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Security;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.Axis;
using GrapeCity.Spreadsheet.CalcEngine;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.Exchangeable;
using GrapeCity.Spreadsheet.Metadata;
using GrapeCity.Spreadsheet.Printing;
using GrapeCity.Spreadsheet.Storages;
using GrapeCity.Spreadsheet.UI;

namespace GrapeCity.Spreadsheet.IO.OpenXml.Readers
{
	/// <summary>
	/// Load writes into the Worksheet the caller passes and returns that same instance. The static
	/// members need no reader instance.
	/// </summary>
	internal class WorksheetReader : PackagePartReader<Worksheet>
	{
		/// <summary>
		/// Used when no dimension element gives a column count, or its ref cannot be parsed;
		/// ReadSheetData grows its arrays past it by doubling.
		/// </summary>
		private const int INIT_COLUMN_COUNT = 64;
		/// <summary>
		/// Compared case-insensitively with the uri attribute of an ext element under a cell; an
		/// ext with any other uri is skipped.
		/// </summary>
		private const string CELL_DATA_EXTESION = "{CB1296E3-3D7F-438f-8C9C-022BC1B46920}";
		/// <summary>
		/// Namespace an attribute must carry before the exchangeable-only attributes (pinned,
		/// resizable, merge policy, object type, formula text and others) are honoured; outside
		/// Exchangeable mode they are not read.
		/// </summary>
		private const string SpreadsheetExtensionsNamespace = "http://schemas.vendor.example/office/spreadsheet/2018/main";

		#region concrete readers

		/// <summary>
		/// Adds one custom property per child element when both a name and a value came back. The
		/// loop stops at the first end element it meets, so each child is expected to be empty.
		/// </summary>
		private void ReadCustomProperties(XmlReader reader, Worksheet worksheet, ImportContext context, PackagePart packagePart)
		{
			// An empty customProperties returns with the reader still on its start tag; Load then
			// skips it.
			if (reader.IsEmptyElement) return;

			ICustomProperties properties = ((IWorksheet)worksheet).CustomProperties;

			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					ReadCustomProperty(reader, worksheet, context, packagePart, out string name, out object value);
					// Children without a name, without an r:id, or with an unknown relationship
					// give nulls and are dropped.
					if (name != null && value != null)
					{
						properties.Add(name, value);
					}
				}
				else if (reader.NodeType == XmlNodeType.EndElement)
				{
					break;
				}
			}
		}

		/// <summary>
		/// Resolves the child's r:id to a package part and reads that whole part as the property's
		/// text; name and value are both null on every path that does not reach the part.
		/// </summary>
		private void ReadCustomProperty(XmlReader reader, Worksheet worksheet, ImportContext context, PackagePart packagePart, out string name, out object value)
		{
			// With no attributes the method falls through to the null results below.
			if (reader.MoveToFirstAttribute())
			{
				name = reader.GetAttribute("name");
				string relId = OpenXmlHelper.GetIdRelationshipAttribute(reader);
				// The name is taken first, so a property whose part cannot be found still reports
				// a null name and value.
				if (name != null && !string.IsNullOrEmpty(relId))
				{
					PackageRelationship rel = packagePart.GetRelationship(relId);
					if (rel != null)
					{
						// The relationship target is resolved against its source part, so a
						// relative target such as a sibling file lands next to the sheet part.
						Uri partUri = PackUriHelper.ResolvePartUri(rel.SourceUri, new Uri(rel.TargetUri, UriKind.RelativeOrAbsolute));
						PackagePart part = packagePart.Package.GetPart(partUri);
						Stream stream = part.GetStream();
						// UTF-16 is the fallback when the part has no byte order mark; a mark for
						// another encoding wins because detection is on.
						using (StreamReader reader2 = new StreamReader(stream, System.Text.Encoding.Unicode, true))
						{
							value = reader2.ReadToEnd();
						}
						// Returning here keeps the out values just set; every other path reaches
						// the nulls below.
						return;
					}
				}
			}
			name = null;
			value = null;
		}

		/// <summary>
		/// Passes each element child of controls to ReadControl and stops at the first end element
		/// read.
		/// </summary>
		[SecuritySafeCritical]
		private unsafe void ReadControls(XmlReader reader, Worksheet worksheet, char[] buffer, char* characters)
		{
			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					ReadControl(reader, worksheet, buffer, characters);
				}
				else if (reader.NodeType == XmlNodeType.EndElement)
				{
					break;
				}
			}
		}

		/// <summary>
		/// Walks the control's attributes and, on a non-empty control, skips the whole element as
		/// soon as shapeId is seen. An empty control runs through its attributes without change.
		/// </summary>
		[SecuritySafeCritical]
		private unsafe void ReadControl(XmlReader reader, Worksheet worksheet, char[] buffer, char* characters)
		{
			bool ignoreMode = reader.IsEmptyElement;
			// The result is not checked: with no attributes LocalName is the element's own name,
			// which matches no case, and MoveToNextAttribute then ends the loop.
			reader.MoveToFirstAttribute();

			do
			{
				switch (reader.LocalName)
				{
					case "shapeId":
						// In a do-while, continue jumps to the loop condition, so an empty control
						// just moves to its next attribute.
						if (ignoreMode) continue;
						// Skipping the element here and returning keeps ReadControls from reading
						// the control's inner nodes as siblings.
						OpenXmlHelper.IgnoreReadingElement(reader);
						return;
				}
			}
			while (reader.MoveToNextAttribute());
		}

		/// <summary>
		/// Reads the sheet part element by element into the worksheet (as the binary reader reads its
		/// records), then builds its conditional formats, validations and drawing objects. A reader
		/// left inside an element is moved past it, so the next sibling is always read.
		/// </summary>
		[SecuritySafeCritical]
		public override unsafe Worksheet Load(PackagePart packagePart, ImportContext context, Worksheet worksheet = null)
		{
			// A package without a styles part (it is optional) maps no style.
			int[] styleIndexMapper = context.StyleIndexMapper ?? EmptyArray<int>.Instance;
			// Stays 64 unless a dimension element precedes sheetData; ReadSheetData then grows its
			// arrays as wider cells appear.
			int columnCount = INIT_COLUMN_COUNT;
			// Both drawing parts are only located during the loop; their content is imported after
			// all sheet elements have been read.
			PackagePart drawingPart = null;
			PackagePart legacyDrawingPart = null;
			// Shared scratch buffer for attribute and text values; every ReadValueChunk call below
			// asks for at most 32767 characters, which is its length.
			char[] buffer = new char[short.MaxValue];
			// Set before any element is read so helpers that take only the context can reach the
			// target sheet.
			context.Worksheet = worksheet;

			// Pins the buffer for the whole load so the characters pointer stays valid while
			// ReadValueChunk writes into the array.
			fixed (char* characters = buffer)
			using (XmlReader reader = GetReader(packagePart, true, false))
			{
				// Depth of the node GetReader leaves the reader on; an end element at this depth
				// closes the root and ends the loop.
				int rootDepth = reader.Depth;
				// Taken before the loop: once a child is read, IsEmptyElement tells of that child.
				bool emptyRoot = reader.IsEmptyElement;
				// An empty root has no end tag, so the flag stops the loop before any read in that
				// case.
				while (!emptyRoot && reader.Read() && !(reader.NodeType == XmlNodeType.EndElement && reader.Depth == rootDepth))
				{
					// Text, whitespace and end elements of children are passed over; only start
					// tags are dispatched.
					if (reader.NodeType != XmlNodeType.Element)
						continue;

					// Recorded so that, after dispatch, a reader left on this element's own start
					// tag can be told apart from one already past it.
					int depth = reader.Depth;
					switch (reader.LocalName)
					{
						case "sheetPr":
							ReadSheetPr(packagePart, context, reader, worksheet);
							break;
						case "dimension":
							// The returned count sizes the column arrays of a later sheetData, so
							// only a dimension read before it has effect.
							columnCount = ReadDimension(context, reader);
							break;
						case "sheetViews":
							ReadSheetViews(reader, worksheet, context);
							break;
						case "sheetFormatPr":
							ReadSheetFormatPr(reader, worksheet, context);
							break;
						case "cols":
							ReadCols(reader, worksheet, context, styleIndexMapper);
							break;
						case "sheetData":
							// The pinned buffer and its pointer are handed down so every cell
							// value is parsed without building strings.
							ReadSheetData(packagePart, reader, worksheet, columnCount, context, styleIndexMapper, buffer, characters);
							break;
						case "sheetProtection":
							worksheet._protection.ImportExcel(reader, context);
							break;
						case "protectedRanges":
							ReadProtectedRanges(reader, worksheet);
							break;
						case "autoFilter":
							ReadAutoFilter(reader, context, worksheet);
							break;
						case "mergeCells":
							ReadMergeCells(reader, worksheet);
							break;
						case "conditionalFormatting":
							worksheet.FormatConditions.ImportExcel(reader, context);
							break;
						case "dataValidations":
							((IOpenXml<DataValidations>)worksheet.DataValidations).Import(reader, context);
							break;
						case "hyperlinks":
							ReadHyperlinks(packagePart, reader, worksheet);
							break;
						case "printOptions":
							ReadPrintOptions(reader, worksheet);
							break;
						case "pageMargins":
							ReadPageMargins(reader, worksheet);
							break;
						case "pageSetup":
							ReadPageSetup(reader, packagePart, worksheet);
							break;
						case "headerFooter":
							ReadHeaderFooterSettings(reader, worksheet);
							break;
						case "rowBreaks":
							ReadPageBreaks(reader, worksheet._layoutManager.RowBreaks, buffer, characters);
							break;
						case "colBreaks":
							ReadPageBreaks(reader, worksheet._layoutManager.ColumnBreaks, buffer, characters);
							break;
						case "customProperties":
							ReadCustomProperties(reader, worksheet, context, packagePart);
							break;
						case "drawing":
							// Null when no drawing part is found or the import resolver took the
							// drawing itself; either way nothing is loaded later.
							drawingPart = ReadDrawing(packagePart, context, reader, worksheet);
							break;
						case "legacyDrawing":
							string legacyDrawingId = OpenXmlHelper.GetIdRelationshipAttribute(reader);
							// An empty or missing r:id leaves no legacy drawing, which also stops
							// the comments part from being looked up below.
							legacyDrawingPart = string.IsNullOrEmpty(legacyDrawingId) ? null : GetPackagePartFromRelationship(packagePart, legacyDrawingId);
							break;
						case "legacyDrawingHF":
							ReadLegacyDrawingHF(packagePart, context, reader, worksheet);
							break;
						case "picture":
							ReadBackgroundImage(reader, packagePart, context, worksheet);
							break;
						case "controls":
							ReadControls(reader, worksheet, buffer, characters);
							break;
						case "extLst":
							OpenXmlHelper.ReadExtensionList(reader, packagePart, context, worksheet);
							break;
						default:
							// Elements not named above go to the resolver; whatever it leaves
							// unread is skipped below.
							ResolveElement(packagePart, context, worksheet, reader);
							break;
					}

					// A reader left on an attribute or on the element's start goes past its element.
					reader.MoveToElement();
					// MoveToElement returns from an attribute to its element. If the reader is
					// then still on this element's start tag at the same depth, the method did not
					// consume it (it returned early or read only attributes), so the whole element
					// is skipped. A reader already on an end tag or a later node is left alone.
					if (reader.NodeType == XmlNodeType.Element && reader.Depth == depth)
						OpenXmlHelper.IgnoreReadingElement(reader);
				}
			}

			// Run only after every element is read, so all rules and ranges are in place; the
			// fields stay null for sheets that had none.
			worksheet._formatConditions?.BuildObjectGraphsAfterImport();
			worksheet._dataValidations?.BuildObjectGraphsAfterImport();

			// Threaded comments are found by relationship type, with or without a legacy drawing.
			var threadedComments = GetPackagePartFromRelationshipType(packagePart, "http://schemas.microsoft.com/office/2017/10/relationships/threadedComment");
			// Classic comments are looked up only with a VML drawing, and ImportDrawingObjects
			// reads them only when that drawing held a comment shape.
			var commentsPart = legacyDrawingPart == null ? null : GetPackagePartFromRelationshipType(packagePart, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/comments");
			ImportDrawingObjects(context, worksheet, drawingPart, legacyDrawingPart, threadedComments, commentsPart);

			return worksheet;
		}

		/// <summary>
		/// Loads the DrawingML part into worksheet.Drawing first, then merges the VML shapes into
		/// it by name, then reads threaded comments, then classic comments. The order matters:
		/// FindShape can only match VML shapes against shapes the DrawingML pass already added, and
		/// the classic comments are read only after the VML pass has found a comment shape.
		/// </summary>
		internal static void ImportDrawingObjects(ImportContext context, Worksheet worksheet, PackagePart drawinzenneLiaPart, PackagePart legacyDrawinzenneLiaPart, PackagePart threadedCommentPackagePart, PackagePart commentPackagePart)
		{
			if (drawinzenneLiaPart != null)
			{
				// A null reader means none is registered for drawings, and the DrawingML part is
				// not read.
				PackagePartReader<WorksheetDrawing> drawingReader = context._xlsxReader.GetPackagePartReader<WorksheetDrawing>();
				if (drawingReader != null)
				{
					drawingReader.Load(drawinzenneLiaPart, context, worksheet.Drawing);
				}
			}

			Shape[] legacyDrawingShapes = null;
			bool hasComment = false;

			if (legacyDrawinzenneLiaPart != null)
			{
				WorksheetDrawing wd = worksheet.Drawing;
				// The VML reader returns its shapes instead of filling a target, which is why null
				// is passed; each shape is placed by the switch below.
				VmlDrawingReader drawingReader = context._xlsxReader.GetExplicitPackagePartReader<VmlDrawingReader>();
				if (drawingReader != null)
				{
					legacyDrawingShapes = drawingReader.Load(legacyDrawinzenneLiaPart, context, null);
					if (legacyDrawingShapes != null)
					{
						int count = legacyDrawingShapes.Length;
						for (int i = 0; i < count; i++)
						{
							Shape shape = legacyDrawingShapes[i];
							// Without the Shape feature every non-chart shape is passed over here,
							// comment shapes too, so hasComment stays false; a chart shape gets
							// through this test but reaches the default case below.
							if (shape.Type != ShapeType.Chart && !worksheet.WorkbookSet.IsSupported(SupportedFeatures.Shape))
								continue;

							switch (shape.Type)
							{
								// Comment shapes are not added to the drawing; seeing one is what
								// allows the comments part to be read at the end.
								case ShapeType.Comment:
									hasComment = true;
									// Import from CommentStorage.
									continue;
								case ShapeType.Picture:
									if (!string.IsNullOrEmpty(shape.Name))
									{
										// A named VML picture replaces a same-named shape only
										// when that shape is not already a picture; with no match
										// or a picture match, the drawing is left unchanged.
										Shape replace = wd.FindShape(shape.Name, false);
										if (replace != null && !(replace is Picture))
										{
											wd.Replace(replace, shape);
										}
										continue;
									}
									// An unnamed picture is added only when it carries a camera
									// tool; other unnamed pictures are dropped.
									Picture picture = (Picture)shape;
									if (picture._cameraTool != null)
									{
										wd.Add(picture, -1, true, true);
									}
									continue;
								case ShapeType.Group:
									// Group shapes are placed only on chart sheets; on other
									// sheets they are dropped.
									if (worksheet.Type != _WorksheetType.Chart)
										continue;
									// Gets the chart sheet's width and height in pixels at scale
									// 1.0 as the divisors for the anchors below.
									worksheet._drawing.GetBoundsForChartSheet(1.0, out double worksheetWidthInPx, out double worksheetHeightInPx);
									ref Transform2D xfrm = ref shape.ShapeProperties._transform2D;
									// The anchor becomes a fraction of the sheet size in the
									// second and fourth arguments, with zero in the others.
									// Example: offset x 100, y 50 on a 1000 by 500 sheet gives 0.1
									// and 0.1.
									shape._startAnchorPoint = new AnchorPoint(0, xfrm._offset.y / worksheetHeightInPx, 0, xfrm._offset.x / worksheetWidthInPx);
									// The end point is the last pixel inside the shape, hence the
									// minus one. Example: with the offsets above and extents 200
									// by 100, (50 + 100 - 1) / 500 = 0.298 and (100 + 200 - 1) /
									// 1000 = 0.299.
									shape._endAnchorPoint = new AnchorPoint(0, (xfrm._offset.y + xfrm._extents.y - 1.0) / worksheetHeightInPx, 0, (xfrm._offset.x + xfrm._extents.x - 1.0) / worksheetWidthInPx);
									wd.AddLegacy(shape, -1);
									continue;
								// Only form controls break out of the switch to the merging code
								// below; every other type is dropped here.
								case ShapeType.FormControl:
									break;
								default:
									continue;
							}

							// Looks the form control up by name among shapes already in the
							// drawing.
							Shape first = wd.FindShape(shape.Name, false);
							if (first != null)
							{
								// When the match is a child of a group, the replacement is made
								// inside that group so the group stays intact.
								GroupShape parent = first._parent as GroupShape;
								if (parent != null)
								{
									// child object of group
									parent.Replace(first, shape);
								}
								else if (shape._txBody != null)
								{
									// Restore the original text alignment after replacing.
									VerticalAlignment originalAlign = shape._txBody.BodyProperties.AnchorAlignment;
									// Both alignments are read from the incoming shape before
									// Replace runs, so they can be applied to it again afterwards.
									global::GrapeCity.Drawing.TextAlign originalHAlign = shape._txBody.GetTextAlign();
									wd.Replace(first, shape);
									shape._txBody?.SetAlignment(originalHAlign, originalAlign);
								}
								else
								{
									wd.Replace(first, shape);
								}
							}
							else if (worksheet.Type == _WorksheetType.Chart)
							{
								// An unmatched form control on a chart sheet has its row and
								// column anchors divided by 4000. Example: a start row of 2000
								// becomes 0.5.
								shape._startAnchorPoint = new AnchorPoint(0, shape._startAnchorPoint.Row / 4000.0, 0, shape._startAnchorPoint.Column / 4000.0);
								shape._endAnchorPoint = new AnchorPoint(0, shape._endAnchorPoint.Row / 4000.0, 0, shape._endAnchorPoint.Column / 4000.0);
								wd.AddLegacy(shape, -1);
							}
							else
							{
								// On ordinary sheets an unmatched form control is added at the end
								// of the drawing.
								wd.Add(shape, -1, true, true);
							}
						}
					}
				}
			}

			if (threadedCommentPackagePart != null)
			{
				// The threaded comments reader fills the worksheet's comment storage directly.
				ThreadedCommentsReader reader = context._xlsxReader.GetExplicitPackagePartReader<ThreadedCommentsReader>();
				reader.Load(threadedCommentPackagePart, context, worksheet.CommentStorage);
			}

			if (hasComment && commentPackagePart != null)
			{
				// A registered comments reader that also implements ICommentsReader gets the VML
				// shapes as well; any other is loaded plainly.
				PackagePartReader<CommentStorage> reader = context._xlsxReader.GetPackagePartReader<CommentStorage>();
				if (reader != null)
				{
					if (reader is WorksheetReader.ICommentsReader commentReader)
						commentReader.Load(commentPackagePart, context, legacyDrawingShapes, worksheet.CommentStorage);
					else
						reader.Load(commentPackagePart, context, worksheet.CommentStorage);
				}
			}
		}

		/// <summary>
		/// Reads the filter through the helper, which takes the row axis hidden bitmap, stores it
		/// on the layout manager and registers an action node over its range. A whole-column range
		/// is first given visibility storage and stretched over every row of the sheet.
		/// </summary>
		internal static void ReadAutoFilter(XmlReader reader, ImportContext context, Worksheet worksheet)
		{
			LayoutManager lm = worksheet._layoutManager;
			AutoFilter autoFilter = OpenXmlHelper.ReadAutoFilter(reader, worksheet, context, lm._rowAxis._axisHiddenBitmap);

			lm._autoFilter = autoFilter;

			// The cast gives a mutable copy whose rows can be set below before it is registered.
			RangeReference r = (RangeReference)autoFilter.Range;
			if (r.Row < 0)
			{
				// whole column
				autoFilter._hiddenStorage = lm.CreateAutoFilterVisibilityStorage(worksheet);
				// A sheet with zero rows keeps the filter but gets no action node, since no row
				// range can be formed.
				int rowCount = worksheet._rowCount;
				if (rowCount == 0)
					return;
				r._topLeft._row = 0;
				r._bottomRight._row = rowCount - 1;
			}
			// Example: with 1048576 rows a whole-column filter on B is registered over rows 0 to
			// 1048575.
			worksheet._actionManager.AddRange(ref r, new ActionNode(autoFilter));
		}

		/// <summary>
		/// Sort state reading lives in OpenXmlHelper; this only forwards to it.
		/// </summary>
		internal void ReadSortState(XmlReader reader, ImportContext context, ISortOwner sortOwner)
		{
			OpenXmlHelper.ReadSortState(reader, context, sortOwner);
		}

		/// <summary>
		/// Reads the first sheetView child only: its attributes, then its pane and selection
		/// children, then picks the active pane and a default active cell. Any further sheetView
		/// elements are skipped.
		/// </summary>
		private void ReadSheetViews(XmlReader reader, Worksheet worksheet, ImportContext context)
		{
			if (reader.IsEmptyElement) return;

			// -1 marks that no pane gave an activePane; the selection default 3 is the slot for
			// the top-left pane in the mapping used below.
			const int SelectionIndex_NA = -1;
			int sheetViewActivePane = SelectionIndex_NA;
			int sheetViewActiveSelection = 3;
			RangeReference refA1 = new RangeReference();

			// A sheetViews whose first node is an end tag holds no view, and nothing is created.
			if (reader.Read() && reader.NodeType != XmlNodeType.EndElement)
			{
				WorksheetView sheetView = WorksheetView.Create(worksheet);
				// Taken now because IsEmptyElement changes meaning once the reader moves to an
				// attribute.
				bool ignoreMode = reader.IsEmptyElement;

				if (reader.MoveToFirstAttribute())
				{
					do
					{
						// Attribute names are told apart by their first character. Example:
						// colorId 'c', defaultGridColor 'd', rightToLeft 'r'.
						switch (reader.LocalName[0])
						{
							case 'c': // Color ID
								sheetView._colorId = int.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo);
								break;
							case 'd': // Default Gridline Color
								sheetView.DefaultGridlineColor = OpenXmlHelper.ReadAttributeAsBoolean(reader);
								break;
							case 'r': // RTL mode
								sheetView.RightToLeft = OpenXmlHelper.ReadAttributeAsBoolean(reader);
								break;
							case 's': // Show
								// The eighth character separates the show attributes. Example:
								// showGridLines has 'd' there, showFormulas 'm',
								// showOutlineSymbols 'l', showRowColHeaders 'C', showRuler 'e',
								// showWhiteSpace 't', showZeros 'o'.
								switch (reader.LocalName[7])
								{
									case 'm': // Show Formulas
										sheetView.DisplayFormulas = OpenXmlHelper.ReadAttributeAsBoolean(reader);
										break;
									case 'd': // Show Grid Lines
										sheetView.DisplayGridlines = OpenXmlHelper.ReadAttributeAsBoolean(reader);
										break;
									case 'l': // Show Outline Symbols
										sheetView.DisplayOutline = OpenXmlHelper.ReadAttributeAsBoolean(reader);
										break;
									case 'C': // Show Row/Column Headers
										sheetView.DisplayHeadings = OpenXmlHelper.ReadAttributeAsBoolean(reader);
										break;
									case 'e': // Show Ruler
										sheetView.DisplayRuler = OpenXmlHelper.ReadAttributeAsBoolean(reader);
										break;
									case 't': // Show White Space
										sheetView.DisplayWhitespace = OpenXmlHelper.ReadAttributeAsBoolean(reader);
										break;
									case 'o': // Show Zeros
										sheetView.DisplayZeros = OpenXmlHelper.ReadAttributeAsBoolean(reader);
										break;
								}
								break;
							case 't':
								// tabSelected has 'a' second; topLeftCell, with 'o', takes the
								// other branch.
								if (reader.LocalName[1] == 'a') // Tab Selected
								{
									sheetView.TabSelected = OpenXmlHelper.ReadAttributeAsBoolean(reader);
								}
								else // top left cell
								{
									// Only the top-left corner of the parsed reference is used as
									// the view's first visible row and column.
									FormulaEngine.TryParseA1ReferenceInternal(reader.Value, 0, 0, ref refA1);
									sheetView._top = refA1._topLeft._row;
									sheetView._left = refA1._topLeft._column;
								}
								break;
							case 'v': // View
								// The fifth character of the value picks the view:
								// pageBreakPreview has 'B', pageLayout 'L'; normal has 'a' and
								// leaves the view type unchanged.
								switch (reader.Value[4])
								{
									case 'B':
										sheetView._viewType = SheetViewType.PageBreakPreview;
										break;
									case 'L':
										sheetView._viewType = SheetViewType.PageLayout;
										break;
								}
								break;
							case 'w':
								// workbookViewId has 'o' second; windowProtection has 'i'.
								if (reader.LocalName[1] == 'o') // Workbook View Id
								{
									sheetView._workbookViewId = int.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo);
								}
								else
								{
									// Window Protection
									sheetView.WindowProtection = OpenXmlHelper.ReadAttributeAsBoolean(reader);
								}
								break;
							case 'z':
								// Zoom attributes are told apart by name length; zoomScale and
								// zoomToFit are both 9 long, so the fifth character, 'S' or 'T',
								// settles it.
								switch (reader.LocalName.Length)
								{
									case 9://ZoomScale
										// A zoomScale turns ZoomToFit off, and the later of the
										// two attributes wins.
										if (reader.LocalName[4] == 'S')
										{
											sheetView._zoomScale = int.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo);
											sheetView.ZoomToFit = false;
										}
										else
										{
											sheetView.ZoomToFit = OpenXmlHelper.ReadAttributeAsBoolean(reader);
										}
										break;
									case 15://ZoomScaleNormal
										sheetView._zoomScaleNormal = int.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo);
										break;
									case 23://ZoomScalePageLayoutView
										sheetView._zoomScalePageLayoutView = int.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo);
										break;
									default://ZoomScaleSheetLayoutView
										sheetView._zoomScaleSheetLayoutView = int.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo);
										break;
								}
								break;
						}
					} while (reader.MoveToNextAttribute());
				}

				if (!ignoreMode)
				{
					// Reads pane, selection and pivotSelection children until the first
					// non-element node, the sheetView end tag.
					while (reader.Read() && reader.NodeType == XmlNodeType.Element)
					{
						// The second character separates them: pane 'a', pivotSelection 'i',
						// selection 'e'.
						switch (reader.LocalName[1])
						{
							case 'a': // Pane
								ignoreMode = reader.IsEmptyElement;
								double xSplit = 0, ySplit = 0;
								if (reader.MoveToFirstAttribute())
								{
									do
									{
										switch (reader.LocalName[0])
										{
											case 'a': // Active Pane
												// Pane names are told apart by length, with topLeft
												// as the fallback. Example: bottomLeft (10) gives 2,
												// bottomRight (11) 0, topRight (8) 1, topLeft 3.
												switch (reader.Value.Length)
												{
													case 10://bottomLeft
														sheetView._activePane = sheetViewActivePane = 2;
														break;
													case 11://bottomRight
														sheetView._activePane = sheetViewActivePane = 0;
														break;
													case 8://topRight
														sheetView._activePane = sheetViewActivePane = 1;
														break;
													default://topLeft
														sheetView._activePane = sheetViewActivePane = 3;
														break;
												}
												break;
											case 's':
												// frozen (6) sets bit 4096 and frozenSplit (11) sets
												// 6144, which is 4096 | 2048; split (5) sets nothing
												// here, and bit 2048 is set below when the split
												// sizes are not zero.
												switch (reader.Value.Length)
												{
													case 6://frozen
														sheetView._attributes |= 4096;
														break;
													case 11://frozenSplit
														sheetView._attributes |= 6144;
														break;
												}
												break;
											case 't':// Top Left Cell
												FormulaEngine.TryParseA1ReferenceInternal(reader.Value, 0, 0, ref refA1);
												sheetView._paneTop = refA1._topLeft._row;
												sheetView._paneLeft = refA1._topLeft._column;
												break;
											case 'x'://Horizontal
												xSplit = double.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo);
												break;
											case 'y'://Vertical
												ySplit = double.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo);
												break;
										}
									} while (reader.MoveToNextAttribute());
								}
								// All attributes have been seen by now, so FreezePanes reflects
								// the state attribute wherever it stood.
								if (xSplit != 0 || ySplit != 0)
								{
									if (sheetView.FreezePanes)
									{
										// Frozen panes use the split values as counts of rows and
										// columns.
										sheetView.SetSplitRow((int)ySplit, true);
										sheetView.SetSplitColumn((int)xSplit, true);
									}
									else
									{
										// Unfrozen splits are sizes in twentieths of a point.
										// Example: ySplit 600 is 30 points, turned into pixels by
										// the unit converter.
										sheetView._splitHorizontal = context.UnitConverter.PointsToPixels(xSplit / 20.0);
										sheetView._splitVertical = context.UnitConverter.PointsToPixels(ySplit / 20.0);
										sheetView._attributes |= 2048;
									}
								}
								// A non-empty pane gets one Read to its end tag, so it is expected
								// to have no children.
								if (!ignoreMode) reader.Read();//</pane>
								break;
							case 'i'://pivotSelection
								OpenXmlHelper.IgnoreReadingElement(reader);
								break;
							case 'e'://selection
								ignoreMode = reader.IsEmptyElement;
								if (reader.MoveToFirstAttribute())
								{
									Reference[] sqref = EmptyArray<Reference>.Instance;
									int activeCellId = 0, activeRow = 0, activeCol = 0;
									do
									{
										// Selection attributes are told apart by name length:
										// activeCell 10, activeCellId 12, sqref 5; anything else
										// is treated as pane.
										switch (reader.LocalName.Length)
										{
											case 10://activeCell
												OpenXmlHelper.ParseCellReference(reader.Value, ref activeRow, ref activeCol);
												break;
											case 12://activeCellId
												activeCellId = int.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo);
												break;
											case 5://sqref
												sqref = OpenXmlHelper.ParseSequenceReferences(reader.Value, ' ', true, false);
												break;
											default: //pane
												// topLeft (7) matches no case, so the slot keeps the
												// value set by an earlier selection or the default
												// 3; a later selection with no pane attribute writes
												// into that same slot.
												switch (reader.Value.Length)
												{
													case 10://bottomLeft
														sheetViewActiveSelection = 2;
														break;
													case 11://bottomRight
														sheetViewActiveSelection = 0;
														break;
													case 8://topRight
														sheetViewActiveSelection = 1;
														break;
												}
												break;
										}
									} while (reader.MoveToNextAttribute());
									// The selection fills the slot of the pane it names, which may
									// differ from the active pane.
									Selection[] sel = sheetView._selections;
									int defaultActiveSelection = sheetViewActiveSelection;
									sel[defaultActiveSelection]._activeCellIndex = activeCellId;
									sel[defaultActiveSelection]._activeRow = activeRow;
									sel[defaultActiveSelection]._activeColumn = activeCol;
									// An absent or empty sqref becomes one single-cell reference
									// at row 0, column 0.
									if (sqref == null || sqref.Length == 0)
									{
										sqref = new Reference[] { new Reference(0, 0, 0, 0) };
									}
									sel[defaultActiveSelection]._sqref = sqref;
									sel[defaultActiveSelection]._selectionLength = sqref.Length;
								}
								if (!ignoreMode) reader.Read();
								break;
							default:
								OpenXmlHelper.IgnoreReadingElement(reader);
								break;
						}
					}
				}

				int row = 0, col = 0;
				// No activePane was given: on a frozen view the active pane is chosen from where
				// the pane's top-left cell lies against the split. Example: split row 3, split
				// column 2, top-left cell at row 5, column 1 gives bottomLeft (2).
				if (sheetViewActivePane == SelectionIndex_NA)
				{
					if (sheetView.FreezePanes)
					{
						row = sheetView._paneTop;
						col = sheetView._paneLeft;
						int splitRow = sheetView.SplitRow;
						int splitColumn = sheetView.SplitColumn;
						if (splitRow > 0 && row >= splitRow)
						{
							if (splitColumn > 0 && col >= splitColumn)
							{
								sheetView._activePane = 0; // bottomRight
							}
							else
							{
								sheetView._activePane = 2; // bottomLeft
							}
						}
						else if (splitColumn > 0 && col >= splitColumn)
						{
							sheetView._activePane = 1; // topRight
						}
					}
				}
				// Only the active pane's selection gets a default; -1 is the test for no active
				// cell set by any selection element.
				sheetViewActiveSelection = sheetView._activePane;
				Selection[] selections = sheetView._selections;
				if (selections[sheetViewActiveSelection]._activeCellIndex == -1)
				{
					selections[sheetViewActiveSelection]._activeCellIndex = 0;
					selections[sheetViewActiveSelection]._activeRow = row;
					selections[sheetViewActiveSelection]._activeColumn = col;
					// In Exchangeable mode without the modern control feature, the default active
					// cell is set but the selection range is left as it was.
					if (!((context.Options & ImportOptions.Exchangeable) != 0 &&
						!worksheet._workbook.CompatibleFeatures.IsModernControl))
					{
						selections[sheetViewActiveSelection]._sqref = new Reference[] { new Reference(row, col, row, col) };
						selections[sheetViewActiveSelection]._selectionLength = 1;
					}
				}
				// Skips any further sheetView elements; the loop ends on the sheetViews end tag.
				while (reader.Read() && reader.NodeType != XmlNodeType.EndElement)
				{
					OpenXmlHelper.IgnoreReadingElement(reader);
				}
			}
		}

		/// <summary>
		/// Reads outlinePr, pageSetUpPr and tabColor, told apart by first character, and hands
		/// other children to the resolver. The loop ends at the first non-element node.
		/// </summary>
		private void ReadSheetPr(PackagePart packagePart, ImportContext context, XmlReader reader, Worksheet worksheet)
		{
			if (reader.IsEmptyElement) return;

			// An empty child such as outlinePr is fully read by its start tag, so the next Read
			// moves to its sibling.
			while (reader.Read() && reader.NodeType == XmlNodeType.Element)
			{
				bool ignoreMode;
				switch (reader.LocalName[0])
				{
					case 'o':
						ignoreMode = reader.IsEmptyElement;
						if (reader.MoveToFirstAttribute())
						{
							do
							{
								// The eighth character picks the attribute: summaryBelow has 'B',
								// applyStyles 'y'.
								switch (reader.LocalName[7])
								{
									case 'B': // summaryBelow
										if (!OpenXmlHelper.ReadAttributeAsBoolean(reader))
											worksheet._layoutManager._outline &= ~OutlineOptions.SummaryBelow;
										break;
									case 'y': // applyStyles
										if (OpenXmlHelper.ReadAttributeAsBoolean(reader))
											worksheet._layoutManager._outline |= OutlineOptions.AutomaticStyles;
										break;
									// Every other attribute lands here and is treated as
									// summaryRight; only a false value changes anything, by
									// clearing that flag.
									default:
										if (!OpenXmlHelper.ReadAttributeAsBoolean(reader))
											worksheet._layoutManager._outline &= ~OutlineOptions.SummaryRight;
										break;
								}
							} while (reader.MoveToNextAttribute());
						}
						if (!ignoreMode) reader.Read();
						break;
					case 'p':
						ignoreMode = reader.IsEmptyElement;
						if (reader.MoveToFirstAttribute())
						{
							do
							{
								switch (reader.LocalName)
								{
									// fitToPage true sets a one by one page fit; false sets the
									// zoom back to 100. A later pageSetup element can still change
									// both.
									case "fitToPage":
										PageSetup pageSetup = worksheet.PageSetup;
										if (pageSetup.FitToPages = OpenXmlHelper.ReadAttributeAsBoolean(reader))
										{
											pageSetup.FitToPagesTall = 1;
											pageSetup.FitToPagesWide = 1;
										}
										else
										{
											pageSetup.Zoom = 100;
										}
										break;
								}
							} while (reader.MoveToNextAttribute());
						}
						if (!ignoreMode) reader.Read();
						break;
					case 't': // SheetPr/TabColor
						// The tab color is written straight into the worksheet's color field.
						OpenXmlHelper.ReadCT_Color(reader, ref worksheet._tabColor);
						break;
					default:
						ResolveElement(packagePart, context, worksheet, reader);
						break;
				}
			}
		}

		/// <summary>
		/// Reads the default row and column sizes and the exchangeable defaults for the axes.
		/// Attributes not named here go to the resolver, and if any of them asked for it, the
		/// resolver is told when the element ends.
		/// </summary>
		private void ReadSheetFormatPr(XmlReader reader, Worksheet worksheet, ImportContext context)
		{
			bool isModeExchangable = (context.Options & ImportOptions.Exchangeable) != 0;
			bool additionalProcessing = false;
			LayoutManager lm = worksheet._layoutManager;
			// Taken before moving to the attributes, where LocalName would give attribute names;
			// the resolver calls need the element's name.
			string localName = reader.LocalName;

			int baseColWidth = -1;
			double defaultColWidth = double.NaN;
			double defaultRowHeight = double.NaN;

			bool ignoreMode = reader.IsEmptyElement;
			if (reader.MoveToFirstAttribute())
			{
				bool customHeight = false;

				do
				{
					switch (reader.LocalName)
					{
						case "baseColWidth":
							baseColWidth = int.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo);
							break;
						case "customHeight":
							customHeight = OpenXmlHelper.ReadAttributeAsBoolean(reader);
							break;
						case "defaultColWidth":
							defaultColWidth = double.Parse(reader.Value, NumberStyles.Float, SpreadsheetHelper.InvariantCultureInfo);
							break;
						case "defaultRowHeight":
							defaultRowHeight = double.Parse(reader.Value, NumberStyles.Float, SpreadsheetHelper.InvariantCultureInfo);
							break;
						case "zeroHeight":
							if (OpenXmlHelper.ReadAttributeAsBoolean(reader))
							{
								lm.DefaultRowHidden = true;
							}
							break;
						case "cResizable":
							if (isModeExchangable && reader.NamespaceURI == SpreadsheetExtensionsNamespace)
							{
								lm._columnAxis._defaultAxisData.Flags |= AxisDataFlags.Resizable;
								if (OpenXmlHelper.ReadAttributeAsBoolean(reader))
								{
									lm._columnAxis._defaultAxisData.BooleanProperties |= AxisData.BooleanProps.Resizable;
								}
							}
							break;
						case "cMp":
							if (isModeExchangable && reader.NamespaceURI == SpreadsheetExtensionsNamespace)
							{
								lm._columnAxis._defaultAxisData.Flags |= AxisDataFlags.MergePolicy;
								switch (reader.Value[0])
								{
									case 'a':
										lm._columnAxis._defaultAxisData.MergePolicy = MergePolicy.Always;
										break;
									case 'r':
										lm._columnAxis._defaultAxisData.MergePolicy = MergePolicy.Restricted;
										break;
								}
							}
							break;
						case "rResizable":
							if (isModeExchangable && reader.NamespaceURI == SpreadsheetExtensionsNamespace)
							{
								lm._rowAxis._defaultAxisData.Flags |= AxisDataFlags.Resizable;
								if (OpenXmlHelper.ReadAttributeAsBoolean(reader))
								{
									lm._rowAxis._defaultAxisData.BooleanProperties |= AxisData.BooleanProps.Resizable;
								}
							}
							break;
						case "rMp":
							if (isModeExchangable && reader.NamespaceURI == SpreadsheetExtensionsNamespace)
							{
								lm._rowAxis._defaultAxisData.Flags |= AxisDataFlags.MergePolicy;
								switch (reader.Value[0])
								{
									case 'a':
										lm._rowAxis._defaultAxisData.MergePolicy = MergePolicy.Always;
										break;
									case 'r':
										lm._rowAxis._defaultAxisData.MergePolicy = MergePolicy.Restricted;
										break;
								}
							}
							break;
						default:
							additionalProcessing |= context.Resolver.ResolveAttribute(localName, context, worksheet, reader);
							break;
					}
				} while (reader.MoveToNextAttribute());

				// Column width rule: defaultColWidth wins as a fixed default size; without it,
				// baseColWidth gives an auto size; with neither, a plain worksheet uses the
				// context's default width.
				if (double.IsNaN(defaultColWidth))
				{
					if (baseColWidth >= 0)
					{
						// Example: baseColWidth 8 gives the pixel width of 8 characters plus 5.
						lm._columnAxis.AutoSize = context.UnitConverter.CharactersToPixels(baseColWidth) + 5;
					}
					else if (worksheet.Type == _WorksheetType.Worksheet)
					{
						lm._columnAxis.AutoSize = context.DefaultColumnWidth;
					}
				}
				else
				{
					lm._columnAxis.DefaultSize = context.UnitConverter.CharactersToPixels(defaultColWidth);
				}

				// A default row height is a fixed default size only with customHeight; otherwise,
				// on a plain worksheet, it becomes the auto size. Both are in points.
				if (!double.IsNaN(defaultRowHeight))
				{
					if (customHeight)
					{
						lm._rowAxis.DefaultSize = context.UnitConverter.PointsToPixels(defaultRowHeight);
					}
					else if (worksheet.Type == _WorksheetType.Worksheet)
					{
						lm._rowAxis.AutoSize = context.UnitConverter.PointsToPixels(defaultRowHeight);
					}
				}
			}

			// Runs whether or not the element had attributes, once any resolver call returned
			// true.
			if (additionalProcessing)
			{
				context.Resolver.CompleteReadingElement(localName, context, worksheet);
			}
			// A non-empty element gets one Read to its end tag.
			if (!ignoreMode) reader.Read();
		}

		/// <summary>
		/// Streams every row and cell of sheetData into per-column ColumnData and per-column style
		/// intervals, parsing formulas (normal, shared, array, data table and dynamic array) and
		/// typed values in place from the pinned buffer. Row attributes go to the row axis, the
		/// hidden bitmap and an OutlineCollector. After the last row, array formulas are spread
		/// over their columns, row outlines are built, and data and styles are moved into the
		/// worksheet storages.
		/// </summary>
		[SecuritySafeCritical]
		private unsafe void ReadSheetData(PackagePart packagePart, XmlReader reader, Worksheet worksheet, int columnCount, ImportContext context, int[] styleIndexMapper, char[] buffer, char* characters)
		{
			if (reader.IsEmptyElement) return;

			// With DataOnly set this is false and only non-empty data columns are stored at the
			// end; no cell styles are stored.
			bool isModeAll = (context._options & ImportOptions.DataOnly) == 0;
			bool isModeExchangeable = (context._options & ImportOptions.Exchangeable) != 0;
			UnitConverter uc = context.UnitConverter;
			// attr_kv_a and cellFormulaTypes map attribute names to the small integer codes the
			// switches below use; cellAttributes and cellDataTypes map a first character to a tag
			// character.
			Dictionary<string, int> cellFormulaTypes = SwitchMapper.CellFormulaMap;
			Dictionary<string, int> attr_kv_a = context.GetRowMap();
			char[] cellAttributes = context.GetCellAttributeMap();
			char[] cellDataTypes = context.GetCellDataMap();

			int vhi;
			RangeReference formulaRange = new RangeReference();
			RangeReference tableFormulaRefs = new RangeReference();
			CellFormulaTypes formulaType;
			FormulaFlags formulaFlags;
			bool hasSharedFormulaRange;
			bool f_has_child_nodes;
			Expression formula = null;
			string formulaText = null;
			// Keyed by the si attribute; holds the interned master expression of each shared
			// formula, or null when the master failed to parse, so dependent cells are skipped.
			Dictionary<int, Expression> sharedF = new Dictionary<int, Expression>();
			int sharedFormulaIdx = 0;
			// Grows by doubling from one slot; arrayFormulaIndex is the count in use, and
			// FillArrayFormulasToCells spreads these after the loop.
			ArrayFormulaExpression[] arrayFormulas = EmptyArray<ArrayFormulaExpression>.Instance;
			int arrayFormulaIndex = 0;
			int arrayFormulaCap = 0;
			GrapeCity.CalcEngine.CellReference tableFormulaIR1 = new GrapeCity.CalcEngine.CellReference();
			GrapeCity.CalcEngine.CellReference tableFormulaIR2 = new GrapeCity.CalcEngine.CellReference();
			int cell_style_id;
			// Ranges of dynamic array formulas; their spilled values are removed from storage at
			// the very end.
			DynamicArray<RangeReference> arrayFormulaMasterRanges = new DynamicArray<RangeReference>(0);
			ref DynamicArray<ImportCell> cellsRequiredRecalc = ref context.RecalculateCells;
			int[] sharedStringIndexes = context.SharedStringIndexesMap;

			// Init row params.
			int rowIndex = -1;
			int columnIndex, sstIndex;
			ExcelCellValues cellValueType;
			ExcelCellValues objectType;
			double objectSubType = 0;

			WorksheetDataStorage storage = worksheet._dataStorage;
			LayoutManager lm = worksheet._layoutManager;
			WorksheetAxisStorage ra = lm._rowAxis;
			IntervalArray<AxisData> rowAxisStorage = ra.GetInternalAxisDataArray();
			List<int> pinnedRows = ra.GetInternalPinnedList();
			IndexBitmap ra_hiddenBitmap = ra._layoutHiddenBitmap;
			bool defaultRowHidden = ra.DefaultHidden;
			// When rows are hidden by default every row is marked hidden up front, and rows read
			// as visible clear their own bit below.
			if (defaultRowHidden)
			{
				ra_hiddenBitmap.Fill(0, worksheet._rowCount - 1);
			}

			Workbook workbook = worksheet._workbook;
			RichData metadataRichValues = workbook._richData;
			MetadataRecord[] metadataRecords;
			MetadataType[] metadataTypes;
			// Used only for errors that carry a vm attribute, to find a rich value that stands in
			// for the error.
			if (workbook.IsMetadataAvailable())
			{
				SpreadsheetMetadata metadata = workbook.Metadata;
				metadataRecords = metadata._valueMetadatas._innerArray;
				metadataTypes = metadata._metadataTypes._innerArray;
			}
			else
			{
				metadataRecords = null;
				metadataTypes = null;
			}
			FormulaEngine fmlEngine = workbook._formulaEngine;
			WorkbookStyleStorage styleStorage = workbook._styles._workbookStyleStorage;
			StyleDataStorage styleData = styleStorage._styleDatas;
			long[] styleRefCounts = styleData._refCounts;
			WorksheetStyleStorage styleStorage2 = worksheet._styleStorage;
			IntervalArray<int>[] rawCellStyles = EmptyArray<IntervalArray<int>>.Instance;
			int rawCellStylesLength = 0;
			int styleIndexMapperLength = styleIndexMapper.Length;

			IntervalArray<int> rowStyles = styleStorage2._rowStyles;
			SharedStringTable sst = workbook._sharedStrings;
			long[] strRefCounts = sst._stringStorage._refCounts;
			long[] richtextRefCounts = sst._richTextStorage._refCounts;
			IntervalArray<int> columnStyleStorage = styleStorage2._columnStyles;
			int columnStylesCount = columnStyleStorage._elementCount;
			ulong[] reservedColumnStyles;
			// Builds a bitmap of columns that have a column style, one bit per column in 64-bit
			// words. Example: intervals 2 to 3 and 70 give two words, bits 2 and 3 of word 0 and
			// bit 6 of word 1.
			if (columnStylesCount != 0)
			{
				int[] startIndexes = columnStyleStorage._startIndexes;
				int[] endIndexes = columnStyleStorage._endIndexes;
				int maxIndex = endIndexes[columnStylesCount - 1];
				reservedColumnStyles = new ulong[(maxIndex >> 6) + 1];
				for (int i = 0; i != columnStylesCount; i++)
				{
					for (int j = startIndexes[i], endIndex = endIndexes[i]; j <= endIndex; j++)
					{
						reservedColumnStyles[j >> 6] |= 1UL << (j & 63);
					}
				}
				// Becomes one past the last styled column (71 in the example), the bound the cell
				// style test checks first.
				columnStylesCount = maxIndex + 1;
			}
			else
			{
				reservedColumnStyles = null;
			}

			// One ColumnData per expected column, created up front so cells can be stored by
			// index.
			ColumnData[] columnDatas = new ColumnData[columnCount];
			for (int i = 0; i < columnCount; i++) columnDatas[i] = new ColumnData(worksheet, i);

			CalculationEngine calcEngine = worksheet._workbookSet._calcEngine;
			// Entered once for the whole sheet; ContextRow and ContextColumn are set before each
			// parse so references read relative to that cell, and the context is left after the
			// loop.
			fmlEngine.EnterContext(worksheet, 0, 0);
			// Implicit intersection is added to parsed formulas when the engine has dynamic arrays
			// but the file does not, or when the file has them but this cell's formula is not a
			// dynamic array one. Example: engine on, file off adds it; engine off, file off does
			// not.
			bool defaultDynamicArrayOption = (calcEngine.CalcFeatures & CalcFeatures.DynamicArray) != 0;
			bool exchangeDynamicArrayOption = (context.CalcFeatures & _CalcFeatures.DynamicArray) != 0;
			bool curreExchangeDynamicArrayOption = defaultDynamicArrayOption && !exchangeDynamicArrayOption;

			OutlineCollector rowOutlineCollector = new OutlineCollector(0);

			uint cellMetadataRecordId = 0U;
			uint valueMetadataRecordId = 0U;
			int countLength = 0;
			// Each element child is read as a row; the loop ends at the first non-element node,
			// the sheetData end tag.
			while (reader.Read() && reader.NodeType == XmlNodeType.Element)
			{
				bool ignoreMode = reader.IsEmptyElement;

				rowIndex++;
				int currentIndexFormat = int.MinValue;
				bool hasRowStyle = false;
				//Jump this branch if there is no such attribute.
				if (reader.MoveToFirstAttribute())
				{
					int outlineLevel = 0;
					int currentHeight = 0;
					bool hidden = false;
					AxisDataFlags axisRowFlag = AxisDataFlags.Empty;
					AxisData.BooleanProps axisRowProperties = AxisData.BooleanProps.None;
					MergePolicy merge = MergePolicy.None;
					do
					{
						// Unknown names leave vhi at 0, which matches no case.
						attr_kv_a.TryGetValue(reader.LocalName, out vhi);
						switch (vhi)
						{
							case 11: // collapsed
								if (OpenXmlHelper.ReadAttributeAsBoolean(reader))
									rowOutlineCollector.outlineLevelCollapsedHead.Add(rowIndex);
								break;
							case 1: // customFormat
								// Booleans are tested in place: one character '1', or four
								// characters starting with 't' in either case (OR with 32
								// lowercases it). Example: "1" and "True" are true; "0" and
								// "false" are false.
								countLength = reader.ReadValueChunk(buffer, 0, 5);
								hasRowStyle = (countLength == 1 && *(characters + 0) == '1') || (countLength == 4 && (*(characters + 0) | 32) == 't');
								break;
							case 2: // customHeight
								countLength = reader.ReadValueChunk(buffer, 0, 5);
								if ((countLength == 1 && *(characters + 0) == '1') || (countLength == 4 && (*(characters + 0) | 32) == 't'))
								{
									axisRowProperties |= AxisData.BooleanProps.CustomSize;
								}
								break;
							case 3: // hidden
								countLength = reader.ReadValueChunk(buffer, 0, 5);
								hidden = (countLength == 1 && *(characters + 0) == '1') || (countLength == 4 && (*(characters + 0) | 32) == 't');
								// The Hidden flag is set even for hidden="0", so such a row still
								// gets an axis entry.
								axisRowFlag |= AxisDataFlags.Hidden;
								break;
							case 4: // height
								// Height is in points and is stored in pixels.
								currentHeight = uc.PointsToPixels(
									Converter.ParseDoubleFast(characters, reader.ReadValueChunk(buffer, 0, 32767)));
								axisRowFlag |= AxisDataFlags.Size;
								break;
							case 5: // outlineLevel
								outlineLevel = Converter.ParseUInt32AsInt32Fast(characters, reader.ReadValueChunk(buffer, 0, 11));
								break;
							case 6: // phonetic
								axisRowProperties |= AxisData.BooleanProps.ShowPhonetic;
								break;
							case 7: // row index
								// Row index might be changed before cell range. so it should be advanced.
								rowIndex = Converter.ParseUInt32AsInt32Fast(characters, reader.ReadValueChunk(buffer, 0, 11)) - 1;
								break;
							case 8: // style
								currentIndexFormat = Converter.ParseUInt32AsInt32Fast(characters, reader.ReadValueChunk(buffer, 0, 11));
								break;
							case 9: // thickBot
								countLength = reader.ReadValueChunk(buffer, 0, 5);
								if ((countLength == 1 && *(characters + 0) == '1') || (countLength == 4 && (*(characters + 0) | 32) == 't'))
								{
									axisRowFlag |= AxisDataFlags.ThickBottom;
								}
								break;
							case 10: // thickTop
								countLength = reader.ReadValueChunk(buffer, 0, 5);
								if ((countLength == 1 && *(characters + 0) == '1') || (countLength == 4 && (*(characters + 0) | 32) == 't'))
								{
									axisRowFlag |= AxisDataFlags.ThickTop;
								}
								break;
							case 253: // pinned
								if (isModeExchangeable && reader.NamespaceURI == SpreadsheetExtensionsNamespace)
								{
									if (OpenXmlHelper.ReadAttributeAsBoolean(reader))
									{
										axisRowProperties |= AxisData.BooleanProps.Pinned;
									}
									axisRowFlag |= AxisDataFlags.Pinned;
								}
								break;
							case 255: // resizable
								if (isModeExchangeable && reader.NamespaceURI == SpreadsheetExtensionsNamespace)
								{
									if (OpenXmlHelper.ReadAttributeAsBoolean(reader))
									{
										axisRowProperties |= AxisData.BooleanProps.Resizable;
									}
									axisRowFlag |= AxisDataFlags.Resizable;
								}
								break;
							case 254: // merge policy
								if (isModeExchangeable && reader.NamespaceURI == SpreadsheetExtensionsNamespace)
								{
									switch (reader.Value[0])
									{
										case 'a':
											merge = MergePolicy.Always;
											break;
										case 'r':
											merge = MergePolicy.Restricted;
											break;
									}
									axisRowFlag |= AxisDataFlags.MergePolicy;
								}
								break;
						}
					} while (reader.MoveToNextAttribute());
					// A hidden row sets its bit unless all rows were already hidden; a visible row
					// clears its bit when rows are hidden by default.
					if (hidden)
					{
						if (!defaultRowHidden)
						{
							ra_hiddenBitmap.Set(rowIndex);
						}
						axisRowProperties |= AxisData.BooleanProps.Hidden;
					}
					else if (defaultRowHidden)
					{
						ra_hiddenBitmap.Clear(rowIndex);
					}
					// The short cast tests whether any flag was set at all; only then is an axis
					// entry appended.
					if ((short)axisRowFlag != 0)
					{
						if (defaultRowHidden)
						{
							axisRowFlag |= AxisDataFlags.Hidden;
						}
						rowAxisStorage.Append(rowIndex, new AxisData(axisRowFlag, axisRowProperties, currentHeight) { MergePolicy = merge });
						if ((axisRowFlag & AxisDataFlags.Pinned) != 0 && (axisRowProperties & AxisData.BooleanProps.Pinned) != 0)
						{
							pinnedRows.Add(rowIndex);
						}
					}
					else if (defaultRowHidden)
					{
						// Rows that are hidden by default but set nothing else still get a hidden
						// axis entry.
						rowAxisStorage.Append(rowIndex, new AxisData(AxisDataFlags.Hidden, AxisData.BooleanProps.None));
					}

					// Only rows with attributes reach the collector, in order; a row without
					// attributes does not extend or close a group.
					rowOutlineCollector.ProcessRow(rowIndex, outlineLevel, hidden);

					// customFormat without a style attribute uses style index 0.
					if (hasRowStyle && currentIndexFormat == int.MinValue)
					{
						currentIndexFormat = 0;
					}
				}
				else if (defaultRowHidden)
				{
					rowAxisStorage.Append(rowIndex, new AxisData(AxisDataFlags.Hidden, AxisData.BooleanProps.None));
				}
				// The row style is mapped to the workbook style, counted once and stored for this
				// row.
				if (hasRowStyle)
				{
					cell_style_id = styleIndexMapper[currentIndexFormat];
					styleRefCounts[cell_style_id]++;
					rowStyles.Append(rowIndex, cell_style_id);
				}

				//<IM_Cell>
				if (!ignoreMode)
				{
					int cellIndex = -1;
					while (reader.Read() && reader.NodeType == XmlNodeType.Element)
					{
						string cellName = reader.LocalName;
						// Cells are the one-character c elements; a row extLst is read only in
						// Exchangeable mode, and anything else is skipped.
						if (cellName.Length == 1)
						{
							// Cells without r follow the previous cell; an r attribute below sets
							// the column outright.
							cellIndex++;
							f_has_child_nodes = false;
							valueMetadataRecordId = 0U;
							ignoreMode = reader.IsEmptyElement;
							cell_style_id = 0;
							// Both types start at the byte.MaxValue marker, and a cell without t
							// then falls to the numeric default branch.
							cellValueType = objectType = (ExcelCellValues)byte.MaxValue;
							//Jump this branch if there is no such attribute.
							if (reader.MoveToFirstAttribute())
							{
								do
								{
									switch (cellAttributes[reader.LocalName[0]])
									{
										// cell metadata record
										case 'c':
											// cm is not cleared per cell; it stays until an array
											// formula uses it and resets it.
											cellMetadataRecordId = uint.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo);
											break;
										// cell reference: r="A2"
										case 'r':
											// The A1 text sits in the buffer; only its column part
											// is used, zero-based.
											columnIndex = fmlEngine.ExtractA1Column(characters, reader.ReadValueChunk(buffer, 0, 32767));
											if (cellIndex != columnIndex) cellIndex = columnIndex;
											break;
										// style index
										case 's':
											cell_style_id = Converter.ParseUInt32AsInt32Fast(characters, reader.ReadValueChunk(buffer, 0, 32767));
											break;
										// cell type
										case 't':
											// Up to two characters are read so t="s" (length 1)
											// and t="str" (read as "st", length 2) can be told
											// apart.
											countLength = reader.ReadValueChunk(buffer, 0, 2);
											switch (*characters)
											{
												case 'b':
													cellValueType = ExcelCellValues.Boolean;
													break;
												case 'n':
													cellValueType = ExcelCellValues.Number;
													break;
												case 'e':
													cellValueType = ExcelCellValues.Error;
													break;
												case 's':
													cellValueType = countLength == 1 ? ExcelCellValues.SharedString : ExcelCellValues.String;
													break;
												case 'i':
													cellValueType = ExcelCellValues.InlineString;
													break;
												case 'd':
													cellValueType = ExcelCellValues.Date;
													break;
											}
											break;
										// value metadata record
										case 'v':
											valueMetadataRecordId = uint.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo);
											break;
										case 'b':
											if (isModeExchangeable && reader.NamespaceURI == SpreadsheetExtensionsNamespace)
											{
												// The buffer and countLength read here are what the
												// Decimal branch decodes later, so no read in
												// between may overwrite the buffer.
												countLength = reader.ReadValueChunk(buffer, 0, 32767);
											}
											break;
										// object type
										case 'o':
											if (isModeExchangeable && reader.NamespaceURI == SpreadsheetExtensionsNamespace)
											{
												// Signed integer codes are told apart by the second
												// character and unsigned ones by the third.
												int objectEnumLen = reader.ReadValueChunk(buffer, 0, 3);
												switch (*characters)
												{
													case 'c':
														objectType = ExcelCellValues.Char;
														break;
													case 'i':
														switch (*(characters + 1))
														{
															case '1':
																objectType = ExcelCellValues.SByte;
																break;
															case '2':
																objectType = ExcelCellValues.Int16;
																break;
															case '4':
																objectType = ExcelCellValues.Int32;
																break;
															case '8':
																objectType = ExcelCellValues.Int64;
																break;
														}
														break;
													case 'u':
														switch (*(characters + 2))
														{
															case '1':
																objectType = ExcelCellValues.Byte;
																break;
															case '2':
																objectType = ExcelCellValues.UInt16;
																break;
															case '4':
																objectType = ExcelCellValues.UInt32;
																break;
															case '8':
																objectType = ExcelCellValues.UInt64;
																break;
														}
														break;
													case 'f':
														objectType = ExcelCellValues.Float;
														break;
													case 'm':
														objectType = ExcelCellValues.Decimal;
														break;
													case 'd':
														objectType = ExcelCellValues.DateTime;
														break;
													case 't':
														objectType = ExcelCellValues.TimeSpan;
														break;
													case '#':
														// A lone '#' means NaN; a second 'n' or 'p' gives
														// negative or positive infinity.
														if (objectEnumLen == 1)
														{
															//OverrideNumber:NaN
															objectType = ExcelCellValues.OverrideNumber;
															objectSubType = double.NaN;
														}
														else
														{
															switch (*(characters + 1))
															{
																case 'n':
																	//OverrideNumber:NegativeInfinity
																	objectType = ExcelCellValues.OverrideNumber;
																	objectSubType = double.NegativeInfinity;
																	break;
																case 'p':
																	//OverrideNumber:PositiveInfinity
																	objectType = ExcelCellValues.OverrideNumber;
																	objectSubType = double.PositiveInfinity;
																	break;
															}
														}
														break;
													case 'n':
														objectType = ExcelCellValues.DBNull;
														break;
													case 'o':
														objectType = ExcelCellValues.Object;
														break;
													case 's':
														objectType = ExcelCellValues.OrgShareString;
														break;
												}
											}
											break;
										// formula text
										case 'f':
											if (isModeExchangeable && reader.NamespaceURI == SpreadsheetExtensionsNamespace)
											{
												// Formula text from this attribute replaces the f
												// element's content for the next normal or array
												// formula, which then clears it.
												formulaText = reader.Value;
											}
											break;
									}
								} while (reader.MoveToNextAttribute());
							}

							// Expand
							if (cellIndex >= columnCount)
							{
								int oldLen = columnCount;
								Array.Resize(ref columnDatas, columnCount = System.Math.Max(cellIndex + 1, (columnCount << 1)));
								for (int i = oldLen; i < columnCount; i++) columnDatas[i] = new ColumnData(worksheet, i);
							}

							// Styles are gathered only when the workbook mapped any styles.
							if (styleIndexMapperLength > 0)
							{
								bool applyCellStyle = true;
								// A cell without its own style is recorded only under a row style
								// or a column style; cells with a style index have it mapped to
								// the workbook style.
								if (cell_style_id == 0)
								{
									applyCellStyle = hasRowStyle || (cellIndex < columnStylesCount && (reservedColumnStyles[cellIndex >> 6] & (1UL << (cellIndex & 63))) != 0);
								}
								else
								{
									cell_style_id = styleIndexMapper[cell_style_id];
								}
								if (applyCellStyle)
								{
									styleRefCounts[cell_style_id]++;
									// Grown the same way as the column array, filling new slots
									// with empty interval arrays.
									if (cellIndex >= rawCellStylesLength)
									{
										int oldLen = rawCellStylesLength;
										rawCellStylesLength = System.Math.Max(cellIndex + 1, (rawCellStylesLength << 1));
										Array.Resize(ref rawCellStyles, rawCellStylesLength);
										for (int j = oldLen; j < rawCellStylesLength; j++) { rawCellStyles[j] = new IntervalArray<int>(); }
									}
									rawCellStyles[cellIndex].Append(rowIndex, cell_style_id);
								}
							}

							//IM_EmptyCell:<c r="A2"/>
							if (ignoreMode)
							{
								if (isModeExchangeable && objectType == ExcelCellValues.DBNull)
								{
									columnDatas[cellIndex].ImportValue(rowIndex, DBNull.Value);
								}
								continue;
							}

							// Reset per cell, before its children are read.
							hasSharedFormulaRange = false;
							bool hasDynamicArrayFormula = false;
							while (reader.Read() && reader.NodeType == XmlNodeType.Element)
							{
								// Children are told apart by the tag for their first character: f,
								// v, is and extLst.
								char TagFE = cellDataTypes[reader.LocalName[0]];

								switch (TagFE)
								{
									// IM_F:<f>...
									case 'f':
										// True means the cell has a formula, so its v is stored as
										// the cached result; a failed parse sets it back to false
										// and the value is then stored plainly.
										f_has_child_nodes = true;
										formulaType = CellFormulaTypes.Normal;

										formulaFlags = FormulaFlags.None;
										ignoreMode = reader.IsEmptyElement;

										// Formula attributes set the kind, data table flags and
										// inputs, and shared formula range and index.
										if (reader.MoveToFirstAttribute())
										{
											do
											{
												cellFormulaTypes.TryGetValue(reader.LocalName, out vhi);
												switch (vhi)
												{
													case 3: // del1
														formulaFlags |= FormulaFlags.Input1Deleted;
														break;
													case 4: // del2
														formulaFlags |= FormulaFlags.Input2Deleted;
														break;
													case 5: // dt2D
														if (OpenXmlHelper.ReadAttributeAsBoolean(reader))
														{
															formulaFlags |= FormulaFlags.DataTable2D;
														}
														break;
													case 6: // dtr
														if (OpenXmlHelper.ReadAttributeAsBoolean(reader))
														{
															formulaFlags |= FormulaFlags.DataTableRow;
														}
														break;
													case 7: // r1
														FormulaEngine.TryParseA1Reference(characters, reader.ReadValueChunk(buffer, 0, 32767), 0, 0, ref tableFormulaRefs);
														tableFormulaIR1 = tableFormulaRefs._topLeft;
														break;
													case 8: // r2
														FormulaEngine.TryParseA1Reference(characters, reader.ReadValueChunk(buffer, 0, 32767), 0, 0, ref tableFormulaRefs);
														tableFormulaIR2 = tableFormulaRefs._topLeft;
														break;
													case 9: // ref
														hasSharedFormulaRange = true;
														FormulaEngine.TryParseA1Reference(characters, reader.ReadValueChunk(buffer, 0, 32767), 0, 0, ref formulaRange);
														break;
													case 10: // si
														sharedFormulaIdx = Converter.ParseUInt32AsInt32Fast(characters, reader.ReadValueChunk(buffer, 0, 32767));
														break;
													case 11: // t
														// Only the first character is read: 'a' array, 'd'
														// data table, 's' shared; normal or anything else
														// stays Normal.
														reader.ReadValueChunk(buffer, 0, 1);
														switch (*characters)
														{
															case 'a': formulaType = CellFormulaTypes.Array; break;
															case 'd': formulaType = CellFormulaTypes.Table; break;
															case 's': formulaType = CellFormulaTypes.Shared; break;
														}
														break;
													case 12: // ca
														formulaFlags |= FormulaFlags.AlwaysCalculateArray;
														break;
												}
											} while (reader.MoveToNextAttribute());
										}

										switch (formulaType)
										{
											case CellFormulaTypes.Array:
												// An empty array f has no text to parse and imports
												// nothing.
												if (ignoreMode)
													continue;
												fmlEngine.ContextRow = rowIndex;
												fmlEngine.ContextColumn = cellIndex;
												if (formulaText != null)
												{
													OpenXmlHelper.IgnoreReadingElement(reader);
													if (!fmlEngine.Parse(formulaText, out formula, false))
													{
														f_has_child_nodes = false;
													}
													formulaText = null;
												}
												else
												{
													// Read to the text node, parse it from the buffer,
													// then Read to the f end tag.
													reader.Read();
													if (!fmlEngine.Parse(characters, reader.ReadValueChunk(buffer, 0, 32767), out formula, false))
													{
														f_has_child_nodes = false;
													}
													reader.Read();
												}
												if (f_has_child_nodes)
												{
													ColumnData cd = columnDatas[cellIndex];
													// With cm set the array formula is a dynamic array:
													// the master cell holds the plain expression and is
													// queued for recalculation. Otherwise an
													// ArrayFormulaExpression covers the range's rows in
													// this column, and the other columns are filled
													// after the loop.
													if (cellMetadataRecordId > 0)
													{
														// dynamic array formula
														cellMetadataRecordId = 0U;
														hasDynamicArrayFormula = true;
														arrayFormulaMasterRanges.Add(ref formulaRange);
														cd.SetExpressionDuringImport(rowIndex, calcEngine.Intern(formula));
														cellsRequiredRecalc.Add(new ImportCell(cd, rowIndex));
													}
													else
													{
														ArrayFormulaExpression expr =
															new ArrayFormulaExpression(worksheet, (Reference)formulaRange, formula);
														cd.SetExpressionRangeDuringImport(formulaRange.Row, formulaRange.Row2, calcEngine.Intern(expr));
														// Doubling from one slot: 0, 1, 2, 4 and so on.
														if (arrayFormulaIndex == arrayFormulaCap) Array.Resize(ref arrayFormulas, arrayFormulaCap = System.Math.Max(1, (arrayFormulaCap << 1)));
														arrayFormulas[arrayFormulaIndex++] = expr;
													}
												}
												continue;
											case CellFormulaTypes.Normal:
												if (ignoreMode)
													continue;
												fmlEngine.ContextRow = rowIndex;
												fmlEngine.ContextColumn = cellIndex;
												if (formulaText != null)
												{
													OpenXmlHelper.IgnoreReadingElement(reader);
													if (fmlEngine.Parse(formulaText, out formula, false))
													{
														columnDatas[cellIndex].SetExpressionDuringImport(rowIndex, calcEngine.Intern(formula));
													}
													else
													{
														f_has_child_nodes = false;
													}
													formulaText = null;
													continue;
												}
												reader.Read();
												if (fmlEngine.Parse(characters, reader.ReadValueChunk(buffer, 0, 32767), out formula, false))
												{
													// See the rule at the top of the method;
													// hasDynamicArrayFormula is true only after this
													// cell's f was a dynamic array.
													if (curreExchangeDynamicArrayOption || (exchangeDynamicArrayOption && !hasDynamicArrayFormula))
													{
														formula = Expression.AddImplicitIntersectionOperatorIfNeeded(fmlEngine, formula);
													}
													columnDatas[cellIndex].SetExpressionDuringImport(rowIndex, calcEngine.Intern(formula));
												}
												else
												{
													f_has_child_nodes = false;
												}
												reader.Read();
												continue;
											case CellFormulaTypes.Table:
												// Unless an input is marked deleted, its reference
												// is worked out against the range's top-left cell.
												if ((formulaFlags & FormulaFlags.Input1Deleted) == 0)
													tableFormulaIR1.DeapplyContextCell(formulaRange.Row, formulaRange.Column);
												if ((formulaFlags & FormulaFlags.Input2Deleted) == 0)
													tableFormulaIR2.DeapplyContextCell(formulaRange.Row, formulaRange.Column);
												TableFormulaExpression expre = new TableFormulaExpression(worksheet, formulaRange, tableFormulaIR1, tableFormulaIR2, formulaFlags);

												columnDatas[cellIndex].SetExpressionRangeDuringImport(formulaRange.Row, formulaRange.Row2, calcEngine.Intern(expre));
												if (arrayFormulaIndex == arrayFormulaCap) Array.Resize(ref arrayFormulas, arrayFormulaCap = System.Math.Max(1, (arrayFormulaCap << 1)));
												arrayFormulas[arrayFormulaIndex++] = expre;
												continue;
											//Shared Formula
											case CellFormulaTypes.Shared:
												// A shared f with ref is the master: it is parsed
												// and stored under its si. A dependent cell with the
												// same si gets that same interned expression object.
												// Example: master C2 with si 0 and ref C2:C10; C3
												// through C10 reuse it.
												if (hasSharedFormulaRange)
												{
													// Master cell of the shared formula.
													hasSharedFormulaRange = false;
													fmlEngine.ContextRow = rowIndex;
													fmlEngine.ContextColumn = cellIndex;
													reader.Read();
													if (fmlEngine.Parse(characters, reader.ReadValueChunk(buffer, 0, 32767), out formula, false))
													{
														if (curreExchangeDynamicArrayOption || (exchangeDynamicArrayOption && !hasDynamicArrayFormula))
														{
															formula = Expression.AddImplicitIntersectionOperatorIfNeeded(fmlEngine, formula);
														}
														formula = calcEngine.Intern(formula);
													}
													reader.Read();

													// Stored even when null, so dependents of a master
													// that failed are skipped.
													sharedF[sharedFormulaIdx] = formula;
													if (formula == null)
														continue;
													columnDatas[cellIndex].SetExpressionDuringImport(rowIndex, formula);
												}
												else
												{
													// Dependents normally have an empty f; any text they
													// have is skipped.
													if (!ignoreMode)
														OpenXmlHelper.IgnoreReadingElement(reader);
													if (!sharedF.TryGetValue(sharedFormulaIdx, out formula) || formula == null)
														continue;
													columnDatas[cellIndex].SetExpressionDuringImport(rowIndex, formula);
												}
												continue;
											default:
												if (!ignoreMode)
													OpenXmlHelper.IgnoreReadingElement(reader);
												continue;
										}
									// IM_IS:<is>inlineString...
									case 'i':
										// A t child gives plain unescaped text; the first r run
										// hands the rest to RichText and ends the loop.
										while (reader.Read() && reader.NodeType == XmlNodeType.Element)
										{
											string inlineName = reader.LocalName;
											if (inlineName[0] == 't')
											{
												columnDatas[cellIndex].SetValue(rowIndex, OpenXmlHelper.UnescapeXml(reader.ReadString()));
											}
											else if (inlineName[0] == 'r' && inlineName.Length == 1)
											{
												RichText richText = new RichText();
												richText.ReadRichText(reader);
												columnDatas[cellIndex].SetValue(rowIndex, richText);
												break;
											}
											else
											{
												OpenXmlHelper.IgnoreReadingElement(reader);
											}
										}
										continue;
									// IM_V:<v>...
									case 'v':
										//f with valid value.
										if (f_has_child_nodes)
										{
											// An empty v after a formula stores an empty cached
											// string only for string results.
											if (reader.IsEmptyElement)
											{
												if (cellValueType == ExcelCellValues.String)
												{
													columnDatas[cellIndex].ImportFormulaValue(rowIndex, "", ref strRefCounts);
												}
												continue;
											}

											// In Exchangeable mode a known object type overrides
											// t.
											if (isModeExchangeable && objectType != ExcelCellValues.Unspecified)
											{
												cellValueType = objectType;
											}
											switch (cellValueType)
											{
												// IM_V_B:<v>Boolean
												case ExcelCellValues.Boolean:
													reader.Read();
													countLength = reader.ReadValueChunk(buffer, 0, 5);
													columnDatas[cellIndex].ImportFormulaValue(rowIndex, (countLength == 1 && *(characters + 0) == '1') || (countLength == 4 && (*(characters + 0) | 32) == 't'));
													reader.Read();
													continue;
												// IM_V_E:<v>Error
												case ExcelCellValues.Error:
													if (reader.IsEmptyElement)
													{
														continue;
													}
													// vm is 1-based into the metadata records. Example:
													// vm="1" reads record 0, whose type and value
													// indexes lead to a future record; a valid rich
													// value replaces the error and v is skipped.
													if (valueMetadataRecordId != 0)
													{
														MetadataRecord record = metadataRecords[valueMetadataRecordId - 1];
														FutureMetadataRecord futureRecord = metadataTypes[record.TypeIndex].FutureMetadataRecords._innerArray[record.ValueIndex];
														if (futureRecord.Type == FutureMetadataRecordType.RichData)
														{
															CellValue richValueCache = metadataRichValues.GetData(futureRecord.RichValueID);

															if (richValueCache.IsValid())
															{
																columnDatas[cellIndex].ImportFormulaValue(rowIndex, ref richValueCache, ref strRefCounts);
																OpenXmlHelper.IgnoreReadingElement(reader);
																continue;
															}
														}
													}
													reader.Read();
													columnDatas[cellIndex].ImportFormulaValue(rowIndex, FormulaEngine.ParseCalcError(new string(buffer, 0, reader.ReadValueChunk(buffer, 0, 32767))));
													reader.Read();
													continue;
												// IM_V_SS:<v>SharedString
												case ExcelCellValues.SharedString:
													if (reader.IsEmptyElement)
													{
														continue;
													}
													reader.Read();
													if (reader.NodeType == XmlNodeType.EndElement)
													{
														continue;
													}
													// The shared string index is mapped, with no
													// reference count added, unlike the plain value path
													// below.
													columnDatas[cellIndex].ImportFormulaText(rowIndex, sharedStringIndexes[Converter.ParseUInt32AsInt32Fast(characters, reader.ReadValueChunk(buffer, 0, 32767))]);
													reader.Read();
													continue;
												// IM_V_inStr:<v>inlineStr
												case ExcelCellValues.String:
													reader.Read();
													if (reader.NodeType != XmlNodeType.EndElement)
													{
														columnDatas[cellIndex].ImportFormulaValue(rowIndex, OpenXmlHelper.UnescapeXml(new string(characters, 0, reader.ReadValueChunk(buffer, 0, 32767))), ref strRefCounts);
														reader.Read();
														continue;
													}
													//Empty string
													columnDatas[cellIndex].ImportFormulaValue(rowIndex, "", ref strRefCounts);
													continue;
												case ExcelCellValues.Date:
													reader.Read();
													columnDatas[cellIndex].ImportFormulaValue(rowIndex, DateTime.Parse(new string(characters, 0, reader.ReadValueChunk(buffer, 0, 32767)), SpreadsheetHelper.InvariantCultureInfo, DateTimeStyles.RoundtripKind));
													reader.Read();
													continue;
												case ExcelCellValues.DateTime:
													OpenXmlHelper.IgnoreReadingElement(reader);
													columnDatas[cellIndex].ImportValue(rowIndex, DateTime.FromBinary((long)Converter.HexaToUInt64(buffer)));
													continue;
												case ExcelCellValues.TimeSpan:
													OpenXmlHelper.IgnoreReadingElement(reader);
													columnDatas[cellIndex].ImportValue(rowIndex, new TimeSpan((long)Converter.HexaToUInt64(buffer)));
													continue;
												// IM_V_other:<v>other
												default:
													reader.Read();
													columnDatas[cellIndex].ImportFormulaValue(rowIndex, Converter.ParseDoubleFast(characters, reader.ReadValueChunk(buffer, 0, 32767)));
													reader.Read();
													continue;
											}
										}
										// A cell without a formula stores its value as a plain
										// value.
										if (isModeExchangeable && objectType != ExcelCellValues.Unspecified)
										{
											cellValueType = objectType;
										}
										switch (cellValueType)
										{
											// IM_V_B:<v>Boolean
											case ExcelCellValues.Boolean:
												reader.Read();
												countLength = reader.ReadValueChunk(buffer, 0, 5);
												columnDatas[cellIndex].ImportValue(rowIndex, (countLength == 1 && *(characters + 0) == '1') || (countLength == 4 && (*(characters + 0) | 32) == 't'));
												reader.Read();
												continue;
											// IM_V_E:<v>Error
											case ExcelCellValues.Error:
												if (reader.IsEmptyElement)
												{
													continue;
												}

												if (valueMetadataRecordId != 0)
												{
													MetadataRecord record = metadataRecords[valueMetadataRecordId - 1];
													FutureMetadataRecord futureRecord = metadataTypes[record.TypeIndex].FutureMetadataRecords._innerArray[record.ValueIndex];
													if (futureRecord.Type == FutureMetadataRecordType.RichData)
													{
														CellValue richValueCache = metadataRichValues.GetData(futureRecord.RichValueID);
														if (richValueCache.IsValid())
														{
															columnDatas[cellIndex].ImportFormulaValue(rowIndex, ref richValueCache, ref strRefCounts);
															OpenXmlHelper.IgnoreReadingElement(reader);
															continue;
														}
													}
												}
												reader.Read();
												columnDatas[cellIndex].ImportValue(rowIndex, FormulaEngine.ParseCalcError(new string(buffer, 0, reader.ReadValueChunk(buffer, 0, 32767))));
												reader.Read();
												continue;
											// IM_V_SS:<v>SharedString
											case ExcelCellValues.SharedString:
												if (reader.IsEmptyElement)
												{
													continue;
												}
												reader.Read();
												if (reader.NodeType == XmlNodeType.EndElement)
												{
													continue;
												}
												// A mapped index of 0 or more counts a shared
												// string; a negative one other than int.MinValue
												// counts rich text at its complement; int.MinValue
												// stores nothing. Example: -3 counts rich text 2.
												if ((sstIndex = sharedStringIndexes[Converter.ParseUInt32AsInt32Fast(characters, reader.ReadValueChunk(buffer, 0, 32767))]) >= 0)
												{
													strRefCounts[sstIndex]++;
												}
												else if (sstIndex != int.MinValue)
												{
													richtextRefCounts[~sstIndex]++;
												}
												if (sstIndex != int.MinValue)
												{
													columnDatas[cellIndex].ImportText(rowIndex, sstIndex);
												}
												reader.Read();
												continue;
											// IM_V_inStr:<v>inlineStr
											case ExcelCellValues.String:
												// An empty v or empty text stores an empty string.
												if (reader.IsEmptyElement)
												{
													columnDatas[cellIndex].ImportValue(rowIndex, "", ref strRefCounts);
													continue;
												}
												reader.Read();
												if (reader.NodeType != XmlNodeType.EndElement)
												{
													columnDatas[cellIndex].ImportValue(rowIndex, OpenXmlHelper.UnescapeXml(new string(characters, 0, reader.ReadValueChunk(buffer, 0, 32767))), ref strRefCounts);
													reader.Read();
													continue;
												}
												columnDatas[cellIndex].ImportValue(rowIndex, "", ref strRefCounts);
												continue;
											// IM_V_C:<v>Char
											case ExcelCellValues.Char:
												// An empty char value stores '\0'; otherwise only
												// the first character is kept.
												if (reader.IsEmptyElement)
												{
													columnDatas[cellIndex].ImportValue(rowIndex, (char)0);
													continue;
												}
												reader.Read();
												if (reader.NodeType != XmlNodeType.EndElement)
												{
													reader.ReadValueChunk(buffer, 0, 1);
													columnDatas[cellIndex].ImportValue(rowIndex, buffer[0]);
													reader.Read();
													continue;
												}
												columnDatas[cellIndex].ImportValue(rowIndex, (char)0);
												continue;
											// The integer casts truncate. Example: "300" read as
											// Byte stores 44.
											case ExcelCellValues.Byte:
												reader.Read();
												columnDatas[cellIndex].ImportValue(rowIndex, (byte)Converter.ParseInt32Fast(characters, reader.ReadValueChunk(buffer, 0, 32767)));
												reader.Read();
												continue;
											case ExcelCellValues.SByte:
												reader.Read();
												columnDatas[cellIndex].ImportValue(rowIndex, (sbyte)Converter.ParseInt32Fast(characters, reader.ReadValueChunk(buffer, 0, 32767)));
												reader.Read();
												continue;
											case ExcelCellValues.Int16:
												reader.Read();
												columnDatas[cellIndex].ImportValue(rowIndex, (short)Converter.ParseInt32Fast(characters, reader.ReadValueChunk(buffer, 0, 32767)));
												reader.Read();
												continue;
											case ExcelCellValues.UInt16:
												reader.Read();
												columnDatas[cellIndex].ImportValue(rowIndex, (ushort)Converter.ParseInt32Fast(characters, reader.ReadValueChunk(buffer, 0, 32767)));
												reader.Read();
												continue;
											case ExcelCellValues.Int32:
												reader.Read();
												columnDatas[cellIndex].ImportValue(rowIndex, Converter.ParseInt32Fast(characters, reader.ReadValueChunk(buffer, 0, 32767)));
												reader.Read();
												continue;
											case ExcelCellValues.UInt32:
												reader.Read();
												columnDatas[cellIndex].ImportValue(rowIndex, Converter.ParseUInt32Fast(characters, reader.ReadValueChunk(buffer, 0, 32767)));
												reader.Read();
												continue;
											// hexadecimal
											case ExcelCellValues.Int64:
												// Decoded from the buffer as the last attribute read
												// left it; the v content is skipped, not read.
												columnDatas[cellIndex].ImportValue(rowIndex, Converter.HexaToInt64(buffer));
												OpenXmlHelper.IgnoreReadingElement(reader);
												continue;
											// hexadecimal
											case ExcelCellValues.UInt64:
												columnDatas[cellIndex].ImportValue(rowIndex, Converter.HexaToUInt64(buffer));
												OpenXmlHelper.IgnoreReadingElement(reader);
												continue;
											// base64
											case ExcelCellValues.Decimal:
												// Uses the base64 text and length left by the cell's
												// b attribute.
												columnDatas[cellIndex].ImportValue(rowIndex, Converter.FromBase64ToDecimal(buffer, countLength));
												OpenXmlHelper.IgnoreReadingElement(reader);
												continue;
											case ExcelCellValues.Float:
												reader.Read();
												columnDatas[cellIndex].ImportValue(rowIndex, (float)Converter.ParseDoubleFast(characters, reader.ReadValueChunk(buffer, 0, 32767)));
												reader.Read();
												continue;
											case ExcelCellValues.Date:
												reader.Read();
												columnDatas[cellIndex].ImportValue(rowIndex, DateTime.Parse(new string(characters, 0, reader.ReadValueChunk(buffer, 0, 32767)), SpreadsheetHelper.InvariantCultureInfo, DateTimeStyles.RoundtripKind));
												reader.Read();
												continue;
											case ExcelCellValues.DateTime:
												OpenXmlHelper.IgnoreReadingElement(reader);
												columnDatas[cellIndex].ImportValue(rowIndex, DateTime.FromBinary((long)Converter.HexaToUInt64(buffer)));
												continue;
											case ExcelCellValues.TimeSpan:
												OpenXmlHelper.IgnoreReadingElement(reader);
												columnDatas[cellIndex].ImportValue(rowIndex, new TimeSpan((long)Converter.HexaToUInt64(buffer)));
												continue;
											// The NaN or infinity chosen from the o attribute is
											// stored; v is skipped.
											case ExcelCellValues.OverrideNumber:
												OpenXmlHelper.IgnoreReadingElement(reader);
												columnDatas[cellIndex].ImportValueDirect(rowIndex, objectSubType);
												continue;
											case ExcelCellValues.DBNull:
												OpenXmlHelper.IgnoreReadingElement(reader);
												columnDatas[cellIndex].ImportValue(rowIndex, DBNull.Value);
												continue;
											// IM_V_Obj:<v>Object
											case ExcelCellValues.Object:
												// Skips v, reads to the next node and lets
												// ReadCellDataExtension read the object from the ext
												// element.
												OpenXmlHelper.IgnoreReadingElement(reader);
												reader.Read();
												ReadCellDataExtension(reader, columnDatas[cellIndex], rowIndex, objectType, isModeExchangeable);
												continue;
											// Skips v, steps to extLst and then ext, and reads a
											// string from it only when the uri matches.
											case ExcelCellValues.OrgShareString:
												OpenXmlHelper.IgnoreReadingElement(reader);
												reader.Read();
												reader.Read();
												string extUri = reader.GetAttribute("uri");
												// The string element may be empty (stored as "");
												// otherwise its text is unescaped. Extra Reads then
												// step past its end tags and the ext end tag.
												if (string.Equals(extUri, CELL_DATA_EXTESION, StringComparison.OrdinalIgnoreCase))
												{
													reader.Read();
													if (reader.NodeType != XmlNodeType.EndElement)
													{
														if (reader.IsEmptyElement)
														{
															columnDatas[cellIndex].ImportValue(rowIndex, "", ref strRefCounts);
														}
														else
														{
															reader.Read();
															columnDatas[cellIndex].ImportValue(rowIndex, OpenXmlHelper.UnescapeXml(
																new string(characters, 0, reader.ReadValueChunk(buffer, 0, 32767))), ref strRefCounts);
														}
														reader.Read();
														reader.Read();
													}
													if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == "ext") reader.Read();
												}
												else
												{
													OpenXmlHelper.IgnoreReadingElement(reader); reader.Read();
													reader.Read();
												}
												continue;
											default:
												reader.Read();
												columnDatas[cellIndex].ImportValue(rowIndex, Converter.ParseDoubleFast(characters, reader.ReadValueChunk(buffer, 0, 32767)));
												reader.Read();
												continue;
										}
									case 'e':
										ReadCellDataExtension(reader, columnDatas[cellIndex], rowIndex, objectType, isModeExchangeable);
										continue;
									default:
										OpenXmlHelper.IgnoreReadingElement(reader);
										continue;
								}
							}
						}
						else if (isModeExchangeable && cellName == "extLst")
						{
							// Row-level extension data is attached to the current row.
							IExtendedData data = context.Workbook._workbookSet._factory.CreateRowAxisExtendData();
							OpenXmlHelper.ReadExtensionList(reader, context, data, Signatures.SpreadDesktopExtension);
							ra.SetImportingExtendedData(rowIndex, data);
						}
						else
						{
							OpenXmlHelper.IgnoreReadingElement(reader);
						}
					}
				}
				//</IM_Cell>
			}
			//</IM_Rows>

			FillArrayFormulasToCells(worksheet, columnCount, arrayFormulas, arrayFormulaIndex, columnDatas);

			// Closes the last open row group and builds the row outline.
			rowOutlineCollector.CopyToWorksheet(lm, true);

			fmlEngine.ExitContext();

			// When layout and axis hidden bitmaps are different objects, the hidden rows read here
			// are copied across.
			if (!ReferenceEquals(ra._axisHiddenBitmap, ra_hiddenBitmap))
			{
				ra_hiddenBitmap.CopyTo(ra._axisHiddenBitmap);
			}

			bool stylesImported = false;
			if (isModeAll)
			{
				// Flattened styles are stored as read, with no default style filled in.
				if (context.IsFlattenStyle())
				{
					CopyDataToStoragesAfterImport(columnCount, storage, styleStorage2, rawCellStyles, columnDatas);
					stylesImported = true;
				}
				else if (styleIndexMapper.Length != 0)
				{
					int defaultCellStyle;
					int defaultStyleRefCount = 0;

					if (rawCellStylesLength < columnCount)
					{
						Array.Resize(ref rawCellStyles, columnCount);
					}
					// The workbook style mapped from file style 0 is filled where a styled row or
					// column meets data with no cell style.
					defaultCellStyle = styleIndexMapper[0];

					// Per column: empty columns are dropped. Non-empty ones under a column style,
					// or any row style, get the default style filled where data exists with no
					// style, and the number of cells filled is returned for reference counting.
					Func<int, ParallelLoopState, int, int> localFuncLambda = (i, loopState, localThreadRefCount) =>
					{
						// A dropped column is nulled; its style array too, if it gathered nothing.
						if (columnDatas[i].IsEmpty())
						{
							columnDatas[i] = null;
							if (i < rawCellStylesLength && rawCellStyles[i]._elementCount == 0)
							{
								rawCellStyles[i] = null;
							}
						}
						else
						{
							IntervalArray<int> columnStyles = styleStorage2._columnStyles;
							IntervalArray<int> rowStyles2 = styleStorage2._rowStyles;
							bool colHasElement = columnStyles.TryGet(i, out int cellStyleApliedColumn);
							if (colHasElement || rowStyles2._elementCount != 0)
							{
								IntervalArray<int> cellStyle = rawCellStyles[i];
								if (cellStyle == null)
									cellStyle = new IntervalArray<int>();

								ChimeraArray<ColumnData.DataEntry> dataBlock = columnDatas[i]._dataBlock;
								ColumnData.DataEntry[] columnDataEntries = dataBlock.Values;
								// Entries from index 1 onward are walked.
								if (dataBlock.HeadLength > 1)
								{
									int j = 1;
									do
									{
										int rowEnd;
										int rowStart = columnDataEntries[j].RowIndex;
										int length = columnDataEntries[j].Length;
										rowEnd = rowStart + length;
										// Contiguous entries are merged into one run. Example:
										// entries at row 2 (length 3) and row 5 (length 2) make
										// rows 2 to 6, length 5.
										while (++j < dataBlock.HeadLength && rowEnd == columnDataEntries[j].RowIndex)
										{
											rowEnd += columnDataEntries[j].Length;
										}
										int cellLength = rowEnd - rowStart;
										// A column style covers the whole run; otherwise only the
										// row style blocks found from rowStart - 1 up to the run's
										// last row are filled.
										if (colHasElement)
										{
											localThreadRefCount += cellLength;
											cellStyle.FillIfEmpty(rowStart, cellLength, defaultCellStyle);
										}
										else
										{
											// i2 is the run's last row.
											int i1 = rowStart - 1, i2 = rowStart + cellLength - 1;
											int blockIndex = rowStyles2.NextNonEmptyBlockByIndex(i1, out int begin, out int end, out int indexOfBlock);
											while (blockIndex >= 0 && begin <= i2)
											{
												i1 = System.Math.Min(end, i2);
												int checkLength = i1 - begin + 1;
												localThreadRefCount += checkLength;
												cellStyle.FillIfEmpty(begin, checkLength, defaultCellStyle);
												blockIndex = rowStyles2.NextNonEmptyBlock(blockIndex, out begin, out end, out indexOfBlock);
											}
										}
									} while (j < dataBlock.HeadLength);
								}

								// Only arrays created here, for columns past the original length,
								// need storing; an array left empty is nulled.
								if (cellStyle._elementCount != 0)
								{
									if (i >= rawCellStylesLength)
									{
										rawCellStyles[i] = cellStyle;
									}
								}
								else
								{
									rawCellStyles[i] = null;
								}
							}
						}
						return localThreadRefCount;
					};
					// Few columns run in line; more run in parallel, where each iteration writes
					// only its own slot and per-thread counts are summed with Interlocked.Add.
					if (columnCount <= 32)
					{
						for (int i = 0; i < columnCount; i++)
						{
							defaultStyleRefCount += localFuncLambda(i, null, 0);
						}
					}
					else
					{
						Parallel.For(0, columnCount, () => 0, localFuncLambda,
							localThreadRefCount => { Interlocked.Add(ref defaultStyleRefCount, localThreadRefCount); });
					}
					// The default style's reference count is raised once, by the total of filled
					// cells.
					styleRefCounts[defaultCellStyle] += defaultStyleRefCount;

					SparseArray<IntervalArray<int>> cellStyles = styleStorage2._cellStyles;
					// Non-null columns and style arrays are moved into the worksheet storages.
					for (int i = 0; i < columnCount; i++)
					{
						if (columnDatas[i] != null)
							storage[i] = columnDatas[i];
						if (rawCellStyles[i] != null)
							cellStyles[i] = rawCellStyles[i];
					}
					stylesImported = true;
				}
			}
			// The style storage version is raised only when cell styles were written.
			if (stylesImported)
			{
				styleStorage.IncreaseVersion();
			}
			else
			{
				// Without styles only non-empty data columns are stored.
				for (int i = 0; i < columnCount; i++)
				{ if (columnDatas[i] != null && !columnDatas[i].IsEmpty()) storage[i] = columnDatas[i]; }
			}
			// Remove the spilled values of dynamic array formulas.
			int arrayFormulaMasterCount = arrayFormulaMasterRanges._size;
			RangeReference[] masterRanges = arrayFormulaMasterRanges._innerArray;
			for (int i = 0; i != arrayFormulaMasterCount; i++)
			{
				RangeReference range = masterRanges[i];
				storage.RemoveSpilledArray(range.Row, range.Column, range.Row2, range.Column2);
			}
		}

		/// <summary>
		/// Reads an object value from a cell's ext element in Exchangeable mode, or skips the
		/// extension otherwise. The uri must match; DBNull is stored without reading the content.
		/// Afterwards the ext end tag is consumed when it is the current node.
		/// </summary>
		private static void ReadCellDataExtension(XmlReader reader, ColumnData columnData, int rowIndex, ExcelCellValues objectType, bool isModeExchangeable)
		{
			if (!isModeExchangeable)
			{
				OpenXmlHelper.IgnoreReadingElement(reader);
				return;
			}
			// Steps from extLst to its first child.
			reader.Read();
			if (reader.IsEmptyElement)
			{
				reader.Read();
				return;
			}
			string extUri = reader.GetAttribute("uri");
			// A different uri skips that element and reads one node on.
			if (string.Equals(extUri, CELL_DATA_EXTESION, StringComparison.OrdinalIgnoreCase))
			{
				reader.Read();
				if (objectType == ExcelCellValues.DBNull)
				{
					columnData.ImportValue(rowIndex, DBNull.Value);

					OpenXmlHelper.IgnoreReadingElement(reader);
				}
				else
				{
					columnData.ImportValue(rowIndex, OpenXmlHelper.ReadObject(reader));
				}
				reader.Read();
				if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == "ext") reader.Read();
			}
			else { OpenXmlHelper.IgnoreReadingElement(reader); reader.Read(); }
		}

		/// <summary>
		/// Spreads each array and table formula to the other columns of its range, registers it
		/// with the action manager, and marks data table cells. Columns past the array go to an
		/// overflow ColumnData: the last column if it is empty, otherwise a new one with index -1.
		/// </summary>
		[SecuritySafeCritical]
		internal static void FillArrayFormulasToCells(Worksheet worksheet, int columnCount,
			ArrayFormulaExpression[] arrayFormulas, int arrayFormulaIndex, ColumnData[] columnDatas)
		{
			if (arrayFormulaIndex != 0)
			{
				ColumnData outOfRangeColumnData;
				// Reusing an empty last column also takes it out of the count.
				if (!columnDatas[columnCount - 1].IsEmpty())
				{
					outOfRangeColumnData = new ColumnData(worksheet, -1);
				}
				else
				{
					outOfRangeColumnData = columnDatas[--columnCount];
				}
				ActionManager actionManager = worksheet._actionManager;
				for (int i = 0; i < arrayFormulaIndex; i++)
				{
					ArrayFormulaExpression expr = arrayFormulas[i];
					Reference rangeR = arrayFormulas[i].Range;
					// The first column was set during import, so the fill starts one column to the
					// right.
					for (int j = rangeR.Column + 1, endColumn = rangeR.Column2; j <= endColumn; j++)
					{
						// No need to touch the reference node,
						// because the reference always points to the cell where the arrayformula was inputed.
						columnDatas[j].OverrideArrayFormulaDuringImport(rangeR.Row, rangeR.Row2, expr, outOfRangeColumnData);
					}

					// Registered once per formula over its whole range.
					actionManager.AddRange(rangeR, new ActionNode(expr));
					if (expr._exprType == ExpressionTypes.TableFormula)
					{
						TableFormulaExpression tableFormula = (TableFormulaExpression)expr;
						if (tableFormula.IsValidDataTableRow || tableFormula.IsValidDataTableColumn)
						{
							// A valid data table row or column is marked over the range grown by
							// one row above and one column to the left. Example: B3:D6 becomes
							// A2:D6.
							Reference tbl = rangeR;
							tbl.Row--;
							tbl.Column--;
							FormulaFlags flags = TableFormulaExpression.GetFormulaFlags(tableFormula._tableFuncExpr);
							bool deletedFacadeInputRC = (flags & (FormulaFlags.Input1Deleted | FormulaFlags.Input2Deleted)) != 0;
							worksheet.MarkTableCalculationFormulaCells(ref tbl, flags, columnDatas, deletedFacadeInputRC, -1);
						}
					}
				}
			}
		}

		/// <summary>
		/// Copies the imported column data and cell styles to the storages.
		/// </summary>
		internal static void CopyDataToStoragesAfterImport(int columnCount, WorksheetDataStorage dataStorage, WorksheetStyleStorage styleStorage,
			IntervalArray<int>[] rawCellStyles, ColumnData[] columnDatas)
		{
			int minLength;
			int i;

			// Three passes over the lengths. Example: 10 columns, 8 data columns, 5 style arrays:
			// columns 0 to 4 store both, 5 to 7 data only, 8 and 9 nothing.
			int columnDataLength = columnDatas.Length;
			int rawCellStylesLength = rawCellStyles.Length;
			var cellStyles1 = styleStorage._cellStyles;
			int minOfColumnDataLengthAndRawCellStylesLength = System.Math.Min(columnDataLength, rawCellStylesLength);
			int minOfColumnCountAndMinOfColumnDataLengthAndRawCellStylesLength = System.Math.Min(columnCount, minOfColumnDataLengthAndRawCellStylesLength);

			// Empty or null entries are never stored.
			for (i = 0; i < minOfColumnCountAndMinOfColumnDataLengthAndRawCellStylesLength; i++)
			{
				ColumnData columnData = columnDatas[i];
				if (columnData != null && !columnData.IsEmpty())
				{
					dataStorage[i] = columnData;
				}
				IntervalArray<int> cellStyle = rawCellStyles[i];
				if (cellStyle != null && !cellStyle.IsEmpty())
				{
					cellStyles1[i] = cellStyle;
				}
			}
			// Continues from i with data only.
			minLength = System.Math.Min(columnCount, columnDataLength);
			for (; i < minLength; i++)
			{
				ColumnData columnData = columnDatas[i];
				if (columnData != null && !columnData.IsEmpty())
				{
					dataStorage[i] = columnData;
				}
			}
			// Continues from i with styles only.
			minOfColumnCountAndMinOfColumnDataLengthAndRawCellStylesLength = System.Math.Min(columnCount, rawCellStylesLength);
			for (; i < minOfColumnCountAndMinOfColumnDataLengthAndRawCellStylesLength; i++)
			{
				IntervalArray<int> cellStyle = rawCellStyles[i];
				if (cellStyle != null && !cellStyle.IsEmpty())
				{
					cellStyles1[i] = cellStyle;
				}
			}
		}

		/// <summary>
		/// Reads count and manualBreakCount, using the larger as the starting capacity, then one
		/// Break per brk child. An empty element leaves the existing breaks untouched.
		/// </summary>
		[SecuritySafeCritical]
		private unsafe void ReadPageBreaks(XmlReader reader, PageBreaks pageBreaks, char[] buffer, char* characters)
		{
			int length = 0;

			bool ignoreMode = reader.IsEmptyElement;
			if (reader.MoveToFirstAttribute())
			{
				do
				{
					switch (reader.LocalName[0])
					{
						case 'c':
							length = Converter.ParseUInt32AsInt32Fast(characters, reader.ReadValueChunk(buffer, 0, 11));
							break;
						case 'm':
							// The capacity is never lowered. Example: count 3 and manualBreakCount
							// 5 give 5.
							int newManualBreaksCountLength = Converter.ParseUInt32AsInt32Fast(characters, reader.ReadValueChunk(buffer, 0, 11));
							if (length < newManualBreaksCountLength)
							{
								length = newManualBreaksCountLength;
							}
							break;
					}
				} while (reader.MoveToNextAttribute());
			}
			if (!ignoreMode)
			{
				DynamicArray<Break> breaks = new DynamicArray<Break>(length);
				while (reader.Read() && reader.NodeType == XmlNodeType.Element)
				{
					ignoreMode = reader.IsEmptyElement;
					int manualIndex = 0;
					PageBreak attributes = PageBreak.None;
					if (reader.MoveToFirstAttribute())
					{
						do
						{
							// brk attributes are told apart by the second character: id 'd', man
							// and max 'a' (third character 'n' for man), pt 't'; min ('i') is
							// ignored.
							switch (reader.LocalName[1])
							{
								case 'd': // id
									manualIndex = Converter.ParseUInt32AsInt32Fast(characters, reader.ReadValueChunk(buffer, 0, 11));
									break;
								case 'a': // man and max
									if (reader.LocalName[2] == 'n') // man
									{
										if (OpenXmlHelper.ReadAttributeAsBoolean(reader))
										{
											attributes |= PageBreak.Manual;
										}
									}
									// Else, max attribute
									break;
								case 't': // pt
									if (OpenXmlHelper.ReadAttributeAsBoolean(reader))
									{
										attributes |= PageBreak.PageBreakPreview;
									}
									break;
							}
						} while (reader.MoveToNextAttribute());

						// A brk with no attributes adds nothing.
						breaks.Add(new Break { _id = manualIndex, _attributes = attributes });
					}
					if (!ignoreMode) reader.Read();
				}
				pageBreaks._breaks = breaks;
			}
		}

		/// <summary>
		/// Protected ranges are skipped whole.
		/// </summary>
		private void ReadProtectedRanges(XmlReader reader, Worksheet worksheet)
		{
			OpenXmlHelper.IgnoreReadingElement(reader);
		}

		/// <summary>
		/// Reads print options from the attributes. The gridlines setting ends up true only when
		/// every gridLines or gridLinesSet present is true, and false when neither is present.
		/// </summary>
		private void ReadPrintOptions(XmlReader reader, Worksheet worksheet)
		{
			bool ignoreMode = reader.IsEmptyElement;

			if (reader.MoveToFirstAttribute())
			{
				PageSetup pageSetup = worksheet.PageSetup;
				bool? printGridlines = null;
				do
				{
					// Matches the qualified name, so a prefixed attribute of the same local name
					// matches nothing.
					switch (reader.Name)
					{
						case "gridLines":
						case "gridLinesSet":
							// Example: gridLines="1" then gridLinesSet="0" gives false.
							if (printGridlines.HasValue)
								printGridlines = printGridlines.Value ? OpenXmlHelper.ReadAttributeAsBoolean(reader) : false;
							else
								printGridlines = OpenXmlHelper.ReadAttributeAsBoolean(reader);
							break;
						case "headings":
							pageSetup.PrintHeadings = OpenXmlHelper.ReadAttributeAsBoolean(reader);
							break;
						case "horizontalCentered":
							pageSetup.CenterHorizontally = OpenXmlHelper.ReadAttributeAsBoolean(reader);
							break;
						case "verticalCentered":
							pageSetup.CenterVertically = OpenXmlHelper.ReadAttributeAsBoolean(reader);
							break;
					}
				} while (reader.MoveToNextAttribute());
				pageSetup.PrintGridlines = printGridlines.HasValue ? printGridlines.Value : false;
			}

			if (!ignoreMode)
			{
				OpenXmlHelper.IgnoreReadingElement(reader);
			}
		}

		/// <summary>
		/// Imports the background picture through its relationship id into an Image on the
		/// worksheet.
		/// </summary>
		private void ReadBackgroundImage(XmlReader reader, PackagePart wsPackagePart, ImportContext context, Worksheet worksheet)
		{
			bool ignoreMode = reader.IsEmptyElement;

			string relId = OpenXmlHelper.GetIdRelationshipAttribute(reader);
			if (!string.IsNullOrEmpty(relId))
			{
				global::GrapeCity.Drawing.Media imgImporter = default(global::GrapeCity.Drawing.Media);
				imgImporter.Import(wsPackagePart, context, relId);
				worksheet.BackgroundImage = new global::GrapeCity.Drawing.Image(imgImporter);
			}

			if (!ignoreMode)
			{
				OpenXmlHelper.IgnoreReadingElement(reader);
			}
		}

		/// <summary>
		/// Sets print defaults: colour, zoom 100, automatic orientation, down-then-over order, no
		/// gridlines or headers.
		/// </summary>
		private void InitPageSetup(PageSetup pageSetup)
		{
			pageSetup.BlackAndWhite = false;
			pageSetup.Zoom = 100;
			pageSetup.Orientation = PageOrientation.Auto;
			pageSetup.Order = Order.DownThenOver;
			pageSetup.PrintGridlines = false;
			pageSetup.PrintRowHeader = pageSetup.PrintColumnHeader = false;
		}

		/// <summary>
		/// Reads page setup attributes after InitializeImport; the first page number and the
		/// namespaced fit values are applied after all attributes.
		/// </summary>
		private void ReadPageSetup(XmlReader reader, PackagePart packagePart, Worksheet worksheet)
		{
			bool ignoreMode = reader.IsEmptyElement;
			PageSetup pageSetup = worksheet.PageSetup;
			pageSetup.InitializeImport();

			if (reader.MoveToFirstAttribute())
			{
				int? pageIndex = null;
				bool useFirstPageNumber = false;
				int fitToWidthTall = -1;
				int fitToWidthWide = -1;
				do
				{
					switch (reader.LocalName)
					{
						case "blackAndWhite":
							pageSetup.BlackAndWhite = OpenXmlHelper.ReadAttributeAsBoolean(reader);
							break;
						case "cellComments":
							switch (reader.Value)
							{
								case "none":
									pageSetup.CellComments = CellComments.None;
									break;
								case "atEnd":
									pageSetup.CellComments = CellComments.AtEnd;
									break;
								default:
									pageSetup.CellComments = CellComments.AsDisplayed;
									break;
							}
							break;
						case "copies":
							// Copy counts above int.MaxValue are ignored.
							uint copies = uint.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo);
							if (copies <= int.MaxValue)
							{
								pageSetup.NumberOfCopies = (int)copies;
							}
							break;
						case "draft":
							pageSetup.Draft = OpenXmlHelper.ReadAttributeAsBoolean(reader);
							break;
						case "errors":
							switch (reader.Value)
							{
								case "NA":
									pageSetup.PrintErrors = PrintErrors.NotAvailable;
									break;
								case "dash":
									pageSetup.PrintErrors = PrintErrors.Dash;
									break;
								case "blank":
									pageSetup.PrintErrors = PrintErrors.Blank;
									break;
							}
							break;
						case "firstPageNumber":
							// First-page number. Only integer values in [-4105, 32767] are supported.
							if (!pageIndex.HasValue)
							{
								// Only the first firstPageNumber counts; unparsable or
								// out-of-range values leave none.
								long first_page_number = 0;
								if (long.TryParse(reader.Value, NumberStyles.Integer, SpreadsheetHelper.InvariantCultureInfo, out first_page_number))
								{
									// Large unsigned values are read as negative. Example:
									// 4294963191 becomes -4105; values from 0 to 32767 are kept as
									// they are.
									if (first_page_number >= 4294934531L && first_page_number < 4294967296L)
									{
										// Due to the specification that treat first_page_number as unsigned, 
										// it converts to signed for internal processing.
										pageIndex = (int)(first_page_number - 4294967296L);
									}
									else if (first_page_number >= 0 && first_page_number <= 32767)
									{
										pageIndex = (int)first_page_number;
									}
								}
							}
							break;
						case "fitToHeight":
							// A fit value with a namespace is held back and applied after the
							// loop, so it wins over the plain one whatever the attribute order.
							if (string.IsNullOrEmpty(reader.NamespaceURI))
							{
								pageSetup.FitToPagesTall = int.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo);
							}
							else
							{
								fitToWidthTall = int.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo);
							}
							break;
						case "fitToWidth":
							if (string.IsNullOrEmpty(reader.NamespaceURI))
							{
								pageSetup.FitToPagesWide = int.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo);
							}
							else
							{
								fitToWidthWide = int.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo);
							}
							break;
						case "horizontalDpi":
							pageSetup._horizontalDpi = uint.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo);
							break;
						case "orientation":
							switch (reader.Value)
							{
								case "landscape":
									pageSetup.Orientation = PageOrientation.Landscape;
									break;
								default:
									pageSetup.Orientation = PageOrientation.Portrait;
									break;
							}
							break;
						case "pageOrder":
							if (reader.Value == "downThenOver")
							{
								pageSetup.Order = Order.DownThenOver;
							}
							else
							{
								pageSetup.Order = Order.OverThenDown;
							}
							break;
						case "paperSize":
							// The cast through short keeps the low 16 bits of the number.
							pageSetup.PaperSize = (PaperSize)(short)int.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo);
							break;
						case "scale":
							pageSetup.Zoom = int.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo);
							break;
						case "useFirstPageNumber":
							useFirstPageNumber = OpenXmlHelper.ReadAttributeAsBoolean(reader);
							break;
						case "usePrinterDefaults":
							// Use printer default: Not supported
							break;
						case "verticalDpi":
							pageSetup._verticalDpi = uint.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo);
							break;
						case "collated":
							pageSetup.Collated = OpenXmlHelper.ReadAttributeAsBoolean(reader);
							break;
						case "id":
							// An r:id that references a relationship within the current part.
							// This relationship specifies where additional printer-specific settings are located for this sheet.
							break;
					}
				} while (reader.MoveToNextAttribute());

				// -4105 when useFirstPageNumber is off; 1 when it is on but no valid number was
				// read.
				if (!useFirstPageNumber)
				{
					pageSetup.FirstPageNumber = -4105;
				}
				else if (pageIndex.HasValue)
				{
					pageSetup.FirstPageNumber = pageIndex.Value;
				}
				else
				{
					pageSetup.FirstPageNumber = 1;
				}

				if (fitToWidthTall >= 0)
				{
					pageSetup.FitToPagesTall = fitToWidthTall;
				}
				if (fitToWidthWide >= 0)
				{
					pageSetup.FitToPagesWide = fitToWidthWide;
				}

				// After the attribute loop an Auto page order becomes down-then-over.
				if (pageSetup.Order == Order.Auto)
				{
					pageSetup.Order = Order.DownThenOver;
				}
			}

			// A non-empty element gets one Read to its end tag.
			if (!ignoreMode)
			{
				reader.Read();
			}
		}

		/// <summary>
		/// Margins are told apart by first character: bottom, footer, header, left, right, top;
		/// values are parsed with the invariant culture.
		/// </summary>
		private void ReadPageMargins(XmlReader reader, Worksheet worksheet)
		{
			bool ignoreMode = reader.IsEmptyElement;
			if (reader.MoveToFirstAttribute())
			{
				PageSetup pageSetup = worksheet.PageSetup;
				do
				{
					switch (reader.LocalName[0])
					{
						case 'b':
							pageSetup.BottomMargin = double.Parse(reader.Value, NumberStyles.Float, SpreadsheetHelper.InvariantCultureInfo);
							break;
						case 'f':
							pageSetup.FooterMargin = double.Parse(reader.Value, NumberStyles.Float, SpreadsheetHelper.InvariantCultureInfo);
							break;
						case 'h':
							pageSetup.HeaderMargin = double.Parse(reader.Value, NumberStyles.Float, SpreadsheetHelper.InvariantCultureInfo);
							break;
						case 'l':
							pageSetup.LeftMargin = double.Parse(reader.Value, NumberStyles.Float, SpreadsheetHelper.InvariantCultureInfo);
							break;
						case 'r':
							pageSetup.RightMargin = double.Parse(reader.Value, NumberStyles.Float, SpreadsheetHelper.InvariantCultureInfo);
							break;
						case 't':
							pageSetup.TopMargin = double.Parse(reader.Value, NumberStyles.Float, SpreadsheetHelper.InvariantCultureInfo);
							break;
					}
				} while (reader.MoveToNextAttribute());
			}

			if (!ignoreMode)
			{
				reader.Read();
			}
		}

		/// <summary>
		/// Replaces the merged cells with a new storage sized by the count attribute (1 if absent;
		/// parsed with the current culture) and merges the range in each child's first attribute.
		/// </summary>
		internal static void ReadMergeCells(XmlReader reader, Worksheet worksheet)
		{
			LayoutManager lm = worksheet._layoutManager;
			MergedCellStorage mergedCellStorage = new MergedCellStorage((reader.MoveToAttribute("count")) ? int.Parse(reader.Value) : 1);
			lm.MergedCells = mergedCellStorage;
			RangeReference range = new RangeReference();
			while (reader.Read() && reader.NodeType != XmlNodeType.EndElement)
			{
				bool ignoreMode = reader.IsEmptyElement;

				// Only the first attribute of each child is read, as an A1 range.
				FormulaEngine.TryParseA1ReferenceInternal(reader.GetAttribute(0), 0, 0, ref range);
				mergedCellStorage.Merge(range._topLeft._row, range._topLeft._column, range._bottomRight._row, range._bottomRight._column);

				if (!ignoreMode)
				{
					reader.Read();
				}
			}
		}

		/// <summary>
		/// Gathers the start and end of each child into one interval bitmap and then hides each
		/// merged interval of rows on the layout manager.
		/// </summary>
		internal static void ReadAxisHiddenBitmap(XmlReader reader, Worksheet worksheet)
		{
			IntervalBitmap bitmap = new IntervalBitmap();

			while (reader.Read() && reader.NodeType != XmlNodeType.EndElement)
			{
				int begin = 0;
				int end = 0;

				if (reader.MoveToFirstAttribute())
				{
					do
					{
						switch (reader.Name)
						{
							case "start":
								begin = int.Parse(reader.Value);
								break;
							case "end":
								end = int.Parse(reader.Value);
								break;
						}
					} while (reader.MoveToNextAttribute());
				}

				// Ends are inclusive. Example: start 3, end 5 fill three rows; a child with
				// neither attribute fills row 0.
				bitmap.Fill(begin, end - begin + 1);
			}

			int[] beginArray = bitmap._startIndexes;
			int[] endArray = bitmap._endIndexes;
			// Using these arrays directly is faster.
			for (int i = 0, currentBitmapSize = bitmap._elementCount; i < currentBitmapSize; i++)
			{
				// Calls go one per merged interval, not one per child.
				worksheet.LayoutManager.SetRowHidden(beginArray[i], endArray[i], true, true);
			}
		}

		/// <summary>
		/// Reads each hyperlink into a new cell matrix keyed by the top-left cell of its ref and
		/// records the whole range. The worksheet's hyperlinks are replaced only when at least one
		/// was stored.
		/// </summary>
		private void ReadHyperlinks(PackagePart packagePart, XmlReader reader, Worksheet worksheet)
		{
			if (reader.IsEmptyElement)
			{
				return;
			}

			CellMatrix<Hyperlink> storage = new CellMatrix<Hyperlink>();
			MergedCellStorage hyperlinkRanges = new MergedCellStorage(16);
			int readIndex = 0;

			while (reader.Read() && reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType != XmlNodeType.Element)
				{
					continue;
				}
				if (reader.LocalName == "hyperlink")
				{
					// Each link starts as a range hyperlink; an external relationship gives it an
					// address.
					Hyperlink hyperlink = new Hyperlink(HyperlinkType.Range);
					bool ignoreMode = reader.IsEmptyElement;
					if (reader.MoveToFirstAttribute())
					{
						RangeReference refR = new RangeReference();
						do
						{
							string location;
							switch (reader.LocalName)
							{
								case "id":
									location = reader.Value;
									if (string.IsNullOrEmpty(location))
									{
										break;
									}
									PackageRelationship rel = packagePart.GetRelationship(location);
									// Relationships that are not external add no address.
									if (rel.TargetMode != TargetMode.External)
									{
										break;
									}
									hyperlink.Address = rel.TargetUri;
									break;
								case "ref":
									FormulaEngine.TryParseA1ReferenceInternal(reader.Value, 0, 0, ref refR);
									break;
								case "location":
									hyperlink.SubAddress = reader.Value;
									break;
								case "tooltip":
									hyperlink.ScreenTip = reader.Value;
									break;
								case "visited":
									hyperlink._visited = OpenXmlHelper.ReadAttributeAsBoolean(reader);
									break;
							}
						} while (reader.MoveToNextAttribute());
						// Numbered in reading order, and the count is kept for later inserts.
						hyperlink._insertedOrder = readIndex++;
						// Two links with the same top-left cell leave the later one in the matrix.
						storage[refR.Row, refR.Column] = hyperlink;
						hyperlinkRanges.Merge(refR.Row, refR.Column, refR.Row2, refR.Column2);
					}
					if (!ignoreMode)
					{
						OpenXmlHelper.IgnoreReadingElement(reader);
					}
				}
				else
				{
					OpenXmlHelper.IgnoreReadingElement(reader);
				}
			}
			if (!ReferenceEquals(worksheet._hyperlinks, storage) && storage.IsAvailable())
			{
				worksheet._hyperlinks = storage;
				worksheet._hyperlinkRanges = hyperlinkRanges;
				worksheet._lastHyperlinkInsertedOrder = readIndex;
			}
		}

		/// <summary>
		/// Reads the four header and footer flags, then each header or footer child: odd ones go to
		/// the page setup itself, even and first ones to its sub-pages, and raw variants pass true
		/// as the third argument.
		/// </summary>
		private void ReadHeaderFooterSettings(XmlReader reader, Worksheet worksheet)
		{
			bool ignoreMode = reader.IsEmptyElement;
			PageSetup pageSetup = worksheet.PageSetup;

			if (reader.MoveToFirstAttribute())
			{
				do
				{
					switch (reader.LocalName)
					{
						case "differentOddEven":
							pageSetup.OddAndEvenPagesHeaderFooter = OpenXmlHelper.ReadAttributeAsBoolean(reader);
							break;
						case "differentFirst":
							pageSetup.DifferentFirstPageHeaderFooter = OpenXmlHelper.ReadAttributeAsBoolean(reader);
							break;
						case "scaleWithDoc":
							pageSetup.ScaleWithDocHeaderFooter = OpenXmlHelper.ReadAttributeAsBoolean(reader);
							break;
						case "alignWithMargins":
							pageSetup.AlignMarginsHeaderFooter = OpenXmlHelper.ReadAttributeAsBoolean(reader);
							break;
					}
				} while (reader.MoveToNextAttribute());
			}

			if (!ignoreMode)
			{
				// The loop ends at the first non-element node, the headerFooter end tag.
				while (reader.Read() && reader.NodeType == XmlNodeType.Element)
				{
					switch (reader.LocalName)
					{
						case "oddHeader":
							pageSetup.Read(reader, true, false);
							break;
						case "evenHeader":
							pageSetup.EvenPage.Read(reader, true, false);
							break;
						case "firstHeader":
							pageSetup.FirstPage.Read(reader, true, false);
							break;
						case "oddFooter":
							pageSetup.Read(reader, false, false);
							break;
						case "evenFooter":
							pageSetup.EvenPage.Read(reader, false, false);
							break;
						case "firstFooter":
							pageSetup.FirstPage.Read(reader, false, false);
							break;
						case "rawOddHeader":
							pageSetup.Read(reader, true, true);
							break;
						case "rawEvenHeader":
							pageSetup.EvenPage.Read(reader, true, true);
							break;
						case "rawFirstHeader":
							pageSetup.FirstPage.Read(reader, true, true);
							break;
						case "rawOddFooter":
							pageSetup.Read(reader, false, true);
							break;
						case "rawEvenFooter":
							pageSetup.EvenPage.Read(reader, false, true);
							break;
						case "rawFirstFooter":
							pageSetup.FirstPage.Read(reader, false, true);
							break;
						default:
							OpenXmlHelper.IgnoreReadingElement(reader);
							break;
					}
				}
			}
		}

		/// <summary>
		/// Returns a crop value as written: a trailing 'f' marks an integer, others parse as
		/// doubles. double.MaxValue means no attribute or an empty one. The caller scales by pixels
		/// / 65536. Example: "16384f" on a 400-pixel image crops 100 pixels.
		/// </summary>
		private double GetCrop(XmlAttribute attr)
		{
			if (attr != null)
			{
				string strVal = attr.Value;
				if (!string.IsNullOrEmpty(strVal))
				{
					double dcroptop;
					int strLen = strVal.Length - 1;
					if (strVal[strLen] == 'f')
					{
						dcroptop = int.Parse(strVal.Substring(0, (strLen)));

					}
					else
					{
						dcroptop = double.Parse(strVal, SpreadsheetHelper.InvariantCultureInfo);
					}
					return dcroptop;
				}
			}
			return double.MaxValue;
		}

		/// <summary>
		/// Loads the VML header/footer part and, for each shape with an id, imports its image into
		/// the header or footer picture slot named by the id. Size, alternate text, colour,
		/// contrast, brightness, crop and aspect lock are set from the shape.
		/// </summary>
		private void ReadLegacyDrawingHF(PackagePart packagePart, ImportContext context, XmlReader reader, Worksheet worksheet)
		{
			// We can't know namespace prefix.
			string relId = reader.GetAttribute("id", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
			// A missing r:id or unknown relationship is passed on as it is.
			PackagePart hfPackagePart = PackagePartReaderBase.GetPackagePartFromRelationship(packagePart, relId);

			using (XmlReader vmlReader = PackagePartReaderBase.GetReader(hfPackagePart, true, false))
			{
				XmlDocument doc = new XmlDocument();
				doc.Load(vmlReader);
				XmlNamespaceManager nsmgr = new XmlNamespaceManager(doc.NameTable);

				nsmgr.AddNamespace("v", "urn:schemas-microsoft-com:vml");
				nsmgr.AddNamespace("o", "urn:schemas-microsoft-com:office:office");
				nsmgr.AddNamespace("x", "urn:schemas-microsoft-com:office:excel");

				// Only top-level v:shape elements under the xml root are read.
				XmlNodeList shapes = doc.SelectNodes("/xml/v:shape", nsmgr);

				foreach (XmlNode shapeNode in shapes)
				{
					XmlAttribute attrNode = shapeNode.Attributes["id"];
					if (attrNode != null)
					{
						string shapeId = attrNode.Value;
						double width = 0, height = 0;
						string widthUnit = null, heightUnit = null, alt = null;
						bool relativelySize = true;
						attrNode = shapeNode.Attributes["alt"];
						if (attrNode != null)
						{
							alt = attrNode.Value;
						}
						attrNode = shapeNode.Attributes["o:preferrelative"];
						if (attrNode != null)
						{
							relativelySize = attrNode.Value != "f";
						}
						attrNode = shapeNode.Attributes["style"];
						if (attrNode != null)
						{
							// width: 120pt;height:39.75pt;position:absolute;margin-left:45.07075pt;margin-top:0;z-index:1

							string styleValue = attrNode.Value;
							// Walks name:value pairs split by ';' and reads width and height with
							// their units. The walk stops when no ':' follows or one is at index
							// 0.
							for (int startIndex = 0, length = styleValue.Length; startIndex < length; )
							{
								int index = styleValue.IndexOf(':', startIndex);
								if (index <= 0)
								{
									break;
								}
								int endIndex = styleValue.IndexOf(';', index + 1);
								if (endIndex < 0)
								{
									endIndex = styleValue.Length;
								}
								switch (styleValue.Substring(startIndex, index - startIndex).Trim())
								{
									case "width":
										width = OpenXmlHelper.ParserUnitValue(styleValue, index + 1, endIndex - (index + 1), out widthUnit);
										break;
									case "height":
										height = OpenXmlHelper.ParserUnitValue(styleValue, index + 1, endIndex - (index + 1), out heightUnit);
										break;
								}
								startIndex = endIndex + 1;
							}
						}
						XmlNode imageNode = shapeNode.SelectSingleNode("v:imagedata", nsmgr);
						if (imageNode != null)
						{
							attrNode = imageNode.Attributes["o:relid"];
							if (attrNode != null)
							{
								relId = attrNode.Value;
								Graphic graphic = null;
								// The id picks the slot: L, C or R for the side, H or F for header
								// or footer, with FIRST or EVEN for those pages. Unknown ids
								// import nothing.
								switch (shapeId)
								{
									case "LH":
										graphic = worksheet.PageSetup.LeftHeaderPicture;
										break;
									case "CH":
										graphic = worksheet.PageSetup.CenterHeaderPicture;
										break;
									case "RH":
										graphic = worksheet.PageSetup.RightHeaderPicture;
										break;
									case "LF":
										graphic = worksheet.PageSetup.LeftFooterPicture;
										break;
									case "CF":
										graphic = worksheet.PageSetup.CenterFooterPicture;
										break;
									case "RF":
										graphic = worksheet.PageSetup.RightFooterPicture;
										break;
									case "LHFIRST":
										graphic = worksheet.PageSetup.FirstPage.LeftHeaderPicture;
										break;
									case "CHFIRST":
										graphic = worksheet.PageSetup.FirstPage.CenterHeaderPicture;
										break;
									case "RHFIRST":
										graphic = worksheet.PageSetup.FirstPage.RightHeaderPicture;
										break;
									case "LFFIRST":
										graphic = worksheet.PageSetup.FirstPage.LeftFooterPicture;
										break;
									case "CFFIRST":
										graphic = worksheet.PageSetup.FirstPage.CenterFooterPicture;
										break;
									case "RFFIRST":
										graphic = worksheet.PageSetup.FirstPage.RightFooterPicture;
										break;
									case "LHEVEN":
										graphic = worksheet.PageSetup.EvenPage.LeftHeaderPicture;
										break;
									case "CHEVEN":
										graphic = worksheet.PageSetup.EvenPage.CenterHeaderPicture;
										break;
									case "RHEVEN":
										graphic = worksheet.PageSetup.EvenPage.RightHeaderPicture;
										break;
									case "LFEVEN":
										graphic = worksheet.PageSetup.EvenPage.LeftFooterPicture;
										break;
									case "CFEVEN":
										graphic = worksheet.PageSetup.EvenPage.CenterFooterPicture;
										break;
									case "RFEVEN":
										graphic = worksheet.PageSetup.EvenPage.RightFooterPicture;
										break;
								}
								if (graphic != null)
								{
									graphic.Import(PackagePartReaderBase.GetPackagePartFromRelationship(hfPackagePart, relId), context);
									// width default is captured pixel.
									switch (widthUnit)
									{
										// Points are turned into pixels, inches at 96 pixels per
										// inch, and a bare number is rounded as pixels. Example:
										// 1.5in becomes 144.
										case "pt":
											graphic.Width = UnitConverter.PtsToPixels(width);
											break;
										case "in":
											graphic.Width = (int)(UnitConverter.InchesToPixels(width, 96));
											break;
										default:
											graphic.Width = (int)System.Math.Round(width, MidpointRounding.AwayFromZero);
											break;
									}

									// height default is captured pixel.
									switch (heightUnit)
									{
										case "pt":
											graphic.Height = UnitConverter.PtsToPixels(height);
											break;
										case "in":
											graphic.Height = (int)(UnitConverter.InchesToPixels(height, 96));
											break;
										default:
											graphic.Height = (int)System.Math.Round(height, MidpointRounding.AwayFromZero);
											break;
									}
									graphic.AlternateText = alt;
									graphic.RelativeOriginalSize = relativelySize;

									// bilevel is checked only for grayscale images and picks black
									// and white over grayscale.
									attrNode = imageNode.Attributes["grayscale"];
									bool grayscale = attrNode != null && attrNode.Value == "t";
									bool bilevel;
									if (grayscale)
									{
										attrNode = imageNode.Attributes["bilevel"];
										bilevel = attrNode != null && attrNode.Value == "t";
										graphic.ColorType = bilevel ? PictureColorType.BlackAndWhite : PictureColorType.Grayscale;
									}

									// gain becomes contrast. Example: 0.6 gives 0.3; 2 gives 1 -
									// 0.25 = 0.75; the result is clamped to 0..1.
									attrNode = imageNode.Attributes["gain"];
									string gainStr = attrNode != null ? attrNode.Value : null;
									if (!string.IsNullOrEmpty(gainStr))
									{
										double gain = OpenXmlHelper.ParseDoubleIn6553Fraction(gainStr);
										if (gain <= 1)
										{
											gain *= 0.5;// 0 <= gain <= 0.5
										}
										else
										{
											gain = 1 - 0.5 / gain;// 0.5 < gain < 1
										}
										graphic.Contrast = System.Math.Max(0, System.Math.Min(gain, 1));
									}

									// blacklevel becomes brightness centred on 0.5. Example:
									// "-6554f" gives about -0.1 + 0.5 = 0.4; clamped to 0..1.
									attrNode = imageNode.Attributes["blacklevel"];
									gainStr = attrNode != null ? attrNode.Value : null;
									if (!string.IsNullOrEmpty(gainStr))
									{
										double brightness;
										int strLen = gainStr.Length - 1;
										if (gainStr[strLen] == 'f')
										{
											brightness = int.Parse(gainStr.Substring(0, (strLen))) / 65535d + 0.5;

										}
										else
										{
											brightness = double.Parse(gainStr, SpreadsheetHelper.InvariantCultureInfo) + 0.5;
										}
										graphic.Brightness = System.Math.Max(0, System.Math.Min(brightness, 1));
									}

									// Crops need the image's pixel size, so they are applied only
									// with a UI manager.
									UIManager uimOrigin = context.Workbook._workbookSet._uiManagerOrigin;
									if (uimOrigin != null)
									{
										uimOrigin.ResolveImageData(graphic.Data, out int pixelWidth, out int pixelHeight);
										int cropX = 0;
										int cropY = 0;
										attrNode = imageNode.Attributes["croptop"];
										// Crop values are fractions of 65536 of the pixel size.
										// Example: "6554f" on a 1000-pixel width gives 100.
										double crop = GetCrop(attrNode);
										if (crop != double.MaxValue)
										{
											graphic.CropTop = cropY = (int)System.Math.Round(crop * pixelHeight / 65536d, MidpointRounding.AwayFromZero);
										}
										attrNode = imageNode.Attributes["cropbottom"];
										crop = GetCrop(attrNode);
										if (crop != double.MaxValue)
										{
											int cropBottom = (int)System.Math.Round(crop * pixelHeight / 65536d, MidpointRounding.AwayFromZero);
											graphic.CropBottom = cropBottom;
											cropY += cropBottom;
										}
										attrNode = imageNode.Attributes["cropleft"];
										crop = GetCrop(attrNode);
										if (crop != double.MaxValue)
										{
											graphic.CropLeft = cropX = (int)System.Math.Round(crop * pixelWidth / 65536d, MidpointRounding.AwayFromZero);
										}
										attrNode = imageNode.Attributes["cropright"];
										crop = GetCrop(attrNode);
										if (crop != double.MaxValue)
										{
											int cropRight = (int)System.Math.Round(crop * pixelWidth / 65536d, MidpointRounding.AwayFromZero);
											graphic.CropRight = cropRight;
											cropX += cropRight;
										}
										// Width and height grow by the total cropped on each axis.
										graphic.Width = graphic.Width + cropX;
										graphic.Height = graphic.Height + cropY;
									}
									// Aspect ratio stays locked unless o:lock says
									// aspectratio="f"; with no o:lock it is left unchanged.
									XmlNode lockNode = shapeNode.SelectSingleNode("o:lock", nsmgr);
									if (lockNode != null)
									{
										attrNode = lockNode.Attributes["aspectratio"];
										graphic.LockAspectRatio = attrNode == null || attrNode.Value != "f";
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Finds the r:id attribute, keeping its prefix for the resolver, and returns the drawing
		/// part Load should import later, or null when the resolver took it.
		/// </summary>
		private PackagePart ReadDrawing(PackagePart packagePart, ImportContext context, XmlReader reader, Worksheet worksheet)
		{
			string idPrefix = null, relId = null;

			// Without any attributes relId stays null.
			reader.MoveToFirstAttribute();
			do
			{
				if (reader.LocalName == "id" && reader.NamespaceURI == "http://schemas.openxmlformats.org/officeDocument/2006/relationships")
				{
					idPrefix = reader.Prefix;
					relId = reader.Value;
					break;
				}
			} while (reader.MoveToNextAttribute());

			PackagePart drawingPart = PackagePartReaderBase.GetPackagePartFromRelationship(packagePart, relId);
			ImportResolver resolver = context.Resolver;
			// The resolver may add drawing objects itself; null then keeps Load from importing the
			// part a second time.
			if (resolver != null && resolver.ResolveDrawing(drawingPart, context, idPrefix, relId, worksheet))
			{
				// The resolver may add a drawing object directly.
				return null;
			}
			return drawingPart;
		}

		/// <summary>
		/// Returns one past the last column of ref. Example: "A1:K20" gives 11. When asked, the
		/// context also keeps the dimension.
		/// </summary>
		private int ReadDimension(ImportContext context, XmlReader reader)
		{
			int columnCount = INIT_COLUMN_COUNT;
			bool ignoreMode = reader.IsEmptyElement;
			if (reader.MoveToAttribute("ref"))
			{
				RangeReference r = new RangeReference();
				if (FormulaEngine.TryParseA1ReferenceInternal(reader.Value, 0, 0, ref r))
				{
					// An unparsable ref keeps the default 64.
					columnCount = r._bottomRight._column + 1;
					if (context._keepWorksheetDimension)
					{
						context._wsDimension = (Reference)r;
					}
				}
			}
			if (!ignoreMode)
			{
				reader.Read();
			}
			return columnCount;
		}

		/// <summary>
		/// Reads each col into column axis entries, hidden bits, pinned columns, column styles with
		/// reference counts, and an outline collector. min and max are 1-based and inclusive; they
		/// become a 0-based start and an exclusive end.
		/// </summary>
		private void ReadCols(XmlReader reader, Worksheet worksheet, ImportContext context, int[] styleIndexMapper)
		{
			if (reader.IsEmptyElement) return;
			// Despite its name this flag tests Exchangeable mode.
			bool isModeAll = (context.Options & ImportOptions.Exchangeable) != 0;
			Factory factory = worksheet._workbookSet._factory;
			LayoutManager lm = worksheet._layoutManager;
			WorksheetAxisStorage cs = lm._columnAxis;
			IndexBitmap layoutHiddenBitmap = cs._layoutHiddenBitmap;

			IntervalArray<int> columnStyles = worksheet._styleStorage._columnStyles;
			long[] styleRef = worksheet._workbook._styles._workbookStyleStorage._styleDatas._refCounts;
			int minCol = 0, maxCol = -1, currentIndexFormat, currentWidth;

			IntervalArray<AxisData> columnAxisStorage = cs.GetInternalAxisDataArray();
			List<int> pinnedColumns = cs.GetInternalPinnedList();

			CultureInfo ci = SpreadsheetHelper.InvariantCultureInfo;
			OutlineCollector columnOutlineCollector = new OutlineCollector(0);

			while (reader.Read() && reader.NodeType == XmlNodeType.Element)
			{
				bool ignoreMode = reader.IsEmptyElement;
				//Jump this branch if there is no such attribute.
				if (reader.MoveToFirstAttribute())
				{
					bool overrideBestFit = false;
					currentIndexFormat = int.MinValue;
					currentWidth = 0;
					AxisDataFlags axisColFlag = AxisDataFlags.Empty;
					AxisData.BooleanProps axisColProperties = AxisData.BooleanProps.None;
					bool hidden = false;
					int outlineLevel = 0;
					MergePolicy merge = MergePolicy.None;
					string attr;

					do
					{
						// Attributes are told apart by first character.
						switch ((attr = (reader.LocalName))[0])
						{
							// "bestFit": the column width has been set to best fit rather than by the user.
							case 'b':
								// bestFit counts only when no customWidth was seen earlier in this
								// element, and a later customWidth clears it.
								if ((axisColProperties & AxisData.BooleanProps.CustomSize) == 0)
								{
									if (OpenXmlHelper.ReadAttributeAsBoolean(reader))
									{
										axisColProperties |= AxisData.BooleanProps.BestFit;
									}
								}
								break;
							// "collapsed": Flag indicating whether the outline is collapsed
							// "customWidth": Flag indicating whether the column width has been changed from its default.
							case 'c':
								// collapsed (9 long) uses minCol as it stands when reached, so the
								// recorded index depends on whether min came earlier in this
								// element.
								if (attr.Length == 9)
								{
									if (OpenXmlHelper.ReadAttributeAsBoolean(reader))
										columnOutlineCollector.outlineLevelCollapsedHead.Add(minCol - 1);
								}
								else
								{
									if (OpenXmlHelper.ReadAttributeAsBoolean(reader))
									{
										axisColProperties = (axisColProperties & ~AxisData.BooleanProps.BestFit)
											| AxisData.BooleanProps.CustomSize;
									}
								}
								break;
							// "hidden": Flag indicating whether the columns are hidden.
							case 'h':
								if (hidden = OpenXmlHelper.ReadAttributeAsBoolean(reader))
								{
									axisColFlag |= AxisDataFlags.Hidden;
									axisColProperties |= AxisData.BooleanProps.Hidden;
								}
								break;
							// "max":"last_column_index", "min":"start_column_index"
							case 'm':
								// An m attribute in the extension namespace is the merge policy;
								// otherwise the second character tells max ('a') from min.
								if (isModeAll && reader.NamespaceURI == SpreadsheetExtensionsNamespace)
								{
									switch (reader.Value[0])
									{
										case 'a':
											merge = MergePolicy.Always;
											break;
										case 'r':
											merge = MergePolicy.Restricted;
											break;
									}
									axisColFlag |= AxisDataFlags.MergePolicy;
								}
								else if (attr[1] == 'a')
									maxCol = int.Parse(reader.Value, ci);
								else
									minCol = int.Parse(reader.Value, ci);
								break;
							// "outlineLevel": Outline level for the group of columns containing this information
							case 'o':
								outlineLevel = int.Parse(reader.Value, ci);
								break;
							case 'p':
								if (isModeAll && reader.NamespaceURI == SpreadsheetExtensionsNamespace)
								{
									axisColFlag |= AxisDataFlags.Pinned;
									if (OpenXmlHelper.ReadAttributeAsBoolean(reader))
									{
										axisColProperties |= AxisData.BooleanProps.Pinned;
									}
								}
								break;
							case 'r':
								if (isModeAll && reader.NamespaceURI == SpreadsheetExtensionsNamespace)
								{
									axisColFlag |= AxisDataFlags.Resizable;
									if (OpenXmlHelper.ReadAttributeAsBoolean(reader))
									{
										axisColProperties |= AxisData.BooleanProps.Resizable;
									}
								}
								break;
							case 's':
								// Mapped to the workbook style at once; its count is raised by the
								// number of columns below.
								currentIndexFormat = styleIndexMapper[int.Parse(reader.Value, ci)];
								break;
							// "width": Column width measured as the number of characters of the maximum digit width numbers, 
							// 0, 1, 2, ...
							case 'w':
								// A width in the extension namespace sets the pixel width without
								// the Size flag.
								if (isModeAll && reader.NamespaceURI == SpreadsheetExtensionsNamespace)
								{
									overrideBestFit = true;
									currentWidth = context.UnitConverter.CharactersToPixels(double.Parse(reader.Value, NumberStyles.Float, SpreadsheetHelper.InvariantCultureInfo));
								}
								else
								{
									currentWidth = context.UnitConverter.CharactersToPixels(double.Parse(reader.Value, NumberStyles.Float, SpreadsheetHelper.InvariantCultureInfo));
									axisColFlag |= AxisDataFlags.Size;
								}
								break;
						}
					} while (reader.MoveToNextAttribute());

					// Spreadsheet format index from 1
					minCol--;

					// Clears Size even when a plain width also set it.
					if (overrideBestFit)
					{
						axisColFlag &= ~AxisDataFlags.Size;
					}

					// Example: min 2, max 4 gives minCol 1 and maxCol 4, columns 1 to 3. Ranges
					// with no width after conversion are ignored.
					if (minCol >= 0 && maxCol > minCol)
					{
						if ((short)axisColProperties != 0 || (short)axisColFlag != 0)
						{
							// Axis data is written only when some flag or property was set.
							columnAxisStorage.Fill(minCol, maxCol - minCol, new AxisData
							{
								Flags = axisColFlag,
								BooleanProperties = axisColProperties,
								Size = currentWidth,
								MergePolicy = merge
							});

							if (hidden)
							{
								// The end passed here is the last column, inclusive.
								layoutHiddenBitmap.Fill(minCol, maxCol - 1);
							}
							if ((axisColFlag & AxisDataFlags.Pinned) != 0 && (axisColProperties & AxisData.BooleanProps.Pinned) != 0)
							{
								for (int i = minCol; i < maxCol; i++)
								{
									pinnedColumns.Add(i);
								}
							}
						}
						// Every valid range reaches the collector, even one with no axis data.
						columnOutlineCollector.ProcessColumnRange(minCol, maxCol, outlineLevel, hidden);
						if (currentIndexFormat != int.MinValue)
						{
							int length = maxCol - minCol;
							columnStyles.Fill(minCol, length, currentIndexFormat);
							styleRef[currentIndexFormat] += length;
						}
					}
				}

				// In Exchangeable mode an extLst child gives extension data to every column of the
				// range; other children are skipped.
				if (!ignoreMode)
				{
					if (isModeAll)
					{
						while (reader.Read() && reader.NodeType == XmlNodeType.Element)
						{
							ignoreMode = reader.IsEmptyElement;

							if (reader.LocalName == "extLst")
							{
								IExtendedData data = factory.CreateRowAxisExtendData();
								OpenXmlHelper.ReadExtensionList(reader, context, data, Signatures.SpreadDesktopExtension);
								for (int i = minCol; i < maxCol; i++) cs.SetImportingExtendedData(i, data);
							}
							else if (!ignoreMode)
							{
								OpenXmlHelper.IgnoreReadingElement(reader);
							}
						}
					}
					else
					{
						OpenXmlHelper.IgnoreReadingElement(reader);
					}
				}
			}
			// The axis bitmap becomes a copy of the layout bitmap when they are different objects.
			if (!ReferenceEquals(layoutHiddenBitmap, cs._axisHiddenBitmap))
			{
				cs._axisHiddenBitmap = layoutHiddenBitmap.Clone();
			}
			columnOutlineCollector.CopyToWorksheet(lm, false);
		}

		/// <summary>
		/// Collects outline groups while indexes stream by in order: a group is a run of adjacent
		/// indexes at the same nonzero level. At the end it works out which groups start collapsed
		/// and builds an Outline.
		/// </summary>
		internal struct OutlineCollector
		{
			/// <summary>
			/// The group start and end indexes, value and visibility share positions: entry i of
			/// each describes group i.
			/// </summary>
			internal DynamicArray<int> groupStartIndexes;
			internal DynamicArray<int> groupEndIndexes;
			internal DynamicArray<int> groupValues;
			internal DynamicArray<int> outlineLevelCollapsedHead;
			internal DynamicArray<bool> groupVisibilities;
			/// <summary>
			/// Highest level closed so far; it becomes the outline's maximum level.
			/// </summary>
			internal int maxOutlineLevel;
			internal int startIndexOfOutlineLv;
			internal int endIndexOfOutlineLv;
			/// <summary>
			/// Level of the run being built; 0 means no run is open.
			/// </summary>
			internal int prevOutlineLevel;
			internal bool visible;
			/// <summary>
			/// True when any index of the open run is visible; copied to visible when the run
			/// closes.
			/// </summary>
			internal bool isVisibleGroup;

			public OutlineCollector(int startIndex)
			{
				this.groupStartIndexes = groupEndIndexes = groupValues = this.outlineLevelCollapsedHead = new DynamicArray<int>(0);
				this.groupVisibilities = new DynamicArray<bool>(0);
				this.startIndexOfOutlineLv = 0;
				this.endIndexOfOutlineLv = 0;
				this.maxOutlineLevel = 0;
				this.prevOutlineLevel = 0;
				this.visible = false;
				this.isVisibleGroup = false;
			}

			/// <summary>
			/// Closes the open run as a group; the stored value is the level shifted left once.
			/// Example: level 2 is stored as 4.
			/// </summary>
			internal void CompleteOutlinePart(int currentOutlineLv)
			{
				this.groupStartIndexes.Add(this.startIndexOfOutlineLv);
				this.groupEndIndexes.Add(this.endIndexOfOutlineLv);
				this.groupValues.Add(currentOutlineLv << 1);
				this.groupVisibilities.Add(this.visible);

				if (this.maxOutlineLevel < currentOutlineLv)
				{
					this.maxOutlineLevel = currentOutlineLv;
				}
			}

			/// <summary>
			/// Finds each group's summary index by walking adjacent groups of the same or higher
			/// level in the summary direction. Collapsed heads read from the file are kept only at
			/// one of these indexes and only when no group passed on the way to it was visible.
			/// When no heads were read, one is added for each group with no visible index.
			/// </summary>
			internal void CorrectCollapsedHeads(bool defaultSummary = true)
			{
				if (this.groupValues._size > 0)
				{
					if (this.outlineLevelCollapsedHead._size > 0)
					{
						List<int> invisibleStart = new List<int>();
						List<int> visibleStart = new List<int>();
						int baseIndex = 0;
						bool allGroupHidden = false;
						// Example, summary after: groups 2..4 at level 1 and 5..6 at level 2,
						// adjacent, both give summary index 7.
						for (int i = 0; i < this.groupValues._size; i++)
						{
							if (defaultSummary)
							{
								baseIndex = this.groupEndIndexes._innerArray[i];
								allGroupHidden = false;
								for (int j = i + 1; j < this.groupValues._size; j++)
								{
									if (this.groupVisibilities._innerArray[j - 1])
									{
										allGroupHidden = true;
									}
									if (this.groupStartIndexes._innerArray[j] == (this.groupEndIndexes._innerArray[j - 1] + 1))
									{
										if (this.groupValues._innerArray[j] < this.groupValues._innerArray[i])
										{
											baseIndex = this.groupEndIndexes._innerArray[j - 1];
											break;
										}
										else if (j == this.groupValues._size - 1)
										{
											baseIndex = this.groupEndIndexes._innerArray[j];
											if (this.groupVisibilities._innerArray[j])
											{
												allGroupHidden = true;
											}
											break;
										}
									}
									else
									{
										baseIndex = this.groupEndIndexes._innerArray[j - 1];
										break;
									}
								}
								// The summary follows the last group reached.
								baseIndex = baseIndex + 1;
							}
							else
							{
								baseIndex = this.groupStartIndexes._innerArray[i];
								allGroupHidden = false;
								for (int j = i - 1; j >= 0; j--)
								{
									if (this.groupVisibilities._innerArray[j + 1])
									{
										allGroupHidden = true;
									}
									if (this.groupEndIndexes._innerArray[j] == (this.groupStartIndexes._innerArray[j + 1] - 1))
									{
										if (this.groupValues._innerArray[j] < this.groupValues._innerArray[i])
										{
											baseIndex = this.groupStartIndexes._innerArray[j + 1];
											break;
										}
										else if (j == 0)
										{
											baseIndex = this.groupStartIndexes._innerArray[j];
											if (this.groupVisibilities._innerArray[j])
											{
												allGroupHidden = true;
											}
											break;
										}
									}
									else
									{
										baseIndex = this.groupStartIndexes._innerArray[j + 1];
										break;
									}
								}
								// Summary before: the index comes just ahead of the first group
								// reached.
								baseIndex = baseIndex - 1;
							}
							if (!invisibleStart.Contains(baseIndex))
							{
								invisibleStart.Add(baseIndex);
							}
							if (allGroupHidden && !visibleStart.Contains(baseIndex))
							{
								visibleStart.Add(baseIndex);
							}
						}

						// Stepping j back after RemoveAt keeps the next head from being skipped.
						for (int j = 0; j < this.outlineLevelCollapsedHead._size; j++)
						{
							if (!invisibleStart.Contains(this.outlineLevelCollapsedHead._innerArray[j])
								|| visibleStart.Contains(this.outlineLevelCollapsedHead._innerArray[j]))
							{
								this.outlineLevelCollapsedHead.RemoveAt(j);
								j--;
							}
						}
					}
					else
					{
						// Here the index added for a fully hidden group is its end + 1 or, with
						// the summary before, its start + 1.
						for (int i = 0; i < this.groupVisibilities._size; i++)
						{
							if (!this.groupVisibilities._innerArray[i])
							{
								if (defaultSummary)
								{
									this.outlineLevelCollapsedHead.Add(this.groupEndIndexes._innerArray[i] + 1);
								}
								else
								{
									this.outlineLevelCollapsedHead.Add(this.groupStartIndexes._innerArray[i] + 1);
								}
							}
						}
					}
				}
			}

			/// <summary>
			/// Extends the open run when the row is adjacent and at the same level. Otherwise it
			/// closes a nonzero run and starts a new one at this row. Example: rows 2, 3, 4 at
			/// level 1, then row 5 at level 0, give group 2..4.
			/// </summary>
			internal void ProcessRow(int rowIndex, int outlineLevel, bool hidden)
			{
				// A level change always starts a new run, at level 0 too, which no group is made
				// from.
				if (this.prevOutlineLevel != outlineLevel)
				{
					if (this.prevOutlineLevel != 0)
					{
						this.visible = this.isVisibleGroup;
						this.CompleteOutlinePart(this.prevOutlineLevel);
					}
					this.startIndexOfOutlineLv = this.endIndexOfOutlineLv = rowIndex;
					this.prevOutlineLevel = outlineLevel;
					this.isVisibleGroup = hidden == false ? true : false;
				}
				else
				{
					// Same level but a gap, such as rows 2, 3, then 6 at level 1, closes 2..3 and
					// starts a new run at 6.
					if (this.endIndexOfOutlineLv + 1 == rowIndex)
					{
						this.endIndexOfOutlineLv = rowIndex;
						if (!hidden)
						{
							this.isVisibleGroup = true;
						}
					}
					else if (this.prevOutlineLevel != 0)
					{
						this.visible = this.isVisibleGroup;
						this.CompleteOutlinePart(this.prevOutlineLevel);
						this.startIndexOfOutlineLv = this.endIndexOfOutlineLv = rowIndex;
						this.isVisibleGroup = hidden == false ? true : false;
					}
				}
			}

			/// <summary>
			/// The column version of ProcessRow for a range of columns; max is exclusive, so the
			/// run ends at max - 1.
			/// </summary>
			internal void ProcessColumnRange(int min, int max, int outlineLevel, bool hidden)
			{
				if (this.prevOutlineLevel != outlineLevel)
				{
					if (this.prevOutlineLevel != 0)
					{
						this.visible = this.isVisibleGroup;
						this.CompleteOutlinePart(this.prevOutlineLevel);
					}
					this.startIndexOfOutlineLv = min;
					this.endIndexOfOutlineLv = max - 1;
					this.prevOutlineLevel = outlineLevel;
					this.isVisibleGroup = hidden == false ? true : false;
				}
				else
				{
					if (this.endIndexOfOutlineLv + 1 == min)
					{
						this.endIndexOfOutlineLv = max - 1;
						if (!hidden)
						{
							this.isVisibleGroup = true;
						}
					}
					else if (this.prevOutlineLevel != 0)
					{
						this.visible = this.isVisibleGroup;
						this.CompleteOutlinePart(this.prevOutlineLevel);
						this.startIndexOfOutlineLv = min;
						this.endIndexOfOutlineLv = max - 1;
						this.isVisibleGroup = hidden == false ? true : false;
					}
				}
			}

			/// <summary>
			/// Closes the open run, corrects collapsed heads by the summary direction, and sets the
			/// row or column outline. Each remaining head h is then collapsed with (h, h - 1) when
			/// the summary comes after, or (h + 1, h) when it comes before.
			/// </summary>
			internal void CopyToWorksheet(LayoutManager layoutManager, bool isRow)
			{
				// Without this the last run would never become a group.
				if (this.prevOutlineLevel != 0)
				{
					this.visible = this.isVisibleGroup;
					this.CompleteOutlinePart(this.prevOutlineLevel);
				}

				if (this.groupValues._size != 0)
				{
					// Rows use the summary-below flag and columns the summary-right flag.
					bool aboveBelow = isRow ? (layoutManager._outline & OutlineOptions.SummaryBelow) != 0 : (layoutManager._outline & OutlineOptions.SummaryRight) != 0;
					this.CorrectCollapsedHeads(aboveBelow);
					WorksheetReader.OutlineCollector oc = this;
					Outline outline = new Outline(isRow ? layoutManager._rowAxis : layoutManager._columnAxis, layoutManager.CreateOutlineVisibilityStorage(isRow));
					// The group intervals are built straight from the collector's arrays, using
					// groupValues' size as the count.
					outline._groups = new IntervalArray<int>(oc.groupStartIndexes._innerArray, oc.groupEndIndexes._innerArray, oc.groupValues._innerArray, oc.groupValues._size);
					outline._maxOutlineLevel = this.maxOutlineLevel;

					if (isRow)
					{
						layoutManager._rowOutline = outline;
					}
					else
					{
						layoutManager._columnOutline = outline;
					}

					if (this.outlineLevelCollapsedHead._size != 0)
					{
						// Heads exist only when groups do, since this runs inside the group check.
						for (int k = 0; k < this.outlineLevelCollapsedHead._size; k++)
						{
							int group = this.outlineLevelCollapsedHead._innerArray[k];
							outline.SetDetail(aboveBelow ? group : group + 1, aboveBelow ? group - 1 : group, false, false, false);
						}
					}
				}
			}
		}

		/// <summary>
		/// Comments reader that also receives the VML shapes read from the legacy drawing.
		/// </summary>
		internal interface ICommentsReader
		{
			CommentStorage Load(PackagePart packagePart, ImportContext context,
				GrapeCity.Spreadsheet.Drawing.Shape[] legacyDrawingShapes, CommentStorage commentStorage);
		}

		/// <summary>
		/// Formula kinds from the f element's t attribute; a formula with no recognised t is
		/// Normal.
		/// </summary>
		private enum CellFormulaTypes : short
		{
			Array = 0,
			Table = 1,
			Normal = 2,
			Shared = 3,
			Unknown = short.MaxValue
		}

		#endregion
	}
}
