/*
 * Flags for structured-storage stat queries, with values matching the COM STATFLAG enumeration.
 */
namespace DataDynamics.StructuredStorage
{
	internal enum STATFLAG
	{
		DEFAULT = 0,
		NONAME = 1,
		NOOPEN = 2
	}
}
