/*
 * Carries the outcome of an update from the internet to event handlers: the parameterless
 * constructor leaves Error null, and the other stores the exception raised during the update.
 */
using System;

namespace GrapeCity.Win.JPAddress
{
    /// <summary>
    /// インターネットからのアップデート結果を提供します。
    /// </summary>
    public class UpdateCompletedEventArgs : EventArgs
    {
        private Exception _error;

        internal UpdateCompletedEventArgs()
        {
        }

        internal UpdateCompletedEventArgs(Exception error)
        {
            _error = error;
        }

        /// <summary>
        /// インターネット更新時に発生した例外情報を取得します。
        /// </summary>
        public Exception Error
        {
            get { return _error; }
        }
    }
}
