/*
 * A mutable value type that holds the page width, height, left and right margins as Length values,
 * plus an Open XML orientation hint.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using DocumentFormat.OpenXml.Wordprocessing;

namespace GrapeCity.QuaveRen.Core.Export.Word.PartWriters
{
    internal struct PageSize
    {
        public Length Width;
        public Length Height;
        public PageOrientationValues OrientationHint;

        public Length LeftMargin;
        public Length RightMargin;
    }
}
