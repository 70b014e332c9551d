namespace Valtatia.PcsService.Common
{
	/// <summary>
	/// Provides access to the JSON service.
	/// </summary>
	public interface IJsonService
	{
		/// <summary>
		/// Determines if a string is valid JSON.
		/// </summary>
		/// <param name="json">The JSON string.</param>
		/// <returns>Returns true when the string is valid JSON.</returns>
		bool IsValid(string json);
	}
}
