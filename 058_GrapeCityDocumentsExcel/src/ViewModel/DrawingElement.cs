namespace GrapeCity.Documents.Excel.ViewModel
{
    /// <summary>
    /// A drawn element of a rendered sheet page (text, shape, image, or a container of them), in
    /// page units; moving and scaling a container moves and scales its elements. Written from its
    /// subclasses and callers.
    /// </summary>
    internal abstract class DrawingElement
    {
        protected DrawingElement(bool isContainer)
        {
            IsContainer = isContainer;
        }

        public bool IsContainer { get; }

        public virtual DrawingElement Clone()
        {
            return (DrawingElement)MemberwiseClone();
        }

        protected virtual void Offset(double dx, double dy)
        {
        }

        protected virtual void Scale(double sx, double sy)
        {
        }

        public void Translate(double dx, double dy)
        {
            Offset(dx, dy);
        }

        public void ApplyScale(double sx, double sy)
        {
            Scale(sx, sy);
        }

        /// <summary>
        /// The length of a segment lying at the given angle (radians) once x is scaled by sx and
        /// y by sy: a width uses the element's angle, a height the angle plus a quarter turn.
        /// </summary>
        protected static double ScaleLength(double angle, double length, double sx, double sy)
        {
            double x = System.Math.Cos(angle) * sx;
            double y = System.Math.Sin(angle) * sy;
            return length * System.Math.Sqrt(x * x + y * y);
        }

        /// <summary>Called once the element stands where it is drawn, before it is rendered.</summary>
        public virtual void Prepare()
        {
        }
    }
}
