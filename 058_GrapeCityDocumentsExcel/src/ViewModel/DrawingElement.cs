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

        /// <summary>Called once the element stands where it is drawn, before it is rendered.</summary>
        public virtual void Prepare()
        {
        }
    }
}
