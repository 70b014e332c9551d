/*
 * Implements newpath by clearing the current point, so lineto and rcurveto need a moveto again
 * before they can draw.
 */
using System.Numerics;
namespace GrapeCity.Documents.OpenType
{
    using DP = GrapeCity.Documents.PostScript;
    sealed class NewPathOperator : OperatorObject
    {
        NewPathOperator() : base(DP.PsOperatorType.NewPath, "newpath") { }
        public static readonly NewPathOperator Instance = new();
        public override void Execute(PostScriptContext context)
        {
            context.CurrentPointProperty = null;
        }
    }
}
