/*
 * Declares an empty picture type, referenced by CharFormat's pict field.
 */
using GrapeCity.QuaveRen.Core.Document.Drawing.Gdi;

namespace GrapeCity.QuaveRen.Win.EvviRio
{
    internal class WPPicture
    {
    }
}
