/*
 * Groups a hex-encoded public key and its matching public key token as string constants. The class
 * is sealed and has a private constructor, so it is never instantiated.
 */
namespace GrapeCity.QuaveRen.Diagnostics.ExceptionManagement
{
	/// <summary>
	/// Contains all internal framework constants.
	/// </summary>
	internal sealed class InternalConstants
	{
        internal const string PublicKey = "0024000004800000940000000602000000240000525341310004000001000100b3ce1107406ce74bb2d19d5a1208cba8f5de95ad4790bd1a9b8a3c5db8595c3640d7d476f48eed113b3db71ecc5992b8e6294ae6f6a2fe241f3e6656479c4632fb21416dfc7b7eec320b9ff2d7d3b171c31610c5e7bd5fe140fc9f130286743a208f771eb487e40e89f0d4b97e18856d5887d36fe9dae07baf303ea0f2195dd1";
        internal const string PublicKeyToken = "d557f2f30a260da2";

		private InternalConstants()
		{
		}
	}
}
