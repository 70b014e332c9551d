/*
 * Handler delegate and change kinds for designer action UI state: show, hide, refresh.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI
{
    public delegate void DesignerActionUIStateChangeEventHandler(object sender, DesignerActionUIStateChangeEventArgs e);

    public enum DesignerActionUIStateChangeType
    {
        Show,
        Hide,
        Refresh
    }
}
