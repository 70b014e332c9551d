/*
 * Carries the settings used while parsing formula text: the base row and column, A1 or R1C1 style,
 * the row and column separators and several mode flags. The constructor sets the separators from
 * the invariant formats, replacing the field initializers. Default is one shared instance created
 * once, and its public setters change it for every caller that reads Default.
 */
namespace GrapeCity.Documents.Excel.Expressions
{
	public class ParseContext
	{
		private int baseRow = 0;

		private int baseColumn = 0;

		private bool isR1C1 = false;

		/// <summary>
		/// Never seen after construction, since the constructor overwrites it with the first
		/// character of the decimal separator.
		/// </summary>
		private char rowSeparator = '=';

		private char columnSeparator = ',';

		private bool isInArray = false;

		private bool isInExternalBook = false;

		private bool isStructuredReference = false;

		/// <summary>
		/// Starts true, unlike the other flags, and the constructor leaves it unchanged.
		/// </summary>
		private bool isInDefinedName = true;

		private InvariantFormats formulaSettings = null;

		private bool allowArrays = false;

		private bool isArrayFormula = false;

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

		internal char RowSeparator
		{
			get
			{
				return rowSeparator;
			}
			set
			{
				rowSeparator = value;
			}
		}

		internal char ColumnSeparator
		{
			get
			{
				return columnSeparator;
			}
			set
			{
				columnSeparator = value;
			}
		}

		internal bool IsInArray
		{
			get
			{
				return isInArray;
			}
			set
			{
				isInArray = value;
			}
		}

		internal bool IsInExternalBook
		{
			get
			{
				return isInExternalBook;
			}
			set
			{
				isInExternalBook = value;
			}
		}

		internal bool IsStructuredReference
		{
			get
			{
				return isStructuredReference;
			}
			set
			{
				isStructuredReference = value;
			}
		}

		internal bool IsInDefinedName
		{
			get
			{
				return isInDefinedName;
			}
			set
			{
				isInDefinedName = value;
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

		internal int FindSheetIndex(string sheetName)
		{
			return -1;
		}

		internal static ParseContext Default
		{
			get
			{
				return s_defaultContext;
			}
		}

		internal bool IsArrayFormula
		{
			get
			{
				return isArrayFormula;
			}
			set
			{
				isArrayFormula = value;
			}
		}

		public ParseContext()
		{
			// FormulaSettings must be assigned first because the next two lines read the
			// separators through it; each separator keeps only its first character.
			FormulaSettings = InvariantFormats.e;
			RowSeparator = FormulaSettings.i.DecimalSeparator[0];
			ColumnSeparator = FormulaSettings.j.ListSeparator[0];
			AllowArrays = true;
		}

		/// <summary>
		/// The static initializer runs the public constructor, so Default gets the same separators
		/// and AllowArrays true as any new instance.
		/// </summary>
		private static readonly ParseContext s_defaultContext = new ParseContext();
	}
}
