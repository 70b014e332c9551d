/*
 * How edit mode ends, passed to OnEditModeExit: changes saved or cancelled.
 */
namespace GrapeCity.QuaveRen.Design
{
    public enum ExitType
    {
        Save,
        Cancel
    }
}
