/*
 * Extends the core tool window with a Reload operation and two events, LocateDataSource and
 * LocateCredentials.
 */
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.Utils;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI
{
    internal interface ICorePreview : ICoreToolWindow
    {
        void Reload();

        event LocateDataSourceEventHandler LocateDataSource;

        event LocateCredentialsEventHandler LocateCredentials;
    }
}
