using System;
using GrapeCity.QuaveRen.Extensibility.Printing;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.QuaveRen.Viewer.Win.PageProcessor
{
	/// <summary>
	/// Represents a <see cref="PageLayoutStrategyFactory" /> object used to create specific page layout strategies.
	/// </summary>
	internal class PageLayoutStrategyFactory
	{
		/// <summary>
		/// Function to get page info
		/// </summary>
		public Func<int, DocumentModel.PaperInfo> GetPageInfoFunction = null;
		
		/// <summary>
		/// Default Paper Info
		/// </summary>
		public DocumentModel.PaperInfo PaperInfo = null;

		/// <summary>
		/// The <see cref="PrintOptions"/> object to set print options.
		/// </summary>
		public PrintOptions PrintOptions = null;

		/// <summary>
		/// Boolean value if booklet is not loaded. 
		/// </summary>
		public bool IsBookletLoadInProgress = false;

		/// <summary>
		/// Counts only positive sides; a null margin or all sides zero or negative means no margin.
		/// </summary>
		private bool IsMarginExist {
			get {
				return PrintOptions.Margin != null &&
					(PrintOptions.Margin.Left > 0
						|| PrintOptions.Margin.Right > 0
						|| PrintOptions.Margin.Top > 0
						|| PrintOptions.Margin.Bottom > 0);
			}
		}

		/// <summary>
		/// Gets the layout strategy.
		/// </summary>
		public IPageLayoutStrategy GetPageLayoutStrategy(DocumentModel documentModel)
		{
			if (documentModel == null)
				throw new ArgumentNullException(nameof(documentModel));

			if (GetPageInfoFunction == null)
				throw new Exception($"{nameof(GetPageInfoFunction)} is null.");

			if (PrintOptions == null)
				throw new Exception($"{nameof(PrintOptions)} is null.");

			var isPrintOptionsModified =
				PrintOptions.PageScaling != PageScaling.None ||
				IsMarginExist ||
				PrintOptions.AutoRotate;

			// Unscaled, marginless, non-rotated output, or the null document, passes pages through
			// unchanged.
			if (!isPrintOptionsModified || documentModel == DocumentModel.NullInstance)
				return new IdentityLayoutStrategy(GetPageInfoFunction);

			// Every scaling other than Booklet, including None with margins or auto-rotate, gets
			// the multipage layout.
			if (PrintOptions.PageScaling != PageScaling.Booklet)
				return new MultipageLayoutStrategy(PrintOptions, PaperInfo, GetPageInfoFunction);

			// While the booklet is still loading, a placeholder strategy is used instead of the
			// full booklet layout.
			if(IsBookletLoadInProgress)
				return new BookletInProgressLayoutStrategy(PrintOptions, PaperInfo, GetPageInfoFunction);

			// An unknown page count is passed as zero.
			return new BookletLayoutStrategy(PrintOptions, PaperInfo, GetPageInfoFunction, documentModel.PageCount ?? 0); 
		}
	}
}
