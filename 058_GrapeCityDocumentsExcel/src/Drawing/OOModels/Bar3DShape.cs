/*
 * Six 3-D bar shapes; cone is 0 and pyramidToMax is 5.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    internal enum Bar3DShape
    {
        cone,
        coneToMax,
        box,
        cylinder,
        pyramid,
        pyramidToMax
    }
}
