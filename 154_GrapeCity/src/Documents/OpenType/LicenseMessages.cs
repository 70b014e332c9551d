/*
 * Supplies the fixed text for an invalid licence key.
 */
namespace GrapeCity.Documents.OpenType
{
	internal static class LicenseMessages
	{
		public static string InvalidKeyMessage
		{
			get
			{
				return "Invalid license key";
			}
		}
	}
}
