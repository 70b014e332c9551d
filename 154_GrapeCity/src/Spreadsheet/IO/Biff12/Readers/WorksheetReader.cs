/*
 * Reads a worksheet part stored as binary records in a single forward pass and copies what it
 * recognises into the given Worksheet: sheet properties, views, column info, merges, conditional
 * formats, data validations, hyperlinks, sparklines, slicers, protection, page breaks, autofilter
 * and cell data. LoadCore dispatches on each top-level record. Nested begin/end blocks are drained
 * either in inner loops or in private helpers, each of which stops at its own end record so the
 * outer loop resumes just after it. Cell records are buffered per column, together with style and
 * shared-string reference counts, and moved into the sheet storages when the sheet data block
 * ends. Drawing, legacy drawing and comment parts are resolved through package relationships only
 * after the end-of-sheet record, using ids remembered during the pass.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Readers;
using GrapeCity.Spreadsheet.Storages;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Axis;
using GrapeCity.Spreadsheet.CalcEngine;
using GrapeCity.Spreadsheet.Slicers;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Metadata;
using GrapeCity.IO.Packaging;

namespace GrapeCity.Spreadsheet.IO.Biff12.Readers
{
	/// <summary>
	/// Binary worksheet reader; LoadCore overrides the base reader's hook and receives the record
	/// visitor, import context and target sheet from it.
	/// </summary>
	internal sealed class WorksheetReader : PackagePartReaderBase<Worksheet>
	{
		/// <summary>
		/// Template codes from a conditional-format rule header. ReadCfRule consults them only when
		/// the rule type is not 1, 3, 4, 5 or 6. Codes that its inner switch does not list, such as
		/// 0, 2 to 6, 13, 14 and 28, end in its default branch, which builds a plain CellIs rule.
		/// </summary>
		private const int CF_TEMPLATE_EXPR = 0;
		private const int CF_TEMPLATE_FMLA = 1;
		private const int CF_TEMPLATE_GRADIENT = 2;
		private const int CF_TEMPLATE_DATABAR = 3;
		private const int CF_TEMPLATE_MULTISTATE = 4;
		private const int CF_TEMPLATE_FILTER = 5;
		private const int CF_TEMPLATE_BANDEDTABLE = 6;
		private const int CF_TEMPLATE_UNIQUEVALUES = 7;
		private const int CF_TEMPLATE_CONTAINSTEXT = 8;
		private const int CF_TEMPLATE_CONTAINSBLANKS = 9;
		private const int CF_TEMPLATE_CONTAINSNOBLANKS = 10;
		private const int CF_TEMPLATE_CONTAINSERRORS = 11;
		private const int CF_TEMPLATE_CONTAINSNOERRORS = 12;
		private const int CF_TEMPLATE_CONTAINSFORMULAS = 13;
		private const int CF_TEMPLATE_CONTAINSNOFORMULAS = 14;
		private const int CF_TEMPLATE_TIMEPERIODTODAY = 15;
		private const int CF_TEMPLATE_TIMEPERIODTOMORROW = 16;
		private const int CF_TEMPLATE_TIMEPERIODYESTERDAY = 17;
		private const int CF_TEMPLATE_TIMEPERIODLAST7DAYS = 18;
		private const int CF_TEMPLATE_TIMEPERIODLASTMONTH = 19;
		private const int CF_TEMPLATE_TIMEPERIODNEXTMONTH = 20;
		private const int CF_TEMPLATE_TIMEPERIODTHISWEEK = 21;
		private const int CF_TEMPLATE_TIMEPERIODNEXTWEEK = 22;
		private const int CF_TEMPLATE_TIMEPERIODLASTWEEK = 23;
		private const int CF_TEMPLATE_TIMEPERIODTHISMONTH = 24;
		private const int CF_TEMPLATE_ABOVEAVERAGE = 25;
		private const int CF_TEMPLATE_BELOWAVERAGE = 26;
		private const int CF_TEMPLATE_DUPLICATEVALUES = 27;
		private const int CF_TEMPLATE_COMPARECOLUMNS = 28;
		private const int CF_TEMPLATE_EQUALABOVEAVERAGE = 29;
		private const int CF_TEMPLATE_EQUALBELOWAVERAGE = 30;

		/// <summary>
		/// Lower bound on the number of per-column buffers ReadSheetData allocates up front, so a
		/// sheet whose dimension record is small or absent still starts with 32 buffers before
		/// growing on demand.
		/// </summary>
		private const int DefaultColumnCount = 32;

		/// <summary>
		/// Loops over records until BrtEndSheet or the end of input, decoding the record kinds it
		/// knows and passing over the rest. Once the loop ends it builds the conditional-format and
		/// validation graphs, then imports drawings, and returns the same worksheet instance it was
		/// given.
		/// </summary>
		private protected override Worksheet LoadCore(PackagePart packagePart, ImportContext context, Biff12RecordVisitor record, Worksheet worksheet)
		{
			var workbook = worksheet._workbook;
			var layoutManager = worksheet._layoutManager;
			var styleIndexMapper = context.StyleIndexMapper;
			var workbookStyleStorage = workbook._styles._workbookStyleStorage;
			var cellStyleXfStorage = workbookStyleStorage._styleDatas;
			// Per-style reference counts for workbook cell styles; column style fills below add
			// one count per covered column.
			var refCounts = cellStyleXfStorage._refCounts;

			// tempMergeInfo receives the BrtWsDim range, and its Column2 + 1 later sizes the
			// column buffers in ReadSheetData. A dimension record therefore has to come before the
			// sheet data block for that size hint to apply. tempRef is reused for each merged
			// range.
			Reference tempMergeInfo = default;
			Reference tempRef = default;
			// One conditional-format parser is shared by every rule in the sheet and passed by
			// ref. State it holds, such as FrtHeaderRgFormulas, therefore carries over between
			// rules; the 14-style rule path clears that list before each rule.
			ParsedFormula cfRuleFormulaParser =
				new ParsedFormula(ParsedFormula.ParsedType.CF, workbook, worksheet, context.Biff12Data);
			string drawingId = null;
			string legacyDrawingId = null;
			// Stored on the import context before any record is read, so steps below that receive
			// the context can reach the current sheet.
			context.Worksheet = worksheet;
			// Every case must consume its whole block. A nested loop that stopped early would let
			// the block's inner records be read here as top-level records.
			while (record.MoveNextRecord())
			{
				switch (record.Type)
				{
					case RecordType.BrtBeginSheet:
						break;

					case RecordType.BrtEndSheet:
						// goto is used because break would only leave the switch; this jumps out
						// of the while loop to the post-processing.
						goto loop_end;

					case RecordType.BrtBeginBook:
						break;

					case RecordType.BrtEndBook:
						break;

					case RecordType.BrtWsProp:
						{
							// Bits 0x10, 0x20, 0x40 and 0x80 of this word select dialog-sheet type
							// and three outline options. Outline options are OR-ed in, so flags
							// already set on the layout manager stay set.
							ushort flags = record.ReadUInt16();
							if ((flags & 0x0010) != 0)
								worksheet.Type = _WorksheetType.DialogSheet;
							if ((flags & 0x0020) != 0)
								worksheet._layoutManager._outline |= OutlineOptions.AutomaticStyles;
							if ((flags & 0x0040) != 0)
								worksheet._layoutManager._outline |= OutlineOptions.SummaryBelow;
							if ((flags & 0x0080) != 0)
								worksheet._layoutManager._outline |= OutlineOptions.SummaryRight;
							// One byte after the flags word is passed over unread; the tab color
							// follows at once, so this skip keeps the reader aligned.
							record.Skip(1);
							worksheet._tabColor.ImportBiff12(record);
							break;
						}

					case RecordType.BrtWsDim:
						// The range is always parsed, which advances the reader and feeds the
						// column-buffer size. It is copied onto the context only when
						// _keepWorksheetDimension is set.
						tempMergeInfo.ImportBiff12(record);
						if (!context._keepWorksheetDimension)
							break;
						context._wsDimension = tempMergeInfo;
						break;

					// Three nested levels: the views block, each view record, and the pane and
					// selection records inside a view. Pivot-selection and future-record blocks
					// inside a view are drained to their end records.
					case RecordType.BrtBeginWsViews:
						while (record.MoveNextRecord())
						{
							switch (record.Type)
							{
								case RecordType.BrtBeginWsView:
									// The view's own settings come from the BrtBeginWsView record
									// before its child records are visited.
									worksheet._view.ImportBiff12(record);
									while (record.MoveNextRecord())
									{
										switch (record.Type)
										{
											case RecordType.BrtEndWsView:
												goto loop_end3;

											case RecordType.BrtPane:
												worksheet._view.ImportBiff12_Pane(record);
												break;

											case RecordType.BrtSel:
												{
													Selection selection = new Selection();
													// ImportBiff12 returns the pane id the selection
													// belongs to, and that id keys the view's selection
													// table. A second selection for the same pane
													// overwrites the first.
													int paneId = selection.ImportBiff12(record);
													worksheet._view._selections[paneId] = selection;
												}
												break;

											case RecordType.BrtBeginSxSelect:
												while (record.MoveNextRecord() && record.Type != RecordType.BrtEndSxSelect)
												{
												}
												break;

											case RecordType.BrtFRTBegin:
												while (record.MoveNextRecord() && record.Type != RecordType.BrtFRTEnd)
												{
												}
												break;

											default:
												break;
										}
									}

									// BrtEndWsView jumps here and leaves the inner loop; the views
									// loop then waits for another view or BrtEndWsViews.
									loop_end3:;
									break;

								case RecordType.BrtEndWsViews:
									goto loop_end2;

								case RecordType.BrtFRTBegin:
									while (record.MoveNextRecord() && record.Type != RecordType.BrtFRTEnd)
									{
									}
									break;

								case RecordType.BrtACBegin:
									// The visitor's own IgnoreACRecord handles passing over this
									// AC block.
									record.IgnoreACRecord();
									break;

								default:
									break;
							}
						}

						loop_end2:;
						break;

					// Column widths, hidden flags, outline levels and column styles are written
					// directly into the column axis, the layout hidden bitmap and the column style
					// tracker. Each BrtColInfo range includes both minColumn and maxColumn.
					case RecordType.BrtBeginColInfos:
						{
							var maxSizeStorage = layoutManager._columnAxis;
							var maxSizeData = maxSizeStorage.GetInternalAxisDataArray();
							var layoutHiddenInfo = maxSizeStorage._layoutHiddenBitmap;
							// A fresh outline collector gathers levels and collapsed heads for
							// this block only. CopyToWorksheet applies them after the block with
							// false, whereas ReadSheetData passes true for rows.
							var outlineCollector = new GrapeCity.Spreadsheet.IO.OpenXml.Readers.WorksheetReader.OutlineCollector(0);
							var styleTracker = worksheet._styleStorage._columnStyles;

							while (record.MoveNextRecord())
							{
								switch (record.Type)
								{
									case RecordType.BrtEndColInfos:
										goto loop_end4;

									case RecordType.BrtColInfo:
										{
											int minColumn = record.ReadInt32();
											int maxColumn = record.ReadInt32();
											int axisSize = record.ReadInt32();
											// The file's style index is remapped to workbook
											// numbering. A mapped value of int.MinValue is treated
											// below as having no style to apply.
											int styleIndex = styleIndexMapper[record.ReadInt32()];
											ushort flags = record.ReadUInt16();
											bool hasCustomSize = ((flags & 0x0002) != 0);
											// Widths are stored in 1/256 character units: 2304 *
											// 0.00390625 = 9 characters, which the unit converter
											// then turns into pixels. Without the custom-size bit
											// the AxisData stays default and carries no size.
											AxisData axisData =
												hasCustomSize ?
												new AxisData(AxisDataFlags.Size, default, context.UnitConverter.CharactersToPixels(axisSize * 0.00390625)) :
												default;
											bool isHidden = ((flags & 0x0001) != 0);
											if (isHidden) axisData.Flags |= AxisDataFlags.Hidden;
											// The low four flag bits are stored as-is in
											// BooleanProperties, apart from the Flags member set
											// on the line above.
											axisData.BooleanProperties = (AxisData.BooleanProps)(flags & 0x000f);
											// Outline level sits in bits 8 to 10: flags 0x0302
											// gives (0x0302 >> 8) & 7 = 3.
											int outlineLevel = (flags >> 8) & 7;
											// A collapsed range records its first column as a
											// collapsed head for the outline collector.
											if ((flags & 0x1000) != 0)
												outlineCollector.outlineLevelCollapsedHead.Add(minColumn);
											// Inclusive range: minColumn 2 and maxColumn 5 give
											// length 4.
											int length = maxColumn - minColumn + 1;
											maxSizeData.Fill(minColumn, length, axisData);
											if (isHidden)
												layoutHiddenInfo.Fill(minColumn, maxColumn);
											// The collector takes an exclusive end, hence
											// maxColumn + 1.
											outlineCollector.ProcessColumnRange(minColumn, maxColumn + 1, outlineLevel, isHidden);

											if (styleIndex != int.MinValue)
											{
												styleTracker.Fill(minColumn, length, styleIndex);
												// Each covered column holds its own reference to the
												// style, so the count grows by the range length.
												refCounts[styleIndex] += length;
											}
											break;
										}
									default:
										break;
								}
							}

							loop_end4:;

							// When the layout hidden bitmap and the axis hidden bitmap are
							// different objects, the axis receives a clone of the layout bitmap,
							// so the two do not share one instance afterwards.
							if ((object)layoutHiddenInfo != (object)maxSizeStorage._axisHiddenBitmap)
								maxSizeStorage._axisHiddenBitmap = layoutHiddenInfo.Clone();
							outlineCollector.CopyToWorksheet(layoutManager, false);
							break;
						}

					case RecordType.BrtSheetProtection:
						// The plain record starts with a 16-bit legacy hash. The ISO record starts
						// with a 32-bit spin count and ends with password data; the lock fields
						// between them are the same in both.
						ReadSheetProtection(record, worksheet, false);
						break;

					case RecordType.BrtSheetProtectionIso:
						ReadSheetProtection(record, worksheet, true);
						break;

					case RecordType.BrtRangeProtection:
						break;

					case RecordType.BrtRangeProtectionIso:
						break;

					case RecordType.BrtPhoneticInfo:
						break;

					case RecordType.BrtBeginScenMan:
						// Scenario blocks are drained without import. Each BrtBeginSct is read
						// through to its BrtEndSct so that only BrtEndScenMan ends this loop.
						while (record.MoveNextRecord())
						{
							switch (record.Type)
							{
								case RecordType.BrtEndScenMan:
									goto loop_end5;

								case RecordType.BrtBeginSct:
									while (record.MoveNextRecord() && record.Type != RecordType.BrtEndSct)
									{
									}
									break;

								default:
									break;
							}
						}

						loop_end5:;
						break;

					case RecordType.BrtBigName:
						break;

					case RecordType.BrtSheetCalcProp:
						break;

					case RecordType.BrtBeginMergeCells:
						{
							// The begin record's first integer is passed to the new
							// MergedCellStorage. That storage replaces any storage already on the
							// layout manager before the merges below are added.
							var mergedCells = new MergedCellStorage(record.ReadInt32());
							layoutManager.MergedCells = mergedCells;

							while (record.MoveNextRecord())
							{
								switch (record.Type)
								{
									case RecordType.BrtEndMergeCells:
										goto loop_end6;

									case RecordType.BrtMergeCell:
										tempRef.ImportBiff12(record);
										// Each merge record is an inclusive rectangle from
										// Row/Column to Row2/Column2.
										mergedCells.Merge(tempRef.Row, tempRef.Column, tempRef.Row2, tempRef.Column2);
										break;

									default:
										break;
								}
							}

							loop_end6:;
						}
						break;

					case RecordType.BrtBeginConditionalFormatting:
						{
							// Creates an empty conditional-format container in the sheet's list.
							// The four bytes before the pivot word are passed over, and the
							// block's target ranges follow the pivot word.
							var cfStorageIndex = worksheet.FormatConditions.CreateNewSplitableObjectWithoutItem(null);
							var cfStorage = worksheet.FormatConditions._objList[cfStorageIndex];
							record.Skip(4);
							cfStorage._pivot = record.ReadInt32() == 1;
							cfStorage._refs = record.ReadUncheckedSqRfX();
							// The top-left cell of the ranges anchors relative references in every
							// rule formula parsed within this block.
							ArrayHelper.FindTopLeft(cfStorage._refs, out int topRow, out int leftColumn);

							while (record.MoveNextRecord())
							{
								switch (record.Type)
								{
									case RecordType.BrtEndConditionalFormatting:
										goto loop_end7;

									case RecordType.BrtBeginCFRule:
										// ReadCfRule consumes the rule header and any inline
										// formulas. The child records that follow add color scale,
										// data bar or icon set detail to that same rule object,
										// and each cast assumes the header chose the matching rule
										// kind.
										var cfRule = ReadCfRule(record, context, topRow, leftColumn, worksheet, ref cfRuleFormulaParser, isCfRule14: false);
										while (record.MoveNextRecord())
										{
											switch (record.Type)
											{
												case RecordType.BrtEndCFRule:
													goto loop_end8;

												case RecordType.BrtBeginColorScale:
													((ColorScaleCfRule)cfRule).ImportBiff12(record, topRow, leftColumn, ref cfRuleFormulaParser);
													break;

												case RecordType.BrtBeginDatabar:
													((DatabarCfRule)cfRule).ImportBiff12(record, topRow, leftColumn, ref cfRuleFormulaParser);
													break;

												case RecordType.BrtBeginIconSet:
													((IconSetCfRule)cfRule).ImportBiff12(record, topRow, leftColumn, ref cfRuleFormulaParser);
													break;

												// Inside a rule's future-record block, a
												// BrtCFRuleExt registers this rule on the context
												// under the GUID it carries. The 14-style path below
												// looks rules up by GUID in
												// context._cfExtensionRules.
												case RecordType.BrtFRTBegin:
													while (record.MoveNextRecord() && record.Type != RecordType.BrtFRTEnd)
													{
														if (record.Type == RecordType.BrtCFRuleExt)
														{
															record.Skip(4);
															context.Add(record.ReadGuid(), cfRule);
														}
													}
													break;

												case RecordType.BrtEndIconSet:
													break;

												case RecordType.BrtEndDatabar:
													break;

												default:
													break;
											}
										}

										loop_end8:;

										// The rule joins its container only after all its child
										// records have been applied.
										cfStorage.ImportNewRule(cfRule);
										break;

									case RecordType.BrtFRTBegin:
										while (record.MoveNextRecord() && record.Type != RecordType.BrtFRTEnd)
										{
										}
										break;

									default:
										break;
								}
							}

							loop_end7:;
						}
						break;

					case RecordType.BrtBeginDVals:
						// ReadDataValidation consumes the whole block up to its end record.
						ReadDataValidation(context, record, worksheet);
						break;

					case RecordType.BrtHLink:
						ReadHyperlink(packagePart, record, worksheet);
						break;

					case RecordType.BrtBeginCellWatches:
						// Cell watches are drained to BrtEndCellWatches and not imported.
						while (record.MoveNextRecord() && record.Type != RecordType.BrtEndCellWatches)
						{
						}
						break;

					case RecordType.BrtBeginCellIgnoreECs:
						// Ignored-error blocks are drained without import; nested future-record
						// blocks are read through to their own end records.
						while (record.MoveNextRecord())
						{
							switch (record.Type)
							{
								case RecordType.BrtEndCellIgnoreECs:
									goto loop_end9;

								case RecordType.BrtFRTBegin:
									while (record.MoveNextRecord() && record.Type != RecordType.BrtFRTEnd)
									{
									}
									break;

								case RecordType.BrtCellIgnoreEC:
									break;

								default:
									break;
							}
						}

						loop_end9:;
						break;

					case RecordType.BrtBeginSmartTags:
						// Smart tags are drained without import. Each level is read to its own end
						// record so that only BrtEndSmartTags ends this loop.
						while (record.MoveNextRecord())
						{
							switch (record.Type)
							{
								case RecordType.BrtEndSmartTags:
									goto loop_end10;

								case RecordType.BrtBeginCellSmartTags:
									while (record.MoveNextRecord())
									{
										switch (record.Type)
										{
											case RecordType.BrtEndCellSmartTags:
												goto loop_end11;

											case RecordType.BrtBeginCellSmartTag:
												while (record.MoveNextRecord() && record.Type != RecordType.BrtEndCellSmartTag)
												{
												}
												break;

											default:
												break;
										}
									}

									loop_end11:;
									break;

								default:
									break;
							}
						}

						loop_end10:;
						break;

					case RecordType.BrtDrawing:
						// Only the relationship id is kept here; the drawing part is loaded after
						// the loop, once cells and formats exist.
						drawingId = record.ReadXLNullableWideString();
						break;

					case RecordType.BrtLegacyDrawing:
						// Like drawingId, the legacy drawing id is resolved after the loop, and
						// its presence also decides whether the comments part is looked up.
						legacyDrawingId = record.ReadXLNullableWideString();
						break;

					case RecordType.BrtLegacyDrawingHF:
						break;

					case RecordType.BrtBkHim:
						break;

					case RecordType.BrtBeginActiveXControls:
						// ActiveX and table-part lists are drained to their end records without
						// import.
						while (record.MoveNextRecord())
						{
							switch (record.Type)
							{
								case RecordType.BrtEndActiveXControls:
									goto loop_end12;

								case RecordType.BrtActiveX:
									break;

								default:
									break;
							}
						}

						loop_end12:;
						break;

					case RecordType.BrtBeginListParts:
						while (record.MoveNextRecord())
						{
							switch (record.Type)
							{
								case RecordType.BrtEndListParts:
									goto loop_end13;

								case RecordType.BrtListPart:
									break;

								default:
									break;
							}
						}

						loop_end13:;
						break;

					// Holds later-format extensions. 14-style validations, conditional formats,
					// sparkline groups and slicers are imported; ignore-error, web extension and
					// timeline blocks are drained to their end records.
					case RecordType.BrtFRTBegin:
						while (record.MoveNextRecord())
						{
							switch (record.Type)
							{
								case RecordType.BrtFRTEnd:
									goto loop_end14;

								case RecordType.BrtBeginDVals14:
									// Four bytes precede the same layout that ReadDataValidation
									// reads for BrtBeginDVals.
									record.Skip(4);
									ReadDataValidation(context, record, worksheet);
									break;

								case RecordType.BrtBeginConditionalFormattings:
									while (record.MoveNextRecord())
									{
										switch (record.Type)
										{
											case RecordType.BrtEndConditionalFormattings:
												goto loop_end15;

											case RecordType.BrtBeginConditionalFormatting14:
												{
													// A 14-style conditional format: a count of range
													// lists, each preceded by a 32-bit word, then a
													// skipped word and the pivot flag. cfStorage stays
													// null until a rule with its own priority creates a
													// container.
													ConditionalFormatting cfStorage = null;
													uint flags = record.ReadUInt32();
													uint count = record.ReadUInt32();
													DynamicArray<Reference> refsInThisCF = new DynamicArray<Reference>(0);

													// flags is overwritten on each pass; only the ranges
													// are kept, appended in file order into
													// refsInThisCF.
													for (uint requests = 0; requests < count; requests++)
													{
														flags = record.ReadUInt32();
														var sqrfx = record.ReadUncheckedSqRfX();
														refsInThisCF.Add(sqrfx, 0, sqrfx.Length);
													}

													record.Skip(4);
													var pivot = record.ReadInt32() == 1;
													// Anchor cell taken over all ranges collected from
													// every list, used to parse each rule's formulas.
													ArrayHelper.FindTopLeft(refsInThisCF._innerArray, refsInThisCF._size, out int topRow, out int leftColumn);

													while (record.MoveNextRecord())
													{
														if (record.Type == RecordType.BrtEndConditionalFormatting14)
															break;

														if (record.Type == RecordType.BrtBeginCFRule14)
														{
															int existingCfPriority = -1;
															// The header formula list is cleared so that
															// formulas from the previous rule cannot be picked
															// up by this one.
															cfRuleFormulaParser.FrtHeaderRgFormulas._size = 0;
															flags = record.ReadUInt32();
															// When the rule flags equal 4, the header carries a
															// list of formulas. Each is parsed and appended in
															// order, and ReadCfRule later reads them by index 0,
															// 1 and 2 instead of parsing formulas inline.
															if (flags == 0x0004)
															{
																var count2 = record.ReadUInt32();
																for (uint i = 0; i < count2; i++)
																{
																	record.Skip((int)(4));
																	record.ReadFRTParsedFormula(topRow, leftColumn, ref cfRuleFormulaParser);
																	cfRuleFormulaParser.FrtHeaderRgFormulas.Add(cfRuleFormulaParser.Expression);
																}
															}
															var cfRule = ReadCfRule(record, context, topRow, leftColumn, worksheet, ref cfRuleFormulaParser, isCfRule14: true);
															// After the rule header come four skipped bytes, the
															// rule's GUID and a word that is 1 when this rule
															// owns the extension entry.
															record.Skip(4);
															var guid = record.ReadGuid();
															var ownsCf = record.ReadInt32() == 1;
															// Priority -1 marks a rule that extends an earlier
															// classic rule rather than standing alone. If it
															// owns the entry and a classic rule was registered
															// under the same GUID, it copies that rule's state,
															// takes its place in that rule's container, and the
															// GUID entry is removed. Without ownership the rule
															// is discarded, but its child records are still
															// consumed.
															if (cfRule._priority == -1)
															{
																if (ownsCf)
																{
																	// cfRuleExt 에 속함..
																	if (context._cfExtensionRules.TryGetValue(guid, out var existingCfRule))
																	{
																		existingCfPriority = existingCfRule._priority;
																		cfRule.CopyFromBiff12(existingCfRule);
																		existingCfRule._conditionalObj.ReplaceItem(existingCfRule, cfRule);
																		context._cfExtensionRules.Remove(guid);
																	}
																}
																else
																{
																	cfRule = null;
																}
															}
															else
															{
																// A rule with its own priority gets a new container
																// holding the collected ranges and pivot flag, so
																// each such rule in this block has its own
																// container.
																var cfStorageIndex = worksheet.FormatConditions.CreateNewSplitableObjectWithoutItem(null);
																cfStorage = worksheet.FormatConditions._objList[cfStorageIndex];
																cfStorage._pivot = pivot;
																cfStorage._refs = refsInThisCF.ToArray();
															}

															// A trailing string, when one remains in the record,
															// becomes the rule's first value and replaces
															// whatever ReadCfRule put in slot 0.
															if (record.IsReadable)
															{
																var ruleStr = record.ReadXLNullableWideString();
																if (cfRule != null && string.IsNullOrEmpty(ruleStr) == false)
																	cfRule.SetValueDirect(0, CfValue.FromPrimitiveValue(ruleStr));
															}

															while (record.MoveNextRecord())
															{
																switch (record.Type)
																{
																	case RecordType.BrtEndCFRule14:
																		goto loop_end16;

																	case RecordType.BrtBeginDatabar14:
																		// A null rule means the extension was discarded; its
																		// data bar, color scale and icon set records are
																		// passed over.
																		if (cfRule != null)
																			((DatabarCfRule)cfRule).ImportBiff12_14(record, topRow, leftColumn, ref cfRuleFormulaParser);
																		break;

																	case RecordType.BrtBeginColorScale14:
																		if (cfRule != null)
																			((ColorScaleCfRule)cfRule).ImportBiff12(record, topRow, leftColumn, ref cfRuleFormulaParser);
																		break;

																	case RecordType.BrtBeginIconSet14:
																		if (cfRule != null)
																			((IconSetCfRule)cfRule).ImportBiff12_14(record, topRow, leftColumn, ref cfRuleFormulaParser);
																		break;

																	case RecordType.BrtFRTBegin:
																		while (record.MoveNextRecord() && record.Type != RecordType.BrtFRTEnd)
																		{
																			// BrtCFRuleExt registers the GUID only for a rule
																			// that was kept.
																			if (record.Type == RecordType.BrtCFRuleExt && cfRule != null)
																			{
																				record.Skip(4);
																				context.Add(record.ReadGuid(), cfRule);
																			}
																		}
																		break;

																	case RecordType.BrtCFVO14:
																		break;

																	default:
																		break;
																}
															}

															loop_end16:;

															// A standalone rule goes into its own container. A
															// rule that replaced an earlier one already sits in
															// that rule's container and instead takes over its
															// priority.
															if (cfRule is not null)
															{
																if (cfStorage is not null && cfRule._priority >= 0)
																	cfStorage.ImportNewRule(cfRule);
																else if (existingCfPriority != -1)
																	cfRule._priority = existingCfPriority;
															}
														}
													}
												}
												break;

											default:
												break;
										}
									}

									loop_end15:;
									break;

								case RecordType.BrtBeginSparklineGroups:
									ReadSparklineGroups(context, record, worksheet);
									break;

								case RecordType.BrtBeginSlicersEx:
									{
										// Each slicer record's FRT header names a relationship,
										// and the header is parsed with the shared
										// conditional-format parser. The target slicer part is
										// loaded through the package reader the context supplies,
										// and a relationship that resolves to no part is left out.
										// The rest of each slicer block is drained to
										// BrtEndSlicerEx.
										FRTHeader frtHeader;
										PackagePart part;
										PackagePartReader<Slicer> reader;
										while (record.MoveNextRecord())
										{
											switch (record.Type)
											{
												case RecordType.BrtEndSlicersEx:
													goto loop_end17;

												case RecordType.BrtBeginSlicerEx:
													frtHeader = new FRTHeader();
													frtHeader.ImportBiff12(record, ref cfRuleFormulaParser);

													part = PackagePartReaderBase.GetPackagePartFromRelationship(packagePart, frtHeader._relId);
													if (part != null)
													{
														reader = context._xlsxReader.GetPackagePartReader<Slicer>();
														reader.Load(part, context);
													}

													while (record.MoveNextRecord() && record.Type != RecordType.BrtEndSlicerEx)
													{
													}

													break;
											}
										}

										loop_end17:;
										break;
									}

								case RecordType.BrtBeginCellIgnoreECs14:
									// Ignored-error, web extension and timeline blocks inside the
									// future-record block are drained to their end records without
									// import.
									while (record.MoveNextRecord())
									{
										switch (record.Type)
										{
											case RecordType.BrtEndCellIgnoreECs14:
												goto loop_end18;

											case RecordType.BrtCellIgnoreEC14:
												break;

											default:
												break;
										}
									}

									loop_end18:;
									break;

								case RecordType.BrtBeginWebExtensions:
									while (record.MoveNextRecord())
									{
										switch (record.Type)
										{
											case RecordType.BrtEndWebExtensions:
												goto loop_end19;

											default:
												break;
										}
									}

									loop_end19:;
									break;

								case RecordType.BrtBeginTimelinesEx:
									while (record.MoveNextRecord())
									{
										switch (record.Type)
										{
											case RecordType.BrtEndTimelinesEx:
												goto loop_end20;

											case RecordType.BrtBeginTimelineEx:
												while (record.MoveNextRecord() && record.Type != RecordType.BrtEndTimelineEx)
												{
												}
												break;

											default:
												break;
										}
									}

									loop_end20:;
									break;

								default:
									break;
							}
						}

						loop_end14:;
						break;

					case RecordType.BrtWsFmtInfo:
						// Default column width, default row height and default row hidden state;
						// see ReadWorksheetFormatInfo.
						ReadWorksheetFormatInfo(context, record, worksheet);
						break;

					case RecordType.BrtACBegin:
						// AC blocks at the top level are drained to BrtACEnd.
						while (record.MoveNextRecord() && record.Type != RecordType.BrtACEnd)
						{
						}
						break;

					case RecordType.BrtBeginSheetData:
						// The dimension's last column plus one is passed as the column-buffer size
						// hint.
						ReadSheetData(context, record, worksheet, tempMergeInfo.Column2 + 1);
						break;

					case RecordType.BrtBeginAFilter:
						{
							// The filter is created with an empty range; ImportBiff12 reads its
							// real range and settings from the block, and it then replaces any
							// filter on the layout manager.
							var autoFilter = worksheet._workbookSet._factory.GetAutoFilter(worksheet, Reference.Empty, layoutManager._rowAxis._axisHiddenBitmap);
							autoFilter.ImportBiff12(context, record);
							layoutManager._autoFilter = autoFilter;
							break;
						}

					case RecordType.BrtBeginHeaderFooter:
						// Header and footer blocks are drained to BrtEndHeaderFooter without
						// import.
						while (record.MoveNextRecord() && record.Type != RecordType.BrtEndHeaderFooter)
						{
						}

						break;

					case RecordType.BrtMargins:
						break;

					case RecordType.BrtPrintOptions:
						break;

					case RecordType.BrtPageSetup:
						break;

					case RecordType.BrtBeginRwBrk:
						// ReadPageBreaks returns on either end record, so row and column break
						// blocks share it; the isRowBreaks flag only selects the target set.
						ReadPageBreaks(record, worksheet, isRowBreaks: true);
						break;

					case RecordType.BrtEndRwBrk:
						break;

					case RecordType.BrtBeginColBrk:
						ReadPageBreaks(record, worksheet, isRowBreaks: false);
						break;

					case RecordType.BrtEndColBrk:
						break;

					default:
						break;
				}
			}

			loop_end:;

			// Graphs are built once, after every record, because 14-style rules can replace
			// classic rules read earlier in the same pass. The null-conditional calls skip sheets
			// that never created these collections.
			worksheet._formatConditions?.BuildObjectGraphsAfterImport();
			worksheet._dataValidations?.BuildObjectGraphsAfterImport();

			// build drawing
			var drawingPart = string.IsNullOrEmpty(drawingId) ? null : PackagePartReaderBase.GetPackagePartFromRelationship(packagePart, drawingId);
			// An empty id gives no part. The comments part is looked up only when a legacy drawing
			// part exists, while threaded comments are looked up by relationship type regardless.
			var legacyDrawingPart = string.IsNullOrEmpty(legacyDrawingId) ? null : PackagePartReaderBase.GetPackagePartFromRelationship(packagePart, legacyDrawingId);
			var threadedComments = PackagePartReaderBase.GetPackagePartFromRelationshipType(packagePart, "http://schemas.microsoft.com/office/2017/10/relationships/threadedComment");
			var commentsPart = legacyDrawingPart == null ? null : PackagePartReaderBase.GetPackagePartFromRelationshipType(packagePart, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/comments");
			// All four parts are passed to the shared import routine, which receives null for any
			// that are absent.
			GrapeCity.Spreadsheet.IO.OpenXml.Readers.WorksheetReader.ImportDrawingObjects(context, worksheet, drawingPart, legacyDrawingPart, threadedComments, commentsPart);

			return worksheet;
		}

		/// <summary>
		/// Reads break records into the row or column break set until either end record. Each break
		/// stores its index; a manual word of 1 sets PageBreak.Manual and any other value sets
		/// PageBreak.None.
		/// </summary>
		private void ReadPageBreaks(Biff12RecordVisitor record, Worksheet worksheet, bool isRowBreaks)
		{
			PageBreaks breaks = isRowBreaks ? worksheet._layoutManager.RowBreaks : worksheet._layoutManager.ColumnBreaks;

			while (record.MoveNextRecord())
			{
				switch (record.Type)
				{
					case RecordType.BrtEndRwBrk:
					case RecordType.BrtEndColBrk:
						return;
					case RecordType.BrtBrk:
						int index = record.ReadInt32();
						// Eight bytes between the index and the manual flag are passed over
						// unread.
						record.Skip(8);
						bool manual = record.ReadInt32() == 1;
						breaks.SetBreak(index, manual ? PageBreak.Manual : PageBreak.None);
						break;
				}
			}
		}

		/// <summary>
		/// Reads the target range, an optional relationship id and three strings, then adds one
		/// hyperlink covering the whole range.
		/// </summary>
		private void ReadHyperlink(PackagePart packagePart, Biff12RecordVisitor record, Worksheet worksheet)
		{
			Reference reference = new Reference();
			reference.ImportBiff12(record);
			string url = null;
			string relationId = record.ReadXLNullableWideString();
			// An empty id, or one the part has no relationship for, leaves url null, so only the
			// in-document location is passed on.
			if (!string.IsNullOrEmpty(relationId))
			{
				var relationship = packagePart.GetRelationship(relationId);
				if (relationship != null)
				{
					url = relationship.TargetUri;
				}
			}
			// Location, tooltip and display text follow the relationship id in that fixed order.
			string location = record.ReadXLWideString();
			string tooltip = record.ReadXLWideString();
			string display = record.ReadXLWideString();
			worksheet.AddHyperlink(reference.Row, reference.Column, reference.Row2, reference.Column2, url, location, tooltip, display, false, false, false);
		}

		/// <summary>
		/// Reads sparkline groups until BrtEndSparklineGroups. Each group record carries an FRT
		/// header, a 16-bit option word, eight colors, manual max and min, line weight and type.
		/// Its sparklines follow, and the group is added to the sheet when BrtEndSparklineGroup
		/// arrives.
		/// </summary>
		private void ReadSparklineGroups(ImportContext context, Biff12RecordVisitor record, Worksheet worksheet)
		{
			// Cell-mode parser shared by every group and sparkline header in this block.
			var formulaParser = new ParsedFormula(ParsedFormula.ParsedType.Cell, worksheet._workbook, worksheet, context.Biff12Data);
			// One header value is reused for groups and sparklines; each ImportBiff12 call fills
			// it from the current record.
			FRTHeader frtHeader = default;
			while (record.MoveNextRecord())
			{
				switch (record.Type)
				{
					case RecordType.BrtEndSparklineGroups:
						return;

					case RecordType.BrtBeginSparklineGroup:
						frtHeader.ImportBiff12(record, ref formulaParser);
						var group = new SparklineGroup(worksheet);
						var parseOptions = record.ReadUInt16();

						// The assignment inside the condition both sets IsDateAxis and tests it.
						// Only a date-axis group reads its first header formula as the date range.
						if (group.IsDateAxis = (parseOptions & 0x1) != 0)
							group.DateRange = SparklineDataSource.Create(worksheet, frtHeader._formulas[0], group, null, double.NaN);

						// Bits 1 and 2 select blank handling: options 0x4 give (0x4 & 0x6) >> 1 =
						// 2, which is Interpolated. Values 0 and 3 leave the group's default.
						uint excelBlanks = (uint)((parseOptions & 0x6) >> 1);
						switch (excelBlanks)
						{
							case 0x1:
								group.DisplayBlanksAs = DisplayBlanksAs.NotPlotted;
								break;

							case 0x2:
								group.DisplayBlanksAs = DisplayBlanksAs.Interpolated;
								break;
						}

						group.ShowMarkers = ((parseOptions & 0x8) != 0);
						group.ShowHigh = ((parseOptions & 0x10) != 0);
						group.ShowLow = ((parseOptions & 0x20) != 0);
						group.ShowFirst = ((parseOptions & 0x40) != 0);
						group.ShowLast = ((parseOptions & 0x80) != 0);
						group.ShowNegative = ((parseOptions & 0x100) != 0);
						group.DisplayXAxis = ((parseOptions & 0x200) != 0);
						group.DisplayHidden = ((parseOptions & 0x400) != 0);
						// Bit 0x2000 makes the maximum a group scale. Otherwise a clear 0x800 bit
						// makes it custom, and a set 0x800 keeps the default. The minimum uses
						// 0x4000 and 0x1000 the same way.
						if ((parseOptions & 0x2000) != 0)
							group.MaxAxisType = SparkScale.Group;
						else if ((parseOptions & 0x800) == 0)
							group.MaxAxisType = SparkScale.Custom;
						if ((parseOptions & 0x4000) != 0)
							group.MinAxisType = SparkScale.Group;
						else if ((parseOptions & 0x1000) == 0)
							group.MinAxisType = SparkScale.Custom;
						group.RightToLeft = ((parseOptions & 0x8000) != 0);
						// The eight colors are read in fixed order: series, negative, axis,
						// markers, first, last, high, low.
						group._seriesColor.ImportBiff12(record);
						group._negativeColor.ImportBiff12(record);
						group._axisColor.ImportBiff12(record);
						group._markersColor.ImportBiff12(record);
						group._firstColor.ImportBiff12(record);
						group._lastColor.ImportBiff12(record);
						group._highColor.ImportBiff12(record);
						group._lowColor.ImportBiff12(record);
						group.ManualMax = record.ReadXNum();
						group.ManualMin = record.ReadXNum();
						group.LineWeight = record.ReadXNum();
						// Types 1 and 2 select column kinds; any other value leaves the group's
						// default type.
						switch (record.ReadUInt32())
						{
							case 0x0001:
								group.Type = SparkType.Column;
								break;

							case 0x0002:
								group.Type = SparkType.ColumnStacked100;
								break;
						}

						while (record.MoveNextRecord())
						{
							switch (record.Type)
							{
								case RecordType.BrtEndSparklineGroup:
									// The group is added only after its sparklines are in, and
									// goto leaves the inner loop so the outer loop can read the
									// next group.
									worksheet.Sparklines.AddSparklineGroup(group, true);
									goto loop_end;

								case RecordType.BrtBeginSparklines:
									while (record.MoveNextRecord())
									{
										switch (record.Type)
										{
											case RecordType.BrtSparkline:
												frtHeader.ImportBiff12(record, ref formulaParser);
												// Each sparkline sits at the first cell of its
												// header's first range and takes its data from the
												// header's first formula.
												var range = frtHeader._sqRefs[0]._sqrfx[0];
												var sparkline = new Sparkline(range.Row, range.Column, worksheet);
												sparkline.DataRange = SparklineDataSource.Create(worksheet, frtHeader._formulas[0], group, sparkline, 0);
												group.AddSparkline(sparkline);
												break;

											case RecordType.BrtEndSparklines:
												goto sparklines_end;
										}
									}

									sparklines_end:;
									break;

								default:
									break;
							}
						}

						loop_end:;

						break;
				}
			}
		}

		/// <summary>
		/// Reads a validation block: a header with the disable-prompts flag, then BrtDVal or
		/// BrtDVal14 records until either end record. BrtDVal14 takes ranges and formulas from its
		/// FRT header and then falls into the shared BrtDVal decoding. BrtDVal reads its ranges
		/// inline and its two formulas after the strings.
		/// </summary>
		private void ReadDataValidation(ImportContext context, Biff12RecordVisitor record, Worksheet worksheet)
		{
			ParsedFormula dvRuleFormulaParser =
				new ParsedFormula(ParsedFormula.ParsedType.DV, worksheet._workbook, worksheet, context.Biff12Data);
			uint flags = record.ReadUInt16();
			int topRow = record.ReadInt32();
			int leftColumn = record.ReadInt32();
			record.Skip(4);
			// count is read to keep the reader aligned; the loop ends on end records rather than
			// on this count.
			int count = record.ReadInt32();
			DataValidations dataValidations = worksheet.DataValidations;
			dataValidations.DisablePrompts = (flags & 0x00000001) != 0;
			// The parser's type is saved here and restored after the loop.
			ParsedFormula.ParsedType oldParserType = dvRuleFormulaParser.Type;
			dvRuleFormulaParser.Type = ParsedFormula.ParsedType.DV;
			// refs and both expressions live across all records in the block, so a BrtDVal14 whose
			// header lacks ranges or formulas keeps the ones left from the previous record.
			Reference[] refs = null;
			Expression expr1 = null;
			Expression expr2 = null;

			while (record.MoveNextRecord())
			{
				switch (record.Type)
				{
					case RecordType.BrtDVal14:
						{
							FRTHeader frtHeader = new FRTHeader();
							frtHeader.ImportBiff12(record, ref dvRuleFormulaParser);
							if (frtHeader.ContainsSqrefs)
								refs = frtHeader._sqRefs[0]._sqrfx;
							if (frtHeader.ContainsFormulas)
							{
								expr1 = frtHeader._formulas[0];
								expr2 = frtHeader._formulas.Length > 1 ? frtHeader._formulas[1] : null;
							}
						}
						// goto case continues with the flags word that follows the FRT header,
						// laid out as in a plain BrtDVal.
						goto case RecordType.BrtDVal;

					case RecordType.BrtDVal:
						flags = record.ReadUInt32();
						// Flag layout: type in bits 0 to 3, error style in bits 4 to 6, ignore
						// blank 0x100, suppress dropdown 0x200, IME mode in bits 10 to 17, show
						// input 0x40000, show error 0x80000, operator in bits 20 to 23. For
						// example, 0x00080103 gives type 3, error style 0, ignore blank and show
						// error set, and operator 0.
						DataValidationType datavalType = (DataValidationType)((byte)(flags & 0xF));
						DataValidationErrorStyle alert = (DataValidationErrorStyle)((byte)((flags >> 4) & 0x7));
						bool ignoreBlanks = (flags & 0x00000100) != 0;
						bool suppressDropDown = (flags & 0x00000200) != 0;
						ImeMode imeMode = (ImeMode)((byte)((flags >> 10) & 0xff));
						bool showInput = (flags & 0x00040000) != 0;
						bool showError = (flags & 0x00080000) != 0;
						DataValidationOperator validationOperator = (DataValidationOperator)((byte)((flags >> 20) & 0xf));
						if (record.Type == RecordType.BrtDVal)
							refs = record.ReadUncheckedSqRfX();
						var dv = new BuiltInDataValidation(dataValidations, datavalType, alert, validationOperator);
						dv.IgnoreBlank = ignoreBlanks;
						// InCellDropdown is set only for list validations, as the inverse of the
						// suppress bit.
						if (datavalType == DataValidationType.List)
							dv.InCellDropdown = !suppressDropDown;
						dv._imeMode = imeMode;
						dv.ShowInput = showInput;
						dv.ShowError = showError;
						// The four strings come in fixed order: error title, error message, prompt
						// title, prompt message.
						dv._errorTitle = record.ReadXLNullableWideString();
						dv._errorMessage = record.ReadXLNullableWideString();
						dv._promptTitle = record.ReadXLNullableWideString();
						dv._promptMessage = record.ReadXLNullableWideString();
						if (record.Type == RecordType.BrtDVal)
						{
							ArrayHelper.FindTopLeft(refs, out leftColumn, out topRow);
							record.ReadParsedFormula(leftColumn, topRow, ref dvRuleFormulaParser);
							expr1 = dvRuleFormulaParser.Expression;
							if (expr1 != null)
							{
								// A constant formula is moved into a value slot, and its
								// expression is nulled through ref, so SetExpression below skips
								// it.
								ConvertDataValidationFormulasToValues(dv, 0, ref expr1);
							}
							record.ReadParsedFormula(leftColumn, topRow, ref dvRuleFormulaParser);
							expr2 = dvRuleFormulaParser.Expression;
							if (expr2 != null)
							{
								ConvertDataValidationFormulasToValues(dv, 1, ref expr2);
							}
						}
						if (expr1 != null)
							dv.SetExpression(0, expr1);
						if (expr2 != null)
							dv.SetExpression(1, expr2);
						// Without any ranges the validation is built but never added to the
						// collection.
						if (refs != null)
							dataValidations.AddInternal(refs, dv, false);
						break;

					case RecordType.BrtEndDVals14:
						goto loop_end;

					case RecordType.BrtEndDVals:
						goto loop_end;

					case RecordType.BrtACBegin:
						record.IgnoreACRecord();
						break;
				}
			}

			loop_end:;

			dvRuleFormulaParser.Type = oldParserType;
		}

		/// <summary>
		/// Turns a string, boolean or number constant into a PrimitiveValue stored in _value1 for
		/// index 0 or _value2 otherwise, and nulls the caller's expression. Any other expression
		/// kind returns early and leaves both the value and the expression unchanged.
		/// </summary>
		private void ConvertDataValidationFormulasToValues(
			BuiltInDataValidation dv, int valueIndex, ref Expression expr1)
		{
			PrimitiveValue value;
			switch (expr1._exprType)
			{
				case ExpressionTypes.StrExpr:
					value = new PrimitiveValue();
					value.SetValue(((ConstantExpression<string>)expr1).ConstantValue);
					break;

				case ExpressionTypes.BoolExpr:
					// Booleans are held as int constants and stored as their double value.
					double doubleValue = ((ConstantExpression<int>)expr1).ConstantValue;
					value = new PrimitiveValue();
					value.SetValue(doubleValue);
					break;

				case ExpressionTypes.NumExpr:
					doubleValue = ((ConstantExpression<double>)expr1).ConstantValue;
					value = new PrimitiveValue();
					value.SetValue(doubleValue);
					break;

				default:
					return;
			}
			if (valueIndex == 0)
				dv._value1 = value;
			else
				dv._value2 = value;
			expr1 = null;
		}

		/// <summary>
		/// After the hash or spin count, a word equal to 1 turns protection on. Fifteen words
		/// follow in fixed order, and each that reads 0 ORs its lock into Locks, keeping locks
		/// already set. Reading all fifteen keeps the ISO password data aligned at the end.
		/// </summary>
		private void ReadSheetProtection(
			Biff12RecordVisitor record, Worksheet worksheet, bool isIsoRecord)
		{
			if (isIsoRecord)
			{
				worksheet._protection._protectionData._spinCount = record.ReadUInt32();
			}
			else
			{
				worksheet._protection._protectionData._legacyHashValue = record.ReadUInt16();
			}

			if (record.ReadUInt32() == 1)
			{
				worksheet._protection._enabled = true;
			}

			if (record.ReadUInt32() == 0)
			{
				worksheet._protection.Locks |= WorksheetLocks.DrawingObjects;
			}
			if (record.ReadUInt32() == 0)
			{
				worksheet._protection.Locks |= WorksheetLocks.Scenarios;
			}
			if (record.ReadUInt32() == 0)
			{
				worksheet._protection.Locks |= WorksheetLocks.FormatCells;
			}
			if (record.ReadUInt32() == 0)
			{
				worksheet._protection.Locks |= WorksheetLocks.FormatColumns;
			}
			if (record.ReadUInt32() == 0)
			{
				worksheet._protection.Locks |= WorksheetLocks.FormatRows;
			}
			if (record.ReadUInt32() == 0)
			{
				worksheet._protection.Locks |= WorksheetLocks.InsertColumns;
			}
			if (record.ReadUInt32() == 0)
			{
				worksheet._protection.Locks |= WorksheetLocks.InsertRows;
			}
			if (record.ReadUInt32() == 0)
			{
				worksheet._protection.Locks |= WorksheetLocks.InsertHyperlinks;
			}
			if (record.ReadUInt32() == 0)
			{
				worksheet._protection.Locks |= WorksheetLocks.DeleteColumns;
			}
			if (record.ReadUInt32() == 0)
			{
				worksheet._protection.Locks |= WorksheetLocks.DeleteRows;
			}
			if (record.ReadUInt32() == 0)
			{
				worksheet._protection.Locks |= WorksheetLocks.SelectLockedCells;
			}
			if (record.ReadUInt32() == 0)
			{
				worksheet._protection.Locks |= WorksheetLocks.Sort;
			}
			if (record.ReadUInt32() == 0)
			{
				worksheet._protection.Locks |= WorksheetLocks.AutoFilter;
			}
			if (record.ReadUInt32() == 0)
			{
				worksheet._protection.Locks |= WorksheetLocks.PivotTables;
			}
			if (record.ReadUInt32() == 0)
			{
				worksheet._protection.Locks |= WorksheetLocks.SelectUnlockedCells;
			}

			if (isIsoRecord)
			{
				// Only the ISO record has password data after the lock words.
				worksheet._protection._protectionData.ImportIsoPasswordData(record);
			}
		}

		/// <summary>
		/// Reads the shared rule header and chooses a rule kind from the rule type, or from the
		/// template code for other types. It then attaches formatting, priority and stop-if-true
		/// and sets up to three formula values. Classic rules parse their formulas inline; 14-style
		/// rules take them from parsedFormula.FrtHeaderRgFormulas, which the caller filled. The
		/// three formula sizes are only tested for zero.
		/// </summary>
		private BuiltInCfRule ReadCfRule(Biff12RecordVisitor record, ImportContext context,
			int cfTopRow, int cfLeftColumn, Worksheet worksheet, ref ParsedFormula parsedFormula, bool isCfRule14)
		{
			int dxFormatIndex;
			var factory = worksheet._workbookSet._factory;
			BuiltInCfRule rule = null;
			int ruleType = record.ReadInt32();
			int templateType = record.ReadInt32();
			int ruleDxfIdx = record.ReadInt32();
			int rulePriority = record.ReadInt32();
			// Starts as the file's format index; color scale, data bar and icon set set it to -1
			// so that no differential format is attached.
			dxFormatIndex = ruleDxfIdx;
			int cfThresholdSign = record.ReadInt32();
			// Eight bytes between the threshold sign and the rule flags are passed over.
			record.Skip(8);
			ushort cfRuleFlags = record.ReadUInt16();
			int formulaSize1 = record.ReadInt32();
			int formulaSize2 = record.ReadInt32();
			int formulaSize3 = record.ReadInt32();
			// Only classic rules carry this inline string; it is used as the contains-text value.
			string stringValue = isCfRule14 ? null : record.ReadXLNullableWideString();

			switch (ruleType)
			{
				case 1: // cell is
					{
						rule = factory.GetRule(BaseFormatConditionType.CellIs);
						var simpleRule = (ClassicCfRule)rule;
						// For cell-is rules the threshold sign is cast directly to the comparison
						// operator.
						simpleRule._operator = (Operator)cfThresholdSign;
						break;
					}

				case 3: // color scale
					dxFormatIndex = -1;
					rule = factory.GetRule(BaseFormatConditionType.ColorScale);
					break;

				case 4: // data bar
					dxFormatIndex = -1;
					rule = factory.GetRule(BaseFormatConditionType.Databar);
					break;

				case 5: // top 10
					{
						rule = factory.GetRule(BaseFormatConditionType.Top10);
						var simpleRule = (ClassicCfRule)rule;
						simpleRule.Bottom = ((cfRuleFlags & 0x0008) != 0);
						simpleRule.IsPercent = ((cfRuleFlags & 0x0010) != 0);
						// For top-N rules the same field holds the rank; flag 0x08 selects bottom
						// and 0x10 selects percent.
						simpleRule.SetTop10Rank(cfThresholdSign);
						break;
					}

				case 6: // icon set
					dxFormatIndex = -1;
					rule = factory.GetRule(BaseFormatConditionType.IconSet);
					break;

				default:
					switch (templateType)
					{
						case CF_TEMPLATE_FMLA:
							rule = factory.GetRule(BaseFormatConditionType.Expression);
							break;

						case CF_TEMPLATE_UNIQUEVALUES:
							rule = factory.GetRule(BaseFormatConditionType.UniqueValues);
							break;

						case CF_TEMPLATE_CONTAINSTEXT:
							{
								rule = factory.GetRule(BaseFormatConditionType.CellIs);
								var simpleRule = (ClassicCfRule)rule;
								// Text rules are offset into the Operator enum by 9, so a sign of
								// 0 becomes operator value 9. A non-empty inline string becomes
								// the first value.
								simpleRule.Operator = (Operator)(cfThresholdSign + 9);
								if (!string.IsNullOrEmpty(stringValue))
									simpleRule.SetValueDirect(0, CfValue.FromPrimitiveValue(stringValue));
								break;
							}

						case CF_TEMPLATE_CONTAINSBLANKS:
							rule = factory.GetRule(BaseFormatConditionType.ContainsBlank);
							break;

						case CF_TEMPLATE_CONTAINSNOBLANKS:
							rule = factory.GetRule(BaseFormatConditionType.ContainsNoBlank);
							break;

						case CF_TEMPLATE_CONTAINSERRORS:
							rule = factory.GetRule(BaseFormatConditionType.ContainsErrors);
							break;

						case CF_TEMPLATE_CONTAINSNOERRORS:
							rule = factory.GetRule(BaseFormatConditionType.ContainsNoErrors);
							break;

						case CF_TEMPLATE_TIMEPERIODTODAY:
						case CF_TEMPLATE_TIMEPERIODTOMORROW:
						case CF_TEMPLATE_TIMEPERIODYESTERDAY:
						case CF_TEMPLATE_TIMEPERIODLAST7DAYS:
						case CF_TEMPLATE_TIMEPERIODLASTMONTH:
						case CF_TEMPLATE_TIMEPERIODNEXTMONTH:
						case CF_TEMPLATE_TIMEPERIODTHISWEEK:
						case CF_TEMPLATE_TIMEPERIODNEXTWEEK:
						case CF_TEMPLATE_TIMEPERIODLASTWEEK:
						case CF_TEMPLATE_TIMEPERIODTHISMONTH:
							{
								rule = factory.GetRule(BaseFormatConditionType.TimePeriod);
								var simpleRule = (ClassicCfRule)rule;
								// For time-period rules the threshold sign is cast to the period.
								simpleRule.DateOperator = (TimePeriods)(cfThresholdSign);
								break;
							}

						case CF_TEMPLATE_ABOVEAVERAGE:
							{
								rule = factory.GetRule(BaseFormatConditionType.Average);
								var simpleRule = (ClassicCfRule)rule;
								// For average rules the threshold sign is used as the number of
								// standard deviations.
								simpleRule.StdDev = cfThresholdSign;
								break;
							}

						case CF_TEMPLATE_BELOWAVERAGE:
							{
								rule = factory.GetRule(BaseFormatConditionType.Average);
								var simpleRule = (ClassicCfRule)rule;
								simpleRule.AboveAverage = false;
								simpleRule.StdDev = cfThresholdSign;
								break;
							}

						case CF_TEMPLATE_DUPLICATEVALUES:
							rule = factory.GetRule(BaseFormatConditionType.DuplicateValues);
							break;

						case CF_TEMPLATE_EQUALABOVEAVERAGE:
							{
								rule = factory.GetRule(BaseFormatConditionType.Average);
								var simpleRule = (ClassicCfRule)rule;
								simpleRule.EqualsIncluded = true;
								break;
							}

						case CF_TEMPLATE_EQUALBELOWAVERAGE:
							{
								rule = factory.GetRule(BaseFormatConditionType.Average);
								var simpleRule = (ClassicCfRule)rule;
								simpleRule.AboveAverage = false;
								simpleRule.EqualsIncluded = true;
								break;
							}

						default:
							// Template codes that no case lists build a CellIs rule directly
							// rather than through the factory.
							rule = new ClassicCfRule(ClassicCfRuleType.CellIs, null);
							break;
					}
					break;
			}

			if (dxFormatIndex != -1)
			{
				var diffStorage = context.DifferentialFormats;
				// The file's format index is remapped into the context's differential-format
				// storage, and each rule adds one reference to its format.
				dxFormatIndex = context.DifferentialFormatIDMapper[dxFormatIndex];
				rule._formatting = new DifferentialFormat(diffStorage, dxFormatIndex);
				diffStorage.IncreaseRefCount(dxFormatIndex);
			}
			rule._priority = rulePriority;
			// Flag 0x02 of the rule flags sets stop-if-true.
			rule.StopIfTrue = ((cfRuleFlags & 0x0002) != 0);

			// Contains-text rules skip the formula slots. A 14-style one takes its first value
			// from the second header formula.
			if (templateType != 8 /* CF_TEMPLATE_CONTAINSTEXT */)
			{
				if (formulaSize1 != 0)
				{
					if (isCfRule14)
					{
						// Header formula i fills value slot i, which relies on the caller having
						// parsed the header list in order.
						rule.SetValueDirect(0, CfValue.FromExpression(parsedFormula.FrtHeaderRgFormulas._innerArray[0], CfValueType.Formula));
					}
					else
					{
						// Inline formulas are parsed one after another relative to the format's
						// top-left cell. The reads must stay in slot order because each one
						// advances the record.
						record.ReadParsedFormula(cfTopRow, cfLeftColumn, ref parsedFormula);
						if (parsedFormula.Expression != null)
							rule.SetValueDirect(0, CfValue.FromExpression(parsedFormula.Expression, CfValueType.Formula));
					}
				}

				if (formulaSize2 != 0)
				{
					if (isCfRule14)
					{
						rule.SetValueDirect(1, CfValue.FromExpression(parsedFormula.FrtHeaderRgFormulas._innerArray[1], CfValueType.Formula));
					}
					else
					{
						record.ReadParsedFormula(cfTopRow, cfLeftColumn, ref parsedFormula);
						if (parsedFormula.Expression != null)
							rule.SetValueDirect(1, CfValue.FromExpression(parsedFormula.Expression, CfValueType.Formula));
					}
				}

				if (formulaSize3 != 0)
				{
					if (isCfRule14)
					{
						rule.SetValueDirect(2, CfValue.FromExpression(parsedFormula.FrtHeaderRgFormulas._innerArray[2], CfValueType.Formula));
					}
					else
					{
						record.ReadParsedFormula(cfTopRow, cfLeftColumn, ref parsedFormula);
						if (parsedFormula.Expression != null)
							rule.SetValueDirect(2, CfValue.FromExpression(parsedFormula.Expression, CfValueType.Formula));
					}
				}
			}
			else if (isCfRule14 && formulaSize2 != 0)
			{
				rule.SetValueDirect(0, CfValue.FromExpression(parsedFormula.FrtHeaderRgFormulas._innerArray[1], CfValueType.Formula));
			}

			return rule;
		}

		// 실제 값 조회하는 부분
		private void ReadSheetData(
			ImportContext context, Biff12RecordVisitor record, Worksheet worksheet, int wsColumnCount)
		{
			// Reads cell records up to BrtEndSheetData. Row headers fill the row axis, row styles
			// and the outline collector, while value and formula records go into per-column
			// buffers. Cases that break, rather than continue, fall to a shared tail that counts
			// the cell's style and appends it to that column's style intervals. After the loop,
			// array formulas, outlines, hidden rows and the buffers are moved into the sheet
			// storages.
			var calcEngine = worksheet._workbookSet._calcEngine;
			var unitConverter = context.UnitConverter;
			var outlineCollector = new GrapeCity.Spreadsheet.IO.OpenXml.Readers.WorksheetReader.OutlineCollector(0);
			var layoutManager = worksheet._layoutManager;
			var maxSizeStorage = layoutManager._rowAxis;
			var maxSizeData = maxSizeStorage.GetInternalAxisDataArray();
			var layoutHiddenInfo = maxSizeStorage._layoutHiddenBitmap;
			var styleIndexMapper = context.StyleIndexMapper;
			var styleStorage = worksheet._styleStorage;
			var styleTracker = styleStorage._rowStyles;
			var sharedStringIdxMapper = context.SharedStringIndexesMap;
			var workbook = worksheet._workbook;
			var workbookStyleStorage = workbook._styles._workbookStyleStorage;
			var cellStyleXfStorage = workbookStyleStorage._styleDatas;
			var refCounts = cellStyleXfStorage._refCounts;
			var sst = workbook._sharedStrings;
			var sstStringStorage = sst._stringStorage;
			var sstStringCounts = sstStringStorage._refCounts;
			var sstRichTextStorage = sst._richTextStorage;
			var sstRichtextCounts = sstRichTextStorage._refCounts;
			// Array and data-table formulas grow by doubling from capacity 0 (1, 2, 4, 8...);
			// arrayFormulaIdx is the count in use.
			ArrayFormulaExpression[] arrayFormulas = EmptyArray<ArrayFormulaExpression>.Instance;
			int arrayFormulaIdx = 0;
			int arrayFormulasCapacity = 0;
			RgbExtraExpression extraExpr;
			Reference tempRef = default;
			// BrtCellMeta and BrtValueMeta set these indexes for the cell records that follow. 0
			// means none, and a value n refers to entry n - 1.
			uint isCellMetaRecord = 0;
			uint isValueMetaRecord = 0;
			// Ranges of dynamic arrays whose spill is removed from the data storage once the
			// import finishes.
			DynamicArray<Reference> spilledRefs = new DynamicArray<Reference>();
			// A ref local, so cells added here land directly in the context's own list.
			ref DynamicArray<ImportCell> recalcCells = ref context.RecalculateCells;

			// Shared formulas keyed by column in the upper 32 bits and row in the lower: column 3,
			// row 10 gives (3 << 32) | 10. The uint cast keeps the row from sign-extending into
			// the column half.
			Dictionary<long, Expression> srcFunExpression = new Dictionary<long, Expression>(16);
			RichData richData = workbook._richData;
			MetadataRecord[] metadataRecords;
			MetadataType[] metadataTypes;

			// Metadata arrays are set only when the workbook has metadata; otherwise both stay
			// null.
			if (workbook.IsMetadataAvailable())
			{
				var sheetMetadata = workbook.Metadata;
				metadataRecords = sheetMetadata._valueMetadatas._innerArray;
				metadataTypes = sheetMetadata._metadataTypes._innerArray;
			}
			else
			{
				metadataRecords = null;
				metadataTypes = null;
			}

			int rowIndex = 0;
			int columnIndex = 0;
			int styleIndex;
			int stringStorageIndex;
			IntervalArray<int>[] stringStorageSegments = EmptyArray<IntervalArray<int>>.Instance;
			int stringStorageSegmentCount = 0;
			ParsedFormula formulaParser =
				new ParsedFormula(ParsedFormula.ParsedType.Cell, worksheet._workbook, worksheet, context.Biff12Data);
			// At least 32 buffers, or the dimension's width if larger: a dimension ending at
			// column 99 passes 100, so 100 buffers are allocated.
			int columnCount = Math.Max(wsColumnCount, DefaultColumnCount);
			ColumnData[] columnDatas = new ColumnData[columnCount];
			for (int j = 0; j < columnCount; j++)
				columnDatas[j] = new ColumnData(worksheet, j);

			// Within the switch, break reaches the style tail after the switch, and continue skips
			// it.
			while (record.MoveNextRecord() && record.Type != RecordType.BrtEndSheetData)
			{
				switch (record.Type)
				{
					case RecordType.BrtACBegin:
						record.IgnoreACRecord();
						continue;

					case RecordType.BrtRowHdr:
						{
							rowIndex = record.ReadInt32();
							int cellStyleIndex = record.ReadInt32();
							// Row height arrives in twips and is stored in pixels.
							int height = UnitConverter.TwipsToPixels(record.ReadUInt16());
							ushort flags = record.ReadUInt16();
							// The low two flag bits are carried into the axis flags together with
							// Size, so every row header records a size.
							var axisData = new AxisData(
								(AxisDataFlags)((ushort)(flags & 3) | (ushort)AxisDataFlags.Size), default, height);
							// Outline level sits in bits 8 to 10. 0x800 marks a collapsed head,
							// 0x1000 hidden, 0x2000 custom height and 0x4000 a row style.
							int outlineLevel = (flags >> 8) & 7;
							if ((flags & 0x800) != 0)
								outlineCollector.outlineLevelCollapsedHead.Add(rowIndex);
							var hidden = (flags & 0x1000) != 0;
							if (hidden)
							{
								layoutHiddenInfo.Set(rowIndex);
								axisData.BooleanProperties |= AxisData.BooleanProps.Hidden;
							}
							if ((flags & 0x2000) != 0)
							{
								axisData.BooleanProperties |= AxisData.BooleanProps.CustomSize;
							}
							var rowFlags = record.ReadByte();
							if ((rowFlags & 1) != 0)
								axisData.BooleanProperties |= AxisData.BooleanProps.ShowPhonetic;
							outlineCollector.ProcessRow(rowIndex, outlineLevel, hidden);

							// Each row header appends one AxisData entry at its row index.
							maxSizeData.Append(rowIndex, axisData);

							// Only rows with the style bit remap their style, add one reference
							// and record it in the row style tracker.
							if ((flags & 0x4000) != 0)
							{
								cellStyleIndex = styleIndexMapper[cellStyleIndex];
								refCounts[cellStyleIndex]++;
								styleTracker.Append(rowIndex, cellStyleIndex);
							}

							continue;
						}

					case RecordType.BrtCellBlank:
						{
							// A blank cell stores no value; it reaches the style tail only so its
							// style is kept.
							record.ReadCell(out columnIndex, out styleIndex);
							// Buffers grow when a cell lies beyond the current count; every value
							// case does this before indexing columnDatas.
							if (columnIndex >= columnCount)
								EnsureColumnDatas(worksheet, ref columnDatas, ref columnCount, columnIndex);
							break;

						}

					case RecordType.BrtCellRk:
						{
							record.ReadCell(out columnIndex, out styleIndex);
							if (columnIndex >= columnCount)
								EnsureColumnDatas(worksheet, ref columnDatas, ref columnCount, columnIndex);
							columnDatas[columnIndex].ImportValue(rowIndex, record.ReadRkNumber());
							break;

						}

					case RecordType.BrtCellError:
						{
							record.ReadCell(out columnIndex, out styleIndex);
							if (columnIndex >= columnCount)
								EnsureColumnDatas(worksheet, ref columnDatas, ref columnCount, columnIndex);
							columnDatas[columnIndex].ImportValue(rowIndex, record.ReadBErr());
							break;
						}

					case RecordType.BrtCellBool:
						{
							record.ReadCell(out columnIndex, out styleIndex);
							if (columnIndex >= columnCount)
								EnsureColumnDatas(worksheet, ref columnDatas, ref columnCount, columnIndex);
							// A pending value-metadata index can turn this boolean record into a
							// rich value. The metadata entry gives a type whose future-metadata
							// record names rich data, and valid rich data is imported instead of
							// the boolean byte. The pending index is cleared either way.
							if (isValueMetaRecord > 0)
							{
								var metadataRecord = metadataRecords[isValueMetaRecord - 1];
								isValueMetaRecord = 0;
								var metadataType = metadataTypes[metadataRecord.TypeIndex];
								var futureMetadata = metadataType.FutureMetadataRecords._innerArray[metadataRecord.ValueIndex];

								if (futureMetadata.Type == FutureMetadataRecordType.RichData)
								{
									var data = richData.GetData(futureMetadata.RichValueID);
									if (data.IsValid())
									{
										columnDatas[columnIndex].ImportFormulaValue(rowIndex, ref data, ref sstStringCounts);
										break;
									}
								}
							}

							columnDatas[columnIndex].ImportValue(rowIndex, record.ReadByte() == 1);
							break;
						}

					case RecordType.BrtCellReal:
						{
							record.ReadCell(out columnIndex, out styleIndex);
							if (columnIndex >= columnCount)
								EnsureColumnDatas(worksheet, ref columnDatas, ref columnCount, columnIndex);
							columnDatas[columnIndex].ImportValue(rowIndex, record.ReadXNum());
							break;

						}

					case RecordType.BrtCellSt:
						{
							record.ReadCell(out columnIndex, out styleIndex);
							if (columnIndex >= columnCount)
								EnsureColumnDatas(worksheet, ref columnDatas, ref columnCount, columnIndex);
							columnDatas[columnIndex].ImportValue(rowIndex, record.ReadXLWideString());
							break;
						}

					case RecordType.BrtCellIsst:
						{
							record.ReadCell(out columnIndex, out styleIndex);
							if (columnIndex >= columnCount)
								EnsureColumnDatas(worksheet, ref columnDatas, ref columnCount, columnIndex);
							// The mapper yields a non-negative index into plain strings or a
							// complemented index into rich text: -4 is ~3 and maps to rich entry
							// 3. Each cell adds one reference to its entry.
							stringStorageIndex = sharedStringIdxMapper[record.ReadInt32()];
							if (stringStorageIndex >= 0)
								sstStringCounts[stringStorageIndex]++;
							else
								sstRichtextCounts[~stringStorageIndex]++;
							columnDatas[columnIndex].ImportText(rowIndex, stringStorageIndex);
							break;
						}

					case RecordType.BrtCellRString:
						{
							record.ReadCell(out columnIndex, out styleIndex);
							if (columnIndex >= columnCount)
								EnsureColumnDatas(worksheet, ref columnDatas, ref columnCount, columnIndex);
							var richText = record.ReadRichStr(context, out string plainText);
							// Rich text is interned and stored complemented, matching the
							// shared-string convention above; plain text is interned as a plain
							// string.
							if (richText != null)
								columnDatas[columnIndex].ImportText(rowIndex, ~sst._richTextStorage.Intern(richText));
							else
								columnDatas[columnIndex].ImportText(rowIndex, sst._stringStorage.Intern(plainText));
							break;
						}

					case RecordType.BrtCellMeta:
						isCellMetaRecord = record.ReadUInt32();
						continue;

					case RecordType.BrtValueMeta:
						isValueMetaRecord = record.ReadUInt32();
						continue;

					case RecordType.BrtFmlaString:
						{
							// Layout is the cached value, a 16-bit flags word, then the formula.
							// An RgbExtra formula points at the anchor of its shared or array
							// formula. At the anchor only the parser's CellValue is set; elsewhere
							// the anchor's shared expression, if registered, is assigned along
							// with the cached value. Other formulas are interned and stored with
							// their cached value, and a missing expression stores the value as a
							// constant.
							record.ReadCell(out columnIndex, out styleIndex);
							if (columnIndex >= columnCount)
								EnsureColumnDatas(worksheet, ref columnDatas, ref columnCount, columnIndex);
							var value = record.ReadXLWideString();
							var recalcOnLoad = (record.ReadUInt16() & 0x0002) != 0;
							record.ReadParsedFormula(rowIndex, columnIndex, ref formulaParser);

							if (formulaParser.Expression != null)
							{
								if (formulaParser.Expression._exprType == ExpressionTypes.RgbExtra)
								{
									extraExpr = (RgbExtraExpression)formulaParser.Expression;
									int extraRowIndex = extraExpr._row;
									int extraColumnIndex = extraExpr._column;
									if (extraRowIndex == rowIndex && extraColumnIndex == columnIndex)
									{
										// BrtArrFmla later imports formulaParser.CellValue for the
										// last cell read, so the anchor's cached value waits here.
										formulaParser.CellValue.SetValue(value);
									}
									else
									{
										if (srcFunExpression.TryGetValue(((long)extraColumnIndex << 32 | (long)(uint)extraRowIndex), out Expression expr1))
											columnDatas[columnIndex].SetExpressionDuringImport(rowIndex, expr1);
										columnDatas[columnIndex].ImportFormulaValue(rowIndex, value, ref sstStringCounts);
									}
								}
								else
								{
									columnDatas[columnIndex].SetExpressionDuringImport(rowIndex, calcEngine.Intern(formulaParser.Expression));
									columnDatas[columnIndex].ImportFormulaValue(rowIndex, value, ref sstStringCounts);
								}
							}
							else
							{
								columnDatas[columnIndex].ImportValue(rowIndex, value, ref sstStringCounts);
							}
							break;
						}

					case RecordType.BrtFmlaNum:
						{
							// Same layout and branches as BrtFmlaString, with a number as the
							// cached value.
							record.ReadCell(out columnIndex, out styleIndex);
							if (columnIndex >= columnCount)
								EnsureColumnDatas(worksheet, ref columnDatas, ref columnCount, columnIndex);
							var value = record.ReadXNum();
							var recalcOnLoad = (record.ReadUInt16() & 0x0002) != 0;
							record.ReadParsedFormula(rowIndex, columnIndex, ref formulaParser);

							if (formulaParser.Expression != null)
							{
								if (formulaParser.Expression._exprType == ExpressionTypes.RgbExtra)
								{
									extraExpr = (RgbExtraExpression)formulaParser.Expression;
									int extraRowIndex = extraExpr._row;
									int extraColumnIndex = extraExpr._column;
									if (extraRowIndex == rowIndex && extraColumnIndex == columnIndex)
									{
										formulaParser.CellValue.SetValue(value);
									}
									else
									{
										if (srcFunExpression.TryGetValue((((long)extraColumnIndex << 32) | (long)(uint)extraRowIndex), out Expression expr1))
											columnDatas[columnIndex].SetExpressionDuringImport(rowIndex, expr1);
										columnDatas[columnIndex].ImportFormulaValue(rowIndex, value);
									}
								}
								else
								{
									columnDatas[columnIndex].SetExpressionDuringImport(rowIndex, calcEngine.Intern(formulaParser.Expression));
									columnDatas[columnIndex].ImportFormulaValue(rowIndex, value);
								}
							}
							else
							{
								columnDatas[columnIndex].ImportValue(rowIndex, value);
							}
							break;
						}

					case RecordType.BrtFmlaBool:
						{
							// Same layout and branches as BrtFmlaString, with a boolean byte equal
							// to 1 as the cached value.
							record.ReadCell(out columnIndex, out styleIndex);
							if (columnIndex >= columnCount)
								EnsureColumnDatas(worksheet, ref columnDatas, ref columnCount, columnIndex);
							var value = record.ReadByte() == 1;
							var recalcOnLoad = (record.ReadUInt16() & 0x0002) != 0;
							record.ReadParsedFormula(rowIndex, columnIndex, ref formulaParser);

							if (formulaParser.Expression != null)
							{
								if (formulaParser.Expression._exprType == ExpressionTypes.RgbExtra)
								{
									extraExpr = (RgbExtraExpression)formulaParser.Expression;
									int extraRowIndex = extraExpr._row;
									int extraColumnIndex = extraExpr._column;
									if (extraRowIndex == rowIndex && extraColumnIndex == columnIndex)
									{
										formulaParser.CellValue.SetValue(value);
									}
									else
									{
										if (srcFunExpression.TryGetValue((((long)extraColumnIndex << 32) | (long)(uint)extraRowIndex), out Expression expr1))
											columnDatas[columnIndex].SetExpressionDuringImport(rowIndex, expr1);
										columnDatas[columnIndex].ImportFormulaValue(rowIndex, value);
									}
								}
								else
								{
									columnDatas[columnIndex].SetExpressionDuringImport(rowIndex, calcEngine.Intern(formulaParser.Expression));
									columnDatas[columnIndex].ImportFormulaValue(rowIndex, value);
								}
							}
							else
							{
								columnDatas[columnIndex].ImportValue(rowIndex, value);
							}
							break;
						}

					case RecordType.BrtFmlaError:
						{
							// Same layout and branches as BrtFmlaString, with an error code as the
							// cached value.
							record.ReadCell(out columnIndex, out styleIndex);
							if (columnIndex >= columnCount)
								EnsureColumnDatas(worksheet, ref columnDatas, ref columnCount, columnIndex);
							var value = record.ReadBErr();
							var recalcOnLoad = (record.ReadUInt16() & 0x0002) != 0;
							record.ReadParsedFormula(rowIndex, columnIndex, ref formulaParser);

							if (formulaParser.Expression != null)
							{
								if (formulaParser.Expression._exprType == ExpressionTypes.RgbExtra)
								{
									extraExpr = (RgbExtraExpression)formulaParser.Expression;
									int extraRowIndex = extraExpr._row;
									int extraColumnIndex = extraExpr._column;
									if (extraRowIndex == rowIndex && extraColumnIndex == columnIndex)
									{
										formulaParser.CellValue.SetValue(value);
									}
									else
									{
										if (srcFunExpression.TryGetValue((((long)extraColumnIndex << 32) | (long)(uint)extraRowIndex), out Expression expr1))
											columnDatas[columnIndex].SetExpressionDuringImport(rowIndex, expr1);
										columnDatas[columnIndex].ImportFormulaValue(rowIndex, value);
									}
								}
								else
								{
									columnDatas[columnIndex].SetExpressionDuringImport(rowIndex, calcEngine.Intern(formulaParser.Expression));
									columnDatas[columnIndex].ImportFormulaValue(rowIndex, value);
								}
							}
							else
							{
								columnDatas[columnIndex].ImportValue(rowIndex, value);
							}
							break;
						}

					case RecordType.BrtShrFmla:
						{
							// The formula is parsed relative to the last cell read, its anchor,
							// and registered under that cell's key so later RgbExtra cells reuse
							// the same interned expression. Dictionary.Add throws if the same
							// anchor is registered twice.
							tempRef.ImportBiff12(record);
							record.ReadParsedFormula(rowIndex, columnIndex, ref formulaParser);
							var expr = calcEngine.Intern(formulaParser.Expression);
							srcFunExpression.Add(((long)columnIndex << 32) | ((uint)rowIndex), expr);
							columnDatas[columnIndex].SetExpressionDuringImport(rowIndex, expr);
							continue;
						}

					case RecordType.BrtArrFmla:
						{
							// Applies to the last cell read. With a pending cell-metadata index
							// the formula is kept as a dynamic array: it is set on the anchor and
							// queued for recalculation. Its range is also queued for spill removal
							// when recalc-on-load is set, value metadata is pending and the cached
							// value is empty. Otherwise an ArrayFormulaExpression over the range
							// is recorded and replaces the parser's expression.
							tempRef.ImportBiff12(record);
							var recalcOnLoad = (record.ReadByte() & 1) != 0;
							record.ReadParsedFormula(rowIndex, columnIndex, ref formulaParser);
							if (formulaParser.Expression != null)
							{
								if (isCellMetaRecord > 0)
								{
									ColumnData currColumnData;
									isCellMetaRecord = 0;
									if (recalcOnLoad && isValueMetaRecord > 0 && formulaParser.CellValue._valueType == GrapeCity.CalcEngine.ValueType.Empty)
										spilledRefs.Add(ref tempRef);
									currColumnData = columnDatas[columnIndex];
									currColumnData.SetExpressionDuringImport(rowIndex, calcEngine.Intern(formulaParser.Expression));
									recalcCells.Add(new ImportCell(currColumnData, rowIndex));
								}
								else
								{
									var afe = new ArrayFormulaExpression(worksheet, tempRef, formulaParser.Expression);
									if (arrayFormulaIdx == arrayFormulasCapacity)
										Array.Resize(ref arrayFormulas, arrayFormulasCapacity = Math.Max(1, arrayFormulasCapacity << 1));
									arrayFormulas[arrayFormulaIdx++] = afe;
									formulaParser.Expression = afe;
								}
							}
							else
							{
								isCellMetaRecord = 0;
							}

							// Both paths set the expression over rows Row to Row2 of the anchor's
							// column and import the anchor's cached value.
							columnDatas[columnIndex].SetExpressionRangeDuringImport(tempRef.Row, tempRef.Row2, calcEngine.Intern(formulaParser.Expression));
							columnDatas[columnIndex].ImportFormulaValue(rowIndex, ref formulaParser.CellValue, ref sstStringCounts);
							continue;
						}

					case RecordType.BrtTable:
						{
							// Data-table formulas join the same list as array formulas and are set
							// over the table's rows in its first column.
							var exp = ReadTableFormula(worksheet, record);
							if (arrayFormulaIdx == arrayFormulasCapacity)
								Array.Resize(ref arrayFormulas, arrayFormulasCapacity = Math.Max(1, arrayFormulasCapacity << 1));
							arrayFormulas[arrayFormulaIdx++] = exp;
							tempRef = exp.Range;
							columnDatas[tempRef.Column].SetExpressionRangeDuringImport(tempRef.Row, tempRef.Row2, calcEngine.Intern(exp));
						}
						continue;

					default:
						continue;
				}

				{
					// The file style index is remapped and counted once for each cell that reaches
					// this tail.
					styleIndex = styleIndexMapper[styleIndex];
					refCounts[styleIndex]++;

					// Style intervals grow to the larger of columnIndex + 1 and double the count:
					// 0 segments and column 5 gives 6, and 6 segments and column 7 gives 12.
					if (columnIndex >= stringStorageSegmentCount)
					{
						int oldSegmentCount = stringStorageSegmentCount;
						Array.Resize(
							ref stringStorageSegments,
							stringStorageSegmentCount = Math.Max(columnIndex + 1, stringStorageSegmentCount << 1));
						for (; oldSegmentCount < stringStorageSegmentCount; oldSegmentCount++)
							stringStorageSegments[oldSegmentCount] = new IntervalArray<int>();
					}

					stringStorageSegments[columnIndex].Append(rowIndex, styleIndex);
				}
			}

			if ((object)layoutHiddenInfo != (object)maxSizeStorage._axisHiddenBitmap)
				maxSizeStorage._layoutHiddenBitmap = layoutHiddenInfo.Clone();
			// Array formulas are spread into their cells before the buffers are copied into
			// storage.
			GrapeCity.Spreadsheet.IO.OpenXml.Readers.WorksheetReader.FillArrayFormulasToCells(worksheet, columnCount, arrayFormulas, arrayFormulaIdx, columnDatas);
			// Row outlines use true here, where the column block uses false.
			outlineCollector.CopyToWorksheet(layoutManager, true);

			if ((object)maxSizeStorage._axisHiddenBitmap != (object)layoutHiddenInfo)
				layoutHiddenInfo.CopyTo(maxSizeStorage._axisHiddenBitmap);

			// Moves the column buffers and style intervals into the data and style storages, then
			// increases the workbook style storage version.
			GrapeCity.Spreadsheet.IO.OpenXml.Readers.WorksheetReader.CopyDataToStoragesAfterImport(columnCount, worksheet._dataStorage, styleStorage, stringStorageSegments, columnDatas);
			workbookStyleStorage.IncreaseVersion();

			// remove spilled array
			var tmpDataStorage = worksheet._dataStorage;
			var tmpSpilledRefsCount = spilledRefs._size;
			var tmpSpilledRefs = spilledRefs._innerArray;
			// Spill removal runs only after the copy, once the cells are in the data storage.
			for (int i = 0; i != tmpSpilledRefsCount; i++)
			{
				tempRef = tmpSpilledRefs[i];
				tmpDataStorage.RemoveSpilledArray(tempRef.Row, tempRef.Column, tempRef.Row2, tempRef.Column2);
			}
		}

		/// <summary>
		/// Reads a data-table extent, two input cells and a flag byte. Bit 0x02 gives a two-input
		/// row table; otherwise bit 0x01 gives a row-input table, and neither bit gives no flags.
		/// </summary>
		private TableFormulaExpression ReadTableFormula(Worksheet worksheet, Biff12RecordVisitor record)
		{
			Reference extent = default;
			extent.ImportBiff12(record);
			// Both input rows come before both input columns, so the cells are rebuilt as (row1,
			// col1) and (row2, col2).
			var inputRow1 = record.ReadInt32();
			var inputRow2 = record.ReadInt32();
			var inputCol1 = record.ReadInt32();
			var inputCol2 = record.ReadInt32();
			var flags = record.ReadByte();
			FormulaFlags frtFlags;
			if ((flags & 0x02) != 0)
				frtFlags = FormulaFlags.DataTable2D | FormulaFlags.DataTableRow;
			else
				frtFlags = (flags & 0x01) != 0 ? FormulaFlags.DataTableRow : 0;
			return new TableFormulaExpression(
				worksheet, (RangeReference)extent, new CellReference(inputRow1, inputCol1), new CellReference(inputRow2, inputCol2), frtFlags);
		}

		// 미리 생성해 놓지 않은 컬럼 데이터가 필요한 경우
		private void EnsureColumnDatas(
			Worksheet worksheet, ref ColumnData[] columnDatas, ref int columnCount, int columnIndex)
		{
			// Grows the buffer array to the larger of columnIndex + 1 and double the count,
			// creating a ColumnData for each new slot: 32 buffers and index 40 give 64, and index
			// 100 gives 101.
			int oldCount = columnCount;
			Array.Resize(ref columnDatas, columnCount = Math.Max(columnIndex + 1, columnCount << 1));
			for (int j = oldCount; j < columnCount; j++)
				columnDatas[j] = new ColumnData(worksheet, j);
		}

		/// <summary>
		/// Sets default column width, default row height and default row visibility from one
		/// record.
		/// </summary>
		private void ReadWorksheetFormatInfo(ImportContext context, Biff12RecordVisitor record, Worksheet worksheet)
		{
			uint baseColumnWidth = record.ReadUInt32();
			ushort defaultColumnWidthChars = record.ReadUInt16();
			ushort defaultRowHeight = record.ReadUInt16();
			uint flags = record.ReadUInt32();

			// When the base width is all ones, the character default is used unless it equals 8,
			// in which case AutoSize is left unchanged. Otherwise the base width is in 1/256
			// characters: 2560 * 0.00390625 gives 10.
			if (baseColumnWidth == 0xffffffff)
			{
				if (defaultColumnWidthChars != 8)
					worksheet._layoutManager._columnAxis.AutoSize = context.UnitConverter.CharactersToPixels(defaultColumnWidthChars);
			}
			else
			{
				worksheet._layoutManager._columnAxis.AutoSize = context.UnitConverter.CharactersToPixels(baseColumnWidth * 0.00390625);
			}

			// Flag 0x01 sets the default row height, converted from twips; flag 0x02 hides rows by
			// default.
			if ((flags & 0x01) != 0)
				worksheet._layoutManager._rowAxis.DefaultSize = UnitConverter.TwipsToPixels(defaultRowHeight);
			if ((flags & 0x02) != 0)
				worksheet._layoutManager.DefaultRowHidden = true;
		}
	}
}
