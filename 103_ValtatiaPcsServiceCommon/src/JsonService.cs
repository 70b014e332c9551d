using System.Text.Json;

namespace Valtatia.PcsService.Common
{
	/// <summary>
	/// JSON checks for API answers.
	/// </summary>
	public class JsonService : IJsonService
	{
		public bool IsValid(string json)
		{
			if (string.IsNullOrWhiteSpace(json))
				return false;
			try
			{
				using (JsonDocument.Parse(json))
					return true;
			}
			catch (JsonException)
			{
				return false;
			}
		}
	}
}
