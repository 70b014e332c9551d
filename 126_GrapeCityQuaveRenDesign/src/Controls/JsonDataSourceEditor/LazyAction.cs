/*
 * Debounces work. Each Execute call replaces the stored action, cancels the previous pending wait
 * and starts a new delayed run. A burst of calls therefore ends in one run of the latest action,
 * once the delay passes with no further call.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace GrapeCity.QuaveRen.Design.Controls.JsonDataSourceEditor
{
    internal class LazyAction
    {
        private static readonly TimeSpan DefaultDelay = TimeSpan.FromSeconds(1);
        private CancellationTokenSource _cancellationToken;
        private Func<Task> _action;
        private TimeSpan _delay;
        public LazyAction() : this(DefaultDelay)
        {
        }

        public LazyAction(TimeSpan delay)
        {
            _delay = delay;
        }

        public void Execute(Func<Task> action)
        {
            _action = action;

            _cancellationToken?.Cancel();
            _cancellationToken = new CancellationTokenSource();
            Task.Run(() => { DoActionAsync(_cancellationToken.Token); });
        }

        private async void DoActionAsync(CancellationToken token)
        {
            await Task.Delay(_delay).ConfigureAwait(false);
            // A later Execute cancels this token, so a superseded wait ends here without running
            // anything.
            if (token.IsCancellationRequested) return;
            if (_action != null)
            {
                try
                {
                    await _action().ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    // Failures are only written to debug output and never reach the caller of
                    // Execute.
                    System.Diagnostics.Debug.WriteLine(ex);
                }
            }
        }
    }
}
