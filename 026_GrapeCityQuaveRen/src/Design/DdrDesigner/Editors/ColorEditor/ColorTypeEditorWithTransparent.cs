namespace GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor
{
	/// <summary>
    /// This class supports transparent color parameter
	/// </summary>
	public class ColorTypeEditorWithTransparent : ColorTypeEditor
	{
		/// <summary>
		/// Passes true as supportsTransparent, which the base hands to the color drop-down.
		/// </summary>
		public ColorTypeEditorWithTransparent()
			: base(true)
		{
		}
	}
}
