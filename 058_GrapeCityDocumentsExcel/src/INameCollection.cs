/*
 * Defined-name collection of ViewState2 items, reachable by position or by name. It has add,
 * remove, rename, refers-to text and cache invalidation members, plus updates run when sheets are
 * renamed or reindexed.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Holds a list of defined names.
    /// </summary>
    internal interface INameCollection : System.Collections.Generic.IEnumerable<ViewState2>, System.Collections.IEnumerable
    {
        int Count { get; }
        void Add(string name, string formula);
        void Add(ViewState2 data);
        void RemoveByName(string name);
        void RemoveItem(ViewState2 item);
        void Clear();
        /// <summary>
        /// The string indexer sits beside Contains and TryGetName; TryGetName reports absence
        /// through its bool result instead of needing a separate check.
        /// </summary>
        ViewState2 this[int index] { get; }
        ViewState2 this[string name] { get; }
        bool Contains(string name);
        bool TryGetName(string name, out ViewState2 item);
        /// <summary>
        /// Invalidate takes one name, while InvalidateSet takes a HashSet, so duplicate names
        /// collapse before the call.
        /// </summary>
        void Invalidate(string name);
        void InvalidateSet(System.Collections.Generic.HashSet<string> names);
        void InvalidateLambda(string name);
        void UpdateSheetIndexes(int index, System.Collections.Generic.IDictionary<string, int> indexes);
        void UpdateReferences(string sheetName, string oldName, string newName, System.Collections.Generic.IDictionary<string, int> indexes);
        void RenameReferences(string oldName, string newName);
        void RenameReferencesIn(string oldName, string newName, ViewState2 item);
        void ReplaceSheetName(string oldName, string newName);
        void ReplaceReference(string name, string oldText, string newText);
        void Rename(string oldName, string newName, bool force = false);
        /// <summary>
        /// SetRefersTo and GetRefersTo both take isR1C1, which chooses the notation of the formula
        /// text.
        /// </summary>
        void SetRefersTo(string name, string formula, bool isR1C1, bool localized = false);
        string GetRefersTo(string name, bool isR1C1, FormulaFormat format = FormulaFormat.General);
        void ApplySheetName(string sheetName);
        void ReplaceSheetReferences(string sheetName);
        void ClearCache();
    }
}
