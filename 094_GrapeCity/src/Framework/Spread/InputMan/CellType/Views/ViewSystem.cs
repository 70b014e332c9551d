/*
 * Holds shared static message and command managers for views, plus one registered
 * container-changed message.
 */
namespace GrapeCity.Framework.Spread.InputMan.CellType.Views
{
    internal static class ViewSystem
    {
        internal static class Messages
        {
            /// <summary>
            /// Registering through the outer class's manager runs the outer type initializer first,
            /// so the manager exists here.
            /// </summary>
            public static ElementMessage ContainerChangedMessage = ElementMessageManager.Register("ContainerChanged");
        }

        public static readonly ElementMessageManager ElementMessageManager = new ElementMessageManager();        
        public static readonly ElementCommandManager ElementCommandManager = new ElementCommandManager();
    }
}
