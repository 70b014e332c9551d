/*
 * Static helpers that compute item positions, counts and heights for a list, plus small index,
 * comparison and text measuring utilities. Each item walker has two branches. When
 * listData.IsBinding is true, it reads item heights from BindingData.ItemHeightCollection by
 * index; otherwise it asks the item for GetDisplayHeight(). Most walkers accept an item only when
 * ActualVisible is true and its height is positive. The offset-based walkers and the binding-mode
 * row count also accept an item that is visible or has non-zero height. The text measuring methods
 * widen TextRenderer results by the per-font amend width from TextMeasureAmendWidthCache.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;
using System.Runtime.ConstrainedExecution;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi;

namespace GrapeCity.Win.Views
{
    using Font = System.Drawing.Font;
    /// <summary>
    /// Util
    /// </summary>
    internal static class ListHelper
    {
        /// <summary>
        /// Clamp a padding value to make sure its value not negative, and not bigger than Int16
        /// </summary>
        /// <param name="padding"></param>
        /// <returns></returns>
        public static Padding ClampNegativePaddingToZero(Padding padding)
        {
            // Padding.All is -1 whenever the four sides differ, so this branch handles mixed sides
            // (or equal negative sides) by clamping each side into 0..Int16.MaxValue. Example:
            // Left 5, Top -2, Right 40000 and Bottom 5 give All -1 and become 5, 0, 32767, 5.
            if (padding.All < 0)
            {//because Padding don't allow negative
                padding.Left = Math.Max(0, padding.Left);
                padding.Left = padding.Left > Int16.MaxValue ? Int16.MaxValue : padding.Left;

                padding.Top = Math.Max(0, padding.Top);
                padding.Top = padding.Top > Int16.MaxValue ? Int16.MaxValue : padding.Top;

                padding.Right = Math.Max(0, padding.Right);
                padding.Right = padding.Right > Int16.MaxValue ? Int16.MaxValue : padding.Right;

                padding.Bottom = Math.Max(0, padding.Bottom);
                padding.Bottom = padding.Bottom > Int16.MaxValue ? Int16.MaxValue : padding.Bottom;
            }
            else
            {
                // All sides are equal and non-negative here, so one cap on All is enough; for
                // example, 50000 on every side becomes 32767.
                padding.All = padding.All > Int16.MaxValue ? Int16.MaxValue : padding.All;
            }
            return padding;
        }

        /// <summary>
        /// GetFirstVisibleItem
        /// </summary>
        public static int GetFirstVisibleItem(ListData listData)
        {
            // Returns -1 for a null or empty list, and also when no item is both ActualVisible and
            // of positive height.
            if (listData.Items == null || listData.Items.Count <= 0)
            {
                return -1;
            }

            bool virtualMode = listData.IsBinding;
            GrapeCity.Win.Spread.InputMan.CellType.ListItemCollection itemCollection = listData.Items;
            int count = itemCollection.Count;
            if (virtualMode)
            {
                int height = -1;
                // In binding mode the stored height is tested directly, whereas the other walkers
                // pass it through CalculateDisplayLength first.
                List<int> itemHeightCollection = listData.BindingData.ItemHeightCollection;
                for (int i = 0; i < count; ++i)
                {
                    GrapeCity.Win.Spread.InputMan.CellType.ListItem listItem = itemCollection.GetExistedListItem(i);
                    height = itemHeightCollection[i];
                    if (listItem.ActualVisible && height > 0)
                    {
                        return i;
                    }
                }
            }
            else
            {
                for (int i = 0; i < count; ++i)
                {
                    GrapeCity.Win.Spread.InputMan.CellType.ListItem listItem = itemCollection.GetExistedListItem(i);
                    if (listItem.ActualVisible && listItem.GetDisplayHeight() > 0)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// GetLastVisibleItem
        /// </summary>
        public static int GetLastVisibleItem(ListData listData)
        {
            if (listData.Items == null || listData.Items.Count <= 0)
            {
                return -1;
            }

            bool virtualMode = listData.IsBinding;
            GrapeCity.Win.Spread.InputMan.CellType.ListItemCollection itemCollection = listData.Items;
            int count = itemCollection.Count;
            if (virtualMode)
            {
                int height = -1;
                List<int> itemHeightCollection = listData.BindingData.ItemHeightCollection;
                // Scans backward from the last index, so the first match is the last visible item.
                for (int i = count - 1; i > -1; --i)
                {
                    GrapeCity.Win.Spread.InputMan.CellType.ListItem listItem = itemCollection.GetExistedListItem(i);
                    height = listData.CalculateDisplayLength(itemHeightCollection[i]);
                    if (listItem.ActualVisible && height > 0)
                    {
                        return i;
                    }
                }
            }
            else
            {
                for (int i = count - 1; i > -1; --i)
                {
                    GrapeCity.Win.Spread.InputMan.CellType.ListItem listItem = itemCollection.GetExistedListItem(i);
                    if (listItem.ActualVisible && listItem.GetDisplayHeight() > 0)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// GetVisibleItemInclude
        /// </summary>
        public static int GetVisibleItemInclude(ListData listData, int position)
        {
            if (listData.Items == null || listData.Items.Count <= 0)
            {
                return -1;
            }

            // length is the running total of visible item heights; the item whose height makes the
            // total exceed position contains that position. Example: heights 20, 20, 20 and
            // position 20 give totals 20 (not greater) then 40, so index 1 is returned. A position
            // at or beyond the sum of all heights returns -1.
            int length = 0;
            bool virtualMode = listData.IsBinding;
            GrapeCity.Win.Spread.InputMan.CellType.ListItemCollection itemCollection = listData.Items;
            int count = itemCollection.Count;
            if (virtualMode)
            {
                int height = -1;
                List<int> itemHeightCollection = listData.BindingData.ItemHeightCollection;
                for (int i = 0; i < count; ++i)
                {
                    GrapeCity.Win.Spread.InputMan.CellType.ListItem listItem = itemCollection.GetExistedListItem(i);
                    height = listData.CalculateDisplayLength(itemHeightCollection[i]);
                    if (listItem.ActualVisible && height > 0)
                    {
                        length += height;
                        if (length > position)
                        {
                            return i;
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < count; ++i)
                {
                    GrapeCity.Win.Spread.InputMan.CellType.ListItem listItem = itemCollection.GetExistedListItem(i);
                    if (listItem.ActualVisible && listItem.GetDisplayHeight() > 0)
                    {
                        length += listItem.GetDisplayHeight();
                        if (length > position)
                        {
                            return i;
                        }
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Get divider visible item by count
        /// </summary>
        /// <param name="index"></param>
        /// <param name="count"></param>
        /// <param name="listData"></param>
        /// <returns></returns>
        public static int GetNextVisibleItem(ListData listData, int index, int count)
        {
            // Steps forward from index + 1 and returns the count-th accepted item after index. If
            // the list ends first, it returns the last accepted item, or -1 if there was none.
            // Example: with visible items 3, 5 and 6 after index 2, count 2 gives 5 and count 5
            // gives 6.
            if (listData.Items == null || listData.Items.Count <= 0)
            {
                return -1;
            }

            bool virtualMode = listData.IsBinding;
            int lastVisibaleItemIndex = -1;
            GrapeCity.Win.Spread.InputMan.CellType.ListItemCollection itemCollection = listData.Items;
            int itemCount = itemCollection.Count;
            if (virtualMode)
            {
                int height = -1;
                List<int> itemHeightCollection = listData.BindingData.ItemHeightCollection;
                for (int i = index + 1; i < itemCount; ++i)
                {
                    GrapeCity.Win.Spread.InputMan.CellType.ListItem listItem = itemCollection.GetExistedListItem(i);
                    height = listData.CalculateDisplayLength(itemHeightCollection[i]);
                    if (listItem.ActualVisible && height > 0)
                    {
                        // With a count of zero or less, the countdown never reaches zero, so the
                        // loop runs to the end and the last accepted item is returned.
                        count--;
                        //lastVisibaleItemIndex是最后一个可显示的；count的含义有变化，count + 1才是可显示的位置
                        lastVisibaleItemIndex = i;
                        if (count == 0)
                        {
                            return i;
                        }
                    }
                }
            }
            else
            {
                for (int i = index + 1; i < itemCount; ++i)
                {
                    GrapeCity.Win.Spread.InputMan.CellType.ListItem listItem = itemCollection.GetExistedListItem(i);
                    if (listItem.ActualVisible && listItem.GetDisplayHeight() > 0)
                    {
                        count--;
                        //lastVisibaleItemIndex是最后一个可显示的；count的含义有变化，count + 1才是可显示的位置
                        lastVisibaleItemIndex = i;
                        if (count == 0)
                        {
                            return i;
                        }
                    }
                }
            }

            return lastVisibaleItemIndex;
        }


        /// <summary>
        /// Get divider visible item by count
        /// </summary>
        /// <param name="index"></param>
        /// <param name="visibleHeightOffset"></param>
        /// <param name="listData"></param>
        /// <returns></returns>
        public static int GetNextVisibleItem(int visibleHeightOffset, ListData listData, int index)
        {
            // Starts at index itself and adds the heights of items that are ActualVisible or have
            // non-zero height. It returns the first item whose height pushes the total past
            // visibleHeightOffset. Example: heights 20, 20, 20 from index 4 with offset 30 give
            // totals 20 then 40, so 5 is returned. If the total never exceeds the offset, the last
            // accepted item, or -1, is returned.
            if (listData.Items == null || listData.Items.Count <= 0)
            {
                return -1;
            }

            bool virtualMode = listData.IsBinding;
            int lastVisibaleItemIndex = -1;
            int length = 0;//length
            GrapeCity.Win.Spread.InputMan.CellType.ListItemCollection itemCollection = listData.Items;
            int itemCount = itemCollection.Count;
            if (virtualMode)
            {
                int height = -1;
                List<int> itemHeightCollection = listData.BindingData.ItemHeightCollection;
                for (int i = index; i < itemCount; ++i)
                {
                    GrapeCity.Win.Spread.InputMan.CellType.ListItem listItem = itemCollection.GetExistedListItem(i);
                    height = listData.CalculateDisplayLength(itemHeightCollection[i]);
                    // This test uses OR, so an item that is not ActualVisible but has non-zero
                    // height still adds its height.
                    if (listItem.ActualVisible || height != 0)
                    {
                        length += height;
                        if (length > visibleHeightOffset)
                        {
                            return i;
                        }
                        lastVisibaleItemIndex = i;
                    }
                }
            }
            else
            {
                for (int i = index; i < itemCount; ++i)
                {
                    GrapeCity.Win.Spread.InputMan.CellType.ListItem listItem = itemCollection.GetExistedListItem(i);
                    if (listItem.ActualVisible || listItem.GetDisplayHeight() != 0)
                    {
                        length += listItem.GetDisplayHeight();
                        if (length > visibleHeightOffset)
                        {
                            return i;
                        }
                        lastVisibaleItemIndex = i;
                    }
                }
            }

            return lastVisibaleItemIndex;
        }


        /// <summary>
        /// GetPreVisibleItem
        /// </summary>
        /// <param name="index"></param>
        /// <param name="listData"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public static int GetPreVisibleItem(ListData listData, int index, int count)
        {
            // Walks backward from index - 1 and returns the count-th visible item before index.
            // Otherwise it returns the earliest visible item it found, or -1. Example: visible
            // items 4, 2 and 1 before index 5 with count 2 give 2.
            if (listData.Items == null || listData.Items.Count <= 0)
            {
                return -1;
            }

            bool virtualMode = listData.IsBinding;
            GrapeCity.Win.Spread.InputMan.CellType.ListItemCollection itemCollection = listData.Items;
            int lastVisibaleItemIndex = -1;
            if (virtualMode)
            {
                int height = -1;
                List<int> itemHeightCollection = listData.BindingData.ItemHeightCollection;
                for (int i = index - 1; i >= 0; --i)
                {
                    GrapeCity.Win.Spread.InputMan.CellType.ListItem listItem = itemCollection.GetExistedListItem(i);
                    height = listData.CalculateDisplayLength(itemHeightCollection[i]);
                    if (listItem.ActualVisible && height > 0)
                    {
                        count--;
                        //lastVisibaleItemIndex是第一可显示的item；count对应的是实际位置
                        lastVisibaleItemIndex = i;
                        if (count == 0)
                        {
                            return i;
                        }
                    }
                }
            }
            else
            {
                for (int i = index - 1; i >= 0; --i)
                {
                    GrapeCity.Win.Spread.InputMan.CellType.ListItem listItem = itemCollection.GetExistedListItem(i);
                    if (listItem.ActualVisible && listItem.GetDisplayHeight() > 0)
                    {
                        count--;
                        //lastVisibaleItemIndex是第一可显示的item；count对应的是实际位置
                        lastVisibaleItemIndex = i;
                        if (count == 0)
                        {
                            return i;
                        }
                    }
                }
            }

            return lastVisibaleItemIndex;
        }


        /// <summary>
        /// GetPreVisibleItem
        /// </summary>
        /// <param name="index"></param>
        /// <param name="visibleHeightOffset"></param>
        /// <param name="listData"></param>
        /// <returns></returns>
        public static int GetPreVisibleItem(int visibleHeightOffset, ListData listData, int index)
        {
            // Walks backward from index - 1 adding heights and returns the furthest item whose
            // cumulative height still fits within visibleHeightOffset. Example: heights 20, 20, 20
            // before index 6 with offset 30 give totals 20 (item 5 fits) then 40, so 5 is
            // returned.
            if (listData.Items == null || listData.Items.Count <= 0)
            {
                return -1;
            }

            int lastVisibaleItemIndex = -1;
            int length = 0;//length
            bool virtualMode = listData.IsBinding;
            GrapeCity.Win.Spread.InputMan.CellType.ListItemCollection itemCollection = listData.Items;

            if (virtualMode)
            {
                int height = -1;
                List<int> itemHeightCollection = listData.BindingData.ItemHeightCollection;
                for (int i = index - 1; i >= 0; --i)
                {
                    GrapeCity.Win.Spread.InputMan.CellType.ListItem listItem = itemCollection.GetExistedListItem(i);
                    height = listData.CalculateDisplayLength(itemHeightCollection[i]);
                    if (listItem.ActualVisible || height != 0)
                    {
                        length += height;
                        if (length > visibleHeightOffset)
                        {
                            // When even the first item exceeds the offset, nothing fits, so the
                            // nearest visible item before index is returned through the
                            // count-based overload with count 1.
                            return lastVisibaleItemIndex == -1 ? GetPreVisibleItem(listData, index, 1) : lastVisibaleItemIndex;
                        }
                        lastVisibaleItemIndex = i;
                    }
                }
            }
            else
            {
                for (int i = index - 1; i >= 0; --i)
                {
                    GrapeCity.Win.Spread.InputMan.CellType.ListItem listItem = itemCollection.GetExistedListItem(i);
                    if (listItem.ActualVisible || listItem.GetDisplayHeight() != 0)
                    {
                        length += listItem.GetDisplayHeight();
                        if (length > visibleHeightOffset)
                        {
                            return lastVisibaleItemIndex == -1 ? GetPreVisibleItem(listData, index, 1) : lastVisibaleItemIndex;
                        }
                        lastVisibaleItemIndex = i;
                    }
                }
            }

            // If the walk reaches index 0 without exceeding the offset, the earliest accepted item
            // is returned, or -1 if none was accepted.
            return lastVisibaleItemIndex;
        }

        /// <summary>
        /// GetUIVisibleItemCount
        /// </summary>
        /// <param name="listData"></param>
        /// <returns></returns>
        public static int GetUIVisibleItemCount(ListData listData)
        {
            GrapeCity.Win.Spread.InputMan.CellType.ListItemCollection itemCollection = listData.Items;
            // Returns -1, not 0, for a null or empty list.
            if (listData.Items == null)
            {
                return -1;
            }
            int itemCount = itemCollection.Count;
            if (itemCount <= 0)
            {
                return -1;
            }

            bool virtualMode = listData.IsBinding;

            int rows = 0;
            // In binding mode each item that is visible or has non-zero height counts as one row.
            if (virtualMode)
            {
                int height = -1;
                List<int> itemHeightCollection = listData.BindingData.ItemHeightCollection;
                for (int i = 0; i < itemCount; ++i)
                {
                    GrapeCity.Win.Spread.InputMan.CellType.ListItem listItem = itemCollection.GetExistedListItem(i);
                    height = listData.CalculateDisplayLength(itemHeightCollection[i]);
                    if (listItem.ActualVisible || height != 0)
                    {
                        rows++;
                    }
                }
            }
            else
            {
                // Without binding, rows are counted by changes in Top, so items sharing a Top form
                // one row; hidden items are stepped over without updating lastTop. Example:
                // visible items with Tops 0, 0, 20 count one row at the change to 20, plus one for
                // the final item, giving 2.
                GrapeCity.Win.Spread.InputMan.CellType.ListItem lastItem = itemCollection.GetExistedListItem(0);
                int lastTop = lastItem.Top;
                for (int i = 0; i < itemCount - 1; )
                {
                    if (!lastItem.ActualVisible)
                    {
                        ++i;
                        lastItem = itemCollection.GetExistedListItem(i);
                        continue;
                    }
                    ++i;
                    lastItem = itemCollection.GetExistedListItem(i);
                    int top = lastItem.Top;
                    if (top != lastTop)
                    {
                        lastTop = top;
                        rows++;
                    }
                }
                // The loop counts only transitions into later items, so the final item adds its
                // own row when it is visible with positive height. A one-item list is counted only
                // here.
                if (lastItem.ActualVisible && lastItem.GetDisplayHeight() > 0) rows++;
            }

            return rows;
        }



        /// <summary>
        /// GetItemsHeight
        /// </summary>
        /// <param name="index"></param>
        /// <param name="count"></param>
        /// <param name="listData"></param>
        /// <returns></returns>
        public static int GetItemsHeight(ListData listData, int index, int count)
        {
            if (listData.Items == null || listData.Items.Count <= 0)
            {
                return 0;
            }

            int length = 0;

            // count is clamped to the items remaining from index. For example, 5 items with index
            // 3 and count 10 sum items 3 and 4 only.
            count = Math.Min(listData.Items.Count - index, count);

            bool virtualMode = listData.IsBinding;
            GrapeCity.Win.Spread.InputMan.CellType.ListItemCollection itemCollection = listData.Items;
            if (virtualMode)
            {
                int height = -1;
                List<int> itemHeightCollection = listData.BindingData.ItemHeightCollection;
                int itemIndex = index;
                for (int i = 0; i < count; ++i)
                {
                    GrapeCity.Win.Spread.InputMan.CellType.ListItem listItem = itemCollection.GetExistedListItem(itemIndex);
                    height = listData.CalculateDisplayLength(itemHeightCollection[itemIndex]);
                    // Hidden items are inside the range but add no height.
                    if (listItem.ActualVisible)
                    {
                        length += height;
                    }
                    itemIndex++;
                }
            }
            else
            {
                int itemIndex = index;
                for (int i = 0; i < count; ++i)
                {
                    // Without binding, the item is read through the indexer rather than
                    // GetExistedListItem.
                    GrapeCity.Win.Spread.InputMan.CellType.ListItem listItem = listData.Items[itemIndex] as GrapeCity.Win.Spread.InputMan.CellType.ListItem;
                    if (listItem.ActualVisible)
                    {
                        length += listItem.GetDisplayHeight();
                    }
                    itemIndex++;
                }
            }

            return length;
        }

        /// <summary>
        /// CheckIfIndexValid
        /// </summary>
        /// <param name="index"></param>
        /// <param name="collection"></param>
        /// <param name="allowMinusOne"></param>
        /// <returns></returns>
        public static bool CheckIfIndexValid(int index, System.Collections.ICollection collection, bool allowMinusOne)
        {
            // With allowMinusOne the valid range is -1 to Count - 1, otherwise 0 to Count - 1. For
            // 3 items, -1 is accepted only with the flag and 3 never is.
            if (allowMinusOne)
            {
                if (index < -1)
                {
                    return false;
                }
                return index < collection.Count;
            }
            else
            {
                if (index < 0)
                {
                    return false;
                }
                return index < collection.Count;

            }
        }

        /// <summary>
        /// Same result as the three-argument overload with allowMinusOne false.
        /// </summary>
        public static bool CheckIfIndexValid(int index, System.Collections.ICollection collection)
        {
            if (index < 0)
            {
                return false;
            }
            else
            {
                return index < collection.Count;
            }
        }

        /// <summary>
        /// EqualsSelectedIndices
        /// </summary>
        /// <param name="collectionA"></param>
        /// <param name="collectionB"></param>
        public static bool EqualsSelectedIndices(IList<int> collectionA, IList<int> collectionB)
        {
            // Comparison is by position, so the same indices in a different order are unequal; for
            // example, {1, 2} and {2, 1} give false.
            bool result = true;
            if (collectionA.Count != collectionB.Count)
            {
                result = false;
            }
            else
            {
                for (int i = 0; i < collectionA.Count; ++i)
                {
                    if (collectionA[i] != collectionB[i])
                    {
                        result = false;
                        break;
                    }
                }
            }
            return result;

        }

        /// <summary>
        /// Swap
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        public static void Swap(ref int start, ref int end)
        {
            // Orders the pair so that start <= end afterwards; values already in order, or equal,
            // are left as they are.
            if (start > end)
            {
                int temp = start;
                start = end;
                end = temp;
            }
        }




        public static bool StartsWith(string str, char character, bool ignoreCase)
        {
            bool result = false;

            // Case is ignored only for letters: the character and its invariant-culture opposite
            // case are each tried as a one-character prefix. Example: 'a' with ignoreCase matches
            // "Apple" through 'A'.
            if (ignoreCase && char.IsLetter(character))
            {
                char ToggleCaseChar = ' ';
                if (char.IsUpper(character))
                {
                    ToggleCaseChar = char.ToLower(character, CultureInfo.InvariantCulture);
                }
                else
                {
                    ToggleCaseChar = char.ToUpper(character, CultureInfo.InvariantCulture);
                }
                
                result = str.StartsWith(character.ToString()) || str.StartsWith(ToggleCaseChar.ToString());
            }
            else 
            {
                // Non-letters, or ignoreCase false, need the exact character as the prefix.
                result = str.StartsWith(character.ToString());
            }

            return result;
        }

        /// <summary>
        /// MeasureTextSingleLine
        /// </summary>
        /// <param name="text"></param>
        /// <param name="font"></param>
        /// <param name="proposedSize"></param>
        /// <param name="flags"></param>
        /// <returns></returns>
        public static Size MeasureListCellTextSingleLine(string text, Font font, Size proposedSize, TextFormatFlags flags)
        {
            // Measures at the given size and flags, then widens the result by the font's amend
            // width, or by half of it (shifted right by one) for italic fonts. For example, an
            // amend of 5 adds 5, or 2 when italic.
            Size size = TextRenderer.MeasureText(text, font, proposedSize, flags);
            if ((font.Style & FontStyle.Italic) == FontStyle.Italic)
            {
                size.Width += new TextMeasureAmendWidthCache(font).TextMeasureAmendWidthValue >> 1;
            }
            else
            {
                size.Width += new TextMeasureAmendWidthCache(font).TextMeasureAmendWidthValue;
            }
            return size;
        }

        /// <summary>
        /// Measurelistcelltext
        /// </summary>
        public static Size MeasureListCellText(string text, Font font, Size proposedSize, TextFormatFlags flags)
        {
            // Shrinks the proposed width by the amend before measuring, so text is fitted into a
            // narrower box. It then adds the amend, or half of it for italic, back onto the
            // measured width. Example: a proposed width of 100 with an amend of 4 measures within
            // 96 and returns the measured width plus 4.
            int widthAmend = new TextMeasureAmendWidthCache(font).TextMeasureAmendWidthValue;
            proposedSize.Width -= widthAmend;
            Size size = TextRenderer.MeasureText(text, font, proposedSize, flags);
            //the default;really this algorithm is incorrect,but it is compatible with the old version.
            if (font.Italic)
            {
                size.Width += widthAmend >> 1;
            }
            else
            {
                size.Width += widthAmend;
            }
            return size;
        }
    }
}
