/*
 * Three-state result in which NotSupported is kept distinct from False.
 */
namespace GrapeCity.QuaveRen.Design
{
	internal enum HasLoginResult
	{
		NotSupported,
		True,
		False
	}
}
