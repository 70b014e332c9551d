using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using GrapeCity.Spreadsheet.Drawing;

namespace FarPoint.Win.Spread.DrawingSpace
{
    /// <summary>
    /// The floating drawing toolbar of a control, and the drawing commands on the control's active shape
    /// (the selected windowless object) that the ribbon's legacy shape buttons call. Each command changes
    /// the shape and repaints the control; with no active shape it does nothing. The toolbar's buttons
    /// and images are not in the sources: its panel is empty.
    /// </summary>
    public class DrawingToolbar : Form
    {
        private readonly RalraNo spread;

        public DrawingToolbar(RalraNo spread, SpreadShapesContainer container)
        {
            this.spread = spread;
            ShapeContainer = container;
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            ToolbarPanel = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoSize = true };
            Controls.Add(ToolbarPanel);
        }

        /// <summary>The drawing layer the toolbar's shapes go to.</summary>
        public SpreadShapesContainer ShapeContainer { get; set; }

        /// <summary>The panel that holds the toolbar's buttons.</summary>
        public Control ToolbarPanel { get; }

        /// <summary>
        /// Carries out the command the event names: "StartAnnotationMode" shows the toolbar and puts the
        /// control in annotation mode, "StopAnnotationMode" ends that mode and hides the toolbar. With
        /// refresh the control is repainted.
        /// </summary>
        public void SetShapeStyle(ShapeEventArgs e, bool refresh)
        {
            switch (e.Name)
            {
                case "StartAnnotationMode":
                    spread.StartAnnotationMode(AnnotationMode.Hyperlink);
                    Show();
                    break;
                case "StopAnnotationMode":
                    spread.StopAnnotationMode();
                    Hide();
                    break;
            }
            if (refresh)
                spread.Invalidate();
        }

        private static PSShape ActiveShape(RalraNo spread) => spread.ActiveWindowlessObject as PSShape;

        private static void Change(RalraNo spread, Action<PSShape> change)
        {
            PSShape shape = ActiveShape(spread);
            if (shape == null)
                return;
            change(shape);
            spread.Invalidate();
        }

        /// <summary>
        /// Makes a shape of the named kind ("Rectangle", "Ellipse", "Line1" ...) at the active cell of the
        /// active sheet, or, for "Image", a shape showing a picture file the user picks (null when none is
        /// picked); the shape is added to the sheet's drawing layer and made the active object.
        /// </summary>
        public static PSShape AddShape(RalraNo spread, string kind)
        {
            SheetView sheet = spread.ActiveSheet;
            PSShape shape = new PSShape { Name = kind, Parent = spread };
            if (kind == "Image")
            {
                using (OpenFileDialog dialog = new OpenFileDialog())
                {
                    if (dialog.ShowDialog(spread) != DialogResult.OK)
                        return null;
                    shape.Picture = Image.FromFile(dialog.FileName);
                    shape.Width = shape.Picture.Width;
                    shape.Height = shape.Picture.Height;
                }
            }
            Rectangle cell = spread.GetCellRectangle(sheet.ActiveRowIndex, sheet.ActiveColumnIndex);
            shape.Location = sheet.DrawingContainer.AdjustPointForViewport(cell.Location);
            sheet.DrawingContainer.ContainedObjects.Add(shape);
            spread.ActiveWindowlessObject = shape;
            spread.Invalidate();
            return shape;
        }

        /// <summary>Shows the active shape's properties in a dialog where they can be changed.</summary>
        public static void Property(RalraNo spread)
        {
            PSShape shape = ActiveShape(spread);
            if (shape == null)
                return;
            using (Form form = new Form { Text = shape.Name, Size = new Size(320, 480), StartPosition = FormStartPosition.CenterParent })
            {
                form.Controls.Add(new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = shape });
                form.ShowDialog(spread);
            }
            spread.Invalidate();
        }

        public new static void BackColor(RalraNo spread, Color color) => Change(spread, s => s.BackColor = color);

        public new static void ForeColor(RalraNo spread, Color color) => Change(spread, s => s.ForeColor = color);

        public static void OutlineColor(RalraNo spread, Color color) => Change(spread, s => s.ShapeOutlineColor = color);

        /// <summary>Sets the outline's width; a negative width (the Custom entry) opens the property dialog.</summary>
        public static void Thickness(RalraNo spread, float thickness)
        {
            if (thickness < 0)
                Property(spread);
            else
                Change(spread, s => s.ShapeOutlineThickness = thickness);
        }

        /// <summary>Sets the outline's dashes by the name of a DashStyle ("Solid", "Dash", "Dot", "DashDot", "DashDotDot").</summary>
        public static void OutlineStyle(RalraNo spread, string style) =>
            Change(spread, s => s.ShapeOutlineStyle = (DashStyle)Enum.Parse(typeof(DashStyle), style));

        /// <summary>Sets the side the shadow falls to ("None" for none); "Custom..." opens the property dialog.</summary>
        public static void DropShadow(RalraNo spread, string direction)
        {
            if (direction == "Custom...")
                Property(spread);
            else
                Change(spread, s => s.ShadowDirection = direction);
        }

        public static void BringToFront(RalraNo spread) => Change(spread, s => spread.ActiveSheet.DrawingContainer.BringToFront(s));

        public static void SendToBack(RalraNo spread) => Change(spread, s => spread.ActiveSheet.DrawingContainer.SendToBack(s));

        /// <summary>Turns the shape by the angle (0 takes the turn off); a negative angle (Custom) opens the property dialog.</summary>
        public static void Rotate(RalraNo spread, float angle)
        {
            if (angle < 0)
                Property(spread);
            else
                Change(spread, s => s.RotationAngle = angle == 0 ? 0 : (s.RotationAngle + angle) % 360);
        }

        /// <summary>Mirrors the shape left to right (horizontal) or top to bottom.</summary>
        public static void Flip(RalraNo spread, bool horizontal) => Change(spread, s =>
        {
            if (horizontal)
                s.FlipHorizontal = !s.FlipHorizontal;
            else
                s.FlipVertical = !s.FlipVertical;
        });

        /// <summary>Resizes the shape by the factor; 0 (Custom) opens the property dialog.</summary>
        public static void Scale(RalraNo spread, float factor)
        {
            if (factor == 0)
                Property(spread);
            else
                Change(spread, s => s.SetBounds(s.Left, s.Top, (int)Math.Round(s.Width * factor), (int)Math.Round(s.Height * factor)));
        }

        /// <summary>Sets a picture file the user picks on the shape (set), or takes its picture off.</summary>
        public static void Picture(RalraNo spread, bool set)
        {
            PSShape shape = ActiveShape(spread);
            if (shape == null)
                return;
            if (!set)
            {
                Change(spread, s => s.Picture = null);
                return;
            }
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                if (dialog.ShowDialog(spread) == DialogResult.OK)
                    Change(spread, s => s.Picture = Image.FromFile(dialog.FileName));
            }
        }

        /// <summary>Moves the shape one pixel in the direction ("Left", "Up", "RightDown" ...), as far as its CanMove lets it.</summary>
        public new static void Move(RalraNo spread, string direction) => Change(spread, s =>
        {
            int dx = direction.StartsWith("Left") ? -1 : direction.StartsWith("Right") ? 1 : 0;
            int dy = direction.EndsWith("Up") ? -1 : direction.EndsWith("Down") ? 1 : 0;
            if ((s.CanMove & Moving.Horizontal) == 0)
                dx = 0;
            if ((s.CanMove & Moving.Vertical) == 0)
                dy = 0;
            s.Location = new Point(s.Left + dx, s.Top + dy);
        });
    }
}
