/*
 * Internal UserControl whose template must contain a GridSizeEditor named
 * MultipageSelectorControl. OnApplyTemplate throws when that part is missing and otherwise
 * subscribes to the grid's Selected event.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Viewer.Wpf.View
{
    [DesignTimeVisible(false)]
    internal class MultipageSelectorButton : UserControl
    {
        #region ButtonStyleKey Dependency Property
        public static readonly DependencyProperty ButtonStyleKeyProperty =
            DependencyProperty.Register("ButtonStyleKey", typeof (Style), typeof (MultipageSelectorButton),
                                        new PropertyMetadata(null));

        public Style ButtonStyleKey
        {
            get { return (Style) GetValue(ButtonStyleKeyProperty); }
            set { SetValue(ButtonStyleKeyProperty, value); }
        }
        #endregion

        public MultipageSelectorButton()
        {
            DefaultStyleKey = typeof(MultipageSelectorButton);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            var gridSizeEditor = GetTemplateChild("MultipageSelectorControl") as GridSizeEditor;
            // Unlike the other controls here, a missing part is an error rather than a silent
            // return, so any template for this control has to supply the grid under exactly that
            // name.
            if (gridSizeEditor == null)
            {
                throw new System.Exception("GridSizeEditor control not found");
            }

            gridSizeEditor.Selected += (sender, args) =>
                                           {
                                               var viewModel = DataContext as ToolbarViewModel;
                                           };
        }
    }
}
