using System;

namespace GrapeCity.Win.Views.MVC
{
    /// <summary>
    /// Host surface of a view: mouse capture, repaint and coordinate conversion.
    /// </summary>
    internal interface IContext
    {
        bool Capture { get; set; }
        void Refresh();

        /// <summary>
        /// Convert a point value of Context to the value of View.
        /// </summary>
        /// <param name="p">A point base on Context.</param>
        /// <returns>A point base on View.</returns>
        System.Drawing.Point ScreenToView(System.Drawing.Point p);

        /// <summary>
        /// Convert a point value of View to the value of Context.
        /// </summary>
        /// <param name="p">A point base on View.</param>
        /// <returns>A point base on Context.</returns>
        System.Drawing.Point ViewtoScreen(System.Drawing.Point p);
    }
}
