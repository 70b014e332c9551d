using System.Drawing;
using System.Collections.Generic;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;

namespace GrapeCity.Win.Views.MVC
{
    /// <summary>
    /// Draws a module inside a context, working in its own coordinates.
    /// </summary>
    internal interface IView
    {
        Point Location { get; set; }

        Size Size { get; set; }

        bool Visible { get; set; }

        INotifyObject Module { get; set; }

        IContext Context { get; set; }

        /// <summary>
        /// Determines whether the specified point is contained in View.
        /// </summary>
        /// <param name="point">The point to be tested. </param>
        /// <returns>True if the specified point is contained in View, otherwise false.</returns>
        bool Contains(Point point);

        /// <summary>
        /// Get the border of the specified module, in terms of view's coordinates.
        /// </summary>
        /// <param name="module">The module which want to get its border.</param>
        Rectangle GetBorderOfModule(INotifyObject module);

        /// <summary>
        /// Paint the specified modules.
        /// </summary>
        void Paint(List<INotifyObject> modules, PaintContext context, Rectangle clipRectangle);
    }

    /// <summary>
    /// Handler for changes to a notifying object.
    /// </summary>
    internal delegate void ObjectChangedEventHandler(object sender, ObjectChangedEventArgs e);
}
