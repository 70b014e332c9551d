/*
 * Runs a worker actor that registers with a master, takes work, runs each job in a fresh child
 * executor and reports the outcome. It moves through Registering, Idle, Working and a
 * wait-for-acknowledgement state: Ack ends registration, Work starts an executor, and WorkComplete
 * sends WorkIsDone and waits for an Ack before going back to Idle. Executor failures arrive
 * through the supervisor strategy or as Status.Failure and become WorkCanceled or WorkFailed. A
 * repeating Cleanup tick stops leftover executors, and loss of the watched master cancels the job
 * and restarts registration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Akka;
using Akka.Actor;
using Akka.Event;
using SelsaLor.Facade;
using SelsaLor.Facade.Messages;
using SelsaLor.Facade.State;

namespace SelsaLor.Core.Actors
{
    public class Worker : ReceiveActor
    {
        private class Cleanup
        { }

        public class WorkIsReady
        { }

        /// <summary>
        /// Generated per instance and included in every message this worker sends to the master.
        /// </summary>
        private readonly ObjectId _workerId = ObjectId.GenerateNewId();

        private readonly ActorSelection _master;
        private readonly Func<Exception, object> _errorProcessor;
        private readonly Func<object, Props> _workerExecutorProps;
        protected ILoggingAdapter Log;

        private readonly WorkPriority _minPriority;
        private readonly IDictionary<string, string> _metaData;

        private readonly ICancelable _cleanupTask;
        private ICancelable _registerTask;

        /// <summary>
        /// Nullable.Value throws InvalidOperationException until Idle has accepted a first Work
        /// message.
        /// </summary>
        private ObjectId WorkId
        {
            get { return _currentWorkId.Value; }
        }
        /// <summary>
        /// Set only when Idle accepts Work and never reset in this class, so it keeps the most
        /// recent job's id.
        /// </summary>
        private ObjectId? _currentWorkId;
        private IActorRef _workerExecutor;
        /// <summary>
        /// Every executor created, kept until a Cleanup tick in Idle stops the finished ones.
        /// </summary>
        private readonly Queue<IActorRef> _finalizeExecutorQueue = new Queue<IActorRef>();

        /// <summary>
        /// A null master throws ArgumentNullException; errorProcessor and metaData may be null.
        /// Registration begins at once, and Cleanup is sent to itself immediately and then every 10
        /// seconds.
        /// </summary>
        public Worker(
            ActorSelection master,
            Func<Exception, object> errorProcessor,
            Func<object, Props> workerExecutorProps,
            IDictionary<string, string> metaData = null,
            WorkPriority minPriority = WorkPriority.Low)
        {
            if (master == null)
                throw new ArgumentNullException("master");
            
            _master = master;
            _errorProcessor = errorProcessor;
            _workerExecutorProps = workerExecutorProps;
            _minPriority = minPriority;
            _metaData = metaData;
            Log = Context.GetLogger();

            //Start worker
            Become(Registering);
            
            //Idle work executor refs queue cleanup handler
            //Ref removes from this queue after work is completed
            _cleanupTask = Context.System.Scheduler.ScheduleTellRepeatedlyCancelable
                                (TimeSpan.FromSeconds(0), TimeSpan.FromSeconds(10), 
                                Self, new Cleanup(), Self);
        }
        #region Lifycicle control
        /// <summary>
        /// Initialization and death-pact failures stop the child executor; any other exception
        /// clears the executor reference, reports the job to the master, moves this worker to Idle
        /// and restarts the child.
        /// </summary>
        protected override SupervisorStrategy SupervisorStrategy()
        {
            return new OneForOneStrategy(exception =>
                                    {
                                        if (exception is ActorInitializationException) 
                                            return Directive.Stop;
                                        if (exception is DeathPactException)
                                            return Directive.Stop;

                                        _workerExecutor = null;//is terminated or process by self

                                        HandleExecutorException(exception);
                                        Become(Idle);
                                        return Directive.Restart;
                                    });
        }
        protected override void PostStop()
        {
            _registerTask.Cancel();
            _cleanupTask.Cancel();
        }
        #endregion
        #region Behaviours
        /// <summary>
        /// Each entry schedules RegisterWorker to the master after 1 second and then every 60
        /// seconds until an Ack cancels it, so re-entering from OnMasterTerminated starts a fresh
        /// schedule.
        /// </summary>
        private void Registering()
        {
            Log.Info("Start registering worker {0}", _workerId);

            //First priority is request to Master to check worker is idle
            _registerTask = Context.System.Scheduler.
                                ScheduleTellRepeatedlyCancelable(
                                    TimeSpan.FromSeconds(1),
                                    TimeSpan.FromSeconds(60), _master,
                                    new Master.RegisterWorker(_workerId, _metaData, _minPriority),
                                    Self);

            // The Ack's sender is watched so its termination reaches the Terminated handlers
            // filtered by IsMaster.
            Receive<Ack>(_ =>
                            {
                                Log.Info("Worker registration confirmed for worker {0}", _workerId);
                                _registerTask.CancelIfNotNull();

                                Become(Idle);//Transition worker to idle state after registered at Master

                                //Can receive messages Work, Terminated
                                Context.Watch(Sender); //watch Master for quit system
                            });
        }
        private void Idle()
        {
            // Replies to whoever announced the work, not to the stored master selection.
            Receive<WorkIsReady>(ready => Sender.Tell(new Master.WorkerRequestsWork(_workerId)));
            // A new executor is built from the job for each Work message, watched and queued for
            // cleanup before the work is forwarded; WorkInProgress goes back to the sender before
            // switching to Working.
            Receive<Work>(work =>
                            {
                                Log.Info("Got work {0}", work.WorkId);

                                _currentWorkId = work.WorkId;

                                var executorProps = _workerExecutorProps(work.Job);
                                _workerExecutor = Context.Watch(Context.ActorOf(executorProps));
                                _finalizeExecutorQueue.Enqueue(_workerExecutor);

                                _workerExecutor.Tell(work);

                                Sender.Tell(new Master.WorkInProgress(_workerId, work.WorkId));

                                Become(Working);
                            });
            // Unwatches each queued executor other than the current one, so its stop raises no
            // Terminated here, and sends it PoisonPill; the whole queue is then cleared, the
            // current executor's entry included. Ticks are only handled in Idle, so cleanup waits
            // while a job runs.
            Receive<Cleanup>(_ =>
                                {
                                    var counter = 0;//count of Executor-actors refs for cleanup
                                    var queue = _finalizeExecutorQueue.
                                                  Where(actorRef => !ReferenceEquals(actorRef, _workerExecutor));
                                    foreach (var actorRef in queue)
                                    {
                                        Context.Unwatch(actorRef);
                                        actorRef.Tell(PoisonPill.Instance);
                                        counter++;
                                    }
                                    _finalizeExecutorQueue.Clear();

                                    if (counter > 0)
                                        Log.Info("Worker.Cleanup cleaned {0} executor actors", counter);
                                });

            // Only a Terminated for the master matches; Terminated for other actors, such as
            // executors, is not handled in this state.
            Receive<Terminated>(terminated => IsMaster(terminated.ActorRef), terminated =>
            {
                OnMasterTerminated();
            });
        }
        private void Working()
        {
            // A second job during a running one is only logged; the sender gets no reply.
            Receive<Work>(_ => Log.Error("Received work while work is in progress"));
            // The executor reference is cleared before reporting, and the 5 second receive timeout
            // drives resends in WaitWorkIdsDoneAck until the master acknowledges.
            Receive<WorkComplete>(complete =>
                                    {
                                        Log.Info("Work is complete. Result is {0}", complete.Result);

                                        _workerExecutor = null;
                                        _master.Tell(new Master.WorkIsDone(_workerId, WorkId, complete.Result), Self);

                                        Context.SetReceiveTimeout(TimeSpan.FromSeconds(5));
                                        Become((WaitWorkIdsDoneAck(complete.Result)));
                                    });
            // Both cancel message kinds are forwarded unchanged to the current executor.
            Receive<CancelWork>(cancel =>
            {
                Log.Info("Receive canceling for work {0}", cancel.WorkId);
                _workerExecutor.Tell(cancel);
            });
            Receive<CancelRender>(cancel =>
            {
                Log.Info("Receive canceling for work {0}", cancel.WorkId);
                _workerExecutor.Tell(cancel);
            });
            // The failure is reported as canceled or failed and the worker returns to Idle; the
            // executor stays queued for the next Cleanup.
            Receive<Status.Failure>(failure =>
                                    {
                                        HandleExecutorException(failure.Cause);

                                        _workerExecutor = null;

                                        Become(Idle);
                                    });           
            Receive<Terminated>(terminated => IsMaster(terminated.ActorRef), terminated =>
            {
                OnMasterTerminated();
            });
        }
        #endregion
        #region Common
        /// <summary>
        /// retryCount lives in the closure, so each entry starts at 3. Timeouts one to three resend
        /// WorkIsDone (3→2→1→0) and the fourth gives up, so at most four WorkIsDone messages go
        /// out, counting the first.
        /// </summary>
        private Receive WaitWorkIdsDoneAck(object result)
        {
            var retryCount = 3;
            return message =>
                        message.Match()
                            .With<Ack>(_ =>
                                    {
                                        // Clearing the timeout before Become keeps ReceiveTimeout
                                        // from reaching Idle.
                                        _master.Tell(new Master.WorkerRequestsWork(_workerId), Self);

                                        Context.SetReceiveTimeout(null);
                                        Become(Idle);
                                    })
                            .With<Terminated>(
                                terminated =>
                                    {
                                        if (IsMaster(terminated.ActorRef))
                                            OnMasterTerminated();
                                    })
                            .With<ReceiveTimeout>(
                                timeout =>
                                    {
                                        if (retryCount-- > 0)
                                        {
                                            Log.Info("No ack from master");
                                            _master.Tell(new Master.WorkIsDone(_workerId, WorkId, result), Self);
                                        }
                                        else
                                        {
                                            Log.Error("Failed to send message to a master after {0} attempts, aborting",
                                                      3);

                                            Context.SetReceiveTimeout(null);
                                            Become(Idle);
                                        }
                                    })
                            .WasHandled;
        }
        #endregion
        #region Utility
        /// <summary>
        /// Does nothing before any job has been received. An AggregateException is unwrapped one
        /// level, then cancellation types become WorkCanceled and anything else WorkFailed,
        /// carrying errorProcessor's result or, without a processor, the exception itself.
        /// </summary>
        private void HandleExecutorException(Exception exception)
        {
            if (_currentWorkId == null)
                return;

            //ActorInitializationException
            //ActorKilledException
            //DeathPactException(When actor of watched ActorRef is dead)

            var exc = exception as AggregateException;
            if (exc != null && exc.InnerException != null)
                exception = exc.InnerException;

            if (IsTaskCanceledException(exception))
            {
                Log.Info("Work {0} is canceled", _currentWorkId.Value);
                _master.Tell(new Master.WorkCanceled(_workerId, _currentWorkId.Value));
            }
            else
            {
                Log.Info("Work {0} is failed", _currentWorkId.Value);
                var result = _errorProcessor == null ? exception : _errorProcessor(exception);

                var report = new Master.WorkFailed(_workerId, _currentWorkId.Value, result);
                _master.Tell(report, Self);
            }
        }
        /// <summary>
        /// TaskCanceledException also matches, since it derives from OperationCanceledException.
        /// </summary>
        private static bool IsTaskCanceledException(Exception exc)
        {
            return exc is ThreadAbortException || exc is OperationCanceledException;
        }
        /// <summary>
        /// Compares path strings: the actor's full path against the selection's anchor path
        /// followed by its path string.
        /// </summary>
        private bool IsMaster(IActorRef actorRef)
        {
            return actorRef.Path.ToString() == _master.Anchor.Path.ToString() + _master.PathString;
        }
        /// <summary>
        /// WorkId has a value here because an executor only exists after Idle set _currentWorkId;
        /// returning to Registering schedules registration again.
        /// </summary>
        private void OnMasterTerminated()
        {
            if (_workerExecutor == null)
                Log.Error("Received master terminated message");
            else
            {
                Log.Error("Received master terminated message while working on {0}", WorkId);

                _workerExecutor.Tell(new CancelWork(WorkId), Self);
                _workerExecutor = null;
            }
            Become(Registering);
        }
        #endregion
    }
}
