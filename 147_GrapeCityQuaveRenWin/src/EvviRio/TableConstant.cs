/*
 * Holds a single float tolerance constant, 0.00001, named for table measurements.
 */
using GrapeCity.QuaveRen.Core.Document.JaldaFen.Table;
using GrapeCity.QuaveRen.Core.Document.PageFlow.Common;

namespace GrapeCity.QuaveRen.Win.EvviRio
{
    internal class TableConstant
    {
        public const float FLOATERROR = 0.00001f;
    }
}
