/*
 * Helpers for element trees and data values. ReleaseElement walks an element tree depth-first,
 * clearing children and disposing styles, but leaves subtrees marked IPreservedElement to their
 * owners. ToAccessibleList turns an element list into its visible, accessible members for
 * accessibility holders such as the font list panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using C1.Framework.Accessibility;

internal static class DbNullHelper
{
	/// <summary>
	/// Returns true for a plain null reference and for the database null value (DBNull), so callers
	/// can treat both as "no value".
	/// </summary>
	internal static bool IsNullOrDBNull(object value)
	{
		if (value == null)
		{
			return true;
		}
		if (value is DBNull)
		{
			return true;
		}
		return false;
	}
}

internal static class ElementExtensions2
{
	/// <summary>
	/// Releases children bottom-up before clearing the list. A preserved child is not recursed
	/// into, but Clear still detaches it from this element.
	/// </summary>
	internal static void ReleaseElement(this C1.Framework.Element element)
	{
		if (element.HasChildren)
		{
			foreach (C1.Framework.Element item in element.Children)
			{
				// Preserved children manage their own release (the font list panel does so in
				// FinalizeUI), so they are skipped here.
				if (!(item is IPreservedElement))
				{
					ElementExtensions2.ReleaseElement(item);
				}
			}
			element.Children.Clear();
		}
		if (element.Style != null)
		{
			element.Style.Dispose();
		}
	}

	public static Padding ToPadding(this C1.Framework.Thickness thickness)
	{
		// Padding takes its sides in left, top, right, bottom order, the same order read from the
		// thickness.
		return new Padding(thickness.Left, thickness.Top, thickness.Right, thickness.Bottom);
	}
}

internal static class ElementListExtensions
{
	internal static List<IAccessibleElement> ToAccessibleList(this C1.Framework.ElementList list)
	{
		// Null and hidden elements are dropped before the type filter, so only visible items that
		// implement IAccessibleElement are returned, in list order.
		return list.Cast<C1.Framework.Element>().Where((C1.Framework.Element element) => element != null && element.Visible).OfType<IAccessibleElement>().ToList();
	}
}
