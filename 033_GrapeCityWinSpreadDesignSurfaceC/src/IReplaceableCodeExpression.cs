using System.CodeDom;

namespace GrapeCity.Win.Spread.Design.Surface.Core
{
    /// <summary>
    /// An expression written into the designer code in one form and read back in another: before the
    /// serializers deserialize, they put the Substitution in its place (SpreadCodeDomSerializer,
    /// SheetViewCodeDomSerializer ReplaceCodeStatement).
    /// </summary>
    internal interface IReplaceableCodeExpression
    {
        CodeExpression Substitution { get; set; }
    }

    /// <summary>A statement read back as its Substitution, as IReplaceableCodeExpression.</summary>
    internal interface IReplaceableCodeCodeStatement
    {
        CodeStatement Substitution { get; set; }
    }
}
