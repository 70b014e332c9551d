/*
 * Installs a keyboard hook on the current thread and turns each key message into a KeyDown or
 * KeyUp event, with subscribers ranked by priority. CoreHookProc builds the key data from the
 * message plus the modifier keys currently held, then raises the matching event. If a handler sets
 * Handled, the message is swallowed; otherwise it passes to the next hook. SetPriority stores a
 * priority per subscriber object, and dispatch reads it: High handlers run first, then Medium,
 * unregistered and static handlers, then Low. Dispatch stops at the first handler that marks the
 * key handled.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Forms
{
	/// <summary>
	/// 提供一个用于监视 Windows 按键消息的钩子。
	/// </summary>
	internal class KeyboardHook : LocalHookBase
	{
		// Events
		/// <summary>
		/// 当用户按下一个键时发生。
		/// </summary>
		public event KeyEventHandler KeyDown;
		/// <summary>
		/// 当用户释放一个键时发生。
		/// </summary>
		public event KeyEventHandler KeyUp;

		// Constant
		/// <summary>
		/// 数据插槽名，在线程上用于区分多个对象。
		/// </summary>
        public static string DataSlotName = "KeyboardHook";

		// Fields
		
		/// <summary>
		/// 优先级
		/// </summary>
		private Dictionary<object, HookPriority> _priorities = new Dictionary<object, HookPriority>();



		// Constructors
		/// <summary>
		/// 初始化 KeyboardHook 类的新实例。
		/// </summary>
		public KeyboardHook()
			: base(HookType.Keyboard)
		{
		}

		// Properties
		/// <summary>
		/// 获取一个所有订阅了 KeyDown 事件的对象列表。
		/// </summary>
		public ArrayList KeyDownTargetList
		{
			// Lists the objects behind instance handlers; static handlers have no target and are
			// left out, and an object subscribed twice appears twice.
			get
			{
				ArrayList list = new ArrayList();
				if (KeyDown != null)
				{
					Delegate[] invocationList = KeyDown.GetInvocationList();
					foreach (Delegate invocation in invocationList)
					{
						if (invocation.Target != null)
							list.Add(invocation.Target);
					}
				}
				return list;
			}
		}

		/// <summary>
		/// 获取一个所有订阅了 KeyUp 事件的对象列表。
		/// </summary>
		public ArrayList KeyUpTargetList
		{
			get
			{
				ArrayList list = new ArrayList();
				if (KeyUp != null)
				{
					Delegate[] invocationList = KeyUp.GetInvocationList();
					foreach (Delegate invocation in invocationList)
					{
						if (invocation.Target != null)
							list.Add(invocation.Target);
					}
				}
				return list;
			}
		}

		// Methods
		/// <summary>
		/// 设置指定的对象的优先级
		/// </summary>
		public void SetPriority(object obj, HookPriority priority)
		{
			// Indexer assignment, so setting a priority again for the same object replaces the
			// earlier one.
			_priorities[obj] = priority;
		}

        protected override int CoreHookProc(
            int code, IntPtr wParam, IntPtr lParam)
        {
            HookCode hookCode = (HookCode)code;
            if (hookCode == HookCode.Action)
            {
                // Combines the key code with the modifiers held now, so A pressed while Ctrl is
                // down yields Keys.A | Keys.Control.
                Keys vkCode = (Keys)((int)wParam | (int)Control.ModifierKeys);
                KeyEventArgs e = new KeyEventArgs(vkCode);
                // A clear top bit in lParam is taken as a key press, and a set bit as a release.
                bool KeyDown = ((uint)lParam & 0x80000000u) == 0;
                if (KeyDown)
                    OnKeyDown(e);
                else
                    OnKeyUp(e);
                // Returning 1 and skipping CallNextHookEx stops the message from going on through
                // the rest of the hook chain.
                if (e.Handled)
                    return 1;
            }
            return base.CoreHookProc(code, wParam, lParam);
        }

		/// <summary>
		/// 引发 KeyDown 事件。
		/// </summary>
		protected virtual void OnKeyDown(KeyEventArgs e)
		{
			if (KeyDown != null)
			{
				// The invocation list is copied once and scanned three times, one pass per
				// priority band, each pass in subscription order.
				Delegate[] invocationList = KeyDown.GetInvocationList();
				foreach (KeyEventHandler handler in invocationList)
				{
					if (handler.Target != null && _priorities.ContainsKey(handler.Target) && _priorities[handler.Target] == HookPriority.High)
					{
						handler(this, e);
						if (e.Handled)
							return;
					}
				}
				foreach (KeyEventHandler handler in invocationList)
				{
					// This middle pass also takes static handlers and objects never given a
					// priority, so Medium acts as the default band.
					if (handler.Target == null || handler.Target != null && !_priorities.ContainsKey(handler.Target) || handler.Target != null && _priorities[handler.Target] == HookPriority.Medium)
					{
						handler(this, e);
						if (e.Handled)
							return;
					}
				}
				foreach (KeyEventHandler handler in invocationList)
				{
					if (handler.Target != null && _priorities.ContainsKey(handler.Target) && _priorities[handler.Target] == HookPriority.Low)
					{
						handler(this, e);
						if (e.Handled)
							return;
					}
				}
			}
		}

		/// <summary>
		/// 引发 KeyUp 事件。
		/// </summary>
		protected virtual void OnKeyUp(KeyEventArgs e)
		{
			// Uses the same three-band dispatch as OnKeyDown, stopping once Handled is set.
			if (KeyUp != null)
			{
				Delegate[] invocationList = KeyUp.GetInvocationList();
				foreach (KeyEventHandler handler in invocationList)
				{
					if (handler.Target != null && _priorities.ContainsKey(handler.Target) && _priorities[handler.Target] == HookPriority.High)
					{
						handler(this, e);
						if (e.Handled)
							return;
					}
				}
				foreach (KeyEventHandler handler in invocationList)
				{
					if (handler.Target == null || handler.Target != null && !_priorities.ContainsKey(handler.Target) || handler.Target != null && _priorities[handler.Target] == HookPriority.Medium)
					{
						handler(this, e);
						if (e.Handled)
							return;
					}
				}
				foreach (KeyEventHandler handler in invocationList)
				{
					if (handler.Target != null && _priorities.ContainsKey(handler.Target) && _priorities[handler.Target] == HookPriority.Low)
					{
						handler(this, e);
						if (e.Handled)
							return;
					}
				}
			}
		}
	}

}
