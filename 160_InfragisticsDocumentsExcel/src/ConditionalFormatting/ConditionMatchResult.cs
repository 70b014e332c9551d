namespace Infragistics.Documents.Excel.ConditionalFormatting
{
	/// <summary>
	/// A class used to encapsulate the return value for in instance of <see cref="ThresholdConditionBase.ConditionMatches"/>
	/// </summary>
	internal class ConditionMatchResult
	{
		#region Member Variables

		/// <summary>
		/// True for every instance except the shared NoMatch; the payload constructors always chain
		/// to the true branch.
		/// </summary>
		internal readonly bool Matches;
		/// <summary>
		/// At most one of the three payload fields is set, depending on which constructor built the
		/// instance; the other two stay null.
		/// </summary>
		private WorkbookColorInfo _color;
		private CellDataBarInfo _databarInfo;
		private CellIconInfo _iconInfo;

		#endregion // Member Variables

		#region Constructors

		/// <summary>
		/// Initializes a new <see cref="ConditionMatchResult"/>
		/// </summary>
		/// <param name="color">The computed cell color.</param>
		internal ConditionMatchResult(WorkbookColorInfo color)
			: this(true)
		{
			_color = color;
		}

		/// <summary>
		/// Initializes a new <see cref="ConditionMatchResult"/>
		/// </summary>
		/// <param name="databarInfo">The computed cell data bar configuration.</param>
		internal ConditionMatchResult(CellDataBarInfo databarInfo)
			: this(true)
		{
			_databarInfo = databarInfo;
		}

		/// <summary>
		/// Initializes a new <see cref="ConditionMatchResult"/>
		/// </summary>
		/// <param name="iconInfo">The computed cell icon configuration.</param>
		internal ConditionMatchResult(CellIconInfo iconInfo)
			: this(true)
		{
			_iconInfo = iconInfo;
		}

		//  There are 2 protypes so that ConditionMatchResult.Match and ConditionMatchResult.NoMatch are initialized once instead of every time
		//  (a miniscule memory and processing advantage, but no harm).

		/// <summary>
		/// A <see cref="ConditionMatchResult"/> object that indicates that a value matches a condition but has no cell formatting to apply.
		/// </summary>
		internal static readonly ConditionMatchResult Match = new ConditionMatchResult(true);

		/// <summary>
		/// A <see cref="ConditionMatchResult"/> object that indicates that a value does not match a condition.
		/// </summary>
		internal static readonly ConditionMatchResult NoMatch = new ConditionMatchResult(false);

		/// <summary>
		/// Private so that a bare match or non-match can only come from the shared Match and
		/// NoMatch instances, which callers may compare by reference.
		/// </summary>
		private ConditionMatchResult(bool matches) { this.Matches = matches; }

		#endregion // Constructors

		#region Properties

		internal WorkbookColorInfo Color { get { return _color; } }
		internal CellDataBarInfo DatabarInfo { get { return _databarInfo; } }
		internal CellIconInfo IconInfo { get { return _iconInfo; } }
		#endregion // Properties
	}
}
