/*
 * Bundles settings for one run: a data-refresh flag, an untyped stream provider, load start and
 * completion callbacks, and a cancelable page-ready event raised through OnPageReady.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;

namespace GrapeCity.Viewer.Common.Model
{
    public sealed class RunOptions
    {
        public bool ForceDataRefresh { get; set; }

        public event CancelEventHandler PageReady;

        public object StreamProvider { get; set; }

        public Action<DocumentModel, NameValueCollection> LoadStartedCallback { get; set; }

        public Action LoadCompleteCallback { get; set; }

        public void OnPageReady(object sender, CancelEventArgs e)
        {
            // With no subscribers nothing runs, and e keeps the Cancel value it came with.
            PageReady?.Invoke(sender, e);
        }

        public static RunOptions CreateDefault()
        {
            return new RunOptions
            {
                ForceDataRefresh = true
            };
        }
    }
}
