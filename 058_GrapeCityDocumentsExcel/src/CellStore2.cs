using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// The workbook's formula table (FormulaEngine.DependencyGraph): each distinct formula text of
    /// a kind is stored once as a FormulaBody, and cells keep its id. Sheet, name and table edits
    /// are passed on to every stored body, as DefinedNameCollection passes them on to the defined
    /// names.
    /// </summary>
    internal class CellStore2
    {
        private readonly FormulaEngine engine;
        private readonly List<FormulaBody> bodies = new List<FormulaBody>();
        private Dictionary<string, int> ids;

        public CellStore2(FormulaEngine engine)
        {
            this.engine = engine;
            // Id 0 stands for no formula in the sheets' formula maps.
            bodies.Add(null);
        }

        /// <summary>Set when a stored volatile formula is in use and its cells need a new pass.</summary>
        public bool IsDirty { get; set; }

        /// <summary>Whether any stored formula calls a volatile function.</summary>
        public bool IsVolatile
        {
            get { return bodies.Any(b => b != null && b.HasSpecialFunctions); }
        }

        public int Count
        {
            get { return bodies.Count; }
        }

        public FormulaBody GetBody(int id)
        {
            return bodies[id];
        }

        /// <summary>
        /// The id of the formula text of this kind; a text not yet stored is parsed (an invalid
        /// one throws InvalidFormulaException) and added.
        /// </summary>
        public int GetId(string formula, FormulaContext3 kind)
        {
            EnsureIds();
            string key = Key(formula, kind);
            if (ids.TryGetValue(key, out int id))
                return id;
            var body = new FormulaBody(engine, formula, kind, true);
            id = bodies.Count;
            bodies.Add(body);
            ids.Add(key, id);
            return id;
        }

        /// <summary>
        /// Marks the table dirty when one of the formulas the sheets use (used[id]) is volatile,
        /// so the next pass recalculates them.
        /// </summary>
        public void MarkVolatileDirty(bool[] used)
        {
            for (int i = 0; i < used.Length && i < bodies.Count; i++)
            {
                if (used[i] && bodies[i] != null && bodies[i].HasSpecialFunctions)
                {
                    IsDirty = true;
                    return;
                }
            }
        }

        /// <summary>Drops the cached range groups of every formula.</summary>
        public void ClearCaches()
        {
            foreach (var body in bodies)
                body?.ClearGroups();
        }

        public void Reset()
        {
            bodies.Clear();
            bodies.Add(null);
            ids = null;
            IsDirty = false;
        }

        /// <summary>Rebuilds the text index from the stored formulas.</summary>
        public void Rebuild()
        {
            ids = null;
            EnsureIds();
        }

        /// <summary>Names used with a sheet index: sheet index, then sheet name ("" when none), then names.</summary>
        public Dictionary<int, Dictionary<string, HashSet<string>>> GetReferencedNames()
        {
            var result = new Dictionary<int, Dictionary<string, HashSet<string>>>();
            foreach (var body in bodies)
            {
                if (body == null || body.Parsed == null)
                    continue;
                foreach (var name in body.Parsed.GetNodes<NameToken>())
                {
                    if (name.SheetIndex <= 0)
                        continue;
                    if (!result.TryGetValue(name.SheetIndex, out var bySheet))
                        result.Add(name.SheetIndex, bySheet = new Dictionary<string, HashSet<string>>());
                    string key = name.SheetName ?? string.Empty;
                    if (!bySheet.TryGetValue(key, out var names))
                        bySheet.Add(key, names = new HashSet<string>());
                    names.Add(name.Name);
                }
            }
            return result;
        }

        /// <summary>The sheet indexes (1-based) that the stored formulas refer to.</summary>
        public IEnumerable<int> GetReferencedSheets()
        {
            var result = new HashSet<int>();
            foreach (var body in bodies)
            {
                if (body != null)
                    result.UnionWith(body.ReferencedIds);
            }
            return result;
        }

        /// <summary>indexMap[old sheet] gives the new position, or a negative value to leave it.</summary>
        public void Remap(int[] indexMap)
        {
            var indexes = new Dictionary<int, int>();
            for (int i = 0; i < indexMap.Length; i++)
            {
                if (indexMap[i] >= 0)
                    indexes[i + 1] = indexMap[i] + 1;
            }
            foreach (var body in bodies)
                body?.RemapIndices(indexes);
            ids = null;
        }

        public void UpdateSheetIndexes(int index, string name, IDictionary<string, int> indexes)
        {
            foreach (var body in bodies)
                body?.ShiftRows(index, name, indexes);
            ids = null;
        }

        public void UpdateReferences(string sheetName, string oldName, string newName, IDictionary<string, int> indexes)
        {
            foreach (var body in bodies)
                body?.ApplyNameChange(sheetName, oldName, newName, indexes);
            ids = null;
        }

        /// <summary>A sheet renamed (Worksheet5.SetName): the formulas' references by sheet name follow.</summary>
        public void RenameReferences(string oldName, string newName)
        {
            foreach (var body in bodies)
                body?.ReplaceSheetName(oldName, newName);
            ids = null;
        }

        /// <summary>
        /// A sheet-scoped name copied to another sheet: formulas that use the name bind again.
        /// </summary>
        public void CopyDefinedName(string name, string newName, IWorksheet3 source, IWorksheet3 target)
        {
            var names = new HashSet<string> { name, newName };
            foreach (var body in bodies)
            {
                if (body != null && body.ReferencesAnyName(names))
                    body.ClearGroups();
            }
        }

        /// <summary>A table renamed.</summary>
        public void ReplaceSheetName(string oldName, string newName)
        {
            foreach (var body in bodies)
                body?.RenameName(oldName, newName);
            ids = null;
        }

        /// <summary>A table column renamed.</summary>
        public void ReplaceReference(string tableName, string oldColumn, string newColumn)
        {
            foreach (var body in bodies)
                body?.RenameNameTarget(tableName, oldColumn, newColumn);
            ids = null;
        }

        /// <summary>A table deleted: references to it become #REF! errors.</summary>
        public void RemoveSheetReferences(string tableName)
        {
            foreach (var body in bodies)
            {
                if (body != null && body.CollectNames().Contains(tableName))
                    body.InvalidateName(tableName);
            }
            ids = null;
        }

        /// <summary>A table turned into a plain range: references to it become cell ranges.</summary>
        public void RemoveFormulaName(string tableName)
        {
            foreach (var body in bodies)
            {
                if (body != null && body.CollectNames().Contains(tableName))
                    body.ResolveRootName(tableName);
            }
            ids = null;
        }

        /// <summary>
        /// The formulas naming the table drop their caches (evaluator, bindings), so their table
        /// references are resolved afresh on the next pass, which the dirty flag asks for.
        /// </summary>
        public void InvalidateTable(string tableName)
        {
            foreach (var body in bodies)
            {
                if (body != null && body.CollectNames().Contains(tableName))
                    body.ResetCaches();
            }
            IsDirty = true;
        }

        private void EnsureIds()
        {
            if (ids != null)
                return;
            ids = new Dictionary<string, int>(StringComparer.Ordinal);
            for (int i = 0; i < bodies.Count; i++)
            {
                if (bodies[i] == null)
                    continue;
                string key = Key(bodies[i].FormulaTextValue, bodies[i].Kind);
                if (!ids.ContainsKey(key))
                    ids.Add(key, i);
            }
        }

        private static string Key(string formula, FormulaContext3 kind)
        {
            return ((int)kind).ToString() + "|" + formula;
        }
    }
}
