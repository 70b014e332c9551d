/*
 * Comparers over ListItem objects, used to sort items by the subitem at one column index and to
 * match values. AscendingComparer and DescendingComparer read that subitem's value from each item,
 * order missing or null values against present ones, compare present values by their ToString
 * text, and break ties by OriginalIndex. SortComparer hands the same two subitem values to a
 * supplied comparer. RestoreComparer orders purely by OriginalIndex. The special comparers work on
 * raw values rather than ListItems and test equality, prefix or exact text.
 */
using System.Collections;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// Ascending order on the subitem at _comparerIndex; an item without that subitem gets a null
    /// value, and null values sort before non-null ones.
    /// </summary>
    internal class AscendingComparer : IComparer
    {
        private int _comparerIndex = -1;

        public AscendingComparer(int comparerIndex)
        {
            _comparerIndex = comparerIndex;
        }
        int IComparer.Compare(object x, object y)
        {
            ListItem xItem = x as ListItem;
            ListItem yItem = y as ListItem;
            // A negative column index makes every pair equal, so the sort leaves the order to the
            // sorting algorithm.
            if (_comparerIndex < 0)
                return 0;

            int result = 0;
            if (xItem.SubItems.Count - 1 < _comparerIndex &&
                yItem.SubItems.Count - 1 < _comparerIndex)
            {
                result = 0;
            }

            object xValue = null;
            object yValue = null;
            if (yItem.SubItems.Count > _comparerIndex)
                yValue = yItem.SubItems[_comparerIndex].Value;
            if (xItem.SubItems.Count > _comparerIndex)
                xValue = xItem.SubItems[_comparerIndex].Value;

            // Null handling: x null and y present gives -1, x present and y null gives 1, both
            // null stays 0 and falls through to the OriginalIndex tie-break.
            if (xValue == null && yValue == null)
            {
                result = 0;
            }
            else if (xValue != null)
            {
                if (yValue == null)
                    result = 1;
            }
            else
            {
                result = -1;
            }

            // Values compare as text, so numbers are not compared numerically: 10 and 9 compare as
            // "10" and "9", and since '1' precedes '9' the item holding 10 sorts first.
            if (xValue != null && yValue != null)
                result = xValue.ToString().CompareTo(yValue.ToString());

            if (result != 0)
                return result;

            // Equal keys are ordered by OriginalIndex, so items with the same value keep their
            // original relative order.
            if (xItem.OriginalIndex < yItem.OriginalIndex)
                return -1;
            else if (xItem.OriginalIndex > yItem.OriginalIndex)
                return 1;

            return 0;
        }
    }

    /// <summary>
    /// Mirror of AscendingComparer: null values sort after non-null ones and the text comparison is
    /// negated, but the OriginalIndex tie-break stays ascending so equal keys still keep their
    /// original order.
    /// </summary>
    internal class DescendingComparer : IComparer
    {
        private int _comparerIndex = -1;

        public DescendingComparer(int comparerIndex)
        {
            _comparerIndex = comparerIndex;
        }
        int IComparer.Compare(object x, object y)
        {
            ListItem xItem = x as ListItem;
            ListItem yItem = y as ListItem;

            if (_comparerIndex < 0)
                return 0;

            int result = 0;
            if (xItem.SubItems.Count - 1 < _comparerIndex &&
                yItem.SubItems.Count - 1 < _comparerIndex)
            {
                result = 0;
            }

            object xValue = null;
            object yValue = null;
            if (yItem.SubItems.Count > _comparerIndex)
                yValue = yItem.SubItems[_comparerIndex].Value;
            if (xItem.SubItems.Count > _comparerIndex)
                xValue = xItem.SubItems[_comparerIndex].Value;

            if (xValue == null && yValue == null)
            {
                result = 0;
            }
            else if (xValue != null)
            {
                if (yValue == null)
                    result = -1;
            }
            else
            {
                result = 1;
            }

            if (xValue != null && yValue != null)
                result = -xValue.ToString().CompareTo(yValue.ToString());

            if (result != 0)
                return result;

            if (xItem.OriginalIndex < yItem.OriginalIndex)
                return -1;
            else if (xItem.OriginalIndex > yItem.OriginalIndex)
                return 1;

            return 0;
        }
    }
    
    /// <summary>
    /// Passes the raw subitem values, null where an item lacks the column, to the supplied
    /// comparer, with no OriginalIndex tie-break.
    /// </summary>
    internal class SortComparer : IComparer
    {
        private IComparer _comparer;
        private int _comparerIndex = -1;

        public SortComparer(int comparerIndex, IComparer comparer)
        {
            _comparerIndex = comparerIndex;
            _comparer = comparer;
        }

        public int Compare(object x, object y)
        {
            ListItem xItem = x as ListItem;
            ListItem yItem = y as ListItem;
            if (_comparerIndex < 0 || (object)_comparer == null)
                return 0;

            object xValue = null;
            object yValue = null;
            if (xItem.SubItems.Count > _comparerIndex)
                xValue = xItem.SubItems[_comparerIndex].Value;

            if (yItem.SubItems.Count > _comparerIndex)
                yValue = yItem.SubItems[_comparerIndex].Value;

            return _comparer.Compare(xValue, yValue);
        }
    }

    /// <summary>
    /// Orders items by OriginalIndex, which puts a sorted list back into its original order.
    /// </summary>
    internal class RestoreComparer : IComparer
    {
        int IComparer.Compare(object x, object y)
        {
            ListItem xItem = x as ListItem;
            ListItem yItem = y as ListItem;
            return xItem.OriginalIndex.CompareTo(yItem.OriginalIndex);
        }
    }

    #region Special Comparers

    /// <summary>
    /// An equality test rather than an ordering: 0 when both values are null or x.Equals(y), -1
    /// only when x is null and y is not, otherwise 1.
    /// </summary>
    internal class ObjectComparer : IComparer
    {
        int IComparer.Compare(object x, object y)
        {
            if (x == null && y == null)
                return 0;
            if (x != null)
            {
                if (y != null)
                {
                    return (!(x.Equals(y))) ? 1 : 0;
                }
                return 1;
            }
            return -1;
        }
    }

    /// <summary>
    /// Case-insensitive prefix match: 0 when y's text begins with x's text, -1 otherwise, and never
    /// a positive result. For example, x "ab" against y "Abc" gives 0.
    /// </summary>
    internal class StringStartWithComparer : IComparer
    {
        int IComparer.Compare(object x, object y)
        {
            string xValue = ListItem.ConvertObjectToString(x);
            string yValue = ListItem.ConvertObjectToString(y);

            xValue = xValue.ToUpperInvariant();
            yValue = yValue.ToUpperInvariant();
            // An empty x matches only an empty y, even though every string starts with the empty
            // string.
            if (xValue == string.Empty && yValue != string.Empty)
                return -1;
            if (yValue.StartsWith(xValue))
                return 0;

            return -1;
        }
    }

    /// <summary>
    /// Both texts are upper-cased with the invariant culture before comparing, so "abc" and "ABC"
    /// return 0.
    /// </summary>
    internal class StringExactIgnoreCaseComparer : IComparer
    {
        int IComparer.Compare(object x, object y)
        {
            string xValue = ListItem.ConvertObjectToString(x);
            string yValue = ListItem.ConvertObjectToString(y);

            xValue = xValue.ToUpperInvariant();
            yValue = yValue.ToUpperInvariant();

            return xValue.CompareTo(yValue);
        }
    }
    /// <summary>
    /// Case-sensitive comparison of the two values' text forms.
    /// </summary>
    internal class StringExactComparer : IComparer
    {
        int IComparer.Compare(object x, object y)
        {
            string xValue = ListItem.ConvertObjectToString(x);
            string yValue = ListItem.ConvertObjectToString(y);
            return xValue.CompareTo(yValue);
        }
    }
    #endregion
}
