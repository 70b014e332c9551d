namespace QuaveRen.Server.RestApi.Handlers
{
	/// <summary>
	/// The embedded data sets' handler, as ApiBuilder registers it. No client or caller in the
	/// tree names its routes, so it declares none (see the README).
	/// </summary>
	internal class EmbededDataSetsApi
	{
	}
}
