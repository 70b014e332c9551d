/*
 * Three label visibility states: visible, hidden or auto.
 */
namespace GrapeCity.Documents.Excel
{
    public enum LabelVisibility
    {
        visible,
        hidden,
        auto
    }
}
