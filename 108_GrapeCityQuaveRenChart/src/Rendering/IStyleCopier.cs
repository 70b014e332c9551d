/*
 * Copies backdrop, line and text styles, each call taking an overwrite flag, and offers a Reset
 * method.
 */
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Axis;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
    internal interface IStyleCopier
    {
        Backdrop CopyBackdrop(Backdrop backdrop, bool overwrite);

        Line CopyLine(Line border, bool overwrite);

        TextStyle CopyTextStyle(TextStyle textStyle, bool overwrite);

        void Reset();
    }
}
