/*
 * A TwoCellAnchor subtype that adds nothing and inherits all its behavior.
 */
using GrapeCity.Documents.Drawing;

namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    class DefaultTwoCellAnchor : TwoCellAnchor
    {
        
    }
}
