/*
 * Defines one shared float constant, 0.00001, for table code.
 */
namespace DataDynamics.EvviRio
{
	class TableConstant
	{
		public const float FLOATERROR = 0.00001f;
	}
}
