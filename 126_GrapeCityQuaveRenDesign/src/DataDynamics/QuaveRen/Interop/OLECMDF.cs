/*
 * Command status bits, each a power of two, so values can be combined with OR.
 */
namespace DataDynamics.QuaveRen.Interop
{
	internal enum OLECMDF
	{
		OLECMDF_DEFHIDEONCTXTMENU = 32,
		OLECMDF_ENABLED = 2,
		OLECMDF_INVISIBLE = 16,
		OLECMDF_LATCHED = 4,
		OLECMDF_NINCHED = 8,
		OLECMDF_SUPPORTED = 1
	}
}
