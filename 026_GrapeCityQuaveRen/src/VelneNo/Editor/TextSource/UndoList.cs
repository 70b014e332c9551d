/*
 * Holds undo entries in a List and keeps UndoCount, the number of entries that are not a Navigate
 * with null Data. Add, RemoveAt and Clear adjust that count per entry, while Update recounts the
 * whole list. BeginUpdate/EndUpdate and DisableUpdate/EnableUpdate share one nesting counter, but
 * only EndUpdate recounts.
 */
using VelneNo.Common;
using System.Collections.Generic;

namespace VelneNo.Editor.TextSource
{
    internal class UndoList : List<IUndoData>, IUndoList
    {
        private int updateCount;
        private int undoCount;

        public virtual int BeginUpdate()
        {
            updateCount++;
            return updateCount;
        }

        public virtual int EndUpdate()
        {
            updateCount--;
            // Recounts only when the counter returns to exactly zero: Begin, Begin, End, End
            // recounts once, at the second End.
            if (updateCount == 0)
                Update();
            return updateCount;
        }

        public virtual int DisableUpdate()
        {
            updateCount++;
            return updateCount;
        }

        public virtual int EnableUpdate()
        {
            updateCount--;
            return updateCount;
        }

        public void Update()
        {
            undoCount = 0;
            foreach (IUndoData undo in this)
                if (!(undo.Operation == UndoOperation.Navigate && undo.Data == null))
                    undoCount++;
        }

        public virtual int UpdateCount
        {
            get { return updateCount; }
        }

        public new void Clear()
        {
            base.Clear();
            undoCount = 0;
        }

        public new void Add(IUndoData item)
        {
            base.Add(item);
            if (!(item.Operation == UndoOperation.Navigate && item.Data == null))
                undoCount++;
        }

        public new void RemoveAt(int index)
        {
            // The entry is read before removal so the decrement matches the entry actually being
            // dropped.
            IUndoData undo = this[index];
            if (!(undo.Operation == UndoOperation.Navigate && undo.Data == null))
                undoCount--;
            base.RemoveAt(index);
        }

        public int UndoCount
        {
            get { return undoCount; }
        }
    }
}
