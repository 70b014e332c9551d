/*
 * Two-way orientation, Near or Far, for indentation.
 */
namespace VelneNo.Editor
{
	internal enum IndentOrientation
	{
		Near,
		Far
	}
}
