/*
 * Undo entry kinds, with Empty at zero, then Insert, Delete, Replace and Overrite.
 */
namespace GrapeCity.Win.Views.Documents
{
    internal enum UndoActionType
    {
        Empty,
        Insert,
        Delete,
        Replace,
        Overrite,
    }
}
