/*
 * Three kinds of attribute source: database column, related entity or expression.
 */
namespace QuaveRen.Server.RestApi.DataContracts
{
    internal enum AttributeType
    {
        DatabaseColumn,
        RelatedEntity,
        Expression
    }
}
