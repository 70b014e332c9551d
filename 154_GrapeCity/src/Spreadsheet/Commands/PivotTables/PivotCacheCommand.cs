/*
 * Base for pivot commands that work on an array of pivot cache definitions, stored as passed and
 * exposed to subclasses through PivotCaches.
 */
using GrapeCity.Spreadsheet.PivotTables;

namespace GrapeCity.Spreadsheet.Commands.PivotTables
{
    internal abstract class PivotCacheCommand : PivotTableCommand
    {
        PivotCacheDefinition [] _pivotCaches;

        protected PivotCacheCommand(PivotCacheDefinition [] pivotCaches)
        {
            _pivotCaches = pivotCaches;
        }

        /// <summary>
        /// Gets the PivotCacheDefinition.
        /// </summary>
        protected PivotCacheDefinition [] PivotCaches => _pivotCaches;
    }
}
