/*
 * Abstract base collection that raises CollectionChanged after items are inserted, removed or
 * cleared: Add or Remove with the affected item, or Refresh with a null element after Clear.
 */
using System;
using System.Collections;
using System.ComponentModel;

namespace GrapeCity.Win.Calendar {
    [Serializable]
    public abstract class NotifyCollection : CollectionBase {
        #region Event implementation
    public event CollectionChangeEventHandler? CollectionChanged;

    /// <summary>
    /// Subclasses can override this to change or suppress notifications; handlers run only when
    /// some are attached.
    /// </summary>
    protected virtual void OnCollectionChanged( CollectionChangeEventArgs ccevent ) {
            CollectionChanged?.Invoke(this, ccevent);
        }
    protected override void OnInsertComplete( int index, object value ) { 
            OnCollectionChanged( new CollectionChangeEventArgs( CollectionChangeAction.Add, value ) );
        }
    protected override void OnRemoveComplete( int index, object value ) { 
            OnCollectionChanged( new CollectionChangeEventArgs( CollectionChangeAction.Remove, value ) );
        }
    protected override void OnClearComplete( ) { 
            OnCollectionChanged( new CollectionChangeEventArgs( CollectionChangeAction.Refresh, null ) );
        }
		#endregion
	}
}
