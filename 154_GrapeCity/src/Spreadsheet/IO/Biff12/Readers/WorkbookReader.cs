/*
 * Reads the binary workbook part record by record into the given Workbook. It takes in file flags,
 * protection, view settings, the sheet list, external references, defined names and calculation
 * settings. Record groups it does not import are skipped by advancing to their end marker, so the
 * outer loop resumes after each group. A ParsedFormula for names is filled with sheets, support
 * links, extern sheets and names as their records arrive. The parser and the cloned name records
 * are then handed over through context.Biff12Data. Import mode on the formula engine stays open
 * until pending objects and formulas are loaded by the OpenXml reader helpers.
 */
using GrapeCity.CalcEngine;
using GrapeCity.IO;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.CalcEngine;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Readers;
using System;
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet.IO.Biff12.Readers
{
	sealed internal class WorkbookReader : PackagePartReaderBase<Workbook>
	{
		/// <summary>
		/// Fills the passed workbook in place and returns that same instance. Reading stops at
		/// BrtEndBook or when the visitor has no more records.
		/// </summary>
		override private protected Workbook LoadCore(PackagePart packagePart, ImportContext context, Biff12RecordVisitor record, Workbook workbook)
		{
			// Pairs each sheet's relationship with the Worksheet created for it, for
			// LoadPendingObjects at the end.
			var sheetList = new List<Tuple<PackageRelationship, Worksheet>>();
			string placeholderName = null;
			// Built up from both protection record kinds and assigned to the workbook only after
			// everything else is loaded.
			WorkbookProtection protection = new WorkbookProtection();
			// One cloned visitor per BrtName record; definedNameCount counts the same records and
			// is the index passed to AddDefinedName, so the two stay in step.
			var names = new DynamicArray<Biff12RecordVisitor>(0);
			int definedNameCount = 0;
			var sv = workbook._workbookSet.CalculationEngine;
			// Starts false; only a BrtCalcProp record can turn it on.
			context._fullCalculateOnLoad = false;
			var formulaEngine = workbook._formulaEngine;
			formulaEngine.StartImporting();
			// Undefined structured references are tolerated during import only with the
			// Exchangeable option; the flag is cleared again after import.
			formulaEngine.AllowUndefinedStructuredObject = (context._options & ImportOptions.Exchangeable) != 0;
			// The calculation engine belongs to the workbook set, so defaults are reset only when
			// this is the set's only workbook. Shared settings are left alone when other workbooks
			// are present.
			if (workbook._workbookSet._workbooks.Count == 1)
			{
				sv.ResetDefaults(context.CalcFeatures);
			}
			OpenXml.Readers.WorkbookReader.ImportAuthors(context, packagePart, workbook);

			// Name-type parser with no sheet; its Worksheets, SupportLinks, ExternSheets and
			// DefinedNames are assigned as the matching records are read.
			var parser = new ParsedFormula(ParsedFormula.ParsedType.Name, workbook, (Worksheet)null, context.Biff12Data);
			while (record.MoveNextRecord() && record.Type != RecordType.BrtEndBook)
			{
				switch (record.Type)
				{
					case RecordType.BrtWbProp:
						{
							// Bit 0 sets 1904 dates, bit 7 sets SaveLinkValues, bits 8-9 give
							// UpdateLinks. Clear bits leave the first two untouched. Example:
							// 0x181 gives 1904 dates, SaveLinkValues true and UpdateLinks 1.
							var flags = record.ReadInt32();
							if ((flags & 1) != 0)
								workbook._date1904 = true;
							if ((flags >> 7 & 1) != 0)
								workbook.SaveLinkValues = true;
							workbook.UpdateLinks = (UpdateLinks)(flags >> 8 & 3);
							break;
						}
					case RecordType.BrtBookProtection:
						// A 16-bit legacy hash, two skipped bytes, then the lock flags read as 16
						// bits and cut to a byte.
						protection._protectionData._legacyHashValue = record.ReadUInt16();
						record.Skip(2);
						protection._locks = (WorkbookLocks)(byte)record.ReadInt16();
						break;
					case RecordType.BrtBookProtectionIso:
						// refData aliases the field itself, so the spin count and password data
						// written below land in protection.
						ref var refData = ref protection._protectionData;
						refData._spinCount = record.ReadUInt32();
						record.Skip(4);
						protection._locks = (WorkbookLocks)(byte)record.ReadInt16();
						refData.ImportIsoPasswordData(record);
						break;
					// Only the absolute path is kept; any other record inside the
					// alternate-content block is passed over.
					case RecordType.BrtACBegin:
						while (record.MoveNextRecord() && record.Type != RecordType.BrtACEnd)
						{
							if (record.Type == RecordType.BrtAbsPath15)
								workbook._lastSavedPath = record.ReadXLWideString();
						}
						break;
					case RecordType.BrtBeginBookViews:
						while (record.MoveNextRecord() && record.Type != RecordType.BrtEndBookViews)
						{
							switch (record.Type)
							{
								case RecordType.BrtACBegin:
									record.IgnoreACRecord();
									break;
								case RecordType.BrtBookView:
									// After 16 skipped bytes comes the tab ratio in thousandths,
									// e.g. 600 gives 0.6. Then 4 skipped bytes, the active sheet
									// index, and a flags byte whose bits 3 and 4 show the scroll
									// bars.
									record.Skip(16);
									workbook.SheetTabRatio = record.ReadInt32() * 0.001;
									record.Skip(4);
									workbook._activeSheetIndex = record.ReadInt32();
									var flags = record.ReadByte();
									workbook.ShowHorizontalScroll = (flags >> 3 & 1) != 0;
									workbook.ShowVerticalScroll = (flags >> 4 & 1) != 0;
									break;
								case RecordType.BrtFRTBegin:
									while (record.MoveNextRecord() && record.Type != RecordType.BrtFRTEnd) ;
									break;
							}//switch
						}//while
						break;
					// File sharing records are accepted and not imported.
					case RecordType.BrtFileSharing:
					case RecordType.BrtFileSharingIso:
						break;
					case RecordType.BrtBeginBundleShs:
						var sheets = new DynamicArray<Worksheet>(0);
						while (record.MoveNextRecord() && record.Type != RecordType.BrtEndBundleShs)
						{
							switch (record.Type)
							{
								// Sheets are added in record order, so a sheet's position in
								// sheets is the index that BrtName scopes refer to. _latestSheetId
								// keeps the highest id seen, e.g. ids 3, 1, 7 leave 7.
								case RecordType.BrtBundleSh:
									var visible = (SheetVisibility)record.ReadInt32();
									var id = record.ReadInt32();
									var rId = record.ReadXLNullableWideString();
									var name = record.ReadXLWideString();
									var sheet = workbook._worksheets.Add(name, -1, WorksheetType.Worksheet);
									workbook._latestSheetId = Math.Max(workbook._latestSheetId, id);
									sheet._sheetId = id;
									sheet._visible = visible;
									var relation = packagePart.GetRelationship(rId);
									sheetList.Add(new Tuple<PackageRelationship, Worksheet>(relation, sheet));
									sheets.Add(sheet);
									break;
							}//switch
						}//while
						// The same sheet array is given to the context and the parser, so both see
						// one index order.
						context.Biff12Data.Worksheets = parser.Worksheets = sheets._innerArray;
						OpenXml.Readers.WorkbookReader.UpdateIdsForSubWorksheets(workbook);
						break;
					case RecordType.BrtBeginFnGroup:
						while (record.MoveNextRecord() && record.Type != RecordType.BrtEndFnGroup) ;
						break;
					// Entries are appended in record order, and BrtExternSheet data is kept
					// alongside them for formula parsing.
					case RecordType.BrtBeginExternals:
						var supportingLinks = new DynamicArray<SupportingLink>(0);
						placeholderName = null;
						while (record.MoveNextRecord() && record.Type != RecordType.BrtEndExternals)
						{
							switch (record.Type)
							{
								case RecordType.BrtSupSelf:
									supportingLinks.Add(new SupportingLink() { Type = SupportLinkType.SelfReferencing });
									break;
								case RecordType.BrtSupSame:
									supportingLinks.Add(new SupportingLink() { Type = SupportLinkType.SameSheetReferencing });
									break;
								case RecordType.BrtSupAddin:
									supportingLinks.Add(new SupportingLink() { Type = SupportLinkType.AddinReferencing });
									break;
								case RecordType.BrtSupBookSrc:
									// An empty relationship id adds no entry.
									var linkRelId = record.ReadXLNullableWideString();
									if (!String.IsNullOrEmpty(linkRelId))
									{
										var linkPart = PackagePartReaderBase.GetPackagePartFromRelationship(packagePart, linkRelId);
										// Only parts with the external link content type are
										// loaded through the OpenXml ExternalLink reader into a
										// newly created link slot. Any other target still adds an
										// Unknown entry.
										if (linkPart != null && linkPart.ContentType == "application/vnd.ms-excel.externalLink")
										{
											var xlsxReader = context._xlsxReader.GetPackagePartReader<ExternalLink>();
											var externalLinkIndex = workbook.CreateExternalLink((Workbook)null);
											workbook._externalLinks[externalLinkIndex] = xlsxReader.Load(linkPart, context, workbook._externalLinks[externalLinkIndex]);
											supportingLinks.Add(new SupportingLink() { Type = SupportLinkType.ExternalLinkReferencing, ExternalLinkIndex = externalLinkIndex });
										}
										else
										{
											supportingLinks.Add(new SupportingLink() { Type = SupportLinkType.Unknown });
										}
									}
									break;
								case RecordType.BrtPlaceholderName:
									placeholderName = record.ReadXLWideString();
									supportingLinks.Add(new SupportingLink() { Type = SupportLinkType.PlaceholderName });
									break;
								case RecordType.BrtExternSheet:
									// A count followed by that many Xti entries.
									var count = record.ReadInt32();
									var xtis = new DynamicArray<SupportingLink>(0);
									for (int i = 0; i < count; i++)
										xtis.Add(record.ReadXti());
									context.Biff12Data.ExternSheets = parser.ExternSheets = xtis._innerArray;
									break;
								default:
									break;
							}//switch
						}//while
						// Published once the whole externals block has been read.
						context.Biff12Data.SupportLinks = parser.SupportLinks = supportingLinks._innerArray;
						break;
					case RecordType.BrtName:
						{
							// Layout: 32-bit flags, one skipped byte, then a sheet index where
							// uint.MaxValue means workbook scope. An index past the sheet array,
							// or no sheets yet, leaves scope null and scopeResolved false.
							// Example: index 5 with 3 sheets.
							var flags = (DefinedName.DefinedNameFlags)record.ReadUInt32();
							record.Skip(1);
							var index = record.ReadUInt32();
							var worksheets = context.Biff12Data.Worksheets;
							var scope = index == uint.MaxValue || worksheets == null || index >= (uint)worksheets.Length ? null : worksheets[index];
							var scopeResolved = index == uint.MaxValue || scope != null;
							var name = record.ReadXLWideString();
							// Cloned before SkipParsedFormula, so the clone still points at the
							// name's formula bytes.
							names.Add(record.Clone());
							var parsed = record.SkipParsedFormula();
							var comment = record.ReadXLNullableWideString();
							// The trailing strings are optional: they are read only while data
							// remains, and their values are discarded.
							if (record.IsReadable)
							{
								var desc = record.ReadXLNullableWideString();
								var helpTopic = record.ReadXLNullableWideString();
								var statusBar = record.ReadXLNullableWideString();
								var customMenu = record.ReadXLNullableWideString();
							}
							var dn = new DefinedName() { Name = name, _comment = comment, _flags = flags };
							dn._dnExpression = new DefinedNameExpression<DefinedName>(dn);
							// A name joins the workbook only if its formula was skipped
							// successfully, its scope resolved, and it is not flagged
							// FutureFunction.
							if (parsed && scopeResolved && (flags & DefinedName.DefinedNameFlags.FutureFunction) == 0)
								workbook._names.AddDefinedName(scope, dn);
							// Every name is registered under its running index, whether or not it
							// joined the workbook, so the index always matches its position among
							// BrtName records.
							context.Biff12Data.AddDefinedName(definedNameCount++, dn);
							parser.DefinedNames = context.Biff12Data.DefinedNames;
							break;
						}
					case RecordType.BrtCalcProp:
						// After 4 skipped bytes come the calc mode, iteration limit, maximum
						// change and thread count, followed by a flags byte.
						record.Skip(4);
						sv.Calculation = (Calculation)record.ReadInt32();
						sv.MaximumIterations = record.ReadInt32();
						sv.MaximumChange = record.ReadXNum();
						sv.CalculationThreads = record.ReadInt32();
						var flags1 = record.ReadByte();
						context._fullCalculateOnLoad = (flags1 & 1) != 0;
						// Bit 1 set means A1; clear means R1C1.
						sv.ReferenceStyle = (flags1 & 2) != 0 ? ReferenceStyle.A1 : ReferenceStyle.R1C1;
						sv.Iterative = (flags1 & 4) != 0;
						sv._calculateBeforeSave = (flags1 & 32) != 0;
						// Bit 6 turns multithreading on. Bit 7 (a thread count set by the user) then
						// picks the manual mode over the automatic one. For example, 0xC0 gives Manual.
						sv.MultithreadedMode = (flags1 & 64) == 0 ? MultithreadedMode.Disabled : (flags1 & 128) == 0 ? MultithreadedMode.Automatic : MultithreadedMode.Manual;
						break;
					case RecordType.BrtBeginPivotCacheIDs:
						while (record.MoveNextRecord() && record.Type != RecordType.BrtEndPivotCacheIDs)
						{
							if (record.Type == RecordType.BrtBeginPivotCacheID)
								while (record.MoveNextRecord() && record.Type != RecordType.BrtEndPivotCacheID) ;
						}
						break;
					case RecordType.BrtBeginSmartTagTypes:
						while (record.MoveNextRecord() && record.Type != RecordType.BrtEndSmartTagTypes) ;
						break;
					case RecordType.BrtBeginCRErrs:
						while (record.MoveNextRecord() && record.Type != RecordType.BrtEndCRErrs) ;
						break;
					case RecordType.BrtFRTBegin:
						// The leading type check matters after a BrtTableSlicerCacheIDs group.
						// That loop stops on BrtFRTEnd without consuming it, and this check then
						// ends the block instead of reading past the end marker.
						while (record.Type != RecordType.BrtFRTEnd && record.MoveNextRecord() && record.Type != RecordType.BrtFRTEnd)
						{
							switch (record.Type)
							{
								case RecordType.BrtBeginCalcFeatures:
									// Feature flags from every BrtCalcFeature name are ORed
									// together and replace context.CalcFeatures.
									var calcFeatures = _CalcFeatures.None;
									while (record.MoveNextRecord() && record.Type != RecordType.BrtEndCalcFeatures)
									{
										if (record.Type == RecordType.BrtCalcFeature)
										{
											record.Skip(4);
											calcFeatures |= Internals.BuiltInWorkbookExtension.GetCalcFeature(record.ReadXLWideString());
										}
									}//while
									context.CalcFeatures = calcFeatures;
									break;
								case RecordType.BrtBeginSlicerCachesPivotCacheIDs:
									while (record.MoveNextRecord() && record.Type != RecordType.BrtEndSlicerCachesPivotCacheIDs)
									{
										if (record.Type == RecordType.BrtBeginSlicerCachesPivotCacheID)
											while (record.MoveNextRecord() && record.Type != RecordType.BrtEndSlicerCachesPivotCacheID) ;
									}
									break;
								case RecordType.BrtBeginSlicerCacheIDs:
									while (record.MoveNextRecord() && record.Type != RecordType.BrtEndSlicerCacheIDs)
									{
										if (record.Type == RecordType.BrtBeginSlicerCacheID)
											while (record.MoveNextRecord() && record.Type != RecordType.BrtEndSlicerCacheID) ;
									}
									break;
								case RecordType.BrtBeginDecoupledPivotCacheIDs:
									while (record.MoveNextRecord() && record.Type != RecordType.BrtEndDecoupledPivotCacheIDs) ;
									break;
								case RecordType.BrtBeginPivotTableRefs:
									while (record.MoveNextRecord() && record.Type != RecordType.BrtEndPivotTableRefs) ;
									break;
								case RecordType.BrtBeginTimelineCachePivotCacheIDs:
									while (record.MoveNextRecord() && record.Type != RecordType.BrtEndTimelineCachePivotCacheIDs) ;
									break;
								case RecordType.BrtBeginTimelineCacheIDs:
									while (record.MoveNextRecord() && record.Type != RecordType.BrtEndTimelineCacheIDs)
									{
										if (record.Type == RecordType.BrtBeginTimelineCacheID)
											while (record.MoveNextRecord() && record.Type != RecordType.BrtEndTimelineCacheID) ;
									}
									break;
								// This group has no end record of its own and is read until
								// BrtFRTEnd. For each ID record, the FRT header supplies the
								// relationship id, and the targeted part is loaded into a new
								// slicer cache added to the workbook. Nothing is loaded when no
								// reader is registered.
								case RecordType.BrtTableSlicerCacheIDs:
									var sc2 = workbook.SlicerCaches;
									while (record.MoveNextRecord())
									{
										if (record.Type == RecordType.BrtFRTEnd) break;
										if (record.Type == RecordType.BrtTableSlicerCacheID)
										{
											var loader = context._xlsxReader.GetPackagePartReader<Slicers.TabularSlicerCache>();
											if (loader != null)
											{
												var ctx = new FRTHeader(); ;
												ctx.ImportBiff12(record, ref parser);
												var pr = PackagePartReaderBase.GetPackagePartFromRelationship(packagePart, ctx._relId);
												var slicerCache = new Slicers.TabularSlicerCache(sc2);
												loader.Load(pr, context, slicerCache);
												sc2.Add(slicerCache, false);
											}
										}
									}
									break;
								// The data model's tables, relationships and time groupings are
								// consumed but not imported.
								case RecordType.BrtBeginDataModel:
									while (record.MoveNextRecord() && record.Type != RecordType.BrtEndDataModel)
									{
										switch (record.Type)
										{
											case RecordType.BrtBeginModelTables:
												while (record.MoveNextRecord() && record.Type != RecordType.BrtEndModelTables) ;
												break;
											case RecordType.BrtBeginModelRelationships:
												while (record.MoveNextRecord() && record.Type != RecordType.BrtEndModelRelationships) ;
												break;
											case RecordType.BrtFRTBegin:
												while (record.MoveNextRecord() && record.Type != RecordType.BrtFRTEnd)
												{
													switch (record.Type)
													{
														case RecordType.BrtBeginModelTimeGroupings:
															while (record.MoveNextRecord() && record.Type != RecordType.BrtEndModelTimeGroupings)
															{
																if (record.Type == RecordType.BrtBeginModelTimeGrouping)
																	while (record.MoveNextRecord() && record.Type != RecordType.brtEndModelTimeGrouping) ;
															}
															break;
													}//switch
												}//while
												break;
											default:
												break;
										}//switch
									}//while
									break;
								default:
									break;
							}//switch
						}//while
						break;
					default:
						break;
				}//switch
			}
			// The parser and cloned name records are stored only when at least one BrtName was
			// read.
			if (definedNameCount != 0)
			{
				context.Biff12Data.ParsedFormula = parser;
				context.Biff12Data.DefinedNameRecordVisitors = names._innerArray;
				context.Biff12Data.DefinedNameRecordVisitorCount = definedNameCount;
			}
			// Run after the record loop, so every sheet, link and name gathered above is in place
			// first.
			OpenXml.Readers.WorkbookReader.LoadPendingObjects(packagePart, context, workbook, sheetList);
			OpenXml.Readers.WorkbookReader.LoadFormulasAfterImport(context, workbook, true);
			// Import mode is closed only after formulas have been loaded.
			formulaEngine.StopImporting();
			formulaEngine.AllowUndefinedStructuredObject = false;
			// Assigned last, replacing any protection the workbook had.
			workbook._protection = protection;
			return workbook;
		}
	}
}
