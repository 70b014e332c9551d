/*
 * Holds a sequence of virtual-key codes for one Japanese symbol and replays it as simulated
 * keystrokes. The sequence is sent in one of two ways. If it is exactly two codes and the first is
 * 16 (the Shift virtual-key code, Keys.ShiftKey), the second key is pressed while Shift is held.
 * Otherwise each code is passed in turn to KeyboardHelper.RaiseKeyboardEvent.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Platform;



namespace GrapeCity.Win.Core
{
    internal class JapaneseSymbol
    {
        /// <summary>
        /// Set from the constructor's array; the Codes getter only creates an empty list if this is
        /// still null.
        /// </summary>
        List<int> _codes;

        public List<int> Codes
        {
            get
            {
                if (_codes == null)
                {
                    _codes = new List<int>();
                }
                return _codes;
            }
        }

        public JapaneseSymbol(int[] codesArray)
        {
            _codes = new List<int>(codesArray);
        }

        public void RaiseKeyboardEvent()
        {
            if (_codes == null) return;
            // Shift goes down, the key goes down and up, then Shift goes up, so the target sees a
            // single shifted keystroke rather than two separate keys.
            if (_codes[0] == 16 && _codes.Count == 2)
            {
                RaiseKeyboardEventForTowKeysAndFirstIsShiftKey();
            }
            else
            {
                RaiseKeyboardEvnetOneByOne();
            }
        }

        void RaiseKeyboardEventForTowKeysAndFirstIsShiftKey()
        {
            GrapeCity.Framework.Spread.InputMan.CellType.Platform.UnsafeNativeMethods.keybd_event((byte)_codes[0], (byte)(0), 0, IntPtr.Zero);
            GrapeCity.Framework.Spread.InputMan.CellType.Platform.UnsafeNativeMethods.keybd_event((byte)_codes[1], (byte)(0), 0, IntPtr.Zero);
            GrapeCity.Framework.Spread.InputMan.CellType.Platform.UnsafeNativeMethods.keybd_event((byte)_codes[1], (byte)(0), NativeConstants.KEYEVENTF_KEYUP, IntPtr.Zero);
            GrapeCity.Framework.Spread.InputMan.CellType.Platform.UnsafeNativeMethods.keybd_event((byte)_codes[0], (byte)(0), NativeConstants.KEYEVENTF_KEYUP, IntPtr.Zero);
        }

        void RaiseKeyboardEvnetOneByOne()
        {
            // Each code is routed with ImeMode.Alpha, so codes 1–254 become a plain press and
            // release and larger codes go through KeyboardHelper's symbol lookup.
            for (int i = 0; _codes != null && i < _codes.Count; i++)
            {
                KeyboardHelper.RaiseKeyboardEvent(_codes[i], ImeMode.Alpha);
            }
        }
    }
}
