/*
 * Names the target report kind; the section converter trims band heights only for Page.
 */
namespace GrapeCity.QuaveRen.Imports.Rpx
{
	public enum ReportType
	{
		Page = 0,
		Rdl = 1,
	}
}
