/*
 * Base for the children of a Canvas. It stores the report item's position and size and turns
 * negative sizes into positive ones. From these it derives integer positions and sizes in permiles
 * of the Parent canvas.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Export.Word.Layout
{
    internal abstract class CanvasItem
    {
        private static readonly Length ZeroPt = new Length("0pt");
        /// <summary>
        /// Relative values are thousandths of the parent's size.
        /// </summary>
        protected const int Permiles = 1000;

        protected Length _width;
        protected Length _height;

        protected CanvasItem(IReportItem item, Canvas canvas)
        {
            Parent = canvas;
            ReportItem = item;

            // Rdl layout allows negative size in definitions, but we convert negative items into equivalent models with positive width/heigth
            if ((int) item.Height.ToTwips() >= 0)
            {
                Top = item.Top;
                _height = item.Height;
            }
            else
            {
                // For Top 50pt and Height -20pt the box becomes Top 30pt with Height 20pt; widths
                // are flipped the same way below.
                Top = item.Top + item.Height;
                _height = ZeroPt - item.Height;
            }
            if ((int)item.Width.ToTwips() >= 0)
            {
                Left = item.Left;
                _width = item.Width;
            }
            else
            {
                Left = item.Left + item.Width;
                _width = ZeroPt - item.Width;
            }
        }

        public ILayoutItem Parent { get; private set; }

        public IReportItem ReportItem { get; private set; }

        public Length Left { get; set; }

        public Length Top { get; set; }

        public virtual Length Width => _width;

        public virtual Length Height => _height;

        /// <summary>
        /// Truncated integer permiles: a Left of 720 twips in a 7200-twip-wide parent gives 100.
        /// </summary>
        public virtual int RelativeLeft => (int) (Left.ToTwips() * Permiles / Parent.Width.ToTwips());

        public int RelativeTop => (int) (Top.ToTwips() * Permiles / Parent.Height.ToTwips());

        public virtual int RelativeWidth => (int) (Width.ToTwips() * Permiles / Parent.Width.ToTwips());

        public int RelativeHeight => (int) (Height.ToTwips() * Permiles / Parent.Height.ToTwips());

        public override string ToString()
        {
            // Falls back to the type name when the item has no name.
            return ReportItem != null && !string.IsNullOrEmpty(ReportItem.Name) ? ReportItem.Name : base.ToString();
        }
    }
}
