using System;
using GrapeCity.QuaveRen.Printing;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model.DocumentModel;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
	/// <summary>
	/// Provides access to page layout strategy which defines
	/// the number of physocal pages in target document as well as the logic of arranging pages on target pages. 
	/// </summary>
	internal class LayoutStrategyFactory
	{
		/// <summary>
		/// Function delegate.
		/// </summary>
		public Func<int, PaperInfo> GetPageInfoFunction;

		/// <summary>
		/// Information about physical paper size.
		/// </summary>
		public PaperInfo PaperInfo;

		/// <summary>
		/// Printing options.
		/// </summary>
		public PrintOptions PrintOptions;

		/// <summary>
		/// Gets the flag defines whether bookley document loading is in progress. 
		/// </summary>
		public bool IsBookletLoadInProgress;


		/// <summary>
		/// Gets the pages arrangement of the document.
		/// </summary>
		/// <param name="documentModel">The document model that describes the source document.</param>
		/// <returns>The target page layout strategy according the specified parameters.</returns>
		public IPageLayoutMapper GetPageLayoutStrategy(DocumentModel documentModel)
		{
			if (documentModel == null)
			{
				throw new ArgumentNullException(nameof(documentModel));
			}

			// These public fields must be set before the call; an unset one throws rather than
			// yielding a layout.
			if (GetPageInfoFunction == null)
			{
				throw new Exception("GetPageInfoFunction is null.");
			}

			if (PrintOptions == null)
			{
				throw new Exception("PrintOptions is null.");
			}

			// SinglePageLayout is used when nothing alters placement (default scaling, no margin,
			// no AutoRotate) or for the null document model.
			if ((PrintOptions.PageScaling == PageScaling.Default
				&& !PrintOptions.IsMarginExist
				&& !PrintOptions.AutoRotate)
				|| documentModel == DocumentModel.NullInstance)
			{
				return new SinglePageLayout(GetPageInfoFunction);
			}

			if (PrintOptions.PageScaling == PageScaling.Booklet)
			{
				// BookletPageLayout takes the total page count (0 when unset). While a booklet is
				// still loading, SimplePageLayout is returned instead.
				if (IsBookletLoadInProgress)
				{
					return new SimplePageLayout(PrintOptions, PaperInfo, GetPageInfoFunction);
				}

				return new BookletPageLayout(
					PrintOptions,
					PaperInfo,
					GetPageInfoFunction,
					documentModel.PageCount.GetValueOrDefault());
			}

			// MultiPageLayout handles all remaining cases: margins, AutoRotate, fit and shrink
			// scaling, and several pages per sheet.
			return new MultiPageLayout(PrintOptions, PaperInfo, GetPageInfoFunction);
		}
	}
}
