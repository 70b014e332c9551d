/*
 * Immutable description of one matrix grouping: its length, whether it is static, whether it has a
 * total, and the name of the item that toggles it, all fixed at construction.
 */
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Matrix
{
    public class MatrixGroupingDefinition
    {
        public MatrixGroupingDefinition(Length length, bool isStatic, bool hasTotal, string toggleItem)
        {
            Length = length;
            IsStatic = isStatic;
            HasTotal = hasTotal;
            ToggleItem = toggleItem;
        }

        public readonly string ToggleItem;
        public readonly Length Length;
        public readonly bool IsStatic;
        public readonly bool HasTotal;
    }
}
