namespace GrapeCity.QuaveRen.Design.GroupEditor
{
    using System;
    using System.Drawing;

    /// <summary>
    /// Encapsulates hierarchy editor grouping command.
    /// </summary>
    internal class HierarchyCommand
    {
        #region Main members
        /// <summary>
        /// Gets the command image.
        /// </summary>
        /// <value>The command image.</value>
        internal Image Image { get; private set; }

        /// <summary>
        /// Gets the action.
        /// </summary>
        /// <value>The action.</value>
        internal Action Action { get; private set; }

        /// <summary>
        /// Gets or sets the bounds.
        /// </summary>
        /// <value>The bounds.</value>
        internal Rectangle Bounds { get; set; }

        /// <summary>
        /// Gets or sets the solid brush.
        /// </summary>
        /// <value>The solid brush.</value>
        internal SolidBrush SolidBrush { get; set; }

        /// <summary>
        /// Gets or sets the tool tip text.
        /// </summary>
        /// <value>The tool tip.</value>
        internal string ToolTipText { get; set; }
        #endregion // Main members

        #region Methods
        #region Construction
        /// <summary>
        /// Initializes a new instance of the <see cref="HierarchyCommand"/> class.
        /// </summary>
        /// <param name="image">The command image.</param>
        /// <param name="action">The action.</param>
        /// <param name="toolTipText">The tool tip text.</param>
        internal HierarchyCommand(Image image, Action action, string toolTipText)
        {
            // Only action is checked; image and tool tip text may be null here.
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }

            Image = image;
            Action = action;
            ToolTipText = toolTipText;
        }
        #endregion // Construction

        /// <summary>
        /// Draws command in editor.
        /// </summary>
        /// <param name="g">The Graphics instance.</param>
        internal void DrawCommand(Graphics g)
        {
            // Bounds and SolidBrush are set by the caller and must be assigned before drawing. The
            // whole Bounds area is filled as the button background.
            g.FillRectangle(SolidBrush, Bounds);
            // The image is scaled to 16x16 with a 2 px inset, so it is centred only when Bounds is
            // 20x20. For example, Bounds (10,5,20,20) gives an image at (12,7,16,16).
            Rectangle imageCenteredInButton = new Rectangle(Bounds.X + 2, Bounds.Y + 2, 16, 16);
            g.DrawImage(Image, imageCenteredInButton);
        }
        #endregion // Methods
    }
}
