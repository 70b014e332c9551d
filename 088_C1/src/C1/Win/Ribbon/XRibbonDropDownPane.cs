using System.Collections;
using C1.Framework;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// The content of a ribbon drop-down (menu, split button, gallery, combo box, application menu, backstage view, tab and
	/// group popups): the element that the drop-down form shows. The owning drop-down element creates it (CreatePane); each
	/// kind of pane says where its item lists are and how it takes the ribbon's style set.
	/// </summary>
	internal abstract class XRibbonDropDownPane : StackPanel
	{
		private XStyleSet _styleSet;

		internal XRibbonDropDownPane(XRibbonDropDownBase owner)
		{
			OwnerDropDown = owner;
		}

		/// <summary>
		/// The drop-down element that shows this pane.
		/// </summary>
		internal XRibbonDropDownBase OwnerDropDown { get; }

		/// <summary>
		/// Returns the elements of the given item list of the pane, or null where the pane has no such list.
		/// </summary>
		internal abstract ElementList GetItemList(ItemListType type);

		internal ElementList GetItems(ItemListType type)
		{
			return GetItemList(type);
		}

		/// <summary>
		/// The pane's elements as accessibility clients see them while the drop-down is open: by default the visible
		/// elements of its item lists, in the order items, right pane items, extra items.
		/// </summary>
		internal virtual ArrayList GetChildren()
		{
			ArrayList list = new ArrayList();
			RibbonHelpers.CollectVisibleElements(list, GetItemList(ItemListType.Items));
			RibbonHelpers.CollectVisibleElements(list, GetItemList(ItemListType.RightPaneItems));
			RibbonHelpers.CollectVisibleElements(list, GetItemList(ItemListType.ExtraItems));
			return list;
		}

		/// <summary>
		/// Applies the ribbon's style set to the pane and its parts.
		/// </summary>
		internal abstract void ApplyStyles(XStyleSet styleSet);

		/// <summary>
		/// Keeps the style set and applies it (the drop-down form calls this each time it opens).
		/// </summary>
		internal void UpdateStyleSet(XStyleSet styleSet)
		{
			_styleSet = styleSet;
			ApplyStyles(styleSet);
		}

		/// <summary>
		/// The pane's content or order changed (a part added or moved, an item shown or hidden): while the owner's
		/// drop-down is shown, it is laid out and placed again.
		/// </summary>
		internal void NotifyPaneChange()
		{
			RibbonDropDownForm form = OwnerDropDown.DropDownForm;
			if (form != null && form.Visible)
				form.PositionToItem();
		}

		/// <summary>
		/// Applies the last style set again, after the pane's content was rebuilt.
		/// </summary>
		internal void RefreshStyle()
		{
			if (_styleSet != null)
				ApplyStyles(_styleSet);
		}
	}
}
