using System;
using GrapeCity.QuaveRen.Extensibility.Printing;
using GrapeCity.Viewer.Common.Model.DocumentModel;

namespace GrapeCity.QuaveRen.Viewer.Win.PageProcessor
{
    /// <summary>
    /// Class for <see cref="IPageLayoutStrategy"/> instance creation depending on print options.
    /// </summary>
    internal class PageLayoutStrategyFactory
    {
        /// <summary>
        /// Function for page size info getting. 
        /// </summary>
        public Func<int, PaperInfo> GetPageInfoFunction;
        /// <summary>
        /// Paper size information.
        /// </summary>
        public PaperInfo PaperInfo;
        /// <summary>
        /// Specifies various options for printing pages.
        /// </summary>
        public PrintOptions PrintOptions;
        /// <summary>
        /// Specifies whether a booklet is being loaded.
        /// </summary>
        public bool IsBookletLoadInProgress;

        /// <summary>
        /// Provides an implementation of the <see cref="IPageLayoutStrategy"/> interface are suitable for the given print options.
        /// </summary>
        /// <param name="documentModel">Document to print or export.</param>
        public IPageLayoutStrategy GetPageLayoutStrategy(DocumentModel documentModel)
        {
            if (documentModel == null) throw new ArgumentNullException(nameof(documentModel));
            if (GetPageInfoFunction == null) throw new Exception("GetPageInfoFunction is null.");
            if (PrintOptions == null) throw new Exception("PrintOptions is null.");
            // The null document instance always gets the identity layout, even when booklet or
            // other scaling is requested. This check must stay after the PrintOptions null check,
            // because IsMarginExist reads PrintOptions.Margin.
            if ((PrintOptions.PageScaling == PageScaling.None && !IsMarginExist && !PrintOptions.AutoRotate) || documentModel == DocumentModel.NullInstance)
            {
                return new IdentityLayoutStrategy(GetPageInfoFunction);
            }
            if (PrintOptions.PageScaling == PageScaling.Booklet)
            {
                // While the booklet is still loading, the final page count is not yet known, so a
                // separate strategy is used.
                if (IsBookletLoadInProgress)
                    return new BookletInProgressLayoutStrategy(PrintOptions, PaperInfo, GetPageInfoFunction);
                // Booklet ordering needs the total page count. A missing count becomes 0 through
                // GetValueOrDefault.
                return new BookletLayoutStrategy(PrintOptions, PaperInfo, GetPageInfoFunction, documentModel.PageCount.GetValueOrDefault());
            }

            // Every other scaling mode, including None with margins or auto-rotate, falls through
            // to here.
            return new MultipageLayoutStrategy(PrintOptions, PaperInfo, GetPageInfoFunction);
        }

        /// <summary>
        /// A null margin, or sides that are all zero or negative, count as no margin.
        /// </summary>
        private bool IsMarginExist => PrintOptions.Margin != null && (PrintOptions.Margin.Left > 0 || PrintOptions.Margin.Right > 0 || PrintOptions.Margin.Top > 0 || PrintOptions.Margin.Bottom > 0);
    }
}
