/*
 * Three document formats, Rpx, Rdf and Rdlx, numbered from 0.
 */
namespace GrapeCity.Viewer.Common
{
	public enum DocumentFormat
	{
		Rpx,
		Rdf,
		Rdlx
	}
}
