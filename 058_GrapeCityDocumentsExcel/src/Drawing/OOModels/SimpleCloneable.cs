/*
 * Has no fields, so Clone's member-wise copy is only a new object of the same runtime type.
 */
using GrapeCity.Documents.Drawing;

namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    class SimpleCloneable
    {
        // Methods
        public SimpleCloneable Clone()
        {
            return (SimpleCloneable)base.MemberwiseClone();
        }
    }
}
