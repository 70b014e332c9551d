/*
 * Supplies the corner radius converter base with a point unit symbol and a default radius of 0;
 * the base class decides how both are used.
 */
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal sealed class CornersRadiusConverterPoint : CornersRadiusConverter
    {
        /// <inheritdoc />
        protected override string GetUnitSymbol()
        {
            return "pt";
        }

        /// <inheritdoc />
        protected override float GetDefaultValue()
        {
            return 0.0f;
        }
    }
}
