using System;

namespace GrapeCity.QuaveRen.Core.Document.Support
{
    /// <summary>
    /// Encapsulates action to be performed on item release.
    /// </summary>
    /// <typeparam name="T">Type of the released item.</typeparam>
    internal sealed class DisposableAction<T> : IDisposable
    {
        /// <summary>
        /// The item may be null or default. Only the action is required.
        /// </summary>
        public DisposableAction(Action<T> disposeAction, T item)
        {
            if(disposeAction == null)
            {
                throw new ArgumentNullException("disposeAction");
            }
            _disposeAction = disposeAction;
            _item = item;
        }

        #region IDisposable Members

        /// <summary>
        /// Runs the action on every call. Nothing guards against repeated Dispose calls.
        /// </summary>
        public void Dispose()
        {
            _disposeAction(_item);
        }

        #endregion

        private readonly Action<T> _disposeAction;
        private readonly T _item;
    }

}
