/*
 * Converts points and rectangles between a control's visual coordinates, its container's
 * coordinates and screen coordinates. The container conversions call the control's own
 * container/visual methods, and they need the control to have a container. The screen conversions
 * chain those methods with the container's PointToScreen or PointToClient, which requires the
 * container to be a Windows Forms control. Rectangle conversions move only the location and keep
 * the size.
 */
using System;
using System.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls;
using GrapeCity.Framework.Spread.InputMan.CellType.Platform;

namespace GrapeCity.Win.Views
{
	internal class CalendarCoordinateConvert
	{
        /// <summary>
        /// Cursor position in screen coordinates, read fresh from Windows Forms on every access.
        /// </summary>
        public static Point MousePosition
        {
            get
            {
                return System.Windows.Forms.Control.MousePosition;
            }
        }
        #region Point Convert
        public static Point PointControlToView(Control control, Point point)
		{
			if (control == null)
				throw new ArgumentNullException("control");

			if (control.Container != null)
				return control.PointContainerToVisual(point);

			// A control without a container has no frame to convert into, so this is reported as
			// an invalid state.
			throw new InvalidOperationException();
		}

		public static Point PointViewToControl(Control control, Point point)
		{
			if (control == null)
				throw new ArgumentNullException("control");

			if (control.Container != null)
				return control.PointVisualToContainer(point);

			throw new InvalidOperationException();
		}
        #endregion

        #region Rectangle Convert
        public static Rectangle RectangleControlToView(Control control, Rectangle rectangle)
		{
			if (control == null)
				throw new ArgumentNullException();

			if (control.Container != null)
				return control.RectangleContainerToVisual(rectangle);

			throw new InvalidOperationException();
		}

		public static Rectangle RectangleViewToControl(Control control, Rectangle rectangle)
		{
			if (control == null)
				throw new ArgumentNullException();

			if (control.Container != null)
				return control.RectangleVisualToContainer(rectangle);

			throw new InvalidOperationException();
		}
        #endregion

        #region Point Convert with Screen

        /// <summary>
        /// Here a missing container raises ArgumentNullException, and a container that is not a
        /// Windows Forms control raises ArgumentException.
        /// </summary>
        public static Point PointViewToScreen(Control control, Point point)
		{
			if (control == null || control.Container == null)
				throw new ArgumentNullException("control");

			var container = control.Container as System.Windows.Forms.Control;
			if (container == null)
			{
				throw new ArgumentException("Container of control is null.");
			}
			return container.PointToScreen(PointViewToControl(control, point));
		}

		/// <summary>
		/// Only a null control or a null container throws here. A non-WinForms container, or one
		/// without a handle, returns Point.Empty instead.
		/// </summary>
		public static Point PointScreenToView(Control control, Point point)
		{
			if (control == null || control.Container == null)
				throw new ArgumentNullException("control");

			var container = control.Container as System.Windows.Forms.Control;
			if (container == null) return Point.Empty;
			if (!container.IsHandleCreated) return Point.Empty;//没有创建句柄不能使用PointToClient
			return control.PointContainerToVisual(container.PointToClient(point));
		}

		/// <summary>
		/// Only the top-left corner is mapped. For example, a 20x8 rectangle at view (10,5) stays
		/// 20x8 at the screen point that (10,5) maps to.
		/// </summary>
		public static Rectangle RectangleViewToScreen(Control control, Rectangle rectangle)
		{
			Point p = PointViewToScreen(control, rectangle.Location);
			rectangle.Location = p;
			return rectangle;
		}

		public static Rectangle RectangleScreenToView(Control control, Rectangle rectangle)
		{
			Point p = PointScreenToView(control, rectangle.Location);
			rectangle.Location = p;
			return rectangle;
		}
        #endregion
    }
}
