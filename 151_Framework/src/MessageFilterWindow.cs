using System;
using System.Collections.Generic;
using System.Windows.Forms;
using IMessageProcessor = GrapeCity.Framework.Spread.InputMan.CellType.Input.IMessageProcessor;
using IMessageProcessorHost = GrapeCity.Framework.Spread.InputMan.CellType.Input.IMessageWindow;

/// <summary>
/// 待機中メッセージIFを実装したメッセージフィルターオブジェクトを提供します。
/// </summary>
class MessageFilterWindow : IMessageProcessorHost, IWin32Window, IMessageFilter, IDisposable
{
	private List<IMessageProcessor> processors = new List<IMessageProcessor>();

	/// <summary>
	/// <see cref="MessageFilterWindow" /> の新しいインスタンスを初期化します。
	/// </summary>
	public MessageFilterWindow()
	{
		// Registered for the whole application thread, so every posted message passes through
		// PreFilterMessage.
		Application.AddMessageFilter(this);
	}

	#region プロパティ

	private IWin32Window factWindow;

	/// <summary>
	/// 取得または設定された <see cref="IWin32Window" /> を取得または設定します。
	/// </summary>
	public IWin32Window FactWindow
	{
		get
		{
			return factWindow;
		}
		set
		{
			// The change event fires only when a different window is set.
			if (this.factWindow != value)
			{
				this.factWindow = value;
				OnFactWindowChanged(EventArgs.Empty);
			}
		}
	}
	#endregion

	#region イベント ハンドラ

	/// <summary>
	/// <see cref="FactWindow" /> プロパティが変更されたときに発生します。
	/// </summary>
	/// <param name="e">
	/// パラメータは使用されません。
	/// </param>
	protected virtual void OnFactWindowChanged(EventArgs e)
	{
		if (this.FactWindowChanged != null)
		{
			FactWindowChanged(this, e);
		}
	}
	#endregion

	#region イベント

	/// <summary>
	/// <see cref="FactWindow" /> プロパティが変更されたときに発生します。
	/// </summary>
	public event EventHandler FactWindowChanged;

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

	#region IMessageFilter メンバー

	/// <summary>
	/// アプリケーションが待機中のメッセージをコンポーネントにフッキングしました。
	/// </summary>
	/// <param name="m">
	/// アプリケーションがポストしているメッセージ
	/// </param>
	/// <returns>
	/// メッセージを待機に含めるために受け入れる場合には false。呼び出し側はメッセージを重要としなくなるのでメッセージを廃棄する場合には true。
	/// </returns>
	bool IMessageFilter.PreFilterMessage(ref Message m)
	{
		// With no FactWindow the handle is zero, so only messages addressed to a zero handle are
		// offered to processors.
		if (m.HWnd == ((IWin32Window)this).Handle)
		{
			// The first processor returning true consumes the message and later ones are skipped;
			// a copy is walked, so a processor may add or remove processors while it runs.
			foreach (IMessageProcessor processor in this.processors.ToArray())
			{
				if (processor.PreProcess(ref m))
				{
					return true;
				}
			}
		}
		return false;
	}
	#endregion

	#region IDisposable メンバー

	/// <summary>
	/// 使用中のリソースをすべて解放します。
	/// </summary>
	public void Dispose()
	{
		Application.RemoveMessageFilter(this);
	}
	#endregion
}
