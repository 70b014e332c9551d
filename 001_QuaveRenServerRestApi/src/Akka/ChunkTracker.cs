/*
 * Records which output chunks have arrived for each task and resource, and answers chunk requests
 * either at once or later. Chunk updates are stored in a per-key State and wake any subscribers
 * waiting on that index or an earlier one. Requests that cannot be answered yet are kept as
 * subscriptions. Completion sends NoMoreChunks to waiting subscribers, and a stop sends each of
 * them the last stored chunk; both then drop that key's subscriptions. A Cleanup message the actor
 * schedules to itself every minute removes keys that completed more than one interval earlier.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaveRen.Server.Implementation;
using Akka.Actor;
using Akka.Event;

namespace QuaveRen.Server.RestApi.Akka
{
    /// <summary>
    /// Keeps track of generated artifact chunks and provides mechanism for notification about first chunk being available and about no more chunks coming.
    /// </summary>
    public sealed class ChunkTracker : ReceiveActor
    {
        private readonly ICancelable _cleanupTask;
        /// <summary>
        /// Chunk record per key, with keys built by MakeKey from the task id and resource name.
        /// </summary>
        private readonly Dictionary<string, State> _state = new Dictionary<string, State>();
        /// <summary>
        /// Requesters still waiting per key; an entry is removed once it has been answered.
        /// </summary>
        private readonly IDictionary<string, List<Subscription>> _subscriptions = new Dictionary<string, List<Subscription>>();
        private readonly TimeSpan _cleanupInterval = TimeSpan.FromMinutes(1);

        /// <summary>
        /// Initializes a new instance of the <see cref="ChunkTracker"/> class.
        /// </summary>
        public ChunkTracker()
        {
            var log = Context.GetLogger();

            // The first tick comes after one interval, then one every interval; PostStop cancels
            // the handle so ticks stop after the actor ends.
            _cleanupTask = Context.System.Scheduler.ScheduleTellRepeatedlyCancelable(_cleanupInterval, _cleanupInterval, Self, new Cleanup(), Self);

            Receive<ChunkUpdate>(update =>
            {
                log.Info("Received chunk update {0}\\{1}, {2}", update.TaskId, update.ResourceName, update.Chunk.Index);

                State state;
                var key = MakeKey(update.TaskId, update.ResourceName);
                // The first update for a key creates its State, so chunks can be stored before
                // anyone requests them.
                if (!_state.TryGetValue(key, out state))
                {
                    state = new State();
                    _state[key] = state;
                }

                var newChunk = update.Chunk;
                state.Add(newChunk);
                // Notify runs after Add, so any later request for this index is answered from
                // State rather than by subscribing.
                Notify(update);
            });

            Receive<ChunkComplete>(complete =>
            {
                log.Info("Received chunk complete message for {0}\\{1}",
                    complete.TaskId, complete.ResourceName);

                var key = MakeKey(complete.TaskId, complete.ResourceName);
                // Waiting subscribers are told no more chunks will come, and the list is dropped,
                // so later updates for this key reach only new requesters.
                _subscriptions.Get(key).IfNotNull(subscriptions =>
                {
                    foreach (var subscriber in subscriptions.Select(a => a.Ref))
                    {
                        subscriber.Tell(new NoMoreChunks());
                    }

                    _subscriptions.Remove(key);
                });

                // The completion time starts the cleanup clock; stored chunks stay available to
                // requests until Cleanup removes the key.
                _state.Get(key).IfNotNull(state => state.Complete());
            });

            Receive<StoppedChunk>(complete =>
            {
                log.Info("Received chunk stop message for {0}\\{1}",
                    complete.TaskId, complete.ResourceName);

                var key = MakeKey(complete.TaskId, complete.ResourceName);
                // With no State for the key, subscribers get no reply but are still removed below.
                var currentState = _state.Get(key);
                _subscriptions.Get(key).IfNotNull(subscriptions =>
                {
                    foreach (var subscriber in subscriptions.Select(a => a.Ref))
                    {
                        if (currentState != null)
                        {
                            var chunk = currentState.Chunks.LastOrDefault();
                            subscriber.Tell(new ChunkAvailableStopped(chunk.Index, key, chunk.Position, (int)chunk.Length));
                        }
                    }                    
                    _subscriptions.Remove(key);
                });

                // The stopped flag makes later requests for this key get a ChunkAvailableStopped
                // reply straight away.
                _state.Get(key).IfNotNull(state => state.Stop());
            });

            Receive<RequestChunkStatus>(m =>
            {
                var key = MakeKey(m.TaskId, m.Name);
                var state = _state.Get(key);

                // When stopped, the requested index is returned if it is stored, else the last
                // slot; for example, with 3 chunks a request for index 5 gets index 2.
                if (state != null && state.IsStopped && state.ChunksAvailable > 0)
                {
                    var chunk = !m.ChunkIndex.HasValue || state.ChunksAvailable <= m.ChunkIndex.Value
                        ? state.Chunks.LastOrDefault()
                        : state.Chunks[m.ChunkIndex.Value] ?? state.Chunks.LastOrDefault();
                    Sender.Tell(new ChunkAvailableStopped(chunk.Index, key, chunk.Position, (int)chunk.Length));
                    return;
                }

                // An already-stored requested chunk is sent at once with no subscription.
                if (m.ChunkIndex != null && state != null)
                {
                    if (state.ChunksAvailable > m.ChunkIndex && state.Chunks[m.ChunkIndex.Value] != null)
                    {
                        var chunk = state.Chunks[m.ChunkIndex.Value];
                        Sender.Tell(new ChunkAvailable(chunk.Index, key, chunk.Position, (int)chunk.Length));
                        return;
                    }
                }

                // A completed key gets NoMoreChunks, and the request is still registered below, so
                // a later update for this key would also reach this sender.
                if (state != null && state.IsCompleted)
                {
                    Sender.Tell(new NoMoreChunks());
                }

                // A null index waits for the next chunk of any index; a set index waits for that
                // chunk or a later one.
                AddSubscription(key, m.ChunkIndex, Sender);
            });

            Receive<Terminated>(terminated =>
            {
                // Every subscription of the terminated actor is removed across all keys; lists
                // left empty stay in the dictionary.
                foreach (var subscriptions in _subscriptions.Values)
                {
                    subscriptions.RemoveAll(a => Equals(a.Ref, terminated.ActorRef));
                }
            });

            Receive<Cleanup>(a =>
            {
                // With the one-minute interval, a key completed 90 seconds ago is removed and one
                // completed 30 seconds ago is kept until a later tick; states that are only
                // stopped are not removed here.
                var threshold = DateTime.Now - _cleanupInterval;

                // The keys are copied with ToArray first, because the dictionary cannot be changed
                // while it is being enumerated.
                foreach (var key in _state.Where(st => st.Value.IsCompleted && st.Value.Completed.Value < threshold).Select(st => st.Key).ToArray())
                {
                    _state.Remove(key);
                    _subscriptions.Remove(key);
                }
            });
        }

        protected override void PostStop()
        {
            _cleanupTask.Cancel();
        }

        private void Notify(ChunkUpdate chunkUpdate)
        {
            var chunk = chunkUpdate.Chunk;
            var key = MakeKey(chunkUpdate.TaskId, chunkUpdate.ResourceName);
            var subscriptions = _subscriptions.Get(key);
            if (subscriptions == null)
            {
                return;
            }

            // For example, a subscriber waiting on index 4 is sent chunk 6 when it arrives, but
            // keeps waiting if chunk 2 arrives.
            Func<Subscription, bool> predicate = a => !a.Page.HasValue || a.Page.Value <= chunk.Index;

            var chunkAvailable = new ChunkAvailable(chunk.Index, key, chunk.Position, (int)chunk.Length);
            foreach (var subscription in subscriptions.Where(predicate))
            {
                subscription.Ref.Tell(chunkAvailable);
            }
            // The same predicate removes exactly the subscriptions just notified, so each waiter
            // gets one reply.
            subscriptions.RemoveAll(a => predicate(a));
        }

        private void AddSubscription(string key, int? chunkIndex, IActorRef actor)
        {
            var subscription = new Subscription(chunkIndex, actor);

            List<Subscription> subscriptions;
            if (_subscriptions.TryGetValue(key, out subscriptions))
            {
                subscriptions.Add(subscription);
            }
            else
            {
                _subscriptions.Add(key, new List<Subscription> { subscription });
            }
        }

        /// <summary>
        /// Chunk slots for one key, indexed by chunk index, plus the completion time and stop flag.
        /// </summary>
        private class State
        {
            private readonly List<ChunkInfo> _chunks = new List<ChunkInfo>();

            public int ChunksAvailable { get; private set; }

            public IReadOnlyList<ChunkInfo> Chunks => _chunks;

            public DateTime? Completed { get; private set; }

            public bool IsCompleted => Completed.HasValue;

            public bool IsStopped { get; private set; }

            public void Add(ChunkInfo newChunk)
            {
                // Slots grow to the highest index plus one, with gaps left null; a first chunk
                // with index 3 gives ChunksAvailable 4 and null slots 0 to 2. A repeated index
                // overwrites its slot.
                ChunksAvailable = Math.Max(ChunksAvailable, newChunk.Index + 1);
                while (_chunks.Count < ChunksAvailable)
                {
                    _chunks.Add(null);
                }
                _chunks[newChunk.Index] = newChunk;
            }

            public void Complete()
            {
                // Local time, compared in Cleanup against DateTime.Now less the interval.
                Completed = DateTime.Now;
            }

            public void Stop()
            {
                IsStopped = true;
            }
        }

        /// <summary>
        /// Page is the requested chunk index; null accepts the next chunk of any index.
        /// </summary>
        private class Subscription
        {
            public Subscription(int? page, IActorRef @ref)
            {
                Page = page;
                Ref = @ref;
            }

            public int? Page { get; private set; }

            public IActorRef Ref { get; private set; }
        }

        /// <summary>
        /// Private, so only this actor's own scheduler sends it.
        /// </summary>
        private class Cleanup
        {
        }

        /// <summary>
        /// The Guid is written as 32 hex digits with no hyphens, followed by a backslash and the
        /// name; subscribers receive this string as CacheKey.
        /// </summary>
        private static string MakeKey(Guid taskId, string name) => $"{taskId:N}\\{name}";
    }

    /// <summary>
    /// Asks the tracker for a chunk of one task's resource; a null ChunkIndex means no particular
    /// chunk.
    /// </summary>
    [Serializable]
    internal sealed class RequestChunkStatus
    {
        public RequestChunkStatus(Guid taskId, string name, int? chunkIndex = null)
        {
            TaskId = taskId;
            Name = name;
            ChunkIndex = chunkIndex;
        }

        public Guid TaskId { get; private set; }

        public string Name { get; private set; }

        public int? ChunkIndex { get; private set; }
    }

    /// <summary>
    /// Base type for every reply a requester can receive from the tracker.
    /// </summary>
    [Serializable]
    internal class ChunkStatus
    {
    }

    [Serializable]
    internal class NoMoreChunks : ChunkStatus
    {
    }

    /// <summary>
    /// Reply used once generation of the resource has stopped; the chunk length is cast to int.
    /// </summary>
    [Serializable]
    internal class ChunkAvailableStopped : ChunkStatus
    {
        public ChunkAvailableStopped(int chunkIndex, string cacheKey, long startPosition, int length)
        {
            ChunkIndex = chunkIndex;
            CacheKey = cacheKey;
            StartPosition = startPosition;
            Length = length;
        }

        public int ChunkIndex { get; private set; }

        public string CacheKey { get; private set; }

        public long StartPosition { get; private set; }

        public int Length { get; private set; }
    } 
    /// <summary>
    /// Reply that names a stored chunk by index, cache key, start position and length.
    /// </summary>
    [Serializable]
    internal sealed class ChunkAvailable : ChunkStatus
    {
        public ChunkAvailable(int chunkIndex, string cacheKey, long startPosition, int length)
        {
            ChunkIndex = chunkIndex;
            CacheKey = cacheKey;
            StartPosition = startPosition;
            Length = length;
        }

        public int ChunkIndex { get; private set; }

        public string CacheKey { get; private set; }

        public long StartPosition { get; private set; }

        public int Length { get; private set; }
    }
}
