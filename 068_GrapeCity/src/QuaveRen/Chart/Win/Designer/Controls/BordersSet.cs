/*
 * Border choice: None (0), Top (1) or All (2).
 */
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Chart.Win.Designer.Controls
{
    internal enum BordersSet
    {
        None,
        Top,
        All
    }
}
