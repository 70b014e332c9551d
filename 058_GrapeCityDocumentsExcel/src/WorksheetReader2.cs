/*
 * Parses one worksheet or chartsheet XML part of a spreadsheet package into a Worksheet3 and its
 * workbook. ReadWorksheet streams the part through an XmlChunkReader and hands each child of the
 * root to a dedicated reader method, with ImportOptions deciding which sections are read. Most
 * readers follow one pattern: they note reader.depth at an element's start and keep reading until
 * depth falls back to that value, so each one consumes its own subtree. Conditional formatting
 * rules from both the plain section and the x14 extension section gather in one list; after the
 * related parts named in the relationships file are loaded, the list is sorted by priority and
 * attached to the sheet. Cell data is decoded straight from the reader's character buffer, and
 * each formula is held as pending state until a value arrives or its cell closes.
 */
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Drawing.OOModels;
using GrapeCity.Documents.Excel.Forms;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using ControlItem = GrapeCity.Documents.Excel.Drawing.ControlItem; // two imported namespaces hold this name: the one this file means
using ShapeData = GrapeCity.Documents.Excel.Drawing.ShapeData; // two imported namespaces hold this name: the one this file means
using TwoCellAnchor = GrapeCity.Documents.Excel.Drawing.TwoCellAnchor; // two imported namespaces hold this name: the one this file means

namespace GrapeCity.Documents.Excel
{
	/// <summary>
	/// Every member is static, so one call to ReadWorksheet carries all its state in locals and
	/// parameters; the only static fields are the entity regex and the logger.
	/// </summary>
	internal class WorksheetReader2
	{
		/// <summary>
		/// Matches a numeric character reference with exactly five decimal digits, such as
		/// "&amp;#12345;", and captures the digits. Shorter or longer references and hexadecimal
		/// forms are left alone. ConvertCodePointMatch serves as the replacement callback for
		/// inline strings, rich text runs and data validation formulas.
		/// </summary>
		internal static readonly Regex EntityPattern = new Regex(@"&#(\d{5});", RegexOptions.CultureInvariant);

		/// <summary>
		/// Logger shared by the class; in the code shown it only reports an unreadable spinCount in
		/// sheet protection.
		/// </summary>
		private static readonly ILogger Logger = LogHelper.GetLogger<WorksheetReader2>();

		/// <summary>
		/// Zero-based index of the last allowed column. ReadColumns subtracts one from the 1-based
		/// min and max attributes and then clamps max to this value, so max="16384" maps to 16383
		/// while anything above is cut back to it.
		/// </summary>
		private const int MaxColumnIndex = 16383;

		/// <summary>
		/// Replacement callback for EntityPattern: it takes the last group of the match, which for
		/// that pattern is the digit group, parses it as an int and returns the string for that
		/// code point. For "&amp;#12345;" the group is "12345" and the result is
		/// char.ConvertFromUtf32(12345). Five digits keep the value at most 99999.
		/// </summary>
		internal static string ConvertCodePointMatch(Match match)
		{
			return char.ConvertFromUtf32(int.Parse(match.Groups[match.Groups.Count - 1].Value));
		}

		/// <summary>
		/// Single entry point for XML unescaping used by header and footer text, cell and
		/// conditional formulas, and threshold values, so all of them decode the same way.
		/// </summary>
		internal static string UnescapeText(string text)
		{
			return FormulaUtil.UnescapeXml(text);
		}

		/// <summary>
		/// Reads the whole part in a do/while that runs at most twice. The first pass streams the
		/// entry. If the root element turns out to be namespace-prefixed (for example
		/// "x:worksheet"), the pass stops early and a second pass reads the entire text with that
		/// prefix removed from every tag, so the plain name comparisons below ("sheetData", "cols"
		/// and so on) match. Afterwards it loads related parts, attaches the sorted conditional
		/// formatting rules and removes comments whose cells have no VML shape.
		/// </summary>
		internal static void ReadWorksheet(IPackageEntry entry, Worksheet3 sheet, WorkbookDocument workbook, Dictionary<string, string> relations, IPackageArchive archive, Dictionary<string, object> context, ImportOptions options, Dictionary<object, string> pageSetupRelations)
		{
			// Local copy of the chartsheet flag, checked when sheetViews arrives so chart sheets
			// get ShowHeadings turned off after the view is built.
			bool isChartSheet = false;
			// Receives rules from both conditionalFormatting and the x14 extension list. They stay
			// here until ReadRelatedParts has run, because the pivot table reader is given the
			// rules marked IsSuspended from this list.
			List<ConditionalFormatRule2> rules = new List<ConditionalFormatRule2>();
			string prefix = null;
			// Set when a prefixed root is found; it makes the outer do/while run the body a second
			// time.
			bool restart = false;
			// Once the prefix has been stripped, the root check is skipped so the loop cannot
			// restart again.
			bool prefixRemoved = false;
			do
			{
				TextReader textReader = null;
				// Second pass: the whole part is loaded into memory, because the prefix can only
				// be removed by rewriting the text.
				if (restart)
				{
					TextReader rawReader = new StreamReader(entry.OpenStream());
					// Only text directly after "<" or "</" is rewritten, so "<x:row" becomes
					// "<row" and "</x:row>" becomes "</row>". Prefixed attributes such as "x:foo="
					// are untouched. A literal "<" cannot occur in XML character data, so cell
					// text is not altered.
					string content = rawReader.ReadToEnd().Replace("<" + prefix + ":", "<").Replace("</" + prefix + ":", "</");
					textReader = new StringReader(content);
					prefixRemoved = true;
					restart = false;
				}
				else
				{
					// First pass: the entry stream is read directly without buffering the whole
					// part.
					textReader = new StreamReader(entry.OpenStream());
				}
				using (XmlChunkReader reader = new XmlChunkReader(textReader))
				{
					while (reader.Read())
					{
						string name = reader.Value;
						// Depth 0 with a start tag is the root element, either worksheet (possibly
						// prefixed) or chartsheet.
						if (reader.depth == 0 && reader.nodeKind == TagPosition.Start)
						{
							// A prefixed root yields the text before the first colon as prefix.
							// For the name ":worksheet" the prefix is empty, no restart happens
							// and parsing carries on with the names as they are.
							if (!prefixRemoved && name.EndsWith(":worksheet", StringComparison.Ordinal))
							{
								prefix = name.Substring(0, name.IndexOf(":", StringComparison.Ordinal));
								if (!string.IsNullOrEmpty(prefix))
								{
									restart = true;
									// Leaves the while loop immediately; the using block disposes
									// this reader and the do/while condition starts the rewritten
									// pass.
									break;
								}
							}
							else if (name == "chartsheet")
							{
								isChartSheet = true;
								sheet.IsChartSheet = true;
							}
							// Scans the root's attributes only for xr:uid and stops at the first
							// match; every other root attribute is skipped.
							while (reader.ReadAttribute())
							{
								if (reader.AttributeName() == "xr:uid")
								{
									sheet.Name2 = reader.AttributeValue();
									break;
								}
							}
						}
						else if (reader.depth == 1 && reader.nodeKind != TagPosition.End)
						{
							switch (name)
							{
								case "sheetPr":
									ReadSheetProperties(sheet, reader, options);
									break;
								case "dimension":
									ReadDimension(sheet, reader);
									break;
								case "sheetViews":
									ReadSheetViews(sheet, reader, options);
									if (isChartSheet)
									{
										sheet.SheetView.ShowHeadings = false;
									}
									break;
								case "sheetProtection":
									ReadSheetProtection(sheet, reader);
									break;
								case "sheetFormatPr":
									{
										// Starts from the sheet's existing default, so a missing
										// defaultRowHeight attribute keeps it. The value is
										// assigned after the attribute loop, which makes attribute
										// order irrelevant. Row-level defaults (height,
										// customHeight, zeroHeight) go to sheet.ColumnAxis, while
										// column width settings go to ColumnAxis2.
										double defaultRowHeight = sheet.ColumnAxis.ScreenDefaultSize;
										while (reader.ReadAttribute())
										{
											switch (reader.AttributeName())
											{
												case "defaultRowHeight":
													defaultRowHeight = reader.ParseDoubleValue();
													break;
												case "customHeight":
													sheet.ColumnAxis.UsesCustomDefault = reader.AttributeAsBool();
													break;
												case "baseColWidth":
													(sheet.ColumnAxis2 as SheetAxis).DefaultMarker = reader.ParseDoubleValue();
													break;
												case "defaultColWidth":
													sheet.ColumnAxis2.SizeValue = reader.ParseDoubleValue();
													break;
												// thickTop and thickBottom on sheetFormatPr are
												// parsed and discarded; the row-level versions are
												// handled in ReadSheetData.
												case "thickTop":
													reader.AttributeAsBool();
													break;
												case "thickBottom":
													reader.AttributeAsBool();
													break;
												case "zeroHeight":
													// zeroHeight ends up in IsUpdating. At the end of
													// ReadSheetData that flag makes every row not listed
													// as visible become hidden.
													sheet.ColumnAxis.IsUpdating = reader.AttributeAsBool();
													break;
											}
										}
										sheet.ColumnAxis.SizeValue = defaultRowHeight;
										break;
									}
								case "cols":
									ReadColumns(sheet, reader, options);
									break;
								case "sheetData":
									ReadSheetData(sheet, workbook, reader, options);
									break;
								case "tableParts":
									// Each section in this switch is read only when its
									// ImportOptions flag allows it; extLst is always dispatched,
									// and ReadExtensionList applies its own per-section checks.
									if (options.HasTable)
									{
										ReadTableParts(sheet, relations, reader, archive, options);
									}
									break;
								case "mergeCells":
									if (options.HasMergeArea)
									{
										ReadMergeCells(sheet, reader);
									}
									break;
								case "conditionalFormatting":
									if (options.HasConditionalFormatting)
									{
										ReadConditionalFormatting(rules, reader, options);
									}
									break;
								case "dataValidations":
									if (options.HasDataValidation)
									{
										ReadDataValidations(sheet.Shapes2, reader);
									}
									break;
								case "extLst":
									ReadExtensionList(sheet, relations, rules, reader, archive, context, options);
									break;
							}
							// A second group of sections is read only when options.IsNone is true.
							// Otherwise print setup, hyperlinks, auto filter, drawings, controls
							// and similar parts are ignored for this sheet.
							if (options.IsNone)
							{
								switch (name)
								{
									case "protectedRanges":
										ReadProtectedRanges(sheet, reader);
										break;
									case "autoFilter":
										ReadAutoFilter(sheet, sheet.NamedRanges.AutoFilter, reader);
										break;
									case "hyperlinks":
										ReadHyperlinks(sheet, relations, reader);
										break;
									case "sortState":
										ReadSortState(reader, sheet.SheetComments);
										break;
									case "phoneticPr":
										{
											// Phonetic settings for the sheet. Enum.Parse ignores
											// case here, and unlisted attributes are skipped.
											RuleBinding phonetic = new RuleBinding();
											while (reader.ReadAttribute())
											{
												switch (reader.AttributeName())
												{
													case "alignment":
														phonetic.Source = (CellAlignMode)Enum.Parse(typeof(CellAlignMode), reader.AttributeValue(), true);
														break;
													case "fontId":
														phonetic.Index = reader.ParseIntValue();
														break;
													case "type":
														phonetic.Target = (KanaDefaultMode)Enum.Parse(typeof(KanaDefaultMode), reader.AttributeValue(), true);
														break;
												}
											}
											sheet.DataValidation = phonetic;
											break;
										}
									case "customSheetViews":
										ReadCustomSheetViews(sheet, relations, reader, pageSetupRelations);
										break;
									case "printOptions":
										// Each print-related child builds a new object that
										// replaces the one the sheet held, so only the last
										// occurrence of a section takes effect.
										sheet.PageSetup.Margins = ReadPrintOptions(reader);
										break;
									case "pageMargins":
										sheet.PageSetup.HeaderFooter2 = ReadPageMargins(reader);
										break;
									case "pageSetup":
										// ReadPageSetup may also record the PageSetup object in
										// pageSetupRelations when the element carries an r:id.
										sheet.PageSetup.Setup = ReadPageSetup(reader, relations, pageSetupRelations);
										break;
									case "headerFooter":
										sheet.PageSetup.HeaderFooter = ReadHeaderFooter(reader);
										break;
									case "rowBreaks":
										sheet.PageSetup.RowBreaks = ReadPageBreaks(reader);
										break;
									case "colBreaks":
										sheet.PageSetup.ColumnBreaks = ReadPageBreaks(reader);
										break;
									case "customProperties":
										ReadCustomProperties(relations, sheet, reader, archive);
										break;
									case "cellWatches":
										sheet.PrintSettings = ReadCellWatches(reader);
										break;
									case "ignoredErrors":
										ReadIgnoredErrors(reader, sheet.Borders);
										break;
									case "smartTags":
										ReadSmartTags(sheet, reader);
										break;
									case "legacyDrawingHF":
										// The r:id values collected by these two readers are kept
										// in two separate sets on the sheet.
										ReadLegacyDrawingHeaderFooter(sheet, reader);
										break;
									case "legacyDrawing":
										ReadLegacyDrawing(sheet, reader);
										break;
									case "picture":
										ReadBackgroundPicture(relations, sheet, reader, archive);
										break;
									case "oleObjects":
										ReadOleObjects(sheet, reader);
										break;
									case "controls":
										ReadControls(sheet, reader);
										break;
									case "webPublishItems":
										ReadWebPublishItems(sheet, reader);
										break;
									// An mc:AlternateContent directly under the root is taken to
									// wrap a controls list; ReadAlternateContentControls reads its
									// Choice and Fallback branches.
									case "mc:AlternateContent":
										ReadAlternateContentControls(sheet, reader);
										break;
								}
							}
						}
					}
				}
			}
			while (restart);
			// Runs after every pass of the loop, once all cell data has been read.
			sheet.CellValues.SetVisible(false);
			// Related parts are loaded before the rules are attached, so the pivot table reader
			// can see the IsSuspended rules collected above.
			ReadRelatedParts(entry, sheet, workbook, archive, context, rules, options);
			if (rules.Count > 0)
			{
				// Sorts ascending by Priority: rules with priorities 3, 1, 2 are attached as 1, 2,
				// 3. The comparer never returns 0, and List.Sort is not stable, so the relative
				// order of rules with equal priority is not guaranteed.
				rules.Sort((first, second) => (first.Priority >= second.Priority) ? 1 : -1);
				foreach (ConditionalFormatRule2 rule in rules)
				{
					sheet.Cells2.Rules.Add(rule);
				}
			}
			// Needs to run after ReadRelatedParts, because only then have the comments part and
			// the VML drawing that GetCellMap looks at been loaded.
			RemoveOrphanComments(sheet.Pictures);
		}

		/// <summary>
		/// Only the element's first attribute is checked; an r:id that is not first is not
		/// recorded. The id goes into a HashSet, so repeated ids are stored once.
		/// </summary>
		private static void ReadLegacyDrawingHeaderFooter(Worksheet3 sheet, XmlChunkReader reader)
		{
			HashSet<string> ids = sheet.ExcludedNames;
			if (reader.MoveToNextAttribute() && string.Equals(reader.AttributeName(), "r:id"))
			{
				string id = reader.AttributeValue();
				ids.Add(id);
			}
		}

		/// <summary>
		/// Same single-attribute check as the header/footer variant, but the id goes into
		/// HiddenNames.
		/// </summary>
		private static void ReadLegacyDrawing(Worksheet3 sheet, XmlChunkReader reader)
		{
			HashSet<string> ids = sheet.HiddenNames;
			if (reader.MoveToNextAttribute() && string.Equals(reader.AttributeName(), "r:id"))
			{
				string id = reader.AttributeValue();
				ids.Add(id);
			}
		}

		/// <summary>
		/// OleObjectReader fills a fresh collection that replaces the sheet's DrawingOptions, so a
		/// second oleObjects element would discard the first one's entries.
		/// </summary>
		private static void ReadOleObjects(Worksheet3 sheet, XmlChunkReader reader)
		{
			RelationCollection oleObjects = new RelationCollection();
			OleObjectReader.ReadOleObjects(reader, oleObjects);
			sheet.DrawingOptions = oleObjects;
		}

		/// <summary>
		/// Reuses the ItemGroup an earlier mc:AlternateContent may have created, so both readers
		/// share one group. The plain list is stored in Group and the wrapped form in WrappedGroup.
		/// Either list passed to ItemCollection may be null when nothing was found.
		/// </summary>
		private static void ReadControls(Worksheet3 sheet, XmlChunkReader reader)
		{
			IShapeContainer container = sheet.Events;
			ItemGroup group = sheet.Events.ControlsPart ?? new ItemGroup();
			container.ControlsPart = group;
			List<RelationPair<ControlItem>> alternates = null;
			List<ControlItem> controls = null;
			ReadControlsContent(reader, ref alternates, ref controls);
			group.Group = new ItemCollection(alternates, controls);
		}

		/// <summary>
		/// Reads the children of a controls element: each control directly, and each
		/// mc:AlternateContent as a RelationPair of a Choice control and an optional Fallback
		/// control. The lists are created only when first needed and passed by ref, so the caller
		/// sees new lists and entries add up across calls that share the same variables. An early
		/// return on an empty element exits the whole method, not just the current child.
		/// </summary>
		public static void ReadControlsContent(XmlChunkReader reader, ref List<RelationPair<ControlItem>> alternates, ref List<ControlItem> controls)
		{
			if (reader.IsEmptyElement)
			{
				return;
			}
			// Depth of the controls element; a node at or above it is the controls end tag.
			int depth = reader.depth;
			while (reader.Read())
			{
				if (reader.depth <= depth)
				{
					break;
				}
				if (reader.nodeKind == TagPosition.End)
				{
					continue;
				}
				string name = reader.Value;
				// A plain control that ReadControl turns down (it returns null for an empty
				// controlPr) is silently skipped.
				if (name == "control")
				{
					ControlItem control = ReadControl(reader);
					if (control != null)
					{
						if (controls == null)
						{
							controls = new List<ControlItem>();
						}
						controls.Add(control);
					}
					continue;
				}
				if (name != "mc:AlternateContent")
				{
					continue;
				}
				// Reset for each alternate block so values cannot carry over from the previous
				// one.
				string requires = null;
				ControlItem choice = null;
				ControlItem fallback = null;
				// A self-closing mc:AlternateContent ends the whole method, so controls that
				// follow it in the same list are not collected.
				if (reader.IsEmptyElement)
				{
					return;
				}
				int alternateDepth = reader.depth;
				while (reader.Read())
				{
					if (reader.depth <= alternateDepth)
					{
						break;
					}
					if (reader.nodeKind == TagPosition.End)
					{
						continue;
					}
					string part = reader.Value;
					if (part == "mc:Choice")
					{
						// Requires is read from Choice; if several Choice elements occur, the last
						// Requires and the last control win.
						while (reader.ReadAttribute())
						{
							if (reader.AttributeName() == "Requires")
							{
								requires = reader.AttributeValue();
							}
						}
						if (reader.IsEmptyElement)
						{
							return;
						}
						int choiceDepth = reader.depth;
						// The loop stops at the first node that is not deeper than Choice, which
						// is its end tag; only control elements inside it are read.
						while (reader.Read() && reader.depth > choiceDepth)
						{
							if (reader.nodeKind != TagPosition.End && reader.Value == "control")
							{
								choice = ReadControl(reader);
							}
						}
					}
					else if (part == "mc:Fallback")
					{
						if (reader.IsEmptyElement)
						{
							return;
						}
						int fallbackDepth = reader.depth;
						while (reader.Read() && reader.depth > fallbackDepth)
						{
							if (reader.nodeKind != TagPosition.End && reader.Value == "control")
							{
								fallback = ReadControl(reader);
							}
						}
					}
				}
				// An alternate block without a readable Choice control is dropped, even if its
				// Fallback held one.
				if (choice == null)
				{
					continue;
				}
				RelationPair<ControlItem> pair = new RelationPair<ControlItem>(requires, choice, fallback);
				if (alternates == null)
				{
					alternates = new List<RelationPair<ControlItem>>();
				}
				alternates.Add(pair);
			}
		}

		/// <summary>
		/// Builds a ControlItem from the control element's attributes and, if present, its
		/// controlPr child. The optional controlPr attributes are held as nullable ints, so a
		/// missing attribute stays null rather than becoming 0. ShapeData remains null when there
		/// is no controlPr at all.
		/// </summary>
		private static ControlItem ReadControl(XmlChunkReader reader)
		{
			int shapeId = 0;
			string relationId = null;
			string name = null;
			ShapeData shapeData = null;
			while (reader.ReadAttribute())
			{
				switch (reader.AttributeName())
				{
					case "shapeId":
						shapeId = reader.ParseIntValue();
						break;
					case "r:id":
						relationId = reader.AttributeValue();
						break;
					case "name":
						name = reader.AttributeValue();
						break;
				}
			}
			// Children are scanned only for controlPr; any other child is read past and ignored.
			if (!reader.IsEmptyElement)
			{
				int depth = reader.depth;
				while (reader.Read() && reader.depth > depth)
				{
					if (reader.nodeKind != TagPosition.End && reader.Value == "controlPr")
					{
						int? defaultSize = null;
						int? print = null;
						int? autoLine = null;
						int? autoFill = null;
						int? autoPict = null;
						int? disabled = null;
						int? locked = null;
						string macro = null;
						string propertiesId = null;
						TwoCellAnchor anchor = null;
						while (reader.ReadAttribute())
						{
							switch (reader.AttributeName())
							{
								case "defaultSize":
									defaultSize = reader.ParseIntValue();
									break;
								case "print":
									print = reader.ParseIntValue();
									break;
								case "autoLine":
									autoLine = reader.ParseIntValue();
									break;
								case "autoFill":
									autoFill = reader.ParseIntValue();
									break;
								case "autoPict":
									autoPict = reader.ParseIntValue();
									break;
								case "r:id":
									propertiesId = reader.AttributeValue();
									break;
								case "macro":
									macro = reader.AttributeValue();
									break;
								case "disabled":
									disabled = reader.ParseIntValue();
									break;
								case "locked":
									locked = reader.ParseIntValue();
									break;
							}
						}
						// An empty controlPr makes the whole control return null, so the caller
						// discards it rather than keeping a control without properties.
						if (reader.IsEmptyElement)
						{
							return null;
						}
						int propertiesDepth = reader.depth;
						while (reader.Read() && reader.depth > propertiesDepth)
						{
							// Only an anchor element inside controlPr is read, through
							// OleObjectReader.ReadAnchor; without one, anchor stays null in the
							// ShapeData.
							if (reader.nodeKind != TagPosition.End && reader.Value == "anchor")
							{
								anchor = new TwoCellAnchor();
								OleObjectReader.ReadAnchor(reader, anchor);
							}
						}
						// Built only after controlPr's end, so the anchor read inside it is
						// included.
						shapeData = new ShapeData(defaultSize, print, autoLine, autoFill, autoPict, disabled, locked, macro, propertiesId, anchor);
					}
				}
			}
			return new ControlItem(shapeId, relationId, name, shapeData);
		}

		/// <summary>
		/// Handles an mc:AlternateContent whose branches each wrap a whole controls list. Choice
		/// controls and Fallback controls go to separate lists but share one alternates list,
		/// because both ReadControlsContent calls receive the same ref variable. The result is
		/// stored as a RelationPair in WrappedGroup.
		/// </summary>
		private static void ReadAlternateContentControls(Worksheet3 sheet, XmlChunkReader reader)
		{
			IShapeContainer container = sheet.Events;
			ItemGroup group = sheet.Events.ControlsPart ?? new ItemGroup();
			// The group is attached before the empty check, so even a self-closing element leaves
			// an ItemGroup on the sheet.
			container.ControlsPart = group;
			List<RelationPair<ControlItem>> alternates = null;
			List<ControlItem> choiceControls = null;
			string requires = null;
			List<ControlItem> fallbackControls = null;
			if (reader.IsEmptyElement)
			{
				return;
			}
			int depth = reader.depth;
			while (reader.Read())
			{
				if (reader.depth <= depth)
				{
					break;
				}
				if (reader.nodeKind == TagPosition.End)
				{
					continue;
				}
				string part = reader.Value;
				if (part == "mc:Choice")
				{
					while (reader.ReadAttribute())
					{
						if (reader.AttributeName() == "Requires")
						{
							requires = reader.AttributeValue();
						}
					}
					if (reader.IsEmptyElement)
					{
						return;
					}
					int choiceDepth = reader.depth;
					while (reader.Read() && reader.depth > choiceDepth)
					{
						if (reader.nodeKind != TagPosition.End && reader.Value == "controls")
						{
							// A nested mc:AlternateContent inside these controls also lands in the
							// shared alternates list.
							ReadControlsContent(reader, ref alternates, ref choiceControls);
						}
					}
				}
				else if (part == "mc:Fallback")
				{
					if (reader.IsEmptyElement)
					{
						return;
					}
					int fallbackDepth = reader.depth;
					while (reader.Read() && reader.depth > fallbackDepth)
					{
						if (reader.nodeKind != TagPosition.End && reader.Value == "controls")
						{
							ReadControlsContent(reader, ref alternates, ref fallbackControls);
						}
					}
				}
			}
			// The Choice collection is always created, even when both lists are null; the Fallback
			// collection exists only when fallback controls were read.
			ItemCollection choice = new ItemCollection(alternates, choiceControls);
			ItemCollection fallback = (fallbackControls == null) ? null : new ItemCollection(alternates, fallbackControls);
			group.WrappedGroup = new RelationPair<ItemCollection>(requires, choice, fallback);
		}

		/// <summary>
		/// Removes comments that have no VML shape. GetCellMap returns shapes keyed by cell address
		/// text, and each comment's Range.ToString() is looked up there: comments at A1 and B2 with
		/// a map holding only "A1" leave just A1. The loop runs backwards so RemoveAt never shifts
		/// an index that has not been visited yet.
		/// </summary>
		private static void RemoveOrphanComments(ICommentCollection comments)
		{
			Dictionary<string, VmlShape> shapes = ((SheetCommentManager)comments).GetCellMap();
			for (int i = comments.Comments.Comments.Count - 1; i >= 0; i--)
			{
				if (!shapes.ContainsKey(comments.Comments.Comments[i].Range.ToString()))
				{
					comments.Comments.Comments.RemoveAt(i);
				}
			}
		}

		/// <summary>
		/// Same backward removal for threaded comments: any thread whose Address has no shape found
		/// by FindShape is removed.
		/// </summary>
		private static void RemoveOrphanThreadedComments(INoteCollection notes)
		{
			for (int i = notes.Threads.Threads.Count - 1; i >= 0; i--)
			{
				if (((SheetThreadedCommentManager)notes).FindShape(notes.Threads.Threads[i].Address) == null)
				{
					notes.Threads.Threads.RemoveAt(i);
				}
			}
		}

		/// <summary>
		/// Reads sheetPr attributes into SheetData, then its outlinePr, pageSetUpPr and tabColor
		/// children. filterMode is only applied when options.IsNone.
		/// </summary>
		private static void ReadSheetProperties(Worksheet3 sheet, XmlChunkReader reader, ImportOptions options)
		{
			while (reader.ReadAttribute())
			{
				switch (reader.AttributeName())
				{
					case "syncHorizontal":
						sheet.SheetData.SyncHorizontal = reader.AttributeAsBool();
						break;
					case "syncVertical":
						sheet.SheetData.SyncVertical = reader.AttributeAsBool();
						break;
					case "syncRef":
						sheet.SheetData.SyncRef = reader.AttributeValue();
						break;
					case "transitionEvaluation":
						sheet.SheetData.TransitionEvaluation = reader.AttributeAsBool();
						break;
					case "transitionEntry":
						sheet.SheetData.TransitionEntry = reader.AttributeAsBool();
						break;
					case "published":
						sheet.SheetData.Published = reader.AttributeAsBool();
						break;
					case "codeName":
						sheet.SheetData.CodeName = reader.AttributeValue();
						break;
					case "filterMode":
						if (options.IsNone)
						{
							sheet.SheetData.HasFilter = reader.AttributeAsBool();
						}
						break;
					case "enableFormatConditionsCalculation":
						sheet.SheetData.EnableConditionalCalculation = reader.AttributeAsBool();
						break;
				}
			}
			// A self-closing sheetPr has no children, so reading stops after its attributes.
			if (reader.IsEmptyElement)
			{
				return;
			}
			int depth = reader.depth;
			while (reader.Read())
			{
				if (reader.depth <= depth)
				{
					break;
				}
				if (reader.nodeKind == TagPosition.End)
				{
					continue;
				}
				if (reader.Value == "outlinePr")
				{
					while (reader.ReadAttribute())
					{
						switch (reader.AttributeName())
						{
							case "summaryBelow":
								sheet.SheetData.Headings.RowHeadings = reader.AttributeAsBool();
								break;
							case "summaryRight":
								sheet.SheetData.Headings.ColumnHeadings = reader.AttributeAsBool();
								break;
							case "applyStyles":
								sheet.SheetData.Headings.IsEnabled = reader.AttributeAsBool();
								break;
							case "showOutlineSymbols":
								sheet.SheetData.Headings.IsPrinted = reader.AttributeAsBool();
								break;
						}
					}
				}
				else if (reader.Value == "pageSetUpPr")
				{
					while (reader.ReadAttribute())
					{
						switch (reader.AttributeName())
						{
							case "autoPageBreaks":
								sheet.SheetData.PageSetupProperties.AutoPageBreaks = reader.AttributeAsBool();
								break;
							case "fitToPage":
								sheet.SheetData.PageSetupProperties.FitToPage = reader.AttributeAsBool();
								break;
						}
					}
				}
				else if (reader.Value == "tabColor")
				{
					// tabColor is decoded with ReadColor, and the result is stored in
					// SheetData.Layout.
					sheet.SheetData.Layout = ReadColor(reader);
				}
			}
		}

		/// <summary>
		/// For each tablePart, resolves the r:id through the relations map and passes a package
		/// path to TableXmlLoader. For the target "../tables/table1.xml", Replace gives
		/// "xl/tables/table1.xml", which is used as is. "/xl/tables/table1.xml" loses its leading
		/// slash, and "tables/table1.xml" gets "xl/" prepended. An id missing from relations makes
		/// the Dictionary indexer throw KeyNotFoundException.
		/// </summary>
		private static void ReadTableParts(Worksheet3 sheet, Dictionary<string, string> relations, XmlChunkReader reader, IPackageArchive archive, ImportOptions options)
		{
			int depth = reader.depth;
			while (reader.Read())
			{
				if (reader.depth <= depth)
				{
					break;
				}
				if (reader.nodeKind != TagPosition.End && reader.Value == "tablePart")
				{
					while (reader.ReadAttribute())
					{
						// Attributes are ignored when relations is null or empty, so tables are
						// not loaded without a relationship map.
						if (reader.AttributeName() == "r:id" && relations != null && relations.Count > 0)
						{
							string id = reader.AttributeValue();
							string path = relations[id];
							path = path.Replace("..", "xl");
							if (path.StartsWith("/", StringComparison.Ordinal))
							{
								path = path.Substring(1);
							}
							else if (!path.StartsWith("xl/", StringComparison.Ordinal))
							{
								path = "xl/" + path;
							}
							TableXmlLoader.ReadTablePart(path, sheet, archive, options);
						}
					}
				}
			}
		}

		/// <summary>
		/// Builds a PageSetup from the pageSetup attributes. Each call returns a new object, and
		/// the caller decides where it is stored (the sheet or a custom view).
		/// </summary>
		private static PageSetup ReadPageSetup(XmlChunkReader reader, Dictionary<string, string> relations, Dictionary<object, string> pageSetupRelations)
		{
			PageSetup pageSetup = new PageSetup();
			while (reader.ReadAttribute())
			{
				switch (reader.AttributeName())
				{
					case "paperSize":
						{
							int paperSize = reader.ParseIntValue();
							// A paperSize of 0 is stored as 1.
							if (paperSize == 0)
							{
								paperSize = 1;
							}
							pageSetup.paper = (PaperSize)paperSize;
							break;
						}
					case "scale":
						pageSetup.scale = reader.ParseIntValue();
						break;
					case "firstPageNumber":
						{
							// Read as Int64 so unsigned values above int.MaxValue can be folded
							// into int range: 4294967295 minus 4294967296 gives -1. Values up to
							// 2147483647 pass through unchanged.
							long firstPageNumber = Convert.ToInt64(reader.AttributeValue());
							if (firstPageNumber <= 2147483647L)
							{
								pageSetup.pagesWide = (int)firstPageNumber;
							}
							else
							{
								pageSetup.pagesWide = (int)(firstPageNumber - 4294967296L);
							}
							break;
						}
					case "fitToWidth":
						pageSetup.pagesTall = reader.ParseSignedInt();
						break;
					case "fitToHeight":
						pageSetup.copies = reader.ParseSignedInt();
						break;
					case "pageOrder":
						// Enum.TryParse sets the out field to the enum's default when the text
						// does not parse, so an unknown pageOrder overwrites printOrder with that
						// default.
						Enum.TryParse<PageOrder>(reader.AttributeValue(), true, out pageSetup.printOrder);
						break;
					case "orientation":
						{
							string orientation = reader.AttributeValue();
							// The text "default" (compared case-insensitively) maps to Portrait;
							// any other value is parsed case-insensitively as a PageOrientation2
							// name, and Enum.Parse throws if it matches none.
							if (string.Compare("default", orientation, StringComparison.OrdinalIgnoreCase) == 0)
							{
								pageSetup.orientation = PageOrientation2.Portrait;
							}
							else
							{
								pageSetup.orientation = (PageOrientation2)Enum.Parse(typeof(PageOrientation2), orientation, true);
							}
							break;
						}
					case "usePrinterDefaults":
						pageSetup.centered = reader.AttributeAsBool();
						break;
					case "blackAndWhite":
						pageSetup.draftQuality = reader.AttributeAsBool();
						break;
					case "draft":
						pageSetup.blackAndWhite = reader.AttributeAsBool();
						break;
					case "cellComments":
						pageSetup.commentsMode = (SpecialCellPlacement)Enum.Parse(typeof(SpecialCellPlacement), reader.AttributeValue(), true);
						break;
					case "useFirstPageNumber":
						pageSetup.printErrors = reader.AttributeAsBool();
						break;
					case "errors":
						pageSetup.errorMode = (ErrorDisplayMode)Enum.Parse(typeof(ErrorDisplayMode), reader.AttributeValue(), true);
						break;
					case "horizontalDpi":
						// DPI values pass through ToDpiResolution, which turns any unlisted number
						// into Dpi600.
						pageSetup.horizontalResolution = ToDpiResolution(reader.ParseSignedInt());
						break;
					case "verticalDpi":
						pageSetup.verticalResolution = ToDpiResolution(reader.ParseSignedInt());
						break;
					case "copies":
						pageSetup.startPage = reader.ParseIntValue();
						break;
					case "r:id":
						// Relation ids not found in relations are ignored. A found target has ".."
						// replaced by "xl" and is recorded against this PageSetup instance; since
						// every call creates a new PageSetup, the Add cannot hit a duplicate key.
						if (relations.TryGetValue(reader.AttributeValue(), out string target))
						{
							target = target.Replace("..", "xl");
							pageSetupRelations.Add(pageSetup, target);
						}
						break;
				}
			}
			return pageSetup;
		}

		/// <summary>
		/// Reads headerFooter flags, then the six header and footer text children, each passed
		/// through UnescapeText. Children with other names are ignored, and a self-closing element
		/// returns just the flags.
		/// </summary>
		private static HeaderFooterText ReadHeaderFooter(XmlChunkReader reader)
		{
			HeaderFooterText headerFooter = new HeaderFooterText();
			while (reader.ReadAttribute())
			{
				switch (reader.AttributeName())
				{
					case "differentOddEven":
						headerFooter.isDifferentFirst = reader.AttributeAsBool();
						break;
					case "differentFirst":
						headerFooter.isDifferentOddEven = reader.AttributeAsBool();
						break;
					case "scaleWithDoc":
						headerFooter.withDocument = reader.AttributeAsBool();
						break;
					case "alignWithMargins":
						headerFooter.alignWithMargins = reader.AttributeAsBool();
						break;
				}
			}
			if (!reader.IsEmptyElement)
			{
				int depth = reader.depth;
				while (reader.Read())
				{
					if (reader.depth <= depth)
					{
						break;
					}
					if (reader.nodeKind != TagPosition.End)
					{
						if (reader.Value == "oddHeader")
						{
							headerFooter.leftHeader = UnescapeText(reader.ReadText(false));
						}
						else if (reader.Value == "oddFooter")
						{
							headerFooter.centerHeader = UnescapeText(reader.ReadText(false));
						}
						else if (reader.Value == "evenHeader")
						{
							headerFooter.rightHeader = UnescapeText(reader.ReadText(false));
						}
						else if (reader.Value == "evenFooter")
						{
							headerFooter.leftFooter = UnescapeText(reader.ReadText(false));
						}
						else if (reader.Value == "firstHeader")
						{
							headerFooter.centerFooter = UnescapeText(reader.ReadText(false));
						}
						else if (reader.Value == "firstFooter")
						{
							headerFooter.rightFooter = UnescapeText(reader.ReadText(false));
						}
					}
				}
			}
			return headerFooter;
		}

		/// <summary>
		/// Returns a new list for every call; an empty element yields an empty list. Unlike col
		/// min/max in ReadColumns, the id, min and max values are stored as read, without
		/// subtracting one.
		/// </summary>
		private static List<PageBreak> ReadPageBreaks(XmlChunkReader reader)
		{
			List<PageBreak> breaks = new List<PageBreak>();
			if (!reader.IsEmptyElement)
			{
				int depth = reader.depth;
				while (reader.Read())
				{
					if (reader.depth <= depth)
					{
						break;
					}
					if (reader.nodeKind != TagPosition.End && reader.Value == "brk")
					{
						PageBreak pageBreak = new PageBreak();
						while (reader.ReadAttribute())
						{
							switch (reader.AttributeName())
							{
								case "id":
									pageBreak.Index = reader.ParseIntValue();
									break;
								case "min":
									pageBreak.FirstColumn = reader.ParseIntValue();
									break;
								case "max":
									pageBreak.LastColumn = reader.ParseIntValue();
									break;
								case "man":
									pageBreak.IsManual = reader.AttributeAsBool();
									break;
								case "pt":
									pageBreak.IsLocked = reader.AttributeAsBool();
									break;
							}
						}
						breaks.Add(pageBreak);
					}
				}
			}
			return breaks;
		}

		/// <summary>
		/// For each customPr, stores the bytes of the related binary part in sheet.imageData under
		/// its name. Attribute order does not matter because both values are collected before
		/// storing. A customPr whose part is missing from the archive, or that lacks a name, is
		/// skipped.
		/// </summary>
		private static void ReadCustomProperties(Dictionary<string, string> relations, Worksheet3 sheet, XmlChunkReader reader, IPackageArchive archive)
		{
			if (reader.IsEmptyElement)
			{
				return;
			}
			int depth = reader.depth;
			while (reader.Read())
			{
				if (reader.depth <= depth)
				{
					break;
				}
				if (reader.nodeKind == TagPosition.End || reader.Value != "customPr")
				{
					continue;
				}
				string name = null;
				byte[] data = null;
				while (reader.ReadAttribute())
				{
					switch (reader.AttributeName())
					{
						case "name":
							name = reader.AttributeValue();
							break;
						case "r:id":
							{
								// Relation targets have ".." replaced with "xl" to form the
								// archive path; an unknown id makes the Dictionary indexer throw
								// KeyNotFoundException.
								string path = relations[reader.AttributeValue()];
								path = path.Replace("..", "xl");
								IPackageEntry part = archive.OpenEntry(path);
								if (part != null)
								{
									using (Stream stream = part.OpenStream())
									{
										data = XmlHelper.ReadAllBytes(stream);
									}
								}
								break;
							}
					}
				}
				if (name != null && data != null)
				{
					sheet.imageData.Add(name, data);
				}
			}
		}

		/// <summary>
		/// Every cellWatch contributes its r attribute as raw text; the reference is not parsed
		/// into a range.
		/// </summary>
		private static NameList ReadCellWatches(XmlChunkReader reader)
		{
			NameList watches = new NameList();
			while (reader.ReadAttribute())
			{
				if (reader.AttributeName() == "dumy")
				{
					watches.IsEnabled = reader.AttributeAsBool();
				}
			}
			if (!reader.IsEmptyElement)
			{
				int depth = reader.depth;
				while (reader.Read())
				{
					if (reader.depth <= depth)
					{
						break;
					}
					if (reader.nodeKind != TagPosition.End && reader.Value == "cellWatch")
					{
						while (reader.ReadAttribute())
						{
							if (reader.AttributeName() == "r")
							{
								watches.Names.Add(reader.AttributeValue());
							}
						}
					}
				}
			}
			return watches;
		}

		/// <summary>
		/// Works in two phases: first each ignoredError is collected into a PrintOptions item
		/// holding sqref and the flags, then each item that has a sqref becomes a set of ranges
		/// tagged with the bitmask from GetIgnoredErrorType. Items without sqref are dropped.
		/// </summary>
		private static void ReadIgnoredErrors(XmlChunkReader reader, CellStoreSet<int> errors)
		{
			List<PrintOptions> items = new List<PrintOptions>();
			if (!reader.IsEmptyElement)
			{
				int depth = reader.depth;
				while (reader.Read())
				{
					if (reader.depth <= depth)
					{
						break;
					}
					if (reader.nodeKind != TagPosition.End && reader.Value == "ignoredError")
					{
						PrintOptions item = new PrintOptions();
						while (reader.ReadAttribute())
						{
							switch (reader.AttributeName())
							{
								case "sqref":
									item.Name = reader.AttributeValue();
									break;
								case "evalError":
									item.IncludeHeaders = reader.AttributeAsBool();
									break;
								case "twoDigitTextYear":
									item.IncludeFormulas = reader.AttributeAsBool();
									break;
								case "numberStoredAsText":
									item.IncludeStyles = reader.AttributeAsBool();
									break;
								case "formula":
									item.IncludeComments = reader.AttributeAsBool();
									break;
								case "formulaRange":
									item.IncludeData = reader.AttributeAsBool();
									break;
								case "unlockedFormula":
									item.IncludeBorders = reader.AttributeAsBool();
									break;
								case "emptyCellReference":
									item.IncludeFormats = reader.AttributeAsBool();
									break;
								case "listDataValidation":
									item.IncludeHiddenRows = reader.AttributeAsBool();
									break;
								case "calculatedColumn":
									item.IncludeMergedCells = reader.AttributeAsBool();
									break;
							}
						}
						items.Add(item);
					}
				}
			}
			foreach (PrintOptions item in items)
			{
				string reference = item.Name;
				if (reference != null)
				{
					List<CellRange4> ranges = new List<CellRange4>();
					// sqref lists ranges separated by single spaces: "A1:B2 D4" becomes two
					// CellRange4 values.
					string[] parts = reference.Split(new char[1] { ' ' });
					foreach (string part in parts)
					{
						ranges.Add(CellRange4.Parse(part));
					}
					errors.Cells.Add(ranges, (int)GetIgnoredErrorType(item));
				}
			}
		}

		/// <summary>
		/// Packs the item's flags into one IgnoredErrorType value, one bit per flag from 1 up to
		/// 256. Traced through ReadIgnoredErrors, an ignoredError with formula="1" and
		/// numberStoredAsText="1" sets IncludeComments (2) and IncludeStyles (128), which gives
		/// 130.
		/// </summary>
		private static IgnoredErrorType GetIgnoredErrorType(PrintOptions item)
		{
			return (IgnoredErrorType)(0 | (item.IncludeMergedCells ? 1 : 0) | (item.IncludeComments ? 2 : 0) | (item.IncludeData ? 4 : 0) | (item.IncludeFormulas ? 8 : 0) | (item.IncludeFormats ? 16 : 0) | (item.IncludeHiddenRows ? 32 : 0) | (item.IncludeHeaders ? 64 : 0) | (item.IncludeStyles ? 128 : 0) | (item.IncludeBorders ? 256 : 0));
		}

		/// <summary>
		/// Reads three levels: cellSmartTags (cell reference in r), cellSmartTag (type and flags)
		/// and cellSmartTagPr (key/value pairs). Pairs missing either key or val are dropped. Each
		/// group is added to Shapes3 even when it contains no tags.
		/// </summary>
		private static void ReadSmartTags(Worksheet3 sheet, XmlChunkReader reader)
		{
			if (reader.IsEmptyElement)
			{
				return;
			}
			int depth = reader.depth;
			while (reader.Read())
			{
				if (reader.depth <= depth)
				{
					break;
				}
				if (reader.nodeKind == TagPosition.End || reader.Value != "cellSmartTags")
				{
					continue;
				}
				DataGroup group = new DataGroup();
				while (reader.ReadAttribute())
				{
					if (reader.AttributeName() == "r")
					{
						group.Name = reader.AttributeValue();
					}
				}
				if (!reader.IsEmptyElement)
				{
					int groupDepth = reader.depth;
					while (reader.Read())
					{
						if (reader.depth <= groupDepth)
						{
							break;
						}
						if (reader.nodeKind == TagPosition.End || reader.Value != "cellSmartTag")
						{
							continue;
						}
						DataItem item = new DataItem();
						while (reader.ReadAttribute())
						{
							switch (reader.AttributeName())
							{
								case "type":
									item.Index = reader.ParseIntValue();
									break;
								case "deleted":
									item.IsVisible = reader.AttributeAsBool();
									break;
								case "xmlBased":
									item.IsLocked = reader.AttributeAsBool();
									break;
							}
						}
						if (!reader.IsEmptyElement)
						{
							int itemDepth = reader.depth;
							while (reader.Read())
							{
								if (reader.depth <= itemDepth)
								{
									break;
								}
								if (reader.nodeKind == TagPosition.End || reader.Value != "cellSmartTagPr")
								{
									continue;
								}
								string key = null;
								string value = null;
								while (reader.ReadAttribute())
								{
									switch (reader.AttributeName())
									{
										case "key":
											key = reader.AttributeValue();
											break;
										case "val":
											value = reader.AttributeValue();
											break;
									}
								}
								if (key != null && value != null)
								{
									item.Properties.Add(key, value);
								}
							}
						}
						group.Items.Add(item);
					}
				}
				sheet.Shapes3.Add(group);
			}
		}

		/// <summary>
		/// Each webPublishItem becomes a CellInfo2 that is added to sheet.shapes2. sourceType is
		/// parsed case-insensitively into DefinedNameKind, and Enum.Parse throws on an unknown
		/// name.
		/// </summary>
		private static void ReadWebPublishItems(Worksheet3 sheet, XmlChunkReader reader)
		{
			if (reader.IsEmptyElement)
			{
				return;
			}
			int depth = reader.depth;
			while (reader.Read())
			{
				if (reader.depth <= depth)
				{
					break;
				}
				if (reader.nodeKind == TagPosition.End || reader.Value != "webPublishItem")
				{
					continue;
				}
				CellInfo2 item = new CellInfo2();
				while (reader.ReadAttribute())
				{
					switch (reader.AttributeName())
					{
						case "id":
							item.Row = reader.ParseIntValue();
							break;
						case "divId":
							item.Text = reader.AttributeValue();
							break;
						case "sourceType":
							item.Format = (DefinedNameKind)Enum.Parse(typeof(DefinedNameKind), reader.AttributeValue(), true);
							break;
						case "sourceRef":
							item.FontName = reader.AttributeValue();
							break;
						case "sourceObject":
							item.Address = reader.AttributeValue();
							break;
						case "destinationFile":
							item.Formula = reader.AttributeValue();
							break;
						case "title":
							item.Comment = reader.AttributeValue();
							break;
						case "autoRepublish":
							item.IsHidden = reader.AttributeAsBool();
							break;
					}
				}
				sheet.shapes2.Add(item);
			}
		}

		/// <summary>
		/// Loads the background image bytes from the part named by r:id, and takes the image format
		/// from the file extension of the resolved path. If the archive has no such entry,
		/// BackgroundPicture is left unchanged. A later r:id would replace an earlier picture.
		/// </summary>
		private static void ReadBackgroundPicture(Dictionary<string, string> relations, Worksheet3 sheet, XmlChunkReader reader, IPackageArchive archive)
		{
			while (reader.ReadAttribute())
			{
				if (reader.AttributeName() == "r:id")
				{
					string path = relations[reader.AttributeValue()];
					path = path.Replace("..", "xl");
					IPackageEntry part = archive.OpenEntry(path);
					if (part != null)
					{
						using (Stream stream = part.OpenStream())
						{
							sheet.BackgroundPicture = new ShapeInfo();
							sheet.BackgroundPicture.Geometry = new GrapeCity.Documents.Excel.Drawing.OOModels.ImageData
							{
								Bytes = XmlHelper.ReadAllBytes(stream)
							};
							string extension = Path.GetExtension(path);
							sheet.BackgroundPicture.Geometry.Format = ChartXmlReader.GetImageFormat(extension);
						}
					}
				}
			}
		}

		/// <summary>
		/// Sets the sheet's row and column counts from the dimension ref. Each count is the larger
		/// of the two corner indices plus one, so for indices rows 0 and 9 and columns 0 and 2 the
		/// counts are 10 and 3. Reversed corners give the same result. A single-cell ref uses that
		/// cell's indices plus one.
		/// </summary>
		private static void ReadDimension(Worksheet3 sheet, XmlChunkReader reader)
		{
			while (reader.ReadAttribute())
			{
				if (reader.AttributeName() == "ref")
				{
					string[] parts = reader.AttributeValue().Split(new char[1] { ':' });
					if (parts.Length == 2)
					{
						int firstRow = CellAddressing.GetRowIndex(parts[0]);
						int lastRow = CellAddressing.GetRowIndex(parts[1]);
						int firstColumn = CellAddressing.GetColumnIndex(parts[0]);
						int lastColumn = CellAddressing.GetColumnIndex(parts[1]);
						int rowCount = Math.Max(firstRow, lastRow) + 1;
						int columnCount = Math.Max(firstColumn, lastColumn) + 1;
						sheet.Calculator.ColumnCount = columnCount;
						sheet.Calculator.RowCount = rowCount;
					}
					else
					{
						int row = CellAddressing.GetRowIndex(parts[0]);
						int column = CellAddressing.GetColumnIndex(parts[0]);
						int rowCount = row + 1;
						int columnCount = column + 1;
						sheet.Calculator.ColumnCount = columnCount;
						sheet.Calculator.RowCount = rowCount;
					}
					// Only the first ref attribute is used.
					break;
				}
			}
			// Runs even when no ref was found, using whatever column count the sheet already had.
			sheet.CellValues.SetRowOffset(sheet.Calculator.ColumnCount);
		}

		private static void ReadSheetProtection(Worksheet3 sheet, XmlChunkReader reader)
		{
			// Defaults applied before the attributes so that the attributes can override them;
			// chart sheets get a different default than worksheets.
			if (!sheet.IsChartSheet)
			{
				sheet.Protection.AllowSelectUnlockedCells = true;
				sheet.Protection.AllowFormatCells = true;
			}
			else
			{
				sheet.Protection.PasswordHashed = true;
			}
			while (reader.ReadAttribute())
			{
				switch (reader.AttributeName())
				{
					case "algorithmName":
						sheet.Protection.HashAlgorithm = reader.AttributeValue();
						break;
					case "formatColumns":
						// The file's attributes mark actions as protected, so the boolean is
						// negated before it is stored in an Allow property: a value of "1" stores
						// false.
						sheet.Protection.AllowFormatRows = !reader.AttributeAsBool();
						break;
					case "insertColumns":
						sheet.Protection.AllowInsertRows = !reader.AttributeAsBool();
						break;
					case "deleteColumns":
						sheet.Protection.AllowDeleteRows = !reader.AttributeAsBool();
						break;
					case "hashValue":
						sheet.Protection.PasswordHash = reader.AttributeValue();
						// A hash value or a legacy password both switch UsePasswordHash on.
						sheet.Protection.UsePasswordHash = true;
						break;
					case "saltValue":
						sheet.Protection.Salt = reader.AttributeValue();
						break;
					case "spinCount":
						// A spinCount that cannot be parsed is logged with the sheet name and
						// Scale and then ignored, leaving Iterations unchanged so the rest of the
						// protection still loads.
						try
						{
							sheet.Protection.Iterations = reader.ParseIntValue();
						}
						catch
						{
							Logger.LogWarning("Read error in " + sheet.Name + "(" + sheet.Scale.ToString() + ") at spinCount");
						}
						break;
					case "scenarios":
						sheet.Protection.AllowFormatCells = !reader.AttributeAsBool();
						break;
					case "formatCells":
						sheet.Protection.AllowFormatColumns = !reader.AttributeAsBool();
						break;
					case "pivotTables":
						sheet.Protection.AllowEditObjects = !reader.AttributeAsBool();
						break;
					case "formatRows":
						sheet.Protection.AllowInsertColumns = !reader.AttributeAsBool();
						break;
					case "insertRows":
						sheet.Protection.AllowInsertHyperlinks = !reader.AttributeAsBool();
						break;
					case "deleteRows":
						sheet.Protection.AllowSort = !reader.AttributeAsBool();
						break;
					case "autoFilter":
						sheet.Protection.AllowPivotTables = !reader.AttributeAsBool();
						break;
					case "password":
						sheet.Protection.Password = reader.AttributeValue();
						sheet.Protection.UsePasswordHash = true;
						break;
					case "sheet":
						sheet.Protection.AllowSelectLockedCells = reader.AttributeAsBool();
						// The sheet attribute sets both values, so PasswordHashed ends up matching
						// AllowSelectLockedCells, including the default chart sheets received
						// above.
						sheet.Protection.PasswordHashed = sheet.Protection.AllowSelectLockedCells;
						break;
					case "objects":
						sheet.Protection.AllowSelectUnlockedCells = !reader.AttributeAsBool();
						break;
					case "insertHyperlinks":
						sheet.Protection.AllowDeleteColumns = !reader.AttributeAsBool();
						break;
					case "selectLockedCells":
						sheet.Protection.LockCells = !reader.AttributeAsBool();
						break;
					case "sort":
						sheet.Protection.AllowFilter = !reader.AttributeAsBool();
						break;
					case "selectUnlockedCells":
						sheet.Protection.LockWindows = !reader.AttributeAsBool();
						break;
				}
			}
		}

		/// <summary>
		/// Each protectedRange becomes a FilterItem3 added to sheet.ConditionalFormats.Items, with
		/// its sqref split on spaces by RangeList.Parse. A "dumy" element sets HasFilter from
		/// IsZeroText. There is no empty-element check, so the loop relies on the next node's depth
		/// to stop.
		/// </summary>
		private static void ReadProtectedRanges(Worksheet3 sheet, XmlChunkReader reader)
		{
			int depth = reader.depth;
			while (reader.Read())
			{
				if (reader.depth <= depth)
				{
					break;
				}
				if (reader.NodeType == XmlNodeType.Element)
				{
					if (reader.Value == "protectedRange")
					{
						FilterItem3 range = new FilterItem3();
						while (reader.ReadAttribute())
						{
							switch (reader.AttributeName())
							{
								case "password":
									range.Key = reader.AttributeValue();
									break;
								case "sqref":
									range.Source = RangeList.Parse(reader.AttributeValue(), RangeSeparator.Space);
									break;
								case "name":
									range.Value = reader.AttributeValue();
									break;
								case "securityDescriptor":
									range.Description = reader.AttributeValue();
									break;
							}
						}
						sheet.ConditionalFormats.Items.Add(range);
					}
					else if (reader.Value == "dumy")
					{
						sheet.ConditionalFormats.HasFilter = reader.IsZeroText();
					}
				}
			}
		}

		/// <summary>
		/// Replaces the sheet's views with those in the file: the existing list is cleared first,
		/// and each sheetView is appended after its children are read. A pivotSelection is built
		/// only when options.HasPivotTable; otherwise it is passed over and its children, which
		/// match none of the names checked, are read past.
		/// </summary>
		private static void ReadSheetViews(Worksheet3 sheet, XmlChunkReader reader, ImportOptions options)
		{
			sheet.ColumnStore.Views.Clear();
			int depth = reader.depth;
			while (reader.Read())
			{
				if (reader.depth <= depth)
				{
					break;
				}
				if (reader.NodeType != XmlNodeType.Element || reader.Value != "sheetView")
				{
					continue;
				}
				SheetView2 view = new SheetView2(sheet);
				while (reader.ReadAttribute())
				{
					switch (reader.AttributeName())
					{
						case "windowProtection":
							view.ShowGridlines = reader.AttributeAsBool();
							break;
						case "showFormulas":
							view.ShowHeaders = reader.AttributeAsBool();
							break;
						case "showGridLines":
							view.ShowHeadings = reader.AttributeAsBool();
							break;
						case "showRowColHeaders":
							view.AllowSelection = reader.AttributeAsBool();
							break;
						case "showZeros":
							view.ShowFormulas = reader.AttributeAsBool();
							break;
						case "rightToLeft":
							view.IsRightToLeft = reader.AttributeAsBool();
							break;
						case "tabSelected":
							view.IsSelected = reader.AttributeAsBool();
							break;
						case "showRuler":
							view.ShowGrid = reader.AttributeAsBool();
							break;
						case "showOutlineSymbols":
							view.ShowComments = reader.AttributeAsBool();
							break;
						case "defaultGridColor":
							view.ShowObjects = reader.AttributeAsBool();
							break;
						case "showWhiteSpace":
							view.ShowBorders = reader.AttributeAsBool();
							break;
						case "view":
							// Enum.Parse ignores case; an unknown view name throws.
							view.SetModeRaw((ViewMode)Enum.Parse(typeof(ViewMode), reader.AttributeValue(), true));
							break;
						case "topLeftCell":
							{
								string topLeft = reader.AttributeValue();
								view.Margins = new IntPair
								{
									First = CellAddressing.GetRowIndex(topLeft),
									Second = CellAddressing.GetColumnIndex(topLeft)
								};
								break;
							}
						case "colorId":
							view.DefaultRowHeight = reader.ParseIntValue();
							break;
						case "zoomScale":
							try
							{
								// An ArgumentException from SetZoomRaw is swallowed, leaving the
								// previous zoom, so an out-of-range zoomScale does not stop the
								// import.
								view.SetZoomRaw(reader.ParseIntValue());
							}
							catch (ArgumentException)
							{
							}
							break;
						case "zoomScaleNormal":
							view.NormalZoom = reader.ParseIntValue();
							// Any zoomScaleNormal attribute also clears IsGridVisible, whatever
							// its value.
							view.IsGridVisible = false;
							break;
						case "zoomScaleSheetLayoutView":
							view.PageBreakZoom = reader.ParseIntValue();
							break;
						case "zoomScalePageLayoutView":
							view.PageLayoutZoom = reader.ParseIntValue();
							break;
						case "workbookViewId":
							view.FrozenColumns = reader.ParseIntValue();
							break;
					}
				}
				// Children are read only when sheetView has a separate start tag; a self-closing
				// view keeps just its attributes.
				if (reader.nodeKind == TagPosition.Start)
				{
					int viewDepth = reader.depth;
					while (reader.Read())
					{
						if (reader.depth <= viewDepth)
						{
							break;
						}
						if (reader.NodeType != XmlNodeType.Element)
						{
							continue;
						}
						string name = reader.Value;
						if (name == "pane")
						{
							view.PaneState = ReadPane(reader);
						}
						else if (name == "selection")
						{
							view.Selections.Add(ReadSelection(reader));
						}
						else if (name == "pivotSelection")
						{
							if (!options.HasPivotTable)
							{
								continue;
							}
							ItemFilter pivotSelection = new ItemFilter();
							while (reader.ReadAttribute())
							{
								switch (reader.AttributeName())
								{
									case "pane":
										pivotSelection.Origin = (PaneRegion)Enum.Parse(typeof(PaneRegion), reader.AttributeValue(), true);
										break;
									case "showHeader":
										pivotSelection.IsEnabled = reader.AttributeAsBool();
										break;
									case "label":
										pivotSelection.IsTop = reader.AttributeAsBool();
										break;
									case "data":
										pivotSelection.IsBottom = reader.AttributeAsBool();
										break;
									case "extendable":
										pivotSelection.IsPercent = reader.AttributeAsBool();
										break;
									case "count":
										pivotSelection.Rank = reader.ParseIntValue();
										break;
									case "axis":
										pivotSelection.Kind = (PivotFieldAxis)Enum.Parse(typeof(PivotFieldAxis), reader.AttributeValue(), true);
										break;
									case "dimension":
										pivotSelection.Start = reader.ParseIntValue();
										break;
									case "start":
										pivotSelection.End = reader.ParseIntValue();
										break;
									case "min":
										pivotSelection.StepCount = reader.ParseIntValue();
										break;
									case "max":
										pivotSelection.MinValue = reader.ParseIntValue();
										break;
									case "activeRow":
										pivotSelection.MaxValue = reader.ParseIntValue();
										break;
									case "activeCol":
										pivotSelection.Count = reader.ParseIntValue();
										break;
									case "previousRow":
										pivotSelection.FirstIndex = reader.ParseIntValue();
										break;
									case "previousCol":
										pivotSelection.LastIndex = reader.ParseIntValue();
										break;
									case "click":
										pivotSelection.Offset = reader.ParseIntValue();
										break;
									case "r:id":
										pivotSelection.Text = reader.AttributeValue();
										break;
								}
							}
							// pivotArea is looked for only inside a non-empty pivotSelection; the
							// last one found becomes the Criteria.
							if (reader.nodeKind == TagPosition.Start)
							{
								int selectionDepth = reader.depth;
								while (reader.Read())
								{
									if (reader.depth <= selectionDepth)
									{
										break;
									}
									if (reader.NodeType == XmlNodeType.Element && reader.Value == "pivotArea")
									{
										pivotSelection.Criteria = ReadPivotArea(reader);
									}
								}
							}
							view.Filters.Add(pivotSelection);
						}
					}
				}
				// A view with a pane but no selection for the top-left pane gets one added. It has
				// its active cell at row 0, column 0 and a 1x1 range there. For example, a frozen
				// pane whose only selection belongs to the bottom-right pane ends up with two
				// selections.
				bool hasTopLeft = false;
				foreach (SheetSelection selection in view.Selections)
				{
					if (selection.Corner == PaneRegion.TopLeft)
					{
						hasTopLeft = true;
						break;
					}
				}
				if (!hasTopLeft && view.PaneState != null)
				{
					SheetSelection topLeftSelection = new SheetSelection();
					topLeftSelection.Corner = PaneRegion.TopLeft;
					topLeftSelection.Region = new IntPair
					{
						First = 0,
						Second = 0
					};
					topLeftSelection.Cells = new List<CellRange4>
					{
						new CellRange4(topLeftSelection.Region.First, topLeftSelection.Region.Second, 1, 1)
					};
					view.Selections.Add(topLeftSelection);
				}
				sheet.ColumnStore.Views.Add(view);
			}
		}

		/// <summary>
		/// xSplit and ySplit are parsed as doubles and cast to int, which truncates toward zero:
		/// "2.5" becomes 2. activePane and state are parsed case-insensitively, and an unknown name
		/// throws.
		/// </summary>
		private static FrozenPane ReadPane(XmlChunkReader reader)
		{
			FrozenPane pane = new FrozenPane();
			while (reader.ReadAttribute())
			{
				switch (reader.AttributeName())
				{
					case "xSplit":
						pane.RowOffset = (int)reader.ParseDoubleValue();
						break;
					case "ySplit":
						pane.ColumnOffset = (int)reader.ParseDoubleValue();
						break;
					case "topLeftCell":
						{
							string topLeft = reader.AttributeValue();
							pane.Anchor = new IntPair
							{
								First = CellAddressing.GetRowIndex(topLeft),
								Second = CellAddressing.GetColumnIndex(topLeft)
							};
							break;
						}
					case "activePane":
						pane.Corner = (PaneRegion)Enum.Parse(typeof(PaneRegion), reader.AttributeValue(), true);
						break;
					case "state":
						pane.State = (PaneState)Enum.Parse(typeof(PaneState), reader.AttributeValue(), true);
						break;
				}
			}
			return pane;
		}

		/// <summary>
		/// sqref is split on single spaces, and each part is parsed as one range: "A1 C3:D4" gives
		/// two ranges. activeCell supplies the row and column of Region.
		/// </summary>
		private static SheetSelection ReadSelection(XmlChunkReader reader)
		{
			SheetSelection selection = new SheetSelection();
			while (reader.ReadAttribute())
			{
				switch (reader.AttributeName())
				{
					case "pane":
						selection.Corner = (PaneRegion)Enum.Parse(typeof(PaneRegion), reader.AttributeValue(), true);
						break;
					case "activeCell":
						{
							string activeCell = reader.AttributeValue();
							selection.Region = new IntPair
							{
								First = CellAddressing.GetRowIndex(activeCell),
								Second = CellAddressing.GetColumnIndex(activeCell)
							};
							break;
						}
					case "activeCellId":
						selection.Index = reader.ParseSignedInt();
						break;
					case "sqref":
						{
							string reference = reader.AttributeValue();
							List<CellRange4> ranges = new List<CellRange4>();
							string[] parts = reference.Split(new char[1] { ' ' });
							foreach (string part in parts)
							{
								ranges.Add(CellRange4.Parse(part));
							}
							selection.Cells = ranges;
							break;
						}
				}
			}
			return selection;
		}

		/// <summary>
		/// Reads the pivotArea attributes, then every reference child together with its list of x/v
		/// integers. The extra depth test after each reference stops the loop when the reference
		/// reading has already reached a node at or above the pivotArea's depth.
		/// </summary>
		private static FilterSettings ReadPivotArea(XmlChunkReader reader)
		{
			FilterSettings area = new FilterSettings();
			while (reader.ReadAttribute())
			{
				switch (reader.AttributeName())
				{
					case "axis":
						area.Kind = (PivotFieldAxis)Enum.Parse(typeof(PivotFieldAxis), reader.AttributeValue(), true);
						break;
					case "cacheIndex":
						area.IsSubtotal = reader.AttributeAsBool();
						break;
					case "collapsedLevelsAreSubtotals":
						area.IsRepeated = reader.AttributeAsBool();
						break;
					case "dataOnly":
						area.IsEnabled = reader.AttributeAsBool();
						break;
					case "field":
						area.Depth = reader.ParseIntValue();
						break;
					case "fieldPosition":
						area.Index = reader.ParseIntValue();
						break;
					case "grandCol":
						area.IsTotal = reader.AttributeAsBool();
						break;
					case "grandRow":
						area.IsCollapsed = reader.AttributeAsBool();
						break;
					case "labelOnly":
						area.IsHidden = reader.AttributeAsBool();
						break;
					case "offset":
						area.Caption = reader.AttributeValue();
						break;
					case "outline":
						area.IsAutoSize = reader.AttributeAsBool();
						break;
					case "type":
						area.Mode = (PivotViewMode)Enum.Parse(typeof(PivotViewMode), reader.AttributeValue(), true);
						break;
				}
			}
			if (reader.nodeKind == TagPosition.Start)
			{
				int depth = reader.depth;
				while (reader.Read())
				{
					if (reader.depth <= depth)
					{
						break;
					}
					if (reader.NodeType == XmlNodeType.Element && reader.Value.Equals("reference"))
					{
						FilterItem item = new FilterItem();
						while (reader.ReadAttribute())
						{
							switch (reader.AttributeName())
							{
								case "avgSubtotal":
									item.IsExcluded = reader.AttributeAsBool();
									break;
								case "byPosition":
									item.IsTop = reader.AttributeAsBool();
									break;
								case "countASubtotal":
									item.IsBottom = reader.AttributeAsBool();
									break;
								case "countSubtotal":
									item.IsFirst = reader.AttributeAsBool();
									break;
								case "defaultSubtotal":
									item.IsLast = reader.AttributeAsBool();
									break;
								case "field":
									// Parsed as uint and cast to int, which wraps in an unchecked
									// context: "4294967295" becomes -1.
									item.Position = (int)uint.Parse(reader.AttributeValue());
									break;
								case "maxSubtotal":
									item.IsNullable = reader.AttributeAsBool();
									break;
								case "minSubtotal":
									item.IsEmpty = reader.AttributeAsBool();
									break;
								case "productSubtotal":
									item.IsSelected = reader.AttributeAsBool();
									break;
								case "relative":
									item.IsRange = reader.AttributeAsBool();
									break;
								case "selected":
									item.IsVisible = reader.AttributeAsBool();
									break;
								case "stdDevPSubtotal":
									item.IsLocked = reader.AttributeAsBool();
									break;
								case "stdDevSubtotal":
									item.IsDefault = reader.AttributeAsBool();
									break;
								case "sumSubtotal":
									item.IsFixed = reader.AttributeAsBool();
									break;
								case "varPSubtotal":
									item.IsGrouped = reader.AttributeAsBool();
									break;
								case "varSubtotal":
									item.IsExpanded = reader.AttributeAsBool();
									break;
							}
						}
						if (reader.nodeKind == TagPosition.Start)
						{
							int referenceDepth = reader.depth;
							while (reader.Read())
							{
								if (reader.depth <= referenceDepth)
								{
									break;
								}
								if (reader.NodeType != XmlNodeType.Element || reader.Value != "x")
								{
									continue;
								}
								while (reader.ReadAttribute())
								{
									if (reader.AttributeName() == "v")
									{
										item.Values.Add(reader.ParseIntValue());
									}
								}
							}
						}
						area.Items.Add(item);
					}
					if (reader.depth <= depth)
					{
						break;
					}
				}
			}
			return area;
		}

		/// <summary>
		/// Turns each col element into column runs. min and max are 1-based, so min=2 max=4 becomes
		/// columns 1 to 3 with count 3. first is clamped to 0 and last to MaxColumnIndex, and a
		/// range with last before first is skipped. After all cols, collapsed markers outside the
		/// outlined span are removed.
		/// </summary>
		private static void ReadColumns(Worksheet3 sheet, XmlChunkReader reader, ImportOptions options)
		{
			int depth = reader.depth;
			while (reader.Read())
			{
				if (reader.depth <= depth)
				{
					break;
				}
				if (reader.NodeType != XmlNodeType.Element || reader.Value != "col")
				{
					continue;
				}
				int first = 0;
				int last = 0;
				double width = 0.0;
				bool hidden = false;
				bool bestFit = false;
				// -1 means no style; a style of 0 is not applied either (see the style > 0 test
				// below).
				int style = -1;
				int outlineLevel = 0;
				bool collapsed = false;
				while (reader.ReadAttribute())
				{
					switch (reader.AttributeName())
					{
						case "min":
							first = reader.ParseIntValue() - 1;
							break;
						case "max":
							last = reader.ParseIntValue() - 1;
							break;
						case "width":
							width = reader.ParseDoubleValue();
							break;
						case "bestFit":
							bestFit = reader.AttributeAsBool();
							break;
						case "hidden":
							hidden = reader.AttributeAsBool();
							break;
						case "style":
							if (options.HasStyle)
							{
								style = reader.ParseIntValue();
							}
							break;
						case "customWidth":
							reader.AttributeAsBool();
							break;
						case "outlineLevel":
							outlineLevel = reader.ParseIntValue();
							break;
						case "collapsed":
							collapsed = reader.AttributeAsBool();
							break;
					}
				}
				if (first < 0)
				{
					first = 0;
				}
				if (last > MaxColumnIndex)
				{
					last = MaxColumnIndex;
				}
				if (last < first)
				{
					continue;
				}
				int count = last - first + 1;
				if (width != 0.0)
				{
					RangeMap<double> widths = sheet.ColumnAxis2.SizeRuns;
					// Appends when the new range starts after the last width run; otherwise
					// AssignAt overwrites the overlap. With a last run covering columns 0 to 4
					// (End 5), first=5 passes End - 1 < first and is appended, while first=3 goes
					// to AssignAt.
					if (widths.Count == 0 || widths[widths.Count - 1].End - 1 < first)
					{
						widths.AddRange(first, count, width, false);
					}
					else
					{
						widths.AssignAt(first, count, width);
					}
				}
				// width keeps its 0.0 default when the attribute is absent, so a col without width
				// is also recorded as hidden.
				if (hidden || width == 0.0)
				{
					RangeSet hiddenColumns = sheet.ColumnAxis2.HiddenRuns;
					// Hidden runs compare End < first instead of End - 1, so a range that starts
					// exactly at the last run's End goes through InsertMerge.
					if (hiddenColumns.Count == 0 || hiddenColumns[hiddenColumns.Count - 1].End < first)
					{
						hiddenColumns.Add(first, count, true);
					}
					else
					{
						hiddenColumns.InsertMerge(first, count);
					}
				}
				if (outlineLevel > 0)
				{
					RangeMap<int> levels = sheet.ColumnAxis2.GroupLevels;
					if (levels.Count == 0 || levels[levels.Count - 1].End - 1 < first)
					{
						levels.AddRange(first, count, outlineLevel, true);
					}
					else
					{
						levels.AssignAt(first, count, outlineLevel);
					}
				}
				if (bestFit)
				{
					sheet.ColumnAxis2.FontRuns.InsertMerge(first, count);
				}
				if (collapsed)
				{
					// Each column in a collapsed range is added to the summary set one by one.
					for (int column = first; column <= last; column++)
					{
						sheet.ColumnAxis2.SummaryIndexSet.Add(column);
					}
				}
				if (style > 0 && options.HasStyle)
				{
					sheet.CellValues.SetRowRange(first, style, count);
				}
			}
			// Without any outline levels, collapsed markers are meaningless, so the set is
			// emptied.
			if (sheet.ColumnAxis2.GroupLevels.Count == 0)
			{
				sheet.ColumnAxis2.SummaryIndexSet.Clear();
				return;
			}
			RangeMap<int> outline = sheet.ColumnAxis2.GroupLevels;
			// RangeMap runs end before End, as the End - 1 test above shows. Keeping columns up to
			// End therefore retains a marker on the column just after the last group: with levels
			// on columns 2 to 5 (End 6), markers on 2 to 6 stay and one on 8 is removed.
			int startColumn = outline[0].Start;
			int endColumn = outline[outline.Count - 1].End;
			sheet.ColumnAxis2.SummaryIndexSet.RemoveWhere(column => column < startColumn || column > endColumn);
		}

		/// <summary>
		/// Only refs with two corners are used; a single-cell ref is skipped. Corners are
		/// normalised with Min and Max, so "C3:A1" yields the same range as "A1:C3". Rows 0 to 2
		/// give Row 0 and RowCount 3.
		/// </summary>
		private static void ReadMergeCells(Worksheet3 sheet, XmlChunkReader reader)
		{
			int depth = reader.depth;
			while (reader.Read())
			{
				if (reader.depth <= depth)
				{
					break;
				}
				if (reader.NodeType == XmlNodeType.Element && reader.Value == "mergeCell")
				{
					while (reader.ReadAttribute())
					{
						if (reader.AttributeName() == "ref")
						{
							string[] parts = reader.AttributeValue().Split(new char[1] { ':' });
							if (parts.Length != 2)
							{
								break;
							}
							int firstRow = CellAddressing.GetRowIndex(parts[0]);
							int lastRow = CellAddressing.GetRowIndex(parts[1]);
							int firstColumn = CellAddressing.GetColumnIndex(parts[0]);
							int lastColumn = CellAddressing.GetColumnIndex(parts[1]);
							CellRange4 range = default(CellRange4);
							range.Row = Math.Min(firstRow, lastRow);
							range.Column = Math.Min(firstColumn, lastColumn);
							range.RowCount = Math.Max(firstRow, lastRow) - range.Row + 1;
							range.ColumnCount = Math.Max(firstColumn, lastColumn) - range.Column + 1;
							sheet.AddMerge(range);
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Decodes the sheetData rows and cells in three nested do/while loops for rows, cells and
		/// cell children. Each loop calls SkipToNextNode and exits when depth returns to its
		/// parent's level. A continue inside a do/while jumps to the loop's condition. Attribute
		/// and type names are recognised from their length and a few characters in reader.buffer
		/// rather than by building strings.
		/// </summary>
		internal static void ReadSheetData(Worksheet3 sheet, WorkbookDocument workbook, XmlChunkReader reader, ImportOptions options)
		{
			if (reader.nodeKind == TagPosition.StartEnd)
			{
				return;
			}
			// Formula state that lasts across a cell's children: -1 means no shared or array
			// formula, a value of 0 or more is the shared index from si, and -2 marks an array
			// formula. formula holds the pending text and formulaRange its ref. Both are reset
			// whenever a cell's formula is stored.
			int sharedIndex = -1;
			string formula = null;
			CellRange4 formulaRange = default(CellRange4);
			// Collects every row not flagged hidden; it is only used when zeroHeight hides all
			// other rows.
			RangeSet visibleRows = new RangeSet();
			int sheetDataDepth = reader.depth;
			// Starts at -1 and is incremented for each row, so a row without r gets the previous
			// row's index plus one.
			int row = -1;
			int column = -1;
			do
			{
				// Reset for each row, so a cell without r in a new row gets column 0.
				column = -1;
				row++;
				reader.SkipToNextNode();
				if (reader.depth <= sheetDataDepth)
				{
					break;
				}
				double height = -1.0;
				bool customHeight = false;
				bool customFormat = false;
				bool hasDyDescent = false;
				bool thickBottom = false;
				bool thickTop = false;
				int outlineLevel = 0;
				bool hidden = false;
				bool collapsed = false;
				int rowStyle = 0;
				while (reader.ReadAttribute())
				{
					// Row attributes are identified by name length plus selected characters.
					// Length 1 gives r and s, length 2 starting with 'h' is ht, length 6 'h'..'n'
					// is hidden, length 8 't'..'t' or 't'..'p' are thickBot and thickTop, length 9
					// 'c'..'d' is collapsed, length 12 is customHeight, customFormat or
					// outlineLevel, and length 15 'x'..'t' is x14ac:dyDescent.
					if (reader.attributeNameLength == 1)
					{
						switch (reader.buffer[reader.attributeNameStart])
						{
							case 'r':
								// r is 1-based; r="5" gives row 4, and a value below 1 is clamped
								// to row 0.
								row = reader.ParseIntValue() - 1;
								row = ((row >= 0) ? row : 0);
								break;
							case 's':
								if (options.HasStyle)
								{
									rowStyle = reader.ParseIntValue();
								}
								break;
						}
					}
					else if (reader.attributeNameLength == 2)
					{
						if (reader.buffer[reader.attributeNameStart] == 'h')
						{
							height = reader.ParseDoubleValue();
						}
					}
					else if (reader.attributeNameLength == 6)
					{
						if (reader.buffer[reader.attributeNameStart] == 'h' && reader.buffer[reader.attributeNameStart + 5] == 'n')
						{
							hidden = reader.AttributeAsBool();
						}
					}
					else if (reader.attributeNameLength == 8)
					{
						if (reader.buffer[reader.attributeNameStart] == 't' && reader.buffer[reader.attributeNameStart + 7] == 't')
						{
							thickBottom = reader.AttributeAsBool();
						}
						else if (reader.buffer[reader.attributeNameStart] == 't' && reader.buffer[reader.attributeNameStart + 7] == 'p')
						{
							thickTop = reader.AttributeAsBool();
						}
					}
					else if (reader.attributeNameLength == 9)
					{
						if (reader.buffer[reader.attributeNameStart] == 'c' && reader.buffer[reader.attributeNameStart + 8] == 'd')
						{
							collapsed = reader.AttributeAsBool();
						}
					}
					else if (reader.attributeNameLength == 12)
					{
						if (reader.buffer[reader.attributeNameStart] == 'c' && reader.buffer[reader.attributeNameStart + 11] == 't')
						{
							// The seventh character tells the two length-12 custom flags apart:
							// 'H' in customHeight and 'F' in customFormat.
							if (reader.buffer[reader.attributeNameStart + 6] == 'H')
							{
								customHeight = reader.AttributeAsBool();
							}
							else if (reader.buffer[reader.attributeNameStart + 6] == 'F')
							{
								customFormat = reader.AttributeAsBool();
							}
						}
						else if (reader.buffer[reader.attributeNameStart] == 'o' && reader.buffer[reader.attributeNameStart + 11] == 'l')
						{
							outlineLevel = reader.ParseIntValue();
						}
					}
					else if (reader.attributeNameLength == 15 && reader.buffer[reader.attributeNameStart] == 'x' && reader.buffer[reader.attributeNameStart + 14] == 't')
					{
						// Only the attribute's presence counts; its value is not read.
						hasDyDescent = true;
					}
				}
				// A positive ht becomes an explicit row height. Without one, the row gets align
				// flag 1 unless UseHeaderRow is set, customHeight is on, or x14ac:dyDescent was
				// present.
				if (height > 0.0)
				{
					sheet.ColumnAxis.RawSizeRuns.SetPoint(row, height, true);
				}
				else if (!options.UseHeaderRow && !customHeight && !hasDyDescent)
				{
					sheet.ColumnAxis.SetAlignFlag(row, 1);
				}
				if (customHeight)
				{
					sheet.ColumnAxis.WrapRuns.Add(row, 1, true);
				}
				if (customFormat)
				{
					sheet.ColumnAxis.StyleRuns.Add(row, 1, true);
					// The row style from s is applied only for rows marked customFormat, and only
					// when styles are imported.
					if (options.HasStyle)
					{
						sheet.CellValues.SetColumnRange(row, rowStyle);
					}
				}
				if (thickBottom)
				{
					sheet.ColumnAxis.FillRuns.Add(row, 1, true);
				}
				if (thickTop)
				{
					sheet.ColumnAxis.BorderRuns.Add(row, 1, true);
				}
				// height starts at -1, so a missing ht never hides a row, while ht="0" does.
				if (hidden || height == 0.0)
				{
					sheet.ColumnAxis.HiddenRuns.Add(row, 1, true);
				}
				if (outlineLevel > 0)
				{
					sheet.ColumnAxis.GroupLevels.SetPoint(row, outlineLevel, true);
				}
				if (collapsed)
				{
					sheet.ColumnAxis.SummaryIndexSet.Add(row);
				}
				// Rows with ht="0" but no hidden flag still count as visible here.
				if (!hidden)
				{
					visibleRows.InsertMerge(row, 1);
				}
				// A self-closing row has no cells; continue goes straight to the row loop's
				// condition.
				if (reader.nodeKind == TagPosition.StartEnd)
				{
					continue;
				}
				int rowDepth = reader.depth;
				do
				{
					// Incremented before reading, so a cell without r takes the next column after
					// the previous cell.
					column++;
					reader.SkipToNextNode();
					if (reader.depth <= rowDepth)
					{
						break;
					}
					// Number is the type when t is absent or unrecognised.
					CellValueType valueType = CellValueType.Number;
					int cellStyle = 0;
					bool showPhonetic = false;
					int cellMetadata = -1;
					int valueMetadata = -1;
					while (reader.ReadAttribute())
					{
						if (reader.attributeNameLength == 1)
						{
							switch (reader.buffer[reader.attributeNameStart])
							{
								case 'r':
									// The column is parsed directly from the characters of the r
									// value, such as "C7"; the row part of r is not used because
									// the row comes from the row element.
									column = CellAddressing.GetColumnIndexFromChars(reader.buffer, reader.attributeValueStart, reader.attributeValueEnd);
									break;
								case 't':
									{
										// Without HasData the type stays Number, but the value
										// elements are skipped further down anyway.
										if (!options.HasData)
										{
											break;
										}
										// Type values are recognised by length and first
										// character: "s", "e", "b" and "d" by their single letter,
										// a 3-character value starting with 's' ("str") as a
										// formula string, and a 9-character value starting with
										// 'i' ("inlineStr") as an inline string. "n" and other
										// values keep Number.
										int typeLength = reader.attributeValueEnd - reader.attributeValueStart;
										if (typeLength == 1)
										{
											switch (reader.buffer[reader.attributeValueStart])
											{
												case 's':
													valueType = CellValueType.SharedString;
													break;
												case 'e':
													valueType = CellValueType.Error;
													break;
												case 'b':
													valueType = CellValueType.Boolean;
													break;
												case 'd':
													valueType = CellValueType.Date;
													break;
											}
										}
										else if (typeLength == 3)
										{
											if (reader.buffer[reader.attributeValueStart] == 's')
											{
												valueType = CellValueType.FormulaString;
											}
										}
										else if (typeLength == 9 && reader.buffer[reader.attributeValueStart] == 'i')
										{
											valueType = CellValueType.InlineString;
										}
										break;
									}
								case 's':
									// Cell style indices are read only when styles are imported;
									// otherwise cellStyle stays 0.
									if (options.HasStyle)
									{
										cellStyle = reader.ParseIntValue();
									}
									break;
							}
						}
						else if (reader.attributeNameLength == 2)
						{
							if (reader.buffer[reader.attributeNameStart] == 'p' && reader.buffer[reader.attributeNameStart + 1] == 'h')
							{
								if (options.IsNone)
								{
									showPhonetic = reader.AttributeAsBool();
								}
							}
							else if (reader.buffer[reader.attributeNameStart] == 'c' && reader.buffer[reader.attributeNameStart + 1] == 'm')
							{
								cellMetadata = reader.ParseSignedInt();
							}
							else if (reader.buffer[reader.attributeNameStart] == 'v' && reader.buffer[reader.attributeNameStart + 1] == 'm')
							{
								// vm switches the type to RichData. Whichever of t and vm appears
								// later in the attribute list decides valueType.
								valueMetadata = reader.ParseSignedInt();
								valueType = CellValueType.RichData;
							}
						}
					}
					// The row and column counts grow to include every cell seen, even beyond the
					// dimension element.
					if (column >= sheet.Calculator.Columns.Count)
					{
						sheet.Calculator.ColumnCount = column + 1;
					}
					if (row >= sheet.Calculator.RowCount)
					{
						sheet.Calculator.RowCount = row + 1;
					}
					if (options.HasStyle)
					{
						sheet.CellValues.SetCellRange(row, column, cellStyle);
						if (showPhonetic)
						{
							sheet.Filters.Add(row, column);
						}
					}
					// A self-closing cell has no value or formula; continue goes to the cell
					// loop's condition.
					if (reader.nodeKind == TagPosition.StartEnd)
					{
						continue;
					}
					int cellDepth = reader.depth;
					do
					{
						reader.SkipToNextNode();
						// Leaving the cell while a formula is still pending stores it with an
						// empty value. With a shared index and text, this cell defines the shared
						// formula. With a shared index and no text, this cell reuses the formula
						// id found through GetRowIndex. Otherwise it is an array formula (-2) or a
						// plain formula.
						if (reader.depth <= cellDepth)
						{
							if (sharedIndex >= 0)
							{
								if (formula != null)
								{
									sheet.Calculator.SetNumberCellRange(row, column, sharedIndex, 0.0, ValueKind2.Empty, formula, formulaRange, true, false);
								}
								else
								{
									int formulaId = sheet.Calculator.Calculator.GetRowIndex(sharedIndex, true);
									sheet.Calculator.SetCellValue(row, column, formulaId, 0.0, ValueKind2.Empty, sheet.Calculator.RowCount, true);
								}
								sharedIndex = -1;
								formula = null;
								break;
							}
							// No formula was pending, so nothing needs to be stored when the cell
							// closes.
							if (formula == null)
							{
								break;
							}
							if (sharedIndex == -2)
							{
								sheet.Calculator.SetArrayCell(row, column, formula, formulaRange, 0.0, ValueKind2.Empty, cellMetadata >= 0, false, false, true);
							}
							else
							{
								sheet.Calculator.SetNumberCell(row, column, formula, 0.0, ValueKind2.Empty, false, false, true);
							}
							sharedIndex = -1;
							formula = null;
							break;
						}
						// Child tags are told apart by their first character only: 'v' for the
						// value, 'f' for the formula and 'i' for the inline string element.
						char tag = reader.buffer[reader.tokenStart];
						// End tags are skipped; only nodes that include a start tag, self-closing
						// ones among them, are processed.
						if ((reader.nodeKind & TagPosition.Start) != TagPosition.Start)
						{
							continue;
						}
						if (tag == 'v')
						{
							if (!options.HasData)
							{
								continue;
							}
							// A value for a cell with a pending formula becomes the formula's
							// cached result. An empty or self-closing value is skipped (except for
							// formula strings), and the formula stays pending until the cell
							// closes.
							if (sharedIndex >= 0 || formula != null)
							{
								if (valueType != CellValueType.FormulaString && (reader.nodeKind != TagPosition.Start || !reader.HasText))
								{
									continue;
								}
								double value = 0.0;
								ValueKind2 kind = ValueKind2.Empty;
								if (valueType == CellValueType.Number)
								{
									value = reader.ParseTextDouble();
									kind = ValueKind2.Number;
								}
								else if (valueType == CellValueType.FormulaString)
								{
									if (reader.nodeKind != TagPosition.StartEnd)
									{
										// Formula string results are unescaped, decoded and
										// interned as string ids; HasPreserveSpace runs before
										// ReadText, because arguments are evaluated first, and
										// reads the value element's remaining attributes.
										value = workbook.CalculationEngine.GetStringId(XmlHelper.DecodeEscapes(UnescapeText(reader.ReadText(HasPreserveSpace(reader)))));
									}
									else
									{
										value = workbook.CalculationEngine.GetStringId(string.Empty);
									}
									kind = ValueKind2.Text;
								}
								else if (valueType == CellValueType.Boolean)
								{
									// Boolean results are stored as 1 or 0 according to
									// IsZeroText.
									value = (reader.IsZeroText() ? 1 : 0);
									kind = ValueKind2.Logical;
								}
								else if (valueType == CellValueType.Error)
								{
									CalcErrorHelpers.TryParseErrorText(reader.ReadText(false), out CalcError error);
									value = (int)error;
									kind = ValueKind2.Error;
								}
								else if (valueType == CellValueType.RichData && valueMetadata >= 1 && valueMetadata <= workbook.Parent.Extras.Count())
								{
									object richValue = workbook.Parent.Extras[valueMetadata - 1];
									if (richValue is CalcError)
									{
										CalcError richError = (CalcError)richValue;
										value = (int)richError;
										kind = ValueKind2.Error;
									}
									else if (richValue is RangeKey)
									{
										value = workbook.CalculationEngine.GetObjectId(richValue);
										kind = ValueKind2.UserDefined;
									}
								}
								if (sharedIndex >= 0)
								{
									if (formula != null)
									{
										sheet.Calculator.SetNumberCellRange(row, column, sharedIndex, value, kind, formula, formulaRange, false, false);
									}
									else
									{
										int formulaId = sheet.Calculator.Calculator.GetRowIndex(sharedIndex, true);
										sheet.Calculator.SetCellValue(row, column, formulaId, value, kind, sheet.Calculator.RowCount, false);
									}
								}
								else if (sharedIndex == -2)
								{
									sheet.Calculator.SetArrayCell(row, column, formula, formulaRange, value, kind, cellMetadata >= 0, false, false, null);
								}
								else
								{
									sheet.Calculator.SetNumberCell(row, column, formula, value, kind, false, false, null);
								}
								// The formula is fully stored once its value is seen, so closing
								// the cell does not store it again.
								sharedIndex = -1;
								formula = null;
								continue;
							}
							// Plain values need a start tag with text; an empty value element
							// leaves the cell with just its style.
							if (reader.nodeKind != TagPosition.Start || !reader.HasText)
							{
								continue;
							}
							switch (valueType)
							{
								case CellValueType.Number:
									{
										double number = reader.ParseTextDouble();
										sheet.Calculator.SetDoubleCell(row, column, number, sheet.Calculator.RowCount);
										break;
									}
								case CellValueType.SharedString:
									{
										// Shared string cells store the integer index into the
										// shared strings table, not the text.
										int sharedString = reader.ParseTextInt();
										sheet.Calculator.SetTextCell(row, column, sharedString, sheet.Calculator.RowCount);
										break;
									}
								case CellValueType.Boolean:
									{
										bool boolValue = reader.IsZeroText();
										sheet.Calculator.SetBoolCell(row, column, boolValue, sheet.Calculator.RowCount);
										break;
									}
								case CellValueType.Date:
									{
										string dateText = reader.ReadText(false);
										// Date cells are parsed with invariant formats into a
										// serial number and stored as a plain double; the parser's
										// return value is not checked.
										DateTimeParser.Instance.ParseText(dateText, out double dateValue, out string _, InvariantFormats.e);
										sheet.Calculator.SetDoubleCell(row, column, dateValue, sheet.Calculator.RowCount);
										break;
									}
								case CellValueType.Error:
									{
										CalcErrorHelpers.TryParseErrorText(reader.ReadText(false), out CalcError cellError);
										// A #VALUE! error with a vm index may be replaced by the
										// error kept in the metadata extras (see
										// ResolveRichError).
										cellError = ResolveRichError(cellError, valueMetadata, workbook.Parent);
										sheet.Calculator.SetErrorCell(row, column, cellError, sheet.Calculator.RowCount);
										break;
									}
								case CellValueType.FormulaString:
									{
										int stringIndex = workbook.CalculationEngine.GetStringId(XmlHelper.DecodeEscapes(UnescapeText(reader.ReadText(HasPreserveSpace(reader)))));
										sheet.Calculator.SetTextCell(row, column, stringIndex, sheet.Calculator.RowCount);
										break;
									}
							}
						}
						else if (tag == 'f' && options.HasFormulas)
						{
							// Formula attributes: si sets a shared index of 0 or more, ref sets
							// formulaRange, and a t value of five characters starting with 'a' or
							// 'A' ("array") sets -2. If both si and an array type appear, the
							// later attribute wins.
							while (reader.ReadAttribute())
							{
								if (reader.attributeNameLength == 1)
								{
									if (reader.buffer[reader.attributeNameStart] == 't' && (reader.attributeValueEnd - reader.attributeValueStart != 6 || (reader.buffer[reader.attributeValueStart] != 's' && reader.buffer[reader.attributeValueStart] != 'S')) && reader.attributeValueEnd - reader.attributeValueStart == 5 && (reader.buffer[reader.attributeValueStart] == 'a' || reader.buffer[reader.attributeValueStart] == 'A'))
									{
										sharedIndex = -2;
									}
								}
								else if (reader.attributeNameLength == 2)
								{
									if (reader.buffer[reader.attributeNameStart] == 's' && reader.buffer[reader.attributeNameStart + 1] == 'i')
									{
										sharedIndex = reader.ParseIntValue();
									}
								}
								else if (reader.attributeNameLength == 3 && reader.buffer[reader.attributeNameStart] == 'r' && reader.buffer[reader.attributeNameStart + 1] == 'e' && reader.buffer[reader.attributeNameStart + 2] == 'f')
								{
									formulaRange = reader.ReadCellRange();
								}
							}
							// Text is read only from a non-self-closing f. A self-closing f with
							// si leaves formula null, which marks the cell as a user of an earlier
							// shared formula.
							if (reader.nodeKind == TagPosition.Start)
							{
								formula = UnescapeText(reader.ReadText(false));
								if (formula != null)
								{
									// A leading "=" is dropped and CRLF becomes LF before escapes
									// are decoded: "=SUM(A1)" is stored as "SUM(A1)".
									if (formula.StartsWith("=", StringComparison.Ordinal))
									{
										formula = formula.Substring(1);
									}
									formula = XmlHelper.DecodeEscapes(formula.Replace("\r\n", "\n"));
								}
								// An empty formula body is treated like having no text, so a
								// shared cell falls back to the shared-formula lookup.
								if (formula == string.Empty)
								{
									formula = null;
								}
							}
						}
						else if (tag == 'i' && options.HasData && !reader.IsEmptyElement)
						{
							// Inline strings are read with a standard XmlReader over the subtree.
							// t text is appended, r elements become rich runs (with five-digit
							// entities converted), and rPh and phoneticPr collect phonetic data.
							XmlReader inlineReader = reader.ReadSubtree();
							string text = string.Empty;
							List<RichTextRun> runs = new List<RichTextRun>();
							List<PhoneticSegment> phoneticRuns = null;
							PhoneticSettings phoneticSettings = null;
							while (inlineReader.Read())
							{
								if (inlineReader.NodeType != XmlNodeType.Element)
								{
									continue;
								}
								switch (inlineReader.LocalName)
								{
									case "t":
										text += inlineReader.ReadElementContentAsString();
										text = XmlHelper.DecodeEscapes(text);
										break;
									case "r":
										{
											RichTextRun run = SharedStringsReader.ReadRichTextRun(inlineReader);
											run.Text = XmlHelper.DecodeEscapes(EntityPattern.Replace(run.Text, ConvertCodePointMatch));
											runs.Add(run);
											break;
										}
									case "rPh":
										if (phoneticRuns == null)
										{
											phoneticRuns = new List<PhoneticSegment>();
										}
										phoneticRuns.Add(SharedStringsReader.ReadPhoneticRun(inlineReader));
										break;
									case "phoneticPr":
										phoneticSettings = SharedStringsReader.ReadFontInfo(inlineReader);
										break;
								}
							}
							// Precedence: any rich runs give a rich text entry in CellFormats;
							// otherwise phonetic data gives a PhoneticEntry in DataTable;
							// otherwise the plain text is interned. In every case the cell stores
							// the returned index as its text value.
							if (runs.Count > 0)
							{
								int runIndex = workbook.CellFormats.Add(runs);
								sheet.Calculator.SetTextCell(row, column, runIndex, sheet.Calculator.RowCount);
							}
							else if (phoneticRuns != null || phoneticSettings != null)
							{
								int phoneticIndex = workbook.DataTable.Add(new PhoneticEntry
								{
									Text = text,
									Segments = phoneticRuns,
									Settings = phoneticSettings
								});
								sheet.Calculator.SetTextCell(row, column, phoneticIndex, sheet.Calculator.RowCount);
							}
							else
							{
								int stringIndex = workbook.CalculationEngine.GetStringId(EntityPattern.Replace(text, ConvertCodePointMatch));
								sheet.Calculator.SetTextCell(row, column, stringIndex, sheet.Calculator.RowCount);
							}
						}
					}
					while (reader.depth > cellDepth);
				}
				while (reader.depth > rowDepth);
			}
			while (reader.depth > sheetDataDepth);
			// Array formula values are refreshed once after all cells are in place.
			sheet.CellData.SpillManager.RefreshArrayValues();
			// With zeroHeight set, every row from 0 to 1048575 that was not listed as visible is
			// hidden. Visible rows form a subset of the full range, so the symmetric difference
			// leaves exactly the others: visible rows 0 and 2 leave row 1 and rows 3 to 1048575
			// hidden.
			if (sheet.ColumnAxis.IsUpdating)
			{
				RangeSet hiddenRows = new RangeSet();
				hiddenRows.InsertMerge(0, 1048576);
				hiddenRows.SymmetricExceptWith(visibleRows);
				sheet.ColumnAxis.SetHidden(hiddenRows.ToList(), true);
			}
		}

		/// <summary>
		/// Only a #VALUE! error with a positive vm and available metadata is looked up; vm is
		/// 1-based, so vm=2 checks Extras[1]. The stored entry replaces the error only when it is
		/// itself a CalcError. In every other case the parsed error is returned unchanged.
		/// </summary>
		private static CalcError ResolveRichError(CalcError error, int valueMetadata, MetadataBuilder metadata)
		{
			if (error != CalcError.Value || valueMetadata <= 0 || metadata == null)
			{
				return error;
			}
			if (metadata.Extras == null || metadata.Extras.Count < valueMetadata)
			{
				return error;
			}
			object richValue = metadata.Extras[valueMetadata - 1];
			if (richValue is CalcError)
			{
				return (CalcError)richValue;
			}
			return error;
		}

		/// <summary>
		/// Scans the current element's remaining attributes for a 9-character name, as in
		/// "xml:space", whose value is exactly "preserve". It consumes those attributes as it goes,
		/// so it must be called before anything else reads them.
		/// </summary>
		private static bool HasPreserveSpace(XmlChunkReader reader)
		{
			while (reader.ReadAttribute())
			{
				if (reader.attributeNameLength == 9 && reader.attributeValueEnd - reader.attributeValueStart == 8 && reader.buffer[reader.attributeValueStart] == 'p' && reader.buffer[reader.attributeValueStart + 1] == 'r' && reader.buffer[reader.attributeValueStart + 2] == 'e' && reader.buffer[reader.attributeValueStart + 3] == 's' && reader.buffer[reader.attributeValueStart + 4] == 'e' && reader.buffer[reader.attributeValueStart + 5] == 'r' && reader.buffer[reader.attributeValueStart + 6] == 'v' && reader.buffer[reader.attributeValueStart + 7] == 'e')
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Reads an autoFilter into the given AutoFilterColumn. Custom sheet views pass a null
		/// sheet, which leaves AutoFilterMode alone. Children are read only when the element is
		/// non-empty and has a non-empty ref. Criteria are attached only to a FilterColumn already
		/// in filter.Cells with the same ColumnId; for any other colId they are parsed and then
		/// dropped.
		/// </summary>
		private static void ReadAutoFilter(Worksheet3 sheet, AutoFilterColumn filter, XmlChunkReader reader)
		{
			bool hasRange = false;
			while (reader.ReadAttribute())
			{
				if (reader.AttributeName() == "ref")
				{
					string reference = reader.AttributeValue();
					if (!string.IsNullOrEmpty(reference))
					{
						hasRange = true;
						filter.Range = CellRange4.Parse(reference);
					}
				}
			}
			if (sheet != null)
			{
				sheet.AutoFilterMode = true;
			}
			if (reader.IsEmptyElement || !hasRange)
			{
				return;
			}
			int depth = reader.depth;
			while (reader.Read())
			{
				if (reader.depth <= depth)
				{
					break;
				}
				if (reader.nodeKind == TagPosition.End)
				{
					continue;
				}
				if (reader.Value == "sortState")
				{
					if (filter.SortState == null)
					{
						filter.SortState = new AutoFilter();
					}
					ReadSortState(reader, filter.SortState);
					continue;
				}
				if (reader.Value != "filterColumn")
				{
					continue;
				}
				int columnId = 0;
				bool hiddenButton = false;
				while (reader.ReadAttribute())
				{
					string attribute = reader.AttributeName();
					if (attribute == "colId")
					{
						columnId = reader.ParseIntValue();
					}
					else if (attribute == "hiddenButton")
					{
						hiddenButton = reader.AttributeAsBool();
					}
					else if (attribute == "showButton")
					{
						// showButton="0" also hides the button; it is OR-ed with hiddenButton, so
						// either attribute can hide it.
						hiddenButton |= !reader.AttributeAsBool();
					}
				}
				FilterColumn filterColumn = null;
				foreach (FilterColumn candidate in filter.Cells)
				{
					if (candidate.ColumnId == columnId)
					{
						filterColumn = candidate;
						filterColumn.IsInverted = hiddenButton;
						break;
					}
				}
				if (reader.IsEmptyElement)
				{
					continue;
				}
				int columnDepth = reader.depth;
				while (reader.Read())
				{
					if (reader.depth <= columnDepth)
					{
						break;
					}
					if (reader.nodeKind == TagPosition.End)
					{
						continue;
					}
					if (reader.Value == "filters")
					{
						// The criteria object is attached before its attributes and children are
						// read, so later changes still reach the column.
						ValueFilterCriteria values = new ValueFilterCriteria();
						if (filterColumn != null)
						{
							filterColumn.Criteria = values;
						}
						while (reader.ReadAttribute())
						{
							string attribute = reader.AttributeName();
							if (attribute == "blank")
							{
								values.MatchBlanks = reader.AttributeAsBool();
							}
							else if (attribute == "calendarType")
							{
								values.Scope = (CalendarType)Enum.Parse(typeof(CalendarType), reader.AttributeValue(), true);
							}
						}
						if (reader.IsEmptyElement)
						{
							continue;
						}
						int filtersDepth = reader.depth;
						while (reader.Read())
						{
							if (reader.depth <= filtersDepth)
							{
								break;
							}
							if (reader.nodeKind == TagPosition.End)
							{
								continue;
							}
							if (reader.Value == "filter")
							{
								while (reader.ReadAttribute())
								{
									if (reader.AttributeName() == "val")
									{
										values.Values.Add(reader.AttributeValue());
									}
								}
							}
							else if (reader.Value == "dateGroupItem")
							{
								DateGroupItem dateItem = new DateGroupItem();
								// Each dateGroupItem is added first and filled afterwards;
								// attributes it lacks keep their defaults.
								values.DateItems.Add(dateItem);
								while (reader.ReadAttribute())
								{
									switch (reader.AttributeName())
									{
										case "year":
											dateItem.Year = reader.ParseIntValue();
											break;
										case "month":
											dateItem.Month = reader.ParseIntValue();
											break;
										case "day":
											dateItem.Day = reader.ParseIntValue();
											break;
										case "hour":
											dateItem.Hour = reader.ParseIntValue();
											break;
										case "minute":
											dateItem.Minute = reader.ParseIntValue();
											break;
										case "second":
											dateItem.Second = reader.ParseIntValue();
											break;
										case "dateTimeGrouping":
											dateItem.Unit = (DateTimePart)Enum.Parse(typeof(DateTimePart), reader.AttributeValue(), true);
											break;
									}
								}
							}
						}
					}
					else if (reader.Value == "colorFilter")
					{
						ColorFilter colorFilter = new ColorFilter(null, AutoFilterOperator.None);
						if (filterColumn != null)
						{
							filterColumn.Criteria = colorFilter;
						}
						while (reader.ReadAttribute())
						{
							string attribute = reader.AttributeName();
							if (attribute == "dxfId")
							{
								colorFilter.FormatIndex = reader.ParseIntValue();
							}
							else if (attribute == "cellColor")
							{
								colorFilter.useValueMatching = reader.AttributeAsBool();
							}
						}
					}
					else if (reader.Value == "customFilters")
					{
						// Starts as an Or combination; and="1" switches IsAnd on.
						CriteriaFilter customFilters = new CriteriaFilter(AutoFilterOperator.Or);
						if (filterColumn != null)
						{
							filterColumn.Criteria = customFilters;
						}
						while (reader.ReadAttribute())
						{
							if (reader.AttributeName() == "and")
							{
								customFilters.IsAnd = reader.AttributeAsBool();
							}
						}
						if (reader.IsEmptyElement)
						{
							continue;
						}
						int customDepth = reader.depth;
						while (reader.Read())
						{
							if (reader.depth <= customDepth)
							{
								break;
							}
							if (reader.nodeKind == TagPosition.End)
							{
								continue;
							}
							// A criterion is created for every child, but anything other than
							// customFilter is skipped before it is filled.
							FilterCriterion criterion = new FilterCriterion();
							if (reader.Value != "customFilter")
							{
								continue;
							}
							while (reader.ReadAttribute())
							{
								string attribute = reader.AttributeName();
								if (attribute == "val")
								{
									criterion.Text = reader.AttributeValue();
								}
								else if (attribute == "operator")
								{
									criterion.Operator = (FilterComparison)Enum.Parse(typeof(FilterComparison), reader.AttributeValue(), true);
								}
							}
							// Values containing * or ? become wildcard patterns, and IsLiteral is
							// set only for notEqual: val "ab*" with operator notEqual sets Pattern
							// "ab*", HasWildcard true and IsLiteral true.
							if (criterion.Text != null && Regex.Match(criterion.Text, "[*?]", RegexOptions.CultureInvariant).Success)
							{
								criterion.Pattern = criterion.Text;
								criterion.HasWildcard = true;
								criterion.IsLiteral = criterion.Operator == FilterComparison.NotEqual;
							}
							customFilters.Criteria.Add(criterion);
						}
					}
					else if (reader.Value == "dynamicFilter")
					{
						DynamicFilterCriteria dynamicFilter = new DynamicFilterCriteria(DynamicFilterType.None);
						if (filterColumn != null)
						{
							filterColumn.Criteria = dynamicFilter;
						}
						while (reader.ReadAttribute())
						{
							string attribute = reader.AttributeName();
							if (attribute == "type")
							{
								dynamicFilter.DynamicType = (DynamicFilterType)Enum.Parse(typeof(DynamicFilterType), reader.AttributeValue(), true);
							}
							else if (attribute == "val")
							{
								// val is stored in Value2 and maxVal in Value1.
								dynamicFilter.Value2 = reader.AttributeValue();
							}
							else if (attribute == "maxVal")
							{
								dynamicFilter.Value1 = reader.AttributeValue();
							}
						}
					}
					else if (reader.Value == "iconFilter")
					{
						// Defaults stand for no icon set and no icon (-1) until iconSet and iconId
						// are read.
						IconFilterCriteria iconFilter = new IconFilterCriteria(IconSetType2.IconNoIcons, -1, AutoFilterOperator.Icon);
						if (filterColumn != null)
						{
							filterColumn.Criteria = iconFilter;
						}
						while (reader.ReadAttribute())
						{
							string attribute = reader.AttributeName();
							if (attribute == "iconId")
							{
								iconFilter.iconIndex = reader.ParseIntValue();
							}
							else if (attribute == "iconSet")
							{
								iconFilter.IconSet = IconSetTable.ParseIconSet(reader.AttributeValue());
							}
						}
					}
					else if (reader.Value == "top10")
					{
						// Defaults are -1 items, not percent, and top; filterVal, percent, top and
						// val override them.
						Top10FilterCriteria top10 = new Top10FilterCriteria(-1, false, true);
						if (filterColumn != null)
						{
							filterColumn.Criteria = top10;
						}
						while (reader.ReadAttribute())
						{
							string attribute = reader.AttributeName();
							if (attribute == "filterVal")
							{
								top10.Threshold = reader.ParseDoubleValue();
							}
							else if (attribute == "percent")
							{
								top10.isPercent = reader.AttributeAsBool();
							}
							else if (attribute == "top")
							{
								top10.isTop = reader.AttributeAsBool();
							}
							else if (attribute == "val")
							{
								top10.itemCount = reader.ParseIntValue();
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Each call returns a new PrintFlags holding only the five attributes present; absent ones
		/// keep their defaults.
		/// </summary>
		private static PrintFlags ReadPrintOptions(XmlChunkReader reader)
		{
			PrintFlags printOptions = new PrintFlags();
			while (reader.ReadAttribute())
			{
				switch (reader.AttributeName())
				{
					case "gridLines":
						printOptions.isHidden = reader.AttributeAsBool();
						break;
					case "gridLinesSet":
						printOptions.isVisible = reader.AttributeAsBool();
						break;
					case "headings":
						printOptions.Both = reader.AttributeAsBool();
						break;
					case "horizontalCentered":
						printOptions.isDraft = reader.AttributeAsBool();
						break;
					case "verticalCentered":
						printOptions.isCentered = reader.AttributeAsBool();
						break;
				}
			}
			return printOptions;
		}

		/// <summary>
		/// Reads one conditionalFormatting block: its sqref ranges and pivot flag, then each
		/// cfRule. A rule is built according to its type, and its formula, colorScale, dataBar or
		/// iconSet children are read when it has them. A rule is added only when priority is 0 or
		/// more and ranges is non-null. Types missing from the switch are dropped, and their
		/// children are read past by the outer loop because they are not cfRule.
		/// </summary>
		private static void ReadConditionalFormatting(IList<ConditionalFormatRule2> rules, XmlChunkReader reader, ImportOptions options)
		{
			RangeList ranges = new RangeList();
			bool isPivot = false;
			while (reader.ReadAttribute())
			{
				string attribute = reader.AttributeName();
				if (attribute == "sqref")
				{
					ranges = RangeList.Parse(reader.AttributeValue(), RangeSeparator.Space);
				}
				else if (attribute == "pivot")
				{
					isPivot = reader.AttributeAsBool();
				}
			}
			int depth = reader.depth;
			while (reader.Read())
			{
				if (reader.depth <= depth)
				{
					break;
				}
				if (reader.nodeKind == TagPosition.End || reader.Value != "cfRule")
				{
					continue;
				}
				// Per-rule defaults so that no value carries over between cfRule elements; absent
				// attributes keep these values.
				ConditionalRuleType ruleType = ConditionalRuleType.CellIs;
				int dxfId = -1;
				int priority = 0;
				string operatorText = string.Empty;
				bool stopIfTrue = false;
				string text = string.Empty;
				DateRangeType timePeriod = DateRangeType.Today;
				bool bottom = false;
				int rank = 0;
				bool percent = false;
				bool aboveAverage = true;
				bool equalAverage = false;
				int stdDev = 0;
				while (reader.ReadAttribute())
				{
					switch (reader.AttributeName())
					{
						case "type":
							ruleType = (ConditionalRuleType)Enum.Parse(typeof(ConditionalRuleType), reader.AttributeValue(), true);
							break;
						case "dxfId":
							// dxfId is kept only when styles are imported; otherwise it stays -1.
							if (options.HasStyle)
							{
								dxfId = reader.ParseIntValue();
							}
							break;
						case "priority":
							priority = reader.ParseSignedInt();
							break;
						case "operator":
							operatorText = reader.AttributeValue();
							break;
						case "stopIfTrue":
							stopIfTrue = reader.AttributeAsBool();
							break;
						case "text":
							text = reader.AttributeValue();
							break;
						case "timePeriod":
							timePeriod = (DateRangeType)Enum.Parse(typeof(DateRangeType), reader.AttributeValue(), true);
							break;
						case "bottom":
							bottom = reader.AttributeAsBool();
							break;
						case "rank":
							rank = reader.ParseIntValue();
							break;
						case "percent":
							percent = reader.AttributeAsBool();
							break;
						case "aboveAverage":
							aboveAverage = reader.AttributeAsBool();
							break;
						case "equalAverage":
							equalAverage = reader.AttributeAsBool();
							break;
						case "stdDev":
							stdDev = reader.ParseIntValue();
							break;
					}
				}
				switch (ruleType)
				{
					case ConditionalRuleType.CellIs:
						{
							CellValueRule cellRule = new CellValueRule();
							cellRule.IsSuspended = isPivot;
							cellRule.Type = ruleType;
							cellRule.Operator = (CellIsOperator)Enum.Parse(typeof(CellIsOperator), operatorText, true);
							cellRule.DxfId = dxfId;
							cellRule.Priority = priority;
							cellRule.StopIfTrue = stopIfTrue;
							int ruleDepth = reader.depth;
							while (reader.Read())
							{
								if (reader.depth <= ruleDepth)
								{
									break;
								}
								if (reader.nodeKind != TagPosition.End && reader.Value == "formula")
								{
									// Each formula child is prefixed with "=" and parsed with
									// invariant formats: a body "5" becomes "=5".
									cellRule.Formulas.Add(new ValidationCell("=" + UnescapeText(reader.ReadText(false)), InvariantFormats.e, ValidationType.Custom));
								}
							}
							cellRule.AppliesTo = ranges;
							if (priority >= 0 && ranges != null)
							{
								rules.Add(cellRule);
							}
							break;
						}
					case ConditionalRuleType.ContainsText:
					case ConditionalRuleType.NotContainsText:
					case ConditionalRuleType.BeginsWith:
					case ConditionalRuleType.EndsWith:
						{
							ExpressionRule textRule = new ExpressionRule();
							textRule.IsSuspended = isPivot;
							textRule.Type = ruleType;
							TextRuleOperator textOperator = TextRuleOperator.ContainsText;
							// Enum.TryParse sets the out value to the enum's default on failure,
							// so an absent or unknown operator does not keep the ContainsText set
							// just above.
							Enum.TryParse<TextRuleOperator>(operatorText, true, out textOperator);
							textRule.Priority = textOperator;
							textRule.DxfId = dxfId;
							((ConditionalFormatRule2)textRule).Priority = priority;
							textRule.StopIfTrue = stopIfTrue;
							textRule.PriorityIndex = text;
							textRule.AppliesTo = ranges;
							int ruleDepth = reader.depth;
							while (reader.Read())
							{
								if (reader.depth <= ruleDepth)
								{
									break;
								}
								if (reader.nodeKind != TagPosition.End && reader.Value == "formula")
								{
									textRule.Bounds.SetValue("=" + UnescapeText(reader.ReadText(false)), InvariantFormats.e);
								}
							}
							if (priority >= 0 && ranges != null)
							{
								rules.Add(textRule);
							}
							break;
						}
					case ConditionalRuleType.ContainsBlanks:
					case ConditionalRuleType.NotContainsBlanks:
					case ConditionalRuleType.ContainsErrors:
					case ConditionalRuleType.NotContainsErrors:
					case ConditionalRuleType.Expression:
						{
							BlankOrErrorRule expressionRule = new BlankOrErrorRule();
							expressionRule.IsSuspended = isPivot;
							expressionRule.Type = ruleType;
							expressionRule.DxfId = dxfId;
							((ConditionalFormatRule2)expressionRule).Priority = priority;
							expressionRule.StopIfTrue = stopIfTrue;
							int ruleDepth = reader.depth;
							while (reader.Read())
							{
								if (reader.depth <= ruleDepth)
								{
									break;
								}
								if (reader.nodeKind != TagPosition.End && reader.Value == "formula")
								{
									expressionRule.PriorityIndex.SetValue("=" + UnescapeText(reader.ReadText(false)), InvariantFormats.e);
								}
							}
							expressionRule.AppliesTo = ranges;
							if (priority >= 0 && ranges != null)
							{
								rules.Add(expressionRule);
							}
							break;
						}
					case ConditionalRuleType.TimePeriod:
						{
							DateOccurringRule dateRule = new DateOccurringRule();
							dateRule.IsSuspended = isPivot;
							dateRule.Type = ruleType;
							dateRule.DxfId = dxfId;
							((ConditionalFormatRule2)dateRule).Priority = priority;
							dateRule.StopIfTrue = stopIfTrue;
							// Children are read only when the rule element has a separate start
							// tag.
							if (reader.nodeKind == TagPosition.Start)
							{
								int ruleDepth = reader.depth;
								while (reader.Read())
								{
									if (reader.depth <= ruleDepth)
									{
										break;
									}
									if (reader.nodeKind != TagPosition.End && reader.Value == "formula")
									{
										dateRule.Priority.SetValue("=" + UnescapeText(reader.ReadText(false)), InvariantFormats.e);
									}
								}
							}
							dateRule.AppliesTo = ranges;
							dateRule.PriorityIndex = timePeriod;
							if (priority >= 0 && ranges != null)
							{
								rules.Add(dateRule);
							}
							break;
						}
					case ConditionalRuleType.Top10:
						{
							TopBottomRule topRule = new TopBottomRule();
							topRule.IsSuspended = isPivot;
							topRule.AppliesTo = ranges;
							topRule.Type = ruleType;
							topRule.DxfId = dxfId;
							((ConditionalFormatRule2)topRule).Priority = priority;
							topRule.StopIfTrue = stopIfTrue;
							topRule.Priority = bottom;
							topRule.PriorityIndex = rank;
							topRule.Bounds = percent;
							if (priority >= 0 && ranges != null)
							{
								rules.Add(topRule);
							}
							break;
						}
					case ConditionalRuleType.DuplicateValues:
					case ConditionalRuleType.UniqueValues:
						{
							DuplicateValuesRule duplicateRule = new DuplicateValuesRule();
							duplicateRule.IsSuspended = isPivot;
							duplicateRule.AppliesTo = ranges;
							duplicateRule.Type = ruleType;
							duplicateRule.DxfId = dxfId;
							((ConditionalFormatRule2)duplicateRule).Priority = priority;
							duplicateRule.StopIfTrue = stopIfTrue;
							if (ruleType == ConditionalRuleType.UniqueValues)
							{
								// UniqueValues is represented by the same rule class with its flag
								// cleared.
								duplicateRule.Priority = false;
							}
							if (priority >= 0 && ranges != null)
							{
								rules.Add(duplicateRule);
							}
							break;
						}
					case ConditionalRuleType.AboveAverage:
						{
							AboveAverageRule averageRule = new AboveAverageRule();
							averageRule.IsSuspended = isPivot;
							averageRule.AppliesTo = ranges;
							averageRule.Type = ruleType;
							averageRule.DxfId = dxfId;
							((ConditionalFormatRule2)averageRule).Priority = priority;
							averageRule.StopIfTrue = stopIfTrue;
							averageRule.Priority = aboveAverage;
							averageRule.PriorityIndex = equalAverage;
							averageRule.Bounds = stdDev;
							if (priority >= 0 && ranges != null)
							{
								rules.Add(averageRule);
							}
							break;
						}
					case ConditionalRuleType.ColorScale:
						{
							ColorScaleRule colorScale = new ColorScaleRule();
							colorScale.IsSuspended = isPivot;
							colorScale.AppliesTo = ranges;
							colorScale.Type = ruleType;
							colorScale.Priority = priority;
							colorScale.StopIfTrue = stopIfTrue;
							// cfvo thresholds and color children are appended in document order,
							// so the nth threshold lines up with the nth color.
							int ruleDepth = reader.depth;
							while (reader.Read())
							{
								if (reader.depth <= ruleDepth)
								{
									break;
								}
								if (reader.nodeKind == TagPosition.End || reader.Value != "colorScale")
								{
									continue;
								}
								int scaleDepth = reader.depth;
								while (reader.Read())
								{
									if (reader.depth <= scaleDepth)
									{
										break;
									}
									if (reader.nodeKind == TagPosition.End)
									{
										continue;
									}
									if (reader.Value == "cfvo")
									{
										ConditionalValue threshold = new ConditionalValue();
										while (reader.ReadAttribute())
										{
											string attribute = reader.AttributeName();
											if (attribute == "type")
											{
												threshold.kind = (ColorScaleValueType)Enum.Parse(typeof(ColorScaleValueType), reader.AttributeValue(), true);
											}
											else if (attribute == "val")
											{
												// Threshold values are prefixed with "=" as given,
												// even when empty.
												threshold.Value = "=" + UnescapeText(reader.AttributeValue());
											}
										}
										colorScale.Thresholds.Add(threshold);
									}
									else if (reader.Value == "color")
									{
										colorScale.Colors.Add(ReadColor(reader));
									}
								}
							}
							if (priority >= 0 && ranges != null)
							{
								rules.Add(colorScale);
							}
							break;
						}
					case ConditionalRuleType.DataBar:
						{
							DataBarRule2 dataBar = new DataBarRule2();
							dataBar.IsSuspended = isPivot;
							dataBar.AppliesTo = ranges;
							dataBar.Type = ruleType;
							dataBar.Priority = priority;
							dataBar.StopIfTrue = stopIfTrue;
							int ruleDepth = reader.depth;
							// Set when a data bar has an extLst; without one, GradientEnabled is
							// switched on after reading.
							bool hasExtension = false;
							while (reader.Read())
							{
								if (reader.depth <= ruleDepth)
								{
									break;
								}
								if (reader.nodeKind == TagPosition.End)
								{
									continue;
								}
								if (reader.Value == "dataBar")
								{
									while (reader.ReadAttribute())
									{
										if (reader.AttributeName() == "showValue")
										{
											dataBar.HideValues = reader.AttributeAsBool();
										}
									}
									int barDepth = reader.depth;
									while (reader.Read())
									{
										if (reader.depth <= barDepth)
										{
											break;
										}
										if (reader.nodeKind == TagPosition.End)
										{
											continue;
										}
										if (reader.Value == "cfvo")
										{
											ConditionalValue threshold = new ConditionalValue();
											while (reader.ReadAttribute())
											{
												string attribute = reader.AttributeName();
												if (attribute == "type")
												{
													threshold.kind = (ColorScaleValueType)Enum.Parse(typeof(ColorScaleValueType), reader.AttributeValue(), true);
												}
												else if (attribute == "val")
												{
													string thresholdValue = UnescapeText(reader.AttributeValue());
													// An empty or whitespace val becomes "=0", so a
													// min/max threshold without a value still holds a
													// formula.
													if (string.IsNullOrWhiteSpace(thresholdValue))
													{
														threshold.Value = "=0";
													}
													else
													{
														threshold.Value = "=" + thresholdValue;
													}
												}
											}
											dataBar.Thresholds.Add(threshold);
										}
										else if (reader.Value == "color")
										{
											dataBar.BarFill = ReadColor(reader);
										}
									}
								}
								else if (reader.Value == "extLst")
								{
									hasExtension = true;
									// ReadDataBarExtension copies the x14:id text into the rule's
									// Name. ReadExtendedConditionalFormatting later uses that name
									// to find this rule and merge the x14:dataBar settings into
									// it.
									ReadDataBarExtension(reader, dataBar);
								}
							}
							if (!hasExtension)
							{
								dataBar.GradientEnabled = true;
							}
							if (priority >= 0 && ranges != null)
							{
								rules.Add(dataBar);
							}
							break;
						}
					case ConditionalRuleType.IconSet:
						{
							IconSetRule2 iconRule = new IconSetRule2();
							iconRule.IsSuspended = isPivot;
							iconRule.AppliesTo = ranges;
							iconRule.Type = ruleType;
							((ConditionalFormatRule2)iconRule).Priority = priority;
							iconRule.StopIfTrue = stopIfTrue;
							int ruleDepth = reader.depth;
							while (reader.Read())
							{
								if (reader.depth <= ruleDepth)
								{
									break;
								}
								if (reader.nodeKind == TagPosition.End || reader.Value != "iconSet")
								{
									continue;
								}
								while (reader.ReadAttribute())
								{
									string attribute = reader.AttributeName();
									if (attribute == "showValue")
									{
										iconRule.HideValues = reader.AttributeAsBool();
									}
									else if (attribute == "iconSet")
									{
										iconRule.PriorityIndex = IconSetTable.ParseIconSet(reader.AttributeValue());
									}
									else if (attribute == "percent")
									{
										iconRule.ShowIconOnly = reader.AttributeAsBool();
									}
									else if (attribute == "reverse")
									{
										iconRule.ReverseOrder = reader.AttributeAsBool();
									}
								}
								// Every iconSet child replaces the whole threshold list; the last
								// iconSet wins.
								List<ConditionalValue> thresholds = new List<ConditionalValue>();
								int setDepth = reader.depth;
								while (reader.Read())
								{
									if (reader.depth <= setDepth)
									{
										break;
									}
									if (reader.nodeKind == TagPosition.End || reader.Value != "cfvo")
									{
										continue;
									}
									ConditionalValue threshold = new ConditionalValue();
									while (reader.ReadAttribute())
									{
										string attribute = reader.AttributeName();
										if (attribute == "type")
										{
											threshold.kind = (ColorScaleValueType)Enum.Parse(typeof(ColorScaleValueType), reader.AttributeValue(), true);
										}
										else if (attribute == "val")
										{
											string thresholdValue = UnescapeText(reader.AttributeValue());
											if (string.IsNullOrWhiteSpace(thresholdValue))
											{
												threshold.Value = "=0";
											}
											else
											{
												threshold.Value = "=" + thresholdValue;
											}
										}
										else if (attribute == "gte")
										{
											threshold.isInclusive = reader.AttributeAsBool();
										}
									}
									thresholds.Add(threshold);
								}
								iconRule.Thresholds = thresholds;
							}
							if (priority >= 0 && ranges != null)
							{
								rules.Add(iconRule);
							}
							break;
						}
				}
			}
		}

		/// <summary>
		/// Walks extLst/ext looking for x14:id and stores its text as the data bar's Name, the key
		/// that links this rule to its x14 extension.
		/// </summary>
		private static void ReadDataBarExtension(XmlChunkReader reader, DataBarRule2 dataBar)
		{
			int depth = reader.depth;
			while (reader.Read())
			{
				if (reader.depth <= depth)
				{
					break;
				}
				if (reader.nodeKind != TagPosition.End && reader.Value == "ext")
				{
					int extensionDepth = reader.depth;
					while (reader.Read())
					{
						if (reader.depth <= extensionDepth)
						{
							break;
						}
						if (reader.nodeKind != TagPosition.End && reader.Value == "x14:id")
						{
							((ConditionalFormatRule2)dataBar).Name = reader.ReadText(false);
						}
					}
				}
			}
		}

		/// <summary>
		/// Builds a differential format (font, number format, fill, border, alignment, protection)
		/// for an x14 rule. The number format is also registered in styles under its numFmtId.
		/// ApplyDefaults runs before returning, but a self-closing dxf returns a bare CellFormat3
		/// without it.
		/// </summary>
		private static CellFormat3 ReadDifferentialFormat(ISheetCore styles, XmlChunkReader reader)
		{
			CellFormat3 cellFormat = new CellFormat3();
			if (reader.IsEmptyElement)
			{
				return cellFormat;
			}
			int depth = reader.depth;
			while (reader.Read())
			{
				if (reader.depth <= depth)
				{
					break;
				}
				if (reader.NodeType != XmlNodeType.Element)
				{
					continue;
				}
				if (reader.Value == "font")
				{
					cellFormat.Font = ReadFont(reader);
				}
				else if (reader.Value == "numFmt")
				{
					NumberFormatState numberFormat = default(NumberFormatState);
					int numberFormatId = 0;
					// MoveToNextAttribute positions on the first attribute, and the do/while
					// handles it before ReadAttribute advances to the next one.
					if (reader.MoveToNextAttribute())
					{
						do
						{
							switch (reader.AttributeName())
							{
								case "numFmtId":
									numberFormatId = reader.ParseIntValue();
									break;
								case "formatCode":
									numberFormat.FormatCode = UnescapeText(reader.AttributeValue());
									break;
							}
						}
						while (reader.ReadAttribute());
					}
					styles.SetNumberFormat(numberFormatId, numberFormat);
					cellFormat.FormatCode = numberFormat.FormatCode;
				}
				else if (reader.Value == "fill")
				{
					// false makes fgColor go to Foreground and bgColor go to Background even for
					// solid fills (see ReadFill).
					cellFormat.Fill = ReadFill(reader, false);
				}
				else if (reader.Value == "border")
				{
					ReadBorder(reader, cellFormat);
				}
				else if (reader.Value == "alignment")
				{
					cellFormat.Alignment = ReadAlignment(reader);
				}
				else if (reader.Value == "protection")
				{
					while (reader.ReadAttribute())
					{
						string attribute = reader.AttributeName();
						if (attribute == "hidden")
						{
							// Only the literal "1" switches hidden or locked on; other values
							// leave the flag unchanged.
							if (reader.AttributeValue() == "1")
							{
								cellFormat.Protection.IsHidden = true;
							}
						}
						else if (attribute == "locked" && reader.AttributeValue() == "1")
						{
							cellFormat.Protection.IsLocked = true;
						}
					}
				}
			}
			cellFormat.ApplyDefaults();
			return cellFormat;
		}

		/// <summary>
		/// The CellBorders object is created on the first recognised edge, so a border element with
		/// no known edges leaves Border null.
		/// </summary>
		private static void ReadBorder(XmlChunkReader reader, CellFormat3 cellFormat)
		{
			if (reader.IsEmptyElement)
			{
				return;
			}
			int depth = reader.depth;
			while (reader.Read())
			{
				if (reader.depth <= depth)
				{
					break;
				}
				if (reader.NodeType != XmlNodeType.Element)
				{
					continue;
				}
				if (reader.Value == "left")
				{
					if (cellFormat.Border == null)
					{
						cellFormat.Border = new CellBorders();
					}
					cellFormat.Border.LeftBorder = ReadBorderEdge(reader);
				}
				else if (reader.Value == "right")
				{
					if (cellFormat.Border == null)
					{
						cellFormat.Border = new CellBorders();
					}
					cellFormat.Border.RightBorder = ReadBorderEdge(reader);
				}
				else if (reader.Value == "top")
				{
					if (cellFormat.Border == null)
					{
						cellFormat.Border = new CellBorders();
					}
					cellFormat.Border.TopBorder = ReadBorderEdge(reader);
				}
				else if (reader.Value == "bottom")
				{
					if (cellFormat.Border == null)
					{
						cellFormat.Border = new CellBorders();
					}
					cellFormat.Border.BottomBorder = ReadBorderEdge(reader);
				}
				else if (reader.Value == "vertical")
				{
					if (cellFormat.Border == null)
					{
						cellFormat.Border = new CellBorders();
					}
					cellFormat.Border.VerticalBorder = ReadBorderEdge(reader);
				}
				else if (reader.Value == "horizontal")
				{
					if (cellFormat.Border == null)
					{
						cellFormat.Border = new CellBorders();
					}
					cellFormat.Border.HorizontalBorder = ReadBorderEdge(reader);
				}
			}
		}

		/// <summary>
		/// Reads an edge's style and color. Enum.Parse ignores case and throws on an unknown style.
		/// IsEmptyElement is tested before every Read, so a self-closing edge reads nothing
		/// further, and the loop also stops right after a self-closing child such as color.
		/// </summary>
		private static BorderEdge ReadBorderEdge(XmlChunkReader reader)
		{
			BorderEdge edge = default(BorderEdge);
			while (reader.ReadAttribute())
			{
				if (reader.AttributeName() == "style")
				{
					string style = reader.AttributeValue();
					edge.LineStyle = (BorderLineStyle)Enum.Parse(typeof(BorderLineStyle), style, true);
				}
			}
			int depth = reader.depth;
			while (!reader.IsEmptyElement && reader.Read())
			{
				if (reader.depth <= depth)
				{
					break;
				}
				if (reader.NodeType == XmlNodeType.Element && reader.Value == "color")
				{
					edge.Color = ReadColor(reader);
				}
			}
			return edge;
		}

		/// <summary>
		/// Maps font children to FontStyle2 fields. Toggle elements (b, i, strike, outline, shadow,
		/// condense, extend) switch on when present and switch off only when val is exactly "0". A
		/// self-closing font returns an empty FontStyle2.
		/// </summary>
		private static FontStyle2 ReadFont(XmlChunkReader reader)
		{
			FontStyle2 font = new FontStyle2();
			if (reader.IsEmptyElement)
			{
				return font;
			}
			int depth = reader.depth;
			while (reader.Read())
			{
				if (reader.depth <= depth)
				{
					break;
				}
				if (reader.NodeType != XmlNodeType.Element)
				{
					continue;
				}
				if (reader.Value == "sz")
				{
					while (reader.ReadAttribute())
					{
						if (reader.AttributeName() == "val")
						{
							font.Size = reader.ParseDoubleValue();
						}
					}
				}
				else if (reader.Value == "color")
				{
					font.Color = ReadColor(reader);
				}
				else if (reader.Value == "name")
				{
					while (reader.ReadAttribute())
					{
						if (reader.AttributeName() == "val")
						{
							font.Name = reader.AttributeValue();
						}
					}
				}
				else if (reader.Value == "family")
				{
					while (reader.ReadAttribute())
					{
						if (reader.AttributeName() == "val")
						{
							font.Family = reader.ParseIntValue();
						}
					}
				}
				else if (reader.Value == "charset")
				{
					while (reader.ReadAttribute())
					{
						if (reader.AttributeName() == "val")
						{
							font.CharSet = reader.ParseIntValue();
						}
					}
				}
				else if (reader.Value == "scheme")
				{
					while (reader.ReadAttribute())
					{
						if (reader.AttributeName() == "val")
						{
							font.Scheme = (ThemeFont)Enum.Parse(typeof(ThemeFont), reader.AttributeValue(), true);
						}
					}
				}
				else if (reader.Value == "b")
				{
					font.Bold = true;
					while (reader.ReadAttribute())
					{
						if (reader.AttributeName() == "val")
						{
							font.Bold = reader.AttributeValue() != "0";
						}
					}
				}
				else if (reader.Value == "i")
				{
					font.Italic = true;
					while (reader.ReadAttribute())
					{
						if (reader.AttributeName() == "val")
						{
							font.Italic = reader.AttributeValue() != "0";
						}
					}
				}
				else if (reader.Value == "u")
				{
					bool hasUnderlineValue = false;
					while (reader.ReadAttribute())
					{
						if (reader.AttributeName() == "val")
						{
							hasUnderlineValue = true;
							string underline = reader.AttributeValue();
							// val="single" or "none" matches none of these branches, so Underline
							// keeps whatever it held before.
							if (underline == "double")
							{
								font.Underline = UnderlineType.Double;
							}
							else if (underline == "singleAccounting")
							{
								font.Underline = UnderlineType.SingleAccounting;
							}
							else if (underline == "doubleAccounting")
							{
								font.Underline = UnderlineType.DoubleAccounting;
							}
						}
						else
						{
							// Any attribute other than val on u sets Single.
							font.Underline = UnderlineType.Single;
						}
					}
					// A u element without val means a single underline.
					if (!hasUnderlineValue)
					{
						font.Underline = UnderlineType.Single;
					}
				}
				else if (reader.Value == "strike")
				{
					font.Strike = true;
					while (reader.ReadAttribute())
					{
						if (reader.AttributeName() == "val")
						{
							font.Strike = reader.AttributeValue() != "0";
						}
					}
				}
				else if (reader.Value == "vertAlign")
				{
					while (reader.ReadAttribute())
					{
						if (reader.AttributeName() == "val")
						{
							string position = reader.AttributeValue();
							// Only superscript and subscript are mapped; other vertAlign values
							// such as baseline leave the default.
							if (position == "superscript")
							{
								font.VertAlign = ScriptPosition.Superscript;
							}
							else if (position == "subscript")
							{
								font.VertAlign = ScriptPosition.Subscript;
							}
						}
					}
				}
				else if (reader.Value == "outline")
				{
					font.Outline = true;
					while (reader.ReadAttribute())
					{
						if (reader.AttributeName() == "val")
						{
							font.Outline = reader.AttributeValue() != "0";
						}
					}
				}
				else if (reader.Value == "shadow")
				{
					font.Shadow = true;
					while (reader.ReadAttribute())
					{
						if (reader.AttributeName() == "val")
						{
							font.Shadow = reader.AttributeValue() != "0";
						}
					}
				}
				else if (reader.Value == "condense")
				{
					font.Condense = true;
					while (reader.ReadAttribute())
					{
						if (reader.AttributeName() == "val")
						{
							font.Condense = reader.AttributeValue() != "0";
						}
					}
				}
				else if (reader.Value == "extend")
				{
					font.Extend = true;
					while (reader.ReadAttribute())
					{
						if (reader.AttributeName() == "val")
						{
							font.Extend = reader.AttributeValue() != "0";
						}
					}
				}
			}
			return font;
		}

		/// <summary>
		/// Returns null for a self-closing fill. A patternFill defaults to Solid until patternType
		/// is read, and the attribute scan stops there. With solidUsesBackground set, a solid
		/// fill's fgColor goes to Background and its bgColor is ignored; non-solid fills map fg to
		/// Foreground and bg to Background. If several fill children occur, the last one is
		/// returned.
		/// </summary>
		private static StyleBase ReadFill(XmlChunkReader reader, bool solidUsesBackground = true)
		{
			if (reader.IsEmptyElement)
			{
				return null;
			}
			StyleBase fill = null;
			int depth = reader.depth;
			while (reader.Read())
			{
				if (reader.depth <= depth)
				{
					break;
				}
				if (reader.NodeType != XmlNodeType.Element)
				{
					continue;
				}
				if (reader.Value == "patternFill")
				{
					PatternFillStyle pattern = new PatternFillStyle
					{
						PatternType = FillPattern.Solid
					};
					while (reader.ReadAttribute())
					{
						if (reader.AttributeName() == "patternType")
						{
							pattern.PatternType = (FillPattern)Enum.Parse(typeof(FillPattern), reader.AttributeValue(), true);
							break;
						}
					}
					if (reader.IsEmptyElement)
					{
						fill = pattern;
						continue;
					}
					int patternDepth = reader.depth;
					while (reader.Read())
					{
						if (reader.depth <= patternDepth)
						{
							// The pattern becomes the result only when its end is reached (or it
							// is self-closing).
							fill = pattern;
							break;
						}
						if (reader.NodeType != XmlNodeType.Element)
						{
							continue;
						}
						if (solidUsesBackground)
						{
							if (reader.Value == "fgColor")
							{
								if (pattern.PatternType == FillPattern.Solid)
								{
									pattern.Background = ReadColor(reader);
								}
								else
								{
									pattern.Foreground = ReadColor(reader);
								}
							}
							else if (reader.Value == "bgColor" && pattern.PatternType != FillPattern.Solid)
							{
								pattern.Background = ReadColor(reader);
							}
						}
						else if (reader.Value == "fgColor")
						{
							pattern.Foreground = ReadColor(reader);
						}
						else if (reader.Value == "bgColor")
						{
							pattern.Background = ReadColor(reader);
						}
					}
				}
				else if (reader.Value == "gradientFill")
				{
					GradientFillStyle gradient = new GradientFillStyle();
					while (reader.ReadAttribute())
					{
						switch (reader.AttributeName())
						{
							case "type":
								gradient.FillType = (GradientFillType)Enum.Parse(typeof(GradientFillType), reader.AttributeValue(), true);
								break;
							case "left":
								gradient.Left = reader.ParseDoubleValue();
								break;
							case "right":
								gradient.Right = reader.ParseDoubleValue();
								break;
							case "top":
								gradient.Top = reader.ParseDoubleValue();
								break;
							case "bottom":
								gradient.Bottom = reader.ParseDoubleValue();
								break;
							case "degree":
								gradient.Degree = reader.ParseDoubleValue();
								break;
						}
					}
					if (reader.IsEmptyElement)
					{
						fill = gradient;
						continue;
					}
					int gradientDepth = reader.depth;
					List<GradientStop5> stops = new List<GradientStop5>();
					while (reader.Read())
					{
						if (reader.depth <= gradientDepth)
						{
							// Stops are attached together with the gradient when the gradient
							// element closes.
							gradient.Stops = stops;
							fill = gradient;
							break;
						}
						if (reader.NodeType == XmlNodeType.Element && reader.Value == "stop")
						{
							stops.Add(ReadGradientStop(reader));
						}
					}
				}
			}
			return fill;
		}

		/// <summary>
		/// Reads a gradient stop's position (the scan stops after it) and then its color child, if
		/// any.
		/// </summary>
		private static GradientStop5 ReadGradientStop(XmlChunkReader reader)
		{
			GradientStop5 stop = new GradientStop5();
			while (reader.ReadAttribute())
			{
				if (reader.AttributeName() == "position")
				{
					stop.Position = reader.ParseDoubleValue();
					break;
				}
			}
			if (!reader.IsEmptyElement)
			{
				int depth = reader.depth;
				while (reader.Read())
				{
					if (reader.depth <= depth)
					{
						break;
					}
					if (reader.NodeType == XmlNodeType.Element && reader.Value == "color")
					{
						stop.Color = ReadColor(reader);
					}
				}
			}
			return stop;
		}

		private static CellAlignment2 ReadAlignment(XmlChunkReader reader)
		{
			CellAlignment2 alignment = new CellAlignment2();
			while (reader.ReadAttribute())
			{
				switch (reader.AttributeName())
				{
					case "horizontal":
						alignment.HorizontalAlign = (HorizontalAlignment)Enum.Parse(typeof(HorizontalAlignment), reader.AttributeValue(), true);
						break;
					case "vertical":
						alignment.VerticalAlign = (VerticalAlignment)Enum.Parse(typeof(VerticalAlignment), reader.AttributeValue(), true);
						break;
					case "indent":
						alignment.IndentLevel = reader.ParseIntValue();
						break;
					case "wrapText":
						alignment.WrapText = reader.AttributeAsBool();
						break;
					case "shrinkToFit":
						alignment.ShrinkToFit = reader.AttributeAsBool();
						break;
					case "textRotation":
						alignment.TextRotation = reader.ParseDoubleValue();
						break;
					case "readingOrder":
						// readingOrder is cast from its integer value without a range check.
						alignment.TextReadingOrder = (ReadingOrder)reader.ParseIntValue();
						break;
					case "justifyLastLine":
						alignment.JustifyLastLine = reader.AttributeAsBool();
						break;
					case "relativeIndent":
						alignment.RelativeIndent = reader.ParseIntValue();
						break;
				}
			}
			return alignment;
		}

		/// <summary>
		/// Reads each x14:conditionalFormatting block. Its pivot flag, xm:sqref ranges and cfRule
		/// children are collected, and the rules are attached to the ranges only after the block
		/// closes, so the position of xm:sqref does not matter. Text, expression and cell-value
		/// rules are added only if they have an x14:dxf child. dataBar and iconSet rules come from
		/// their own children. A block with no ranges contributes nothing.
		/// </summary>
		private static void ReadExtendedConditionalFormatting(IList<ConditionalFormatRule2> rules, XmlChunkReader reader, Worksheet3 sheet)
		{
			int depth = reader.depth;
			while (reader.Read())
			{
				if (reader.depth <= depth)
				{
					break;
				}
				if (reader.nodeKind == TagPosition.End || reader.Value != "x14:conditionalFormatting")
				{
					continue;
				}
				bool isPivot = false;
				while (reader.ReadAttribute())
				{
					if (reader.AttributeName() == "pivot")
					{
						isPivot = reader.AttributeAsBool();
					}
				}
				int formattingDepth = reader.depth;
				RangeList ranges = new RangeList();
				List<ConditionalFormatRule2> readRules = new List<ConditionalFormatRule2>();
				while (reader.Read())
				{
					if (reader.depth <= formattingDepth)
					{
						break;
					}
					if (reader.nodeKind == TagPosition.End)
					{
						continue;
					}
					if (reader.Value == "xm:sqref")
					{
						ranges = RangeList.Parse(reader.ReadText(false), RangeSeparator.Space);
						continue;
					}
					if (reader.Value != "x14:cfRule")
					{
						continue;
					}
					// Default type when the attribute is missing; in that case no rule object is
					// created here, and only x14:dataBar or x14:iconSet children can add one.
					ConditionalRuleType ruleType = ConditionalRuleType.DataBar;
					string id = string.Empty;
					int priority = -1;
					ConditionalFormatRule2 rule = null;
					while (reader.ReadAttribute())
					{
						string attribute = reader.AttributeName();
						if (attribute == "type")
						{
							ruleType = (ConditionalRuleType)Enum.Parse(typeof(ConditionalRuleType), reader.AttributeValue(), true);
							if (ruleType == ConditionalRuleType.ContainsText)
							{
								rule = new ExpressionRule();
								((ExpressionRule)rule).Priority = TextRuleOperator.ContainsText;
							}
							else if (ruleType == ConditionalRuleType.NotContainsText)
							{
								rule = new ExpressionRule();
								((ExpressionRule)rule).Priority = TextRuleOperator.NotContains;
							}
							else if (ruleType == ConditionalRuleType.BeginsWith)
							{
								rule = new ExpressionRule();
								((ExpressionRule)rule).Priority = TextRuleOperator.BeginsWith;
							}
							else if (ruleType == ConditionalRuleType.EndsWith)
							{
								rule = new ExpressionRule();
								((ExpressionRule)rule).Priority = TextRuleOperator.EndsWith;
							}
							else if (ruleType == ConditionalRuleType.Expression)
							{
								rule = new BlankOrErrorRule();
							}
							else if (ruleType == ConditionalRuleType.CellIs)
							{
								rule = new CellValueRule();
							}
							if (rule != null)
							{
								rule.Type = ruleType;
							}
						}
						else if (attribute == "id")
						{
							id = reader.AttributeValue();
						}
						else if (attribute == "priority")
						{
							priority = reader.ParseIntValue();
						}
						else if (attribute == "operator")
						{
							string operatorText = reader.AttributeValue();
							if (rule is CellValueRule)
							{
								((CellValueRule)rule).Operator = (CellIsOperator)Enum.Parse(typeof(CellIsOperator), operatorText, true);
							}
						}
						else if (attribute == "stopIfTrue" && rule != null)
						{
							rule.StopIfTrue = reader.AttributeAsBool();
						}
					}
					int ruleDepth = reader.depth;
					while (reader.Read())
					{
						if (reader.depth <= ruleDepth)
						{
							break;
						}
						if (reader.nodeKind == TagPosition.End)
						{
							continue;
						}
						if (reader.Value == "xm:f")
						{
							string formula = UnescapeText(reader.ReadText(false));
							// Formula text containing "SEARCH", "LEFT" or "RIGHT" anywhere
							// (ordinal, case-sensitive) is not stored, so such a text rule keeps
							// only the operator set from its type.
							if (formula.IndexOf("SEARCH", StringComparison.Ordinal) > -1 || formula.IndexOf("LEFT", StringComparison.Ordinal) > -1 || formula.IndexOf("RIGHT", StringComparison.Ordinal) > -1)
							{
								continue;
							}
							if (rule is ExpressionRule)
							{
								((ExpressionRule)rule).PriorityIndex = "=" + formula;
							}
							else if (rule is BlankOrErrorRule)
							{
								((BlankOrErrorRule)rule).PriorityIndex = new ValidationCell("=" + formula, InvariantFormats.e, ValidationType.Custom);
							}
							else if (rule is CellValueRule)
							{
								((CellValueRule)rule).Formulas.Add(new ValidationCell("=" + formula, InvariantFormats.e, ValidationType.Custom));
							}
						}
						else if (reader.Value == "x14:dxf")
						{
							// The dxf becomes a new column style; its index is the count after
							// adding minus one, so with 3 styles before, DxfId is 3. Priority and
							// id are attached to the rule only here.
							ISheetCore styles = ((RangeFormatStore)sheet.CellValues).Formats;
							CellFormat3 cellFormat = ReadDifferentialFormat(styles, reader);
							styles.AddColumnStyle(cellFormat);
							if (rule != null)
							{
								rule.Priority = priority;
								rule.Name = id;
								rule.DxfId = styles.ColumnStyleCount - 1;
								readRules.Add(rule);
							}
						}
						else if (reader.Value == "x14:dataBar")
						{
							DataBarRule2 dataBar = null;
							// Looks through the rules collected so far, which include the plain
							// conditionalFormatting rules read earlier in the document, for an
							// extended data bar whose Name equals this cfRule's id. The last match
							// is used. A match is updated in place and is not added again; without
							// one, a new data bar is created and added.
							foreach (ConditionalFormatRule2 existing in rules)
							{
								if (existing is DataBarRule2)
								{
									DataBarRule2 candidate = (DataBarRule2)existing;
									if (candidate.IsExtended && ((ConditionalFormatRule2)candidate).Name.Equals(id))
									{
										dataBar = candidate;
									}
								}
							}
							if (dataBar == null)
							{
								dataBar = new DataBarRule2();
								readRules.Add(dataBar);
							}
							dataBar.Type = ruleType;
							((ConditionalFormatRule2)dataBar).Name = id;
							while (reader.ReadAttribute())
							{
								string attribute = reader.AttributeName();
								if (attribute == "gradient")
								{
									dataBar.UseAutoRange = reader.AttributeAsBool();
								}
								else if (attribute == "minLength")
								{
									dataBar.MinPercent = reader.ParseIntValue();
								}
								else if (attribute == "maxLength")
								{
									dataBar.MaxPercent = reader.ParseIntValue();
								}
								else if (attribute == "border")
								{
									dataBar.SolidFill = reader.AttributeAsBool();
								}
								else if (attribute == "direction")
								{
									dataBar.Direction = (TextDirection2)Enum.Parse(typeof(TextDirection2), reader.AttributeValue(), true);
								}
								else if (attribute == "negativeBarBorderColorSameAsPositive")
								{
									dataBar.UseBaseBorder = reader.AttributeAsBool();
								}
								else if (attribute == "negativeBarColorSameAsPositive")
								{
									dataBar.UseNegativeFill = reader.AttributeAsBool();
								}
								else if (attribute == "axisPosition")
								{
									dataBar.AxisPosition = (AutoOrNoneMode)Enum.Parse(typeof(AutoOrNoneMode), reader.AttributeValue(), true);
								}
							}
							List<ConditionalValue> thresholds = new List<ConditionalValue>();
							int barDepth = reader.depth;
							while (reader.Read())
							{
								if (reader.depth <= barDepth)
								{
									break;
								}
								if (reader.nodeKind == TagPosition.End)
								{
									continue;
								}
								if (reader.Value == "x14:cfvo")
								{
									ConditionalValue threshold = new ConditionalValue();
									while (reader.ReadAttribute())
									{
										if (reader.AttributeName() == "type")
										{
											threshold.kind = (ColorScaleValueType)Enum.Parse(typeof(ColorScaleValueType), reader.AttributeValue(), true);
										}
									}
									if (reader.nodeKind != TagPosition.StartEnd)
									{
										int valueDepth = reader.depth;
										while (reader.Read())
										{
											if (reader.depth <= valueDepth)
											{
												break;
											}
											if (reader.nodeKind != TagPosition.End && reader.Value == "xm:f")
											{
												threshold.Value = "=" + UnescapeText(reader.ReadText(false));
											}
										}
									}
									thresholds.Add(threshold);
								}
								else if (reader.Value == "x14:fillColor")
								{
									dataBar.BarFill = ReadColor(reader);
								}
								else if (reader.Value == "x14:borderColor")
								{
									dataBar.BorderColor = ReadColor(reader);
								}
								else if (reader.Value == "x14:axisColor")
								{
									dataBar.AxisColor = ReadColor(reader);
								}
								else if (reader.Value == "x14:negativeBorderColor")
								{
									dataBar.NegativeBorderColor = ReadColor(reader);
								}
								else if (reader.Value == "x14:negativeFillColor")
								{
									dataBar.NegativeFill = ReadColor(reader);
								}
							}
							// Thresholds are replaced only when the extension supplied some, so
							// those read from the plain rule survive otherwise.
							if (thresholds.Count > 0)
							{
								dataBar.Thresholds = thresholds;
							}
						}
						else if (reader.Value == "x14:iconSet")
						{
							// A fresh icon set rule is created for every x14:iconSet, using the
							// priority parsed from the cfRule.
							IconSetRule2 iconRule = new IconSetRule2();
							iconRule.Type = ConditionalRuleType.IconSet;
							((ConditionalFormatRule2)iconRule).Priority = priority;
							List<IconSetSelection> icons = new List<IconSetSelection>();
							bool isCustom = false;
							while (reader.ReadAttribute())
							{
								string attribute = reader.AttributeName();
								if (attribute == "iconSet")
								{
									iconRule.PriorityIndex = IconSetTable.ParseIconSet(reader.AttributeValue());
								}
								else if (attribute == "showValue")
								{
									iconRule.HideValues = reader.AttributeAsBool();
								}
								else if (attribute == "percent")
								{
									iconRule.ShowIconOnly = reader.AttributeAsBool();
								}
								else if (attribute == "reverse")
								{
									iconRule.ReverseOrder = reader.AttributeAsBool();
								}
								else if (attribute == "custom")
								{
									isCustom = reader.AttributeAsBool();
								}
							}
							List<ConditionalValue> thresholds = new List<ConditionalValue>();
							int setDepth = reader.depth;
							while (reader.Read())
							{
								if (reader.depth <= setDepth)
								{
									break;
								}
								if (reader.nodeKind == TagPosition.End)
								{
									continue;
								}
								if (reader.Value == "x14:cfvo")
								{
									ConditionalValue threshold = new ConditionalValue();
									while (reader.ReadAttribute())
									{
										string attribute = reader.AttributeName();
										if (attribute == "type")
										{
											threshold.kind = (ColorScaleValueType)Enum.Parse(typeof(ColorScaleValueType), reader.AttributeValue(), true);
										}
										if (attribute == "gte")
										{
											threshold.isInclusive = reader.AttributeAsBool();
										}
									}
									if (reader.nodeKind != TagPosition.StartEnd)
									{
										int valueDepth = reader.depth;
										while (reader.Read())
										{
											if (reader.depth <= valueDepth)
											{
												break;
											}
											if (reader.nodeKind != TagPosition.End && reader.Value == "xm:f")
											{
												threshold.Value = "=" + UnescapeText(reader.ReadText(false));
											}
										}
									}
									thresholds.Add(threshold);
								}
								else if (reader.Value == "x14:cfIcon")
								{
									IconSetSelection icon = default(IconSetSelection);
									while (reader.ReadAttribute())
									{
										string attribute = reader.AttributeName();
										if (attribute == "iconSet")
										{
											icon.IconSet = IconSetTable.ParseIconSet(reader.AttributeValue());
										}
										else if (attribute == "iconId")
										{
											icon.IconIndex = reader.ParseIntValue();
										}
									}
									icons.Add(icon);
								}
							}
							// cfIcon entries are kept in document order as the per-threshold
							// icons.
							iconRule.IconStates = new CellList(icons.ToArray());
							if (isCustom)
							{
								iconRule.IsCustom = isCustom;
							}
							if (thresholds.Count > 0)
							{
								iconRule.Thresholds = thresholds;
							}
							readRules.Add(iconRule);
						}
					}
				}
				if (ranges.Count > 0)
				{
					foreach (ConditionalFormatRule2 rule in readRules)
					{
						rule.AppliesTo = ranges;
						rule.IsSuspended = isPivot;
						rules.Add(rule);
					}
				}
			}
		}

		/// <summary>
		/// Reads x14 data validations. Formulas sit inside xm:f children of x14:formula1 and
		/// x14:formula2, and the range may come from an xm:sqref child. A validation is kept only
		/// when Range2 is non-null once the element is read.
		/// </summary>
		private static void ReadExtendedDataValidations(DataValidationCollection validations, XmlChunkReader reader)
		{
			int depth = reader.depth;
			while (reader.Read())
			{
				if (reader.depth <= depth)
				{
					break;
				}
				if (reader.nodeKind == TagPosition.End || reader.Value != "x14:dataValidation")
				{
					continue;
				}
				DataValidation3 validation = new DataValidation3();
				// These three flags start off, so an attribute that is absent means the feature is
				// off.
				validation.IgnoreBlank = false;
				validation.InCellDropdown = false;
				validation.ShowErrorMessage = false;
				while (reader.ReadAttribute())
				{
					switch (reader.AttributeName())
					{
						case "type":
							validation.Type = (ValidationType)Enum.Parse(typeof(ValidationType), reader.AttributeValue(), true);
							break;
						case "operator":
							validation.Operator = (ValidationOperator2)Enum.Parse(typeof(ValidationOperator2), reader.AttributeValue(), true);
							break;
						case "errorStyle":
							validation.ErrorStyle = (ErrorStyle)Enum.Parse(typeof(ErrorStyle), reader.AttributeValue(), true);
							break;
						case "imeMode":
							validation.ImeMode = (IMEModeType)Enum.Parse(typeof(IMEModeType), reader.AttributeValue(), true);
							break;
						case "allowBlank":
							validation.IgnoreBlank = reader.AttributeAsBool();
							break;
						case "showDropDown":
							validation.ShowInputMessage = reader.AttributeAsBool();
							break;
						case "showInputMessage":
							validation.InCellDropdown = reader.AttributeAsBool();
							break;
						case "showErrorMessage":
							validation.ShowErrorMessage = reader.AttributeAsBool();
							break;
						case "errorTitle":
							validation.ErrorTitle = reader.AttributeValue();
							break;
						case "error":
							// Message text is XML-unescaped, then underscore escapes are decoded.
							validation.ErrorMessage = XmlHelper.DecodeUnderscoreEscapes(StringHelper.UnescapeXml(reader.AttributeValue()));
							break;
						case "promptTitle":
							validation.InputTitle = reader.AttributeValue();
							break;
						case "prompt":
							validation.InputMessage = XmlHelper.DecodeUnderscoreEscapes(StringHelper.UnescapeXml(reader.AttributeValue()));
							break;
						case "sqref":
							validation.RangeAddress = reader.AttributeValue();
							break;
					}
				}
				if (reader.nodeKind == TagPosition.Start)
				{
					int validationDepth = reader.depth;
					while (reader.Read())
					{
						if (reader.depth <= validationDepth)
						{
							break;
						}
						if (reader.nodeKind == TagPosition.End)
						{
							continue;
						}
						if (reader.Value == "x14:formula1")
						{
							int formulaDepth = reader.depth;
							while (reader.Read())
							{
								if (reader.depth <= formulaDepth)
								{
									break;
								}
								if (reader.nodeKind != TagPosition.End && reader.Value == "xm:f")
								{
									string formula = UnescapeText(reader.ReadText(false));
									// A quoted formula1 is a literal list or value. For Custom
									// validations it is kept as a formula with its quotes ("="
									// prepended); otherwise every quote is removed, so
									// "\"Yes,No\"" becomes "Yes,No". Unquoted text goes through
									// ParseValidationValue.
									if (formula.StartsWith("\"", StringComparison.Ordinal))
									{
										if (validation.Type == ValidationType.Custom)
										{
											validation.SetFormula(FormulaSlot.Formula1, "=" + formula);
										}
										else
										{
											validation.SetFormula(FormulaSlot.Formula1, formula.Replace("\"", ""));
										}
									}
									else
									{
										object value = ParseValidationValue(validation, formula);
										validation.SetFormula(FormulaSlot.Formula1, value);
									}
								}
							}
						}
						else if (reader.Value == "x14:formula2")
						{
							int formulaDepth = reader.depth;
							while (reader.Read())
							{
								if (reader.depth <= formulaDepth)
								{
									break;
								}
								if (reader.nodeKind != TagPosition.End && reader.Value == "xm:f")
								{
									string formula = UnescapeText(reader.ReadText(false));
									// For formula2, quotes are always removed whatever the
									// validation type.
									if (formula.StartsWith("\"", StringComparison.Ordinal))
									{
										validation.SetFormula(FormulaSlot.Formula2, formula.Replace("\"", ""));
									}
									else
									{
										object value = ParseValidationValue(validation, formula);
										validation.SetFormula(FormulaSlot.Formula2, value);
									}
								}
							}
						}
						else if (reader.Value == "xm:sqref")
						{
							validation.RangeAddress = reader.ReadText(false);
						}
					}
				}
				if (validation.Range2 != null)
				{
					validations.Rules.Add(validation);
				}
			}
		}

		/// <summary>
		/// Dispatches the extension blocks of the sheet's extLst: conditional formatting and data
		/// validations by their option flags, sparklines only with options.IsNone, and slicers with
		/// options.HasShapes. Unknown children of an ext are read past.
		/// </summary>
		private static void ReadExtensionList(Worksheet3 sheet, Dictionary<string, string> relations, IList<ConditionalFormatRule2> rules, XmlChunkReader reader, IPackageArchive archive, Dictionary<string, object> context, ImportOptions options)
		{
			ISparklineCollection sparklines = sheet.Errors;
			int depth = reader.depth;
			while (reader.Read())
			{
				if (reader.depth <= depth)
				{
					break;
				}
				if (reader.nodeKind == TagPosition.End || reader.Value != "ext")
				{
					continue;
				}
				int extensionDepth = reader.depth;
				while (reader.Read())
				{
					if (reader.depth <= extensionDepth)
					{
						break;
					}
					if (reader.nodeKind == TagPosition.End)
					{
						continue;
					}
					string name = reader.Value;
					if (name == "x14:conditionalFormattings")
					{
						if (options.HasConditionalFormatting)
						{
							ReadExtendedConditionalFormatting(rules, reader, sheet);
						}
					}
					else if (name == "x14:dataValidations")
					{
						if (options.HasDataValidation)
						{
							ReadExtendedDataValidations(sheet.Shapes2, reader);
						}
					}
					else if (name == "x14:sparklineGroups")
					{
						if (options.IsNone)
						{
							sparklines.Groups = ReadSparklineGroups(reader, sheet);
						}
					}
					else if (name == "x14:slicerList" && options.HasShapes)
					{
						if (context.TryGetValue("slicerCaches", out object slicerCaches))
						{
							// The slicer cache map comes from the shared context when present; the
							// as cast yields null if the entry holds another type.
							ReadSlicerList(archive, reader, sheet, relations, slicerCaches as Dictionary<string, int>);
						}
						else
						{
							ReadSlicerList(archive, reader, sheet, relations, null);
						}
					}
				}
			}
		}

		/// <summary>
		/// Each x14:slicer r:id is resolved through relations and handed to SlicerReader without
		/// any path rewriting; an unknown id makes the Dictionary indexer throw
		/// KeyNotFoundException.
		/// </summary>
		private static void ReadSlicerList(IPackageArchive archive, XmlChunkReader reader, Worksheet3 sheet, Dictionary<string, string> relations, Dictionary<string, int> slicerCaches)
		{
			int depth = reader.depth;
			while (reader.Read())
			{
				if (reader.depth <= depth)
				{
					break;
				}
				if (reader.nodeKind == TagPosition.End || reader.Value != "x14:slicer")
				{
					continue;
				}
				while (reader.ReadAttribute())
				{
					if (reader.AttributeName() == "r:id")
					{
						string id = reader.AttributeValue();
						SlicerReader.LoadSlicers(archive, sheet, relations[id], slicerCaches);
					}
				}
			}
		}

		/// <summary>
		/// Builds one SparklineGroup2 per x14:sparklineGroup, with blanks shown as zero unless
		/// displayEmptyCellsAs is "gap" or "span". Boolean-like attributes are true only when they
		/// parse to 1. The finished list is reversed, so groups come back in the opposite of
		/// document order.
		/// </summary>
		private static List<SparklineGroup2> ReadSparklineGroups(XmlChunkReader reader, Worksheet3 sheet)
		{
			List<SparklineGroup2> groups = new List<SparklineGroup2>();
			int depth = reader.depth;
			while (reader.Read())
			{
				if (reader.depth <= depth)
				{
					break;
				}
				if (reader.nodeKind == TagPosition.End || reader.Value != "x14:sparklineGroup")
				{
					continue;
				}
				SparklineGroup2 group = new SparklineGroup2(sheet.Errors)
				{
					DisplayBlanks = DisplayBlanksAs.Zero
				};
				string formula = null;
				while (reader.ReadAttribute())
				{
					switch (reader.AttributeName())
					{
						case "manualMax":
							group.ManualMin = reader.ParseDoubleValue();
							break;
						case "manualMin":
							group.ManualMax = reader.ParseDoubleValue();
							break;
						case "lineWeight":
							group.LineWidth = reader.ParseDoubleValue();
							break;
						case "type":
							// Only "column" maps to Column; any other type value, including
							// "stacked", maps to ColumnStacked100. A missing type keeps the
							// constructor's default.
							if (reader.AttributeValue() == "column")
							{
								group.SparkType = SparkType.Column;
							}
							else
							{
								group.SparkType = SparkType.ColumnStacked100;
							}
							break;
						case "displayEmptyCellsAs":
							{
								string displayBlanks = reader.AttributeValue();
								if (displayBlanks == "gap")
								{
									group.DisplayBlanks = DisplayBlanksAs.NotPlotted;
								}
								else if (displayBlanks == "span")
								{
									group.DisplayBlanks = DisplayBlanksAs.Interpolated;
								}
								break;
							}
						case "markers":
							group.ShowFirst = reader.ParseIntValue() == 1;
							break;
						case "high":
							group.ShowLast = reader.ParseIntValue() == 1;
							break;
						case "low":
							group.ShowHigh = reader.ParseIntValue() == 1;
							break;
						case "first":
							group.ShowLow = reader.ParseIntValue() == 1;
							break;
						case "last":
							group.ShowNegative = reader.ParseIntValue() == 1;
							break;
						case "negative":
							group.ShowMarkers = reader.ParseIntValue() == 1;
							break;
						case "displayXAxis":
							group.ShowAxis = reader.ParseIntValue() == 1;
							break;
						case "displayHidden":
							group.ShowHiddenData = reader.ParseIntValue() == 1;
							break;
						case "minAxisType":
							group.AxisGroupMin = reader.AttributeValue();
							break;
						case "maxAxisType":
							group.AxisGroupMax = reader.AttributeValue();
							break;
						case "rightToLeft":
							group.Locked = reader.ParseIntValue() == 1;
							break;
						case "dateAxis":
							group.RightToLeft = reader.ParseIntValue() == 1;
							break;
					}
				}
				int groupDepth = reader.depth;
				while (reader.Read())
				{
					if (reader.depth <= groupDepth)
					{
						break;
					}
					if (reader.nodeKind == TagPosition.End)
					{
						continue;
					}
					switch (reader.Value)
					{
						case "x14:colorSeries":
							group.LineColor = ReadColor(reader);
							break;
						case "x14:colorNegative":
							group.MarkerColor = ReadColor(reader);
							break;
						case "x14:colorAxis":
							group.FirstPointColor = ReadColor(reader);
							break;
						case "x14:colorMarkers":
							group.LastPointColor = ReadColor(reader);
							break;
						case "x14:colorFirst":
							group.HighPointColor = ReadColor(reader);
							break;
						case "x14:colorLast":
							group.LowPointColor = ReadColor(reader);
							break;
						case "x14:colorHigh":
							group.NegativePointColor = ReadColor(reader);
							break;
						case "x14:colorLow":
							group.MarkersColor = ReadColor(reader);
							break;
						case "xm:f":
							formula = reader.ReadText(false);
							break;
						case "x14:sparklines":
							group.Items = ReadSparklines(reader, sheet);
							// The group's data range can be resolved only if xm:f came before
							// x14:sparklines. It is evaluated relative to the first sparkline's
							// location, and the first range of the result is taken. The sheet name
							// is dropped when the first item's own data range is on this sheet.
							if (formula != null && group.Items.Count > 0)
							{
								SparklineItem firstItem = group.Items[0];
								CalcReferenceBase reference = (CalcReferenceBase)sheet.Workbook2.CalculationEngine.EvaluateDefinedName(formula, firstItem.Location.Row, firstItem.Location.Column);
								group.DataRange = reference.Ranges.ToList()[0];
								if (firstItem.DataRange.SheetName == sheet.Name)
								{
									CellReference dataRange = group.DataRange;
									dataRange.SheetName = null;
									group.DataRange = dataRange;
								}
							}
							break;
					}
				}
				groups.Add(group);
			}
			groups.Reverse();
			return groups;
		}

		/// <summary>
		/// Each x14:sparkline collects its xm:f formula and xm:sqref location. The data range is
		/// evaluated when xm:sqref is read, so the formula must come first; an empty formula leaves
		/// DataRange unset. A reference to this sheet loses its sheet name, so it stays relative to
		/// the sheet.
		/// </summary>
		private static List<SparklineItem> ReadSparklines(XmlChunkReader reader, Worksheet3 sheet)
		{
			List<SparklineItem> items = new List<SparklineItem>();
			int depth = reader.depth;
			while (reader.Read())
			{
				if (reader.depth <= depth)
				{
					break;
				}
				if (reader.nodeKind == TagPosition.End || reader.Value != "x14:sparkline")
				{
					continue;
				}
				SparklineItem item = new SparklineItem(sheet.Errors);
				int itemDepth = reader.depth;
				string formula = "";
				while (reader.Read())
				{
					if (reader.depth <= itemDepth)
					{
						break;
					}
					if (reader.nodeKind == TagPosition.End)
					{
						continue;
					}
					if (reader.Value == "xm:f")
					{
						formula = reader.ReadText(false);
					}
					else if (reader.Value == "xm:sqref")
					{
						item.Location = CellRange4.Parse(reader.ReadText(false));
						if (formula != "")
						{
							CalcReferenceBase reference = (CalcReferenceBase)sheet.Workbook2.CalculationEngine.EvaluateDefinedName(formula, item.Location.Row, item.Location.Column);
							CellReference dataRange = reference.Ranges.ToList()[0];
							if (dataRange.SheetName == sheet.Name)
							{
								dataRange.SheetName = null;
							}
							item.DataRange = dataRange;
						}
					}
				}
				items.Add(item);
			}
			return items;
		}

		/// <summary>
		/// Each hyperlink gets its range from ref, and its address from the relation target when
		/// r:id is present (parsed by Hyperlink2.ParseAddress). It is then appended to the sheet's
		/// HyperlinkCollection. An r:id not found in relations makes the Dictionary indexer throw
		/// KeyNotFoundException.
		/// </summary>
		private static void ReadHyperlinks(Worksheet3 sheet, Dictionary<string, string> relations, XmlChunkReader reader)
		{
			int depth = reader.depth;
			while (reader.Read())
			{
				if (reader.depth <= depth)
				{
					break;
				}
				if (reader.NodeType != XmlNodeType.Element || reader.Value != "hyperlink")
				{
					continue;
				}
				Hyperlink2 hyperlink = new Hyperlink2();
				HyperlinkCollection hyperlinks = sheet.CellData2 as HyperlinkCollection;
				while (reader.ReadAttribute())
				{
					switch (reader.AttributeName())
					{
						case "ref":
							hyperlink.TargetRange = CellRange4.Parse(reader.AttributeValue());
							break;
						case "r:id":
							{
								string id = reader.AttributeValue();
								string target = relations[id];
								Hyperlink2.ParseAddress(hyperlink, target);
								break;
							}
						case "location":
							hyperlink.TextToDisplay = reader.AttributeValue();
							break;
						case "tooltip":
							hyperlink.ScreenTip = reader.AttributeValue();
							break;
						case "display":
							hyperlink.Target = reader.AttributeValue();
							break;
					}
				}
				hyperlinks.Links.Add(hyperlink);
			}
		}

		/// <summary>
		/// A self-closing sortState returns before its attributes are read, so it keeps none of
		/// them. sortMethod is parsed with case-sensitive Enum.Parse, unlike the other enum
		/// attributes in this class.
		/// </summary>
		private static void ReadSortState(XmlChunkReader reader, AutoFilter sortState)
		{
			if (reader.IsEmptyElement)
			{
				return;
			}
			while (reader.ReadAttribute())
			{
				switch (reader.AttributeName())
				{
					case "columnSort":
						sortState.IsRowBased = reader.AttributeAsBool();
						break;
					case "caseSensitive":
						sortState.IsColumnBased = reader.AttributeAsBool();
						break;
					case "sortMethod":
						sortState.Parent = (TextSortMethod)Enum.Parse(typeof(TextSortMethod), reader.AttributeValue());
						break;
					case "ref":
						sortState.Range = CellRange4.Parse(reader.AttributeValue());
						break;
				}
			}
			int depth = reader.depth;
			while (reader.Read())
			{
				if (reader.depth <= depth)
				{
					break;
				}
				if (reader.NodeType == XmlNodeType.Element && reader.Value == "sortCondition")
				{
					sortState.Columns.Add(ReadSortCondition(reader));
				}
				// Checked again after a sortCondition in case reading it already reached the end
				// of sortState.
				if (reader.depth <= depth)
				{
					break;
				}
			}
		}

		/// <summary>
		/// Replaces the sheet's custom views with those in the file. Each customSheetView reuses
		/// the sheet-level readers for its pane, selection, autoFilter (with a null sheet, so
		/// AutoFilterMode is untouched), page breaks, header/footer, margins, page setup and print
		/// options. Page setup relations are recorded just as for the sheet itself.
		/// </summary>
		private static void ReadCustomSheetViews(Worksheet3 sheet, Dictionary<string, string> relations, XmlChunkReader reader, Dictionary<object, string> pageSetupRelations)
		{
			sheet.ViewOptions.Options.Clear();
			int depth = reader.depth;
			while (reader.Read())
			{
				if (reader.depth <= depth)
				{
					break;
				}
				if (reader.NodeType != XmlNodeType.Element || reader.Value != "customSheetView")
				{
					continue;
				}
				SheetViewOptions view = new SheetViewOptions(sheet);
				while (reader.ReadAttribute())
				{
					switch (reader.AttributeName())
					{
						case "colorId":
							view.RowHeight = reader.ParseIntValue();
							break;
						case "filter":
							view.ShowHeadings = reader.AttributeAsBool();
							break;
						case "filterUnique":
							view.ShowGridlines = reader.AttributeAsBool();
							break;
						case "fitToPage":
							view.ShowFormulas = reader.AttributeAsBool();
							break;
						case "guid":
							view.Title = reader.AttributeValue();
							break;
						case "hiddenColumns":
							view.ShowRowHeaders = reader.AttributeAsBool();
							break;
						case "hiddenRows":
							view.ShowColumnHeaders = reader.AttributeAsBool();
							break;
						case "outlineSymbols":
							view.ShowObjects = reader.AttributeAsBool();
							break;
						case "printArea":
							view.ShowComments = reader.AttributeAsBool();
							break;
						case "scale":
							view.Zoom = reader.ParseSignedInt();
							break;
						case "showAutoFilter":
							view.ShowScrollBars = reader.AttributeAsBool();
							break;
						case "showFormulas":
							view.ShowTabs = reader.AttributeAsBool();
							break;
						case "showGridLines":
							view.ShowFormulaBar = reader.AttributeAsBool();
							break;
						case "showPageBreaks":
							view.ShowRuler = reader.AttributeAsBool();
							break;
						case "showRowCol":
							view.ShowStatusBar = reader.AttributeAsBool();
							break;
						case "showRuler":
							view.ShowTitles = reader.AttributeAsBool();
							break;
						case "state":
							view.ViewVisibility = (Visibility)Enum.Parse(typeof(Visibility), reader.AttributeValue(), true);
							break;
						case "topLeftCell":
							{
								string topLeft = reader.AttributeValue();
								view.Margins = new IntPair
								{
									First = CellAddressing.GetRowIndex(topLeft),
									Second = CellAddressing.GetColumnIndex(topLeft)
								};
								break;
							}
						case "view":
							view.ViewMode = (ViewMode)Enum.Parse(typeof(ViewMode), reader.AttributeValue(), true);
							break;
						case "showZeros":
							view.Selected = reader.AttributeAsBool();
							break;
					}
				}
				if (reader.nodeKind == TagPosition.Start)
				{
					int viewDepth = reader.depth;
					while (reader.Read())
					{
						if (reader.depth <= viewDepth)
						{
							break;
						}
						if (reader.NodeType != XmlNodeType.Element)
						{
							continue;
						}
						switch (reader.Value)
						{
							case "pane":
								view.Pane = ReadPane(reader);
								break;
							case "selection":
								view.Selection = ReadSelection(reader);
								break;
							case "autoFilter":
								{
									AutoFilterColumn autoFilter = new AutoFilterColumn();
									ReadAutoFilter(null, autoFilter, reader);
									view.Settings = autoFilter;
									break;
								}
							case "colBreaks":
								view.Items = ReadPageBreaks(reader);
								break;
							case "rowBreaks":
								view.SecondaryItems = ReadPageBreaks(reader);
								break;
							case "headerFooter":
								view.Theme = ReadHeaderFooter(reader);
								break;
							case "pageMargins":
								view.Customization = ReadPageMargins(reader);
								break;
							case "pageSetup":
								view.Links = ReadPageSetup(reader, relations, pageSetupRelations);
								break;
							case "printOptions":
								view.PrintLayout = ReadPrintOptions(reader);
								break;
						}
					}
				}
				sheet.ViewOptions.Options.Add(view);
			}
		}

		/// <summary>
		/// Each call returns a new PageMargins; margins without an attribute keep their defaults.
		/// </summary>
		private static PageMargins ReadPageMargins(XmlChunkReader reader)
		{
			PageMargins margins = new PageMargins();
			while (reader.ReadAttribute())
			{
				switch (reader.AttributeName())
				{
					case "left":
						margins.Left = reader.ParseDoubleValue();
						break;
					case "right":
						margins.Right = reader.ParseDoubleValue();
						break;
					case "top":
						margins.Top = reader.ParseDoubleValue();
						break;
					case "bottom":
						margins.Bottom = reader.ParseDoubleValue();
						break;
					case "header":
						margins.Header = reader.ParseDoubleValue();
						break;
					case "footer":
						margins.Footer = reader.ParseDoubleValue();
						break;
				}
			}
			return margins;
		}

		/// <summary>
		/// Only cellColor, fontColor and icon change FilterOn; "value" or anything else leaves the
		/// default. customList is split on commas. iconId uses int.Parse, which throws on
		/// non-numeric text.
		/// </summary>
		private static AutoFilterColumn2 ReadSortCondition(XmlChunkReader reader)
		{
			AutoFilterColumn2 condition = new AutoFilterColumn2();
			while (reader.ReadAttribute())
			{
				switch (reader.AttributeName())
				{
					case "descending":
						condition.IsValueFilter = reader.AttributeAsBool();
						break;
					case "sortBy":
						{
							string sortBy = reader.AttributeValue();
							if (sortBy == "cellColor")
							{
								condition.FilterOn = SortOnType.CellColor;
							}
							else if (sortBy == "fontColor")
							{
								condition.FilterOn = SortOnType.FontColor;
							}
							else if (sortBy == "icon")
							{
								condition.FilterOn = SortOnType.CellIcon;
							}
							break;
						}
					case "ref":
						condition.Range = CellRange4.Parse(reader.AttributeValue());
						break;
					case "customList":
						condition.Values = StringHelper.SplitValues(reader.AttributeValue(), ',');
						break;
					case "dxfId":
						condition.Owner3 = reader.ParseIntValue();
						break;
					case "iconSet":
						condition.Children = IconSetTable.ParseIconSet(reader.AttributeValue());
						break;
					case "iconId":
						condition.ChildLists = int.Parse(reader.AttributeValue());
						break;
				}
			}
			return condition;
		}

		/// <summary>
		/// Decodes a color element. Kind and Value come from whichever of rgb, theme, auto or
		/// indexed appears last, and Flags accumulate which parts were present. theme="4"
		/// tint="-0.25" gives Kind Theme, Value 4, Tint -0.25 and Flags ColorType|Value|Tint. The
		/// value of auto is not read, so auto="0" still sets Kind Auto.
		/// </summary>
		public static ExcelColor ReadColor(XmlChunkReader reader)
		{
			ExcelColor color = default(ExcelColor);
			while (reader.ReadAttribute())
			{
				switch (reader.AttributeName())
				{
					case "rgb":
						color.Kind = ColorKind.RGB;
						color.Value = ExcelColor.ParseHex(reader.AttributeValue());
						color.Flags |= ColorParts.ColorType | ColorParts.Value;
						break;
					case "theme":
						color.Kind = ColorKind.Theme;
						color.Value = reader.ParseIntValue();
						color.Flags |= ColorParts.ColorType | ColorParts.Value;
						break;
					case "tint":
						color.Tint = reader.ParseDoubleValue();
						color.Flags |= ColorParts.Tint;
						break;
					case "auto":
						color.Kind = ColorKind.Auto;
						color.Flags |= ColorParts.ColorType;
						break;
					case "indexed":
						color.Kind = ColorKind.Index;
						color.Value = reader.ParseIntValue();
						color.Flags |= ColorParts.ColorType | ColorParts.Value;
						break;
				}
			}
			return color;
		}

		/// <summary>
		/// Reads the dataValidations container's attributes, then each dataValidation child.
		/// Five-digit entities in formula text are converted before XML unescaping. A self-closing
		/// container returns after its attributes.
		/// </summary>
		private static void ReadDataValidations(DataValidationCollection validations, XmlChunkReader reader)
		{
			while (reader.ReadAttribute())
			{
				switch (reader.AttributeName())
				{
					case "disablePrompts":
						validations.IsDirty = reader.AttributeAsBool();
						break;
					case "xWindow":
						validations.Order = reader.ParseIntValue();
						break;
					case "yWindow":
						validations.Version = reader.ParseIntValue();
						break;
				}
			}
			if (reader.nodeKind != TagPosition.Start)
			{
				return;
			}
			int depth = reader.depth;
			while (reader.Read())
			{
				if (reader.depth <= depth)
				{
					break;
				}
				if (reader.nodeKind == TagPosition.End || reader.Value != "dataValidation")
				{
					continue;
				}
				DataValidation3 validation = new DataValidation3();
				// Same off-by-default flags as the extension reader, so absent attributes disable
				// these features.
				validation.IgnoreBlank = false;
				validation.InCellDropdown = false;
				validation.ShowErrorMessage = false;
				while (reader.ReadAttribute())
				{
					switch (reader.AttributeName())
					{
						case "type":
							validation.Type = (ValidationType)Enum.Parse(typeof(ValidationType), reader.AttributeValue(), true);
							break;
						case "operator":
							validation.Operator = (ValidationOperator2)Enum.Parse(typeof(ValidationOperator2), reader.AttributeValue(), true);
							break;
						case "errorStyle":
							validation.ErrorStyle = (ErrorStyle)Enum.Parse(typeof(ErrorStyle), reader.AttributeValue(), true);
							break;
						case "imeMode":
							validation.ImeMode = (IMEModeType)Enum.Parse(typeof(IMEModeType), reader.AttributeValue(), true);
							break;
						case "allowBlank":
							validation.IgnoreBlank = reader.AttributeAsBool();
							break;
						case "showDropDown":
							validation.ShowInputMessage = reader.AttributeAsBool();
							break;
						case "showInputMessage":
							validation.InCellDropdown = reader.AttributeAsBool();
							break;
						case "showErrorMessage":
							validation.ShowErrorMessage = reader.AttributeAsBool();
							break;
						case "errorTitle":
							validation.ErrorTitle = StringHelper.UnescapeXml(reader.AttributeValue());
							break;
						case "error":
							validation.ErrorMessage = StringHelper.UnescapeXml(reader.AttributeValue());
							break;
						case "promptTitle":
							validation.InputTitle = StringHelper.UnescapeXml(reader.AttributeValue());
							break;
						case "prompt":
							validation.InputMessage = XmlHelper.DecodeUnderscoreEscapes(StringHelper.UnescapeXml(reader.AttributeValue()));
							break;
						case "sqref":
							validation.RangeAddress = reader.AttributeValue();
							break;
					}
				}
				if (reader.nodeKind == TagPosition.Start)
				{
					int validationDepth = reader.depth;
					while (reader.Read())
					{
						if (reader.depth <= validationDepth)
						{
							break;
						}
						if (reader.nodeKind == TagPosition.End)
						{
							continue;
						}
						if (reader.Value == "formula1")
						{
							string formula = UnescapeText(EntityPattern.Replace(reader.ReadText(false), ConvertCodePointMatch));
							if (formula.StartsWith("\"", StringComparison.Ordinal))
							{
								if (validation.Type == ValidationType.Custom)
								{
									validation.SetFormula(FormulaSlot.Formula1, "=" + formula);
								}
								else
								{
									validation.SetFormula(FormulaSlot.Formula1, formula.Replace("\"", ""));
								}
							}
							else
							{
								object value = ParseValidationValue(validation, formula);
								validation.SetFormula(FormulaSlot.Formula1, value);
							}
						}
						else if (reader.Value == "formula2")
						{
							string formula = UnescapeText(EntityPattern.Replace(reader.ReadText(false), ConvertCodePointMatch));
							if (formula.StartsWith("\"", StringComparison.Ordinal))
							{
								validation.SetFormula(FormulaSlot.Formula2, formula.Replace("\"", ""));
							}
							else
							{
								object value = ParseValidationValue(validation, formula);
								validation.SetFormula(FormulaSlot.Formula2, value);
							}
						}
					}
				}
				// Validations whose Range2 is still null after reading are not added.
				if (validation.Range2 != null)
				{
					validations.Rules.Add(validation);
				}
			}
		}

		/// <summary>
		/// Scans the list and records the index of the last comments relationship and the last
		/// vmlDrawing relationship. If that vmlDrawing comes before that comments entry, the two
		/// entries are swapped, so ReadRelatedParts loads the comments part before the VML drawing:
		/// [vml, drawing, comments] becomes [comments, drawing, vml].
		/// </summary>
		private static void OrderCommentRelations(IList<Relationship> relationships)
		{
			int commentsIndex = -1;
			int vmlIndex = -1;
			for (int i = 0; i < relationships.Count; i++)
			{
				Relationship relationship = relationships[i];
				if (relationship.Type == "http://schemas.openxmlformats.org/officeDocument/2006/relationships/comments")
				{
					commentsIndex = i;
				}
				else if (relationship.Type == "http://schemas.openxmlformats.org/officeDocument/2006/relationships/vmlDrawing")
				{
					vmlIndex = i;
				}
			}
			if (commentsIndex != -1 && vmlIndex != -1 && vmlIndex < commentsIndex)
			{
				Relationship vmlRelationship = relationships[vmlIndex];
				relationships[vmlIndex] = relationships[commentsIndex];
				relationships[commentsIndex] = vmlRelationship;
			}
		}

		/// <summary>
		/// Loads every part related to the worksheet. Targets are resolved against the worksheet's
		/// folder, and targets that do not resolve or are not in the archive are skipped. Each
		/// transitional relationship type goes to its reader under the matching option.
		/// Strict-namespace pivot table, drawing and comments relationships are handled afterwards.
		/// </summary>
		private static void ReadRelatedParts(IPackageEntry entry, Worksheet3 sheet, WorkbookDocument workbook, IPackageArchive archive, Dictionary<string, object> context, List<ConditionalFormatRule2> rules, ImportOptions options)
		{
			IList<Relationship> relationships = XmlHelper.GetRelationships(archive, entry);
			if (relationships == null)
			{
				return;
			}
			OrderCommentRelations(relationships);
			string entryName = entry.Name;
			// folder becomes the entry name cut at the separator index FindLastSeparator returns;
			// without a separator nothing is loaded.
			int separator = XmlHelper.FindLastSeparator(entryName, out string _);
			if (separator == -1)
			{
				return;
			}
			string folder = entryName.Remove(separator);
			foreach (Relationship relationship in relationships)
			{
				string path = XmlHelper.ResolveRelativePath(folder, relationship.Target);
				if (path == null)
				{
					continue;
				}
				IPackageEntry part = archive.OpenEntry(path);
				if (part == null)
				{
					continue;
				}
				switch (relationship.Type)
				{
					case "http://schemas.openxmlformats.org/officeDocument/2006/relationships/pivotTable":
						if (options.HasPivotTable)
						{
							// Where is evaluated lazily, so the pivot reader sees the IsSuspended
							// rules as they are when it enumerates them.
							IEnumerable<ConditionalFormatRule2> pivotRules = rules.Where(rule => rule.IsSuspended);
							PivotPartReader.ReadPivotTablePart(part, sheet, context, pivotRules, options);
						}
						break;
					case "http://schemas.openxmlformats.org/officeDocument/2006/relationships/drawing":
						if (options.HasShapes)
						{
							ChartXmlReader.LoadDrawingPart(part, sheet, archive);
						}
						break;
					case "http://schemas.openxmlformats.org/officeDocument/2006/relationships/comments":
						if (options.HasShapes)
						{
							CommentsPartReader.ReadComments(part, sheet, archive);
						}
						break;
					case "http://schemas.openxmlformats.org/officeDocument/2006/relationships/vmlDrawing":
						if (options.HasShapes)
						{
							VmlDrawingLoader.LoadVmlDrawing(part, sheet, archive, relationship.Id);
						}
						break;
					case "http://schemas.openxmlformats.org/officeDocument/2006/relationships/ctrlProp":
						if (options.HasShapes)
						{
							using (Stream stream = part.OpenStream())
							{
								// Each form control properties part is added to Controls and
								// indexed by its relationship id in ControlsByName.
								ControlState control = FormControlPropsReader.ReadFormControl(stream);
								sheet.Events.Controls.Add(control);
								sheet.Events.ControlsByName.Add(relationship.Id, control);
							}
						}
						break;
					case "http://schemas.microsoft.com/office/2017/10/relationships/threadedComment":
						if (options.HasShapes)
						{
							ThreadedCommentsPartReader.ReadThreadedComments(part, sheet, archive);
						}
						break;
					case "http://schemas.openxmlformats.org/officeDocument/2006/relationships/package":
					case "http://schemas.openxmlformats.org/officeDocument/2006/relationships/oleObject":
						{
							string embeddingName = EmbeddingInfo.GetKey(relationship.Target);
							RegisterEmbedding(sheet, relationship, embeddingName);
							break;
						}
				}
				// Transitional relationship types never start with the strict prefix, so they stop
				// here; only strict types continue to the second dispatch.
				if (!relationship.Type.StartsWith("http://purl.oclc.org/ooxml/officeDocument/relationships/"))
				{
					continue;
				}
				if (relationship.Type == "http://purl.oclc.org/ooxml/officeDocument/relationships/pivotTable")
				{
					if (options.HasPivotTable)
					{
						IEnumerable<ConditionalFormatRule2> pivotRules = rules.Where(rule => rule.IsSuspended);
						PivotPartReader.ReadPivotTablePart(part, sheet, context, pivotRules, options);
					}
				}
				else if (relationship.Type == "http://purl.oclc.org/ooxml/officeDocument/relationships/drawing")
				{
					if (options.HasShapes)
					{
						ChartXmlReader.LoadDrawingPart(part, sheet, archive);
					}
				}
				else if (relationship.Type == "http://purl.oclc.org/ooxml/officeDocument/relationships/comments" && options.HasShapes)
				{
					CommentsPartReader.ReadComments(part, sheet, archive);
				}
			}
		}

		/// <summary>
		/// Registers an embedded object under the key taken from its target, creating the entry the
		/// first time. IsPackage is recomputed on every call, so when package and oleObject
		/// relationships share a key, the last one processed decides.
		/// </summary>
		private static void RegisterEmbedding(Worksheet3 sheet, Relationship relationship, string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return;
			}
			Dictionary<string, EmbeddingInfo> embeddings = sheet.Workbook2.NamedStyles;
			if (!embeddings.TryGetValue(name, out EmbeddingInfo embedding))
			{
				embedding = new EmbeddingInfo
				{
					Extension = name
				};
				embeddings.Add(name, embedding);
			}
			embedding.IsPackage = relationship.Type == "http://schemas.openxmlformats.org/officeDocument/2006/relationships/package";
		}

		/// <summary>
		/// For Date and Time validations, text that parses as an invariant-culture number is
		/// returned as a double ("45000" gives 45000.0); any other text becomes a formula, so "10"
		/// on a whole-number rule becomes "=10".
		/// </summary>
		private static object ParseValidationValue(DataValidation3 validation, string formula)
		{
			if (validation.Type == ValidationType.Date || validation.Type == ValidationType.Time)
			{
				if (double.TryParse(formula, NumberStyles.Float, InvariantFormats.e, out double number))
				{
					return number;
				}
			}
			return "=" + formula;
		}

		/// <summary>
		/// Maps exact DPI values to the enum; any other value, including 0 or a negative number,
		/// becomes Dpi600.
		/// </summary>
		private static DpiResolution ToDpiResolution(int dpi)
		{
			switch (dpi)
			{
				case 72:
					return DpiResolution.Dpi72;
				case 96:
					return DpiResolution.Dpi96;
				case 144:
					return DpiResolution.Dpi144;
				case 200:
					return DpiResolution.Dpi200;
				case 300:
					return DpiResolution.Dpi300;
				case 600:
					return DpiResolution.Dpi600;
				case 1200:
					return DpiResolution.Dpi1200;
				case 2400:
					return DpiResolution.Dpi2400;
				default:
					return DpiResolution.Dpi600;
			}
		}

		/// <summary>
		/// Classifies a cell's value in ReadSheetData: set from the cell's t attribute, switched to
		/// RichData by vm, and Number when neither applies. InlineString is recorded but read
		/// through the inline string element rather than the value element.
		/// </summary>
		public enum CellValueType
		{
			Boolean,
			Date,
			Error,
			InlineString,
			Number,
			SharedString,
			FormulaString,
			RichData
		}
	}
}
