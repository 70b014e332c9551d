/*
 * The processing stage of the pipe. For each message it creates a CancelEventArgs and runs the
 * Processed handlers, which may cancel. Processing handlers then do the work, the base stage hands
 * the message to the linked stages, and PostProcessing handlers run once those return. A cancelled
 * message reaches neither Processing, the later stages nor PostProcessing. Processed hides the
 * base event, so linking a next stage requires a DispatchStage reference, as the pipe uses.
 */
using System;
using System.ComponentModel;

namespace GrapeCity.Framework.Views
{
	/// <summary>
	/// ディスパッチングエレメントメッセージに対して処理の実行を行うエレメントメッセージ処理機構を提供します。
	/// </summary>
	sealed class DispatchingElementMessageProcessor : DispatchStage
	{
		#region フィールド
		/// <summary>
		/// Pre-process handlers. This is the only list here that gets the cancel argument, so only
		/// these handlers can stop a message.
		/// </summary>
		MessageFilterHandler PreProcess;
		MessageHandler Process;
		MessageHandler PostProcess;
		#endregion フィールド

		#region イベント : DispatchingElementMessageProcessor.Processed
		/// <summary>
		/// 本ディスパッチャでの処理の実行を行う前に発生します。
		/// </summary>
		public new event MessageFilterHandler Processed
		{
			// Retries the combine and swap until no other thread has changed the field between the
			// read and the exchange.
			add
			{
				MessageFilterHandler d1, d2, value1 = value;
				do
				{
					d1 = PreProcess;
					MessageFilterHandler add = (MessageFilterHandler)Delegate.Combine(d1, value1);
					d2 = System.Threading.Interlocked.CompareExchange<MessageFilterHandler>(ref PreProcess, add, d1);
				} while (d2 != d1);
			}
			remove
			{
				MessageFilterHandler d1, d2, value1 = value;
				do
				{
					d1 = PreProcess;
					MessageFilterHandler remove = (MessageFilterHandler)Delegate.Remove(d1, value1);
					d2 = System.Threading.Interlocked.CompareExchange<MessageFilterHandler>(ref PreProcess, remove, d1);
				} while (d2 != d1);
			}
		}
		#endregion DispatchingElementMessageProcessor.Processed

		#region イベント : DispatchingElementMessageProcessor.Processing
		/// <summary>
		/// 本ディスパッチャでの処理の実行中に発生します。
		/// </summary>
		public event MessageHandler Processing
		{
			add
			{
				MessageHandler d1, d2, value1 = value;
				do
				{
					d1 = Process;
					MessageHandler add = (MessageHandler)Delegate.Combine(d1, value1);
					d2 = System.Threading.Interlocked.CompareExchange<MessageHandler>(ref Process, add, d1);
				} while (d2 != d1);
			}
			remove
			{
				MessageHandler d1, d2, value1 = value;
				do
				{
					d1 = Process;
					MessageHandler remove = (MessageHandler)Delegate.Remove(d1, value1);
					d2 = System.Threading.Interlocked.CompareExchange<MessageHandler>(ref Process, remove, d1);
				} while (d2 != d1);
			}
		}
		#endregion DispatchingElementMessageProcessor.Processing

		#region イベント : DispatchingElementMessageProcessor.PostProcessing
		/// <summary>
		/// 本ディスパッチャでの処理の実行を行った後に発生します。
		/// </summary>
		public event MessageHandler PostProcessing
		{
			add
			{
				MessageHandler d1, d2, value1 = value;
				do
				{
					d1 = PostProcess;
					MessageHandler add = (MessageHandler)Delegate.Combine(d1, value1);
					d2 = System.Threading.Interlocked.CompareExchange<MessageHandler>(ref PostProcess, add, d1);
				} while (d2 != d1);
			}
			remove
			{
				MessageHandler d1, d2, value1 = value;
				do
				{
					d1 = PostProcess;
					MessageHandler remove = (MessageHandler)Delegate.Remove(d1, value1);
					d2 = System.Threading.Interlocked.CompareExchange<MessageHandler>(ref PostProcess, remove, d1);
				} while (d2 != d1);
			}
		}
		#endregion DispatchingElementMessageProcessor.PostProcessing

		#region エレメントメッセージ要求情報の処理 [ovd] ( parcel ) : DispatchingElementMessageProcessor.InnerProcess
		/// <summary>
		/// エレメントメッセージ要求情報の処理を行います。
		/// </summary>
		/// <param name="parcel">エレメントメッセージ要求情報</param>
		protected override void InnerProcess(MessageEventArgs parcel)
		{
			// A new CancelEventArgs is created per message, so a cancel never carries over to the
			// next one.
			CancelEventArgs e = new CancelEventArgs();

			if (PreProcess != null)
				PreProcess(this, parcel, e);

			if (e.Cancel)
				return;

			if (Process != null)
				Process(this, parcel);

			// In the pipe the notify filter and notifier are linked here, so they run inside this
			// call. PostProcessing therefore runs only after notification has finished.
			base.InnerProcess(parcel);

			if (PostProcess != null)
				PostProcess(this, parcel);
		}
		#endregion DispatchingElementMessageProcessor.InnerProcess
	}
}
