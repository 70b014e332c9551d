using System;
using System.Drawing;
using System.Windows.Forms.VisualStyles;
using GrapeCity.Framework.Views;
using VisualEffect = GrapeCity.Framework.Spread.InputMan.CellType.Views.VisualEffect;

#region Statics

/// <summary>
/// Shared registries. The key is registered once, when the nested class is first used.
/// </summary>
internal static class SharedEvents
{
    public static readonly MessageRegistry Events = new MessageRegistry();
    public static readonly CommandRegistry Services = new CommandRegistry();

    #region Nested Types

    internal static class EventKeys
    {
        public static ElementMessage ContainerChanged = Events.Register("ContainerChanged");
    }
    #endregion
}
#endregion
