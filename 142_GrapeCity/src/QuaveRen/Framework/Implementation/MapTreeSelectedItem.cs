/*
 * Keeps the TreeViewHelper.SelectedItem attached property of a TreeView in step with the tree's
 * own SelectedItem. On attach it wraps the item container style with event setters, so every
 * generated TreeViewItem reports mouse-up and key-up to this behavior, which then copies
 * SelectedItem into the attached property.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GrapeCity.QuaveRen.Framework.Behaviors;

namespace GrapeCity.QuaveRen.Framework.Implementation
{
    /// <summary>
    /// Делает возможным биндинг на свойство SelectedItem у <see cref="TreeView"/>.
    /// </summary>
    public class MapTreeSelectedItem : Behavior<TreeView>
    {
        /// <inheritdoc />
        protected override void Attach(TreeView host)
        {
            // Deriving from the existing container style keeps its setters; without one, a plain
            // TreeViewItem style is created, whose BasedOn is null.
            var containerStyle = host.ItemContainerStyle == null
                ? new Style(typeof(TreeViewItem))
                : new Style(host.ItemContainerStyle.TargetType, host.ItemContainerStyle);
            containerStyle.Setters.Add(new EventSetter(UIElement.MouseLeftButtonUpEvent, new MouseButtonEventHandler(ItemOnMouseLeftButtonUp)));
            containerStyle.Setters.Add(new EventSetter(UIElement.KeyUpEvent, new KeyEventHandler(ItemOnKeyUp)));
            host.ItemContainerStyle = containerStyle;
        }

        /// <inheritdoc />
        protected override void Detach(TreeView host)
        {
            // Puts back the wrapped style, or null when Attach created a fresh one.
            host.ItemContainerStyle = host.ItemContainerStyle.BasedOn;
        }

        void ItemOnMouseLeftButtonUp(object sender, MouseButtonEventArgs args)
        {
            var selectedItem = HostObject.SelectedItem;
            if (selectedItem == null) return;

            HostObject.SetValue(TreeViewHelper.SelectedItemProperty, selectedItem);
        }

        void ItemOnKeyUp(object sender, KeyEventArgs args)
        {
            // Only releases of the Up and Down arrows are mirrored; other keys leave the attached
            // property unchanged.
            if (args.Key != Key.Up && args.Key != Key.Down ) return;
            var selectedItem = HostObject.SelectedItem;
            if (selectedItem == null) return;

            HostObject.SetValue(TreeViewHelper.SelectedItemProperty, selectedItem);
        }
    }
}
