namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gdi.Annotations
{
    /// <summary>
    /// The page scale of the annotation renderers: the dots per inch of the reference graphics,
    /// so it is the same on every drawing surface.
    /// </summary>
    internal static class AnnotationDefaults
    {
        /// <summary>
        /// The horizontal page scale, in dots per inch.
        /// </summary>
        public static float bcam => GrapeCity.QuaveRen.Document.Section.Globals.DotsPerInchX;

        /// <summary>
        /// The vertical page scale, in dots per inch.
        /// </summary>
        public static float bcan => GrapeCity.QuaveRen.Document.Section.Globals.DotsPerInchY;
    }
}
