using System.Collections.Generic;

namespace Infragistics.Documents.Excel
{
	/// <summary>The order pages are numbered and printed in.</summary>
	public enum PageOrder
	{
		DownThenOver,
		OverThenDown,
	}

	/// <summary>How the printed sheet is scaled: by a percentage, or to fit a number of pages.</summary>
	public enum ScalingType
	{
		UseScalingFactor,
		FitToPages,
	}

	/// <summary>How a worksheet prints beside the settings it shares with chart sheets: centring, grid lines, headings, scaling, page order and print areas.</summary>
	public partial class PrintOptions
	{
		private int scalingFactor = 100;
		private int maxPagesHorizontally = 1;
		private int maxPagesVertically = 1;
		private readonly PrintAreasCollection printAreas = new PrintAreasCollection();

		public bool CenterHorizontally { get; set; }

		public bool CenterVertically { get; set; }

		public bool PrintGridlines { get; set; }

		public bool PrintRowAndColumnHeaders { get; set; }

		public PageOrder PageOrder { get; set; }

		public ScalingType ScalingType { get; set; }

		/// <summary>The percentage the sheet prints at where ScalingType is UseScalingFactor (10 to 400).</summary>
		public int ScalingFactor
		{
			get { return this.scalingFactor; }
			set
			{
				if (value < 10 || value > 400)
					throw Utilities.CreateArgumentOutOfRangeException("value", value, Utilities.GetString("LE_ArgumentOutOfRangeException_ScalingFactor"));
				this.scalingFactor = value;
			}
		}

		/// <summary>Sets the scaling factor; a factor read from a file is kept as it is, without the range check.</summary>
		internal void SetScalingFactor(int value, bool verifyRange)
		{
			if (verifyRange)
				this.ScalingFactor = value;
			else
				this.scalingFactor = value;
		}

		/// <summary>The pages across the sheet fits on where ScalingType is FitToPages; 0 for as many as it needs.</summary>
		public int MaxPagesHorizontally
		{
			get { return this.maxPagesHorizontally; }
			set { this.maxPagesHorizontally = value; }
		}

		/// <summary>The pages down the sheet fits on where ScalingType is FitToPages; 0 for as many as it needs.</summary>
		public int MaxPagesVertically
		{
			get { return this.maxPagesVertically; }
			set { this.maxPagesVertically = value; }
		}

		/// <summary>The regions that print (the sheet's Print_Area name).</summary>
		public PrintAreasCollection PrintAreas { get { return this.printAreas; } }

		/// <summary>The name of the built-in Print_Area name of the worksheet, as files keep print areas.</summary>
		internal const string PrintAreaName = "Print_Area";

		/// <summary>
		/// The worksheet's built-in Print_Area name, its formula the print areas (absolute, with the
		/// sheet's name); null where the worksheet has no print area.
		/// </summary>
		internal NamedReference GetPrintAreaNamedReference()
		{
			Worksheet worksheet = this.Worksheet;
			if (this.printAreas.Count == 0 || worksheet == null || worksheet.Workbook == null)
				return null;

			List<string> areas = new List<string>();
			foreach (WorksheetRegion area in this.printAreas)
				areas.Add(area.ToString(CellReferenceMode.A1, true, false, false));

			NamedReference reference = new NamedReference(worksheet.Workbook.NamedReferences, worksheet);
			reference.IsInitializing = true;
			reference.Name = PrintAreaName;
			reference.SetFormula("=" + string.Join(",", areas), CellReferenceMode.A1);
			reference.IsInitializing = false;
			return reference;
		}

		/// <summary>Takes the areas of a Print_Area name read from a file as the worksheet's print areas.</summary>
		internal void LoadPrintAreas(NamedReferenceBase printAreaName)
		{
			Worksheet worksheet = this.Worksheet;
			if (printAreaName.FormulaInternal == null)
				return;

			foreach (FormulaUtilities.Tokens.FormulaToken token in printAreaName.FormulaInternal.Tokens)
			{
				FormulaUtilities.Tokens.ReferenceToken reference = token as FormulaUtilities.Tokens.ReferenceToken;
				if (reference == null)
					continue;

				this.printAreas.Add(reference.IsArea
					? worksheet.GetCachedRegion(reference.Row, reference.Column, reference.Row2, reference.Column2)
					: worksheet.GetCachedRegion(reference.Row, reference.Column, reference.Row, reference.Column));
			}
		}
	}

	/// <summary>The regions of a worksheet that print.</summary>
	public sealed class PrintAreasCollection : IEnumerable<WorksheetRegion>
	{
		private readonly List<WorksheetRegion> areas = new List<WorksheetRegion>();

		public int Count { get { return this.areas.Count; } }

		public void Add(WorksheetRegion printArea)
		{
			this.areas.Add(printArea);
		}

		public void Clear()
		{
			this.areas.Clear();
		}

		/// <summary>
		/// The print area a page break belongs to: the one that spans the break's first to last
		/// column (a row break) or row (a column break) and holds the break; null where there is none.
		/// </summary>
		internal WorksheetRegion GetPrintArea(int id, int? min, int? max, bool isVertical)
		{
			foreach (WorksheetRegion area in this.areas)
			{
				int first = isVertical ? area.FirstRow : area.FirstColumn;
				int last = isVertical ? area.LastRow : area.LastColumn;
				int start = isVertical ? area.FirstColumn : area.FirstRow;
				int end = isVertical ? area.LastColumn : area.LastRow;
				if ((min == null || min.Value == first) && (max == null || max.Value == last) && start <= id && id <= end + 1)
					return area;
			}
			return null;
		}

		public IEnumerator<WorksheetRegion> GetEnumerator()
		{
			return this.areas.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
	}
}
