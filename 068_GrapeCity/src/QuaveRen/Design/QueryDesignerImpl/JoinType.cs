/*
 * Lists the supported SQL join kinds: inner, left, right, full and cross.
 */
namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl
{
    internal enum JoinType
    {
        Inner,
        Left,
        Right,
        Full,
        Cross
    }
}
