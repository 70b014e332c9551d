/*
 * Declares an empty picture type that CharFormat references through its pict field.
 */
namespace DataDynamics.EvviRio
{
	class WPPicture
	{
	}
}
