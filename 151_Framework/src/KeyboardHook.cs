/*
 * Keyboard hook that turns each WH_KEYBOARD callback into a KeyDown or KeyUp event and lets
 * subscribers swallow the key. Subscriber objects can be ranked with SetPriority. Dispatch first
 * runs handlers whose target is First, then unranked or Default ones, then Latest ones, each group
 * in subscription order, and stops at the first handler that sets Handled. In that case the hook
 * procedure returns 1 instead of deferring to the base procedure. The target-list properties
 * expose which objects are subscribed.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using HookType = GrapeCity.Framework.Views.HookType;
using HookPriority = GrapeCity.Framework.Views.HookPriority;
using km = GrapeCity.Framework.Views.km;
using MessageFilterHandler2 = GrapeCity.Framework.Views.MessageFilterHandler2;

	class KeyboardHook : HookBase
	{
		public static string HookName = "KeyboardHook";

        public event KeyEventHandler KeyDown;
        public event KeyEventHandler KeyUp;
        /// <summary>
        /// Keyed by the handler's target object, so one priority covers every KeyDown and KeyUp
        /// handler on that instance; static handlers have no target and always run in the middle
        /// group.
        /// </summary>
        private Dictionary<object, HookPriority> _targetPriorityDict = new Dictionary<object, HookPriority>();
        public KeyboardHook()
            : base(HookType.WH_KEYBOARD)
        {
        }

        /// <summary>
        /// Builds a fresh list of the objects behind KeyDown handlers; static handlers are skipped
        /// and an object subscribed twice appears twice.
        /// </summary>
        public ArrayList KeyDownTargetList
        {
            get
            {
                ArrayList list = new ArrayList();
                if (KeyDown != null)
                {
                    foreach (Delegate d in KeyDown.GetInvocationList())
                    {
                        if (d.Target != null)
                        {
                            list.Add(d.Target);
                        }
                    }
                }
                return list;
            }
        }
        /// <summary>
        /// Same as KeyDownTargetList, over KeyUp handlers.
        /// </summary>
        public ArrayList KeyUpTargetList
        {
            get
            {
                ArrayList list = new ArrayList();
                if (KeyUp != null)
                {
                    foreach (Delegate d in KeyUp.GetInvocationList())
                    {
                        if (d.Target != null)
                        {
                            list.Add(d.Target);
                        }
                    }
                }
                return list;
            }
        }

        public void SetPriority(object target, HookPriority priority)
        {
            _targetPriorityDict[target] = priority;
        }

        protected override int CoreHookProc(int nCode, nint wParam, nint lParam)
        {
            if (nCode == 0)
            {
                // wParam carries the virtual-key code; the current modifier state is ORed in so
                // handlers see combinations such as Ctrl+A.
                var eventArgs = new KeyEventArgs((Keys)(((int)wParam | (int)Control.ModifierKeys)));
                // Bit 31 of lParam is the transition state: clear while the key is pressed, set
                // when it is released.
                if ((((int)lParam & 0x80000000)) == 0)
                {
                    OnKeyDown(eventArgs);
                }
                else
                {
                    OnKeyUp(eventArgs);
                }

                // Returning nonzero stops the keystroke from being passed on.
                if (eventArgs.Handled)
                {
                    return 1;
                }
            }

            return base.CoreHookProc(nCode, wParam, lParam);
        }

        /// <summary>
        /// The invocation list is captured once, so subscriptions changed by a handler take effect
        /// on the next key.
        /// </summary>
        protected virtual void OnKeyDown(KeyEventArgs e)
        {
            if (KeyDown != null)
            {
                var handlers = KeyDown.GetInvocationList();
                foreach (KeyEventHandler handler in handlers)
                {
                    if (handler.Target != null && _targetPriorityDict.ContainsKey(handler.Target) && _targetPriorityDict[handler.Target] == HookPriority.First)
                    {
                        handler.Invoke(this, e);
                        if (e.Handled)
                        {
                            return;
                        }
                    }
                }
                foreach (KeyEventHandler handler in handlers)
                {
                    // Middle group: static handlers, targets never given a priority, and targets
                    // set to Default.
                    if (handler.Target == null || (handler.Target != null && !_targetPriorityDict.ContainsKey(handler.Target)) || ((handler.Target != null && _targetPriorityDict[handler.Target] == HookPriority.Default)))
                    {
                        handler.Invoke(this, e);
                        if (e.Handled)
                        {
                            return;
                        }
                    }
                }
                foreach (KeyEventHandler handler in handlers)
                {
                    if (handler.Target != null && _targetPriorityDict.ContainsKey(handler.Target) && _targetPriorityDict[handler.Target] == HookPriority.Latest)
                    {
                        handler.Invoke(this, e);
                        if (e.Handled)
                        {
                            return;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Same three-pass order as OnKeyDown, over KeyUp handlers.
        /// </summary>
        protected virtual void OnKeyUp(KeyEventArgs e)
        {
            if (KeyUp != null)
            {
                var handlers = KeyUp.GetInvocationList();
                foreach (KeyEventHandler handler in handlers)
                {
                    if (handler.Target != null && _targetPriorityDict.ContainsKey(handler.Target) && _targetPriorityDict[handler.Target] == HookPriority.First)
                    {
                        handler.Invoke(this, e);
                        if (e.Handled)
                        {
                            return;
                        }
                    }
                }
                foreach (KeyEventHandler handler in handlers)
                {
                    if (handler.Target == null || (handler.Target != null && !_targetPriorityDict.ContainsKey(handler.Target)) || ((handler.Target != null && _targetPriorityDict[handler.Target] == HookPriority.Default)))
                    {
                        handler.Invoke(this, e);
                        if (e.Handled)
                        {
                            return;
                        }
                    }
                }
                foreach (KeyEventHandler handler in handlers)
                {
                    if (handler.Target != null && _targetPriorityDict.ContainsKey(handler.Target) && _targetPriorityDict[handler.Target] == HookPriority.Latest)
                    {
                        handler.Invoke(this, e);
                        if (e.Handled)
                        {
                            return;
                        }
                    }
                }
            }
        }
	}
