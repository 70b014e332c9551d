namespace GrapeCity.Framework.Views
{
	/// <summary>
	/// ディスパッチングエレメントメッセージのポンプ機能を提供する抽象クラスです。
	/// </summary>
	abstract class DispatchingElementMessagePump : DispatchStage
	{
		#region [prot] DispatchingElementMessagePump : .ctor
		/// <summary>
		/// <see cref="DispatchingElementMessagePump"/> クラスのインスタンスを初期化します。
		/// </summary>
		protected DispatchingElementMessagePump()
		{
		}
		#endregion DispatchingElementMessagePump : .ctor

		#region [pub] 事前登録済みポンプ用メッセージ : DispatchingElementMessagePump.RunPumpMessage
		/// <summary>
		/// 事前登録されたポンプ用エレメントメッセージです。
		/// </summary>
		public static ElementMessage RunPumpMessage = SharedEvents.Events.Register( "RunPump" );
		#endregion DispatchingElementMessagePump.RunPumpMessage

		#region [pub] メッセージの直接受け渡し [abs] ( a ) : DispatchingElementMessagePump.Post
		/// <summary>
		/// あるメッセージ要求に対する処理を登録します。
		/// </summary>
		/// <param name="a">メッセージ要求情報</param>
		public abstract void Post( MessageEventArgs a );
		#endregion DispatchingElementMessagePump.Post

		#region [pub] メッセージの直接受け渡し [abs] ( a ) : DispatchingElementMessagePump.Send
		/// <summary>
		/// あるメッセージ要求に対する処理を要求します。
		/// </summary>
		/// <param name="a">メッセージ要求情報</param>
		public abstract void Send( MessageEventArgs a );
		#endregion DispatchingElementMessagePump.Send
	}
}
