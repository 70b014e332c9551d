/*
 * Declares a relation that reports whether it is a query, a table or a join.
 */
namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl
{
    internal interface IRelation
    {
        RelationType RelationType { get; }
    }
}
