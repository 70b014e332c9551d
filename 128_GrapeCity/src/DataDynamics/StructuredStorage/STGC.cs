/*
 * Commit options for structured storage; each value is a distinct bit, so options can be combined.
 */
namespace DataDynamics.StructuredStorage
{
	internal enum STGC
	{
		DEFAULT = 0x00000000,
		OVERWRITE = 0x00000001,
		ONLYIFCURRENT = 0x00000002,
		DANGEROUSLYCOMMITMERELYTODISKCACHE = 0x00000004,
		CONSOLIDATE = 0x00000008
	}
}
