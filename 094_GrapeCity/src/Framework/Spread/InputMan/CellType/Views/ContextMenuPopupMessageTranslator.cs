/*
 * Routes a context-menu popup message to its target: a View gets it first, otherwise a Controller,
 * and any other object is ignored.
 */
namespace GrapeCity.Framework.Spread.InputMan.CellType.Views
{
    using GrapeCity.Framework.Spread.InputMan.CellType.Views.Windows;

    internal class ContextMenuPopupMessageTranslator : IElementMessageTranslator
    {
        #region IElementMessageTranslator Members

        public void Translate(DispatchingElementMessage m, object obj)
        {
            View view = obj as View;
            if (view != null)
            {
                // Arguments of another type reach the handler as null through the as cast, and the
                // return stops an object that is both View and Controller from being handled
                // twice.
                view.ContextMenuPopup(m.Arguments as Views.Windows.ContextMenuPopupEventArgs, m.Context);
                return;
            }
            Controller controller = obj as Controller;
            if (controller != null)
            {
                controller.ContextMenuPopup(m.Arguments as Views.Windows.ContextMenuPopupEventArgs, m.Context);
            }
        }

        #endregion
    }
}
