/*
 * Builds, measures and paints the theme rows shared by the theme combo box and the theme list box.
 * Each row is a ComboItem holding a display name and, on the first row of each group only, a group
 * header. PopulateThemeList fills the list. MeasureItemHeight gives header rows extra height, and
 * HandleDrawItem paints within those heights, so the two must stay in step. GetItemValue and
 * FindItemIndex convert between a row index and a theme name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;

namespace C1.Win.C1Themes.Design
{
	/// <summary>
	/// One row of the theme list; a non-empty GroupHeader makes the row taller and draws a header
	/// band above DisplayName.
	/// </summary>
	internal class ComboItem
	{
		public string GroupHeader; //header
		public string DisplayName; //item
		public ComboItem()
		{
		}
	}

	internal static class ThemeListHelper
	{
		const int ItemMargin = 1;
		const int Indent = 5;
		const int HeaderPadding = 2;

		/// <summary>
		/// Clears the list and rebuilds it: "(none)" first, "(default)" second only when
		/// showDefaultTheme is set, then the themes. Sorting by DesignTime puts false before true,
		/// then sorts by name. For example, B and C that are not design-time and A that is gives
		/// (none), B under the built-in header, C, then A under the user header.
		/// </summary>
		public static void PopulateThemeList(IList items, bool showDefaultTheme)
		{
			items.Clear();

			items.Add(new ComboItem() {DisplayName = "(none)"});

			if (showDefaultTheme)
				items.Add(new ComboItem() {DisplayName = "(default)"});

			// The sorted query is lazy, so it is fully enumerated by the foreach before the lock
			// on ThemesLock is released.
			lock (C1ThemeController.ThemesLock)
			{
				var themes = C1ThemeController.Themes.OrderBy(x2 => x2.DesignTime).ThenBy(x1 => x1.ThemeName3);
				bool firstBuiltin = true, firstUser = true;
				foreach (var theme in themes)
				{
					var item = new ComboItem() { DisplayName = theme.ThemeName3 };
					if (!theme.DesignTime)
					{
						if (firstBuiltin)
						{
							item.GroupHeader = DesignStrings.BuiltinThemes;
							firstBuiltin = false;
						}
					}
					else if (firstUser)
					{
						item.GroupHeader = DesignStrings.UserThemes;
						firstUser = false;
					}

					items.Add(item);
				}
			}
		}

		/// <summary>
		/// Header rows add font height plus HeaderPadding on each side. With a 13-pixel font, a
		/// plain row is 1+13+1 = 15 and a header row is 2+13+2 + 15 = 32.
		/// </summary>
		public static int MeasureItemHeight(ComboItem item, Font font)
		{
			int height = 0;
			if (!string.IsNullOrEmpty(item.GroupHeader))
			{
				height += HeaderPadding + font.Height + HeaderPadding;
			}
			height += ItemMargin + font.Height + ItemMargin;
			return height;
		}

		public static void HandleMeasureItem(IList items, Font font, MeasureItemEventArgs e)
		{
			int index = e.Index;
			var item = (ComboItem)items[index];
			e.ItemHeight = MeasureItemHeight(item, font);
		}

		/// <summary>
		/// Index -1, which means nothing is selected in the edit area, gets only the background and
		/// the focus rectangle.
		/// </summary>
		public static void HandleDrawItem(IList items, Font font, DrawItemEventArgs e)
		{
			var index = e.Index;
			var item = index == -1 ? null : (ComboItem)items[index];
			if (item == null)
			{
				e.DrawBackground();
				if ((e.State & DrawItemState.Focus) != 0)
				{
					ControlPaint.DrawFocusRectangle(e.Graphics, e.Bounds);
				}
				return;
			}
			
			var headerTextBounds = Rectangle.Empty;
			var headerBounds = new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width, 0);

			// The header band is drawn only in the drop-down list, not in the combo box edit area.
			// Its area is then clipped out so the DrawBackground call below cannot paint over it.
			if ((e.State & DrawItemState.ComboBoxEdit) == 0 && item != null && !string.IsNullOrEmpty(item.GroupHeader))
			{
				//draw header
				headerBounds.Height = HeaderPadding + HeaderPadding + font.Height;
				e.Graphics.FillRectangle(SystemBrushes.Control, headerBounds);
				headerTextBounds = Rectangle.Inflate(headerBounds, HeaderPadding, HeaderPadding);
				using (var boldFont = new Font(font, FontStyle.Bold))
				{
					TextRenderer.DrawText(e.Graphics, item.GroupHeader, boldFont, headerTextBounds, SystemColors.ControlText, TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter);
				}
				e.Graphics.ExcludeClip(headerBounds);
			}

			// The item area starts below the header and is the row height less the header height;
			// that header height is zero when no header was drawn.
			var itemBounds = new Rectangle()
			{
				X = e.Bounds.X,
				Y = headerBounds.Bottom,
				Width = e.Bounds.Width,
				Height = e.Bounds.Height - headerBounds.Height
			};
			
			// In the list, the text is indented, and the indent strip is clipped out so the
			// selection highlight does not fill it.
			if ((e.State & DrawItemState.ComboBoxEdit) == 0)
			{
				itemBounds.X += Indent;
				itemBounds.Width -= Indent;
				e.Graphics.ExcludeClip(new Rectangle(e.Bounds.X, headerBounds.Bottom, Indent, e.Bounds.Height - headerBounds.Height));
			}

			e.DrawBackground();

			//text
			TextRenderer.DrawText(e.Graphics, item.DisplayName, font, itemBounds,
				(e.State & DrawItemState.Selected) != 0 ? SystemColors.HighlightText : SystemColors.ControlText,
				TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter);

			if ((e.State & DrawItemState.Focus) != 0)
			{
				ControlPaint.DrawFocusRectangle(e.Graphics, itemBounds);
			}
		}

		/// <summary>
		/// Returns null for any out-of-range index, including -1 for no selection.
		/// </summary>
		public static string GetItemValue(IList items, int index)
		{
			if (index >= 0 && index < items.Count)
				return ((ComboItem)items[index]).DisplayName;
			return null;
		}

		/// <summary>
		/// Returns the first row whose name matches exactly and case-sensitively, or -1 when
		/// nothing matches or value is null or empty.
		/// </summary>
		public static int FindItemIndex(IList items, string value)
		{
			if (!string.IsNullOrEmpty(value))
			{
				for (int i = 0; i < items.Count; i++)
				{
					if (string.Compare(((ComboItem)items[i]).DisplayName, value) == 0)
					{
						return i;
					}
				}
			}
			return -1;
		}
	}
}
