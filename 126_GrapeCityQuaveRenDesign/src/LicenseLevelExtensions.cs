/*
 * Extension helpers that test whether a license level is Professional or Trial, and whether a
 * string is an expression.
 */
namespace GrapeCity.QuaveRen.Design
{
	using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

	internal static class LicenseLevelExtensions
	{
		internal static bool IsProfessionalOrTrial(this LicenseLevel licenseLevel)
		{
			return licenseLevel == LicenseLevel.Professional || licenseLevel == LicenseLevel.Trial;
		}

		internal static bool IsExpression(this string value)
		{
			// Leading whitespace is skipped, so "  =Sum(x)" counts as an expression; a null string
			// throws when TrimStart is called.
			return value.TrimStart().StartsWith("=");
		}
	}
}
