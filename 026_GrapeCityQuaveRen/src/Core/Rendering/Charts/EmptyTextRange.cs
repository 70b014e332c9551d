/*
 * Stands in for a text range with no text. It keeps the owner and size of the range it replaces
 * and reports fixed values: start 0, end -1, empty text, no offset, single line and scale 1.
 */
namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	using GrapeCity.QuaveRen.Extensibility.Layout;
	using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

	sealed class EmptyTextRange : ITextContentRange
	{
		#region Constructors

		public EmptyTextRange(IReportItem item, int width, int height)
		{
			Owner = item;
			Width = width;
			Height = height;
		}

		#endregion

		#region Properties

		public IReportItem Owner { get; private set; }

		public int StartPosition { get { return 0; } }

		/// <summary>
		/// -1 is the same end value that Split gives its trailing part.
		/// </summary>
		public int EndPosition { get { return -1; } }

		public string Text { get { return string.Empty; } }

		public int HorizontalOffset { get { return 0; } }

		public int Width { get; private set; }

		public int Height { get; private set; }

		public bool IsSingleLine { get { return true; } }

		public float ScaleX { get { return 1f; } }

		#endregion

	}
}
