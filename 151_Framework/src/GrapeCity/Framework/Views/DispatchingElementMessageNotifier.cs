/*
 * The notification stage, with three handler lists run in a fixed order. Processed handlers
 * receive a fresh CancelEventArgs and may stop the message. Notifying handlers are then called,
 * the base stage passes the message to any linked stages, and PostNotifying handlers run last. A
 * cancel skips all three later steps. Processed hides the base event, so the next-stage list is
 * reachable only through a DispatchStage reference.
 */
using System;
using System.ComponentModel;

namespace GrapeCity.Framework.Views
{
	/// <summary>
	/// エレメントメッセージの通知を行うエレメントメッセージ処理機構を提供します。
	/// </summary>
	sealed class DispatchingElementMessageNotifier : DispatchStage
	{
		#region フィールド
		/// <summary>
		/// Backs Processed, and is the only list here that receives the cancel argument.
		/// </summary>
		MessageFilterHandler PreNotify;
		MessageHandler Notify;
		MessageHandler PostNotify;
		#endregion フィールド

		#region イベント : DispatchingElementMessageNotifier.Processed
		/// <summary>
		/// 通知を行う直前に発生します。
		/// </summary>
		public new event MessageFilterHandler Processed
		{
			// Uses the same compare-and-swap retry as the other accessors, so concurrent
			// subscribers do not overwrite each other's additions.
			add
			{
				MessageFilterHandler d1, d2, value1 = value;
				do
				{
					d1 = PreNotify;
					MessageFilterHandler add = (MessageFilterHandler)Delegate.Combine(d1, value1);
					d2 = System.Threading.Interlocked.CompareExchange<MessageFilterHandler>(ref PreNotify, add, d1);
				} while (d2 != d1);
			}
			remove
			{
				MessageFilterHandler d1, d2, value1 = value;
				do
				{
					d1 = PreNotify;
					MessageFilterHandler remove = (MessageFilterHandler)Delegate.Remove(d1, value1);
					d2 = System.Threading.Interlocked.CompareExchange<MessageFilterHandler>(ref PreNotify, remove, d1);
				} while (d2 != d1);
			}
		}
		#endregion DispatchingElementMessageNotifier.Processed

		#region イベント : DispatchingElementMessageNotifier.Notifying
		/// <summary>
		/// 通知を行う際に発生します。
		/// </summary>
		public event MessageHandler Notifying
		{
			add
			{
				MessageHandler d1, d2, value1 = value;
				do
				{
					d1 = Notify;
					MessageHandler add = (MessageHandler)Delegate.Combine(d1, value1);
					d2 = System.Threading.Interlocked.CompareExchange<MessageHandler>(ref Notify, add, d1);
				} while (d2 != d1);
			}
			remove
			{
				MessageHandler d1, d2, value1 = value;
				do
				{
					d1 = Notify;
					MessageHandler remove = (MessageHandler)Delegate.Remove(d1, value1);
					d2 = System.Threading.Interlocked.CompareExchange<MessageHandler>(ref Notify, remove, d1);
				} while (d2 != d1);
			}
		}
		#endregion DispatchingElementMessageNotifier.Notifying

		#region イベント : DispatchingElementMessageNotifier.PostNotifying
		/// <summary>
		/// 通知を行った直後に発生します。
		/// </summary>
		public event MessageHandler PostNotifying
		{
			add
			{
				MessageHandler d1, d2, value1 = value;
				do
				{
					d1 = PostNotify;
					MessageHandler add = (MessageHandler)Delegate.Combine(d1, value1);
					d2 = System.Threading.Interlocked.CompareExchange<MessageHandler>(ref PostNotify, add, d1);
				} while (d2 != d1);
			}
			remove
			{
				MessageHandler d1, d2, value1 = value;
				do
				{
					d1 = PostNotify;
					MessageHandler remove = (MessageHandler)Delegate.Remove(d1, value1);
					d2 = System.Threading.Interlocked.CompareExchange<MessageHandler>(ref PostNotify, remove, d1);
				} while (d2 != d1);
			}
		}
		#endregion DispatchingElementMessageNotifier.PostNotifying

		#region エレメントメッセージ要求情報の処理 [ovd] ( parcel ) : DispatchingElementMessageNotifier.InnerProcess
		/// <summary>
		/// エレメントメッセージ要求情報の処理を行います。
		/// </summary>
		/// <param name="parcel">エレメントメッセージ要求情報</param>
		protected override void InnerProcess(MessageEventArgs parcel)
		{
			CancelEventArgs e = new CancelEventArgs();

			if (PreNotify != null)
				PreNotify(this, parcel, e);

			// Returning here also skips PostNotifying, so post handlers run only for messages that
			// were notified.
			if (e.Cancel)
				return;

			if (Notify != null)
				Notify(this, parcel);

			// Linked stages run between Notifying and PostNotifying. Post handlers therefore see
			// the message only after every stage linked after this one has returned.
			base.InnerProcess(parcel);

			if (PostNotify != null)
				PostNotify(this, parcel);
		}
		#endregion DispatchingElementMessageNotifier.InnerProcess
	}
}
