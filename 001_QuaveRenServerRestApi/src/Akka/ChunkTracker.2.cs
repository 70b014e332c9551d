using Akka.Actor;
using Akka.Event;
using QuaveRen.Server.Implementation;
using QuaveRen.Server;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuaveRen.Server.RestApi.Akka
{
	/// <summary>
	/// An Akka actor that keeps track of a collection of chunked content from a report being rendered
	/// and allows other components in the system to be notified when new content is available.
	/// For a particular producer of chunked content (like a rendering task) this actor will store
	/// each chunk of content that is produced. Other actors in the system can request
	/// notifications for this content.
	/// </summary>
	public sealed class ChunkTracker : ReceiveActor
	{
		/// <summary>
		/// Create an actor for tracking chunk status.
		/// </summary>
		public ChunkTracker()
		{
			_state = new Dictionary<string, State>();

			_subscriptions = new Dictionary<string, List<Subscription>>();
			_cleanupInterval = TimeSpan.FromMinutes(1);

			var log = Logging.GetLogger(Context);

			// The first cleanup runs one interval after the actor starts, then it repeats at that
			// interval.
			_cleanupTask = Context.System.Scheduler.ScheduleTellRepeatedlyCancelable(_cleanupInterval, _cleanupInterval, Self, new Cleanup(), Self);

			Receive<ChunkUpdate>(update =>
			{
				log.Info("Received chunk update {0}\\{1}, {2}", update.TaskId, update.ResourceName, update.Chunk.Index);

				State state;
				var key = MakeKey(update.TaskId, update.ResourceName);
				// A state entry is created on the first update for a task and resource pair.
				if (!_state.TryGetValue(key, out state))
				{
					state = new State();
					_state[key] = state;
				}

				var chunk = update.Chunk;
				state.Add(chunk);

				Notify(update);
			});

			Receive<ChunkComplete>(complete =>
			{
				log.Info("Received chunk complete message for {0}\\{1}", complete.TaskId, complete.ResourceName);

				var key = MakeKey(complete.TaskId, complete.ResourceName);

				_subscriptions.Get(key)
					.IfNotNull(subscriptions =>
					{
						foreach (var subscriber in subscriptions.Select(a => a.Ref))
						{
							subscriber.Tell(new NoMoreChunks());
						}

						// Subscriptions are dropped after NoMoreChunks so later messages for this
						// key do not reach them.
						_subscriptions.Remove(key);
					});

				_state.Get(key)
					.IfNotNull(state =>
					{
						state.Complete();
					});
			});

			Receive<StoppedChunk>(complete =>
			{
				log.Info("Received chunk stop message for {0}\\{1}", complete.TaskId, complete.ResourceName);

				var key = MakeKey(complete.TaskId, complete.ResourceName);

				var currentState = _state.Get(key);

				_subscriptions.Get(key)
					.IfNotNull(subscriptions =>
					{
						foreach (var subscriber in subscriptions.Select(a => a.Ref))
						{
							if (currentState != null)
							{
								var chunk = currentState.Chunks.LastOrDefault();
								// Each waiting subscriber gets the last recorded chunk, whatever
								// index it asked for.
								subscriber.Tell(new ChunkAvailableStopped(chunk.Index, key, chunk.Position, (int)chunk.Length));
							}
						}

						// Waiting subscribers are dropped after the stop notice, so later updates
						// for this key reach no one already subscribed.
						_subscriptions.Remove(key);
					});

				_state.Get(key)
					.IfNotNull(state =>
					{
						state.Stop();
					});
			});

			Receive<RequestChunkStatus>(m =>
			{
				var key = MakeKey(m.TaskId, m.Name);
				var currentState = _state.Get(key);

				if (currentState != null && currentState.IsStopped && currentState.ChunksAvailable > 0)
				{
					// Once rendering has stopped, a request with no index, or an index at or past
					// ChunksAvailable, is answered with the last recorded chunk instead of
					// waiting.
					var chunk = !m.ChunkIndex.HasValue || currentState.ChunksAvailable <= m.ChunkIndex.Value 
						? currentState.Chunks.LastOrDefault() 
						: currentState.Chunks[m.ChunkIndex.Value] ?? currentState.Chunks.LastOrDefault();

					Sender.Tell(new ChunkAvailableStopped(chunk.Index, key, chunk.Position, (int)chunk.Length));
					return;
				}

				// A request for an index that is already recorded is answered at once and no
				// subscription is kept.
				if (m.ChunkIndex != null && currentState != null)
				{
					if (currentState.ChunksAvailable > m.ChunkIndex.Value && currentState.Chunks[m.ChunkIndex.Value] != null)
					{
						var chunk = currentState.Chunks[m.ChunkIndex.Value];

						Sender.Tell(new ChunkAvailable(chunk.Index, key, chunk.Position, (int)chunk.Length));
						return;
					}
				}

				if (currentState != null && currentState.IsCompleted)
				{
					Sender.Tell(new NoMoreChunks());
				}

				// Requests that could not be answered from recorded chunks wait here until a later
				// update, completion or stop.
				AddSubscription(key, m.ChunkIndex, Sender);
			});

			Receive<Terminated>(terminated =>
			{
				foreach (var subscriptions in _subscriptions.Values)
				{
					// A terminated actor is removed from every key's list, because one actor may
					// wait on several keys.
					subscriptions.RemoveAll(a => a.Ref.Equals(terminated.ActorRef));
				}
			});

			Receive<Cleanup>(_ =>
			{
				// Only completed entries are removed, and only when completed more than one
				// interval ago. Since the check itself runs once per interval, a finished entry
				// lasts between one and two minutes.
				var threshold = DateTime.Now - _cleanupInterval;
				var removeKeys = _state
					.Select(kvp => new { kvp, kvp.Value })
					.Where(e => e.Value.IsCompleted && e.Value.Completed < threshold)
					.Select(i => i.kvp.Key)
					.ToArray();

				// The keys are collected first because the dictionary cannot be changed while it
				// is being enumerated.
				foreach (var key in removeKeys)
				{
					_state.Remove(key);
					_subscriptions.Remove(key);
				}
			});
		}

		private readonly Dictionary<string, State> _state;

		private readonly IDictionary<string, List<Subscription>> _subscriptions;
		private readonly TimeSpan _cleanupInterval;
		private readonly ICancelable _cleanupTask;

		protected override void PostStop()
		{
			// This cancels the repeating Cleanup message so the scheduler stops sending it to this
			// actor once it has stopped.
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
			
			// A subscription without a page matches any chunk. One with a page matches that chunk
			// or any later one: a subscriber waiting for 2 is told when chunk 3 arrives.
			Func<Subscription, bool> predicate = a => !a.Page.HasValue || a.Page.Value <= chunk.Index;

			var newMessage = new ChunkAvailable(chunk.Index, key, chunk.Position, (int)chunk.Length);

			foreach (var subscription in subscriptions.Where(predicate))
			{
				subscription.Ref.Tell(newMessage);
			}

			// Subscriptions are one-shot. Each one that was just notified is dropped, so a client
			// must send another request to hear about the next chunk.
			subscriptions.RemoveAll(a => predicate(a));
		}

		private void AddSubscription(string key, int? chunkIndex, IActorRef actor)
		{
			var subscription = new Subscription(chunkIndex, actor);

			List<Subscription> listOfSubscriptions;
			if (_subscriptions.TryGetValue(key, out listOfSubscriptions))
			{
				listOfSubscriptions.Add(subscription);
				return;
			}

			_subscriptions.Add(key, new List<Subscription> { subscription });
		}

		private static string MakeKey(Guid taskId, string name)
		{
			// The "N" format gives 32 hex digits without hyphens. The key is that string, a
			// backslash, then the name, and the same key is sent back to clients as CacheKey.
			return taskId.ToString("N") + @"\" + name;
		}

		class State
		{
			private readonly List<ChunkInfo> _chunks = new List<ChunkInfo>();
			public int ChunksAvailable { get; private set; }
			public IReadOnlyList<ChunkInfo> Chunks => _chunks;
			/// <summary>
			/// This is set when the completion message arrives, and the cleanup step compares it
			/// against its threshold.
			/// </summary>
			public DateTime? Completed { get; private set; }
			public bool IsCompleted => Completed.HasValue;
			public bool IsStopped { get; private set; }

			public void Add(ChunkInfo newChunk)
			{
				// ChunksAvailable is one past the highest index seen, not a count of received
				// chunks. Chunks may arrive out of order: if 0 and then 3 arrive, ChunksAvailable
				// becomes 4 and slots 1 and 2 stay null until they arrive.
				ChunksAvailable = Math.Max(ChunksAvailable, newChunk.Index + 1);

				while (_chunks.Count < ChunksAvailable)
				{
					_chunks.Add(null);
				}

				// A repeated index overwrites the earlier entry for that slot.
				_chunks[newChunk.Index] = newChunk;
			}

			public void Complete()
			{
				Completed = DateTime.Now;
			}

			public void Stop()
			{
				IsStopped = true;
			}
		}

		class Subscription
		{
			public Subscription(int? page, IActorRef @ref)
			{
				Page = page;
				Ref = @ref;
			}

			public int? Page { get; private set; }

			public IActorRef Ref { get; private set; }
		}

		class Cleanup
		{
		}
	}

	[System.SerializableAttribute]
	internal sealed class RequestChunkStatus
	{
		public RequestChunkStatus(System.Guid taskId, string name, int? chunkIndex = null)
		{
			this.TaskId = taskId;
			this.Name = name;
			this.ChunkIndex = chunkIndex;
		}

		public System.Guid TaskId { get; private set; }

		public string Name { get; private set; }

		/// <summary>
		/// Optional chunk number to be notified of. If supplied will be notified
		/// of this chunk as well as further chunks.
		/// </summary>
		public int? ChunkIndex { get; private set; }
	}

	[System.SerializableAttribute]
	internal class ChunkStatus
	{
		public ChunkStatus()
		{
		}
	}

	[SerializableAttribute]
	internal class NoMoreChunks : ChunkStatus
	{
		public NoMoreChunks()
		{}
	}

	[SerializableAttribute]
	internal class ChunkAvailableStopped : ChunkStatus
	{
		public ChunkAvailableStopped(int chunkIndex, string cacheKey, long startPosition, int length)
		{
			this.ChunkIndex = chunkIndex;
			this.CacheKey = cacheKey;
			this.StartPosition = startPosition;
			this.Length = length;
		}

		/// <summary>
		/// The index of this chunk.
		/// </summary>
		public int ChunkIndex { get; private set; }

		/// <summary>
		/// The name of the original content that was being chunked
		/// </summary>
		public string CacheKey { get; private set; }

		/// <summary>
		/// The starting position of the chunk in the original content
		/// </summary>
		public long StartPosition { get; private set; }

		/// <summary>
		/// Content length of the chunk
		/// </summary>
		public int Length { get; private set; }
	}

	[SerializableAttribute]
	internal sealed class ChunkAvailable : ChunkStatus
	{
		public ChunkAvailable(int chunkIndex, string cacheKey, long startPosition, int length)
		{
			this.ChunkIndex = chunkIndex;
			this.CacheKey = cacheKey;
			this.StartPosition = startPosition;
			this.Length = length;
		}

		/// <summary>
		/// The index of this chunk.
		/// </summary>
		public int ChunkIndex { get; private set; }

		/// <summary>
		/// The name of the original content that was being chunked
		/// </summary>
		public string CacheKey { get; private set; }

		/// <summary>
		/// The starting position of the chunk in the original content
		/// </summary>
		public long StartPosition { get; private set; }

		/// <summary>
		/// Content length of the chunk
		/// </summary>
		public int Length { get; private set; }
	}
}
