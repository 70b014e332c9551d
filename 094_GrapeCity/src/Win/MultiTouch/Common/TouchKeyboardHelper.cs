/*
 * Controls two on-screen keyboards from outside their own code. The system touch keyboard is found
 * by its window class, queried for visibility and bounds, closed with a posted system command, and
 * started by launching TabTip.exe from the common program files folder. A separate keyboard window
 * is found by its title and hidden or shown again. The WOW64 detection at the end picks the right
 * program files folder for a 32-bit process on 64-bit Windows. Each query looks the window up
 * again, and only the registered message ID is cached.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using WF = System.Windows.Forms;

namespace GrapeCity.Win.MultiTouch.Common
{
    /// <summary>
    /// タッチキーボード起動のためにTabtip.exeを起動するためのヘルパークラス
    /// </summary>
    internal class TouchKeyboardHelper
    {
        /// <summary>
        /// Signature for IsWow64Process, called through a pointer looked up at run time; when
        /// kernel32 lacks the export, the lookup returns null and the process is treated as not
        /// running under WOW64.
        /// </summary>
        private delegate bool IsWow64ProcessDelegate([In] IntPtr handle, [Out] out bool isWow64Process);

        /// <summary>
        /// Zero means not yet registered; a failed registration also returns zero, so the next read
        /// tries again.
        /// </summary>
        private static int _tabletInputPanelOpeningMsgId;

        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern int RegisterWindowMessage(string lpString);

        [DllImport("kernel32", SetLastError = true)]
        private static extern IntPtr LoadLibrary(string libraryName);

        [DllImport("kernel32", SetLastError = true)]
        private static extern IntPtr GetProcAddress(IntPtr hwnd, string procedureName);


        /// <summary>
        /// TabletPCの入力パネルを開くリクエストを取得
        /// </summary>
        public static int WM_TabletInputPanelOpening
        {
            get
            {
                if (_tabletInputPanelOpeningMsgId == 0)
                {
                    _tabletInputPanelOpeningMsgId = RegisterWindowMessage("TabletInputPanelOpening");
                }
                return _tabletInputPanelOpeningMsgId;
            }
        }

        /// <summary>
        /// Tipの枠が表示されているかどうかを返す。
        /// </summary>
        public static bool Visible
        {
            get
            {
                IntPtr handle = TouchKeyboardHelper.GetHandle();
                // Counts as visible only when the window exists and is both enabled and visible.
                return ((handle != IntPtr.Zero) && User32.IsWindowEnabled(handle) && User32.IsWindowVisible(handle));
            }
        }


        /// <summary>
        /// Tipの枠のBoundを返す。
        /// </summary>
        /// <returns></returns>
        public static Rectangle GetBounds()
        {
            IntPtr handle = TouchKeyboardHelper.GetHandle();
            if (handle == IntPtr.Zero)
            {
                return Rectangle.Empty;
            }
            User32.tagRECT rectangle;
            User32.GetWindowRect(handle, out rectangle);
            // RECT holds edges while Rectangle wants a size: left 100 and right 900 give width
            // 800.
            return new Rectangle(rectangle.left, rectangle.top, rectangle.right - rectangle.left, rectangle.bottom - rectangle.top);
        }

        /// <summary>
        /// Tipを開く。
        /// </summary>
        public static void Open()
        {
            // Disposing the Process object frees only the local handle, and the started keyboard
            // keeps running; a missing TabTip.exe makes the call do nothing.
            using (Process process = new Process())
            {
                string commonProgramFilesFolder = TouchKeyboardHelper.GetCommonProgramFilesFolder();

                string TabTip_FilePath = commonProgramFilesFolder + @"\microsoft shared\ink\TabTip.exe";
                if (!File.Exists(TabTip_FilePath)) return;
                process.StartInfo.FileName = TabTip_FilePath;
                process.Start();
            }
        }


        /// <summary>
        /// Tipを閉じる。
        /// </summary>
        public static void Close()
        {
            IntPtr handle = TouchKeyboardHelper.GetHandle();
            if (handle != IntPtr.Zero)
            {
                // Posted, not sent, so the call returns before the keyboard has closed.
                User32.PostMessage(handle, User32.WM_SYSCOMMAND, new IntPtr(User32.SC_CLOSE), IntPtr.Zero);
            }
        }

        /// <summary>
        /// 独自のタッチキーボードが表示中かどうかを調べる
        /// </summary>
        /// <returns></returns>
        public static bool IsGcTouchKeyBoardShowing()
        {
            bool showing = false;

            IntPtr handle = User32.FindWindow(null, "InputManGcTouchKeyboard");
            if (handle != IntPtr.Zero && User32.IsWindowEnabled(handle) && User32.IsWindowVisible(handle))
            {
                showing = true;
            }

            return showing;
        }

        /// <summary>
        /// 独自のタッチキーボードを非表示にする
        /// </summary>
        /// <returns></returns>
        public static void CloseGcTouchKeyBoard()
        {
            IntPtr handle = User32.FindWindow(null, "InputManGcTouchKeyboard");

            if (handle != IntPtr.Zero)
            {
                // Control.FromHandle finds only windows backed by this process's controls, so a
                // keyboard window owned elsewhere is not hidden here, while ReShowGcTouchKeyBoard
                // uses ShowWindow, which accepts any window.
                WF.Control control = WF.Control.FromHandle(handle);
                if (control != null)
                {
                    control.Visible = false;
                }
            }
        }

        public static void ReShowGcTouchKeyBoard()
        {
            IntPtr handle = User32.FindWindow(null, "InputManGcTouchKeyboard");

            if (handle != IntPtr.Zero)
            {
                // Shows the window without giving it focus, so the control being typed into stays
                // active.
                User32.ShowWindow(handle, User32.SW_SHOWNOACTIVATE);
            }
        }



        private static string GetCommonProgramFilesFolder()
        {
            // A 32-bit process under WOW64 gets the x86 common files folder from GetFolderPath, so
            // the native folder is read from CommonProgramW6432 instead.
            if (TouchKeyboardHelper.IsWow64Process())
            {
                return System.Environment.GetEnvironmentVariable("CommonProgramW6432");
            }
            else
            {
                return System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonProgramFiles);
            }
        }

        private static IntPtr GetHandle()
        {
            return User32.FindWindow("IPTip_Main_Window", "");
        }


        private static bool IsOS64Bit()
        {
            if ((IntPtr.Size == 8) || ((IntPtr.Size == 4) && IsWow64Process()))
            {
                return true;
            }
            return false;
        }
        private static IsWow64ProcessDelegate GetIsWow64ProcessDelegate()
        {
            IntPtr handle = TouchKeyboardHelper.LoadLibrary("kernel32");
            if (handle != IntPtr.Zero)
            {
                IntPtr procAddress = TouchKeyboardHelper.GetProcAddress(handle, "IsWow64Process");
                if (procAddress != IntPtr.Zero)
                {
                    return (IsWow64ProcessDelegate)Marshal.GetDelegateForFunctionPointer(procAddress, typeof(IsWow64ProcessDelegate));
                }
            }
            return null;
        }

        private static bool IsWow64Process()
        {
            // A 64-bit process can never be a WOW64 process.
            if (IntPtr.Size != 4)
            {
                return false;
            }
            // Versions 6.1 and 6.2 pass this check and rely on ProgramW6432 being set; 6.0, or any
            // version whose minor part is 0, falls through to calling IsWow64Process.
            if ((Environment.OSVersion.Version.Major >= 6) &&
                (Environment.OSVersion.Version.Minor >= 1))
            {
                return !String.IsNullOrEmpty(
                    Environment.GetEnvironmentVariable("ProgramW6432"));
            }

            IsWow64ProcessDelegate fnIsWow64Process = GetIsWow64ProcessDelegate();
            if (fnIsWow64Process == null)
            {
                return false;
            }
            bool isWow64Process;
            bool retVal = fnIsWow64Process(
                Process.GetCurrentProcess().Handle, out isWow64Process
                );

            // A failed call counts as not WOW64.
            return retVal ? isWow64Process : false;
        }

    }
}
