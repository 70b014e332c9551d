/*
 * Evaluates template filter conditions against the rows of a TableSource in two ways: a per-row
 * Bind that answers whether one row matches, and a set Bind that returns all matching rows as a
 * RangeSet. AndCondition, OrCondition and NotCondition combine other conditions.
 * ComparisonCondition subclasses compare the column named by Arguments[1] with a constant or with
 * a value read through a lookup path. SliceCondition picks rows by position. For set queries,
 * comparisons build a sorted per-column index, cache it in table.Indexes, and answer equal, above
 * and below queries by walking its keys; the RangeSet returned for an equal key is the cached
 * instance itself.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Template
{
    /// <summary>
    /// Matches a row only when both child conditions match it.
    /// </summary>
    internal class AndCondition : IBindingTarget
    {
        private readonly IBindingTarget left;
        private readonly IBindingTarget right;

        public AndCondition(IBindingTarget left, IBindingTarget right)
        {
            this.left = left;
            this.right = right;
        }

        /// <summary>
        /// Uses short-circuit &amp;&amp;, so the right condition is not evaluated for a row that
        /// the left one already rejects.
        /// </summary>
        public bool Bind(int row, TableSource table, NestedScope scope, INode node)
        {
            return this.left.Bind(row, table, scope, node) && this.right.Bind(row, table, scope, node);
        }

        public RangeSet Bind(TableSource table, NestedScope scope, INode node)
        {
            // Cloning is required because an equality lookup can return the RangeSet stored inside
            // the cached column index. Intersecting in place would shrink that cached set and
            // corrupt later queries on the same column.
            var rows = this.left.Bind(table, scope, node).Clone();
            rows.IntersectWith(this.right.Bind(table, scope, node).Clone());
            return rows;
        }
    }

    /// <summary>
    /// Matches a row when either child condition matches it.
    /// </summary>
    internal class OrCondition : IBindingTarget
    {
        private readonly IBindingTarget left;
        private readonly IBindingTarget right;

        public OrCondition(IBindingTarget left, IBindingTarget right)
        {
            this.left = left;
            this.right = right;
        }

        public bool Bind(int row, TableSource table, NestedScope scope, INode node)
        {
            // Short-circuits, so the right condition runs only for rows that the left one rejects.
            return this.left.Bind(row, table, scope, node) || this.right.Bind(row, table, scope, node);
        }

        public RangeSet Bind(TableSource table, NestedScope scope, INode node)
        {
            // Cloned for the same reason as in AndCondition: UnionWith would otherwise grow a set
            // that may belong to the cached index.
            var rows = this.left.Bind(table, scope, node).Clone();
            rows.UnionWith(this.right.Bind(table, scope, node).Clone());
            return rows;
        }
    }

    internal class NotCondition : IBindingTarget
    {
        private readonly IBindingTarget inner;

        public NotCondition(IBindingTarget inner)
        {
            this.inner = inner;
        }

        public bool Bind(int row, TableSource table, NestedScope scope, INode node)
        {
            return !this.inner.Bind(row, table, scope, node);
        }

        public RangeSet Bind(TableSource table, NestedScope scope, INode node)
        {
            // Starts from every row in [0, rowCount). Because the inner set lies inside that
            // range, the symmetric difference is its complement: for example, 5 rows with inner
            // rows {1, 3} give {0, 2, 4}.
            RangeSet rows = new RangeSet();
            rows.InsertMerge(0, table.DataSource.GetRowCount());
            rows.SymmetricExceptWith(this.inner.Bind(table, scope, node));
            return rows;
        }
    }

    /// <summary>
    /// Tests the column named by Arguments[1] against TextValue, ignoring case. When TextValue
    /// contains wildcards, the test goes through a pattern match that also receives the node's
    /// culture.
    /// </summary>
    internal class TextEqualsCondition : ComparisonCondition, IBindingTarget
    {
        public TextEqualsCondition(string[] arguments) : base(arguments)
        {
        }

        public override bool Bind(int row, TableSource table, NestedScope scope, INode node)
        {
            return MatchCell(row, table, scope, node, MatchesText);
        }

        private bool MatchesText(NestedScope scope, INode node, object value, TableSource table, int row)
        {
            // Convert.ToString turns a null cell into an empty string, so a null cell can only
            // match an empty pattern or one that matches empty text.
            string text = Convert.ToString(value);
            var culture = node.Kind.Culture;
            bool matches;

            // Without wildcards, the whole string must be equal under invariant-culture case
            // folding, so "ABC" matches "abc" but not "abc ".
            if (TextSearch.HasWildcards(TextValue))
            {
                matches = PlainSearch.b(text, TextValue, false, true, false, culture);
            }
            else
            {
                matches = string.Equals(text, TextValue, StringComparison.InvariantCultureIgnoreCase);
            }

            return matches;
        }

        public override RangeSet Bind(TableSource table, NestedScope scope, INode node)
        {
            // No index is used: every row is tested through the per-row Bind, so the cost is one
            // text match per row.
            var rows = new RangeSet();

            for (int row = 0; row < table.DataSource.GetRowCount(); row++)
            {
                if (this.Bind(row, table, scope, node))
                {
                    rows.Add(row, 1, true);
                }
            }

            return rows;
        }
    }

    /// <summary>
    /// Base for conditions that compare one cell with an operand. The column comes from
    /// Arguments[1]. The operand is set by whichever of SetText, SetBool, SetNumber or
    /// SetLookupPath ran last, since each one overwrites ValueKind, and only the field for that
    /// kind is read afterwards.
    /// </summary>
    internal abstract class ComparisonCondition : IBindingTarget
    {
        /// <summary>
        /// Per-row test: receives the row's cell value plus what is needed to resolve a lookup-path
        /// operand for that same row.
        /// </summary>
        public delegate bool RowMatcher(NestedScope scope, INode node, object value, TableSource table, int row);

        /// <summary>
        /// Set query against the cached index of one column, given the operand already resolved to
        /// a single value.
        /// </summary>
        public delegate RangeSet RowSelector(TableSource table, int column, object value);

        private readonly string[] arguments;
        private string textValue;
        private bool boolValue;
        private double numberValue;
        private string[] lookupPath;
        private ValueKind valueKind;

        public string[] Arguments { get { return arguments; } }

        public string TextValue { get { return textValue; } }

        internal ValueKind ValueKind { get { return valueKind; } }

        public bool BoolValue { get { return boolValue; } }

        public double NumberValue { get { return numberValue; } }

        public string[] LookupPath { get { return lookupPath; } }

        public ComparisonCondition(string[] arguments)
        {
            this.arguments = arguments;
        }

        public void SetText(string value)
        {
            textValue = value;
            valueKind = ValueKind.String;
        }

        public void SetBool(bool value)
        {
            boolValue = value;
            valueKind = ValueKind.Bool;
        }

        public void SetNumber(double value)
        {
            numberValue = value;
            valueKind = ValueKind.Double;
        }

        public void SetLookupPath(string[] value)
        {
            lookupPath = value;
            valueKind = ValueKind.FieldName;
        }

        public abstract bool Bind(int row, TableSource table, NestedScope scope, INode node);

        public object ResolveCell(NestedScope scope, INode node, TableSource table, int row)
        {
            // LookupPath[0] names a source in scope. If it is not a TableSource, null is returned.
            // The only comparison that null satisfies is object.Equals against a null cell.
            var source = scope.GetNested(LookupPath[0]) as TableSource;

            if (source == null)
            {
                return null;
            }

            // When the path points into the table being filtered, the node is wrapped in a
            // TableRowSet for this row, so the read is tied to the current row.
            if (source == table)
            {
                node = new TableRowSet(source, row)
                {
                    Left = node,
                };
            }

            IReadOnlyList<IItem> items = source.ReadItems(LookupPath, 1, new QueryOptions(), node);

            // Zero or several items count as unresolved, so the path must yield exactly one value.
            if (items.Count != 1)
            {
                return null;
            }

            return items[0].Value;
        }

        /// <summary>
        /// Resolves the operand once for a whole set query. Constants come straight from their
        /// fields, and a lookup path is read against the node without any per-row wrapping.
        /// </summary>
        public object ResolveValue(NestedScope scope, INode node)
        {
            switch (ValueKind)
            {
                case ValueKind.Double:
                    return NumberValue;

                case ValueKind.Bool:
                    return BoolValue;

                case ValueKind.String:
                    return TextValue;

                case ValueKind.FieldName:
                    var source = scope.GetNested(LookupPath[0]) as TableSource;

                    if (source == null)
                    {
                        return null;
                    }

                    IReadOnlyList<IItem> items = source.ReadItems(LookupPath, 1, new QueryOptions(), node);

                    if (items.Count != 1)
                    {
                        return null;
                    }

                    return items[0].Value;

                default:
                    return null;
            }
        }

        public bool MatchEquals(int row, TableSource table, NestedScope scope, INode node)
        {
            return MatchCell(row, table, scope, node, IsEqualTo);
        }

        public RangeSet SelectEqual(TableSource table, NestedScope scope, INode node)
        {
            return SelectRows(table, scope, node, LookupEqual);
        }

        public RangeSet SelectGreater(TableSource table, NestedScope scope, INode node)
        {
            return SelectRows(table, scope, node, SelectKeysAbove);
        }

        public RangeSet SelectLess(TableSource table, NestedScope scope, INode node)
        {
            return SelectRows(table, scope, node, SelectKeysBelow);
        }

        /// <summary>
        /// Double and Bool go through Convert, so a null cell becomes 0 or false, and a cell that
        /// cannot be converted throws. String uses ==, an ordinal case-sensitive test, unlike
        /// TextEqualsCondition. FieldName uses object.Equals, which also needs equal runtime types,
        /// so a boxed int 1 does not equal a double 1.0.
        /// </summary>
        private bool IsEqualTo(NestedScope scope, INode node, object value, TableSource table, int row)
        {
            switch (ValueKind)
            {
                case ValueKind.Double:
                    return Convert.ToDouble(value) == NumberValue;

                case ValueKind.Bool:
                    return Convert.ToBoolean(value) == BoolValue;

                case ValueKind.String:
                    return Convert.ToString(value) == TextValue;

                case ValueKind.FieldName:
                    return object.Equals(this.ResolveCell(scope, node, table, row), value);

                default:
                    return false;
            }
        }

        public bool MatchGreater(int row, TableSource table, NestedScope scope, INode node)
        {
            return MatchCell(row, table, scope, node, IsGreaterThan);
        }

        private bool IsGreaterThan(NestedScope scope, INode node, object value, TableSource table, int row)
        {
            switch (ValueKind)
            {
                case ValueKind.Double:
                    return Convert.ToDouble(value) > NumberValue;

                case ValueKind.Bool:
                    // Booleans are compared as 0 and 1, so only a true cell is greater than a
                    // false operand.
                    return Convert.ToInt32(value) > Convert.ToInt32(BoolValue);

                case ValueKind.String:
                    // string.Compare without a comparison type uses the current culture, so
                    // ordering follows culture rules rather than character codes.
                    return string.Compare(Convert.ToString(value), TextValue) > 0;

                case ValueKind.FieldName:
                    object other = this.ResolveCell(scope, node, table, row);
                    // Both sides must be non-null and IComparable. The cell value's CompareTo
                    // decides, and it can throw when the two runtime types cannot be compared.
                    return other != null
                           && other is IComparable
                           && value != null && value is IComparable
                           && ((IComparable) value).CompareTo(other) > 0;

                default:
                    return false;
            }
        }

        public bool MatchLess(int row, TableSource table, NestedScope scope, INode node)
        {
            return MatchCell(row, table, scope, node, IsLessThan);
        }

        private bool IsLessThan(NestedScope scope, INode node, object value, TableSource table, int row)
        {
            switch (ValueKind)
            {
                case ValueKind.Double:
                    return Convert.ToDouble(value) < NumberValue;

                case ValueKind.Bool:
                    return Convert.ToInt32(value) < Convert.ToInt32(BoolValue);

                case ValueKind.String:
                    return string.Compare(Convert.ToString(value), TextValue) < 0;

                case ValueKind.FieldName:
                    object other = this.ResolveCell(scope, node, table, row);
                    return other != null
                           && other is IComparable
                           && value != null && value is IComparable
                           && ((IComparable)value).CompareTo(other) < 0;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Reads the cell at the given row in the column named by Arguments[1]. An unknown column
        /// yields false, which NotEqualCondition then negates into a match.
        /// </summary>
        public bool MatchCell(int row, TableSource table, NestedScope scope, INode node, RowMatcher matcher)
        {
            int column = table.ColumnIndex(Arguments[1]);

            if (column < 0)
            {
                return false;
            }

            // The cell passes through ResultItem exactly as in BuildIndex, so row tests and index
            // keys see the same form of value.
            var item = new ResultItem(table.DataSource.GetValue(row, column));
            return matcher.Invoke(scope, node, item.Value, table, row);
        }

        /// <summary>
        /// Chooses between an index lookup and a full row scan. An unknown column, or a lookup
        /// source that is not a TableSource, gives an empty set.
        /// </summary>
        public RangeSet SelectRows(TableSource table, NestedScope scope, INode node, RowSelector selector)
        {
            int column = table.ColumnIndex(Arguments[1]);

            if (column < 0)
            {
                return new RangeSet();
            }

            // A lookup path into the table being filtered gives a different operand for each row,
            // so no single index probe can answer the query and every row is tested instead.
            if (ValueKind == ValueKind.FieldName)
            {
                var source = scope.GetNested(LookupPath[0]) as TableSource;

                if (source == null)
                {
                    // Returns an empty set, so callers can clone or union the result directly.
                    return new RangeSet();
                }

                if (source == table)
                {
                    RangeSet rows = new RangeSet();

                    for (int row = 0; row < table.DataSource.GetRowCount(); row++)
                    {
                        // NotEqualCondition complements whatever SelectEqual returns, so here it
                        // must collect the equal rows. Its own Bind would return the unequal rows,
                        // and the complement would invert them back.
                        if (this is NotEqualCondition ? MatchEquals(row, table, scope, node) : this.Bind(row, table, scope, node))
                        {
                            rows.Add(row, 1, true);
                        }
                    }

                    return rows;
                }
            }

            // The index must exist before the selector runs, because every selector reads
            // table.Indexes[column] directly.
            BuildIndex(table, column);
            var value = ResolveValue(scope, node);
            return selector.Invoke(table, column, value);
        }

        public abstract RangeSet Bind(TableSource table, NestedScope scope, INode node);

        /// <summary>
        /// Maps each distinct cell value of the column to the rows holding it, in ascending key
        /// order, and caches the map per column; later calls reuse it. Keys go through
        /// SortedDictionary's default comparer, so a null cell, or values whose types cannot be
        /// compared, throw. Example: the values 5, 3, 5 give {3: {1}, 5: {0, 2}}.
        /// </summary>
        public void BuildIndex(TableSource table, int column)
        {
            if (table.Indexes.ContainsKey(column))
            {
                return;
            }

            SortedDictionary<object, RangeSet> index = new SortedDictionary<object, RangeSet>();

            for (int row = 0; row < table.DataSource.GetRowCount(); row++)
            {
                var item = new ResultItem(table.DataSource.GetValue(row, column));
                object key = item.Value;
                RangeSet rows;

                if (index.TryGetValue(key, out rows))
                {
                    rows.Add(row, 1, true);
                }
                else
                {
                    var newRows = new RangeSet();
                    newRows.Add(row, 1, true);
                    index.Add(key, newRows);
                }
            }

            table.Indexes.Add(column, index);
        }

        public RangeSet LookupEqual(TableSource table, int column, object value)
        {
            if (value != null)
            {
                RangeSet rows;

                // Returns the RangeSet stored in the index, not a copy, so callers that modify the
                // result must clone it first. A null operand yields an empty set.
                if (table.Indexes[column].TryGetValue(value, out rows))
                {
                    return rows;
                }
            }

            return new RangeSet();
        }

        public RangeSet SelectKeysAbove(TableSource table, int column, object value)
        {
            // Entries are listed in ascending key order, so the first key greater than the operand
            // starts a run that covers every larger key. Example: keys 1, 3, 5 with operand 3 give
            // position 2, so only the rows of key 5 are returned.
            var entries = System.Linq.Enumerable.ToList(table.Indexes[column]);
            int position = entries.FindIndex(entry => ((IComparable) entry.Key).CompareTo(value) > 0);

            if (position != -1)
            {
                var rows = new RangeSet();

                for (; position < entries.Count; position++)
                {
                    rows.UnionWith(entries[position].Value);
                }

                return rows;
            }

            return new RangeSet();
        }

        public RangeSet SelectKeysBelow(TableSource table, int column, object value)
        {
            var entries = System.Linq.Enumerable.ToList(table.Indexes[column]);
            // Finds the last key below the operand and unions every entry from the start up to it.
            // Example: keys 1, 3, 5 with operand 4 give last = 1, so the rows of keys 1 and 3 are
            // returned.
            int last = entries.FindLastIndex(entry => ((IComparable)entry.Key).CompareTo(value) < 0);

            if (last != -1)
            {
                var rows = new RangeSet();

                for (int position = 0; position < last + 1; position++)
                {
                    rows.UnionWith(entries[position].Value);
                }

                return rows;
            }

            return new RangeSet();
        }
    }

    internal class LessThanCondition : ComparisonCondition, IBindingTarget
    {
        public LessThanCondition(string[] arguments) : base(arguments)
        {
        }

        public override bool Bind(int row, TableSource table, NestedScope scope, INode node)
        {
            return MatchLess(row, table, scope, node);
        }

        public override RangeSet Bind(TableSource table, NestedScope scope, INode node)
        {
            return SelectLess(table, scope, node);
        }
    }

    internal class GreaterThanCondition : ComparisonCondition, IBindingTarget
    {
        public GreaterThanCondition(string[] arguments) : base(arguments)
        {
        }

        public override bool Bind(int row, TableSource table, NestedScope scope, INode node)
        {
            return MatchGreater(row, table, scope, node);
        }

        public override RangeSet Bind(TableSource table, NestedScope scope, INode node)
        {
            return SelectGreater(table, scope, node);
        }
    }

    internal class GreaterOrEqualCondition : ComparisonCondition, IBindingTarget
    {
        public GreaterOrEqualCondition(string[] arguments) : base(arguments)
        {
        }

        public override bool Bind(int row, TableSource table, NestedScope scope, INode node)
        {
            return MatchGreater(row, table, scope, node) || MatchEquals(row, table, scope, node);
        }

        public override RangeSet Bind(TableSource table, NestedScope scope, INode node)
        {
            // Unioning in place is allowed because SelectGreater always returns a newly built
            // RangeSet, never an index entry.
            var rows = SelectGreater(table, scope, node);
            rows.UnionWith(SelectEqual(table, scope, node));
            return rows;
        }
    }

    internal class LessOrEqualCondition : ComparisonCondition, IBindingTarget
    {
        public LessOrEqualCondition(string[] arguments) : base(arguments)
        {
        }

        public override bool Bind(int row, TableSource table, NestedScope scope, INode node)
        {
            return MatchLess(row, table, scope, node) || MatchEquals(row, table, scope, node);
        }

        public override RangeSet Bind(TableSource table, NestedScope scope, INode node)
        {
            // Same as GreaterOrEqualCondition: SelectLess always returns a new set, so the equal
            // rows can be merged into it directly.
            var rows = SelectLess(table, scope, node);
            rows.UnionWith(SelectEqual(table, scope, node));
            return rows;
        }
    }

    internal class EqualCondition : ComparisonCondition, IBindingTarget
    {
        public EqualCondition(string[] arguments) : base(arguments)
        {
        }

        public override bool Bind(int row, TableSource table, NestedScope scope, INode node)
        {
            return MatchEquals(row, table, scope, node);
        }

        public override RangeSet Bind(TableSource table, NestedScope scope, INode node)
        {
            return SelectEqual(table, scope, node);
        }
    }

    internal class NotEqualCondition : ComparisonCondition, IBindingTarget
    {
        public NotEqualCondition(string[] arguments) : base(arguments)
        {
        }

        public override bool Bind(int row, TableSource table, NestedScope scope, INode node)
        {
            return !MatchEquals(row, table, scope, node);
        }

        public override RangeSet Bind(TableSource table, NestedScope scope, INode node)
        {
            // The result is every row except the equal ones: 4 rows with equal rows {2} give {0,
            // 1, 3}. A null operand makes LookupEqual return nothing, so all rows match.
            var equalRows = SelectEqual(table, scope, node);
            var rows = new RangeSet();

            rows.AddSegment(new IndexSpan
            {
                Start = 0,
                Length = table.DataSource.GetRowCount(),
            }, true);

            rows.SymmetricExceptWith(equalRows);
            return rows;
        }
    }

    /// <summary>
    /// Selects rows by position, like a slice with start, end and step. Missing parts default
    /// according to the step direction, and a negative start or an explicit negative end counts
    /// back from rowCount.
    /// </summary>
    internal class SliceCondition : IBindingTarget
    {
        private readonly int? start;
        private readonly int? end;
        private readonly int? step;

        public SliceCondition(int? start, int? end, int? step)
        {
            this.start = start;
            this.end = end;
            this.step = step;
        }

        /// <summary>
        /// A missing step means 1. A step of 0 matches no row, since both direction tests in Bind
        /// need a non-zero step.
        /// </summary>
        public int Step { get { return this.step ?? 1; } }

        /// <summary>
        /// Without an explicit end, a positive step runs up to rowCount (exclusive) and a negative
        /// step runs down to -1, so that row 0 is included.
        /// </summary>
        public int ResolveEnd(int rowCount)
        {
            if (this.end != null)
            {
                return this.end.Value;
            }

            if (this.Step > 0)
            {
                return rowCount;
            }

            return -1;
        }

        public int ResolveStart(int rowCount)
        {
            if (this.start != null)
            {
                return this.start.Value;
            }

            if (this.Step > 0)
            {
                return 0;
            }

            // For a negative step with no start, the start is rowCount - 1; the row test then
            // covers every row from the last one down.
            return rowCount - 1;
        }

        public bool Bind(int row, TableSource table, NestedScope scope, INode node)
        {
            int rowCount = table.DataSource.GetRowCount();
            int first = this.ResolveStart(rowCount);
            int last = this.ResolveEnd(rowCount);
            int increment = this.Step;

            // A negative start counts from the end and is clamped at 0: with 10 rows, -3 becomes
            // 7, and -15 becomes 0.
            if (first < 0)
            {
                first = Math.Max(rowCount + first, 0);
            }

            // Only an explicit end is shifted. The default -1 for a negative step must stay -1 to
            // keep row 0 inside the test row > last.
            if (last < 0 && this.end != null)
            {
                last = Math.Max(rowCount + last, 0);
            }

            // An end past the table is cut to rowCount.
            last = Math.Min(last, rowCount);

            // Forward: rows in [first, last) that lie on the step grid from first. Example: 10
            // rows, start 1, no end, step 3 gives rows 1, 4 and 7.
            if (increment > 0 && row >= first && row < last)
            {
                return (row - first) % increment == 0;
            }

            // Backward: rows in (last, first], counted down from first. Example: 10 rows with no
            // start or end and step -2 give first 9 and last -1, so rows 9, 7, 5, 3 and 1.
            if (increment < 0 && row <= first && row > last)
            {
                return (first - row) % Math.Abs(increment) == 0;
            }

            return false;
        }

        public RangeSet Bind(TableSource table, NestedScope scope, INode node)
        {
            var rows = new RangeSet();

            // Each row is tested on its own, and each call recomputes the bounds from the current
            // row count.
            for (int i = 0; i < table.DataSource.GetRowCount(); i++)
            {
                if (this.Bind(i, table, scope, node))
                {
                    rows.Add(i, 1, true);
                }
            }

            return rows;
        }
    }
}
