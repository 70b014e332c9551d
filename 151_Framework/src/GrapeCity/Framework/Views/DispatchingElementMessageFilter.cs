/*
 * A stage that lets its Processed handlers veto a message. Each pass creates a fresh
 * CancelEventArgs, and every subscriber sees that same instance. If Cancel is true afterwards the
 * message goes no further; otherwise the base DispatchStage passes it to the next linked stage.
 */
using System;
using System.ComponentModel;

namespace GrapeCity.Framework.Views
{
	/// <summary>
	/// ディスパッチングエレメントメッセージに対して処理の割り込みを行い、
	/// 割り込んだ側の処理でメッセージの継続を判断するフィルタリング機構を提供します。
	/// </summary>
	sealed class DispatchingElementMessageFilter : DispatchStage
	{
		#region フィールド
		/// <summary>
		/// Filter handlers, kept apart from the base list of next stages. Because Processed is
		/// declared new, code holding this type subscribes here, while a DispatchStage reference
		/// reaches the next-stage list.
		/// </summary>
		MessageFilterHandler Filter;
		#endregion フィールド

		#region イベント : DispatchingElementMessageFilter.Processed
		/// <summary>
		/// 割り込みの実行中に発生します。
		/// </summary>
		public new event MessageFilterHandler Processed
		{
			add
			{
				MessageFilterHandler d1, d2, value1 = value;
				do
				{
					d1 = Filter;
					MessageFilterHandler add = (MessageFilterHandler)Delegate.Combine(d1, value1);
					d2 = System.Threading.Interlocked.CompareExchange<MessageFilterHandler>(ref Filter, add, d1);
				} while (d2 != d1);
			}
			remove
			{
				MessageFilterHandler d1, d2, value1 = value;
				do
				{
					d1 = Filter;
					MessageFilterHandler remove = (MessageFilterHandler)Delegate.Remove(d1, value1);
					d2 = System.Threading.Interlocked.CompareExchange<MessageFilterHandler>(ref Filter, remove, d1);
				} while (d2 != d1);
			}
		}
		#endregion DispatchingElementMessageFilter.Processed

		#region 割り込みの既定動作 [ovd] ( parcel ) : DispatchingElementMessageFilter.InnerProcess
		/// <summary>
		/// 割り込みの処理を行います。
		/// </summary>
		/// <param name="parcel">エレメントメッセージ要求情報</param>
		/// <remarks>
		/// 割り込みでキャンセルされた場合、後続の処理は実行されない。
		/// </remarks>
		protected override void InnerProcess(MessageEventArgs parcel)
		{
			CancelEventArgs e = new CancelEventArgs();

			if (Filter != null)
				Filter(this, parcel, e);

			// Cancel is read only after every handler has run, so a later handler can clear a
			// cancel set by an earlier one.
			if (e.Cancel)
				return;

			base.InnerProcess(parcel);
		}
		#endregion DispatchingElementMessageFilter.InnerProcess
	}
}
