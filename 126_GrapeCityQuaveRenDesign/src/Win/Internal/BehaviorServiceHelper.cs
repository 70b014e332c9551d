/*
 * Removes a glyph from the first adorner of a BehaviorService that holds it, scanning adorners and
 * their glyph lists in order.
 */
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
	static class BehaviorServiceHelper
	{
		public static bool RemoveGlyph(this BehaviorService service, Glyph glyph)
		{
			foreach (Adorner adorner in service.Adorners)
			{
				for (int i = 0; i < adorner.Glyphs.Count; ++i)
				{
					Glyph g = adorner.Glyphs[i];
					if (g == glyph)
					{
						adorner.Glyphs.RemoveAt(i);
						// Returns right after the first removal, so any later copies of the glyph
						// stay in place.
						return true;
					}
				}
			}
			return false;
		}
	}
}
