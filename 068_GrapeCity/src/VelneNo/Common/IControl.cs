/*
 * Abstracts the part of a Windows Forms control that other code relies on: painting and
 * invalidation, coordinate mapping, focus, layout and colour properties, handle state and a
 * context menu. Each member matches a public Control member's signature, so a Control subclass
 * that declares this interface satisfies it through the members it inherits.
 */
namespace VelneNo.Common
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    internal interface IControl
    {
        event EventHandler Click;

        // Methods
        Graphics CreateGraphics();
        void Invalidate();
        void Invalidate(Rectangle rect);
        void Invalidate(System.Drawing.Region region);
        void Invalidate(System.Drawing.Region region, bool invalidateChildren);
        void Refresh();
        Point PointToClient(Point p);
        Point PointToScreen(Point p);
        bool Focus();
        Form FindForm();
        void BringToFront();

        // Properties
        bool CanFocus { get; }
        DockStyle Dock { get; set; }
        bool Visible { get; set; }
        Point Location { get; set; }
        int Left { get; set; }
        int Top { get; set; }
        int Width { get; set; }
        int Height { get; set; }
        Rectangle Bounds { get; set; }
        Rectangle ClientRectangle { get; }
        Color ForeColor { get; set; }
        Color BackColor { get; set; }
        Image BackgroundImage { get; set; }
        Font Font { get; set; }
        System.Windows.Forms.Control Parent { get; set; }
        bool Focused { get; }
        bool Enabled { get; set; }
        IntPtr Handle { get; }
        /// <summary>
        /// IsHandleCreated and Created let callers check state before reading Handle, because
        /// reading Handle on a Control creates the window handle if it does not exist.
        /// </summary>
        bool IsHandleCreated { get; }
        bool Created { get; }
        ContextMenuStrip ContextMenuStrip { get; set; }
    }
}
