/*
 * A toolbar drop-down whose header button raises its own Click event, or just closes the drop-down
 * when it is open.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
namespace C1.WPF.SpreadSheet.Toolbar
{
    public class C1ToolbarSplitButton : C1ToolbarDropDown
    {
        public C1ToolbarSplitButton()
        {
            this.DefaultStyleKey = typeof(C1ToolbarSplitButton);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Either header part, plain or vertical, may be absent from the template; each one
            // found is wired to the same handler.
            var hb = GetTemplateChild("HeaderButton") as C1ToolbarButton;
            if (hb != null)
                hb.Click += ( s,  e) => OnClick();
            hb = GetTemplateChild("HeaderButtonV") as C1ToolbarButton;
            if (hb != null)
                hb.Click += (s, e) => OnClick();
        }

        public event RoutedEventHandler Click;
        void OnClick()
        {
            // While open, a header click only closes the drop-down and raises no Click.
            if (IsDropDownOpen)
                IsDropDownOpen = false;
            else if ( Click != null)
                Click( this, new RoutedEventArgs());
        }
    }
}
