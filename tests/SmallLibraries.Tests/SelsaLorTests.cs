using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Akka.Actor;
using SelsaLor.Core.Actors;
using SelsaLor.Facade;
using SelsaLor.Facade.Messages;
using SelsaLor.Facade.State;
using Xunit;

namespace SmallLibraries.Tests
{
    public class SelsaLorTests : IDisposable
    {
        // A job the executors run: it waits for Gate (when set), then fails or returns its name.
        private sealed class TestJob
        {
            public string Name;
            public bool Fails;
            public bool Crashes;
            public ManualResetEventSlim Gate;
        }

        // Runs one job per Work on a thread of its own, as a Worker's executor, and reports back to
        // the Worker; CancelWork aborts the thread.
        private sealed class JobExecutor : ReceiveActor
        {
            private Thread _thread;

            public JobExecutor(string worker, ConcurrentQueue<string> runs)
            {
                Receive<Work>(work =>
                {
                    var job = (TestJob)work.Job;
                    runs.Enqueue(worker + ":" + job.Name);
                    if (job.Crashes)
                        throw new InvalidOperationException("crashed on " + job.Name);
                    var parent = Context.Parent;
                    _thread = new Thread(() =>
                    {
                        try
                        {
                            job.Gate?.Wait();
                            if (job.Fails)
                                throw new InvalidOperationException("bad item " + job.Name);
                            parent.Tell(new WorkComplete(job.Name));
                        }
                        catch (Exception e)
                        {
                            parent.Tell(new Status.Failure(e));
                        }
                    });
                    _thread.Start();
                });
                Receive<CancelWork>(_ => _thread.Abort());
            }
        }

        // The Master's status watcher: keeps every report.
        private sealed class Collector : ReceiveActor
        {
            public Collector(BlockingCollection<object> reports)
            {
                ReceiveAny(reports.Add);
            }
        }

        private readonly ActorSystem _system = ActorSystem.Create("selsalor");
        private readonly BlockingCollection<object> _reports = new BlockingCollection<object>();
        private readonly ConcurrentQueue<string> _runs = new ConcurrentQueue<string>();
        private readonly IActorRef _master;

        public SelsaLorTests()
        {
            var watcher = _system.ActorOf(Props.Create(() => new Collector(_reports)));
            _master = _system.ActorOf(Props.Create(() => new Master(watcher, (job, metaData) => true)), "master");
        }

        public void Dispose()
        {
            _system.Terminate().Wait(TimeSpan.FromSeconds(10));
        }

        private void StartWorker(string name, WorkPriority minPriority)
        {
            var runs = _runs;
            _system.ActorOf(Props.Create(() => new Worker(_system.ActorSelection("/user/master"), e => e.Message,
                job => Props.Create(() => new JobExecutor(name, runs)),
                new Dictionary<string, string> { { MetaDataKeys.AgentId, Guid.NewGuid().ToString() } }, minPriority)), name);
        }

        private Work Submit(string name, WorkPriority priority, bool fails = false, ManualResetEventSlim gate = null, bool crashes = false)
        {
            var work = new Work(ObjectId.GenerateNewId(), new TestJob { Name = name, Fails = fails, Crashes = crashes, Gate = gate }, priority);
            var ack = _master.Ask<Ack>(work, TimeSpan.FromSeconds(5)).Result;
            Assert.Equal(work.WorkId, ack.Id);
            return work;
        }

        private static void WaitFor(Func<bool> condition)
        {
            var until = DateTime.UtcNow.AddSeconds(30);
            while (!condition())
            {
                Assert.True(DateTime.UtcNow < until, "timed out");
                Thread.Sleep(20);
            }
        }

        // Reports for finished work, by work id, until all the given work has one.
        private Dictionary<ObjectId, object> FinalReports(params Work[] works)
        {
            var final = new Dictionary<ObjectId, object>();
            while (works.Any(w => !final.ContainsKey(w.WorkId)))
            {
                object report;
                Assert.True(_reports.TryTake(out report, TimeSpan.FromSeconds(30)), "no report; runs: " + string.Join(",", _runs));
                if (report is WorkResult)
                    final[((WorkResult)report).WorkId] = report;
                else if (report is WorkFault)
                    final[((WorkFault)report).WorkId] = report;
            }
            return final;
        }

        [Fact]
        public void MasterHandsOutWorkByPriorityToTwoWorkersAndRetriesAFailingItem()
        {
            StartWorker("A", WorkPriority.Low);
            StartWorker("B", WorkPriority.Immediate);
            WaitFor(() => ((Array)_master.Ask(new WorkersInfoRequest(), TimeSpan.FromSeconds(5)).Result).Length == 2);

            // A is the only worker for all but Immediate work: keep it busy while the rest queues.
            var gate = new ManualResetEventSlim();
            var block = Submit("block", WorkPriority.Low, gate: gate);
            WaitFor(() => _runs.Contains("A:block"));
            var low = Submit("low", WorkPriority.Low);
            var normal = Submit("normal", WorkPriority.Normal);
            var bad = Submit("bad", WorkPriority.Normal, fails: true);
            var high = Submit("high", WorkPriority.High);
            var immediate = Submit("immediate", WorkPriority.Immediate);
            WaitFor(() => _runs.Contains("B:immediate"));
            gate.Set();

            var final = FinalReports(block, low, normal, bad, high, immediate);
            foreach (var done in new[] { block, low, normal, high, immediate })
                Assert.Equal(((TestJob)done.Job).Name, ((WorkResult)final[done.WorkId]).Result);
            Assert.Equal("bad item bad", ((WorkFault)final[bad.WorkId]).Reason);

            // The failing item runs once and is retried Master.MaxRetries times, ahead of queued work
            // of its priority.
            Assert.Equal(new[] { "A:block", "B:immediate", "A:high", "A:normal", "A:bad", "A:bad", "A:bad", "A:bad", "A:low" }, _runs.ToArray());
        }

        [Fact]
        public void AnExecutorThatCrashesIsRetriedAndItsWorkerTakesTheNextWork()
        {
            StartWorker("A", WorkPriority.Low);
            WaitFor(() => ((Array)_master.Ask(new WorkersInfoRequest(), TimeSpan.FromSeconds(5)).Result).Length == 1);

            var crash = Submit("crash", WorkPriority.Normal, crashes: true);
            Assert.Equal("crashed on crash", ((WorkFault)FinalReports(crash)[crash.WorkId]).Reason);
            var next = Submit("next", WorkPriority.Normal);
            Assert.Equal("next", ((WorkResult)FinalReports(next)[next.WorkId]).Result);
            Assert.Equal(new[] { "A:crash", "A:crash", "A:crash", "A:crash", "A:next" }, _runs.ToArray());
        }

        [Fact]
        public void CancelledWorkIsReportedCancelled()
        {
            StartWorker("A", WorkPriority.Low);
            WaitFor(() => ((Array)_master.Ask(new WorkersInfoRequest(), TimeSpan.FromSeconds(5)).Result).Length == 1);
            var work = Submit("long", WorkPriority.Normal, gate: new ManualResetEventSlim());
            WaitFor(() => _reports.Any(r => r is WorkInProgress));

            _master.Tell(new CancelWork(work.WorkId));

            object report;
            do
                Assert.True(_reports.TryTake(out report, TimeSpan.FromSeconds(30)), "no report");
            while (!(report is WorkCancel || report is WorkFault));
            Assert.Equal(work.WorkId, Assert.IsType<WorkCancel>(report).WorkId);
        }

        [Fact]
        public void WorkThatNoWorkerCanTakeFailsAtOnce()
        {
            var work = Submit("alone", WorkPriority.High);

            var fault = (WorkFault)FinalReports(work)[work.WorkId];
            Assert.IsType<WorkersNotFoundException>(fault.Reason);
        }

        private string[] WorkerStatuses()
        {
            return ((Array)_master.Ask(new WorkersInfoRequest(), TimeSpan.FromSeconds(5)).Result).Cast<object>()
                .Select(w => (string)w.GetType().GetProperty("Status").GetValue(w)).ToArray();
        }

        [Fact]
        public void AWorkerThatNeverAnswersACancelIsFreedWhenTheCancelTimesOut()
        {
            _system.ActorOf(Props.Create(() => new Worker(_system.ActorSelection("/user/master"), e => e.Message, job => Props.Empty, null, WorkPriority.Low)), "A");
            WaitFor(() => WorkerStatuses().Length == 1);
            var work = Submit("deaf", WorkPriority.Normal);
            WaitFor(() => _reports.Any(r => r is WorkInProgress));

            _master.Tell(new CancelWork(work.WorkId));

            Assert.IsType<WorkerNotRespondedException>(((WorkFault)FinalReports(work)[work.WorkId]).Reason);
            Assert.Equal(new[] { "Idle" }, WorkerStatuses());
        }

        [Fact]
        public void AWorkerGivenWorkThatAnotherFinishedLateIsFreedByItsOwnDoneReport()
        {
            IActorRef fakeA = _system.ActorOf(Props.Empty, "A"), fakeB = _system.ActorOf(Props.Empty, "B");
            ObjectId a = ObjectId.GenerateNewId(), b = ObjectId.GenerateNewId();
            _master.Tell(new Master.RegisterWorker(a, null, WorkPriority.Low), fakeA);
            _master.Tell(new Master.RegisterWorker(b, null, WorkPriority.Low), fakeB);
            var work = Submit("twice", WorkPriority.Normal);
            _master.Tell(new Master.WorkerRequestsWork(a), fakeA);
            // A never confirms, so the confirmation timeout frees it and the work goes to B.
            WaitFor(() => WorkerStatuses().All(s => s == "Idle"));
            _master.Tell(new Master.WorkerRequestsWork(b), fakeB);
            _master.Tell(new Master.WorkInProgress(b, work.WorkId), fakeB);

            _master.Tell(new Master.WorkIsDone(a, work.WorkId, "A"), fakeA);
            _master.Tell(new Master.WorkIsDone(b, work.WorkId, "B"), fakeB);

            Assert.Equal("A", ((WorkResult)FinalReports(work)[work.WorkId]).Result);
            Assert.Equal(new[] { "Idle", "Idle" }, WorkerStatuses());
        }

        [Fact]
        public void WorkWhoseWorkerStopsWhileItsCancelIsPendingIsNotRunAgain()
        {
            IActorRef fakeA = _system.ActorOf(Props.Empty, "A"), fakeB = _system.ActorOf(Props.Empty, "B");
            ObjectId a = ObjectId.GenerateNewId(), b = ObjectId.GenerateNewId();
            _master.Tell(new Master.RegisterWorker(a, null, WorkPriority.Low), fakeA);
            _master.Tell(new Master.RegisterWorker(b, null, WorkPriority.Low), fakeB);
            var work = Submit("cancelled", WorkPriority.Normal);
            _master.Tell(new Master.WorkerRequestsWork(a), fakeA);
            _master.Tell(new Master.WorkInProgress(a, work.WorkId), fakeA);
            _master.Tell(new CancelWork(work.WorkId));

            _system.Stop(fakeA);
            WaitFor(() => WorkerStatuses().Length == 1);
            _master.Tell(new Master.WorkerRequestsWork(b), fakeB);

            Assert.Equal(new[] { "Idle" }, WorkerStatuses());
        }
    }
}
