/*
 * Four one-letter anchors, l, t, r and b, valued 0 to 3 in that order.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    internal enum DataLabelAnchor
    {
        l,
        t,
        r,
        b
    }
}
