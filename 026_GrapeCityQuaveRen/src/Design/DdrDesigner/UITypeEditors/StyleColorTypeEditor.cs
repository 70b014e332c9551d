using GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.UITypeEditors
{
	/// <summary>
	/// The colour editor of the style colour properties (written from their callers): the colour drop-down
	/// whose list, as the style colour converter offers it, has no transparent entry.
	/// </summary>
	internal class StyleColorTypeEditor : ColorTypeEditor
	{
		public StyleColorTypeEditor()
			: this(false)
		{
		}

		protected StyleColorTypeEditor(bool supportsTransparent)
			: base(supportsTransparent)
		{
		}
	}

	/// <summary>
	/// The style colour editor whose list holds the transparent entry (the background colours).
	/// </summary>
	internal sealed class StyleColorTypeEditorWithTransparent : StyleColorTypeEditor
	{
		public StyleColorTypeEditorWithTransparent()
			: base(true)
		{
		}
	}

	/// <summary>
	/// The style colour editor of the border colour property (the style designer's BorderColor): the same
	/// drop-down without the transparent entry; the colour it picks becomes the border's default colour.
	/// </summary>
	internal sealed class StyleBorderColorTypeEditor : StyleColorTypeEditor
	{
	}
}
