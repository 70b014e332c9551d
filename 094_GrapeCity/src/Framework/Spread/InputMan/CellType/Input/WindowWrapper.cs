/*
 * Sends the messages of a chosen window through a list of registered message processors. Setting
 * FactWindow subclasses that window's handle with a private Hook and stores the hook in a
 * dictionary keyed by window, then raises FactWindowChanged. For each message, the hook runs the
 * processors' PreProcess in order. The first one that returns true stops the message before
 * default handling. Otherwise default handling runs and then every PostProcess. Dispose detaches
 * and releases every hook.
 */
using GrapeCity.Framework.Spread.InputMan.CellType.Forms;
using System;
using System.Windows.Forms;
using System.Collections.Generic;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Input
{
	internal class WindowWrapper : IMessageWindow, System.Windows.Forms.IWin32Window, System.IDisposable
	{
		/// <summary>
		/// Dispatch copies this list to an array first, so a processor may add or remove processors
		/// while a message is being handled.
		/// </summary>
		private System.Collections.Generic.List<IMessageProcessor> _processors = new System.Collections.Generic.List<IMessageProcessor>();

		private System.Windows.Forms.IWin32Window _factWindow;

		/// <summary>
		/// Holds one hook per window that was ever assigned. Entries stay after FactWindow moves to
		/// another window, so switching back reuses the existing hook.
		/// </summary>
		private System.Collections.Generic.Dictionary<System.Windows.Forms.IWin32Window, WindowWrapper.Hook> _hookDictionary;

		public System.Windows.Forms.IWin32Window FactWindow
		{
			get
			{
				return this._factWindow;
			}
			set
			{
				if (this._factWindow != value)
				{
					this._factWindow = value;
					// The key check keeps a window from being subclassed twice.
					if (value != null && !this._hookDictionary.ContainsKey(value))
					{
						System.IntPtr hookHandle = this.GetHookHandle();
						// A window whose handle is zero gets no hook, and
						// GetAssociatedWindowHandle then returns zero for it.
						if (hookHandle != System.IntPtr.Zero)
						{
							WindowWrapper.Hook hook = new WindowWrapper.Hook(this);
							hook.AssignHandle(hookHandle);
							this._hookDictionary.Add(value, hook);
						}
					}
					// Raised even when no hook could be created.
					this.OnFactWindowChanged(System.EventArgs.Empty);
				}
			}
		}

		public event System.EventHandler FactWindowChanged;

		public WindowWrapper()
		{
			this._hookDictionary = new System.Collections.Generic.Dictionary<System.Windows.Forms.IWin32Window, WindowWrapper.Hook>();
		}

		public System.IntPtr GetAssociatedWindowHandle()
		{
			if (this._factWindow == null)
			{
				return System.IntPtr.Zero;
			}
			WindowWrapper.Hook hook = null;
			if (this._hookDictionary.TryGetValue(this._factWindow, out hook))
			{
				return hook.Handle;
			}
			return System.IntPtr.Zero;
		}

		/// <summary>
		/// Overridable, so a subclass can hook a different handle than the window's own.
		/// </summary>
		protected virtual System.IntPtr GetHookHandle()
		{
			if (this._factWindow != null)
			{
				return this._factWindow.Handle;
			}
			return System.IntPtr.Zero;
		}

		protected virtual void OnFactWindowChanged(System.EventArgs e)
		{
			if (this.FactWindowChanged != null)
			{
				this.FactWindowChanged(this, e);
			}
		}

		void IMessageWindow.AddMessageProcessor(IMessageProcessor processor)
		{
			this._processors.Add(processor);
		}

		void IMessageWindow.RemoveMessageProcessor(IMessageProcessor processor)
		{
			this._processors.Remove(processor);
		}

		IntPtr IWin32Window.Handle
		{
			get
			{
				if (this._factWindow != null)
				{
					return this._factWindow.Handle;
				}
				return System.IntPtr.Zero;
			}
		}

		protected virtual bool PreProcessMessage(ref System.Windows.Forms.Message m)
		{
			IMessageProcessor[] array = this._processors.ToArray();
			IMessageProcessor[] array2 = array;
			for (int i = 0; i < array2.Length; i++)
			{
				IMessageProcessor messageProcessor = array2[i];
				// A true result skips the remaining processors and the window's default handling.
				if (messageProcessor.PreProcess(ref m))
				{
					return true;
				}
			}
			return false;
		}

		protected virtual void PostProcessMessage(ref System.Windows.Forms.Message m)
		{
			IMessageProcessor[] array = this._processors.ToArray();
			IMessageProcessor[] array2 = array;
			for (int i = 0; i < array2.Length; i++)
			{
				IMessageProcessor messageProcessor = array2[i];
				// Each processor sees the message after default handling, including any result it
				// set.
				messageProcessor.PostProcess(ref m);
			}
		}

		public void Dispose()
		{
			// Does nothing once the window is null and no hooks remain, so a second call or a
			// wrapper that never had a window does nothing.
			if (this._factWindow != null || this._hookDictionary.Count > 0)
			{
				this._processors.Clear();
				this._factWindow = null;
				foreach (System.Collections.Generic.KeyValuePair<System.Windows.Forms.IWin32Window, WindowWrapper.Hook> current in this._hookDictionary)
				{
					// The owner is detached before the release, so any later message to this hook
					// passes straight through.
					current.Value.DetachOwner();
					current.Value.ReleaseHandle();
				}
				this._hookDictionary.Clear();
			}
		}

		private class Hook : SubclassNativeWindow
		{
			private WindowWrapper _owner;

			public Hook(WindowWrapper owner)
			{
				this._owner = owner;
			}

			protected override void WndProc(ref System.Windows.Forms.Message m)
			{
				// A hook without an owner only passes messages on, and releases itself on message
				// 2.
				if (this._owner == null)
				{
					if (m.Msg == 2)
					{
						this.ReleaseHandle();
					}
					System.GC.KeepAlive(this);
					base.WndProc(ref m);
					return;
				}
				if (m.Msg == 2)
				{
					System.GC.KeepAlive(this);
					base.WndProc(ref m);
					// Rechecked because default handling can run Dispose, which detaches the
					// owner.
					if (this._owner == null)
					{
						this.ReleaseHandle();
						return;
					}
					// Removes the first key whose handle matches this hook. The break matters,
					// because enumerating further after a Remove would throw.
					using (System.Collections.Generic.Dictionary<System.Windows.Forms.IWin32Window, WindowWrapper.Hook>.KeyCollection.Enumerator enumerator = this._owner._hookDictionary.Keys.GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							System.Windows.Forms.IWin32Window current = enumerator.Current;
							if (current.Handle == base.Handle)
							{
								this._owner._hookDictionary.Remove(current);
								break;
							}
						}
					}
					this.ReleaseHandle();
					return;
				}
				// Hooks on windows that are no longer FactWindow pass messages through without
				// processing.
				if (this._owner != null && this._owner._factWindow != null && this._owner.GetAssociatedWindowHandle() != base.Handle)
				{
					System.GC.KeepAlive(this);
					base.WndProc(ref m);
					return;
				}
				// When PreProcess returns true, both default handling and PostProcess are skipped.
				if (this._owner != null && !this._owner.PreProcessMessage(ref m))
				{
					System.GC.KeepAlive(this);
					base.WndProc(ref m);
					if (this._owner != null)
					{
						this._owner.PostProcessMessage(ref m);
					}
				}
			}

			public void DetachOwner()
			{
				this._owner = null;
			}
		}
	}
}
