/*
 * Registers and removes notification receivers and fires a notification, with update batching from
 * IUpdate.
 */
namespace VelneNo.Common
{
    internal interface INotify : IUpdate
    {
        // Methods
        void AddNotifier(INotifier sender);
        void Notify();
        void RemoveNotifier(INotifier sender);
    }
}
