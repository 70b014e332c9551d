using System.Threading.Tasks;

namespace Valtatia.PcsService.Common
{
	/// <summary>
	/// Provides access to the custom config service.
	/// </summary>
	public interface IPcsConfigService
	{
		/// <summary>
		/// Gets a config value.
		/// </summary>
		/// <param name="strConfigKey">The config key to query.</param>
		/// <param name="strConnectionString">The database connection string to use.</param>
		/// <returns>Returns the config value.</returns>
		Task<string> GetValue(string strConfigKey, string strConnectionString);
	}
}
