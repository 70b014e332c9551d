/*
 * Exposes seven mouse events, a context menu and NeedMouseHandling, which returns a bool about
 * whether the item handles mouse input.
 */
namespace GrapeCity.QuaveRen.Chart
{
	public interface IMouseEnabled
	{
        event GraphMouseEventHandler MouseMove;
        event GraphMouseEventHandler MouseDown;
        event GraphMouseEventHandler MouseEnter;
        event GraphMouseEventHandler MouseHover;
        event GraphMouseEventHandler MouseLeave;
        event GraphMouseEventHandler MouseUp;
        event GraphMouseEventHandler MouseWheel;

        /// <summary>
        /// Typed as object, so any menu type fits, and readers must cast it to the type they
        /// expect.
        /// </summary>
        object ContextMenu
		{
			get;
			set;
		}

		bool NeedMouseHandling();

    }
}
