/*
 * Extends WebClient with a timeout in milliseconds. Every HTTP request gets it as both Timeout and
 * ReadWriteTimeout. DownloadFileAsyncWithTimeout also runs a timer that each progress event
 * restarts. If the timer fires, the download is cancelled and the completion event reports a
 * TimeoutException instead of a plain cancellation.
 */
using System;
using System.Timers;
using System.Net;
using System.ComponentModel;

#nullable enable

internal class TimeoutWebClient : WebClient
{
	/// <summary>
	/// Timeout.Infinite (-1) disables the download timer.
	/// </summary>
	int timeout = 30000;

	Timer? timer;
	bool timedOut;

	/// <summary>
	/// タイムアウト値を取得、設定します(ミリ秒)
	/// </summary>
	public int Timeout
	{
		get { return this.timeout; }
		set { this.timeout = value; }
	}

	/// <summary>
	/// 要求を初期化
	/// </summary>
	/// <param name="address"></param>
	/// <returns></returns>
	protected override WebRequest GetWebRequest(Uri address)
	{
		var req = base.GetWebRequest(address) as HttpWebRequest;
		if (req != null)
		{
			req.Timeout = this.Timeout;
			req.ReadWriteTimeout = this.Timeout;
		}
		return req!;
	}

	protected override void OnDownloadProgressChanged(DownloadProgressChangedEventArgs e)
	{
		// ダウンロードの進行状況が更新されたとき、タイマの時間を再更新(Close()させない)
		if (this.Timeout != System.Threading.Timeout.Infinite && timer != null)
		{
			// Stopping and starting resets the countdown, so the timeout measures time without
			// progress rather than total download time.
			timer!.Stop();
			timer.Start();
		}

		// 親を呼ぶ
		base.OnDownloadProgressChanged(e);
	}

	// ダウンロードが完了した時、もしくは中断された時、タイマを停止して終了処理をする
	protected override void OnDownloadFileCompleted(AsyncCompletedEventArgs e)
	{
		if (this.Timeout != System.Threading.Timeout.Infinite && timer != null)
		{
			this.timer!.Stop();
			this.timer.Close();
			this.timer = null;
		}

		// タイムアウトによってキャンセルされていた場合、タイムアウトの例外を設定する
		if (this.timedOut)
		{
			// Cancelled is set to true, so handlers see both the cancellation and the timeout as
			// the error.
			e = new AsyncCompletedEventArgs(new TimeoutException("The operation has timed out."), true, null);
		}

		// 親を呼ぶ
		base.OnDownloadFileCompleted(e);
	}

	// 指定した物理ファイルに対 して指定したリソースをローカル コンピューターにダウンロードし、
	// 別のスレッドでダウンロードが完了したことを示すイベントを発生させるメソッド(OnDownloadFileCompletedイベント)
	public void DownloadFileAsyncWithTimeout(Uri? address, string fileName, object userToken)
	{
		// タイムアウトが設定されている場合、タイマーを設定
		if (this.Timeout != System.Threading.Timeout.Infinite)
		{
			timer = new Timer();
			timer.Interval = this.Timeout;
			timer.Elapsed += this.OnTimeoutElapsed;                    // タイムアウトが発生したときのイベントを追加
		}

		// Cleared on each call so that a timeout from an earlier download does not mark this one.
		this.timedOut = false;

		// 継承元のダウンロード処理
		base.DownloadFileAsync(address!, fileName, userToken);

		// タイマー設定長さの処理が完了するカウントダウン開始
		if (this.Timeout != System.Threading.Timeout.Infinite)
		{
			timer!.Start();
		}
	}

	// タイムアウト時にダウンロードをキャンセルする
	private void OnTimeoutElapsed(object? sender, ElapsedEventArgs e)
	{
		this.timedOut = true;
		this.CancelAsync();
	}
}
