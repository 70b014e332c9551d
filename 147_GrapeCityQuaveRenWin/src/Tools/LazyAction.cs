/*
 * Debounces work: each Execute call cancels any pending run and restarts the delay, so only the
 * last action given within one delay period runs, on the thread pool.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace GrapeCity.QuaveRen.Win.Tools
{
    public class LazyAction
    {
        private CancellationTokenSource _cancellationToken;
        private static readonly TimeSpan DefaultDelay = TimeSpan.FromSeconds(1);
        private Func<Task> _action;
        private TimeSpan _delay;

        public LazyAction() : this(DefaultDelay) { }

        public LazyAction(TimeSpan delay)
        {
            _delay = delay;
        }

        public void Execute(Action action)
        {
            Execute(() =>
            {
                action();
                return Task.CompletedTask;
            } );
        }

        public void Execute(Func<Task> action)
        {
            // The action is read again after the delay, so the run uses the latest one stored.
            _action = action;

            // Cancelling the old source doesn't stop its Task.Delay; that run just skips the
            // action when it wakes.
            _cancellationToken?.Cancel();
            _cancellationToken = new CancellationTokenSource();

            var token = _cancellationToken.Token;
            Task.Run(() => DoActionAsync(token));
        }

        private async void DoActionAsync(CancellationToken token)
        {
            await Task.Delay(_delay).ConfigureAwait(false);
            if(!token.IsCancellationRequested && _action != null)
            {
                try
                {
                    await _action().ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    // Exceptions go only to debug output; as async void, this method has no caller
                    // to observe them.
                    System.Diagnostics.Debug.WriteLine(ex);
                }
            }
        }
    }
}
