/*
 * Declares an empty marker type that the behavior mouse handlers receive as an argument.
 */
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Behaviors
{
	internal class Glyph
	{
		public Glyph()
		{
		}
	}
}
