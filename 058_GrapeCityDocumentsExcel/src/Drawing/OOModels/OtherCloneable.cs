/*
 * Has no fields, so Clone's member-wise copy is just a new instance of the same runtime type.
 */
using GrapeCity.Documents.Drawing;

namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    class OtherCloneable
    {
        // Methods
        public OtherCloneable Clone()
        {
            return (OtherCloneable)base.MemberwiseClone();
        }
    }
}
