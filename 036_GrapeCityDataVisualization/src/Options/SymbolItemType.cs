/*
 * Symbol item kinds: by Index, which is 0 and the default, or by Data.
 */
using System;

namespace GrapeCity.DataVisualization.Options
{
    public enum SymbolItemType
    {
        Index,
        Data
    }
}
