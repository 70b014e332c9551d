/*
 * Abstract drawing surface for geometries. Draw strokes with a Pen, Fill uses a Brush and Paint
 * takes both. Effects, transforms and clips each come as a Begin method with a matching End.
 */
namespace GrapeCity.Framework.Spread.InputMan.CellType.Media
{
    internal abstract class Graphics
    {
        // Methods
        public abstract void Draw(Geometry geomerty, Pen pen);
        public abstract void Fill(Geometry geomerty, Brush brush);
        public abstract void Paint(Geometry geomerty, Pen pen, Brush brush);

        public abstract void BeginEffect(Effect effect);
        public abstract void EndEffect();

        public abstract void BeginTransform(Transform transform);
        public abstract void EndTransform();

        public abstract void BeginClip(Geometry geomerty);
        public abstract void EndClip();
    }
}
