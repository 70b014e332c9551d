using System.Collections.Generic;

namespace GrapeCity.Win.Text
{
    /// <summary>
    /// Runs an action on the segments as one unit: the state of each snapable object is taken when the
    /// transaction starts; a rollback puts every object back to it, a submit keeps the changes.
    /// </summary>
    internal class Transaction
    {
        private readonly List<KeyValuePair<ISnapable, object>> _snaps = new List<KeyValuePair<ISnapable, object>>();
        private bool _finished;

        public Transaction(IList<ISnapable> snapableObjects)
        {
            if (snapableObjects == null)
                return;
            foreach (ISnapable snapable in snapableObjects)
            {
                if (snapable != null)
                    _snaps.Add(new KeyValuePair<ISnapable, object>(snapable, snapable.Snap()));
            }
        }

        /// <summary>Keeps the changes made since the transaction started.</summary>
        public void SubmitTransaction()
        {
            _finished = true;
            _snaps.Clear();
        }

        /// <summary>Puts the objects back as they were when the transaction started (in reverse order).</summary>
        public void RollbackTransaction()
        {
            if (_finished)
                return;
            _finished = true;
            for (int i = _snaps.Count - 1; i >= 0; i--)
                _snaps[i].Key.Revert(_snaps[i].Value);
            _snaps.Clear();
        }
    }

    /// <summary>An undo entry holding a state and the name of the action that produced it.</summary>
    internal class Memento : IMemento
    {
        public Memento(object state, string action)
        {
            State = state;
            Action = action;
        }

        public object State { get; }

        public string Action { get; }
    }
}
