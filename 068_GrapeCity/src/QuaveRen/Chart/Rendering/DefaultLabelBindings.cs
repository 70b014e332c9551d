/*
 * LabelBindings with nothing added: an empty Current and no lookup table.
 */
namespace GrapeCity.QuaveRen.Chart.Rendering
{
    internal class DefaultLabelBindings : LabelBindings
    {
        public DefaultLabelBindings ()
        {
        }
    }
}
