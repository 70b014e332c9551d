/*
 * Event arguments that carry the ExitKeys value read through Key; the key is set once in the
 * constructor and cannot change.
 */
using System;
using System.Windows.Forms;


namespace GrapeCity.Win.Spread.InputMan.CellType
{
    public class KeyExitEventArgs : EventArgs
    {
        private readonly ExitKeys _key;
        public ExitKeys Key
        {
            get
            {
                return this._key;
            }
        }

        public KeyExitEventArgs(ExitKeys key)
        {
            this._key = key;
        }

    }
}
