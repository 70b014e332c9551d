/*
 * Wraps an IUIService so that code expecting an IWindowsFormsEditorService can show modal dialogs
 * through it. ShowDialog forwards to the wrapped service.
 */
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace GrapeCity.QuaveRen.Design.Tools
{
    internal static class IUIServiceExtensions
    {
        private class WfeServiceAdapter : IWindowsFormsEditorService
        {
            private readonly IUIService _uiService;

            public WfeServiceAdapter(IUIService uiService)
            {
                _uiService = uiService;
            }

            /// <summary>
            /// The drop-down members return at once and show nothing, so only dialog-based editors
            /// work through this adapter.
            /// </summary>
            public void CloseDropDown()
            {
                return;
            }

            public void DropDownControl(Control control)
            {
                return;
            }

            public DialogResult ShowDialog(Form dialog)
            {
                return _uiService.ShowDialog(dialog);
            }
        }

        public static IWindowsFormsEditorService ToWindowsFormsEditorService(this IUIService uiService)
        {
            return new WfeServiceAdapter(uiService);
        }
    }
}
