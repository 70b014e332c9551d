using System.ComponentModel;

namespace GrapeCity.Spreadsheet.Commands
{
    partial class ShapeActionsCommand
    {
        /// <summary>
        /// The shape actions the command runs (insert, delete, move/size, rotate/flip, group, order,
        /// text, node editing and format). Unspecified is the default: no action chosen yet.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public enum Actions
        {
            Unspecified,
            Add,
            AddPicture,
            Camera,
            Connector,
            InsertWordArt,
            Delete,
            Move,
            MoveCopy,
            MoveUp,
            MoveDown,
            MoveLeft,
            MoveRight,
            Resize,
            SetSize,
            SetPlacement,
            InflateHorizontal,
            InflateHorizontalPrecise,
            InflateVertical,
            InflateVerticalPrecise,
            ShrinkHorizontal,
            ShrinkHorizontalPrecise,
            ShrinkVertical,
            ShrinkVerticalPrecise,
            Rotate,
            RotateClockwise,
            RotateClockwisePrecise,
            RotateClockwise90Degrees,
            RotateCounterclockwise,
            RotateCounterclockwisePrecise,
            RotateCounterclockwise90Degrees,
            HorizontalFlip,
            VerticalFlip,
            Align,
            Distribute,
            Group,
            Ungroup,
            ReGroup,
            ZOrder,
            EditText,
            EditName,
            EditFormula,
            TextOrientation,
            RemoveHyperLinks,
            AdjustHandles,
            AdjustEditingNode,
            AddNode,
            DeleteEditingNode,
            RerouteConnectors,
            ChangeType,
            CropPicture,
            FormatShape,
            SetAsDefaultShape,
            /// <summary>Turns the shapes half round (next free number).</summary>
            Rotate_180,
            // The ribbon's names for the values above.
            RotateRight90 = RotateClockwise90Degrees,
            RotateLeft90 = RotateCounterclockwise90Degrees,
            FlipHorizontal = HorizontalFlip,
            FlipVertical = VerticalFlip,
            ClearHyperlinkFromDrawingObject = RemoveHyperLinks,
        }
    }
}
