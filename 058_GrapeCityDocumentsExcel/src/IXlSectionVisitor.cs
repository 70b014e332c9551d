/*
 * Three contracts that each expose border token arrays with get and set accessors.
 */
using GrapeCity.Documents.Excel.Core;

namespace GrapeCity.Documents.Excel
{
    #region ISectionAcceptor

    internal interface IBorderSetHolder
    {
		TokenSequence[] Borders
		{
			get;
			set;
		}
	}

    #endregion ISectionAcceptor

    #region ITimeSpanSectionAcceptor

    internal interface IEdgeBorderSets
    {
		TokenSequence[] TopBorders
		{
			get;
			set;
		}
		TokenSequence[] BottomBorders
		{
			get;
			set;
		}
	}

    #endregion ITimeSpanSectionAcceptor

    #region IExplicitSectionAcceptor

    /// <summary>
    /// Its TopBorders and BottomBorders have the same names and types as those of IEdgeBorderSets
    /// without inheriting it, so one class can satisfy both contracts with a single pair of
    /// properties.
    /// </summary>
    internal interface IFourSideBorders
    {
		TokenSequence[] LeftBorders
		{
			get;
			set;
		}
		TokenSequence[] RightBorders
		{
			get;
			set;
		}
		TokenSequence[] TopBorders
		{
			get;
			set;
		}
		TokenSequence[] BottomBorders
		{
			get;
			set;
		}
	}

    #endregion IExplicitSectionAcceptor
}
