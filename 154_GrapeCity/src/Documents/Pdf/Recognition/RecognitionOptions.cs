/*
 * Chooses the recognition engine from the runtime type of the options. Advanced options go to
 * LayoutAnalyzer.Recognize, Acrobat-like options go to LineLayout.LayoutToPage, and any other
 * subclass throws NotSupportedException.
 */
using GrapeCity.Documents.OpenType;
using System;
using System.ComponentModel;

namespace GrapeCity.Documents.Pdf.Recognition
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public abstract class RecognitionOptions : ContentMapOptions
	{
		internal static PageTextMap CreateEngine(Page page, TextLayoutAnalyzer analyzer, RecognitionOptions options)
		{
			if (options is AdvancedRecognitionOptions advancedOptions)
			{
				return new LayoutAnalyzer().Recognize(page, analyzer, advancedOptions, null);
			}
			if (options is AcrobatLikeRecognitionOptions acrobatLikeOptions)
			{
				return new LineLayout().LayoutToPage(page, analyzer, acrobatLikeOptions, null);
			}
			throw new NotSupportedException();
		}
	}
}
