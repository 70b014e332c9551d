/*
 * Keeps items alive on a sliding timer. Each KeepAlive call starts a fresh delay and cancels any
 * earlier one for the same item. When a delay completes, isRunning decides between renewing the
 * timer and expiring the item, which removes it and calls kill. Dispose cancels pending timers but
 * does not kill items.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace GrapeCity.QuaveRen.Web.Viewer.Endpoints
{
	internal class KeepAliveCache<T> : IDisposable
	{
		private readonly Action<T> kill;
		private readonly Func<T, bool> isRunning;
		private readonly int keepAlivePeriodSeconds;
		private readonly ConcurrentDictionary<T, CancellationTokenSource> cancellations = new ConcurrentDictionary<T, CancellationTokenSource>();

		public KeepAliveCache(Func<T, bool> isRunning, Action<T> kill, int keepAlivePeriodSeconds = 60)
		{
			this.kill = kill;
			this.isRunning = isRunning;
			this.keepAlivePeriodSeconds = keepAlivePeriodSeconds;
		}

		public void KeepAlive(T item)
		{
			cancellations.AddOrUpdate(item, x =>
			{
				var cancellation = new CancellationTokenSource();
				// The continuation uses the same token, so cancelling skips the check; the default
				// 60 seconds gives a 60000 ms delay.
				Task.Delay(keepAlivePeriodSeconds * 1000, cancellation.Token).ContinueWith(t =>
				{
					if (isRunning(item))
					{
						KeepAlive(item);
						return;
					}

					Expire(item);
				}, cancellation.Token);
				return cancellation;
			}, (x, cancellation) =>
			{
				cancellation.Cancel();
				cancellation = new CancellationTokenSource();
				Task.Delay(keepAlivePeriodSeconds * 1000, cancellation.Token).ContinueWith(t =>
				{
					if (isRunning(item))
					{
						KeepAlive(item);
						return;
					}

					Expire(item);
				}, cancellation.Token);
				return cancellation;
			});
		}

		private void Expire(T item)
		{
			CancellationTokenSource cancellation;
			// Because of TryRemove, kill runs only when this call actually removes the entry.
			if (cancellations.TryRemove(item, out cancellation))
			{
				kill(item);
			}
		}

		public void Dispose()
		{
			foreach (CancellationTokenSource cancellation in cancellations.ToArray().Select(x => x.Value))
			{
				cancellation.Cancel();
			}
		}
	}
}
