/*
 * Hosts message processors for a window without installing an application-wide filter. Processors
 * are kept in a list: PreProcessMessage offers a message to each until one consumes it, and
 * PostProcessMessage hands it to every one. Handle and GetHookHandle report FactWindow's handle,
 * or zero when none is set, and GetAssociatedWindowHandle looks up the AssociatedWindow stored in
 * windowMap under FactWindow. Dispose clears the processors and FactWindow, then detaches and
 * releases every associated window.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using IMessageProcessor = GrapeCity.Framework.Spread.InputMan.CellType.Input.IMessageProcessor;
using IMessageProcessorHost = GrapeCity.Framework.Spread.InputMan.CellType.Input.IMessageWindow;

class WindowMessageRouter : IMessageProcessorHost, IWin32Window, IDisposable
{
	/// <summary>
	/// Keyed by the window object itself, so GetAssociatedWindowHandle finds an entry only for the
	/// object currently set as FactWindow.
	/// </summary>
	private Dictionary<IWin32Window, AssociatedWindow> windowMap;
	private List<IMessageProcessor> processors = new List<IMessageProcessor>();

	/// <summary>
	/// <see cref="WindowMessageRouter" /> の新しいインスタンスを初期化します。
	/// </summary>
	public WindowMessageRouter()
	{
		this.windowMap = new Dictionary<IWin32Window, AssociatedWindow>();
	}

	#region プロパティ

	private IWin32Window factWindow;

	/// <summary>
	/// 設定された <see cref="IWin32Window" /> を取得します。
	/// </summary>
	public IWin32Window FactWindow
	{
		get
		{
			return this.factWindow;
		}
	}

	/// <summary>
	/// <see cref="WindowMessageRouter" /> クラスの所有者ウィンドウを取得します。
	/// </summary>
	/// <returns>所有者ウィンドウ ハンドル。所有者ウィンドウがない場合は IntPtr.Zero。</returns>
	public IntPtr GetAssociatedWindowHandle()
	{
		// Zero both when no FactWindow is set and when it has no entry in windowMap.
		if (this.factWindow == null)
			return IntPtr.Zero;
		AssociatedWindow window = null;
		if (this.windowMap.TryGetValue(this.factWindow, out window))
		{
			return window.Handle;
		}
		return IntPtr.Zero;
	}

	/// <summary>
	/// <see cref="FactWindow" /> プロパティにフックの設置先を要求します。
	/// </summary>
	/// <returns>フックメッセージを受信したい <see cref="FactWindow" /> のウィンドウハンドル。IntPtr.Zero を返すことによりフックを設置するのを放棄します。</returns>
	protected virtual IntPtr GetHookHandle()
	{
		if (this.factWindow != null)
		{
			return this.factWindow.Handle;
		}
		return IntPtr.Zero;
	}
	#endregion

	#region イベント ハンドラ

	/// <summary>
	/// <see cref="FactWindow" /> プロパティが変更されたときに発生します。
	/// </summary>
	/// <param name="e">データを返す、<see cref="EventHandler" /> で使用されます。</param>
	protected virtual void OnFactWindowChanged(EventArgs e)
	{
		if (this.FactWindowChanged != null)
			FactWindowChanged(this, e);
	}
	#endregion

	#region イベント

	/// <summary>
	/// <see cref="FactWindow" /> プロパティが変更されたときに発生します。
	/// </summary>
	public event EventHandler FactWindowChanged;

	#endregion

	#region 独自メソッド

	/// <summary>
	/// Holds one native handle for the router and a link back to it; Dispose clears that link with
	/// DetachOwner before calling ReleaseHandle.
	/// </summary>
	private class AssociatedWindow : WindowHandleBase
	{
		WindowMessageRouter owner;

		public AssociatedWindow(WindowMessageRouter owner)
		{
			this.owner = owner;
		}

		public void DetachOwner()
		{
			this.owner = null;
		}
	}
	#endregion

	#region IMessageProcessorHost メンバー

	void IMessageProcessorHost.AddMessageProcessor(IMessageProcessor processor)
	{
		this.processors.Add(processor);
	}

	void IMessageProcessorHost.RemoveMessageProcessor(IMessageProcessor processor)
	{
		this.processors.Remove(processor);
	}

	#endregion

	#region IWin32Window メンバー

	IntPtr IWin32Window.Handle
	{
		get
		{
			if (this.factWindow != null)
			{
				return this.factWindow.Handle;
			}
			return IntPtr.Zero;
		}
	}

	#endregion

	#region 仮想メソッド

	protected virtual bool PreProcessMessage(ref Message m)
	{
		// Walks a copy of the list, so a processor may register or unregister processors during
		// the call; the first one returning true ends the walk and reports the message as
		// consumed.
		foreach (IMessageProcessor processor in this.processors.ToArray())
		{
			if (processor.PreProcess(ref m))
			{
				return true;
			}
		}
		return false;
	}

	protected virtual void PostProcessMessage(ref Message m)
	{
		// Every processor sees the message, again over a copy of the list.
		foreach (IMessageProcessor processor in this.processors.ToArray())
		{
			processor.PostProcess(ref m);
		}
	}
	#endregion

	#region IDisposable メンバー

	/// <summary>
	/// 使用中のリソースをすべて解放します。
	/// </summary>
	public void Dispose()
	{
		// Does nothing once no FactWindow is set and no hooks remain, so a second call does nothing.
		if (this.factWindow != null || this.windowMap.Count > 0)
		{
			this.processors.Clear();
			this.factWindow = null;

			foreach (KeyValuePair<IWin32Window, AssociatedWindow> entry in this.windowMap)
			{
				// Each window loses its owner link and then its handle; the map is emptied only
				// after the loop, since a Dictionary cannot be changed while it is being
				// enumerated.
				entry.Value.DetachOwner();
				entry.Value.ReleaseHandle();
			}
			this.windowMap.Clear();
		}
	}
	#endregion
}

/// <summary>
/// Exposes a fixed handle as IWin32Window; a NativeWindow's handle is read once at construction,
/// and a null window gives zero.
/// </summary>
class WindowHandleAdapter : IWin32Window
{
	IntPtr handle;

	/// <summary>
	/// <see cref="WindowHandleAdapter" /> の新しいインスタンスを初期化します。
	/// </summary>
	public WindowHandleAdapter(IntPtr handle)
	{
		this.handle = handle;
	}

	/// <summary>
	/// <see cref="WindowHandleAdapter" /> の新しいインスタンスを初期化します。
	/// </summary>
	public WindowHandleAdapter(NativeWindow window)
		: this((window == null) ? IntPtr.Zero : window.Handle)
	{
	}

	#region IWin32Window メンバー

	/// <summary>
	/// 操作が行われているウィンドウのハンドルを取得します。
	/// </summary>
	/// <returns>このウィンドウのハンドル。</returns>
	public IntPtr Handle
	{
		get
		{
			return this.handle;
		}
	}
	#endregion
}
