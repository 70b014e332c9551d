/*
 * An owner-drawn list box of themes that fills, measures and paints its rows through
 * ThemeListHelper, as the combo box does. Setting the selected theme scrolls it into view with its
 * own height walk, because the rows differ in height.
 */
using System.Windows.Forms;

namespace C1.Win.C1Themes.Design
{
	internal class ThemeListBox : ListBox
	{
		private bool showDefaultTheme;

		public ThemeListBox()
		{
			this.DrawMode = DrawMode.OwnerDrawVariable;
			this.IntegralHeight = false;

			if (this.Site == null)
				this.RepopulateItems();
		}

		/// <summary>
		/// Makes index the top row if it lies above TopIndex. Otherwise it first sums row heights
		/// from TopIndex up to index. If that walk does not settle it, it walks back from index,
		/// adding heights, to find the highest top row that keeps index fully visible.
		/// </summary>
		private void ScrollIntoView(int index)
		{
			if (index == this.TopIndex)
				return;

			if (index < this.TopIndex)
			{
				this.TopIndex = index;
				return;
			}

			int clientHeight = this.ClientSize.Height;
			int height = 0;
			int current = this.TopIndex;
			// This stops on reaching index or once the client height is filled.
			while (current < this.ThemeItems().Count && (current < index && height < clientHeight))
			{
				height += this.GetItemHeight(current);
				current++;
			}

			if (current == index && height <= clientHeight)
				return;

			current = index;
			height = this.GetItemHeight(current);

			// A row as tall as the client area or taller simply becomes the top row.
			if (height >= clientHeight)
			{
				this.TopIndex = index;
				return;
			}

			current--;
			while (current >= 0 && height < clientHeight)
			{
				height += this.GetItemHeight(current);
				current--;
			}

			// Example: client height 50, rows of 15, index 5. The back walk sums rows 5, 4, 3 and
			// 2 to 60 and stops at current = 1. Because 60 > 50, TopIndex becomes 3, and rows 3 to
			// 5 (45) fit.
			this.TopIndex = (height <= clientHeight) ? current + 1 : current + 2;
		}

		protected override void OnMeasureItem(MeasureItemEventArgs e)
		{
			ThemeListHelper.HandleMeasureItem(this.ThemeItems(), this.Font, e);
			base.OnMeasureItem(e);
		}

		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			ThemeListHelper.HandleDrawItem(this.ThemeItems(), this.Font, e);
			base.OnDrawItem(e);
		}

		internal void RepopulateItems()
		{
			this.BeginUpdate();

			ThemeListHelper.PopulateThemeList(this.ThemeItems(), this.showDefaultTheme);

			this.EndUpdate();
		}

		internal bool GetShowDefaultTheme()
		{
			return this.showDefaultTheme;
		}
		internal void SetShowDefaultTheme(bool value)
		{
			if (this.showDefaultTheme == value)
				return;

			this.showDefaultTheme = value;

			this.RepopulateItems();
		}

		internal string GetSelectedTheme()
		{
			return ThemeListHelper.GetItemValue(this.ThemeItems(), this.SelectedIndex);
		}

		/// <summary>
		/// The list scrolls only when a match is found; otherwise the selection is cleared.
		/// </summary>
		internal void SetSelectedTheme(string themeName)
		{
			this.SelectedIndex = ThemeListHelper.FindItemIndex(this.ThemeItems(), themeName);

			if (this.SelectedIndex >= 0)
				this.ScrollIntoView(this.SelectedIndex);
		}

		internal ObjectCollection ThemeItems()
		{
			return this.Items;
		}
	}
}
