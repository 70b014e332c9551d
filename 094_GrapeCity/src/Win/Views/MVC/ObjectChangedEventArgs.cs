/*
 * Carries change details to handlers: an untyped DirtyParts object and whether a redraw is needed,
 * both set by the constructor and writable afterwards.
 */
using System;

namespace GrapeCity.Win.Views.MVC
{
    class ObjectChangedEventArgs : EventArgs
    {
        object _dirtyParts;
        bool _isNeedRedraw;
        public ObjectChangedEventArgs( object dirtyParts, bool isNeedRedraw )
        {
            this._dirtyParts = dirtyParts;
            this._isNeedRedraw = isNeedRedraw;
        }
        public object DirtyParts
        {
            get { return _dirtyParts; }
            set { _dirtyParts = value; }
        }

        public bool IsNeedRedraw
        {
            get { return _isNeedRedraw; }
            set { _isNeedRedraw = value; }
        }
    }
}
