/*
 * Keeps keyboard focus near the view-report button through a hidden focus-catcher button in the
 * template. Focus that reaches the catcher is passed on to the view-report button. When that
 * button becomes disabled, focus is moved back to the catcher.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace GrapeCity.QuaveRen.EvdaVan.View
{
    /// <summary>
    /// The Parameters panel control.
    /// </summary>
    [DesignTimeVisible(false)]
    public class ParametersPanel : Control
    {
        /// <summary>
        /// Initializes a new instance of the <b>ParametersPanel</b> class.
        /// </summary>
        public ParametersPanel()
        {
            DefaultStyleKey = typeof (ParametersPanel);
        }

        /// <inheritdoc />
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Both named Buttons are needed; if either is missing, no handlers are attached.
            if (!(GetTemplateChild("FocusCatcher") is Button focusCatcher))
                return;
            if (!(GetTemplateChild("ViewReportButton") is Button viewReportButton))
                return;

            focusCatcher.GotFocus += (sender, args) =>
            {
                // While the view-report button is disabled this Focus call fails, so focus stays
                // on the catcher.
                viewReportButton.Focus();
            };

            viewReportButton.IsEnabledChanged += (sender, args) =>
            {
                // Only the change to disabled moves focus; becoming enabled again leaves focus
                // where it is.
                if (!(bool) args.NewValue)
                    focusCatcher.Focus();
            };
        }
    }
}
