/*
 * Carries the settings used when writing a parsed formula back to text: the base row and column,
 * A1 or R1C1 style, a sheet name, an external-link format and an array flag. The constructor only
 * sets FormulaSettings, so the sheet name and external links start null. Default is one shared,
 * mutable instance.
 */
using GrapeCity.Documents.Excel;

namespace GrapeCity.Documents.Excel.Expressions
{
	public class UnParseContext
	{
		private static readonly UnParseContext s_defaultContext = new UnParseContext();

		private int baseRow = 0;

		private int baseColumn = 0;

		private bool isR1C1 = false;

		private InvariantFormats formulaSettings = null;

		private string sheetName;

		private FormulaFormat externalLinks;

		/// <summary>
		/// Stays false after construction, whereas ParseContext's constructor sets its AllowArrays
		/// to true.
		/// </summary>
		private bool allowArrays = false;

		internal static UnParseContext Default
		{
			get
			{
				return s_defaultContext;
			}
		}

		public int BaseRow
		{
			get
			{
				return baseRow;
			}
			set
			{
				baseRow = value;
			}
		}

		public int BaseColumn
		{
			get
			{
				return baseColumn;
			}
			set
			{
				baseColumn = value;
			}
		}

		public bool IsR1C1
		{
			get
			{
				return isR1C1;
			}
			set
			{
				isR1C1 = value;
			}
		}

		internal InvariantFormats FormulaSettings
		{
			get
			{
				return formulaSettings;
			}
			set
			{
				formulaSettings = value;
			}
		}

		public UnParseContext()
		{
			FormulaSettings = InvariantFormats.e;
		}

		internal string SheetName
		{
			get
			{
				return sheetName;
			}
			set
			{
				sheetName = value;
			}
		}

		internal FormulaFormat ExternalLinks
		{
			get
			{
				return externalLinks;
			}
			set
			{
				externalLinks = value;
			}
		}

		internal bool AllowArrays
		{
			get
			{
				return allowArrays;
			}
			set
			{
				allowArrays = value;
			}
		}

		internal string FormatReference(int index, string name)
		{
			return null;
		}
	}
}
