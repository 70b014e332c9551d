/*
 * Registering a task provider returns an integer id, which is later used to refresh or unregister
 * that provider's tasks.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.TaskList
{
    internal interface ICoreTaskList
    {
        #region Internal Methods

        int RegisterTaskProvider(ITaskProvider provider);
        void UnregisterTaskProvider(int providerId);
        void RefreshTasks(int providerId);
        bool IsSilentOutputMode { get; set; }

        #endregion Internal Methods
    }
}
