using GrapeCity.Core;

namespace GrapeCity.Drawing
{
    /// <summary>An object with one colour that the colour format objects read and change (shadow and glow effects).</summary>
    internal interface IColorContainer
    {
        SchemeColor Color { get; set; }
    }
}
