/*
 * Two states a worker can be in: Busy or Idle.
 */
namespace SelsaLor.Facade.Messages
{
    public enum WorkerStatus
    {
        Busy,
        Idle
    }
}
