using System.Windows;
using System.Windows.Controls;

namespace GrapeCity.QuaveRen.Framework.Implementation
{
	/// <summary>
	/// Class provides dependency properties for windows treeview control.
	/// </summary>
	public static class TreeViewHelper
	{
		/// <summary>
		/// Runs only on a value change, so setting the same entry again does not reselect it.
		/// </summary>
		static PropertyChangedCallback RecurseNodesDelegate = (o, args) => SelectItem(args.NewValue, o as ItemsControl);

		/// <summary>
		/// Backing property object for the SelectedItem dependency property.
		/// </summary>
		public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.RegisterAttached(
					"SelectedItem", typeof(object), typeof(TreeViewHelper), new PropertyMetadata(null, RecurseNodesDelegate));

		/// <summary>
		/// Sets the selected item for the specified tree view item.
		/// </summary>
		/// <param name="o"><see cref="DependencyObject"/> to set the selected item of.</param>
		/// <param name="propertyValue"><see cref="object"/> to set as the selected item.</param>
		public static void SetSelectedItem(DependencyObject o, object propertyValue)
		{
			o.SetValue(SelectedItemProperty, propertyValue);
		}

		/// <summary>
		/// Gets the selected item from the specified tree view.
		/// </summary>
		/// <param name="o"><see cref="DependencyObject"/> to get the selected item from.</param>
		/// <returns>The selected item from the specified tree view.</returns>
		public static object GetSelectedItem(DependencyObject o)
		{
			return o.GetValue(SelectedItemProperty);
		}

		static void SelectItem(object o, ItemsControl parent)
		{
			// Null arrives when the property is on a non-ItemsControl or a child's container is
			// not generated.
			if (parent == null)
			{
				return;
			}
			TreeViewItem childItem = parent.ItemContainerGenerator.ContainerFromItem(o) as TreeViewItem;

			if (childItem != null)
			{
				childItem.IsSelected = true;
				return;
			}
			// Only open branches are searched, since a collapsed item's children may have no
			// containers yet. The root control is always searched. An entry under a closed branch
			// stays unselected.
			bool recurse = !(parent is TreeViewItem) || ((TreeViewItem)parent).IsExpanded;
			if (recurse)
			{
				for (int i = 0; i < parent.Items.Count; i++)
				{
					SelectItem(o, parent.ItemContainerGenerator.ContainerFromIndex(i) as TreeViewItem);
				}
			}
		}
	}
}
