/*
 * Tells whether an attribute stems from a column, related entity or expression.
 */
namespace QuaveRen.Server.RestApi.DataContracts
{
	internal enum AttributeType
	{
		DatabaseColumn,
		RelatedEntity,
		Expression,
	}
}
