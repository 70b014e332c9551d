/*
 * Starts in-place text editing when a plain printable key is pressed in the designer. OnKeyDown
 * lets the base handle the key first, then skips Alt or Control combinations and designers that
 * cannot enter edit mode. Otherwise it opens edit mode and pushes the same virtual key back into
 * the system input queue through SendInput. Whatever holds focus after edit mode opens then
 * processes the re-sent key, and the original event is marked handled.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Behaviors
{
    internal class TextEditBehavior : BehaviorBase
    {
        private readonly ReportDesigner.ReportDesigner _reportDesigner;

        public TextEditBehavior(ReportDesigner.ReportDesigner rd, BehaviorsGroup group)
            : base(group)
        {
            _reportDesigner = rd;
        }

        public override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Handled)
                return;
            // Shift is not excluded, so Shift plus a letter still opens edit mode.
            if (e.Alt || e.Control)
                return;
            if (_reportDesigner == null)
                return;
            if (!_reportDesigner.CanEnterEditMode)
                return;

            // Example: Keys.A reaches the default branch and opens edit mode; Keys.F2 or Keys.Left
            // does not.
            if (IsValidKey(e.KeyCode))
            {
                _reportDesigner.OpenEditMode();

                Utils.ReSendInput(e);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Returns false for navigation, editing, function, lock, modifier and system keys and true
        /// for everything else, so letters, digits, punctuation and space qualify.
        /// </summary>
        private static bool IsValidKey(Keys data)
        {
            switch (data)
            {
                case Keys.Back:
                case Keys.Tab:
                case Keys.Return:
                case Keys.ShiftKey:
                case Keys.ControlKey:
                case Keys.Capital:
                case Keys.Escape:
                case Keys.Print:
                case Keys.Snapshot:
                case Keys.LWin:
                case Keys.RWin:
                case Keys.Apps:
                case Keys.Left:
                case Keys.Up:
                case Keys.Right:
                case Keys.Down:
                case Keys.Delete:
                case Keys.Insert:
                case Keys.Home:
                case Keys.End:
                case Keys.PageUp:
                case Keys.PageDown:
                case Keys.F1:
                case Keys.F2:
                case Keys.F3:
                case Keys.F4:
                case Keys.F5:
                case Keys.F6:
                case Keys.F7:
                case Keys.F8:
                case Keys.F9:
                case Keys.F10:
                case Keys.F11:
                case Keys.F12:
                case Keys.F13:
                case Keys.F14:
                case Keys.F15:
                case Keys.F16:
                case Keys.F17:
                case Keys.F18:
                case Keys.F19:
                case Keys.F20:
                case Keys.F21:
                case Keys.F22:
                case Keys.NumLock:
                case Keys.Scroll:
                case Keys.Shift:
                case Keys.Control:
                case Keys.Alt:
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Win32 interop that builds one keyboard INPUT record for the key code and hands it to
        /// SendInput, choosing the record layout by process bitness.
        /// </summary>
        private static class Utils
        {
            private const uint INPUT_KEYBOARD = 1;

            [DllImport("user32.dll")]
            public static extern uint SendInput(uint nInputs, ref INPUT pInputs, int cbSize);

            [DllImport("user32.dll")]
            public static extern uint SendInput(uint nInputs, ref INPUT64 pInputs, int cbSize);

            public static void ReSendInput(KeyEventArgs e)
            {
                // The 32-bit and 64-bit layouts differ in where the union starts, so the wrong
                // struct would put the key data at the wrong offset.
                if (Is64BitProcess())
                    ReSendInput64(e);
                else
                    ReSendInput32(e);
            }

            private static bool Is64BitProcess()
            {
                // Pointer size is 8 bytes only in a 64-bit process.
                return IntPtr.Size == 8;
            }

            private static void ReSendInput64(KeyEventArgs e)
            {
                INPUT64 input = new INPUT64();

                input.type = INPUT_KEYBOARD;
                input.ki.wScan = 0; //scan code is not filled
                input.ki.time = 0;
                input.ki.dwFlags = 0; // if value is 2 - than the key hit will be performed twice, so use zero !!
                input.ki.dwExtraInfo = 0;
                // Only the virtual-key code is set; with zero flags SendInput treats the record as
                // a key press.
                input.ki.wVk = (ushort)e.KeyCode;

                // The marshalled size of the struct is passed as cbSize, which SendInput compares
                // against the record size it expects.
                SendInput(INPUT_KEYBOARD, ref input, Marshal.SizeOf(input));

            }

            private static void ReSendInput32(KeyEventArgs e)
            {
                INPUT input = new INPUT();

                input.type = INPUT_KEYBOARD;
                input.ki.wScan = 0; //scan code is not filled
                input.ki.time = 0;
                input.ki.dwFlags = 0; // if value is 2 - than the key hit will be performed twice, so use zero !!
                input.ki.dwExtraInfo = 0;
                input.ki.wVk = (ushort)e.KeyCode;

                SendInput(INPUT_KEYBOARD, ref input, Marshal.SizeOf(input));
            }

            /// <summary>
            /// ki and mi share one offset because the native INPUT holds them as a union; only ki
            /// is filled here.
            /// </summary>
            [StructLayout(LayoutKind.Explicit, Pack = 1)]
            public struct INPUT
            {

                [FieldOffset(0)]
                public uint type;
                [FieldOffset(4)]//4 for 32bit system
                public KEYBDINPUT ki;
                [FieldOffset(4)]
                public MOUSEINPUT mi;
            };


            /// <summary>
            /// On 64-bit the union is aligned to 8 bytes because its members hold pointer-sized
            /// fields, so it starts at offset 8 instead of 4.
            /// </summary>
            [StructLayout(LayoutKind.Explicit, Pack = 1)]
            public struct INPUT64
            {

                [FieldOffset(0)]
                public uint type;

                [FieldOffset(8)]//8 for 64 bit system
                public KEYBDINPUT ki;
                [FieldOffset(8)]
                public MOUSEINPUT mi;
            };

            /// <summary>
            /// Managed mirror of the native keyboard record; ReSendInput fills it with zeros apart
            /// from the virtual-key code.
            /// </summary>
            public struct KEYBDINPUT
            {
                public ushort wVk;
                public ushort wScan;
                public uint dwFlags;
                public long time;
                public uint dwExtraInfo;
            }

            public struct MOUSEINPUT
            {
                public int dx;
                public int dy;
                public int mouseData;
                public int dwFlags;
                public int time;
                public IntPtr dwExtraInfo;
            }
        }
    }
}
