/*
 * Tracks resources that are still loading and runs the queued callbacks once the last of them
 * finishes. load registers an incomplete resource and starts it. wait fires at once when nothing
 * is pending and otherwise queues the callback. Each completion removes its resource, and when
 * none remain it fires and then clears the queue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _BuildInAsyncResourcePool : IAsyncResourcePool
    {
        private List<AsyncResourcePoolCompleteCallBack> _callbackPrivate = new List<AsyncResourcePoolCompleteCallBack>();
        private List<AsyncResourcePoolCompleteCallBack> _callback
        {
            get => _callbackPrivate;
            set => _callbackPrivate = value;
        }
        private readonly List<IAsyncResource> _waitingResources;
        public _BuildInAsyncResourcePool()
        {
            _callback = new List<AsyncResourcePoolCompleteCallBack>();
            _waitingResources = new List<IAsyncResource>();
        }

        public bool completed => _waitingResources.Count <= 0;

        public void load(IAsyncResource resource)
        {
            // Already completed resources are never tracked, so they cannot delay waiting
            // callbacks.
            if (resource._isCompleted()) return;
            _waitingResources.push(resource);
            resource._load(completedResource =>
            {
                var i = this._waitingResources.indexOf(completedResource);
                if (i >= 0) this._waitingResources.splice(i, 1);
                if (this._waitingResources.Count <= 0)
                {
                    foreach (var callback in this._callback)
                    {
                        callback((IAsyncResourcePool)this);
                    }

                    // Replacing the list after the loop means callbacks fired for this drain are
                    // not fired again when later loads complete.
                    this._callback = new List<AsyncResourcePoolCompleteCallBack>();
                }
            });
        }

        public void wait(AsyncResourcePoolCompleteCallBack callback)
        {
            if (_waitingResources.Count <= 0) { callback((IAsyncResourcePool)this); return; }
            _callback.push(callback);
        }
    }
}
