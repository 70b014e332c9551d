/*
 * Represents a cell value that shows an image fetched from a web URL, and tracks the fetch through
 * Connected: null means no attempt has finished, false means it failed, and true means it loaded.
 * Load starts the request. When run synchronously, it waits and then calls OnStreamLoaded and
 * OnLoadCompleted in order. Otherwise it chains those two calls as continuations, running the
 * second on the caller's synchronization context when one exists. OnStreamLoaded buffers the bytes
 * into an ImageBrush and sets the state, and OnLoadCompleted then notifies and repaints the owning
 * cell. GetError, GetText and IsRenderable turn that state into calc errors, display text or
 * drawability.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Imaging;
using GrapeCity.Spreadsheet.Localization;
using GrapeCity.Spreadsheet.UI;

namespace GrapeCity.CalcEngine
{
	/// <summary>
	/// Webイメージを参照するImageオブジェクトのクラスです
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public sealed class WebImage : CellImage, IReadonlyPrimitiveValue
	{
		internal GrapeCity.Spreadsheet.Worksheet OwnerSheet;
		internal int Row;
		internal int Column;

		private VerticalAlignment _vAlign;
		private HorizontalAlignment _hAlign;
		private int _clipX;
		private int _clipY;
		private int _clipWidth;
		private int _clipHeight;
		private object _data;
		private bool? _connected;
		private bool? _isPaintable;

		/// <summary>
		/// Webイメージのインスタンスを作成します
		/// </summary>
		/// <param name="url">イメージのURLです</param>
		/// <param name="worksheet">Worksheetの親オブジェクトです</param>
		/// <param name="row">画像の行インデックスです</param>
		/// <param name="column">画像の列インデックスです</param>
		public WebImage(string url, IWorksheet worksheet, int row, int column)
			: this(url, (GrapeCity.Spreadsheet.Worksheet)worksheet, row, column)
		{
		}

		/// <summary>
		/// ClipWidth and ClipHeight start at int.MaxValue, while ClipX and ClipY keep their default
		/// of 0.
		/// </summary>
		internal WebImage(string url, GrapeCity.Spreadsheet.Worksheet worksheet, int row, int column)
			: base(url)
		{
			OwnerSheet = worksheet;
			Row = row;
			Column = column;
			ClipWidth = int.MaxValue;
			ClipHeight = int.MaxValue;
			HAlign = HorizontalAlignment.Left;
		}

		/// <summary>
		/// Wraps a brush that is already loaded, with no owning sheet and position -1, -1, so the
		/// sheet notifications are skipped; Connected is true, so Load returns true without
		/// fetching.
		/// </summary>
		internal WebImage(ImageBrush ib)
			: this(ib._MetaInfo._ImageUrl, null, -1, -1)
		{
			Data = ib;
			Connected = true;
		}

		internal override LanguagePackage.ObjectType LocalizedObjectType => LanguagePackage.ObjectType.WebImage;

		/// <summary>
		/// 元のオブジェクト(Worksheetオブジェクト)を取得します
		/// </summary>
		public IWorksheet Worksheet => OwnerSheet;

		/// <summary>
		/// セル内の垂直方向の配置を表します
		/// </summary>
		public VerticalAlignment VAlign
		{
			get { return _vAlign; }
			set { _vAlign = value; }
		}

		/// <summary>
		/// セル内の水平方向の配置を右揃え、左揃え、または中央揃えとして表します
		/// </summary>
		public HorizontalAlignment HAlign
		{
			get { return _hAlign; }
			set { _hAlign = value; }
		}

		public int ClipX
		{
			get { return _clipX; }
			set { _clipX = value; }
		}

		public int ClipY
		{
			get { return _clipY; }
			set { _clipY = value; }
		}

		public int ClipWidth
		{
			get { return _clipWidth; }
			set { _clipWidth = value; }
		}

		public int ClipHeight
		{
			get { return _clipHeight; }
			set { _clipHeight = value; }
		}

		public object Data
		{
			get { return _data; }
			set { _data = value; }
		}

		public bool? Connected
		{
			get { return _connected; }
			set { _connected = value; }
		}

		public bool? IsPaintable
		{
			get { return _isPaintable; }
			set { _isPaintable = value; }
		}

		/// <summary>
		/// An IsPaintable value of null counts as paintable, so Connected true with IsPaintable
		/// null renders, while Connected null or false never renders.
		/// </summary>
		private protected override bool IsRenderable => Connected == true ? IsPaintable ?? true : false;

		/// <summary>
		/// For example, Connected false with URL "" gives WebImageNotConnected, but with a
		/// non-empty URL it gives WebImageError; a loaded image with unrecognized content also
		/// gives WebImageNotConnected.
		/// </summary>
		internal override CalcError GetError()
		{
			if (Connected == null)
				return CalcError.PlaceHolder;

			if (Connected == false)
			{
				return string.IsNullOrEmpty(Value) ? CalcError.WebImageNotConnected : CalcError.WebImageError;
			}

			return IsPaintable == false ? CalcError.WebImageNotConnected : CalcError.None;
		}

		/// <summary>
		/// If AlternateText is empty, falls back to the localized WebImage name, or to "" when
		/// there is no context; when not connected, context.Error is set only if noError is true.
		/// </summary>
		string IReadonlyPrimitiveValue.GetText(IEvaluationContext context, bool noError)
		{
			if (Connected == true)
			{
				var str = AlternateText;
				return string.IsNullOrEmpty(str) ? context != null ? ((LanguagePackage)context.LanguagePackage).GetDisplayText(LanguagePackage.ObjectType.WebImage) : "" : str;
			}

			if (noError)
				context.Error = Connected == null ? CalcError.PlaceHolder : CalcError.WebImageError;

			return null;
		}

		/// <summary>
		/// Orders by AlternateText, then by URL; any value that is not a WebImage compares as -1.
		/// </summary>
		private protected override int CompareTo(object value)
		{
			var wi = value as WebImage;
			if (wi != null)
			{
				var result = string.Compare(AlternateText, wi.AlternateText);
				return result == 0 ? Value.CompareTo(wi.Value) : result;
			}

			return -1;
		}

		/// <summary>
		/// Webイメージをロードします
		/// </summary>
		/// <param name="httpsOnly">これはhttpsの場合にのみ真です、httpは処理/ロードされません</param>
		/// <param name="synchronously">WebImageのロードは同期的に行われます</param>
		/// <returns>操作が成功したかどうかを通知します</returns>
		public bool Load(bool httpsOnly, bool synchronously)
		{
			// Once Connected has any value, the earlier outcome is returned and no new request is
			// made.
			if (Connected != null)
			{
				return Connected == true;
			}

			try
			{
				string url = Value;

				if (!string.IsNullOrEmpty(url))
				{
					var streamTask = RequestImageStream(url, httpsOnly);
					if (streamTask != null)
					{
						if (synchronously)
						{
							streamTask.Wait();
							OnStreamLoaded(streamTask, url);
							OnLoadCompleted(streamTask, null);
						}
						else
						{
							// Runs OnLoadCompleted on the caller's context when there is one, such
							// as a UI thread, so the cell update happens there.
							var scheduler = SynchronizationContext.Current != null ? TaskScheduler.FromCurrentSynchronizationContext() : TaskScheduler.Default;
							streamTask.ContinueWith(OnStreamLoaded, url, TaskContinuationOptions.ExecuteSynchronously).ContinueWith(OnLoadCompleted, null, CancellationToken.None, TaskContinuationOptions.None, scheduler);
						}
					}
					else
					{
						// A null task means the scheme was not accepted; for example, an http URL
						// under httpsOnly lands here and is still treated as connected, with a
						// brush built from the URL.
						Data = new ImageBrush(url);
						Connected = true;

						if (OwnerSheet != null)
						{
							OwnerSheet.NotifyDataChanged(Row, Column, Row, Column);
						}
					}

					// In asynchronous mode this returns true before the download finishes, and the
					// real outcome appears later in Connected.
					return true;
				}
			}
			catch
			{
			}

			// Reached for an empty URL or for any exception, such as a malformed URI in new Uri or
			// a download fault raised by Wait.
			Connected = false;
			return false;
		}

		internal Task<Stream> RequestImageStream(string url, bool httpsOnly)
		{
			var uri = new Uri(url);
			var scheme = uri.Scheme;
			return string.Equals(scheme, "https", StringComparison.OrdinalIgnoreCase) || !httpsOnly && string.Equals(scheme, "http", StringComparison.OrdinalIgnoreCase)
				? SpreadsheetHelper.HttpClient.GetStreamAsync(uri) : null;
		}

		private void OnStreamLoaded(Task<Stream> streamTask, object state)
		{
			// A faulted or canceled download marks the image as failed, and OnLoadCompleted still
			// runs afterwards to refresh the cell.
			if (streamTask.Status != TaskStatus.RanToCompletion)
			{
				Connected = false;
				return;
			}

			// The bytes are copied into memory and rewound so that both the brush and the
			// content-type check read them from the start.
			var ms = new MemoryStream();
			streamTask.Result.CopyTo(ms);
			ms.Seek(0, SeekOrigin.Begin);

			ImageBrush ib = new ImageBrush(ms, null) { _MetaInfo = { _ImageUrl = state as string } };
			Data = ib;

			if (ImagingHelper.GetContentType(ms) == null)
				IsPaintable = false;

			Connected = true;
		}

		private void OnLoadCompleted(Task _, object __)
		{
			if (OwnerSheet != null)
			{
				var row = Row;
				var column = Column;
				var engine = OwnerSheet._workbookSet._calcEngine;

				// Without UIBlocking, the self-update is made while holding the engine's monitor;
				// with it, a data-changed notification is raised instead.
				if ((engine._CalcFeatures & _CalcFeatures.UIBlocking) == 0)
				{
					Monitor.Enter(engine);
					OwnerSheet.NotifyDataSelfUpdate(row, column, row, column);
					Monitor.Exit(engine);
				}
				else
				{
					OwnerSheet.NotifyDataChanged(row, column, row, column, false, ActionCategory.Data, false, true);
				}

				OwnerSheet.Invalidate(row, column, false);
			}
		}

		/// <summary>
		/// Copies the load state only, and the target shares the same Data reference.
		/// </summary>
		internal void CopyStateTo(WebImage wi)
		{
			wi.Data = Data;
			wi.Connected = Connected;
			wi.IsPaintable = IsPaintable;
		}
	}
}
