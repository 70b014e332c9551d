/*
 * Lets the report designer start in-place text editing when a plain typing key is pressed.
 * OnKeyDown screens the key: no Alt or Ctrl, a designer that allows edit mode, and a key not in
 * IsValidKey's excluded list. It then opens edit mode and replays the same key through the Win32
 * SendInput call, so the editor that just opened receives the keystroke that opened it. Utils
 * picks the 32-bit or 64-bit INPUT record layout by pointer size before calling SendInput.
 */
using System;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Behaviors
{
    internal class TextEditBehavior : BehaviorBase
    {
        /// <summary>
        /// Designer whose edit mode is opened; when null, OnKeyDown does nothing beyond the base
        /// handling.
        /// </summary>
        private readonly ReportDesigner.ReportDesigner _reportDesigner;

        public TextEditBehavior(ReportDesigner.ReportDesigner rd, BehaviorsGroup group)
            : base(group)
        {
            _reportDesigner = rd;
        }

        /// <summary>
        /// Base handling runs first so another behavior can claim the key through Handled. Edit
        /// mode is opened before the key is replayed so the injected keystroke reaches the editor.
        /// Setting Handled stops the original keystroke from also being processed by the designer.
        /// </summary>
        public override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Handled) return;
            // Alt and Ctrl combinations are left to other handlers; Shift is not checked here, so
            // Shift+A still starts editing.
            if (e.Alt || e.Control) return;
            if (_reportDesigner == null) return;
            if (!_reportDesigner.CanEnterEditMode) return;
            if (!IsValidKey(e.KeyCode)) return;
            _reportDesigner.OpenEditMode();
            Utils.ReSendInput(e);
            e.Handled = true;
        }

        /// <summary>
        /// Returns false for navigation, editing, lock, system and listed function keys, and true
        /// for every other key code. For example, Keys.A gives true and Keys.F5 gives false.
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
            }
            return true;
        }

        /// <summary>
        /// Builds a single keyboard INPUT record and passes it to user32 SendInput.
        /// </summary>
        private static class Utils
        {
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

            /// <summary>
            /// 32-bit layout: the type field sits at offset 0 and the keyboard and mouse data
            /// overlap at offset 4.
            /// </summary>
            [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Explicit, Pack = 1)]
            public struct INPUT
            {
                [System.Runtime.InteropServices.FieldOffset(0)] public uint type;
                [System.Runtime.InteropServices.FieldOffset(4)] public KEYBDINPUT ki;
                [System.Runtime.InteropServices.FieldOffset(4)] public MOUSEINPUT mi;
            }
            /// <summary>
            /// 64-bit layout: the overlapping keyboard and mouse data start at offset 8 to match
            /// the 64-bit Win32 INPUT structure.
            /// </summary>
            [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Explicit, Pack = 1)]
            public struct INPUT64
            {
                [System.Runtime.InteropServices.FieldOffset(0)] public uint type;
                [System.Runtime.InteropServices.FieldOffset(8)] public KEYBDINPUT ki;
                [System.Runtime.InteropServices.FieldOffset(8)] public MOUSEINPUT mi;
            }

            /// <summary>
            /// Both overloads bind to the same SendInput entry point and differ only in the record
            /// type, so the caller chooses the layout. cbSize tells SendInput how large one record
            /// is.
            /// </summary>
            [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SendInput")]
            public static extern uint SendInput(uint nInputs, ref INPUT pInputs, int cbSize);
            [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SendInput")]
            public static extern uint SendInput(uint nInputs, ref INPUT64 pInputs, int cbSize);

            private const uint INPUT_KEYBOARD = 1;

            public static void ReSendInput(KeyEventArgs e)
            {
                if (Is64BitProcess())
                {
                    ReSendInput64(e);
                }
                else
                {
                    ReSendInput32(e);
                }
            }

            private static bool Is64BitProcess()
            {
                // IntPtr.Size is 8 only in a 64-bit process, so a 32-bit process running on 64-bit
                // Windows gets 4 and uses INPUT.
                return IntPtr.Size == 8;
            }

            private static void ReSendInput64(KeyEventArgs e)
            {
                // dwFlags 0 sends a key-down event for the virtual key in wVk, which is taken from
                // KeyCode. For example, Keys.A (65) gives wVk 65. wScan is left at 0.
                INPUT64 keyboardInput = new INPUT64
                {
                    type = INPUT_KEYBOARD,
                    ki =
                    {
                        wScan = 0,
                        time = 0,
                        dwFlags = 0,
                        dwExtraInfo = 0,
                        wVk = (ushort) e.KeyCode
                    }
                };

                // Sends one record, sized by Marshal.SizeOf so cbSize matches the INPUT64 layout.
                SendInput(1, ref keyboardInput, System.Runtime.InteropServices.Marshal.SizeOf(keyboardInput));
            }


            /// <summary>
            /// Same record as ReSendInput64, built with the 32-bit INPUT layout.
            /// </summary>
            private static void ReSendInput32(KeyEventArgs e)
            {
                INPUT keyboardInput = new INPUT
                {
                    type = INPUT_KEYBOARD,
                    ki =
                    {
                        wScan = 0,
                        time = 0,
                        dwFlags = 0,
                        dwExtraInfo = 0,
                        wVk = (ushort) e.KeyCode
                    }
                };

                SendInput(1, ref keyboardInput, System.Runtime.InteropServices.Marshal.SizeOf(keyboardInput));
            }
        }
    }
}
