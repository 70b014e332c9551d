/*
 * An empty, stateless glyph type passed to behavior mouse handlers.
 */
namespace GrapeCity.QuaveRen.Design.ArDesigner.Behaviors
{
	internal class Glyph
	{
		public Glyph()
        {
        }
	}
}
