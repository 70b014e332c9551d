/*
 * Lists the outcomes a license check can report, from no license to expired.
 */
namespace GrapeCity.Common
{
	internal enum ActivationState
	{
		NoLicense,
		InvalidLicense,
		ProductActivated,
		ProductExpired,
		TrialActivated,
		TrialExpired
	}
}
