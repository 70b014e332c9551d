/*
 * A text item with grow, shrink and shrink-to-fit flags, characteristic flags, an angle and its
 * value expression.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    public interface ITextBox : ITextItem
    {
        bool CanGrow { get; }
        bool CanShrink { get; }
        bool ShrinkToFit { get;  }
        Characteristics Characteristics { get; }
        float Angle { get; }
        string ValueExpression { get; }
    }
}
