/*
 * Picks a registered symbol name for an index, cycling through the list by remainder, or returns
 * null when no names are registered.
 */
using DataVisualization.plugins;
namespace DataVisualization.models
{
	internal class _SymbolProvider : ISymbolProvider
	{
		public string getSymbol(int index)
		{
			var symbolNames = _Plugins._symbolNames();
			if (symbolNames != null && symbolNames.Count > 0) { return symbolNames[index % symbolNames.Count]; }
			return null;
		}
	}
}
