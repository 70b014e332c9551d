/*
 * Swaps the fixed-page strip that ImageResolver appends last to its numbered list for a flat
 * variant.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI
{
    internal sealed class FlatImageResolver : ImageResolver
    {
        override protected Bitmap FixedPageCommandStrip => CommonResources.FixedPageCommandBarFlat;
    }
}
