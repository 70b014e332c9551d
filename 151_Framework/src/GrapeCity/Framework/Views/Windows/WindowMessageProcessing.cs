using System.Windows.Forms;

namespace GrapeCity.Framework.Views.Windows
{
    /// <summary>Sees a window message before the window handles it; true stops it.</summary>
    internal delegate bool MessagePreProcessHandler(ref Message m);

    /// <summary>Sees a window message after the window handled it.</summary>
    internal delegate void MessagePostProcessHandler(ref Message m);

    /// <summary>
    /// A window whose messages others can watch (PreProcess / PostProcess) and hand back to its
    /// default or full processing.
    /// </summary>
    internal interface IMessageProcessor
    {
        event MessagePreProcessHandler PreProcess;

        event MessagePostProcessHandler PostProcess;

        void DefaultProcess(ref Message m);

        void Process(ref Message m);
    }

    /// <summary>Whether the elements of a control see a message before or after the control's own event, or not at all.</summary>
    internal enum ElementMessageDispatchOrder
    {
        Before,
        After,
        Disable,
    }
}
