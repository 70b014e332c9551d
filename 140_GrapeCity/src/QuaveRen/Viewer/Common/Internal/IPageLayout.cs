/*
 * Declares how source report pages map onto output sheets: page counts, each sheet's size,
 * orientation and layout items, and, for a source page, its target sheet index and a point
 * translator.
 */
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model.PageSetup;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
    internal interface IPageLayoutMapper
    {
        int GetFullPageCount(int pageCount);

        int GetRequiredPageCount(int pageCount);

        Size GetPageSize(int pageIndex);

        Orientation GetPageOrientation(int pageIndex);
        
        IEnumerable<PageLayoutItem> GetPageLayout(int pageIndex);
        
        int GetTargetPageIndex(int sourcePageIndex);

        IPointTranslator GetTransform(int sourcePageIndex);
    }
    
    internal interface IPointTranslator
    {
        Point Translate(Point sourcePt);
    }
}
