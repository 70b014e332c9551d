/*
 * Static helpers for the ribbon and status bar UI: they walk element and control trees to gather
 * visible elements and items, test hover, enabled and hot state, and spread dirty flags. They also
 * derive access keys and quick access toolbar key tips from labels and item order. They detach and
 * dispose the toolbar and menu entries of groups and items, and find items by name. Shadow drawing
 * runs DrawShadow, then CreatePath, then AddRoundRectangle, then GetCornerRect, building one path
 * shape per offset layer.
 */
#nullable disable

using System.Windows.Forms;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using System.Globalization;
using C1.Framework;
using C1.Win.Ribbon;
using System;

[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
internal static class RibbonHelpers
{
	internal static object SyncRoot = new object();
	internal static ElementList RootElements = new ElementList(null);
	internal static RibbonForm ElementStyleCache;
	internal static bool IsInitialized;
	/// <summary>
	/// Read once, at type initialization, from the running assembly's version.
	/// </summary>
	private static Version scriptVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;

	internal static void ResetIndent(int value)
	{
	}

	internal static void ResetPadding(int value)
	{
	}

	internal static void ResetMargin(int value)
	{
	}

	internal static Corners UniformHorizontalCorners(int radius)
	{
		return new Corners(radius, 0, radius, 0);
	}

	internal static Corners UniformVerticalCorners(int radius)
	{
		return new Corners(0, radius, 0, radius);
	}

	internal static Corners VerticalCorners(int radius, int bottom)
	{
		return new Corners(0, radius, 0, bottom);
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
	/// Prefers Name, falls back to TextLabel, and always appends the runtime type name: Name
	/// "btnSave" on a RibbonButton gives "btnSave [RibbonButton]", and with no text it gives
	/// "[RibbonButton]". A null item yields an empty string.
	/// </summary>
	internal static string GetItemDisplayName(IRibbonItem item)
	{
		string toolTip = string.Empty;

		if (item != null)
		{
			string text = item.Name;

			if (string.IsNullOrEmpty(text))
				text = item.TextLabel;

			if (string.IsNullOrEmpty(text))
				toolTip = string.Format("[{0}]", item.GetType().Name);
			else
				toolTip = string.Format("{0} [{1}]", text, item.GetType().Name);
		}

		return toolTip;
	}

	/// <summary>
	/// Flattens toolbars and collapsible groups into their children, so the list holds only leaf
	/// elements. Separators are never added. Elements hidden by a collapse are kept even when not
	/// Visible. Elements that are not ribbon elements are added only if they are visible ribbon
	/// groups.
	/// </summary>
	internal static void CollectVisibleElements(ArrayList list, ElementList children)
	{
		if (children != null)
		{
			foreach (Element element in children)
			{
				XRibbonElement ribbonElem = element as XRibbonElement;

				if (ribbonElem != null)
				{
					if (ribbonElem is ToolBarElement || ribbonElem is CollapsibleGroupElement)
					{
						CollectVisibleElements(list, ribbonElem.Children);
					}
					else if (!(ribbonElem is RibbonSeparator2) && (ribbonElem.Visible || ribbonElem.HiddenByCollapse))
					{
						list.Add(ribbonElem);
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
	/// Gathers visible popup locators and recurses into toolbars and collapsible groups. The
	/// scrollable panel is looked up once from the owner of the list, and every locator is tested
	/// against its content bounds.
	/// </summary>
	internal static void CollectVisibleItems(List<IPopupLocator> list, ElementList children)
	{
		if (children != null)
		{
			ScrollablePanel scrollablePanel = null;
			Rectangle scrollablePanelBounds = Rectangle.Empty;

			if (children.Owner != null)
			{
				scrollablePanel = (ScrollablePanel)children.Owner.GetParentOfType(typeof(ScrollablePanel));

				if (scrollablePanel != null)
					scrollablePanelBounds = scrollablePanel.ContentBounds;
			}

			foreach (Element element in children)
			{
				IPopupLocator locator = element as IPopupLocator;

				if (locator != null && element.Visible)
				{
					// if the item is not in the visible part of the scrollable panel, skip it
					if (scrollablePanel != null)
					{
						Rectangle childBounds = element.GetBounds(scrollablePanel);

						// An item counts as visible only if at least 12 pixels of it lie inside
						// the panel; with content Top 0 and Bottom 100, a child whose Top is 90
						// gives 102 > 100 and is skipped.
						if (childBounds.Top + 12 > scrollablePanelBounds.Bottom || childBounds.Bottom - 12 < scrollablePanelBounds.Top)
							continue;
					}

					list.Add(locator);
				}
				else if (element is ToolBarElement || element is CollapsibleGroupElement)
				{
					CollectVisibleItems(list, element.Children);
				}
			}
		}
	}

	/// <summary>
	/// True only when the host view is alive, the element is visible and enabled, the view's window
	/// or a child is under the mouse, and the form is visible or absent. The screen cursor is then
	/// mapped to client coordinates and tested against the element bounds minus its right-to-left
	/// aware margins.
	/// </summary>
	internal static bool IsMouseOver(Element element)
	{
		bool flag = false;
		XView view = element.HostControl as XView;

		if (view != null && view.IsDisposed == false && element.IsVisible && element.IsEnabled 
				&& DisplayHelpers.IsWindowOrChildUnderMouse(view.Handle))
		{
			Form form = view.FindForm();

			if (form == null || form.Visible)
			{
				Point mousePos = Cursor.Position;
				mousePos = view.PointToClient(mousePos);
				Rectangle bounds = view.GetBounds(element);
				bounds = element.RenderStyle.MarginsRtl.Deflate(bounds);
				flag = bounds.Contains(mousePos);
			}
		}

		return flag;
	}

	/// <summary>
	/// The upward walk stops at the first ancestor that is already dirty, so repeated calls on
	/// siblings do not rewalk the whole chain. The element itself and its whole subtree are then
	/// flagged.
	/// </summary>
	internal static void MarkDirty(Element element)
	{
		// Mark as dirty all ancestors
		Element parent = element.Parent;

		while (parent != null && !parent.IsDirty)
		{
			parent.SetFlags(Element.ElementFlags.Dirty, true);
			parent = parent.Parent;
		}

		// Mark element as dirty
		element.SetFlags(Element.ElementFlags.Dirty, true);

		// Mark all children as dirty
		if (element.HasChildren)
		{
			foreach (Element child in element.Children)
			{
				MarkDirty(child);
			}
		}

		// A drop-down pane is not among the children, so it is flagged separately.
		if (element is XRibbonDropDownBase)
			MarkDirty(((XRibbonDropDownBase)element).DropDownPane);
	}

	/// <summary>
	/// Returns the nearest enabled ancestor, or null if there is none or if a disabled Isolated
	/// ancestor is reached first. An enabled ancestor is returned even when it is Isolated.
	/// </summary>
	internal static Element GetEnabledParent(Element element)
	{
		Element parent = element.Parent;

		while (parent != null && !parent.IsEnabled)
		{
			if (parent.GetFlags(Element.ElementFlags.Isolated))
				return null;

			parent = parent.Parent;
		}

		return parent;
	}

	/// <summary>
	/// True if some ancestor is both enabled and hot before the walk hits a non-qualifying Isolated
	/// ancestor or runs out of parents.
	/// </summary>
	internal static bool HasHotParent(Element element)
	{
		Element parent = element.Parent;

		while (parent != null && (!parent.IsEnabled || !parent.IsHot))
		{
			if (parent.GetFlags(Element.ElementFlags.Isolated))
				return false;

			parent = parent.Parent;
		}

		return parent != null;
	}

	/// <summary>
	/// Returns false for an element with no host control, even when it is itself enabled and
	/// visible. Otherwise every control from the host up to the top must be both enabled and
	/// visible.
	/// </summary>
	internal static bool IsEffectivelyEnabled(XRibbonElement element)
	{
		bool isHostedVisibleEnabled = false;

		if (element.IsEnabled && element.IsVisible)
		{
			// Check if all ancestors are visible and enabled (if control is hosted)
			Control control = element.HostControl;

			if (control != null)
			{
				isHostedVisibleEnabled = true;

				while (control != null)
				{
					if (!control.Enabled || !control.Visible)
					{
						isHostedVisibleEnabled = false;
						break;
					}

					control = control.Parent;
				}
			}
		}
		return isHostedVisibleEnabled;
	}

	/// <summary>
	/// The search starts at the item's owner, not at the item, and climbs owners until a ribbon or
	/// status bar with a font is found. If none is found it falls back to the system message box
	/// font.
	/// </summary>
	public static Font GetFont(IRibbonItem item)
	{
		while (item != null)
		{
			item = item.Owner;

			RibbonControl2 ribbon = item as RibbonControl2;
			if (ribbon != null)
			{
				if (ribbon.Font != null)
					return ribbon.Font;
			}

			StatusBarControl statusBar = item as StatusBarControl;
			if (statusBar != null)
			{
				if (statusBar.Font != null)
					return statusBar.Font;
			}
		}

		return SystemFonts.MessageBoxFont;
	}

	/// <summary>
	/// Tries Regular, then Italic, then Bold, and returns null if the family offers none of them. A
	/// returned font is new and belongs to the caller.
	/// </summary>
	internal static Font CreateFontWithAvailableStyle(FontFamily ff, float emSize)
	{
		if (ff.IsStyleAvailable(FontStyle.Regular))
			return new Font(ff, emSize, FontStyle.Regular);

		if (ff.IsStyleAvailable(FontStyle.Italic))
			return new Font(ff, emSize, FontStyle.Italic);

		if (ff.IsStyleAvailable(FontStyle.Bold))
			return new Font(ff, emSize, FontStyle.Bold);

		return null;
	}

	public static void RemoveFromQat(RibbonQat2 qat, ContextualTabGroup tabGroup)
	{
		foreach (RibbonTabItem tab in tabGroup.Tabs)
		{
			RemoveFromQat(qat, tab);
		}
	}

	public static void RemoveFromQat(RibbonQat2 qat, RibbonTabItem tab)
	{
		var groups = tab.Groups;
		foreach (RibbonGroup2 group in groups)
		{
			groups.RemoveGroupFromQat(group);
		}
	}

	/// <summary>
	/// Each child item is first taken off the toolbar through the group's own collection. Then any
	/// entries matching the group in the toolbar list and in the menu list are detached, removed
	/// and disposed in that order.
	/// </summary>
	internal static void RemoveGroupFromQatAndMenu(RibbonQat2 owner, RibbonGroup2 group)
	{
		RibbonItemCollection2 items = group.Items;

		foreach (RibbonItem2 item in items)
		{
			items.RemoveItemFromQat(item);
		}

		// Remove from toolbar items
		RibbonItemList parentCollection = owner.Items;
		int index = parentCollection.IndexOf(group);

		if (index >= 0)
		{
			RibbonItem2 parentItem = parentCollection[index];
			parentItem.Detach();
			parentCollection.RemoveAt(index);
			parentItem.Dispose();
		}

		// Remove from menu items
		parentCollection = owner.MenuItems;
		index = parentCollection.IndexOf(group);

		if (index >= 0)
		{
			RibbonItem2 parentItem = parentCollection[index];
			parentItem.Detach();
			parentCollection.RemoveAt(index);
			parentItem.Dispose();
		}
	}

	/// <summary>
	/// Same scheme as for groups, but child items come from all three item lists (main, right pane
	/// and extra), and any of these lists may be absent.
	/// </summary>
	internal static void RemoveItemFromQatAndMenu(RibbonQat2 owner, RibbonItem2 item)
	{
		RibbonItemCollectionBase itemsList = item.GetItems(ItemListType.Items);

		if (itemsList != null)
		{
			foreach (RibbonItem2 subItem in itemsList)
			{
				itemsList.RemoveItemFromQat(subItem);
			}
		}

		itemsList = item.GetItems(ItemListType.RightPaneItems);

		if (itemsList != null)
		{
			foreach (RibbonItem2 subItem in itemsList)
			{
				itemsList.RemoveItemFromQat(subItem);
			}
		}

		itemsList = item.GetItems(ItemListType.ExtraItems);

		if (itemsList != null)
		{
			foreach (RibbonItem2 subItem in itemsList)
			{
				itemsList.RemoveItemFromQat(subItem);
			}
		}

		// Remove from toolbar items
		RibbonItemList parentCollection = owner.Items;
		int index = parentCollection.IndexOf(item);

		if (index >= 0)
		{
			RibbonItem2 parentItem = parentCollection[index];
			parentItem.Detach();
			parentCollection.RemoveAt(index);
			parentItem.Dispose();
		}

		// Remove from menu items
		parentCollection = owner.MenuItems;
		index = parentCollection.IndexOf(item);

		if (index >= 0)
		{
			RibbonItem2 parentItem = parentCollection[index];
			parentItem.Detach();
			parentCollection.RemoveAt(index);
			parentItem.Dispose();
		}
	}

	/// <summary>
	/// Searches one level completely for an exact, case-sensitive name match before descending, so
	/// a shallower match wins over a deeper one. The ref argument is written only on success. The
	/// name must not be null.
	/// </summary>
	internal static bool FindItemByName(string name, RibbonItemCollectionBase items, ref System.ComponentModel.Component component)
	{
		// Search for exact match
		ArrayList innerList = items.GetInnerList();

		for (int i = 0; i < innerList.Count; i++)
		{
			if (name.Equals(((RibbonItem2)innerList[i]).Name))
			{
				component = (System.ComponentModel.Component)innerList[i];
				return true;
			}
		}

		// Search children
		for (int i = 0; i < innerList.Count; i++)
		{
			IRibbonItem item = (IRibbonItem)innerList[i];
			items = item.GetItems(ItemListType.Items);

			if (items != null && FindItemByName(name, items, ref component))
				return true;

			items = item.GetItems(ItemListType.RightPaneItems);

			if (items != null && FindItemByName(name, items, ref component))
				return true;

			items = item.GetItems(ItemListType.ExtraItems);

			if (items != null && FindItemByName(name, items, ref component))
				return true;
		}

		// Not found
		return false;
	}

	/// <summary>
	/// Collects the uppercased character after each single ampersand, while a doubled ampersand is
	/// skipped as a literal. For "&amp;File", n becomes 1 and 'F' is added, and the next search
	/// finds nothing, giving "F". "A&amp;&amp;B" yields "", and a trailing '&amp;' is ignored.
	/// </summary>
	internal static string GetAccessKeys(string labelText)
	{
		string accessKeys = string.Empty;

		if (labelText != null)
		{
			int length = labelText.Length;
			for (int n = 0; n < length; n++)
			{
				// The loop's own n++ then steps past the character just read, so "&&" is consumed
				// as a pair.
				n = labelText.IndexOf('&', n) + 1;
				if (n <= 0 || n >= length)
					break;

				if (labelText[n] != '&')
					accessKeys += labelText.Substring(n, 1).ToUpper(CultureInfo.CurrentCulture);
			}
		}

		return accessKeys;
	}

	/// <summary>
	/// The item's owner must be the quick access toolbar, because of the cast. The index is one
	/// plus the number of visible popup-locator items placed before the item.
	/// </summary>
	internal static string GetItemKeyTip(IRibbonItem item)
	{
		// Generate auto access key
		int index = 1;
		RibbonItemList items = ((RibbonQat2)item.Owner).Items;
		string text;

		for (int i = 0; i < items.Count; i++)
		{
			RibbonItem2 currItem = items[i];

			if (currItem == item)
				break;

			XRibbonElement xitem = currItem.XRibbonElement;

			if (xitem is IPopupLocator && xitem.Visible)
				index++;
		}

		// 1 to 9 give "1" to "9". 10 to 18 count down as "09" to "01" (index 10 gives 19 - 10 = 9,
		// shown as "09"). 19 to 44 give "0A" to "0Z". Larger indexes get no key tip.
		if (index <= 9)
			text = index.ToString();
		else if (index <= 18)
			text = (19 - index).ToString("00");
		else if (index <= 44)
			text = "0" + (char)('A' + index - 19);
		else
			text = string.Empty;

		return text;
	}

	internal static bool IsVisibleControl(object obj)
	{
		Control control = obj as Control;
		return control != null && IsControlVisibleInHierarchy(control);
	}

	/// <summary>
	/// A control counts only if it and every ancestor up to the top are both enabled and visible.
	/// </summary>
	internal static bool IsControlVisibleInHierarchy(Control control)
	{
		if (!control.Enabled || !control.Visible)
			return false;

		return control.Parent == null || IsControlVisibleInHierarchy(control.Parent);
	}

	/// <summary>
	/// A lazy iterator that prunes any invisible or disabled subtree. For each content element
	/// whose text contains the mnemonic and whose style shows hotkey prefixes, it yields the
	/// nearest mnemonic-capable ancestor. Several content elements under one ancestor yield that
	/// ancestor more than once.
	/// </summary>
	internal static IEnumerable<IMnemonicElement> FindMnemonicElements(Element element, char mnemonicChar)
	{
		if (element.IsVisible && element.IsEnabled)
		{
			ContentElement ce = element as ContentElement;
			if (ce != null && ce.RenderStyle.HotkeyPrefix != System.Drawing.Text.HotkeyPrefix.None)
			{
				string text = ce.GetValue() as string;
				if (text != null && Control.IsMnemonic(mnemonicChar, text))
				{
					IMnemonicElement parent = ce.GetParentOfType(typeof(IMnemonicElement)) as IMnemonicElement;
					if (parent != null)
						yield return parent;
				}
			}

			if (element.HasChildren)
			{
				foreach (Element child in element.Children)
				{
					foreach (IMnemonicElement mnemElement in FindMnemonicElements(child, mnemonicChar))
					{
						yield return mnemElement;
					}
				}
			}
		}
	}

	internal static void DrawShadow(Style style, Graphics dc, Rectangle bounds, Color backColor)
	{
		// Method does not consider paddings.
		using (GraphicsPath path = CreatePath(style, bounds))
		{
			// Four layers are drawn, each shifted 1 to 4 pixels down, with alpha 140 - 30 * i,
			// which gives 110, 80, 50 and 20. Excluding the unshifted shape keeps each layer to
			// the band that shows below it.
			for (int i = 1; i <= 4; i++)
			{
				Rectangle r = bounds;
				r.Offset(0, i);

				using (GraphicsPath shadowPath = CreatePath(style, r))
				{
					using (Region shadow = new Region(shadowPath))
					{
						using (Brush b = new SolidBrush(Color.FromArgb(140 - 30 * i, backColor)))
						{
							shadow.Exclude(path);
							dc.FillRegion(b, shadow);
						}
					}
				}
			}
		}
	}

	private static GraphicsPath CreatePath(Style style, Rectangle rect)
	{
		GraphicsPath path = new GraphicsPath();

		if (!style.Corners.IsEmpty)
			AddRoundRectangle(style, path, rect, Thickness.Empty);	// Do not exclude paddings (use empty thickness)
		else
			path.AddRectangle(rect);

		return path;
	}

	/// <summary>
	/// Corners are mirrored for right-to-left styles. The four corner boxes are placed at the
	/// rectangle's corners, and the outline is traced clockwise from the top edge. Each straight
	/// line joins onto the previous arc, and an arc whose box is too small is left out.
	/// </summary>
	private static void AddRoundRectangle(Style style, GraphicsPath path, Rectangle rect, Thickness padding)
	{
		Corners corners = style.Corners;
		if (style.RightToLeft)
			corners = corners.SwapLeftRight();

		Rectangle arcRectLT = GetCornerRect(rect, corners.LeftTop - padding.Left, corners.LeftTop - padding.Top);
		Rectangle arcRectRT = GetCornerRect(rect, corners.RightTop - padding.Right, corners.RightTop - padding.Top);
		Rectangle arcRectLB = GetCornerRect(rect, corners.LeftBottom - padding.Left, corners.LeftBottom - padding.Bottom);
		Rectangle arcRectRB = GetCornerRect(rect, corners.RightBottom - padding.Right, corners.RightBottom - padding.Bottom);

		// GetCornerRect keeps the parent's origin, so the right-hand and bottom corner boxes are
		// moved to the right and bottom edges here.
		arcRectRT.X = rect.Right - arcRectRT.Width;
		arcRectRB.X = rect.Right - arcRectRB.Width;
		arcRectLB.Y = rect.Bottom - arcRectLB.Height;
		arcRectRB.Y = rect.Bottom - arcRectRB.Height;

		Point ptLeftTop = new Point(arcRectLT.X + arcRectLT.Width / 2, arcRectLT.Y);
		Point ptRightTop = new Point(arcRectRT.X + arcRectRT.Width / 2, arcRectRT.Y);
		Point ptRightBottomTop = new Point(arcRectRT.Right, arcRectRT.Y + arcRectRT.Height / 2);
		Point ptRightBottomBottom = new Point(arcRectRB.Right, arcRectRB.Bottom - arcRectRB.Height / 2);
		Point ptLeftBottomRight = new Point(arcRectRB.Right - arcRectRB.Width / 2, arcRectRB.Bottom);
		Point ptLeftBottomLeft = new Point(arcRectLB.X + arcRectLB.Width / 2, arcRectLB.Bottom);
		Point ptLeftTopBottom = new Point(arcRectLB.X, arcRectLB.Bottom - arcRectLB.Height / 2);
		Point ptLeftTopTop = new Point(arcRectLT.X, arcRectLT.Y + arcRectLT.Height / 2);

		path.AddLine(ptLeftTop, ptRightTop);
		if (arcRectRT.Width > 1 && arcRectRT.Height > 0) // fails if width<=1 or height<=0
			path.AddArc(arcRectRT.X, arcRectRT.Y, arcRectRT.Width - 1, arcRectRT.Height, 270, 90);
		path.AddLine(ptRightBottomTop, ptRightBottomBottom);
		if (arcRectRB.Width > 1 && arcRectRB.Height > 1) // fails if width<=1 or height<=1
			path.AddArc(arcRectRB.X, arcRectRB.Y, arcRectRB.Width - 1, arcRectRB.Height - 1, 0, 90);
		path.AddLine(ptLeftBottomRight, ptLeftBottomLeft);
		if (arcRectLB.Width > 0 && arcRectLB.Height > 1) // fails if width<=0 or height<=1
			path.AddArc(arcRectLB.X, arcRectLB.Y, arcRectLB.Width, arcRectLB.Height - 1, 90, 90);
		path.AddLine(ptLeftTopBottom, ptLeftTopTop);
		if (arcRectLT.Width > 0 && arcRectLT.Height > 0) // fails if width<=0 or height<=0
			path.AddArc(arcRectLT.X, arcRectLT.Y, arcRectLT.Width, arcRectLT.Height, 180, 90);
	}

	/// <summary>
	/// The box side is twice the radius, because an arc's box spans its diameter, and is clamped to
	/// half the parent size and at least zero. A 40x20 rectangle with radius 6 gets a 12x10 box.
	/// </summary>
	private static Rectangle GetCornerRect(Rectangle parentRect, int width, int height)
	{
		parentRect.Width = Math.Max(0, Math.Min(parentRect.Width / 2, 2 * width));
		parentRect.Height = Math.Max(0, Math.Min(parentRect.Height / 2, 2 * height));
		return parentRect;
	}
}
