/*
 * Wraps a text item adapter as a document-model text item. The text is copied once at
 * construction, so later reads of Text do not go back to the adapter. Bounds are read through
 * GetBounds during the base constructor call.
 */
namespace GrapeCity.QuaveRen.Viewer.Win.Rdf
{
	using static GrapeCity.Viewer.Common.Model.DocumentModel;

	internal sealed class SearchableItem : TextItem
	{
		private readonly string _text;

		[System.Diagnostics.CodeAnalysis.SuppressMessage(
			"Microsoft.Design",
			"CA1062:Validate arguments of public methods",
			MessageId = "1",
			Justification = "No need.")]
		public SearchableItem(int itemIndex, ITextItemAdapter textItemAdapter)
			: base(itemIndex, GetBounds(textItemAdapter))
		{
			_text = textItemAdapter.Text;
		}

		/// <summary>
		/// Runs as the base constructor argument, so a null adapter throws ArgumentNullException
		/// before the constructor body reads its Text.
		/// </summary>
		private static GrapeCity.Viewer.Common.Rect GetBounds(ITextItemAdapter textItemAdapter)
		{
			if (textItemAdapter == null)
				throw new System.ArgumentNullException("textItemAdapter");

			return textItemAdapter.Bounds;
		}

		public override string Text
		{
			get { return _text; }
		}
	}
}
