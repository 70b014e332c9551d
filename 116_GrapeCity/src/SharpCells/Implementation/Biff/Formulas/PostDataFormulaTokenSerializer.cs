/*
 * Base for serializers whose tokens carry extra data that is written apart from the token stream
 * through WritePostData.
 */
using GrapeCity.SharpCells.Implementation.Formulas;
using System.IO;
namespace GrapeCity.SharpCells.Implementation.Biff.Formulas
{
  internal abstract class PostDataFormulaTokenSerializer : FormulaTokenSerializer
  {
    public abstract void WritePostData(BinaryWriter bw, Token token);
  }
}
