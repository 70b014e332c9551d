/*
 * Holds the page information service, a theme index and an optional layout area for rendering; the
 * constructor rejects a null service or a negative index, leaves the layout area possibly null,
 * and the properties cannot change afterwards.
 */
using System;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Layout;

namespace GrapeCity.QuaveRen
{
    internal sealed class RenderingContext
    {
        public RenderingContext(IPageInformationService pageInfo, int themeIndex, ILayoutArea layoutArea = null)
        {
            if (pageInfo == null)
                throw new ArgumentNullException(nameof(pageInfo));

            if (themeIndex < 0)
                throw new ArgumentOutOfRangeException(nameof(themeIndex));

            PageInfo = pageInfo;
            ThemeIndex = themeIndex;
            LayoutArea = layoutArea;
        }

        public IPageInformationService PageInfo { get; private set; }

        public int ThemeIndex { get; private set; }

        public ILayoutArea LayoutArea { get; private set; }
    }
}
