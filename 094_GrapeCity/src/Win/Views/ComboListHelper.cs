/*
 * Computes pixel heights for a combo element's drop-down list: one from a single auto-sized item,
 * one from every visible item, and one for MaxDropDownItems rows around the render's top index.
 * Each method first sums item heights. It then adds the same extras: the header pane height if
 * visible, the status bar height if visible, the system horizontal scroll bar height if that bar
 * is shown, and the list border's vertical size. Bound lists read heights from the binding data's
 * ItemHeightCollection through CalculateDisplayLength, while unbound lists ask each item for
 * GetDisplayHeight. Items whose ActualVisible is false add nothing.
 */
using GrapeCity.Win.Spread.InputMan.CellType;
using System;
using System.Windows.Forms;

namespace GrapeCity.Win.Views
{
    internal static class ComboListHelper
    {
        /// <summary>
        /// Starts from one height rather than a sum over items, so the result does not depend on
        /// how many items the list holds.
        /// </summary>
        internal static int GetInitialHeightOfDropDownList(ComboBaseElement comboBaseElement)
        {
            if (comboBaseElement == null)
            {
                throw new ArgumentNullException("comboBaseElement");
            }
            // A throwaway item that is never added to the list; it only carries the auto height
            // that ListData computes for it.
            ListItem listItem = new ListItem();
            listItem.AutoItemHeight = true;
            comboBaseElement.ListData.UpdateListItemAutoHeight(listItem);
            // The single auto height goes through CalculateDisplayLength to give the list area
            // before any extras are added.
            int height = comboBaseElement.ListData.CalculateDisplayLength(listItem.AutoHeight);
            if (comboBaseElement.ListData.ListHeaderPane.Visible)
            {
                height = height + comboBaseElement.ListData.ListHeaderPane.GetDisplayHeight();
            }
            if (comboBaseElement.ListFrame.StatusBar.Visible)
            {
                height = height + comboBaseElement.ListFrame.StatusBars.Height;
            }
            if (comboBaseElement.ListScrollableContainer.IsHorizontalScrollBarShown)
            {
                height = height + SystemInformation.HorizontalScrollBarHeight;
            }
            // Example: a display length of 100, a visible header of 20 and a border vertical size
            // of 2 give 122.
            return height + comboBaseElement.ListFrame.ListBorder.BorderSize.Vertical;
        }
        /// <summary>
        /// Sums every visible item with no MaxDropDownItems cap, so a long list gives a height
        /// taller than the drop-down would show.
        /// </summary>
        public static int GetTotalHeightOfDropDownList(ComboBaseElement comboBaseElement)
        {
            if (comboBaseElement == null)
            {
                throw new ArgumentNullException("comboBaseElement");
            }
            int totalHeight = 0;
            ListItemCollection items = comboBaseElement.ListData.Items;
            int count = items.Count;
            ListItem item = null;
            // In the bound branch visibility comes from GetExistedListItem, and the height comes
            // from heightCollection at the same index, so that collection needs an entry for each
            // item.
            if (items.Owner.IsBinding)
            {
                System.Collections.Generic.List<int> heightCollection = items.Owner.BindingData.ItemHeightCollection;
                for (int index = 0; index < count; index++)
                {
                    item = items.GetExistedListItem(index);
                    if (item.ActualVisible)
                    {
                        totalHeight += items.Owner.CalculateDisplayLength(heightCollection[index]);
                    }
                }
            }
            else
            {
                // In the unbound branch each item reports its own display height.
                for (int index = 0; index < count; index++)
                {
                    item = items[index];
                    if (item.ActualVisible)
                    {
                        totalHeight += item.GetDisplayHeight();
                    }
                }
            }
            if (comboBaseElement.ListData.ListHeaderPane.Visible)
            {
                totalHeight += comboBaseElement.ListData.ListHeaderPane.GetDisplayHeight();
            }
            if (comboBaseElement.ListFrame.StatusBar.Visible)
            {
                totalHeight += comboBaseElement.ListFrame.StatusBars.Height;
            }
            if (comboBaseElement.ListScrollableContainer.IsHorizontalScrollBarShown)
            {
                totalHeight += SystemInformation.HorizontalScrollBarHeight;
            }
            return totalHeight + comboBaseElement.ListFrame.ListBorder.BorderSize.Vertical;
        }
        public static int GetVisibleHeightOfMaxDropDownList(ComboBaseElement comboBaseElement)
        {
            if (comboBaseElement == null)
            {
                throw new ArgumentNullException("comboBaseElement");
            }
            // Ends true when the list is empty or when no item is ActualVisible; either case takes
            // the fallback below.
            bool invisible = true;
            if (comboBaseElement.ListData.Items.Count == 0)
            {
                invisible = true;
            }
            else
            {
                foreach (ListItem li in comboBaseElement.ListData.Items)
                {
                    if (li.ActualVisible)
                    {
                        invisible = false;
                        break;
                    }
                }
            }
            int totalHeight = 0;
            ListItemCollection items = comboBaseElement.ListData.Items;
            int count = items.Count;
            ListItem item = null;
            int maxDropDownItems = comboBaseElement.MaxDropDownItems;
            int topIndex = comboBaseElement.ListRender.TopIndex;
            // Fallback: MaxDropDownItems copies of one auto item height, added raw without
            // CalculateDisplayLength. Example: an auto height of 18 and 8 max items give 144
            // before extras.
            if (invisible)
            {
                ListItem li_auto = new ListItem();
                li_auto.AutoItemHeight = true;
                comboBaseElement.ListData.UpdateListItemAutoHeight(li_auto);
                int height = 0;
                for (int index = 0; index < maxDropDownItems; index++)
                {
                    height += li_auto.AutoHeight;
                }
                if (comboBaseElement.ListData.ListHeaderPane.Visible)
                {
                    height += comboBaseElement.ListData.ListHeaderPane.GetDisplayHeight();
                }
                if (comboBaseElement.ListFrame.StatusBar.Visible)
                {
                    height += comboBaseElement.ListFrame.StatusBars.Height;
                }
                if (comboBaseElement.ListScrollableContainer.IsHorizontalScrollBarShown)
                {
                    height += SystemInformation.HorizontalScrollBarHeight;
                }
                return height + comboBaseElement.ListFrame.ListBorder.BorderSize.Vertical;
            }
            // Counts visible rows taken in both directions from topIndex; maxHeightRepresented
            // keeps the height of the last visible row taken going down.
            int visibleCountFromMutualRange = 0;
            int maxHeightRepresented = 0;
            if (items.Owner.IsBinding)
            {
                var heightCollection = items.Owner.BindingData.ItemHeightCollection;
                for (int index = topIndex; index < count; index++)
                {
                    item = items.GetExistedListItem(index);
                    if (item.ActualVisible)
                    {
                        // The pre-increment lets the counter reach maxDropDownItems + 1 on the
                        // extra row before breaking, so the later checks that use < do not add
                        // anything for it.
                        if (++visibleCountFromMutualRange > maxDropDownItems)
                        {
                            break;
                        }
                        maxHeightRepresented = items.Owner.CalculateDisplayLength(heightCollection[index]);
                        totalHeight += items.Owner.CalculateDisplayLength(heightCollection[index]);
                    }
                }
                // When too few visible rows lie at or after topIndex, rows above it are taken
                // walking upward. Example: 10 visible items, topIndex 7, max 8: indices 7 to 9
                // give 3 rows, indices 6 to 2 give 5 more, and index 1 breaks the loop.
                if (visibleCountFromMutualRange < maxDropDownItems)
                {
                    for (int index = topIndex - 1; index >= 0; index--)
                    {
                        item = items.GetExistedListItem(index);
                        if (item.ActualVisible)
                        {
                            if (++visibleCountFromMutualRange > maxDropDownItems)
                            {
                                break;
                            }
                            totalHeight += items.Owner.CalculateDisplayLength(heightCollection[index]);
                        }
                    }
                }
            }
            else
            {
                for (int index = topIndex; index < count; index++)
                {
                    item = items[index];
                    if (item.ActualVisible)
                    {
                        if (++visibleCountFromMutualRange > maxDropDownItems)
                        {
                            break;
                        }
                        maxHeightRepresented = item.GetDisplayHeight();
                        totalHeight += item.GetDisplayHeight();
                    }
                }
                if (visibleCountFromMutualRange < maxDropDownItems)
                {
                    for (int index = topIndex - 1; index >= 0; index--)
                    {
                        item = items[index];
                        if (item.ActualVisible)
                        {
                            if (++visibleCountFromMutualRange > maxDropDownItems)
                            {
                                break;
                            }
                            totalHeight += item.GetDisplayHeight();
                        }
                    }
                }
            }
            // Any rows still missing are padded with maxHeightRepresented, which stays 0 if no
            // visible row lies at or after topIndex. Example: 3 visible rows of 20 with max 8 give
            // 60 + 5 × 20 = 160.
            for (int i = visibleCountFromMutualRange; i < maxDropDownItems; i++)
            {
                totalHeight += maxHeightRepresented;
            }
            if (comboBaseElement.ListData.ListHeaderPane.Visible)
            {
                totalHeight += comboBaseElement.ListData.ListHeaderPane.GetDisplayHeight();
            }
            if (comboBaseElement.ListFrame.StatusBar.Visible)
            {
                totalHeight += comboBaseElement.ListFrame.StatusBars.Height;
            }
            if (comboBaseElement.ListScrollableContainer.IsHorizontalScrollBarShown)
            {
                totalHeight += SystemInformation.HorizontalScrollBarHeight;
            }
            return totalHeight + comboBaseElement.ListFrame.ListBorder.BorderSize.Vertical;
        }
    }
}
