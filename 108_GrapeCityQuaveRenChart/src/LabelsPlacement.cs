/*
 * Public choice of label side, Left or Right, with the same zero and one values as the internal
 * LabelsPlacement.
 */
namespace GrapeCity.QuaveRen.Chart
{
    public enum LabelsPlacement
    {
        Left,
        Right
    }
}
