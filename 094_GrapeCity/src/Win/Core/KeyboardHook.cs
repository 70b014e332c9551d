/*
 * Turns thread-local keyboard hook callbacks into KeyDown and KeyUp events and runs their handlers
 * in three priority passes. The base class routes each callback to CoreHookProc. CoreHookProc
 * builds KeyEventArgs from the key code plus the current modifiers, then picks KeyDown or KeyUp
 * from the transition bit. SetPriority ranks handlers by their target object. A handler that sets
 * Handled stops the later handlers and makes the hook swallow the key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

using GrapeCity.Framework.Spread.InputMan.CellType.Platform;

namespace GrapeCity.Win.Core;

internal class KeyboardHook : LocalHookBase
{
	public static string DataSlotName = "Spread_IM_KeyboardHook";

	public KeyboardHook()
		: base(HookType.Keyboard)
	{
	}

	#region KeyDown

	public event KeyEventHandler KeyDown;

	/// <summary>
	/// Builds a new list on each read with the target of every instance handler; static handlers
	/// (null Target) are skipped, and a target subscribed twice appears twice.
	/// </summary>
	public ArrayList KeyDownTargetList
	{
		get
		{
			var list = new ArrayList();
			if (this.KeyDown != null)
			{
				Delegate[] handlers = this.KeyDown.GetInvocationList();
				foreach (Delegate handler in handlers)
				{
					if (handler.Target != null)
					{
						list.Add(handler.Target);
					}
				}
			}
			return list;
		}
	}

	/// <summary>
	/// Keyed by handler target, so one priority covers every handler on that object, for both
	/// events; a second call overwrites the first.
	/// </summary>
	private Dictionary<object, HookPriority> _priorities = new Dictionary<object, HookPriority>();
	public void SetPriority(object obj, HookPriority priority)
	{
		_priorities[obj] = priority;
	}

	protected override IntPtr CoreHookProc(int code, IntPtr wParam, IntPtr lParam)
	{
		HookCode iCode = (HookCode)code;
		if (iCode == HookCode.HC_ACTION)
		{
			// Modifiers are read at callback time and ORed in, so Ctrl+A arrives as Keys.A |
			// Keys.Control.
			var ke = new KeyEventArgs((Keys)wParam.ToInt32() | Control.ModifierKeys);
			// Bit 31 of lParam is clear while the key goes down; lParam 0x80000001 has it set and
			// counts as key-up. The 64-bit branch tests the same bit.
			bool down = (IntPtr.Size == 4) ?
				(lParam.ToInt32() & unchecked((int)0x80000000)) == 0 : (lParam.ToInt64() & 0x80000000L) == 0;
			if (down)
			{
				this.OnKeyDown(ke);
			}
			else
			{
				this.OnKeyUp(ke);
			}
			if (ke.Handled)
			{
				// A nonzero return keeps the key from the window; otherwise the next hook in the
				// chain runs.
				return new IntPtr(1);
			}
		}
		return base.CoreHookProc(code, wParam, lParam);
	}

	protected virtual void OnKeyDown(KeyEventArgs e)
	{
		if (this.KeyDown != null)
		{
			Delegate[] handlers = this.KeyDown.GetInvocationList();
			foreach (KeyEventHandler handler in handlers)
			{
				if (handler.Target != null && _priorities.ContainsKey(handler.Target) &&
					_priorities[handler.Target] == HookPriority.High)
				{
					handler(this, e);
					if (e.Handled)
						return;
				}
			}
			// Middle pass: static handlers, targets with no priority, and Medium; the Medium
			// lookup is reached only after ContainsKey succeeds.
			foreach (KeyEventHandler handler in handlers)
			{
				if (handler.Target == null ||
					(handler.Target != null && _priorities.ContainsKey(handler.Target) == false) ||
					(handler.Target != null && _priorities[handler.Target] == HookPriority.Medium))
				{
					handler(this, e);
					if (e.Handled)
						return;
				}
			}
			foreach (KeyEventHandler handler in handlers)
			{
				if (handler.Target != null && _priorities.ContainsKey(handler.Target) &&
					_priorities[handler.Target] == HookPriority.Low)
				{
					handler(this, e);
					if (e.Handled)
						return;
				}
			}
		}
	}

	#endregion

	#region KeyUp

	public event KeyEventHandler KeyUp;

	public ArrayList KeyUpTargetList
	{
		get
		{
			var list = new ArrayList();
			if (this.KeyUp != null)
			{
				Delegate[] handlers = this.KeyUp.GetInvocationList();
				foreach (Delegate handler in handlers)
				{
					if (handler.Target != null)
					{
						list.Add(handler.Target);
					}
				}
			}
			return list;
		}
	}

	protected virtual void OnKeyUp(KeyEventArgs e)
	{
		if (this.KeyUp != null)
		{
			Delegate[] handlers = this.KeyUp.GetInvocationList();
			foreach (KeyEventHandler handler in handlers)
			{
				if (handler.Target != null && _priorities.ContainsKey(handler.Target) &&
					_priorities[handler.Target] == HookPriority.High)
				{
					handler(this, e);
					if (e.Handled)
						return;
				}
			}
			foreach (KeyEventHandler handler in handlers)
			{
				if (handler.Target == null ||
				   (handler.Target != null && _priorities.ContainsKey(handler.Target) == false) ||
					(handler.Target != null && _priorities[handler.Target] == HookPriority.Medium))
				{
					handler(this, e);
					if (e.Handled)
						return;
				}
			}
			foreach (KeyEventHandler handler in handlers)
			{
				if (handler.Target != null && _priorities.ContainsKey(handler.Target) &&
					_priorities[handler.Target] == HookPriority.Low)
				{
					handler(this, e);
					if (e.Handled)
						return;
				}
			}
		}
	}

	#endregion
}
