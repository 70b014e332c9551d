/*
 * UndoData is a plain record of one undo step, with its reason defaulting to Other. UndoList
 * stores these steps and keeps UndoCount, the number of entries that are not a Navigate operation
 * with null data. It adjusts that count in Add, RemoveAt and Clear and recounts it in Update.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using VelneNo.Common;

namespace VelneNo.Editor.TextSource {
  internal class UndoData : IUndoData {
    private UndoOperation operation;
    private UpdateReason reason;
    private int updateCount;
    private UndoFlags undoFlag;

    private object data;
    private Point position;

    public UndoData(UndoOperation operation, object data) {
      Operation = operation;
      Data = data;
      Reason = UpdateReason.Other;
    }

    public virtual UndoOperation Operation { get { return operation; } set { operation = value; } }
    public virtual UpdateReason Reason { get { return reason; } set { reason = value; } }
    public virtual int UpdateCount { get { return updateCount; } set { updateCount = value; } }
    public virtual UndoFlags UndoFlag { get { return undoFlag; } set { undoFlag = value; } }		

    public virtual object Data { get { return data; } set { data = value; } }
    public virtual Point Position { get { return position; } set { position = value; } }
  }

  internal class UndoList : System.Collections.Generic.List<IUndoData>, IUndoList, ICollection<IUndoData>, IEnumerable<IUndoData>, IUpdate {
    private int updateCount;

    public virtual int BeginUpdate() {
      updateCount++;
      return updateCount;
    }

    public virtual int EndUpdate() {
      updateCount--;
      // Only the outermost EndUpdate recounts. EnableUpdate shares the counter but never recounts.
      if (updateCount == 0) {
        Update();
      }
      return updateCount;
    }

    public virtual int DisableUpdate() {
      updateCount++;
      return updateCount;
    }

    public virtual int EnableUpdate() {
      updateCount--;
      return updateCount;
    }

    /// <summary>
    /// Recomputes undoCount from scratch. For example, a Navigate with null data, a Navigate with
    /// data and one other step give 2.
    /// </summary>
    public void Update() {
      undoCount = 0;      
      foreach(IUndoData item in this) {
        if(item.Operation != UndoOperation.Navigate || item.Data != null) {
          undoCount++;
        }
      }
    }

    public virtual int UpdateCount { get { return updateCount; } }

    #region ICollection<IUndoData> members and undoCount  
    private int undoCount;

    /// <summary>
    /// Clear, Add and RemoveAt hide the List methods rather than override them. Calls made through
    /// a List&lt;IUndoData&gt; reference, or base methods such as Insert, leave undoCount stale
    /// until Update runs.
    /// </summary>
    public void Clear() {
      base.Clear ();
      undoCount = 0;
    }

    public void Add(IUndoData item) {
      base.Add (item);
      if(item.Operation != UndoOperation.Navigate || item.Data != null) {
        undoCount++;
      }    
    }

    public void RemoveAt(int index) {
      // The item is read before removal so the count can be adjusted. A bad index throws here,
      // leaving the count unchanged.
      IUndoData item = this[index];
      if(item.Operation != UndoOperation.Navigate || item.Data != null) {
        undoCount--;
      }              
      base.RemoveAt (index);      
    }

    public int UndoCount { get { return undoCount; } }    
    #endregion
  }
}
