/*
 * Variable text justification: left (0), centered (1) or right (2).
 */
namespace GrapeCity.Documents.Pdf
{
    public enum VariableTextJustification
    {
        LeftJustified,
        Centered,
        RightJustified,
    }
}
