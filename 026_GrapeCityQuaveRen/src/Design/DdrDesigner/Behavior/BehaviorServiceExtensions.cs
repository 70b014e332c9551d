namespace GrapeCity.QuaveRen.Design.DdrDesigner.Behavior
{
	internal static class BehaviorServiceExtensions
	{
		/// <summary>
		/// Removes the first occurrence of the specified Glyph from the object's GlyphCollection.
		/// </summary>
		/// <param name="service"></param>
		/// <param name="glyph"></param>
		/// <returns>
		/// true if item is successfully removed; otherwise, false
		/// </returns>
		public static bool RemoveGlyph(this BehaviorService service, Glyph glyph)
		{
			foreach (Adorner adorner in service.Adorners)
				for (int index = 0; index < adorner.Glyphs.Count; index++)
					if (adorner.Glyphs[index] == glyph)
					{
						// Only the first match is removed; returning at once also stops the loop
						// before the removal shifts later indices.
						adorner.Glyphs.RemoveAt(index);
						return true;
					}
			// Also returned when the service has no adorners or none holds the glyph.
			return false;
		}
	}
}
