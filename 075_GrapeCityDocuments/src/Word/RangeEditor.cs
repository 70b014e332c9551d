namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Provides a base class for editors of Editable Ranges.
    /// </summary>
    public abstract class RangeEditor
    {
        /// <summary>
        /// Returns a copy of this RangeEditor instance.
        /// </summary>
        internal abstract RangeEditor Duplicate();

        /// <summary>
        /// The internal constructor keeps editor types limited to this assembly.
        /// </summary>
        internal RangeEditor()
        {
        }
    }
}
