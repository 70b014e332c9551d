/*
 * Two enums for line style codes and currency kinds, each numbered from zero in declared order.
 */
namespace GrapeCity.Documents.Excel
{
	enum LineStyleKind
	{
		Kind1W,
		Kind2W,
		Kind3W,
		Kind5W,
		Kind1S,
		Kind2S,
		Kind3S,
		Kind5S,
		Kind1C,
		Kind2C,
		Kind3C,
		Kind5C,
		Kind5N,
	}

	#region CurrencyType

	enum CurrencyKind
	{
		Constant,
		SymbolCNY,
		SymbolJPY,
		SymbolUSD,
		Word,
		Null,
		Dollar,
	}

    #endregion CurrencyType
}
