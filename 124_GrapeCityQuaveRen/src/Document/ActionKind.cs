/*
 * Names three action kinds, None, Toggle and Sort, numbered 0 to 2.
 */
namespace GrapeCity.QuaveRen.Document
{
	internal enum ActionKind
	{
		None = 0,
		Toggle = 1,
		Sort = 2
	}
}
