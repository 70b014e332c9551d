using GrapeCity.Win.Spread.InputMan.CellType;

namespace GrapeCity.Win.Views
{
    /// <summary>The list's text and selection part: the list box's Text, GetSelected and VisibleItemCount read and match through it.</summary>
    internal partial class ListData
    {
        /// <summary>The number of items that show (not hidden by Visible or the auto filter).</summary>
        internal int VisibleItemCount
        {
            get
            {
                int count = 0;
                for (int i = 0; i < Items.Count; i++)
                {
                    if (Items.GetExistedListItem(i).ActualVisible)
                    {
                        count++;
                    }
                }
                return count;
            }
        }

        internal bool IsSelected(int index)
        {
            return ListSelector.SelectedIndices.Contains(index);
        }

        /// <summary>The selected item's text: its TextSubItemIndex sub-item's value ("" without one).</summary>
        internal string GetShowingTextOfSelectedItem()
        {
            ListItem item = ListSelector.SelectedItem;
            int index = TextSubItemIndex;
            if (item == null || index < 0 || index >= item.SubItems.Count || item.SubItems[index].Value == null)
            {
                return string.Empty;
            }
            return item.SubItems[index].Value.ToString();
        }

        /// <summary>Selects the first item whose TextSubItemIndex sub-item reads the text (case ignored); no match leaves the selection.</summary>
        internal void TryToMatchStringToItem(string text)
        {
            if (TextSubItemIndex < 0 || Items.Count == 0)
            {
                return;
            }
            int index = Items.FindStringExact(text ?? string.Empty, -1, TextSubItemIndex);
            if (index >= 0)
            {
                ListSelector.SelectedIndex = index;
            }
        }
    }
}
