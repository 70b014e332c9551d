using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace FarPoint.Win.Spread.DrawingSpace
{
    /// <summary>The directions a user may move a shape in (the numbers of 154's Moving).</summary>
    public enum Moving
    {
        None = 0,
        Horizontal = 1,
        Vertical = 2,
        HorizontalAndVertical = 3,
    }

    /// <summary>The sides a user may resize a shape by (the numbers of 154's Sizing).</summary>
    public enum Sizing
    {
        None = 0,
        Width = 1,
        Height = 2,
        HeightAndWidth = Width | Height,
    }

    /// <summary>
    /// An object of a sheet's drawing layer: its bounds in sheet pixels (unzoomed), its outline and
    /// what the user may do with it.
    /// </summary>
    public class PSObject : ElementWindowless
    {
        private Rectangle bounds = new Rectangle(0, 0, 100, 50);

        public Moving CanMove { get; set; } = Moving.HorizontalAndVertical;

        public Sizing CanSize { get; set; } = Sizing.HeightAndWidth;

        public Color ShapeOutlineColor { get; set; } = Color.Black;

        /// <summary>The outline's width in pixels; 0 draws no outline.</summary>
        public float ShapeOutlineThickness { get; set; } = 1f;

        public DashStyle ShapeOutlineStyle { get; set; } = DashStyle.Solid;

        /// <summary>The side the shadow falls to ("None", "Right", "BottomRight" ... as the toolbar names them).</summary>
        public string ShadowDirection { get; set; } = "None";

        /// <summary>The turn in degrees, clockwise.</summary>
        public float RotationAngle { get; set; }

        public bool FlipHorizontal { get; set; }

        public bool FlipVertical { get; set; }

        /// <summary>Whether the user may not change the object.</summary>
        public bool Locked { get; set; }

        public bool Visible { get; set; } = true;

        /// <summary>The objects the object holds (the sheet's drawing container: its shapes, the first at the back).</summary>
        public Elements ContainedObjects { get; } = new Elements();

        public Rectangle Bounds
        {
            get { return bounds; }
            set { bounds = value; }
        }

        public Point Location
        {
            get { return bounds.Location; }
            set { bounds.Location = value; }
        }

        public int Left => bounds.Left;

        public int Top => bounds.Top;

        public int Width
        {
            get { return bounds.Width; }
            set { bounds.Width = value; }
        }

        public int Height
        {
            get { return bounds.Height; }
            set { bounds.Height = value; }
        }

        public void SetBounds(int x, int y, int width, int height)
        {
            bounds = new Rectangle(x, y, width, height);
        }
    }

    /// <summary>A shape of the drawing layer: an object that is anchored to the cells under it.</summary>
    public class PSShape : PSObject
    {
        /// <summary>Whether the shape moves with the cells under it when rows or columns are inserted or resized.</summary>
        public bool DynamicMove { get; set; } = true;

        /// <summary>Whether the shape is resized with the cells under it.</summary>
        public bool DynamicSize { get; set; } = true;
    }
}
