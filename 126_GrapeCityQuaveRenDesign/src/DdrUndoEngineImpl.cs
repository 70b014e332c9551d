/*
 * Adapts an UndoService taken from a service provider to the IUndoEngine interface, forwarding
 * counts, undo, redo and clearing straight to the service. The service's list-changed and undone
 * notifications are both re-raised as this object's Changed event, with this object as sender.
 * Undo and redo names are read from the service's name arrays in reverse order.
 */
using System;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;

namespace GrapeCity.QuaveRen.Design
{
    internal sealed class DdrUndoEngineImpl : IUndoEngine, IDisposable
    {
        private readonly UndoService _undoService;
        public DdrUndoEngineImpl(IServiceProvider provider)
        {
            if (provider == null)
                throw new ArgumentNullException("provider");
            // The provider must supply an UndoService; if it returns null, the event subscriptions
            // below throw NullReferenceException.
            _undoService = (UndoService)provider.GetService(typeof(UndoService));
            _undoService.UndoListChanged += OnChanged;
            _undoService.Undone += OnChanged;
        }

        private void OnChanged(object sender, EventArgs e)
        {
            if (Changed != null)
                Changed(this, e);
        }

        #region UndoEngine implementation

        public int UndoCount
        {
            get { return _undoService.UndoCount; }
        }

        public string GetUndoName(int index)
        {
            var names = _undoService.GetUndoListNames();
            // Index 0 names the entry at the end of the service's array; e.g. with three names,
            // index 0 reads names[2] and index 2 reads names[0].
            return names[names.Length - index - 1];
        }

        public int RedoCount
        {
            get { return _undoService.RedoCount; }
        }

        public string GetRedoName(int index)
        {
            var names = _undoService.GetRedoListNames();
            return names[names.Length - index - 1];
        }

        public void DoUndo()
        {
            _undoService.Undo();
        }

        public void DoRedo()
        {
            _undoService.Redo();
        }

        public void Clear()
        {
            _undoService.Clear();
        }

        public event EventHandler Changed;

        #endregion

        public void Dispose()
        {
            _undoService.UndoListChanged -= OnChanged;
        }
    }
}
