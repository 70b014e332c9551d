using System.Reflection;
using FarPoint.Win.Spread.DrawingSpace;

namespace FarPoint.Win.Spread.UndoRedo
{
    /// <summary>
    /// Adding a shape to a sheet's drawing layer: the shape joins the layer (when it is not in it yet)
    /// and becomes the control's active object; undo takes it out again.
    /// </summary>
    public class AddChildUndoAction : UndoAction
    {
        private readonly SheetView sheet;
        private readonly PSShape shape;

        public AddChildUndoAction(SheetView sheet, PSShape shape)
        {
            this.sheet = sheet;
            this.shape = shape;
        }

        public override void PerformAction(object sender)
        {
            if (!sheet.DrawingContainer.ContainedObjects.Contains(shape))
                sheet.DrawingContainer.ContainedObjects.Add(shape);
            if (sheet.Parent != null)
            {
                shape.Parent = sheet.Parent;
                sheet.Parent.ActiveWindowlessObject = shape;
            }
        }

        public override bool Undo(object sender)
        {
            if (!sheet.DrawingContainer.ContainedObjects.Contains(shape))
                return false;
            sheet.DrawingContainer.ContainedObjects.Remove(shape);
            shape.Parent = null;
            if (sheet.Parent != null && sheet.Parent.ActiveWindowlessObject == shape)
                sheet.Parent.ActiveWindowlessObject = null;
            sheet.Parent?.Invalidate();
            return true;
        }
    }

    /// <summary>
    /// A change of a shape's settings: made before the change, it keeps the shape's state then; undo
    /// puts that state back (keeping the changed one, which redo puts back).
    /// </summary>
    public class ChildChangeUndoAction : UndoAction
    {
        private readonly SheetView sheet;
        private readonly PSShape shape;
        private readonly object before;
        private object after;

        public ChildChangeUndoAction(SheetView sheet, PSShape shape)
        {
            this.sheet = sheet;
            this.shape = shape;
            before = Snapshot(shape);
        }

        public override void PerformAction(object sender)
        {
            if (after != null)
                Restore(shape, after);
            sheet.Parent?.Invalidate();
        }

        public override bool Undo(object sender)
        {
            after = Snapshot(shape);
            Restore(shape, before);
            sheet.Parent?.Invalidate();
            return true;
        }

        /// <summary>A copy of the shape's fields (a shallow copy: a picture is shared, not copied).</summary>
        private static object Snapshot(PSShape shape) => typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(shape, null);

        private static void Restore(PSShape shape, object state)
        {
            for (System.Type type = shape.GetType(); type != null; type = type.BaseType)
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    field.SetValue(shape, field.GetValue(state));
        }
    }
}
