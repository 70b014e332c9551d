/*
 * A two-value stage marker, Before or After, for drawing passes.
 */
namespace VelneNo.Editor
{
	internal enum DrawStage
	{
		Before, After
	}
}
