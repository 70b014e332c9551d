/*
 * Coordinates a pool of worker actors. Incoming Work is acknowledged, recorded in _workStates and
 * queued by priority. Idle workers whose priority admits that work are told WorkIsReady, and a
 * worker that answers with WorkerRequestsWork gets the first queued job its metadata allows. Each
 * job moves from Accepted through SentToWorker and InProgress to Done, Failed, Aborted or
 * Canceled, and one-shot scheduler timeouts catch workers that never confirm. A retry counter caps
 * requeues, results and faults go to the status watcher, and worker status changes are published
 * on the event stream.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Akka.Actor;
using Akka.Event;
using SelsaLor.Facade;
using SelsaLor.Facade.Messages;
using SelsaLor.Facade.State;

namespace SelsaLor.Core.Actors
{
    public partial class Master : ReceiveActor
    {
        // very dumb register mesage
        public class RegisterWorker
        {
            /// <summary>
            /// Metadata may be null; both AgentId lookups below check for null first. Priority
            /// decides which queued work this worker is eligible for.
            /// </summary>
            public RegisterWorker(ObjectId workerId, IDictionary<string, string> metaData = null, WorkPriority workPriority = WorkPriority.Normal)
            {
                WorkerId = workerId;
                WorkPriority = workPriority;
                MetaData = metaData;
            }

            public ObjectId WorkerId { get; private set; }
            public WorkPriority WorkPriority { get; private set; }
            public IDictionary<string, string> MetaData { get; private set; }
        }

        public class WorkerRequestsWork
        {
            public WorkerRequestsWork(ObjectId workerId)
            {
                WorkerId = workerId;
            }

            public ObjectId WorkerId { get; private set; }
        }

        public class WorkInProgress
        {
            public WorkInProgress(ObjectId workerId, ObjectId workId)
            {
                WorkerId = workerId;
                WorkId = workId;
            }

            public ObjectId WorkerId { get; private set; }
            public ObjectId WorkId { get; private set; }
        }

        public class WorkIsDone
        {
            public WorkIsDone(ObjectId workerId, ObjectId workId, Object result)
            {
                Result = result;
                WorkId = workId;
                WorkerId = workerId;
            }

            public ObjectId WorkerId { get; private set; }
            public ObjectId WorkId { get; private set; }
            public Object Result { get; private set; }
        }

        public class WorkFailed
        {
            public WorkFailed(ObjectId workerId, ObjectId workId, Object reason)
            {
                WorkerId = workerId;
                WorkId = workId;
                Reason = reason;
            }

            public ObjectId WorkerId { get; private set; }
            public ObjectId WorkId { get; private set; }
            public Object Reason { get; set; }
        }

        public class WorkCanceled
        {
            public WorkCanceled(ObjectId workerId, ObjectId workId)
            {
                WorkerId = workerId;
                WorkId = workId;
            }

            public ObjectId WorkerId { get; private set; }
            public ObjectId WorkId { get; private set; }
        }

        /// <summary>
        /// Lifecycle of a job held in _workStates. Done, Failed and Canceled are terminal and are
        /// the only states CleanupTick removes. Aborted means a cancel was forwarded and a
        /// WorkCanceled reply is awaited.
        /// </summary>
        private enum WorkStatus
        {
            Accepted,
            SentToWorker,
            InProgress,
            Done,
            Failed,
            Aborted,
            Canceled
        }

        private class Idle : IWorkerStatus
        {
        }

        /// <summary>
        /// The id carried here is compared with the WorkId of incoming reports, so a message about
        /// some other job does not free or confirm this worker.
        /// </summary>
        private class Busy : IWorkerStatus
        {
            public readonly ObjectId WorkId;

            public Busy(ObjectId workId)
            {
                WorkId = workId;
            }
        }

        // Internal datatypes

        private struct WorkerState
        {
            /// <summary>
            /// WorkerState is immutable, and both Update overloads return a new copy that callers
            /// must store back into _workers for the change to take effect.
            /// </summary>
            public readonly IActorRef Ref;
            public readonly IWorkerStatus Status;
            public readonly WorkPriority Priority;
            public readonly IDictionary<string, string> MetaData;

            public WorkerState(IActorRef worker, IDictionary<string, string> metaData, WorkPriority priority, IWorkerStatus status)
                : this()
            {
                this.Ref = worker;
                this.Priority = priority;
                this.Status = status;
                this.MetaData = metaData;
            }

            /// <summary>
            /// Used on re-registration: replaces the actor ref, metadata and priority but keeps the
            /// current status, so a worker that re-registers mid-job stays Busy.
            /// </summary>
            public WorkerState Update(IActorRef actorRef, IDictionary<string, string> metaData, WorkPriority priority)
            {
                return new WorkerState(actorRef, metaData, priority, Status);
            }

            public WorkerState Update(IWorkerStatus status)
            {
                return new WorkerState(Ref, MetaData, Priority, status);
            }
        }

        private struct WorkState
        {
            public readonly Work Work;
            public readonly WorkStatus Status;
            public readonly ICancelable TimeoutTask;
            /// <summary>
            /// The constructor stamps the current local time, and Update builds a new value, so
            /// this records when the status last changed; CleanupTick ages terminal states from it.
            /// </summary>
            public readonly DateTime TimeStamp;

            public WorkState(Work work, WorkStatus status, ICancelable timeoutTask)
                : this()
            {
                Work = work;
                Status = status;
                TimeoutTask = timeoutTask;
                TimeStamp = DateTime.Now;
            }

            public WorkState Update(WorkStatus status, ICancelable timeoutTask)
            {
                return new WorkState(Work, status, timeoutTask);
            }
        }

        /// <summary>
        /// Self-message sent every 60 seconds to purge old terminal job states.
        /// </summary>
        private sealed class CleanupTick
        {

        }

        /// <summary>
        /// Self-message fired when a job in SentToWorker or Aborted has waited
        /// WorkerCommunicationTimeout without the expected worker reply.
        /// </summary>
        private sealed class WorkTimeout
        {
            public readonly ObjectId WorkId;

            public WorkTimeout(ObjectId workId)
            {
                WorkId = workId;
            }
        }

        /// <summary>
        /// Self-message fired when no worker has asked for work within WorkerCommunicationTimeout
        /// after a WorkIsReady broadcast; its handler broadcasts again.
        /// </summary>
        private sealed class WorkerNotifyTimeOut
        {

        }

        /// <summary>
        /// Shared by the job confirmation timer, the cancel confirmation timer and the WorkIsReady
        /// re-broadcast timer.
        /// </summary>
        internal static readonly TimeSpan WorkerCommunicationTimeout = TimeSpan.FromSeconds(5);

        //Job is retried no more than this
        internal const int MaxRetries = 3;

        protected readonly ILoggingAdapter Log = Logging.GetLogger(Context);

        private readonly ICancelable _cleanupTask;
        /// <summary>
        /// Registered workers keyed by worker id; entries leave only through TerminateWorker.
        /// </summary>
        private readonly IDictionary<ObjectId, WorkerState> _workers = new Dictionary<ObjectId, WorkerState>();
        /// <summary>
        /// At most one pending re-broadcast timer; null when none is armed.
        /// </summary>
        private ICancelable _workersNotifyTimeoutTask;
        private readonly PriorityQueue<Work, WorkPriority> _priorityQueue = new PriorityQueue<Work, WorkPriority>();
        /// <summary>
        /// Per-job state keyed by WorkId. It also serves as the duplicate filter for incoming Work
        /// until CleanupTick drops terminal entries.
        /// </summary>
        private readonly IDictionary<ObjectId, WorkState> _workStates = new Dictionary<ObjectId, WorkState>();
        /// <summary>
        /// Number of requeues done so far per job; absent means zero.
        /// </summary>
        private readonly IDictionary<ObjectId, int> _workRetries = new Dictionary<ObjectId, int>();
        private readonly IActorRef _statusWatcher;
        /// <summary>
        /// Called with a job and a worker's metadata. Work is only handed to, or counted as
        /// coverable by, workers for which it returns true.
        /// </summary>
        private readonly Func<object, IDictionary<string, string>, bool> _canDelegateWork;

        public Master(IActorRef statusWatcher, Func<object, IDictionary<string, string>, bool> canDelegateWork)
        {
            _statusWatcher = statusWatcher;
            _canDelegateWork = canDelegateWork;

            // The first tick fires immediately and then every 60 seconds; PostStop cancels it.
            _cleanupTask = Context.System.Scheduler.ScheduleTellRepeatedlyCancelable(
                TimeSpan.FromSeconds(0), TimeSpan.FromSeconds(60), Self, new CleanupTick(), Self);

            Receive<RegisterWorker>(rw =>
            {
                // The ack is sent before any checks, so a repeated registration is acknowledged
                // too.
                Sender.Tell(new Ack(rw.WorkerId));
                if (_workers.ContainsKey(rw.WorkerId))
                {
                    // Known id: the new ref, metadata and priority are taken without logging,
                    // re-watching or notifying.
                    _workers[rw.WorkerId] = _workers[rw.WorkerId].Update(Sender, rw.MetaData, rw.WorkPriority);
                }
                else
                {
                    // The agent id is only used for the log line.
                    var agentId = rw.MetaData!=null && rw.MetaData.ContainsKey("AgentId") ? rw.MetaData["AgentId"] : String.Empty;
                    Log.Info("Worker registered: {0} priority {1} agent {2}", rw.WorkerId, rw.WorkPriority, agentId);
                    _workers[rw.WorkerId] = new WorkerState(Sender, rw.MetaData, rw.WorkPriority, new Idle());
                    // A new worker is told at once if work is queued at its priority rather than
                    // waiting for the next broadcast.
                    if (_priorityQueue.HasValues(rw.WorkPriority))
                        Sender.Tell(new Worker.WorkIsReady());

                    // Watching the sender makes Akka deliver Terminated when it stops, which is
                    // handled below.
                    Context.Watch(Sender);
                }
            });


            Receive<Terminated>(terminated => 
            {
                // FirstOrDefault over struct values yields a default pair whose Ref is null when
                // no registered worker has this ref, which the next check detects.
                var worker = _workers.FirstOrDefault(w => w.Value.Ref == terminated.ActorRef);
                if (worker.Value.Ref == null) 
                    return;
                TerminateWorker(worker.Key);
            });

            Receive<WorkersInfoRequest>(_ =>
            {
                // Replies with a snapshot array, reducing status to the strings Busy or Idle.
                var workers = _workers.Select(x => new { WorkerId = x.Key.ToString(),
                                                       Status = (x.Value.Status is Busy) ? "Busy" : "Idle",
                                                       x.Value.Priority, x.Value.MetaData }).ToArray();
                Sender.Tell(workers);
            });

            Receive<WorkerNotifyTimeOut>(_ =>
            {
                Log.Info("No workers responded for work is ready");
                NotifyWorkers();
            });

            Receive<WorkerRequestsWork>(message =>
            {
                // Any request cancels the pending re-broadcast timer, because at least one worker
                // has answered.
                ResetWorkersNotifyTimeout();
                WorkerState state;
                // Unknown or already Busy workers are ignored, so a worker never holds two jobs.
                if (!_workers.TryGetValue(message.WorkerId, out state) || !(state.Status is Idle)) 
                    return;

                // Only work the predicate accepts for this worker's metadata is taken. A null
                // result means nothing eligible, and the worker stays Idle.
                var work = _priorityQueue.Dequeue(state.Priority, w=>_canDelegateWork(w.Job, state.MetaData));
                if (work == null)
                    return;

                // The job gets a confirmation timer; if WorkInProgress does not arrive in time,
                // the WorkTimeout handler retries it.
                UpdateWorkStatus(work.WorkId, WorkStatus.SentToWorker, SetWorkTimeout(work.WorkId));
                _workers[message.WorkerId] = state.Update(new Busy(work.WorkId));
                Log.Info("work {0} sent to {1}", work.WorkId, message.WorkerId);
                Sender.Tell(work);

                // The remaining idle workers are told about whatever is now at the head of the
                // queue.
                NotifyWorkers();
                NotifyWorkerState(message.WorkerId);
            });

            Receive<WorkInProgress>(message =>
            {
                WorkerState state;
                // Only the worker currently Busy with this exact job can confirm it.
                // UpdateWorkStatus cancels the confirmation timer and sets none, so from here on
                // the job has no timeout.
                if (_workers.TryGetValue(message.WorkerId, out state) && state.Status is Busy && ((Busy)state.Status).WorkId == message.WorkId)
                {
                    UpdateWorkStatus(message.WorkId, WorkStatus.InProgress);
                    Log.Info("Work {0} is confirmed to be in progress by worker {1}", message.WorkId, message.WorkerId);
                    _statusWatcher.Tell(new SelsaLor.Facade.State.WorkInProgress(message.WorkerId, message.WorkId));
                }
            });

            Receive<WorkIsDone>(done =>
            {
                WorkState state;
                // Reports for ids never accepted, or already removed by CleanupTick, are dropped
                // without an ack.
                if (!_workStates.TryGetValue(done.WorkId, out state))
                    return;
                // A repeated Done report is acked again and frees the worker but sends no second
                // WorkResult.
                if (state.Status == WorkStatus.Done)
                {
                    SetWorkerIdle(done.WorkerId, done.WorkId);
                    Sender.Tell(new Ack(done.WorkId));
                    NotifyWorkers();
                    return;
                }

                // Late reports for Aborted, Failed or Canceled work are logged and not acked.
                if (state.Status != WorkStatus.SentToWorker && state.Status != WorkStatus.InProgress)
                {
                    Log.Info("Work {0} not in progress, reported as done by worker {1}", done.WorkId, done.WorkerId);
                    return;
                }

                Log.Info("Work {0} is done by worker {1}", done.WorkId, done.WorkerId);
                // The worker is freed before the status change so the NotifyWorkers call at the
                // end can count it as idle.
                SetWorkerIdle(done.WorkerId, done.WorkId);
                UpdateWorkStatus(done.WorkId, WorkStatus.Done);
                Sender.Tell(new Ack(done.WorkId));
                _statusWatcher.Tell(new WorkResult(done.WorkId, done.Result));
                NotifyWorkers();
            });

            Receive<WorkFailed>(failed =>
                {
                    WorkState state;
                    if (_workStates.TryGetValue(failed.WorkId, out state))
                    {
                        // Failures reported for work in any other state, such as Aborted, are
                        // ignored.
                        if (state.Status == WorkStatus.InProgress || state.Status == WorkStatus.SentToWorker)
                        {
                            Log.Info("Work {0} failed by worker {1}", failed.WorkId, failed.WorkerId);
                            SetWorkerIdle(failed.WorkerId, failed.WorkId);
                            RetryWork(state.Work, failed.Reason);
                        }
                    }
                });

            Receive<Work>(work =>
                {
                    // Every sender is acked, including one resending an id that is already
                    // tracked.
                    Sender.Tell(new Ack(work.WorkId));

                    // An id already tracked in any state, terminal ones included until cleanup, is
                    // not queued again.
                    if (_workStates.ContainsKey(work.WorkId))
                        return;

                    Log.Info("Accepted new work {0}", work.WorkId);

                    // Counts registered workers of any status. If none could ever take the job it
                    // fails at once; no state has been recorded, so UpdateWorkStatus inside
                    // FailImpossibleWork finds nothing and the id stays untracked.
                    if (HasSuitableWorkers(work))
                    {
                        _priorityQueue.Enqueue(work, work.Priority, false);
                        MakeWorkAccepted(work);
                        NotifyWorkers(work.Priority);
                    }
                    else
                    {
                        FailImpossibleWork(work);
                    }
                });

            Receive<CancelWork>(cancel =>
            {
                WorkState state;
                if (!_workStates.TryGetValue(cancel.WorkId, out state))
                    return;
                if (state.Status != WorkStatus.InProgress && state.Status != WorkStatus.SentToWorker)
                    return;
                // Aborted gets a fresh timer: a WorkCanceled reply completes the cancel, otherwise
                // the WorkTimeout handler marks the job Failed.
                UpdateWorkStatus(cancel.WorkId, WorkStatus.Aborted, SetWorkTimeout(cancel.WorkId));
                Log.Info("Work {0} aborted", cancel.WorkId);
                // Forwarded to the worker whose Busy status holds this job.
                _workers.First(w => w.Value.Status is Busy && (w.Value.Status as Busy).WorkId == cancel.WorkId).Value.Ref.Tell(cancel);
            });

            // Unlike CancelWork, this acks the sender and forwards the request without changing
            // the job's status or arming a timer.
            Receive<CancelRender>(cancel =>
            {
                Sender.Tell(new Ack(cancel.WorkId));
                WorkState state;
                if (!_workStates.TryGetValue(cancel.WorkId, out state))
                    return;
                if (state.Status != WorkStatus.InProgress && state.Status != WorkStatus.SentToWorker)
                    return;
                Log.Info("Render {0} aborted", cancel.WorkId);
                _workers.First(w => w.Value.Status is Busy && (w.Value.Status as Busy).WorkId == cancel.WorkId).Value.Ref.Tell(cancel);
            });

            Receive<WorkCanceled>(canceled =>
            {
                WorkState state;
                // Only an Aborted job can be completed as canceled; other reports are logged and
                // dropped.
                if (!_workStates.TryGetValue(canceled.WorkId, out state)
                    || state.Status != WorkStatus.Aborted)
                {
                    Log.Info("Recive work canceled for non aborted work {0} {1}", canceled.WorkId, state);
                    return;
                }
                Log.Info("Work {0} canceled", canceled.WorkId);
                SetWorkerIdle(canceled.WorkerId, canceled.WorkId);
                UpdateWorkStatus(canceled.WorkId, WorkStatus.Canceled);
                _statusWatcher.Tell(new WorkCancel(canceled.WorkId));
                NotifyWorkers();
            });

            Receive<CleanupTick>(_ =>
                                     {
                                         var now = DateTime.Now;
                                         // A job that became Done 5 s before a tick is under the
                                         // threshold and kept; the next tick, 60 s later, removes
                                         // it.
                                         var thresholdInterval = TimeSpan.FromSeconds(10);
                                         var redundantWorks = _workStates.Select(pair => new {pair, state = pair.Value})
                                                                         .Where(dd=>dd.state.Status == WorkStatus.Done ||
                                                                                 dd.state.Status == WorkStatus.Failed ||
                                                                                 dd.state.Status == WorkStatus.Canceled)
                                                                         .Where(de=>now - de.state.TimeStamp > thresholdInterval)
                                                                         .Select(df=>df.pair.Key)
                                                                         .ToArray();
                                         // Keys were copied to an array first, so removing entries
                                         // does not modify the dictionary while it is being
                                         // enumerated.
                                         foreach (var workId in redundantWorks)
                                            _workStates.Remove(workId);
                                     });

            Receive<WorkTimeout>(message =>
            {
                WorkState state;
                if (_workStates.TryGetValue(message.WorkId, out state))
                {
                    // The worker never confirmed the job: it is set Idle and the job is retried
                    // with WorkerNotRespondedException.
                    if (state.Status == WorkStatus.SentToWorker)
                    {
                        Log.Info("Confirmation timeout for work {0}", message.WorkId);
                        var worker = _workers.FirstOrDefault(pair => pair.Value.Status is Busy && ((Busy)pair.Value.Status).WorkId == message.WorkId);
                        // A default key means no worker is Busy with this job.
                        if (default(ObjectId) != worker.Key)
                        {
                            _workers[worker.Key] = worker.Value.Update(new Idle());
                            NotifyWorkerState(worker.Key);
                        }
                        RetryWork(state.Work, new WorkerNotRespondedException());
                    }
                    else if (state.Status == WorkStatus.Aborted)
                    {
                        // The worker never confirmed the cancel: the job is marked Failed, its
                        // worker freed, and a fault reported.
                        Log.Info("No workers responded for cancel work {0}", state.Work.WorkId);
                        UpdateWorkStatus(state.Work.WorkId, WorkStatus.Failed);
                        var worker = _workers.FirstOrDefault(pair => pair.Value.Status is Busy && ((Busy)pair.Value.Status).WorkId == message.WorkId);
                        if (default(ObjectId) != worker.Key)
                        {
                            _workers[worker.Key] = worker.Value.Update(new Idle());
                            NotifyWorkerState(worker.Key);
                            NotifyWorkers();
                        }
                        _statusWatcher.Tell(new WorkFault(state.Work.WorkId, new WorkerNotRespondedException()));
                    }
                }

            });

            Receive<TerminateAgentWorkers>(agent =>
            {
                Log.Info("The agent {0} sent about the shutdown", agent.Id);
                // Selects workers whose AgentId metadata parses as a Guid equal to the announced
                // agent; ToList materializes the ids before TerminateWorker removes entries.
                _workers
                    .Where(w => w.Value.MetaData!=null && w.Value.MetaData.ContainsKey("AgentId") && Guid.TryParse(w.Value.MetaData["AgentId"], out Guid agentId) && agent.Id == agentId)
                    .Select(w => w.Key)
                    .ToList()
                    .ForEach(TerminateWorker);
            });
        }
  
        protected override void PostStop()
        {
            // Only the repeating cleanup timer is cancelled here.
            _cleanupTask.Cancel();
        }

        /// <summary>
        /// Used for both actor termination and agent shutdown; unknown ids are ignored.
        /// </summary>
        private void TerminateWorker(ObjectId workerId)
        {
            if (!_workers.ContainsKey(workerId))
                return;
            Log.Info("Worker {0} was terminated", workerId);

            var worker = _workers[workerId];
            // Removed first so that HasSuitableWorkers below no longer counts this worker.
            _workers.Remove(workerId);

            // Queued jobs only this worker could take are taken out of the queue and failed with
            // WorkerTerminatedException.
            foreach (var work in _priorityQueue.DequeueAll(w => !HasSuitableWorkers(w)))
                FailImpossibleWork(work, new WorkerTerminatedException());
            
            var busy = worker.Status as Busy;
            if (busy != null)
            {
                WorkState workState;
                // A job the worker held is retried only if some remaining worker could take it,
                // otherwise failed.
                if (_workStates.TryGetValue(busy.WorkId, out workState)
                    && (workState.Status == WorkStatus.InProgress || workState.Status == WorkStatus.SentToWorker))
                {
                    if (!HasSuitableWorkers(workState.Work))
                        FailImpossibleWork(workState.Work, new WorkerTerminatedException());
                    else
                        RetryWork(workState.Work, new WorkerTerminatedException());
                }
            }
        }

        /// <summary>
        /// Frees the worker only while it is Busy with exactly this job, and then publishes its new
        /// state.
        /// </summary>
        private void SetWorkerIdle(ObjectId workerId, ObjectId workId)
        {
            WorkerState workerState;
            if (_workers.TryGetValue(workerId, out workerState))
            {
                if (workerState.Status is Busy && ((Busy)workerState.Status).WorkId == workId)
                {
                    _workers[workerId] = workerState.Update(new Idle());
                    NotifyWorkerState(workerId);
                }
            }
        }

        /// <summary>
        /// With MaxRetries 3, the first failure finds count 0, logs retry #0 and stores 1; requeues
        /// follow at counts 0, 1 and 2, and the fourth failure sends WorkFault and clears the
        /// counter.
        /// </summary>
        private void RetryWork(Work work, Object reason = null)
        {
            int retryCount;
            // A missing entry leaves retryCount at 0.
            _workRetries.TryGetValue(work.WorkId, out retryCount);
            if (retryCount < MaxRetries)
            {
                Log.Info("Retrying work {0}, retry #{1}", work.WorkId, retryCount);
                _workRetries[work.WorkId] = retryCount + 1;
                _priorityQueue.Enqueue(work, work.Priority, HasSuitableIdleWorkers(work));
                // Replaces the job's state with a fresh Accepted entry, which also resets its
                // timestamp.
                MakeWorkAccepted(work);
                NotifyWorkers(work.Priority);
            }
            else
            {
                // The supplied reason is used if present, otherwise a generic exception.
                _statusWatcher.Tell(new WorkFault(work.WorkId, reason ?? new Exception("Exceeded retry count")));
                _workRetries.Remove(work.WorkId);
                Log.Info("Exceeded retry count for work {0}", work.WorkId);
                UpdateWorkStatus(work.WorkId, WorkStatus.Failed);
                // The worker freed by this failure is told about the work still queued.
                NotifyWorkers();
            }
        }

        private void MakeWorkAccepted(Work work)
        {
            // Overwrites any existing entry for this id, with no timer attached.
            _workStates[work.WorkId] = new WorkState(work, WorkStatus.Accepted, null);
        }

        /// <summary>
        /// Does nothing for untracked ids. Otherwise any earlier timer is cancelled before the new
        /// status, and the optional new timer, are stored.
        /// </summary>
        private void UpdateWorkStatus(ObjectId workId, WorkStatus status, ICancelable timeoutTask = null)
        {
            WorkState workState;
            if (_workStates.TryGetValue(workId, out workState))
            {
                workState.TimeoutTask.CancelIfNotNull();
                _workStates[workId] = workState.Update(status, timeoutTask);
            }
        }

        /// <summary>
        /// Returns the handle so UpdateWorkStatus can store it and later cancel it.
        /// </summary>
        private ICancelable SetWorkTimeout(ObjectId workId)
        {
            return Context.System.Scheduler.ScheduleTellOnceCancelable(
                WorkerCommunicationTimeout, Self, new WorkTimeout(workId), Self);
        }

        /// <summary>
        /// Reports WorkersNotFoundException unless a reason is given; the status update has no
        /// effect if the job was never recorded.
        /// </summary>
        private void FailImpossibleWork(Work work, Object reason=null)
        {
            Log.Info("Workers for work {0} not found. Work is failed", work.WorkId);
            _statusWatcher.Tell(new WorkFault(work.WorkId, reason ?? new WorkersNotFoundException()));
            UpdateWorkStatus(work.WorkId, WorkStatus.Failed);
        }

        private bool HasSuitableWorkers(Work work)
        {
            // A worker qualifies when its priority compares less than or equal to the job's
            // priority and the predicate accepts it, whether Idle or Busy.
            return _workers.Any(x => x.Value.Priority <= work.Priority && _canDelegateWork(work.Job, x.Value.MetaData));
        }

        private bool HasSuitableIdleWorkers(Work work)
        {
            // Same test as HasSuitableWorkers but restricted to Idle workers.
            return _workers.Any(x => x.Value.Priority <= work.Priority && x.Value.Status is Idle && _canDelegateWork(work.Job, x.Value.MetaData));
        }

        private void SetWorkersNotifyTimeout()
        {
            _workersNotifyTimeoutTask.CancelIfNotNull();
            // Cancelling first keeps a single timer armed, restarting the wait from this
            // broadcast.
            _workersNotifyTimeoutTask = Context.System.Scheduler.ScheduleTellOnceCancelable(WorkerCommunicationTimeout, Self, new WorkerNotifyTimeOut(), Self);
        }

        private void ResetWorkersNotifyTimeout()
        {
            _workersNotifyTimeoutTask.CancelIfNotNull();
            _workersNotifyTimeoutTask = null;
        }

        private void NotifyWorkers()
        {
            // Uses the priority of whatever the queue reports first; an empty queue notifies
            // nobody.
            var work = _priorityQueue.Peek();
            if (work != null)
                NotifyWorkers(work.Priority);
        }

        private void NotifyWorkers(WorkPriority priority)
        {
            // Workers whose priority compares less than or equal to the given priority are the
            // ones eligible.
            var workers = _workers.Where(x =>  x.Value.Priority<=priority).ToArray();
            if (!workers.Any())
            {
                Log.Info("No workers for works with priority {0}", priority);
                // With no eligible worker registered, every job queued at this priority is
                // dequeued, marked Failed and reported with WorkersNotFoundException.
                while(_priorityQueue.HasValues(priority))
                {
                    var work = _priorityQueue.Dequeue(priority);
                    Log.Info("Work {0} failed", work.WorkId);
                    UpdateWorkStatus(work.WorkId, WorkStatus.Failed);
                    _statusWatcher.Tell(new WorkFault(work.WorkId, new WorkersNotFoundException()));
                }
            }
            else
            {
                var idleWorkers = workers.Where(x => x.Value.Status is Idle).Select(x => x.Value.Ref).ToArray();
                if (idleWorkers.Any())
                    SetWorkersNotifyTimeout();
                foreach (var worker in idleWorkers)
                    worker.Tell(new Worker.WorkIsReady());
            }
        }

        private void NotifyWorkerState(ObjectId workerId)
        {
            var state = _workers[workerId];
            // Publishes the worker's status, priority and metadata, plus the held job's payload
            // when Busy, so the job's state must still be in _workStates.
            Context.System.EventStream.Publish(new WorkerStateEvent(workerId, (state.Status is Busy) ? WorkerStatus.Busy : WorkerStatus.Idle , state.Priority, state.MetaData, (state.Status is Busy) ? _workStates[((Busy)state.Status).WorkId].Work.Job : null));
        }
    }
}
