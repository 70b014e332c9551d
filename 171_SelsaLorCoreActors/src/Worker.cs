/*
 * An Akka actor that registers with a master, takes one job at a time, runs it in a child executor
 * actor and reports the outcome. It starts in Registering and resends RegisterWorker until an Ack
 * arrives, then moves to Idle. In Idle it asks for work on WorkIsReady, and on Work it spawns an
 * executor and switches to Working. The executor's result is reported as WorkIsDone and resent on
 * receive timeouts until the master acks. Failures come back either as Status.Failure or through
 * the supervisor strategy and are reported as WorkFailed or WorkCanceled. When the master
 * terminates, the current work is cancelled and the worker registers again.
 */
using Akka;
using Akka.Actor;
using Akka.Event;
using System;
using System.Collections.Generic;
using System.Linq;
using SelsaLor.Facade;
using SelsaLor.Facade.Messages;
using SelsaLor.Facade.State;

namespace SelsaLor.Core.Actors
{
    public sealed class MetaDataKeys
    {
        public const string AgentId = "AgentId";
    }
    public class Worker : ReceiveActor
    {
        /// <summary>
        /// Number of WorkIsDone resends after the first send. With the 5-second timeout there are
        /// four sends in all, and the worker gives up after about 20 seconds of silence.
        /// </summary>
        private const int MaxRetryCount = 3;

        /// <summary>
        /// Each actor instance generates its own id, and every message to the master carries it.
        /// </summary>
        private readonly ObjectId _workerId = ObjectId.GenerateNewId();

        private readonly ActorSelection _master;
        private readonly Func<Exception, object> _errorProcessor;
        private readonly Func<object, Props> _workerExecutorProps;
        private readonly WorkPriority _minPriority;
        private readonly IDictionary<string, string> _metaData;

        protected ILoggingAdapter Log;

        public class WorkIsReady { }

        private ICancelable _registerTask;
        private readonly ICancelable _cleanupTask;
        /// <summary>
        /// Holds every executor spawned, including finished ones, until the periodic Cleanup
        /// message stops them.
        /// </summary>
        private readonly Queue<IActorRef> _finalizeExecutorQueue = new Queue<IActorRef>();
        private class Cleanup {}

        /// <summary>
        /// This is null until the first Work arrives and is never reset. WorkId reads .Value, so
        /// calling it before any work has arrived throws.
        /// </summary>
        private ObjectId? _currentWorkId;
        private ObjectId WorkId {
            get {
                return _currentWorkId.Value;
            }
        }

        private IActorRef _workerExecutor;


        public Worker(ActorSelection master, 
                      Func<Exception, object> errorProcessor,
                      Func<object, Props> workerExecutorProps,
                      IDictionary<string, string> metaData = null,
                      WorkPriority minPriority = WorkPriority.Low)
        {
            if (master == null) {
                throw new ArgumentNullException ("master");
            }
            _master = master;
            _errorProcessor = errorProcessor;
            _workerExecutorProps = workerExecutorProps;
            _minPriority = minPriority;
            _metaData = metaData;
            Log = Context.GetLogger ();

            // Entering Registering here also starts the repeating registration schedule.
            Become(Registering);
            // Cleanup fires at once and then every 10 seconds, but only the Idle behavior handles
            // it.
            _cleanupTask = Context.System.Scheduler.ScheduleTellRepeatedlyCancelable(
                    TimeSpan.FromSeconds (0), TimeSpan.FromSeconds (10), Self, new Cleanup (), Self);
        }

        protected override SupervisorStrategy SupervisorStrategy ()
        {
            // Executor faults other than initialization or death-pact failures are reported to the
            // master as failed or canceled work, the worker goes back to Idle, then the executor is
            // restarted.
            return new OneForOneStrategy (
                exception => {
                    // Initialization and death-pact failures stop the child without any report to
                    // the master and without leaving the current state.
                    if (exception is ActorInitializationException)
                        return Directive.Stop;
                    if (exception is DeathPactException)
                        return Directive.Stop;
                    _workerExecutor = null;
                    HandleExecutorException (exception);
                    Become (Idle);
                    return Directive.Restart;
                }
            );
        }

        protected override void PostStop()
        {
            // Both schedules keep sending messages, so they are cancelled when the actor stops.
            _registerTask.Cancel ();
            _cleanupTask.Cancel ();
        }

        void Registering()
        {
            Log.Info ("Start registering worker {0}", _workerId);
            // RegisterWorker goes out 1 second after entering this state and then every 60 seconds
            // until an Ack cancels it. Each re-entry after the master terminates schedules a new
            // task.
            _registerTask = Context.System.Scheduler.ScheduleTellRepeatedlyCancelable(
                    TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(60),
                    _master, new Master.RegisterWorker (_workerId, _metaData, _minPriority), Self);

            Receive<Ack>(_ => {
                Log.Info ("Worker registration confirmed for worker {0}", _workerId);
                _registerTask.CancelIfNotNull ();
                Become (Idle);
                // The master is watched so that its Terminated message reaches OnMasterTerminated
                // through the IsMaster filter.
                Context.Watch (Sender);
            });
        }
        
        void Idle()
        {
            Receive<WorkIsReady> (ready => {
                // The request for work is sent to whichever actor announced that work is ready.
                Sender.Tell (new Master.WorkerRequestsWork (_workerId));
            });

            Receive<Work> (work => {
                Log.Info ("Got work {0}", work.WorkId);
                _currentWorkId = work.WorkId;

                var props = _workerExecutorProps (work.Job);

                // The executor is watched as a child and also queued, so Cleanup can later unwatch
                // it and stop it with a PoisonPill.
                _workerExecutor = Context.Watch (Context.ActorOf (props));
                _finalizeExecutorQueue.Enqueue (_workerExecutor);
                _workerExecutor.Tell (work);

                // WorkInProgress goes to the sender of the Work, not to the master selection.
                Sender.Tell (new Master.WorkInProgress (_workerId, work.WorkId));
                Become (Working);
            });

            Receive<Cleanup> (_ =>
                {
                    int counter = 0;
                    // Every queued executor except the current one is unwatched before it is
                    // stopped, so its Terminated message never reaches this actor.
                    foreach (var actorRef in _finalizeExecutorQueue.Where(actorRef => actorRef != _workerExecutor))
                    {
                        Context.Unwatch(actorRef);
                        actorRef.Tell(PoisonPill.Instance);
                        counter++;
                    }
                    _finalizeExecutorQueue.Clear();

                    if (counter > 0)
                    {
                        Log.Info("Worker.Cleanup cleaned {0} executor actors", counter);
                    }
                }
            );

            // Terminated messages for actors other than the master are left unhandled in this
            // state.
            Receive<Terminated> (terminated => IsMaster (terminated.ActorRef),
                terminated => OnMasterTerminated ());
        }

        void Working()
        {
            // A second job is only logged: it is not started and no reply is sent.
            Receive<Work> (p => Log.Error("Received work while work is in progress"));
            
            Receive<WorkComplete> (complete => {
                Log.Info ("Work is complete. Result is {0}", complete.Result);
                _workerExecutor = null;
                _master.Tell(new Master.WorkIsDone(_workerId, WorkId, complete.Result), Self);
                // This receive timeout drives the resends in WaitWorkIdsDoneAck.
                Context.SetReceiveTimeout(TimeSpan.FromSeconds(5));
                Become(WaitWorkIdsDoneAck (complete.Result));
            });

            Receive<CancelWork> (cancel => {
                Log.Info ("Receive canceling for work {0}", cancel.WorkId);
                // Both kinds of cancel message are passed on unchanged to the current executor.
                _workerExecutor.Tell (cancel, Self);
            });

            Receive<CancelRender> (cancel => {
                Log.Info ("Receive canceling for work {0}", cancel.WorkId);
                _workerExecutor.Tell (cancel, Self);
            });

            // An executor reporting failure by message is handled like a supervised fault. The
            // executor itself stays queued until Cleanup stops it.
            Receive<Status.Failure>(failure => {
                HandleExecutorException (failure.Cause);
                _workerExecutor = null;
                Become (Idle);
            });

            Receive<Terminated> (terminated => IsMaster (terminated.ActorRef),
                terminated => OnMasterTerminated ());
        }

        /// <summary>
        /// Each call creates its own retry counter in the returned closure, so every completed job
        /// gets a fresh count of three.
        /// </summary>
        Receive WaitWorkIdsDoneAck(object result)
        {
            var retryCount = MaxRetryCount;
            return message => message.Match()
                .With<Ack>(ack => {
                    // After the ack, the worker asks for more work at once instead of waiting for
                    // WorkIsReady.
                    _master.Tell(new Master.WorkerRequestsWork(_workerId), Self);
                    Context.SetReceiveTimeout (null);
                    Become (Idle);
                })
                .With<Terminated>(terminated => { 
                    // Terminated messages from other actors are matched here but ignored.
                    if (IsMaster (terminated.ActorRef)) {
                        OnMasterTerminated ();
                    }
                })
                .With<ReceiveTimeout>(timeout => {
                    // The post-decrement runs the counter 3, 2, 1 through resends, and on the
                    // fourth timeout 0 > 0 fails, so the worker gives up.
                    if (retryCount-- > 0)
                    {
                        Log.Info ("No ack from master");
                        _master.Tell (new Master.WorkIsDone (_workerId, WorkId, result), Self);
                    } else {
                        Log.Error ("Failed to send message to a master after {0} attempts, aborting", MaxRetryCount);
                        Context.SetReceiveTimeout (null);
                        Become (Idle);
                    }
                })
                .WasHandled;
        }

        void HandleExecutorException(Exception exception)
        {
            // Without a received work id there is nothing to report, so executor faults are
            // dropped.
            if (!_currentWorkId.HasValue) return;

            // Only one level is unwrapped, using the aggregate's first inner exception.
            var aggregateException = exception as AggregateException;
            if (aggregateException != null && aggregateException.InnerException != null)
            {
                exception = aggregateException.InnerException;
            }

            if (IsTaskCanceledException (exception)) {
                Log.Info ("Work {0} is canceled", _currentWorkId.Value);
                // The cancellation is sent with a null sender, unlike the failure report.
                _master.Tell (new Master.WorkCanceled (_workerId, _currentWorkId.Value), null);
            } else {
                Log.Info ("Work {0} is failed", _currentWorkId.Value);
                var failed = new Master.WorkFailed (
                    _workerId, _currentWorkId.Value, _errorProcessor != null ? 
                        _errorProcessor (exception) : exception);
                _master.Tell (failed, Self);
            }
        }

        static bool IsTaskCanceledException(Exception exc)
        {
            // OperationCanceledException also covers TaskCanceledException, which derives from it.
            return exc is System.Threading.ThreadAbortException || exc is OperationCanceledException;
        }
        
        bool IsMaster(IActorRef actorRef)
        {
            // Matching is purely textual: the actor's full path is compared with the selection's
            // anchor path followed by its path string.
            return Equals (actorRef.Path.ToString (), _master.Anchor.Path.ToString () + _master.PathString);
        }

        void OnMasterTerminated()
        {
            if (_workerExecutor == null) {
                Log.Error ("Received master terminated message");
            } else {
                Log.Error ("Received master terminated message while working on {0}", WorkId);
                // The running executor is told to cancel and then forgotten, so the worker can go
                // back to Registering.
                _workerExecutor.Tell (new CancelWork (WorkId), Self);
                _workerExecutor = null;
            }
            Become(Registering);
        }

    }
}
