/*
 * A component tool window that is initialized with a service provider, exposes its control and
 * handles accelerator key messages passed by reference.
 */
using System.ComponentModel;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.Utils;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI
{
    internal interface ICoreToolWindow : IComponent, IContextSelector
    {
        void Initialize(System.IServiceProvider serviceProvider);

        Control Control { get; }

        bool TranslateAccelerators(ref Message message);
    }
}
