/*
 * Chooses the page layout strategy for a document from the print options set on public fields,
 * which must be assigned before calling. Plain printing with no margins and no auto-rotation gets
 * an identity strategy, as does the null document. Booklet printing gets one of two booklet
 * strategies, and everything else gets the multi-page layout.
 */
using System;
using GrapeCity.QuaveRen.Extensibility.Printing;
using GrapeCity.Viewer.Common.Model;
using static GrapeCity.Viewer.Common.Model.DocumentModel;

namespace GrapeCity.QuaveRen.Viewer.Win.PageProcessor
{
  internal class PageLayoutStrategyFactory
  {
    public IPageLayoutStrategy GetPageLayoutStrategy(DocumentModel documentModel)
    {
      if (documentModel == null)
        throw new ArgumentNullException("documentModel");
      if (GetPageInfoFunction == null)
        throw new Exception("GetPageInfoFunction is null.");
      if (PrintOptions == null)
        throw new Exception("PrintOptions is null.");
      // && binds tighter than ||, so the null document gets the identity strategy whatever the
      // options are.
      if (PrintOptions.PageScaling == PageScaling.None && !IsMarginExist && !PrintOptions.AutoRotate ||
          ReferenceEquals(documentModel, DocumentModel.NullInstance))
        return new IdentityLayoutStrategy(GetPageInfoFunction);
      if (PrintOptions.PageScaling != PageScaling.Booklet)
        return new MultipageLayoutStrategy(PrintOptions, PaperInfo, GetPageInfoFunction);
      // While the booklet is still loading, the page count is not yet used.
      if (IsBookletLoadInProgress)
        return new BookletInProgressLayoutStrategy(PrintOptions, PaperInfo, GetPageInfoFunction);
      // A missing page count becomes 0.
      return new BookletLayoutStrategy(PrintOptions, PaperInfo, GetPageInfoFunction,
        documentModel.PageCount.GetValueOrDefault());
    }
    private bool IsMarginExist
    {
      get
      {
        // Only positive margins count; a null margin counts as none.
        return PrintOptions.Margin != null && (PrintOptions.Margin.Left > 0 || PrintOptions.Margin.Right > 0 ||
          PrintOptions.Margin.Top > 0 || PrintOptions.Margin.Bottom > 0);
      }
    }

    public Func<int, GrapeCity.Viewer.Common.Model.DocumentModel.PaperInfo> GetPageInfoFunction;
    public PaperInfo PaperInfo;
    public PrintOptions PrintOptions;
    public bool IsBookletLoadInProgress;

  }
}
