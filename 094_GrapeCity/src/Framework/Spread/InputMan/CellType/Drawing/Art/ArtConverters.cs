using System.ComponentModel;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Art
{
    /// <summary>Shows a text art in the property grid with its settings expanded.</summary>
    internal class TextArtConverter : ExpandableObjectConverter
    {
    }

    /// <summary>Shows an effect art in the property grid with its settings expanded.</summary>
    internal class EffectArtConverter : ExpandableObjectConverter
    {
    }

    /// <summary>Shows a transform art in the property grid with its settings expanded.</summary>
    internal class TransformArtConverter : ExpandableObjectConverter
    {
    }
}
