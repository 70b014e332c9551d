/*
 * Adds a settable tag telling whether the value evaluated as rich, array or primitive.
 */
namespace GrapeCity.CalcEngine
{
    public interface IRichValueArraySupport : IReadonlyPrimitiveValue
    {
        RichValueValueType EvaluatedValueType { get; set; }
    }
}
