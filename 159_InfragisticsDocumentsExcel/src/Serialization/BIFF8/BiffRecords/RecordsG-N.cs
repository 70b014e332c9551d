/*
 * Holds BIFF8 record handlers for the workbook date system, the ActiveX marker, array formulas and
 * the AUTOFILTER12 autofilter record. Each handler reads its fields from the current record stream
 * and writes them back in the same order. The array record attaches a loaded array formula to its
 * cell region and claims any pending shared-formula roots inside it. The autofilter record turns
 * criteria codes, counts and entries into dynamic, fixed-value, color or icon filters on a
 * worksheet or table column. On save it derives the same codes and counts from the filter type.
 */
using System;
using System.Collections.Generic;
using Infragistics.Documents.Excel.Serialization.BIFF8.BiffRecords;
using Infragistics.Documents.OfficeOpenXml.Excel;
using Infragistics.Documents.Excel.Filtering;
using Infragistics.Documents.Excel.CalcEngine;
using Infragistics.Documents.Excel.CalcEngine.FormulaParsing;
using Infragistics.Documents.Excel.Serialization.BIFF8.FormulaObjects;
using Infragistics.Documents.Excel.Serialization.OpenXml.Workbook;

using ExcelUtilities = Infragistics.Documents.Excel.Utilities;

namespace Infragistics.Documents.Excel.Serialization.BIFF8.BiffRecords
{
	/// <summary>
	/// The date system is stored as a raw 16-bit value and cast to and from DateSystem, so the
	/// enum's numbers must match the record's encoding.
	/// </summary>
	internal class Record1904 : Biff8RecordBase
	{
		#region Load

		public override void Load(WorkbookLoadManagerExcel2003 loadManager)
		{
			loadManager.Workbook.DateSystem = (DateSystem)loadManager.CurrentRecordStream.ReadUInt16();
		} 

		#endregion // Load

		#region Save

		public override void Save(WorkbookSaveManagerExcel2003 saveManager)
		{
			saveManager.CurrentRecordStream.Write((ushort)saveManager.Workbook.DateSystem);
		} 

		#endregion // Save

		#region Type

		public override BIFF8RecordType Type
		{
			get
			{
				return BIFF8RecordType.Record1904;
			}
		}

		#endregion // Type
	}

	internal class ACTIVEXMARKERRecord : Biff8RecordBase
	{
		/// <summary>
		/// The marker record has no body, so nothing is read.
		/// </summary>
		public override void Load(WorkbookLoadManagerExcel2003 loadManager)
		{
		}

		public override void Save(WorkbookSaveManagerExcel2003 saveManager)
		{
			// Saving writes no data and only sets the workbook's Has2003ActiveXMarker flag.
			saveManager.Workbook.Has2003ActiveXMarker = true;
		}

		public override BIFF8RecordType Type
		{
			get
			{
				return BIFF8RecordType.ACTIVEXMARKER;
			}
		}
	}

	internal class ARRAYRecord : Biff8RecordBase
	{
		#region Load

		public override void Load(WorkbookLoadManagerExcel2003 loadManager)
		{
			Worksheet worksheet = loadManager.ContextStack.Get<Worksheet>();
			if (worksheet == null)
				return;

			// data and offset are passed by reference through every buffered read and then into
			// LoadArrayFormula, which continues parsing from where the locator and option fields
			// stopped.
			byte[] data = new byte[0];
			int offset = 0;

			// form the locator
			ushort firstRow = loadManager.CurrentRecordStream.ReadUInt16FromBuffer(ref data, ref offset);
			ushort lastRow = loadManager.CurrentRecordStream.ReadUInt16FromBuffer(ref data, ref offset);
			byte firstColumn = loadManager.CurrentRecordStream.ReadByteFromBuffer(ref data, ref offset);
			byte lastColumn = loadManager.CurrentRecordStream.ReadByteFromBuffer(ref data, ref offset);

			// get the grbit options
			bool recalculateOnLoad = ((loadManager.CurrentRecordStream.ReadUInt16FromBuffer(ref data, ref offset) & 0x0002) == 0x0002);

			// ignore the chn
			loadManager.CurrentRecordStream.ReadUInt32FromBuffer(ref data, ref offset);

			ArrayFormula arrayFormula = loadManager.LoadArrayFormula(ref data, ref offset);

			arrayFormula.IsDirtyOnLoad = recalculateOnLoad;

			// Apply the formula object to the declared region. That will register that context 
			// that the individual cells within the region will use.
			arrayFormula.ApplyTo(worksheet.GetCachedRegion(firstRow, firstColumn, lastRow, lastColumn));

			// Create a list to iterate over, so we don't modify the Dictionary while enumerating
			List<KeyValuePair<WorksheetCellAddress, ExcelCalcValue>> listSharedFormulaRoots = new List<KeyValuePair<WorksheetCellAddress, ExcelCalcValue>>(loadManager.PendingSharedFormulaRoots);
			// Each pending shared-formula root inside the array's region is removed from the
			// pending set, and its cached value is stored on its cell. For a region spanning rows
			// 2 to 4 and columns 1 to 3, a root at row 3, column 2 is taken, while a root at row 5
			// stays pending.
			foreach (KeyValuePair<WorksheetCellAddress, ExcelCalcValue> pair in listSharedFormulaRoots)
			{
				WorksheetCellAddress cellAddres = pair.Key;
				ExcelCalcValue cachedValue = pair.Value;

				int iRow = cellAddres.RowIndex;
				short iCol = cellAddres.ColumnIndex;

				if (iRow >= firstRow && iRow <= lastRow &&
					iCol >= firstColumn && iCol <= lastColumn)
				{
					loadManager.PendingSharedFormulaRoots.Remove(cellAddres);
					worksheet.Rows[iRow].SetCachedCalculatedValue(iCol, cachedValue, false);
				}
			}
		}

		#endregion // Load

		#region Save

		public override void Save(WorkbookSaveManagerExcel2003 saveManager)
		{
			CellContext context = saveManager.CurrentCellContext;

			ArrayInteriorFormula arrayInteriorFormula = context.Value as ArrayInteriorFormula;
			// The array formula optimization can cause the removal of array formula roots, in which case this record will not need to be saved.
			if ( arrayInteriorFormula == null )
				return;

			ArrayFormula arrayFormula = arrayInteriorFormula.ArrayFormula;

			// form the locator
			saveManager.CurrentRecordStream.Write((ushort)arrayFormula.CellRange.FirstRow);
			saveManager.CurrentRecordStream.Write((ushort)arrayFormula.CellRange.LastRow);
			saveManager.CurrentRecordStream.Write((byte)arrayFormula.CellRange.FirstColumn);
			saveManager.CurrentRecordStream.Write((byte)arrayFormula.CellRange.LastColumn);

			ushort grbit = 0;

			// macro
			if (arrayFormula.RecalculateAlways)
				grbit |= 0x0001;

			// fAlwaysCalc (used to indicate that the formula should be dirtied on load)
			if (context.Row.GetCellCalcReference(saveManager.CurrentCellDataContext.ColumnIndex).ShouldBeRecalculatedOnNextLoad())
				grbit |= 0x0002;

			saveManager.CurrentRecordStream.Write(grbit);


			// chn
			saveManager.CurrentRecordStream.Write((uint)0);

			// if len
			// rgce
			saveManager.SaveFormula(arrayFormula,
									true, /* isPartOfNameRecord */
									false, /* isLinkedCellFormula */
									true /* storeValueArrayConstants */);

		} 

		#endregion // Save

		#region Type

		public override BIFF8RecordType Type
		{
			get
			{
				return BIFF8RecordType.ARRAY;
			}
		}

		#endregion // Type
	}

	/// <summary>
	/// Constants shared by the autofilter records. The CFT values are the criteria-type codes
	/// carried in cFmlaCriteria, and the two doubles are the fixed operands written for a date
	/// period filter.
	/// </summary>
	internal abstract class AUTOFILTERRecordBase : Biff8RecordBase
	{
		public const int CFTNotCustom = 0x0000;
		public const int CFTAboveAverage = 0x0001;
		public const int CFTBelowAverage = 0x0002;
		public const int CFTTomorrow = 0x0008;
		public const int CFTToday = 0x0009;
		public const int CFTYesterday = 0x000A;
		public const int CFTNextWeek = 0x000B;
		public const int CFTThisWeek = 0x000C;
		public const int CFTLastWeek = 0x000D;
		public const int CFTNextMonth = 0x000E;
		public const int CFTThisMonth = 0x000F;
		public const int CFTLastMonth = 0x0010;
		public const int CFTNextQuarter = 0x0011;
		public const int CFTThisQuarter = 0x0012;
		public const int CFTLastQuarter = 0x0013;
		public const int CFTNextYear = 0x0014;
		public const int CFTThisYear = 0x0015;
		public const int CFTLastYear = 0x0016;
		public const int CFTYearToDate = 0x0017;
		public const int CFT1stQuarter = 0x0018;
		public const int CFT2ndQuarter = 0x0019;
		public const int CFT3rdQuarter = 0x001A;
		public const int CFT4thQuarter = 0x001B;
		public const int CFT1stMonth = 0x001C;
		public const int CFT2ndMonth = 0x001D;
		public const int CFT3rdMonth = 0x001E;
		public const int CFT4thMonth = 0x001F;
		public const int CFT5thMonth = 0x0020;
		public const int CFT6thMonth = 0x0021;
		public const int CFT7thMonth = 0x0022;
		public const int CFT8thMonth = 0x0023;
		public const int CFT9thMonth = 0x0024;
		public const int CFT10thMonth = 0x0025;
		public const int CFT11thMonth = 0x0026;
		public const int CFT12thMonth = 0x0027;

		public const double DatePeriodFilterCondition1Value = 6.5012E-319;
		public const double DatePeriodFilterCondition2Value = 1.6643104E-316;
	}

	/// <summary>
	/// Handles AUTOFILTER12. Load reads a fixed header, finds the filter target, consumes criterion
	/// entries by criteria-type code and builds a filter. Save writes the same header in the same
	/// order, then the criteria, format or icon data chosen by dwFilterType.
	/// </summary>
	internal class AUTOFILTER12Record : AUTOFILTERRecordBase
	{
		#region Load

		public override void Load(WorkbookLoadManagerExcel2003 loadManager)
		{
			Worksheet worksheet = loadManager.ContextStack.Get<Worksheet>();
			if (worksheet == null)
				return;

			// Header fields are read strictly in record order; unused ones such as flt14, ieProp
			// and stGuid are still read to keep the stream aligned.
			WorksheetRegion range = loadManager.CurrentRecordStream.ReadFrtRefHeader(worksheet);

			ushort iEntry = loadManager.CurrentRecordStream.ReadUInt16();
			loadManager.CurrentRecordStream.ReadUInt32(); // flt14
			uint dwFilterType = loadManager.CurrentRecordStream.ReadUInt32();
			uint cFmlaCriteria = loadManager.CurrentRecordStream.ReadUInt32();
			uint cCriteria = loadManager.CurrentRecordStream.ReadUInt32();
			uint cTotCriteria = loadManager.CurrentRecordStream.ReadUInt32();
			ushort grbitAFilter = loadManager.CurrentRecordStream.ReadUInt16();
			bool haveRowNumber = Utilities.TestBit(grbitAFilter, 3);
			loadManager.CurrentRecordStream.ReadUInt32(); // ieProp
			uint idTbl = loadManager.CurrentRecordStream.ReadUInt32();

			WorksheetTableColumn column = null;
			IFilterable filterable;
			// An idTbl of 0xFFFFFFFF marks a worksheet-level filter, which is what Save writes
			// when no table column is involved. The worksheet's filter region is set from the
			// record's range only here, and only if no region is set yet.
			if (idTbl == 0xFFFFFFFF)
			{
				if (worksheet.FilterSettings.Region == null)
					worksheet.FilterSettings.SetRegionInternal(range);

				filterable = new WorksheetColumnFilter(worksheet, iEntry);
			}
			else
			{
				WorksheetTable table = worksheet.Tables.GetTableById(idTbl);
				// A missing table, or an iEntry beyond the table's column count, abandons the
				// record without reading its criteria.
				if (table == null)
					return;

				if (table.Columns.Count <= iEntry)
					return;

				column = table.Columns[iEntry];
				filterable = column;
			}

			loadManager.CurrentRecordStream.ReadBytes(16); // stGuid

			Filter filter = null;
			double? value1 = null;
			double? value2 = null;

			switch (cFmlaCriteria)
			{
				case CFTAboveAverage:
				case CFTBelowAverage:
					{
						Biff8RecordStream.AFDOper oper1 = null;
						if (cCriteria >= 1)
							oper1 = loadManager.CurrentRecordStream.ReadAF12Criteria(worksheet);

						ST_FilterOperator expectedOperator;
						if (cFmlaCriteria == CFTAboveAverage)
							expectedOperator = ST_FilterOperator.greaterThan;
						else
							expectedOperator = ST_FilterOperator.lessThan;

						// The average is taken only when the entry has vt 0x0004 and its operator
						// fits the kind: greaterThan for above average, lessThan for below
						// average.
						if (oper1 != null && oper1.vt == 0x0004 && oper1.grbitSign == expectedOperator)
							value1 = (double)oper1.vtValue;

						break;
					}

				case CFTTomorrow:
				case CFTToday:
				case CFTYesterday:
				case CFTNextWeek:
				case CFTThisWeek:
				case CFTLastWeek:
				case CFTNextMonth:
				case CFTThisMonth:
				case CFTLastMonth:
				case CFTNextQuarter:
				case CFTThisQuarter:
				case CFTLastQuarter:
				case CFTNextYear:
				case CFTThisYear:
				case CFTLastYear:
				case CFTYearToDate:
					{
						Biff8RecordStream.AFDOper oper1 = null;
						Biff8RecordStream.AFDOper oper2 = null;
						if (cCriteria >= 1)
						{
							oper1 = loadManager.CurrentRecordStream.ReadAF12Criteria(worksheet);
							if (cCriteria >= 2)
								oper2 = loadManager.CurrentRecordStream.ReadAF12Criteria(worksheet);
						}

						// Bounds are accepted only as a greaterThanOrEqual lower bound and a
						// lessThan upper bound, the operators Save writes; a mismatch leaves that
						// bound null.
						if (oper1 != null && oper1.vt == 0x0004 && oper1.grbitSign == ST_FilterOperator.greaterThanOrEqual)
							value1 = (double)oper1.vtValue;

						if (oper2 != null && oper2.vt == 0x0004 && oper2.grbitSign == ST_FilterOperator.lessThan)
							value2 = (double)oper2.vtValue;

						break;
					}

				case CFT1stQuarter:
				case CFT2ndQuarter:
				case CFT3rdQuarter:
				case CFT4thQuarter:
				case CFT1stMonth:
				case CFT2ndMonth:
				case CFT3rdMonth:
				case CFT4thMonth:
				case CFT5thMonth:
				case CFT6thMonth:
				case CFT7thMonth:
				case CFT8thMonth:
				case CFT9thMonth:
				case CFT10thMonth:
				case CFT11thMonth:
				case CFT12thMonth:
					{
						// Quarter and month codes carry no values; their entries are read only to
						// move past them.
						if (cCriteria >= 1)
						{
							loadManager.CurrentRecordStream.ReadAF12Criteria(worksheet);
							if (cCriteria >= 2)
								loadManager.CurrentRecordStream.ReadAF12Criteria(worksheet);
						}

						break;
					}
			}

			// The criteria-type code is cast through byte to the dynamic filter type. When no
			// dynamic filter results, dwFilterType picks another filter kind.
			filter = DynamicValuesFilter.CreateDynamicValuesFilter(
				loadManager,
				filterable,
				(ST_DynamicFilterType)(byte)cFmlaCriteria,
				value1,
				value2);

			if (filter == null)
			{
				switch (dwFilterType)
				{
					case 0:
						FixedValuesFilter fixedFilter = null;
						// A criterion with vt 0x000C sets IncludeBlanks, and any other criterion
						// with a resolved value adds its string form to DisplayValues. If both
						// counts are zero, fixedFilter stays null and no filter is added.
						if (cCriteria != 0)
						{
							if (fixedFilter == null)
								fixedFilter = new FixedValuesFilter(filterable);

							for (int i = 0; i < cCriteria; i++)
							{
								Biff8RecordStream.AFDOper oper = loadManager.CurrentRecordStream.ReadAF12Criteria(worksheet);
								if (oper.vt == 0x000C)
									fixedFilter.IncludeBlanks = true;
								else if (oper.ResolvedValue != null)
									fixedFilter.DisplayValues.Add(oper.ResolvedValue.ToString());
							}
						}

						if (cTotCriteria != 0)
						{
							if (fixedFilter == null)
								fixedFilter = new FixedValuesFilter(filterable);

							for (int i = 0; i < cTotCriteria; i++)
							{
								FixedDateGroup dateInfo = loadManager.CurrentRecordStream.ReadAF12DateInfo(worksheet);
								if (dateInfo != null)
									fixedFilter.DateGroups.Add(dateInfo);
							}
						}

						filter = fixedFilter;

						break;

					case 1:
						WorksheetCellFormatData cellColor = loadManager.CurrentRecordStream.ReadDXFN12NoCB();
						// column is null for worksheet-level filters, so fill, font color and icon
						// filters get no table column in that case.
						filter = FillFilter.CreateFillFilter(column, cellColor);
						break;

					case 2:
						WorksheetCellFormatData fontColor = loadManager.CurrentRecordStream.ReadDXFN12NoCB();
						filter = FontColorFilter.CreateFontColorFilter(column, fontColor);
						break;

					case 3:
						ST_IconSetType? iconSet;
						uint iconIndex;
						loadManager.CurrentRecordStream.ReadAF12CellIcon(out iconSet, out iconIndex);
						// An unrecognized icon set leaves the filter null, and the record is then
						// ignored.
						if (iconSet != null)
							filter = new IconFilter(column, iconSet.Value, iconIndex);

						break;
				}
			}

			if (filter == null)
				return;

			// A table column receives the filter directly; otherwise filterable is the
			// WorksheetColumnFilter created above, and it is added to the worksheet's filter
			// settings.
			if (column != null)
			{
				column.Filter = filter;
			}
			else
			{
				WorksheetColumnFilter columnFilter = filterable as WorksheetColumnFilter;
				columnFilter.InitializeFilter(filter);
				worksheet.FilterSettings.AddFilter(columnFilter);
			}
		}

		#endregion Load

		#region Save

		public override void Save(WorkbookSaveManagerExcel2003 saveManager)
		{
			TableColumnFilterData filterData = saveManager.ContextStack.Get<TableColumnFilterData>();
			if (filterData == null)
				return;

			Worksheet worksheet = saveManager.ContextStack.Get<Worksheet>();
			if (worksheet == null)
				return;

			Filter filter = filterData.Filter;

			// Filter region
			WorksheetRegion range = filterData.Column != null ? filterData.Column.Table.FilterRegion : worksheet.FilterSettings.Region;

			// Filter type
			uint dwFilterType = 0x00000000;
			IColorFilter filterColor = filter as IColorFilter;
			if (filterColor != null)
			{
				if (filterColor.IsCellColorFilter)
					dwFilterType = 0x00000001;
				else
					dwFilterType = 0x00000002;
			}

			IconFilter filterIcon = filter as IconFilter;
			if (filterIcon != null)
				dwFilterType = 0x00000003;

			uint dynamicType = 0;
			List<Biff8RecordStream.AFDOper> values = new List<Biff8RecordStream.AFDOper>();
			IList<FixedDateGroup> dateValues  = new FixedDateGroup[0];

			FixedValuesFilter fixedFilter = filter as FixedValuesFilter;
			if (fixedFilter != null)
			{
				// Allowed text values come first, then a blank entry if blanks are included. With
				// texts "A" and "B" plus blanks, cCriteria is 3 and the blank entry is last.
				if (filterData.AllowedTextValues != null)
				{
					for (int i = 0; i < filterData.AllowedTextValues.Count; i++)
						values.Add(new Biff8RecordStream.AFDOper(filterData.AllowedTextValues[i]));
				}

				if (fixedFilter.IncludeBlanks)
				{
					Biff8RecordStream.AFDOper blank = new Biff8RecordStream.AFDOper();
					blank.vt = 0x000C;
					values.Add(blank);
				}

				dateValues = fixedFilter.DateGroups;
			}
			else
			{
				DynamicValuesFilter dynamicFilter = filter as DynamicValuesFilter;
				if (dynamicFilter != null)
				{
					// The criteria-type code comes from Type2003, and the operands depend on the
					// subtype; other dynamic filters write no criteria.
					dynamicType = (uint)dynamicFilter.Type2003;

					AverageFilter averageFilter = filter as AverageFilter;
					DatePeriodFilter datePeriodFilter = filter as DatePeriodFilter;
					DateRangeFilter dateRangeFilter = filter as DateRangeFilter;

					// Filter values
					if (averageFilter != null)
					{
						ST_FilterOperator oper = averageFilter.Type == AverageFilterType.AboveAverage ? ST_FilterOperator.greaterThan : ST_FilterOperator.lessThan;
						values.Add(new Biff8RecordStream.AFDOper(averageFilter.Average, oper));
					}
					else if (datePeriodFilter != null)
					{
						values.Add(new Biff8RecordStream.AFDOper(DatePeriodFilterCondition1Value, ST_FilterOperator.greaterThanOrEqual));
						values.Add(new Biff8RecordStream.AFDOper(DatePeriodFilterCondition2Value, ST_FilterOperator.lessThan));
					}
					else if (dateRangeFilter != null)
					{
						double? start = ExcelCalcValue.DateTimeToExcelDate(saveManager.Workbook, dateRangeFilter.Start);
						double? end = ExcelCalcValue.DateTimeToExcelDate(saveManager.Workbook, dateRangeFilter.End);

						// If either date fails to convert, no criteria are written and cCriteria
						// is 0.
						if (start.HasValue && end.HasValue)
						{
							values.Add(new Biff8RecordStream.AFDOper(start.Value, ST_FilterOperator.greaterThanOrEqual));
							values.Add(new Biff8RecordStream.AFDOper(end.Value, ST_FilterOperator.lessThan));
						}
					}
				}
			}

			// Filter columns
			bool isWorksheetColumnFilter = filterData.Column == null;
			uint iIdTbl = 0xFFFFFFFF;
			if (!isWorksheetColumnFilter)
				iIdTbl = filterData.Column.Table.Id;

			saveManager.CurrentRecordStream.WriteFrtRefHeader(range);
			// Worksheet filters write their filter index and table filters write the column's
			// index; Load reads this value as iEntry.
			saveManager.CurrentRecordStream.Write(isWorksheetColumnFilter ? (ushort)filterData.Index.Index : (ushort)filterData.Column.Index); // iEntry
			saveManager.CurrentRecordStream.Write((uint)0x00000000); // flt14
			saveManager.CurrentRecordStream.Write(dwFilterType); // dwFilterType
			saveManager.CurrentRecordStream.Write(dynamicType); // cFmlaCriteria
			saveManager.CurrentRecordStream.Write((uint)values.Count); // cCriteria
			saveManager.CurrentRecordStream.Write((uint)dateValues.Count); // cTotCriteria
			ushort grbitAFilter = 0;

			// haveRowNumber
			Utilities.SetBit(ref grbitAFilter, isWorksheetColumnFilter, 3);
			saveManager.CurrentRecordStream.Write(grbitAFilter); // grbitAFilter
			saveManager.CurrentRecordStream.Write((uint)0x00000000); // iEdProp
			saveManager.CurrentRecordStream.Write(iIdTbl); // idTbl
			saveManager.CurrentRecordStream.Write(new byte[16]); // stGuid

			// Only the section matching dwFilterType follows the header: criteria and then date
			// groups for 0, a format built from the color filter for 1 and 2, and the icon set and
			// index for 3, with a missing index written as 0.
			switch (dwFilterType)
			{
				case 0x00000000:
					for (int i = 0; i < values.Count; i++)
					{
						saveManager.CurrentRecordStream.CapCurrentBlock();
						saveManager.CurrentRecordStream.WriteAF12Criteria(range, values[i]);
					}

					for (int i = 0; i < dateValues.Count; i++)
					{
						saveManager.CurrentRecordStream.CapCurrentBlock();
						saveManager.CurrentRecordStream.WriteAF12DateInfo(range, dateValues[i]);
					}

					break;

				case 0x00000001:
				case 0x00000002:
					{
						WorksheetCellFormatData dxf = saveManager.CreateDxf(filterColor);
						saveManager.CurrentRecordStream.WriteDXFN12NoCB(dxf);
						break;
					}

				case 0x00000003:
					saveManager.CurrentRecordStream.WriteAF12CellIcon(filterIcon.IconSetInternal, filterIcon.IconIndexInternal.GetValueOrDefault());
					break;
			}
		} 

		#endregion Save

		#region Type

		public override BIFF8RecordType Type
		{
			get
			{
				return BIFF8RecordType.AUTOFILTER12;
			}
		}

		#endregion Type
	}
}
