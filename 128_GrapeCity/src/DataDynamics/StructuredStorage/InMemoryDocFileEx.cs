/*
 * Exposes an in-memory compound document as a COM IStorage, so structured-storage code can write
 * into it and then read its bytes back through GetDocFileBytes. Each IStorage call is forwarded.
 * CreateStream and CreateStorage go through the document object itself, while every other member
 * goes straight to the root storage taken from it at construction. Dispose releases only the
 * document object.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace DataDynamics.StructuredStorage
{
    [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, UnmanagedCode = true)]
    internal sealed class InMemoryDocFileEx : IStorage, IDisposable
    {
        /// <summary>
        /// The root storage is read once here and reused by each forwarding member below, so both
        /// fields are set before any IStorage call can run.
        /// </summary>
        public InMemoryDocFileEx()
        {
            _file = new InMemoryDocFile();
            _storage = ((InMemoryDocFile)_file).Storage;
        }

        /// <summary>
        /// Delegates to the same document object that the IStorage members below write through.
        /// </summary>
        public byte[] GetDocFileBytes()
        {
            return _file.GetDocFileBytes();
        }

        #region IStorage Members

        /// <summary>
        /// Creation is routed through the document object rather than the cached root storage,
        /// unlike the Open members.
        /// </summary>
        public IStream CreateStream(string pwcsName, STGM grfMode, int reserved1, int reserved2)
        {
            return _file.CreateIStream(pwcsName, grfMode, reserved1, reserved2);
        }

        public IStream OpenStream(string pwcsName, int reserved1, STGM grfMode, int reserved2)
        {
            return _storage.OpenStream(pwcsName, reserved1, grfMode, reserved2);
        }

        public IStorage CreateStorage(string pwcsName, STGM grfMode, int reserved1, int reserved2)
        {
            return _file.CreateStorage(pwcsName, grfMode, reserved1, reserved2);
        }

        public IStorage OpenStorage(string pwcsName, int pstgPriority, STGM grfMode, int snbExclude, int reserved)
        {
            return _storage.OpenStorage(pwcsName, pstgPriority, grfMode, snbExclude, reserved);
        }

        public void CopyTo(int ciidExclude, UUID rgiidExclude, string snbExclude, IStorage pstgDest)
        {
            _storage.CopyTo(ciidExclude, rgiidExclude, snbExclude, pstgDest);
        }

        public void MoveElementTo(string pwcsName, IStorage pstgDest, string pwcsNewName, STGMOVE grfFlags)
        {
            _storage.MoveElementTo(pwcsName, pstgDest, pwcsNewName, grfFlags);
        }

        public void Commit(STGC grfCommitFlags)
        {
            _storage.Commit(grfCommitFlags);
        }

        public void Revert()
        {
            _storage.Revert();
        }

        public IEnumSTATSTG EnumElements(int reserved1, int reserved2, int reserved3)
        {
            return _storage.EnumElements(reserved1, reserved2, reserved3);
        }

        public void DestroyElement(string pwcsName)
        {
            _storage.DestroyElement(pwcsName);
        }

        public void RenameElement(string pwcsOldName, string pwcsNewName)
        {
            _storage.RenameElement(pwcsOldName, pwcsNewName);
        }

        public void SetElementTimes(string pwcsName, decimal pctime, decimal patime, decimal pmtime)
        {
            _storage.SetElementTimes(pwcsName, pctime, patime, pmtime);
        }

        public void SetClass(UUID clsid)
        {
            _storage.SetClass(clsid);
        }

        public void SetStateBits(int grfStateBits, int grfMask)
        {
            _storage.SetStateBits(grfStateBits, grfMask);
        }

        public void Stat(out STATSTG pstatstg, STATFLAG grfStatFlag)
        {
            _storage.Stat(out pstatstg, grfStatFlag);
        }
        #endregion


        #region IDisposable Members

        /// <summary>
        /// Only the document object is disposed; the cached root storage is neither released
        /// separately nor cleared.
        /// </summary>
        public void Dispose()
        {
            _file.Dispose();
        }

        #endregion

        /// <summary>
        /// _file owns the document; _storage is its root IStorage, assigned once in the
        /// constructor.
        /// </summary>
        private IInMemoryDocFile _file = null;
        private IStorage _storage = null;
    }

}
