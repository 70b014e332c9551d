/*
 * Models one undo step as a mutable record: the operation kind and its payload object, plus an
 * update reason, an update count, flags and a Point position. Every property is a virtual plain
 * get/set over its own backing field.
 */
using VelneNo.Common;
using System.Drawing;

namespace VelneNo.Editor.TextSource
{
    internal class UndoData : IUndoData
    {
        private UndoOperation operation;

        private UpdateReason reason;

        private int updateCount;

        private UndoFlags undoFlag;

        private object data;

        private Point position;

        /// <summary>
        /// Reason starts as UpdateReason.Other. UpdateCount, UndoFlag and Position keep their
        /// defaults (zero, the enum's zero value and (0,0)) until set.
        /// </summary>
        public UndoData(UndoOperation operation, object data)
        {
            this.Operation = operation;
            this.Data = data;
            this.Reason = UpdateReason.Other;
        }

        public virtual UndoOperation Operation
        {
            get { return operation; }
            set { operation = value; }
        }

        public virtual UpdateReason Reason
        {
            get { return reason; }
            set { reason = value; }
        }

        public virtual int UpdateCount
        {
            get { return updateCount; }
            set { updateCount = value; }
        }

        public virtual UndoFlags UndoFlag
        {
            get { return undoFlag; }
            set { undoFlag = value; }
        }

        public virtual object Data
        {
            get { return data; }
            set { data = value; }
        }

        public virtual Point Position
        {
            get { return position; }
            set { position = value; }
        }
    }
}
