/*
 * Groups six get-set effect slots, Fill, Line, Shadow, Glow, SoftEdge and ThreeD, each with its
 * own model type; Copy returns IShapeEffects itself.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    internal interface IShapeEffects
    {
        OoDrawingModel Fill { get; set; }
        SheetDrawingModel Line { get; set; }
        SheetDrawingInfo Shadow { get; set; }
        DrawingContainer Glow { get; set; }
        DrawingContainerLite SoftEdge { get; set; }
        DrawingModelCollections ThreeD { get; set; }
        IShapeEffects Copy();
    }
}
