/*
 * Static helpers for the ribbon's element tree and item model. They build corner specifications,
 * collect visible or focusable elements, hit-test the cursor, spread dirty flags, and walk parent
 * chains for enabled or hot state. They also remove items and groups from the Quick Access
 * Toolbar, search nested item collections by name, and derive mnemonic and QAT key-tip strings. A
 * drop shadow is drawn from a border path traced from a style's corners. The static constructor
 * sets up the shared lock object and element list before any member runs.
 */
#nullable disable
#pragma warning disable 169
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;
using C1.Framework;
namespace C1.Win.Ribbon
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal static class RibbonUtil
	{
		internal static object syncRoot;
		internal static ElementList sharedElements;
		internal static C1RibbonForm ribbonForm;
		internal static bool globalFlag;
		private static Version assemblyVersion;
		/// <summary>
		/// Runs once before any member is used, so syncRoot and sharedElements are never null for
		/// callers; ribbonForm and globalFlag keep their defaults of null and false.
		/// </summary>
		static RibbonUtil()
		{
			syncRoot = new object();
			sharedElements = new ElementList(null);
			assemblyVersion = System.Reflection.Assembly.GetExecutingAssembly ().GetName ().Version;
		}
		internal static void TraceValue(int value)
		{
		}
		internal static void TraceEnter(int value)
		{
		}
		internal static void TraceLeave(int value)
		{
		}
		/// <summary>
		/// LeftCorners sets the first and third Corners values and RightCorners the second and
		/// fourth, so a radius of 4 gives (4, 0, 4, 0) and (0, 4, 0, 4).
		/// </summary>
		internal static Corners LeftCorners(int radius)
		{
			return new Corners(radius, 0, radius, 0);
		}
		internal static Corners RightCorners(int radius)
		{
			return new Corners(0, radius, 0, radius);
		}
		internal static Corners RightCorners(int topRadius, int bottomRadius)
		{
			return new Corners(0, topRadius, 0, bottomRadius);
		}
		internal static Corners TopCorners(int radius)
		{
			return new Corners(radius, radius, 0, 0);
		}
		internal static Corners BottomCorners(int radius)
		{
			return new Corners(0, 0, radius, radius);
		}
		/// <summary>
		/// Prefers Name, falls back to TextLabel, and always appends the runtime type name; a
		/// RibbonButton named "save" gives "save [RibbonButton]", one with neither name nor label
		/// gives "[RibbonButton]", and a null item gives an empty string.
		/// </summary>
		internal static string GetItemDescription(IRibbonItem item)
		{
			string text = string.Empty;
			if (item != null)
			{
				string text2 = item.Name;
				if (string.IsNullOrEmpty(text2))
				{
					text2 = item.TextLabel;
				}
				if (string.IsNullOrEmpty(text2))
				{
					text = string.Format("[{0}]", item.GetType().Name);
				}
				else
				{
					text = string.Format("{0} [{1}]", text2, item.GetType().Name);
				}
			}
			return text;
		}
		/// <summary>
		/// Flattens the tree depth-first into list in child order. az4 and bnm elements are not
		/// added themselves; only their children are searched. as4 elements are skipped. Other
		/// ribbon elements count when Visible or ge_ is set.
		/// </summary>
		internal static void CollectVisibleElements(System.Collections.ArrayList list, ElementList elements)
		{
			if (elements != null)
			{
				foreach (Element element in elements)
				{
					XRibbonElement xRibbonElement = element as XRibbonElement;
					if (xRibbonElement != null)
					{
						if (xRibbonElement is az4 || xRibbonElement is bnm)
						{
							CollectVisibleElements(list, xRibbonElement.Children);
						}
						else if (!(xRibbonElement is as4) && (xRibbonElement.Visible || xRibbonElement.ge_))
						{
							list.Add(xRibbonElement);
						}
					}
					else if (element is XRibbonGroup && element.Visible)
					{
						list.Add(element);
					}
				}
			}
		}
		/// <summary>
		/// The scroll panel is looked up from the owner of each list, so every recursive call works
		/// with the panel that encloses that child list.
		/// </summary>
		internal static void CollectFocusableElements(System.Collections.Generic.List<df> list, ElementList elements)
		{
			if (elements != null)
			{
				ScrollablePanel scrollablePanel = null;
				Rectangle rectangle = Rectangle.Empty;
				if (elements.Owner != null)
				{
					scrollablePanel = (ScrollablePanel)elements.Owner.GetParentOfType(typeof(ScrollablePanel));
					if (scrollablePanel != null)
					{
						rectangle = scrollablePanel.ContentBounds;
					}
				}
				foreach (Element element in elements)
				{
					df focusable = element as df;
					if (focusable != null && element.Visible)
					{
						if (scrollablePanel != null)
						{
							Rectangle bounds = element.GetBounds(scrollablePanel);
							// Drops elements showing less than 12 pixels inside the panel's
							// content; with content from 0 to 100, an element whose top is 90
							// gives 102 > 100 and is skipped, while a top of 88 gives exactly 100
							// and is kept.
							if (bounds.Top + 12 > rectangle.Bottom || bounds.Bottom - 12 < rectangle.Top)
							{
								continue;
							}
						}
						list.Add(focusable);
					}
					else if (element is az4 || element is bnm)
					{
						CollectFocusableElements(list, element.Children);
					}
				}
			}
		}
		/// <summary>
		/// Returns false when the host is not a live XView, when the element is hidden or disabled,
		/// when dr.w rejects the handle, or when the owning form is hidden; a control with no form
		/// still counts.
		/// </summary>
		internal static bool IsMouseOver(Element element)
		{
			bool result = false;
			XView xView = element.HostControl as XView;
			if (xView != null && !xView.IsDisposed && element.IsVisible && element.IsEnabled && dr.w(xView.Handle))
			{
				Form form = xView.FindForm();
				if (form == null || form.Visible)
				{
					Point point = Cursor.Position;
					// The cursor is in screen coordinates and must be mapped into the view's
					// client space before it is compared with the element bounds.
					point = xView.PointToClient(point);
					Rectangle bounds = xView.GetBounds(element);
					// Right-to-left-aware margins are taken off, so the cursor over the margin
					// area does not count as over the element.
					bounds = element.RenderStyle.MarginsRtl.Deflate(bounds);
					result = bounds.Contains(point);
				}
			}
			return result;
		}
		internal static void MarkDirty(Element element)
		{
			// Climbing stops at the first parent that is already dirty, on the rule that a dirty
			// element's ancestors are dirty too; this keeps repeated calls on siblings from
			// walking the whole chain.
			for (Element parent = element.Parent; parent != null && !parent.IsDirty; parent = parent.Parent)
			{
				parent.SetFlags(Element.ElementFlags.Dirty, true);
			}
			element.SetFlags(Element.ElementFlags.Dirty, true);
			if (element.HasChildren)
			{
				foreach (object obj in element.Children)
				{
					MarkDirty((Element)obj);
				}
			}
			// A drop-down's fz_ element is outside its Children, so it gets its own recursive pass
			// to be marked too.
			if (element is XRibbonDropDownBase)
			{
				MarkDirty(((XRibbonDropDownBase)element).fz_);
			}
		}
		/// <summary>
		/// Returns the nearest enabled ancestor, or null if there is none. A disabled ancestor
		/// flagged Isolated ends the search with null, while an enabled isolated ancestor is still
		/// returned.
		/// </summary>
		internal static Element GetEnabledParent(Element element)
		{
			Element parent = element.Parent;
			while (parent != null && !parent.IsEnabled)
			{
				if (parent.GetFlags(Element.ElementFlags.Isolated))
				{
					return null;
				}
				parent = parent.Parent;
			}
			return parent;
		}
		/// <summary>
		/// True when some ancestor is both enabled and hot before the climb reaches an isolated
		/// ancestor that fails that test.
		/// </summary>
		internal static bool HasHotParent(Element element)
		{
			Element parent = element.Parent;
			while (parent != null && (!parent.IsEnabled || !parent.IsHot))
			{
				if (parent.GetFlags(Element.ElementFlags.Isolated))
				{
					return false;
				}
				parent = parent.Parent;
			}
			return parent != null;
		}
		/// <summary>
		/// Needs the element itself enabled and visible and every control from the host up to the
		/// top level enabled and visible; an element with no host control gives false.
		/// </summary>
		internal static bool IsAccessible(XRibbonElement element)
		{
			bool result = false;
			if (element.IsEnabled && element.IsVisible)
			{
				Control control = element.HostControl;
				if (control != null)
				{
					result = true;
					while (control != null)
					{
						if (!control.Enabled || !control.Visible)
						{
							result = false;
							break;
						}
						control = control.Parent;
					}
				}
			}
			return result;
		}
		/// <summary>
		/// Returns <see cref="Font"/> of control or window this object belongs to. 
		/// </summary>
		public static Font GetFont(IRibbonItem item)
		{
			// The search starts from the item's owner, not the item, and takes the first
			// RibbonControl2 or C1StatusBar with a font; a null item or a chain without one gives
			// the system message-box font.
			while (item != null)
			{
				item = item.Owner;
				RibbonControl2 c1Ribbon = item as RibbonControl2;
				if (c1Ribbon != null && c1Ribbon.Font != null)
				{
					return c1Ribbon.Font;
				}
				C1StatusBar c1StatusBar = item as C1StatusBar;
				if (c1StatusBar != null && c1StatusBar.Font != null)
				{
					return c1StatusBar.Font;
				}
			}
			return SystemFonts.MessageBoxFont;
		}
		/// <summary>
		/// Tries Regular, then Italic, then Bold, and returns null when the family supports none of
		/// them, so callers must check the result; any returned Font is new and the caller must
		/// dispose it.
		/// </summary>
		internal static Font CreateFont(FontFamily family, float size)
		{
			if (family.IsStyleAvailable(FontStyle.Regular))
			{
				return new Font(family, size, FontStyle.Regular);
			}
			if (family.IsStyleAvailable(FontStyle.Italic))
			{
				return new Font(family, size, FontStyle.Italic);
			}
			if (family.IsStyleAvailable(FontStyle.Bold))
			{
				return new Font(family, size, FontStyle.Bold);
			}
			return null;
		}
		/// <summary>
		/// Removes an RibbonContextualTabGroup instance from QAT (Quick Access Toolbar).
		/// </summary>
		/// <param name="qat">The <see cref="RibbonQat"/> to remove the instance from.</param>
		/// <param name="tabGroup">The instance to remove.</param>
		public static void RemoveFromQat(RibbonQat qat, RibbonContextualTabGroup tabGroup)
		{
			foreach (RibbonTab tab in tabGroup.Tabs)
			{
				RemoveFromQat(qat, tab);
			}
		}
		/// <summary>
		/// Removes an RibbonTab instance from QAT (Quick Access Toolbar).
		/// </summary>
		/// <param name="qat">The <see cref="RibbonQat"/> to remove the instance from.</param>
		/// <param name="tab">The instance to remove.</param>
		public static void RemoveFromQat(RibbonQat qat, RibbonTab tab)
		{
			// Each group is removed through the group collection's own method instead of being
			// handled here.
			RibbonGroupCollection groups = tab.Groups;
			foreach (RibbonGroup group in groups)
			{
				groups.RemoveGroupFromQat(group);
			}
		}
		internal static void RemoveGroupFromQat(RibbonQat qat, RibbonGroup group)
		{
			// Nested items are cleared first, then the group's own entry is removed from both the
			// toolbar Items and the overflow MenuItems lists; in each list the found entry is
			// detached, removed, then disposed.
			RibbonItemCollection items = group.Items;
			foreach (RibbonItem item in items)
			{
				items.RemoveItemFromQat(item);
			}
			RibbonQatItemCollection items2 = qat.Items;
			int num = items2.IndexOf(group);
			if (num >= 0)
			{
				RibbonItem ribbonItem = items2[num];
				ribbonItem.Detach();
				items2.RemoveAt(num);
				ribbonItem.Dispose();
			}
			items2 = qat.MenuItems;
			num = items2.IndexOf(group);
			if (num >= 0)
			{
				RibbonItem ribbonItem2 = items2[num];
				ribbonItem2.Detach();
				items2.RemoveAt(num);
				ribbonItem2.Dispose();
			}
		}
		/// <summary>
		/// Children in the Items, RightPaneItems and ExtraItems lists are removed first; each list
		/// may be null and is then skipped.
		/// </summary>
		internal static void RemoveItemFromQat(RibbonQat qat, RibbonItem ribbonItemToRemove)
		{
			RibbonItemCollectionBase items = ribbonItemToRemove.GetItems(ItemListType.Items);
			if (items != null)
			{
				foreach (RibbonItem item in items)
				{
					items.RemoveItemFromQat(item);
				}
			}
			items = ribbonItemToRemove.GetItems(ItemListType.RightPaneItems);
			if (items != null)
			{
				foreach (RibbonItem item2 in items)
				{
					items.RemoveItemFromQat(item2);
				}
			}
			items = ribbonItemToRemove.GetItems(ItemListType.ExtraItems);
			if (items != null)
			{
				foreach (RibbonItem item3 in items)
				{
					items.RemoveItemFromQat(item3);
				}
			}
			RibbonQatItemCollection items2 = qat.Items;
			int num = items2.IndexOf(ribbonItemToRemove);
			if (num >= 0)
			{
				RibbonItem ribbonItem = items2[num];
				ribbonItem.Detach();
				items2.RemoveAt(num);
				ribbonItem.Dispose();
			}
			items2 = qat.MenuItems;
			num = items2.IndexOf(ribbonItemToRemove);
			if (num >= 0)
			{
				RibbonItem ribbonItem2 = items2[num];
				ribbonItem2.Detach();
				items2.RemoveAt(num);
				ribbonItem2.Dispose();
			}
		}
		/// <summary>
		/// Checks all direct items before any nested ones, so a match at a shallow level wins over
		/// a deeper one. Sublists are searched in the order Items, RightPaneItems, ExtraItems. The
		/// match is case-sensitive, name must not be null, and found is left unchanged when false
		/// is returned.
		/// </summary>
		internal static bool FindItemByName(string name, RibbonItemCollectionBase items, ref System.ComponentModel.Component found)
		{
			ArrayList innerList = items.GetInnerList();
			for (int i = 0; i < innerList.Count; i++)
			{
				if (name.Equals(((RibbonItem)innerList[i]).Name))
				{
					found = (System.ComponentModel.Component)innerList[i];
					return true;
				}
			}
			for (int j = 0; j < innerList.Count; j++)
			{
				IRibbonItem ribbonItem = (IRibbonItem)innerList[j];
				items = ribbonItem.GetItems(ItemListType.Items);
				if (items != null && FindItemByName(name, items, ref found))
				{
					return true;
				}
				items = ribbonItem.GetItems(ItemListType.RightPaneItems);
				if (items != null && FindItemByName(name, items, ref found))
				{
					return true;
				}
				items = ribbonItem.GetItems(ItemListType.ExtraItems);
				if (items != null && FindItemByName(name, items, ref found))
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Collects the character after each single '&amp;', uppercased in the current culture, and
		/// skips "&amp;&amp;" as an escaped ampersand. "&amp;File &amp;&amp; &amp;Edit" gives "FE",
		/// and a trailing '&amp;' ends the loop.
		/// </summary>
		internal static string GetMnemonics(string value)
		{
			string text = string.Empty;
			if (value != null)
			{
				int i = 0;
				int length = value.Length;
				while (i < length)
				{
					i = value.IndexOf('&', i) + 1;
					if (i <= 0 || i >= length)
					{
						break;
					}
					if (value[i] != '&')
					{
						text += value.Substring(i, 1).ToUpper(System.Globalization.CultureInfo.CurrentCulture);
					}
					// Steps past the captured character, or past the second '&' of a pair, so that
					// character is never taken as a new prefix.
					i++;
				}
			}
			return text;
		}
		/// <summary>
		/// The position is 1 plus the count of visible df entries before the item in the toolbar's
		/// Items. The item's owner must be a RibbonQat, or the cast fails.
		/// </summary>
		internal static string GetQatKeyTip(IRibbonItem item)
		{
			int num = 1;
			RibbonQatItemCollection items = ((RibbonQat)item.Owner).Items;
			for (int i = 0; i < items.Count; i++)
			{
				RibbonItem ribbonItem = items[i];
				if (ribbonItem == item)
				{
					break;
				}
				XRibbonElement xRibbonElement = ribbonItem.XRibbonElement;
				if (xRibbonElement is df && xRibbonElement.Visible)
				{
					num++;
				}
			}
			string result;
			// 1 to 9 give "1" to "9"; 10 to 18 count down as "09" to "01" (12 gives "07"); 19 to
			// 44 give "0A" to "0Z" (20 gives "0B"); anything higher gives no key tip.
			if (num <= 9)
			{
				result = num.ToString();
			}
			else if (num <= 18)
			{
				result = (19 - num).ToString("00");
			}
			else if (num <= 44)
			{
				char c = '0';
				char c2 = (char)(65 + num - 19);
				result = c.ToString() + c2;
			}
			else
			{
				result = string.Empty;
			}
			return result;
		}
		internal static bool IsControlEnabledAndVisible(object value)
		{
			Control control = value as Control;
			return control != null && IsEnabledAndVisible(control);
		}
		/// <summary>
		/// Recurses up the parent chain, so one disabled or hidden ancestor makes the whole result
		/// false.
		/// </summary>
		internal static bool IsEnabledAndVisible(Control control)
		{
			return control.Enabled && control.Visible && (control.Parent == null || IsEnabledAndVisible(control.Parent));
		}
		/// <summary>
		/// Lazy depth-first iterator, where a hidden or disabled element cuts off its whole
		/// subtree. An element's own match is yielded before its children's. The same
		/// IMnemonicElement can be yielded more than once when several matching content elements
		/// sit under it.
		/// </summary>
		internal static System.Collections.Generic.IEnumerable<IMnemonicElement> FindMnemonicElements(Element element, char mnemonicChar)
		{
			if (element.IsVisible && element.IsEnabled)
			{
				ContentElement contentElement = element as ContentElement;
				if (contentElement != null && contentElement.RenderStyle.HotkeyPrefix != HotkeyPrefix.None)
				{
					string text = contentElement.GetValue() as string;
					if (text != null && Control.IsMnemonic(mnemonicChar, text))
					{
						IMnemonicElement mnemonicElement = contentElement.GetParentOfType(typeof(IMnemonicElement)) as IMnemonicElement;
						if (mnemonicElement != null)
						{
							yield return mnemonicElement;
						}
					}
				}
				if (element.HasChildren)
				{
					foreach (Element child in element.Children)
					{
						foreach (IMnemonicElement childMnemonic in RibbonUtil.FindMnemonicElements(child, mnemonicChar))
						{
							yield return childMnemonic;
						}
					}
				}
			}
			yield break;
		}
		/// <summary>
		/// Draws four bands shifted 1 to 4 pixels down, with alpha 140 - 30i (110, 80, 50, 20),
		/// replacing the alpha of color. Each band has the unshifted outline cut out, so only the
		/// part below the shape shows.
		/// </summary>
		internal static void DrawShadow(Style style, Graphics graphics, Rectangle bounds, Color color)
		{
			using (GraphicsPath innerPath = RibbonUtil.CreateBorderPath(style, bounds))
			{
				for (int i = 1; i <= 4; i++)
				{
					Rectangle rect = bounds;
					rect.Offset(0, i);
					using (GraphicsPath graphicsPath = RibbonUtil.CreateBorderPath(style, rect))
					{
						using (Region region = new Region(graphicsPath))
						{
							using (Brush brush = new SolidBrush(Color.FromArgb(140 - 30 * i, color)))
							{
								region.Exclude(innerPath);
								graphics.FillRegion(brush, region);
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Uses a plain rectangle when the style has no corner radii; the caller owns the returned
		/// path and must dispose it.
		/// </summary>
		private static GraphicsPath CreateBorderPath(Style style, Rectangle bounds)
		{
			GraphicsPath graphicsPath = new GraphicsPath();
			if (!style.Corners.IsEmpty)
			{
				RibbonUtil.AddRoundedRectangle(style, graphicsPath, bounds, Thickness.Empty);
			}
			else
			{
				graphicsPath.AddRectangle(bounds);
			}
			return graphicsPath;
		}
		/// <summary>
		/// In right-to-left styles the left and right radii are swapped before the corner
		/// rectangles are built. The path goes clockwise from the top edge: top-right arc from 270
		/// degrees, right edge, bottom-right arc, bottom edge, bottom-left arc, left edge, and
		/// top-left arc.
		/// </summary>
		private static void AddRoundedRectangle(Style style, GraphicsPath path, Rectangle bounds, Thickness thickness)
		{
			Corners corners = style.Corners;
			if (style.RightToLeft)
			{
				corners = corners.SwapLeftRight();
			}
			Rectangle rect = RibbonUtil.GetCornerRect(bounds, corners.LeftTop - thickness.Left, corners.LeftTop - thickness.Top);
			Rectangle rect2 = RibbonUtil.GetCornerRect(bounds, corners.RightTop - thickness.Right, corners.RightTop - thickness.Top);
			Rectangle rect3 = RibbonUtil.GetCornerRect(bounds, corners.LeftBottom - thickness.Left, corners.LeftBottom - thickness.Bottom);
			Rectangle rect4 = RibbonUtil.GetCornerRect(bounds, corners.RightBottom - thickness.Right, corners.RightBottom - thickness.Bottom);
			// The corner rectangles all start at the top-left of bounds, so the right and bottom
			// ones are moved flush against the right and bottom edges.
			rect2.X = bounds.Right - rect2.Width;
			rect4.X = bounds.Right - rect4.Width;
			rect3.Y = bounds.Bottom - rect3.Height;
			rect4.Y = bounds.Bottom - rect4.Height;
			path.AddLine(rect.X + rect.Width / 2, rect.Y, rect2.X + rect2.Width / 2, rect2.Y);
			// An arc is skipped when its rectangle is too small, leaving a square corner. The
			// right and bottom arcs are drawn one pixel narrower or shorter so they stay inside
			// bounds.
			if (rect2.Width > 1 && rect2.Height > 0)
			{
				path.AddArc(rect2.X, rect2.Y, rect2.Width - 1, rect2.Height, 270f, 90f);
			}
			path.AddLine(rect2.Right, rect2.Y + rect2.Height / 2, rect4.Right, rect4.Bottom - rect4.Height / 2);
			if (rect4.Width > 1 && rect4.Height > 1)
			{
				path.AddArc(rect4.X, rect4.Y, rect4.Width - 1, rect4.Height - 1, 0f, 90f);
			}
			path.AddLine(rect4.Right - rect4.Width / 2, rect4.Bottom, rect3.X + rect3.Width / 2, rect3.Bottom);
			if (rect3.Width > 0 && rect3.Height > 1)
			{
				path.AddArc(rect3.X, rect3.Y, rect3.Width, rect3.Height - 1, 90f, 90f);
			}
			path.AddLine(rect3.X, rect3.Bottom - rect3.Height / 2, rect.X, rect.Y + rect.Height / 2);
			if (rect.Width > 0 && rect.Height > 0)
			{
				path.AddArc(rect.X, rect.Y, rect.Width, rect.Height, 180f, 90f);
			}
		}
		/// <summary>
		/// The size is twice the radius, capped at half the bounds and floored at zero, while the
		/// position stays at the bounds' top-left; for 40x20 bounds and radius 6 the result is 12
		/// wide and 10 high.
		/// </summary>
		private static Rectangle GetCornerRect(Rectangle bounds, int radiusX, int radiusY)
		{
			bounds.Width = Math.Max(0, Math.Min(bounds.Width / 2, 2 * radiusX));
			bounds.Height = Math.Max(0, Math.Min(bounds.Height / 2, 2 * radiusY));
			return bounds;
		}
	}
}
#pragma warning restore 169
