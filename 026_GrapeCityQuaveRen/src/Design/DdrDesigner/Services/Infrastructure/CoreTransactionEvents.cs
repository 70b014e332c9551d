/*
 * Names for designer edit actions, and the handler delegates that receive the arguments when a
 * core transaction is opened or closed.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure
{
    internal enum ActionsName
    {
        Create,
        Delete,
        Edit,
        Set,
        Move,
        Size,
        Rename
    }

    internal delegate void CoreTransactionCloseEventHandler(object sender, CoreTransactionCloseEventArgs e);

    internal delegate void CoreTransactionOpenEventHandler(object sender, CoreTransactionOpenEventArgs e);
}
