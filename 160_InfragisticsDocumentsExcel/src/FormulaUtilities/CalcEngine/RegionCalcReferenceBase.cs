using System.Collections.Generic;
using Infragistics.Documents.Excel.CalcEngine;

namespace Infragistics.Documents.Excel.FormulaUtilities.CalcEngine
{
	/// <summary>
	/// The reference to a rectangle of cells. Its value is the array of the cells' values; a
	/// reference contains another where the other's cells lie in its rectangle.
	/// </summary>
	internal abstract class RegionCalcReferenceBase : RefBase
	{
		public abstract WorksheetRegion Region { get; }

		public override object Context { get { return this.Region; } }

		public override Workbook Workbook
		{
			get
			{
				Worksheet worksheet = this.Worksheet;
				return worksheet != null ? worksheet.Workbook : null;
			}
		}

		public override Worksheet Worksheet { get { return this.Region.Worksheet; } }

		internal abstract bool ContainsColumnsOverride(short firstColumn, short lastColumn);

		internal abstract bool ContainsRowsOverride(int firstRow, int lastRow);

		internal abstract bool IntersectsWithColumnsOverride(short firstColumn, short lastColumn);

		internal abstract bool IntersectsWithRowsOverride(int firstRow, int lastRow);

		public override IList<WorksheetRegion> GetRegionGroup()
		{
			return new WorksheetRegion[] { this.Region };
		}

		public override bool IntersectsWith(Worksheet targetWorksheet, WorksheetRegionAddress targetRegionAddress)
		{
			return this.Worksheet == targetWorksheet
				&& this.IntersectsWithRowsOverride(targetRegionAddress.FirstRowIndex, targetRegionAddress.LastRowIndex)
				&& this.IntersectsWithColumnsOverride(targetRegionAddress.FirstColumnIndex, targetRegionAddress.LastColumnIndex);
		}

		public override bool ContainsReference(IExcelCalcReference inReference)
		{
			WorksheetRegionAddress address;
			Worksheet worksheet;
			if (TryGetAddress(inReference, out worksheet, out address) == false || worksheet != this.Worksheet)
				return false;

			return this.IntersectsWithRowsOverride(address.FirstRowIndex, address.LastRowIndex)
				&& this.IntersectsWithColumnsOverride(address.FirstColumnIndex, address.LastColumnIndex);
		}

		public override bool IsSubsetReference(IExcelCalcReference inReference)
		{
			WorksheetRegionAddress address;
			Worksheet worksheet;
			if (TryGetAddress(inReference, out worksheet, out address) == false || worksheet != this.Worksheet)
				return false;

			return this.ContainsRowsOverride(address.FirstRowIndex, address.LastRowIndex)
				&& this.ContainsColumnsOverride(address.FirstColumnIndex, address.LastColumnIndex);
		}

		private static bool TryGetAddress(IExcelCalcReference reference, out Worksheet worksheet, out WorksheetRegionAddress address)
		{
			RegionCalcReferenceBase region = reference as RegionCalcReferenceBase;
			if (region != null)
			{
				worksheet = region.Worksheet;
				address = region.Region.Address;
				return true;
			}

			CellCalcReferenceBase cell = reference as CellCalcReferenceBase;
			if (cell != null)
			{
				worksheet = cell.Worksheet;
				address = new WorksheetRegionAddress(cell.Row.Index, cell.Row.Index, cell.ColumnIndex, cell.ColumnIndex);
				return true;
			}

			worksheet = null;
			address = WorksheetRegionAddress.InvalidReference;
			return false;
		}
	}

	/// <summary>
	/// The values of a region as an array, column by column: [x, y] is the cell x columns right
	/// and y rows down from the region's top left cell. Values are read from the cells when asked.
	/// </summary>
	internal abstract class RegionArrayProxyBase : ArrayProxy
	{
		public abstract WorksheetRegion Region { get; }

		internal override bool AreValuesReusable { get { return false; } }

		internal override bool ContainsReferences { get { return true; } }

		public override int GetLength(int dimension)
		{
			WorksheetRegionAddress address = this.Region.Address;
			return dimension == 0 ? address.Width : address.Height;
		}

		internal override ExcelCalcValue GetValueHelper(ArrayValueContext valueContext)
		{
			WorksheetRegion region = this.Region;
			WorksheetRegionAddress address = region.Address;
			int rowIndex = address.FirstRowIndex + valueContext.Y;
			short columnIndex = (short)(address.FirstColumnIndex + valueContext.X);

			Worksheet worksheet = region.Worksheet;
			if (worksheet == null)
				return new ExcelCalcValue(ExcelCalcErrorValue.ReferenceError);

			WorksheetRow row = worksheet.Rows.GetIfCreated(rowIndex);
			if (row == null)
				return new ExcelCalcValue();

			CellCalcReference cellReference = row.TryGetCellCalcReference(columnIndex, false);
			if (cellReference != null)
				return cellReference.Value;

			return CalcUtilities.CreateExcelCalcValue(row.GetCellValueInternal(columnIndex));
		}

		internal override ExcelCalcValue[,] ToArray()
		{
			int width = this.GetLength(0);
			int height = this.GetLength(1);
			ExcelCalcValue[,] values = new ExcelCalcValue[width, height];
			for (int x = 0; x < width; x++)
			{
				for (int y = 0; y < height; y++)
					values[x, y] = this.GetValueHelper(new ArrayValueContext(x, y));
			}
			return values;
		}

		internal override IEnumerable<KeyValuePair<int, ExcelCalcValue>> GetIteratorHelper(int dimension, int index)
		{
			int count = this.GetLength(dimension == 0 ? 1 : 0);
			for (int i = 0; i < count; i++)
			{
				ArrayValueContext context = dimension == 0 ? new ArrayValueContext(index, i) : new ArrayValueContext(i, index);
				yield return new KeyValuePair<int, ExcelCalcValue>(i, this.GetValueHelper(context));
			}
		}
	}
}
