using System;

namespace GrapeCity.QuaveRen.Design
{
    /// <summary>
    /// Provides methods and properties to manage undo actions for an undo-capable control.
    /// </summary>
    public sealed class UndoManager : IDisposable
    {
        private IUndoEngine _engineImpl;
        private bool _isDisposed;

        internal UndoManager(IUndoEngine impl)
        {
            this._engineImpl = impl;
            // Engine changes are re-raised as this manager's Changed event. Dispose removes the
            // subscription.
            _engineImpl.Changed += RaiseChanged;
        }

        /// <summary>
        /// Indicates available undo actions.
        /// </summary>
        public int UndoCount
        {
            get { return _engineImpl.UndoCount; }
        }

        /// <summary>
        /// Indicates available redo actions.
        /// </summary>
        public int RedoCount
        {
            get { return _engineImpl.RedoCount; }
        }

        /// <summary>
        /// Occurs immediately after the state of the UndoManager changed.
        /// </summary>
        public event EventHandler Changed;

        /// <summary>
        /// Undoes an action that was previously done.
        /// </summary>
        public void Undo()
        {
            _engineImpl.DoUndo();
            // Changed is raised here whether or not the engine raised its own event.
            RaiseChanged();
        }

        /// <summary>
        /// Redoes an action that was previously undone.
        /// </summary>
        public void Redo()
        {
            _engineImpl.DoRedo();
            RaiseChanged();
        }

        /// <summary>
        /// Clears undo and redo actions.
        /// </summary>
        public void Clear()
        {
            _engineImpl.Clear();
            RaiseChanged();
            // Reset is raised after Changed, and only by Clear.
            if (Reset != null)
                Reset(this, EventArgs.Empty);
        }

        /// <summary>
        /// Indicates a description of the undo action.
        /// </summary>
        /// <param name="index">
        /// A zero-based index indicating the undo action.
        /// For example, a value of 1 indicates the second available undo action.
        /// </param>
        public string UndoDescription(int index)
        {
            // Index 0 means the most recent undo, while the engine counts from the oldest. For
            // example, with UndoCount 5, index 0 maps to engine index 4 and index 1 to 3. Redo
            // indexes pass through unchanged.
            int engineIndex = this._engineImpl.UndoCount - index - 1;
            return _engineImpl.GetUndoName(engineIndex);
        }

        /// <summary>
        /// Indicates a description of the redo action.
        /// </summary>
        /// <param name="index">
        /// A zero-based index indicating the redo action.
        /// For example, a value of 1 indicates the second available redo action.
        /// </param>
        public string RedoDescription(int index)
        {
            return _engineImpl.GetRedoName(index);
        }

        internal event EventHandler Reset;

        private void RaiseChanged()
        {
            // Handlers receive null EventArgs from this path and must not dereference e.
            RaiseChanged(this, null);
        }

        private void RaiseChanged(object sender, EventArgs e)
        {
            if (Changed != null)
                Changed(this, e);
        }
        public void Dispose()
        {
            // Safe to call more than once. Afterwards the engine reference is null, so the other
            // members throw NullReferenceException.
            if (_isDisposed) return;

            if (_engineImpl != null)
            {
                _engineImpl.Changed -= this.RaiseChanged;
                IDisposable disposable = _engineImpl as IDisposable;
                if (disposable != null)
                {
                    // The manager owns the engine and disposes it when it is disposable.
                    disposable.Dispose();
                }
                _engineImpl = null;
            }

            _isDisposed = true;
        }
    }
}
