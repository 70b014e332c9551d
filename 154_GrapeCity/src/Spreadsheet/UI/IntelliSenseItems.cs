/*
 * Builds the IntelliSense suggestion list for formula editing. Depending on how it is created, it
 * holds the functions, defined names and tables that match a typed prefix, the field names of a
 * rich cell value, the columns and special areas of a table, or the fixed choices offered for a
 * function argument. Create hands back the current instance when its worksheet or table, prefix
 * (ignoring case) and cell value match, so the lazily cached arrays survive repeated keystrokes.
 * The entries are built on the first read of Count, which the indexer and enumerator also trigger.
 * Non-table lists are then sorted with PrefixComparer, and defined names that share a name get
 * their scope appended. GetFunctionIntelliSense separately lays out the rich-text signature
 * tooltip, and LambdaDelegateFunction presents a LAMBDA defined name as a callable function.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Localization;
using GrapeCity.Spreadsheet.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Function = GrapeCity.CalcEngine.Function;

namespace GrapeCity.Spreadsheet.UI
{
    /// <summary>
    /// A read-only list: the mutating IList and ICollection members do nothing or return -1 or
    /// false, so the content is fixed once it has been built.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class IntelliSenseItems : IList<IntelliSenseItems.Entry>, IList
    {
        const int _maxDisplayItemCount = 3;

        /// <summary>
        /// Invalid is the zero value that Entry.Invalid carries. The numeric order of the other
        /// values breaks ties between equal names in PrefixComparer.
        /// </summary>
        public enum ItemType : byte
        {
            Invalid,
            Function,
            FunctionArgument,
            Table,
            DefinedName,
            RichValue,
            FieldName,
            TableColumn,
            TableArea,
        }
        private readonly Worksheet _worksheet;
        /// <summary>
        /// Null until Count builds it. It stays null when the build yields no entries, so each
        /// later read of Count rebuilds. Contains, IndexOf and CopyTo read this field directly, so
        /// Count must have been read before they are called.
        /// </summary>
        private Entry[] _entries;
        /// <summary>
        /// These three arrays are filled on first use from _prefix. They are never invalidated,
        /// because a new prefix produces a new instance through Create.
        /// </summary>
        private DefinedName[] _definedNames;
        private Function[] _functions;
        private Table[] _tables;
        private string _prefix;
        private Table _table;
        private object _cellValue;
        /// <summary>
        /// These flags choose which sources GetEntries draws from. Create does not compare them, so
        /// a reused instance keeps the flags it was first made with.
        /// </summary>
        private bool _includeFunc, _includeTable, _includeDefineName;

        /// <summary>
        /// Used by GetFunctionArgumentIntelliSense with ready-made entries. Because _entries is
        /// already set, Count never rebuilds them.
        /// </summary>
        internal IntelliSenseItems(Entry[] entries)
        {
            _entries = entries;
        }

        /// <summary>
        /// Only stores its inputs; no lookup happens until Count is read.
        /// </summary>
        private IntelliSenseItems(IWorksheet worksheet, object cellValue, string prefix,
            bool includeFunc, bool includeTable, bool includeDefineName)
        {
            _worksheet = (Worksheet)worksheet;
            _cellValue = cellValue;
            _prefix = prefix;
            _includeFunc = includeFunc;
            _includeTable = includeTable;
            _includeDefineName = includeDefineName;
        }

        /// <summary>
        /// Table mode: Count takes the branch that lists this table's columns and areas, and
        /// _worksheet stays null.
        /// </summary>
        private IntelliSenseItems(ITable table, string prefix)
        {
            _table = (Table)table;
            _prefix = prefix;
        }

        public bool IsFunctionArgumentOptions
        {
            get
            {
                // True only for instances from the entries-array constructor, which leaves all
                // three fields null.
                return _prefix == null && _table == null && _worksheet == null;
            }
        }

        /// <summary>
        /// Returns current instead of a new instance when the worksheet is the same reference, the
        /// prefixes are equal ignoring case (two nulls also count as equal), and the cell values
        /// are both null or Equals each other. For example, typing "su" after "SU" reuses the
        /// cached list.
        /// </summary>
        public static IntelliSenseItems Create(IWorksheet workshet, object cellValue, string prefix, IntelliSenseItems current,
            bool includeFunc = true, bool includeTable = true, bool includeDefineName = true)
        {
            if (current != null && current._worksheet == workshet && string.Equals(current._prefix, prefix, StringComparison.OrdinalIgnoreCase))
            {
                if (cellValue == null && current._cellValue == null || cellValue != null && cellValue.Equals(current._cellValue))
                {
                    return current;
                }
            }

            return new IntelliSenseItems(workshet, cellValue, prefix, includeFunc, includeTable, includeDefineName);
        }
        /// <summary>
        /// The same reuse rule as the worksheet overload, keyed on the table reference and the
        /// prefix.
        /// </summary>
        public static IntelliSenseItems Create(ITable table, string prefix, IntelliSenseItems current)
        {
            if (current != null && current._table == table && string.Equals(current._prefix, prefix, StringComparison.OrdinalIgnoreCase))
            {
                return current;
            }

            return new IntelliSenseItems(table, prefix);
        }
        public string Prefix { get { return _prefix; } }

        #region Define Names
        private DefinedName[] DefinedNames
        {
            get
            {
                if (_definedNames == null)
                {
                    // Fetches the names reachable from this worksheet. Only those that
                    // MatchIntelliSense accepts for the prefix are kept.
                    var definedNames = _worksheet._workbook._names.GetNamesInternal((FilterScopes)(-1), FilterOptions.All, _worksheet, false);
                    int length = definedNames.Length;
                    if (length > 0)
                    {
                        string prefix = _prefix;
                        DynamicArray<DefinedName> defineNames = new DynamicArray<DefinedName>(0);
                        for (int i = 0; i < length; i++)
                        {
                            if (GrapeCity.CalcEngine.Utils.MatchIntelliSense(definedNames[i].Name, prefix))
                            {
                                defineNames.Add(definedNames[i]);
                            }
                        }
                        // The result may be an empty array when no name matches, but it is
                        // non-null, so the lookup is not repeated.
                        _definedNames = defineNames.ToArray();
                    }
                    else
                    {
                        _definedNames = EmptyArray<DefinedName>.Instance;
                    }
                }
                return _definedNames;
            }
        }
        #endregion

        #region Function
        private Function[] Functions
        {
            get
            {
                if (_functions == null)
                {
                    var prefix = _prefix;

                    // Built-in functions that match the prefix come first. Custom functions found
                    // by the formula engine are appended to the same collection, and then the
                    // whole is cached as one array.
                    var builtInFunctions = BuiltInDatas.BuiltInFunctions.GetFunctions(prefix);
                    var customFunctions = _worksheet._workbook._formulaEngine.FindFunctions(prefix);

                    if (customFunctions._size > 0)
                    {
                        builtInFunctions.Add(customFunctions._innerArray, 0, customFunctions._size);
                    }

                    _functions = builtInFunctions.ToArray();
                }

                return _functions;
            }
        }
        #endregion

        #region Table
        private Table[] Tables
        {
            get
            {
                if (_tables == null)
                {
                    _tables = _worksheet._workbook.FindTables(_prefix);
                }
                return _tables;
            }
        }
        /// <summary>
        /// Lists the entries for a structured reference to the table. When the prefix is null, the
        /// list starts with a this-row item, followed by the matching columns and then the "#"
        /// special areas. Order numbers the entries in the sequence they are added, and
        /// PrefixComparer uses it for these two types.
        /// </summary>
        private DynamicArray<Entry> GetTableEntries(Table table)
        {
            var entries = new DynamicArray<Entry>(0);
            string prefix = _prefix;
            var lp = table.WorkbookSet.LanguagePackage;
            int order = 1;
            string name;
            if (prefix == null)
            {
                // The displayed text is "@ - " plus the localized this-row name, while the Value
                // "@" is what gets inserted. This item is only offered when nothing has been typed
                // yet.
                name = "@ - " + lp.GetName(StructuredItemSpecifiers.ThisRow);
                if (GrapeCity.CalcEngine.Utils.MatchIntelliSense(name, prefix))
                {
                    entries.Add(new Entry(ItemType.TableArea, name, null, lp.GetDescription(StructuredItemSpecifiers.ThisRow), "@", order++));
                }
            }

            for (int i = 0, count = table.ColumnCount; i < count; i++)
            {
                name = table[i].Name;
                if (GrapeCity.CalcEngine.Utils.MatchIntelliSense(name, prefix))
                {
                    entries.Add(new Entry(ItemType.TableColumn, name, null, null, null, order++));
                }
            }

            // The "#" areas are offered only before any input, or once the input starts with "#".
            // Each is shown as "#" plus its localized name, and its localized description is
            // attached.
            if (prefix == null || prefix.StartsWith("#", StringComparison.Ordinal))
            {
                var areas = new[]
                {
                    StructuredItemSpecifiers.All,
                    StructuredItemSpecifiers.Data,
                    StructuredItemSpecifiers.Headers,
                    StructuredItemSpecifiers.Totals,
                };

                foreach (var s in areas)
                {
                    name = "#" + lp.GetName(s);
                    if (GrapeCity.CalcEngine.Utils.MatchIntelliSense(name, prefix))
                    {
                        entries.Add(new Entry(ItemType.TableArea, name, null, lp.GetDescription(s), null, order++));
                    }
                }
            }

            return entries;
        }
        #endregion

        /// <summary>
        /// Collects functions, then defined names, then tables, as allowed by the include flags.
        /// Count sorts the result afterwards.
        /// </summary>
        private DynamicArray<Entry> GetEntries(LanguagePackage lp)
        {
            var entries = new DynamicArray<Entry>(0);
            if (_includeFunc)
            {
                var functions = Functions;
                for (int i = 0, count = functions.Length; i < count; i++)
                {
                    var f = functions[i];
                    // Functions the language package rules out are skipped. A description is
                    // attached only when the function implements IIntelliSenseFunction, as
                    // LambdaDelegateFunction does.
                    if (lp.IsIntelliSenseAvailable(f))
                    {
                        if (f is IIntelliSenseFunction intelliSenseFunc)
                        {
                            entries.Add(new Entry(ItemType.Function, f.Name, null, intelliSenseFunc.GetDescription(lp)));
                        }
                        else
                        {
                            entries.Add(new Entry(ItemType.Function, f.Name));
                        }
                    }
                }
            }

            if (_includeDefineName)
            {
                var defineNames = DefinedNames;
                for (int i = 0, count = defineNames.Length; i < count; i++)
                {
                    // The entry keeps the name's worksheet, or null when it is not a Worksheet
                    // (for example, workbook scope). AppendScope reads this null as workbook
                    // scope.
                    entries.Add(new Entry(ItemType.DefinedName, defineNames[i].Name, defineNames[i]._worksheet as Worksheet));
                }
            }

            if (_includeTable)
            {
                var tables = Tables;
                for (int i = 0, count = tables.Length; i < count; i++)
                {
                    entries.Add(new Entry(ItemType.Table, tables[i].Name));
                }
            }

            return entries;
        }

        /// <summary>
        /// With no fields the result is empty. Capacity is one more than the field count, to allow
        /// the leading blank entry.
        /// </summary>
        private DynamicArray<Entry> GetRichValueEntries(IRichValue richValue)
        {
            int count = richValue.FieldCount;
            if (count == 0)
            {
                return new DynamicArray<Entry>(0);
            }
            var fieldNames = new DynamicArray<Entry>(count + 1);
            var prefix = _prefix;
            // With nothing typed, an entry with an empty name comes first. PrefixComparer always
            // sorts empty names ahead of the rest, so this entry stays at the top after sorting.
            if (string.IsNullOrEmpty(prefix))
            {
                fieldNames.Add(new Entry(ItemType.RichValue, ""));
            }
            for (int i = 0; i < count; i++)
            {
                var fieldName = richValue.GetFieldName(i);
                if (GrapeCity.CalcEngine.Utils.MatchIntelliSense(fieldName, prefix))
                {
                    fieldNames.Add(new Entry(ItemType.FieldName, fieldName));
                }
            }
            return fieldNames;
        }

        /// <summary>
        /// Builds and caches the entries on first read, and later reads return the cached length.
        /// Table mode is unsorted; the other sources are sorted by PrefixComparer. After that,
        /// pairs of same-named defined names are told apart by scope.
        /// </summary>
        public int Count
        {
            get
            {
                if (_entries == null)
                {
                    DynamicArray<Entry> entries;
                    if (_table != null)
                    {
                        entries = GetTableEntries(_table);
                    }
                    else
                    {
                        if (_cellValue is IRichValue richValue)
                        {
                            entries = GetRichValueEntries(richValue);
                        }
                        else
                        {
                            entries = GetEntries(_worksheet._workbookSet.LanguagePackage);
                        }
                        entries.Sort(new PrefixComparer(_prefix));
                    }

                    // n is returned even when it is zero, in which case _entries stays null.
                    int n = entries._size;
                    if (n != 0)
                    {
                        var array = entries.ToArray();
                        int i = 0, end = n - 1;
                        // Sorting breaks ties by type, so defined names that differ only in case
                        // sit next to each other. The loop steps over each such pair once.
                        while (i < end)
                        {
                            if (array[i].Type == ItemType.DefinedName)
                            {
                                var name = array[i].Name;
                                i++;
                                if (array[i].Type == ItemType.DefinedName)
                                {
                                    // On a mismatch, i already points at the next name and the
                                    // extra increment is skipped, so that name is tested as the
                                    // start of a new pair.
                                    if (!string.Equals(name, array[i].Name, StringComparison.OrdinalIgnoreCase))
                                    {
                                        continue;
                                    }
                                    // Both members of a matched pair are relabelled. A
                                    // workbook-level and a sheet-level name called Rate become
                                    // Rate followed by the localized scope word in parentheses,
                                    // each with a qualified Value.
                                    AppendScope(ref array[i - 1]);
                                    AppendScope(ref array[i]);
                                }
                            }
                            i++;
                        }

                        _entries = array;
                    }

                    return n;
                }
                return _entries.Length;
            }
        }

        /// <summary>
        /// Rewrites the entry in place through ref. The displayed Name gets the localized scope
        /// word in parentheses, and Value becomes the name qualified by its workbook or worksheet,
        /// so inserting it refers to the right definition.
        /// </summary>
        void AppendScope(ref Entry a)
        {
            var isWorkbook = a.Worksheet == null;
            var name = a.Name;
            a.Name = name + " (" + Localizer.ResourceStrings.GetLocalizedText(isWorkbook ? "Workbook" : "Worksheet", null) + ')';
            string worksheet = isWorkbook ? _worksheet._workbook.Name : a.Worksheet.Name;

            // A sheet name that needs quoting is wrapped in single quotes, with embedded quotes
            // doubled. For example, sheet Q'1 with name Rate gives 'Q''1'!Rate; otherwise the
            // result is Sheet1!Rate.
            if (Expression.IsEncodeRequired(worksheet))
            {
                a.Value = '\'' + worksheet.Replace("'", "''") + "'!" + name;
            }
            else
            {
                a.Value = worksheet + '!' + name;
            }
        }

        public bool IsReadOnly { get { return true; } }

        bool IList.IsFixedSize
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Both properties defer to the cached array, so before Count has built it they report
        /// false and null.
        /// </summary>
        bool ICollection.IsSynchronized
        {
            get { return _entries != null && _entries.IsSynchronized; }
        }

        object ICollection.SyncRoot
        {
            get { return _entries?.SyncRoot; }
        }

        void ICollection<Entry>.Add(Entry a)
        {
        }

        int IList.Add(object a)
        {
            return -1;
        }
        /// <summary>
        /// Does nothing; the list cannot be cleared.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void Clear()
        {
        }

        /// <summary>
        /// Searches the cached array, which is populated only after Count has been read.
        /// </summary>
        bool ICollection<Entry>.Contains(Entry a)
        {
            return Array.IndexOf(_entries, a) >= 0;
        }
        public Entry this[int index]
        {
            // Reading Count builds the entries first. Any index at or beyond the count yields
            // Entry.Invalid instead of throwing, so an empty list returns Invalid for index 0. The
            // setter ignores its value.
            get { return index < Count ? _entries[index] : Entry.Invalid; }
            set
            {
            }
        }
        bool IList.Contains(object a)
        {
            if (a is Entry k)
            {
                return Array.IndexOf(_entries, k) >= 0;
            }
            return false;
        }

        /// <summary>
        /// Copies the cached array, so Count must have been read beforehand.
        /// </summary>
        void ICollection<Entry>.CopyTo(Entry[] a, int b)
        {
            _entries.CopyTo(a, b);
        }

        void ICollection.CopyTo(Array a, int b)
        {
            _entries.CopyTo(a, b);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEntryEnumerator();
        }

        IEnumerator<Entry> IEnumerable<Entry>.GetEnumerator()
        {
            return GetEntryEnumerator();
        }
        /// <summary>
        /// Reads Count before taking the array, which ensures it has been built. When the count is
        /// zero, the loop never touches the null array.
        /// </summary>
        IEnumerator<Entry> GetEntryEnumerator()
        {
            int count = Count;
            var a = _entries;
            for (int i = 0; i < count; i++)
            {
                yield return a[i];
            }
        }

        int IList<Entry>.IndexOf(Entry a)
        {
            return Array.IndexOf(_entries, a);
        }

        int IList.IndexOf(object a)
        {
            if (a is Entry entry)
            {
                return Array.IndexOf(_entries, entry);
            }

            return -1;
        }

        object IList.this[int a]
        {
            get
            {
                return this[a];
            }
            set
            {
            }
        }

        void IList<Entry>.Insert(int a, Entry b)
        {
        }

        void IList.Insert(int a, object b)
        {
        }

        bool ICollection<Entry>.Remove(Entry a)
        {
            return false;
        }

        void IList.Remove(object a)
        {
        }

        void IList<Entry>.RemoveAt(int a)
        {
        }

        void IList.RemoveAt(int a)
        {
        }

        /// <summary>
        /// One suggestion. Name is the displayed text, and Value, when set, is what gets inserted
        /// in its place.
        /// </summary>
        public struct Entry
        {
            public ItemType Type { get; }
            /// <summary>
            /// Name and Value have internal setters so that AppendScope can rewrite an entry
            /// through ref.
            /// </summary>
            public string Name { get; internal set; }
            public IWorksheet Worksheet { get; }
            public object Value { get; internal set; }
            /// <summary>
            /// The default value: Type is Invalid and every other member is null or zero.
            /// </summary>
            public static readonly Entry Invalid = new Entry();
            public string Description { get; }
            internal int Order { get; set; }

            internal Entry(ItemType type,
                string name,
                Worksheet worksheet = null,
                string description = null,
                object value = null,
                int order = 0)
            {
                Type = type;
                Name = name;
                Worksheet = worksheet;
                Value = value;
                Description = description;
                Order = order;
            }

            /// <summary>
            /// Used for function argument choices: Type is FunctionArgument, Worksheet is null and
            /// Order is 0.
            /// </summary>
            internal Entry(string name, object value, string description)
            {
                Type = ItemType.FunctionArgument;
                Name = name;
                Value = value;
                Description = description;

                Worksheet = null;
                Order = 0;
            }

            public override string ToString()
            {
                return Name;
            }
        }
        /// <summary>
        /// Sort order for suggestions: empty names first, table items by insertion order, then
        /// names that start with the prefix, then alphabetical ignoring case, with ItemType as the
        /// final tie-break.
        /// </summary>
        private sealed class PrefixComparer : IComparer<Entry>
        {
            private string _prefix;

            public PrefixComparer(string a)
            {
                _prefix = a;
            }

            public int Compare(Entry a, Entry b)
            {
                var nameA = a.Name;
                var nameB = b.Name;

                // An empty name sorts before any non-empty one: the result is the negated length
                // of the other name, or 0 when both are empty.
                if (nameA.Length == 0)
                    return 0 - nameB.Length;

                if (nameB.Length == 0)
                    return 1;

                // Only a's type is checked. Two table items compare by their Order, so the
                // sequence from GetTableEntries is kept.
                switch (a.Type)
                {
                    case ItemType.TableColumn:
                    case ItemType.TableArea:
                        return a.Order - b.Order;
                }

                var prefix = _prefix;
                // With prefix "SU", SUM sorts before ASUM, because only SUM starts with the
                // prefix, even though A precedes S.
                if (prefix != null)
                {
                    if (nameA.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                    {
                        if (!nameB.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                        {
                            return -1;
                        }
                    }
                    else
                    {
                        if (nameB.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                        {
                            return 1;
                        }
                    }
                }

                // When the names are equal ignoring case, the lower ItemType sorts first, so a
                // function comes before a defined name of the same name.
                var result = string.Compare(nameA, nameB, StringComparison.OrdinalIgnoreCase);
                if (result == 0)
                {
                    result = (int)a.Type - (int)b.Type;
                }
                return result;
            }
        }

        #region FunctionArguments
        /// <summary>
        /// Builds the fixed choices for one argument of a function from the language package's
        /// option list. It returns null when the argument has no options. Each option's display
        /// text pairs the value with its description, and its Value is what gets inserted.
        /// </summary>
        public static IntelliSenseItems GetFunctionArgumentIntelliSense(IWorkbook workbook, Function function, int argIndex, string prefix)
        {
            var a = (Workbook)workbook;
            var lp = a._workbookSet.LanguagePackage;
            var options = lp.GetArgumentOptions(function, argIndex);
            if (options != null)
            {
                var entries = new DynamicArray<Entry>(0);
                foreach (var i in options)
                {
                    // A bool option is shown as the engine's TRUE or FALSE text, followed by " - "
                    // and the caption when there is one. Its Value is the bool itself.
                    if (i is System.Tuple<bool, string, string> t)
                    {
                        var b = t.Item1 ? BuiltInDatas.TRUE : BuiltInDatas.FALSE;
                        entries.Add(new Entry(!string.IsNullOrEmpty(t.Item2) ? $"{b} - {t.Item2}" : b, t.Item1, t.Item3));
                    }
                    else if (i is System.Tuple<int, string, string> n)
                    {
                        // For example, 1 with caption Ascending is shown as "1 - Ascending" and
                        // inserts the number 1.
                        entries.Add(new Entry(!string.IsNullOrEmpty(n.Item2) ? $"{n.Item1} - {n.Item2}" : n.Item1.ToString(), n.Item1, n.Item3));
                    }
                    else if (i is System.Tuple<string, string, string> s)
                    {
                        // String options are shown and inserted wrapped in double quotes.
                        var str = '\"' + s.Item1 + '\"';
                        if (!string.IsNullOrEmpty(s.Item2))
                        {
                            entries.Add(new Entry($"{str} - {s.Item2}", str, s.Item3));
                        }
                        else
                        {
                            entries.Add(new Entry(str, str, s.Item3));
                        }
                    }
                    else if (i is System.Tuple<CalcError, string, string> e)
                    {
                        // Error options use the error text from the engine's map, indexed by the
                        // error's enum value.
                        entries.Add(new Entry(FormulaEngine.ERROR_2_STRING_MAP[(int)e.Item1] + " - " + e.Item2, e.Item1, e.Item3));
                    }
                    else if (i is BuiltinFunction builtinFunc)
                    {
                        // Function options use the localized name and are the only kind filtered
                        // by the prefix. Choosing Lambda inserts the name with an opening
                        // parenthesis.
                        var name = lp.GetName(BuiltInDatas.GetFunction(builtinFunc));
                        if (GrapeCity.CalcEngine.Utils.MatchIntelliSense(name, prefix))
                        {
                            entries.Add(new Entry(name, builtinFunc == BuiltinFunction.Lambda ? name + '(' : name, null));
                        }
                    }
                    else if (i is string defineName)
                    {
                        // Any other string is inserted as a quoted string literal. Options of
                        // unknown types are skipped.
                        entries.Add(new Entry(defineName, "\"" + defineName + '\"', null));
                    }
                }
                return new IntelliSenseItems(entries.ToArray());
            }
            return null;
        }

        /// <summary>
        /// Lays out one line per overload, in the form Name(arg1, [arg2], ...), and records the
        /// character ranges of each function name and argument. The name is highlighted when
        /// argIndex is -1; otherwise the argument at argIndex is highlighted.
        /// </summary>
        public static FunctionIntelliSense GetFunctionIntelliSense(IWorkbook workbook, Function function,
            int argIndex, int argCount, Font font, bool showOptionalArgument = true, string ellipsisText = "...")
        {
            var separator = font;
            // separator is the font with Bold set, used for the highlighted part.
            separator.Bold = true;
            var w = (Workbook)workbook;
            var lp = w.WorkbookSet.LanguagePackage;
            var name = function.Name;
            // This is the engine's list separator followed by a space. It is null for functions
            // that take at most one argument.
            var listSeparator = function.MaxArgs > 1 ? new string(w.FormulaEngine._listSeparator, 1) + ' ' : null;

            int overloads = LanguagePackage.GetOverloads(function);
            var functionNameRanges = new TupleCore<int, int>[overloads];
            var argRanges = new TupleCore<int, int>[overloads][];
            RichText txt = new RichText("");
            for (int overloadIndex = 0, overloadIndexMax = overloads - 1; overloadIndex <= overloadIndexMax; overloadIndex++)
            {
                int pos = txt.Length;
                // Ranges are inclusive: a name SUM that starts at position 0 is recorded as (0,
                // 2).
                functionNameRanges[overloadIndex] = new TupleCore<int, int>(pos, pos + name.Length - 1);
                txt.Append(name, argIndex == -1 ? separator : font);
                txt.Append("(", font);
                int minArgs = LanguagePackage.GetMinimumArgumentCount(function, overloadIndex);
                bool limited;
                int maxArgs = LanguagePackage.GetArgumentCount(function, argCount, overloadIndex, out limited);
                // Only the slots below argCount are filled; arguments past argCount get no range.
                var ranges = new TupleCore<int, int>[argCount + 1];
                argRanges[overloadIndex] = ranges;
                bool groupedArgs = false;
                int groupedArgsLowerIndex = -1;
                int groupedArgsUpperIndex = -1;
                for (int argIndex2 = 0, max = maxArgs - 1; argIndex2 <= max; argIndex2++)
                {
                    pos = txt.Length;
                    // The grouped-argument query is repeated only after passing the previous
                    // group's upper index, so all members of a group share one answer.
                    if (argIndex2 > groupedArgsUpperIndex)
                    {
                        groupedArgs = LanguagePackage.GetGroupedArguments(function, argIndex2, out groupedArgsLowerIndex, out groupedArgsUpperIndex);
                    }
                    var argName = lp.GetArgumentName(function, argIndex2, maxArgs, overloadIndex);
                    // Optional arguments are bracketed. A group gets "[" before its first member
                    // and "]" after its last, so optional arguments 2 and 3 grouped show as [c, d]
                    // rather than [c], [d].
                    if (argIndex2 >= minArgs && showOptionalArgument)
                    {
                        if (groupedArgs)
                        {
                            if (argIndex2 == groupedArgsLowerIndex)
                            {
                                argName = '[' + argName;
                            }
                            else if (argIndex2 == groupedArgsUpperIndex)
                            {
                                argName += ']';
                            }
                        }
                        else
                        {
                            argName = '[' + argName + ']';
                        }
                    }

                    if (argIndex2 < argCount)
                    {
                        ranges[argIndex2] = new TupleCore<int, int>(pos, pos + argName.Length - 1);
                    }
                    txt.Append(argName, argIndex == argIndex2 ? separator : font);

                    // Separators go between arguments, not after the last one.
                    if (argIndex2 < max)
                    {
                        txt.Append(listSeparator, font);
                    }
                }
                // An open-ended argument list ends with the separator and the ellipsis, for
                // example F(a, [b], ...), instead of a plain ")".
                txt.Append(limited ? ")" : listSeparator + ellipsisText + ')', font);
                if (overloadIndex < overloadIndexMax)
                {
                    // Overloads are separated by newlines, and no separator follows the last
                    // overload.
                    txt.Append("\n", Font.EmptyInternal);
                }
            }

            return new FunctionIntelliSense(txt, functionNameRanges, argRanges, argIndex);
        }
        #endregion

        #region LambdaDefinedName

        /// <summary>
        /// Presents a defined name whose formula is a LAMBDA as a function. Its parameters come
        /// from the lambda's expressions, and its description is the name's comment.
        /// </summary>
        internal sealed class LambdaDelegateFunction : Function, IIntelliSenseFunction
        {
            private DefinedName _definedName;

            public LambdaDelegateFunction(DefinedName definedName, DelegateExpression delegateExpr)
                : base(definedName.Name, 0, 0, (ExpressionFlags)0L)
            {
                _definedName = definedName;
                // The last lambda expression is the calculation, so the parameter count is one
                // less than ExpressionCount. Minimum and maximum start out equal here.
                MinArgs = MaxArgs = LambdaFuncExpr.ExpressionCount - 1;
            }

            private GrapeCity.CalcEngine.BuiltInFunctions.LambdaFunctionExpression LambdaFuncExpr
            {
                get { return (GrapeCity.CalcEngine.BuiltInFunctions.LambdaFunctionExpression)_definedName._expression; }
            }

            public int Overloads
            {
                get { return 1; }
            }

            public string GetArgumentName(LanguagePackage languagePackage, int index, int argsCount, int overload = 0)
            {
                // The parameter expression at index is treated as an EvaluatedNameExpression, and
                // its stored name is what gets shown.
                var defaultName = ((EvaluatedNameExpression)LambdaFuncExpr.GetExpression(index))._name;
                return defaultName;
            }

            public GrapeCity.CalcEngine.ValueType GetArgumentType(Function function, int index, int argCount, int overload = 0)
            {
                return GrapeCity.CalcEngine.ValueType.Reference;
            }

            /// <summary>
            /// The defined name's comment becomes the tooltip description shown by GetEntries.
            /// </summary>
            public string GetDescription(LanguagePackage languagePackage)
            {
                return _definedName._comment;
            }

            public string GetDescription2(LanguagePackage languagePackage)
            {
                return "";
            }

            public bool GetGroupedArguments(int index, out int lowerIndex, out int upperIndex)
            {
                lowerIndex = upperIndex = -1;
                return false;
            }

            /// <summary>
            /// Always limited, so the signature closes with ")" and no ellipsis.
            /// </summary>
            public int GetArgumentCount(int argsCount, int overload, out bool limited)
            {
                limited = true;
                return LambdaFuncExpr.ExpressionCount - 1;
            }

            public object[] GetArgumentOptions(LanguagePackage languagePackage, int index)
            {
                return null;
            }

            public string GetArgumentDescription(LanguagePackage languagePackage, int index)
            {
                return "";
            }

            /// <summary>
            /// Counts the parameters up to and including the last required one. For LAMBDA(a, [b],
            /// [c], body), the scan starts at c, steps past the optional c and b, stops at a, and
            /// returns 1. When every parameter is optional, the scan reaches -1 and the result is
            /// 0.
            /// </summary>
            protected internal override int GetMinimumArgumentCount(int overload)
            {
                var exprs = LambdaFuncExpr._arguments;
                int lastOptional = exprs.Length - 2;
                for (; lastOptional >= 0 && ((EvaluatedNameExpression)exprs[lastOptional])._optional; lastOptional--) { }
                return Math.Max(0, lastOptional + 1);
            }
        }

        /// <summary>
        /// True when the name's formula is a function expression whose function is the built-in
        /// LAMBDA. A name without an expression gives false.
        /// </summary>
        public static bool IsLambdaDefinedName(IName name)
        {
            var nameExt = (DefinedName)name;
            return nameExt._expression != null
                && nameExt._expression._exprType == ExpressionTypes.Function
                && ((FunctionExpression)nameExt._expression)._function._functionId == BuiltinFunction.Lambda;
        }
        #endregion

    }
}
