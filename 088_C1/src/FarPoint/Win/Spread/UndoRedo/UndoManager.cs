using System.Collections.Generic;

namespace FarPoint.Win.Spread.UndoRedo
{
    /// <summary>A grid command that can be taken back.</summary>
    public abstract partial class UndoAction : Action
    {
        public abstract bool Undo(object sender);

        /// <summary>False when PerformAction changed nothing (nothing to record).</summary>
        internal virtual bool Performed => true;
    }

    /// <summary>
    /// The grid's undo and redo history: undoable actions and commands in the order they ran.
    /// Undo takes back the last entry and moves it to the redo list; redo runs it again.
    /// </summary>
    public partial class UndoManager
    {
        private readonly SpreadView view;

        public UndoManager(SpreadView view)
        {
            this.view = view;
        }

        public List<object> UndoList { get; } = new List<object>();

        public List<object> RedoList { get; } = new List<object>();

        /// <summary>Runs the action on the grid; an undoable one joins the undo list and clears redo.</summary>
        public bool Perform(Action action)
        {
            if (action == null)
                return false;
            action.PerformAction(view);
            if (action is UndoAction)
                Add(action);
            return true;
        }

        /// <summary>Runs the undoable action on the grid and records it (an action made after its change, as ChildChangeUndoAction, only repaints); false, recording nothing, when it changed nothing.</summary>
        public bool PerformUndoAction(UndoAction action)
        {
            if (action == null)
                return false;
            action.PerformAction(view);
            if (!action.Performed)
                return false;
            Add(action);
            return true;
        }

        private void Add(object entry)
        {
            if (view?.Owner != null && !view.Owner.AllowUndo)
                return;
            UndoList.Add(entry);
            RedoList.Clear();
        }

        public bool Undo()
        {
            if (UndoList.Count == 0)
                return false;
            object entry = UndoList[UndoList.Count - 1];
            UndoList.RemoveAt(UndoList.Count - 1);
            bool done = false;
            if (entry is UndoAction action)
                done = action.Undo(view);
            else
                UndoCommand(entry, ref done);
            RedoList.Add(entry);
            return done;
        }

        /// <summary>Undoes entries until the undo list holds <paramref name="count"/> of them.</summary>
        public bool Undo(int count)
        {
            bool done = false;
            while (UndoList.Count > count && UndoList.Count > 0)
                done = Undo();
            return done;
        }

        public bool Redo()
        {
            if (RedoList.Count == 0)
                return false;
            object entry = RedoList[RedoList.Count - 1];
            RedoList.RemoveAt(RedoList.Count - 1);
            bool done = false;
            if (entry is Action action)
            {
                action.PerformAction(view);
                done = true;
            }
            else
                RedoCommand(entry, ref done);
            UndoList.Add(entry);
            return done;
        }

        /// <summary>Redoes entries until the redo list holds <paramref name="count"/> of them.</summary>
        public bool Redo(int count)
        {
            bool done = false;
            while (RedoList.Count > count && RedoList.Count > 0)
                done = Redo();
            return done;
        }

        partial void UndoCommand(object entry, ref bool done);

        partial void RedoCommand(object entry, ref bool done);
    }
}
