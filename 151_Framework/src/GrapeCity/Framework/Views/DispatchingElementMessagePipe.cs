/*
 * Builds a fixed five-stage chain at construction: pump, process filter, processor, notify filter,
 * notifier. Each link subscribes the next stage's Import to the previous stage's base Processed
 * event. A message the pump passes on flows through the stages in that order, and a cancel at any
 * stage stops it before the rest. The pump is supplied by the caller and the other four stages are
 * created here. The properties expose each stage so callers can attach filter, processing and
 * notification handlers.
 */
namespace GrapeCity.Framework.Views
{
	/// <summary>
	/// ディスパッチングエレメントメッセージを扱うパイプ機能を提供します。
	/// パイプを管理するクラスは、ポンプ、フィルタリング、プロセッサ、 フィルタリング、ノーティファイアの
	/// それぞれの機能を持ちます。
	/// </summary>
	/// <remarks>
	/// <para>本クラスは上記のエレメントメッセージ処理機構を持ち、パイプ上のリンク同士でエレメントメッセージの
	/// 受け渡しを可能にしています。</para>
	/// </remarks>
	sealed class DispatchingElementMessagePipe
	{
		#region フィールド
		DispatchingElementMessagePump _pump;

		DispatchingElementMessageFilter _processFilter;
		DispatchingElementMessageProcessor _processor;

		DispatchingElementMessageFilter _notifyFilter;
		DispatchingElementMessageNotifier _notifier;
		#endregion フィールド

		#region コンストラクタ : DispatchingElementMessagePipe(pump)
		/// <summary>
		/// <see cref="DispatchingElementMessagePipe"/> クラスのインスタンスを初期化をします。
		/// </summary>
		/// <param name="pump">新しいインスタンスに割り当てるポンプ</param>
		internal DispatchingElementMessagePipe(DispatchingElementMessagePump pump)
		{
			_pump = pump;   // エレメントメッセージ通知制御用ポンプ処理機構の取得
			_processFilter = new DispatchingElementMessageFilter(); // プロセス用フィルター処理機構の生成
			_processor = new DispatchingElementMessageProcessor();    // プロセス用プロセッサ処理機構の生成

			_notifyFilter = new DispatchingElementMessageFilter();  // 通知用フィルター処理機構の生成
			_notifier = new DispatchingElementMessageNotifier();         // 通知用ノーティファイア処理機構の生成

			// The pump does not hide Processed, so it needs no cast. The other three stages hide
			// it with events of their own handler types, and the casts make Import attach to the
			// base next-stage list, which fixes the order of the chain.
			_pump.Processed += _processFilter.Import; // ポンプ→プロセスフィルターの順で関連付け
			((DispatchStage)_processFilter).Processed += _processor.Import;// プロセス用フィルター→プロセッサの順で関連付け
			((DispatchStage)_processor).Processed += _notifyFilter.Import; // プロセッサ→通知フィルターの順で関連付け
			((DispatchStage)_notifyFilter).Processed += _notifier.Import; // 通知用フィルター→ノーティファイアの順で関連付け
		}
		#endregion DispatchingElementMessagePipe : .ctor

		#region プロパティ
		/// <summary>
		/// パイプに関連付けているポンプを返します。
		/// </summary>
		public DispatchingElementMessagePump Pump
		{
			get
			{
				return _pump;
			}
        }

        /// <summary>
        /// パイプに関連付けある処理要求用ディスパッチ開始フィルタを返します。
        /// </summary>
        public DispatchingElementMessageFilter ProcessFilter
		{
			get
			{
				return _processFilter;
			}
		}
		/// <summary>
		/// パイプに関連付けている処理要求用ディスパッチャ実行プロセッサを返します。
		/// </summary>
		public DispatchingElementMessageProcessor Processor
		{
			get
			{
				return _processor;
			}
		}
		/// <summary>
		/// パイプに関連付けている通知用ディスパッチ開始フィルタを返します。
		/// </summary>
		public DispatchingElementMessageFilter NotifyFilter
		{
			get
			{
				return _notifyFilter;
			}
		}
		/// <summary>
		/// パイプに関連付けている通知用ディスパッチャ実行ノーティファイアを返します。
		/// </summary>
		public DispatchingElementMessageNotifier Notifier
		{
			get
			{
				return _notifier;
			}
		}
		#endregion プロパティ
	}
}
