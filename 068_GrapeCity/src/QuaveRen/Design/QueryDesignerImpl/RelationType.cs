/*
 * Names the three kinds of relation: a query, a table or a join.
 */
namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl
{
    internal enum RelationType
    {
        Query,
        Table,
        Join
    }
}
