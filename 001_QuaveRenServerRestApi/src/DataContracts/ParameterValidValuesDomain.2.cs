/*
 * Where valid parameter values come from: any value, the database, a list.
 */
namespace QuaveRen.Server.RestApi.DataContracts
{
	internal enum ParameterValidValuesDomain
	{
		AnyValue,
		FromTheDatabase,
		FromAList
	}
}
