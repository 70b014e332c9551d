/*
 * Routes keyboard focus between the FocusCatcher and ViewReportButton template parts. Focus that
 * lands on the catcher is passed on to the view button, and when the view button becomes disabled,
 * focus moves to the catcher. If either part is missing, no handler is attached.
 */
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows;

namespace GrapeCity.QuaveRen.Viewer.Wpf.View
{
    [DesignTimeVisible(false)]
    public class ParametersPanel : Control
    {
        public ParametersPanel()
        {
            DefaultStyleKey = typeof (ParametersPanel);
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
            focusCatcher.GotFocus += delegate
            {
                viewReportButton.Focus();
            };
            viewReportButton.IsEnabledChanged += delegate (object sender, DependencyPropertyChangedEventArgs args)
            {
                if (!(bool) args.NewValue)
                {
                    focusCatcher.Focus();
                }
            };

        }
    }
}
