using System.Windows;
using System.Windows.Controls;
using GrapeCity.QuaveRen.Framework.Behaviors;
using System.Windows.Input;

namespace GrapeCity.QuaveRen.Framework.Implementation
{
	/// <summary>
	/// Represents a helper class to work with selected items.
	/// </summary>
	public static class TreeViewHelper
	{
		/// <summary>
		/// Identifies the SelectedItem dependency property.
		/// </summary>
		public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.RegisterAttached("SelectedItem", typeof(object), typeof(TreeViewHelper), new PropertyMetadata(null, (o, args) => SelectItem(args.NewValue, o as ItemsControl)));

		/// <summary>
		/// Sets value for the <see cref="SelectedItemProperty"/> dependency property on a specific <see cref="DependencyObject"/> object.
		/// </summary>
		/// <param name="o">An object to set a value.</param>
		/// <param name="propertyValue">Specific value.</param>
		public static void SetSelectedItem(DependencyObject o, object propertyValue)
		{
			o.SetValue(SelectedItemProperty, propertyValue);
		}

		/// <summary>
		/// Gets a value that indicates a selected item dependency property on a specific <see cref="DependencyObject"/> object.
		/// </summary>
		/// <param name="o">An object to get a value.</param>
		/// <returns>A value that indicates a selected item dependency property on a specific <see cref="DependencyObject"/> object.</returns>
		public static object GetSelectedItem(DependencyObject o)
		{
			return o.GetValue(SelectedItemProperty);
		}

		/// <summary>
		/// Selects the item only if its container has been generated. If no match is found, nothing
		/// changes.
		/// </summary>
		private static void SelectItem(object o, ItemsControl parent)
		{
			if(parent == null)
				return;
			// ContainerFromItem only finds direct children of this parent whose containers exist.
			var treeViewItem = parent.ItemContainerGenerator.ContainerFromItem(o) as TreeViewItem;
			if(treeViewItem != null)
			{
				treeViewItem.IsSelected = true;
				return;
			}
			// Descends only into the root and expanded items, because collapsed items have no
			// generated child containers.
			var recurse = !(parent is TreeViewItem) || ((TreeViewItem)parent).IsExpanded;
			if(recurse)
			{
				for(int i = 0; i < parent.Items.Count; i++)
					SelectItem(o, parent.ItemContainerGenerator.ContainerFromIndex(i) as TreeViewItem);
			}
		}
	}

	/// <summary>
	/// Represents a <see cref="TreeView"/> behavior for setting the selected value while moving the mouse over the items.
	/// </summary>
	public class MapTreeSelectedItem : Behavior<TreeView>
	{
		/// <summary>
		/// Attaches the current behavior to a specific <see cref="TreeView"/> control.
		/// </summary>
		/// <param name="host">An object to attach a behavior.</param>
		protected override void Attach(TreeView host)
		{
			// Derives a style from the existing one, if any, so its setters are kept.
			var styleTreeViewItem = host.ItemContainerStyle == null
				? new Style(typeof(TreeViewItem))
				: new Style(host.ItemContainerStyle.TargetType, host.ItemContainerStyle);
			styleTreeViewItem.Setters.Add(new EventSetter(UIElement.MouseLeftButtonUpEvent, new MouseButtonEventHandler(ItemOnMouseLeftButtonUp)));
			styleTreeViewItem.Setters.Add(new EventSetter(UIElement.KeyUpEvent, new KeyEventHandler(ItemOnKeyUp)));
			host.ItemContainerStyle = styleTreeViewItem;
		}

		/// <summary>
		/// Detaches the current behavior from a specific <see cref="TreeView"/> control.
		/// </summary>
		/// <param name="host">An object to detach a behavior.</param>
		protected override void Detach(TreeView host)
		{
			// Restoring BasedOn is only correct if ItemContainerStyle was not replaced after
			// Attach.
			host.ItemContainerStyle = host.ItemContainerStyle.BasedOn;
		}

		private void ItemOnMouseLeftButtonUp(object sender, MouseButtonEventArgs args)
		{
			var item = HostObject.SelectedItem;
			if(item == null)
				return;
			// Writing the attached property fires its change callback only when the value differs,
			// and that callback re-selects the item.
			HostObject.SetValue(TreeViewHelper.SelectedItemProperty, item);
		}

		private void ItemOnKeyUp(object sender, KeyEventArgs args)
		{
			// Only Up and Down are mirrored; other keys leave the attached value untouched.
			if(args.Key != Key.Up && args.Key != Key.Down)
				return;
			var item = HostObject.SelectedItem;
			if(item == null)
				return;
			HostObject.SetValue(TreeViewHelper.SelectedItemProperty, item);
		}
	}
}
