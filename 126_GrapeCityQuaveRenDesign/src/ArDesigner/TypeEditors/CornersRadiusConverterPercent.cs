/*
 * Supplies the corner radius converter base with a percent unit symbol and a default radius of 10;
 * the base class decides how both are used.
 */
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal sealed class CornersRadiusConverterPercent : CornersRadiusConverter
    {
        /// <inheritdoc />
        protected override string GetUnitSymbol()
        {
            return "%";
        }

        /// <inheritdoc />
        protected override float GetDefaultValue()
        {
            return 10.0f;
        }
    }
}
