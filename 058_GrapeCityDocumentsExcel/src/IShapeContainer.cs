/*
 * Holds a sheet's VML drawing, its anchored shapes and its form controls, with the controls
 * reachable by name, as a list and through bindings.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    internal interface IShapeContainer : GrapeCity.Documents.Excel.Drawing.IControlsHost
    {
        GrapeCity.Documents.Excel.Drawing.VmlDrawing2 VmlDrawing { get; set; }
        IList<GrapeCity.Documents.Excel.Drawing.OOModels.AnchoredShape> Shapes { get; set; }
        GrapeCity.Documents.Excel.Drawing.ItemGroup ControlsPart { get; set; }
        /// <summary>
        /// ControlsByName, Controls and ControlLinks have getters only, so callers can change their
        /// contents but cannot replace them.
        /// </summary>
        System.Collections.Generic.Dictionary<string, Forms.ControlState> ControlsByName { get; }
        System.Collections.Generic.List<Forms.ControlState> Controls { get; }
        System.Collections.Generic.List<Forms.ShapeBinding> ControlLinks { get; }

        void RemoveControl(Forms.ShapeBinding binding);
        void AddControl(Forms.ShapeBinding binding);

        void SyncGroupedControls();
    }
}
