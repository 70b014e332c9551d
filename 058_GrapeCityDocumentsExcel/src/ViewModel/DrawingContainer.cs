using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.ViewModel
{
    /// <summary>
    /// A group of drawn elements, optionally clipped to a rectangle (in the group's coordinates).
    /// </summary>
    internal class DrawingContainer : DrawingElement
    {
        public DrawingContainer() : base(true)
        {
        }

        public List<DrawingElement> Elements { get; private set; } = new List<DrawingElement>();

        public DoubleRect? Clip { get; set; }

        public override DrawingElement Clone()
        {
            var clone = new DrawingContainer { Clip = Clip };
            foreach (DrawingElement element in Elements)
                clone.Elements.Add(element?.Clone());
            return clone;
        }

        protected override void Offset(double dx, double dy)
        {
            if (Clip.HasValue)
            {
                DoubleRect clip = Clip.Value;
                clip.Offset(dx, dy);
                Clip = clip;
            }
            foreach (DrawingElement element in Elements)
                element?.Translate(dx, dy);
        }

        protected override void Scale(double sx, double sy)
        {
            if (Clip.HasValue)
            {
                DoubleRect clip = Clip.Value;
                clip.Scale(sx, sy);
                Clip = clip;
            }
            foreach (DrawingElement element in Elements)
                element?.ApplyScale(sx, sy);
        }

        public override void Prepare()
        {
            foreach (DrawingElement element in Elements)
                element?.Prepare();
        }
    }
}
