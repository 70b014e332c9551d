/*
 * Base class for background field-discovery jobs. A subclass overrides ThreadProc to do its work,
 * records failures with SetException, and then calls the base ThreadProc. The base raises
 * ResultReady unless Abort was called first. Abort only sets a flag and does not stop work that is
 * already running. Errors are stored rather than thrown, and consumers read them back through
 * HasException and GetException.
 */
using System;

namespace GrapeCity.QuaveRen.Design.ReportExplorer
{
    internal abstract class AsyncFieldInfo : IDisposable
    {
        private bool _aborted;
        private Exception _storedException;

        public bool IsAborted
        {
            get { return _aborted; }
        }
        
        /// <summary>
        /// Because this is an explicit interface implementation, Dispose can only be reached
        /// through an IDisposable reference or a using statement.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose(true);
        }

        public event EventHandler ResultReady;

        public virtual void ThreadProc()
        {
            // The event is raised with this as the sender and null event arguments.
            if (ResultReady != null && !_aborted)
                ResultReady(this, null);
        }

        public void Abort()
        {
            _aborted = true;
        }

        /// <summary>
        /// Each call replaces any exception stored earlier.
        /// </summary>
        public void SetException(string message)
        {
            _storedException = new Exception(message);
        }

        public void SetException(Exception e)
        {
            _storedException = e;
        }

        public bool HasException()
        {
            return _storedException != null;
        }

        public Exception GetException()
        {
            return _storedException;
        }
        protected abstract void Dispose(bool disposing); 
    }
}
