/*
 * Offers ModelChanged, an event of the parameterless System.Action type.
 */
namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.SharpExpress
{
    internal interface INotifyModelChanged
    {
        event System.Action ModelChanged;
    }
}
