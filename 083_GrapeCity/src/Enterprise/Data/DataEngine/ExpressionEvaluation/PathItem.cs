/*
 * Pairs a region flag with an index array; the constructor stores the caller's array reference.
 */
namespace GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation
{
	internal struct PathItem
	{
		internal bool IsRegion;
		internal int[] Indexes;

		internal PathItem(bool isRegion, int[] indexes)
		{
			IsRegion = isRegion;
			Indexes = indexes;
		}
	}
}
