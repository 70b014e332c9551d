/*
 * GetMessage hook that copies each retrieved native message, which lParam points to, into a
 * Windows Forms Message and offers it to PreFilterMessage subscribers. The hook returns 1 when one
 * of them claims the message.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using HookType = GrapeCity.Framework.Views.HookType;
using HookPriority = GrapeCity.Framework.Views.HookPriority;
using km = GrapeCity.Framework.Views.km;
using MessageFilterHandler2 = GrapeCity.Framework.Views.MessageFilterHandler2;

	class PreMessageFilter : HookBase
	{
		public PreMessageFilter()
			: base(HookType.WH_GETMESSAGE)
		{
		}

        public event MessageFilterHandler2 PreFilterMessage;

        protected override int CoreHookProc(int nCode, nint wParam, nint lParam)
        {
            if (nCode == 0)
            {
                NativeMessage m = (NativeMessage)Marshal.PtrToStructure(lParam, typeof(NativeMessage));
                Message msg = Message.Create(m.hwnd, m.message, m.wParam, m.lParam);
                if (OnPreProcessMessage(ref msg))
                {
                    return 1;
                }
            }

            return base.CoreHookProc(nCode, wParam, lParam);
        }

        protected virtual bool OnPreProcessMessage(ref Message msg)
        {
            if (PreFilterMessage != null)
            {
                Delegate[] hs = PreFilterMessage.GetInvocationList();
                // Walks the invocation list backwards, so the most recently added handler sees the
                // message first; the first handler to return true ends the walk.
                for (int i = hs.Length - 1; i >= 0; --i)
                {
                    if ((hs[i] as MessageFilterHandler2).Invoke(ref msg) == true) return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Mirrors the leading fields of the Win32 MSG structure; later fields are not read.
        /// </summary>
        private struct NativeMessage
        {
            public nint hwnd;
            public int message;
            public nint wParam;
            public nint lParam;
        }
	}
