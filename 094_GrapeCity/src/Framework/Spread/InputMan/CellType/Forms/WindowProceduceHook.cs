/*
 * Hooks window procedure calls on the current thread and offers each message to PreProcessMessage
 * subscribers. When a subscriber returns true, dispatch ends and the hook returns 1 instead of
 * calling the next hook.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Forms
{
	/// <summary>
	/// 提供一个用于监视 Windows 进程调用的钩子。
	/// </summary>
	internal class WindowProceduceHook : LocalHookBase
	{
		// Events
		/// <summary>
		/// 当消息被引发前发生。
		/// </summary>
		public event PreProcessMessage PreProcessMessage;

		// Nested Type
        [StructLayout(LayoutKind.Sequential)]
		private struct CallWndProc
		{
            /// <summary>
            /// Field order matters: the structure is filled from native memory in exactly this
            /// sequence.
            /// </summary>
            public IntPtr lParam;
            public IntPtr wParam;
            public int message;
            public IntPtr hwnd;
		}
		// Constructors
		/// <summary>
		/// 初始化 WindowProceduceHook 类的新实例。
		/// </summary>
		public WindowProceduceHook()
			: base(HookType.CallWindowProcedure)
		{
		}

		/// <summary>
		/// 引发 PreProcessMessage 事件。
		/// </summary>
        protected virtual bool OnPreProcessMessage(ref Message m)
        {
            if (PreProcessMessage != null)
            {
                var invocationList = PreProcessMessage.GetInvocationList();
                // Walks the list backwards, so the most recently added handler is asked first; the
                // first handler to return true ends the walk.
                for (int i = invocationList.Length - 1; i >= 0; i--)
                {
                    PreProcessMessage handler =
                        invocationList[i] as PreProcessMessage;

                    if (handler(ref m))
                        return true;
                }
            }
            return false;
		}

        protected override int CoreHookProc(
            int code, IntPtr wParam, IntPtr lParam)
        {
            if (code == (int)HookCode.Action)
            {
                // lParam points to the call data, which is copied into a Message so handlers
                // receive the usual Windows Forms form.
                CallWndProc call = (CallWndProc)Marshal.PtrToStructure(
                    lParam, typeof(CallWndProc));
                Message message = new Message();
                message.HWnd = call.hwnd;
                message.WParam = call.wParam;
                message.LParam = call.lParam;
                message.Msg = call.message;
                if (OnPreProcessMessage(ref message))
                    return 1;
            }

            return base.CoreHookProc(code, wParam, lParam);
        }
	}

}
