/*
 * Keeps keyboard focus on the view button. A FocusCatcher button passes any focus it receives on
 * to ViewReportButton. When ViewReportButton becomes disabled, focus moves to FocusCatcher. If
 * either template part is missing, nothing is wired.
 */
using System.Windows;
using System.Windows.Controls;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Viewer.Wpf.View
{
    [System.ComponentModel.DesignTimeVisible(false)]
    public class ParametersPanel : Control
    {
        public ParametersPanel()
        {
            DefaultStyleKey = typeof(ParametersPanel);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            var focusCatcher = GetTemplateChild("FocusCatcher") as Button;
            if (focusCatcher == null)
            {
                return;
            }
            var viewReportButton = GetTemplateChild("ViewReportButton") as Button;
            if (viewReportButton == null)
            {
                return;
            }
            focusCatcher.GotFocus += (sender, args) =>
            {
                viewReportButton.Focus();
            };

            // Only the change to disabled acts; focus then goes to FocusCatcher.
            viewReportButton.IsEnabledChanged += (sender, args) =>
                {
                    if (!(bool)args.NewValue)
                    {
                        focusCatcher.Focus();
                    }
                };
        }
    }
}
