/*
 * Refreshes one or more pivot caches from their sources as an undoable command. SaveUndoStateCore
 * clones each cache's fields and records before the refresh, and ExecuteCore loads and refreshes
 * every cache. Undo passes the cloned fields back, restores the records, rebuilds the tables'
 * field items and refreshes again.
 */
using GrapeCity.Spreadsheet.PivotTables;

namespace GrapeCity.Spreadsheet.Commands.PivotTables
{
    class RefreshPivotCacheCommand : PivotCacheCommand
    {
        /// <summary>
        /// Indexed by [cache][field], parallel to PivotCaches.
        /// </summary>
        private PivotCacheField[][] _backUpCacheField;
        /// <summary>
        /// One records clone per cache, or null where the cache had no records.
        /// </summary>
        private PivotCacheRecords[] _backUpRecords;

        public RefreshPivotCacheCommand(PivotCacheDefinition[] pivotCaches) : base(pivotCaches)
        {

        }

        internal protected override void ExecuteCore(ref CommandResult commandResult, bool redo)
        {
            var caches = PivotCaches;
            foreach (var cache in caches)
            {
                // Each cache is loaded before Refresh is called on it.
                cache.LoadPivotCache();
                cache.Refresh(true);
            }
        }

        public override CommandResult Undo(bool fireEvent = true)
        {
            var caches = PivotCaches;
            for (int i = 0, count = caches.Length; i < count; i++)
            {
                var cache = caches[i];
                for (int j = 0, rowCount = cache.FieldCount; j < rowCount; j++)
                {
                    // The backup is handed to each live field's Clone, so the field objects held
                    // by the cache are not replaced.
                    cache[j].Clone(_backUpCacheField[i][j]);
                }
                cache.Records = _backUpRecords[i];
                // The tables' field items are rebuilt from the restored cache before the refresh.
                cache.RebuildTablesFieldItems();
                cache.Refresh(true);
            }
            return base.Undo(fireEvent);
        }

        internal protected override void SaveUndoStateCore()
        {
            var caches = PivotCaches;
            int count = caches.Length;
            var cacheFileds = new PivotCacheField[count][];
            var cacheRecords = new PivotCacheRecords[count];
            for (int i = 0; i < count; i++)
            {
                var cache = caches[i];
                int fieldCount = cache.FieldCount;
                cacheFileds[i] = new PivotCacheField[fieldCount];
                for (int j = 0; j < fieldCount; j++)
                {
                    cacheFileds[i][j] = cache[j].Clone();
                }
                // A cache with null Records stores null as its backup.
                cacheRecords[i] = cache.Records?.Clone();
            }
            _backUpCacheField = cacheFileds;
            _backUpRecords = cacheRecords;
        }
    }
}
