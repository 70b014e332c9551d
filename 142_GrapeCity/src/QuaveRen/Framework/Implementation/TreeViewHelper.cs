using System;
using System.Windows;
using System.Windows.Controls;
using GrapeCity.QuaveRen.Framework.Behaviors;

namespace GrapeCity.QuaveRen.Framework.Implementation
{
    /// <summary>
    /// Defines attached properties for <see cref="TreeView"/>
    /// </summary>
    public static class TreeViewHelper
    {
        /// <summary>
        /// Identifies the SelectedItem XAML attached property.
        /// </summary>
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.RegisterAttached("SelectedItem", typeof(object), typeof(TreeViewHelper), new PropertyMetadata(null, (o, args) =>
        {
            // Runs each time the bound value changes, whether it changes from the view model or
            // from the tree.
            SelectItem(args.NewValue, o as ItemsControl);
        }));

        /// <summary>
        /// Способ установки свойства зависимости <see cref="TreeViewHelper.SelectedItemProperty"/>.
        /// </summary>
        /// <param name="o">Dependency object, which contains selected item property</param>
        public static void SetSelectedItem(DependencyObject o, Object propertyValue)
        {
            o.SetValue(SelectedItemProperty, propertyValue);
        }

        /// <summary>
        /// Способ получения свойства зависимости <see cref="TreeViewHelper.SelectedItemProperty"/>.
        /// </summary>
        public static object GetSelectedItem(DependencyObject o)
        {
            return o.GetValue(SelectedItemProperty);
        }


        static void SelectItem(Object o, ItemsControl parent)
        {
            if (parent == null)
                return;
            
            // The item is found directly only when it is a direct child of parent.
            var treeViewItem = parent.ItemContainerGenerator.ContainerFromItem(o) as TreeViewItem;
            if (treeViewItem != null)
            {
                treeViewItem.IsSelected = true;
                return;
            }

            var i = parent as TreeViewItem;
            // Only the root and expanded items are searched, because collapsed items have no
            // generated child containers; an item under a collapsed node is not selected.
            if (i == null || i.IsExpanded)
            {
                for (int parentIndex = 0; parentIndex < parent.Items.Count; parentIndex++)
                    SelectItem(o, parent.ItemContainerGenerator.ContainerFromIndex(parentIndex) as TreeViewItem);
            }
        }
    }
}
