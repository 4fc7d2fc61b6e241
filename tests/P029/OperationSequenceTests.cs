/*
 * Tests OperationManager sequences with test-local start infos, operations and resource pools.
 * Dependencies maps each start info to the infos it waits on. StartInfo builds its operation from
 * a delegate and uses a fixed hash for both equality and hashing. SlowCancelOperation signals when
 * its cancel begins and then takes 300 ms to finish cancelling. HeldPool keeps the acquisition
 * callback until the test invokes it and records released tokens. PooledOperation counts when its
 * work starts and finishes and can throw on start.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Telerik.OperationFramework;
using Telerik.OperationFramework.Interfaces;
using Telerik.OperationFramework.Operation;
using Telerik.OperationFramework.ResourceOperation;
using Xunit;

namespace Telerik.CommonInstaller.Tests.P029
{
    public class OperationSequenceTests
    {
        // Each info waits on the infos given with it, in the order they are added.
        private class Dependencies : IOperationInfoDependencies
        {
            /// <summary>
            /// A list of pairs keeps the order of the Add calls, which is the order GetEnumerator
            /// hands the infos out in.
            /// </summary>
            private readonly List<KeyValuePair<OperationStartInfoBase, OperationStartInfoBase[]>> items = new List<KeyValuePair<OperationStartInfoBase, OperationStartInfoBase[]>>();

            public Dependencies Add(OperationStartInfoBase info, params OperationStartInfoBase[] dependsOn)
            {
                this.items.Add(new KeyValuePair<OperationStartInfoBase, OperationStartInfoBase[]>(info, dependsOn));
                // Returning the same instance lets Add calls chain.
                return this;
            }

            public int Count => this.items.Count;

            /// <summary>
            /// Single throws if the info was never added or was added twice. Matching uses the
            /// info's Equals, so StartInfos built with the same hash find the same entry.
            /// </summary>
            public IEnumerable<OperationStartInfoBase> GetDependencies(OperationStartInfoBase operationInfo) => this.items.Single(i => i.Key.Equals(operationInfo)).Value;

            public IEnumerator<OperationStartInfoBase> GetEnumerator() => this.items.Select(i => i.Key).GetEnumerator();

            IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();
        }

        /// <summary>
        /// This counter is shared by all tests and taken through Interlocked.Increment, so the
        /// first value handed out is 1001 and each later one is unique.
        /// </summary>
        private static int nextHash = 1000;

        // Found again by its hash, as the manager shares a queued operation between sequences.
        private class StartInfo : OperationStartInfoBase
        {
            private readonly int hash;
            private readonly Func<OperationBase> create;

            public StartInfo(int hash, Func<OperationBase> create) : base("operation" + hash, string.Empty)
            {
                this.hash = hash;
                this.create = create;
            }

            protected override OperationBase CreateOperation() => this.create();

            /// <summary>
            /// Equality looks only at the other object's hash, so two StartInfos built with 1005
            /// count as equal whatever their delegates.
            /// </summary>
            protected override bool EqualTo(object obj) => obj.GetHashCode() == this.hash;

            protected override int GenerateHashCode() => this.hash;
        }

        // Runs until cancelled; its cancel takes a while, as an installer's does.
        private class SlowCancelOperation : OperationBase
        {
            public readonly ManualResetEventSlim Cancelling = new ManualResetEventSlim();

            /// <summary>
            /// Starting does no work, so the operation stays running until it is cancelled.
            /// </summary>
            protected override void OnStartAsync() => this.OnStarted();

            protected override void OnCancelAsync()
            {
                // The event is set before the delay so the test can act while the cancel is still
                // in progress.
                this.Cancelling.Set();
                Thread.Sleep(300);
                this.OnCancelled();
            }
        }

        // A pool that grants its resource only when the test says so.
        private class HeldPool : IResourcePool
        {
            /// <summary>
            /// The test spins reading this field, so volatile makes a callback stored from another
            /// thread visible to it.
            /// </summary>
            public volatile ResourceAcquisitionCallback Waiting;
            public readonly ConcurrentQueue<object> Released = new ConcurrentQueue<object>();

            /// <summary>
            /// Nothing is granted here, and only the latest callback is kept for the test to
            /// invoke.
            /// </summary>
            public void RequestResource(ResourceAcquisitionCallback callback) => this.Waiting = callback;

            public void ReleaseResource(object resourceToken) => this.Released.Enqueue(resourceToken);
        }

        private class PooledOperation : ResourceOperationBase
        {
            public int StartedWork;
            public int FinishedWork;
            public Exception StartError;

            public PooledOperation(IResourcePool pool) : base(pool) { }

            protected override void OnWorkScheduled() { }

            protected override void OnStartWork()
            {
                // The count goes up before any throw, so a failed start still shows one attempt.
                this.StartedWork++;
                if (this.StartError != null)
                {
                    throw this.StartError;
                }

                // Without an error set, the work completes at once.
                this.OnCompleted();
            }

            protected override void OnCancelWork() { }

            protected override void OnFinishWork() => this.FinishedWork++;
        }

        private static ActionOperationStartInfo Action(string title, Action action)
        {
            // Each call passes the next value of the shared counter, so no two actions get the
            // same number.
            return new ActionOperationStartInfo(title, action, Interlocked.Increment(ref nextHash));
        }

        private static void WaitUntilFinished(IOperationSequenceCookie cookie)
        {
            var deadline = DateTime.UtcNow.AddSeconds(30);
            // The poll goes on only while some operation is Pending or Running, for up to 30
            // seconds.
            while (cookie.OperationCookies.Any(c => c.OperationState == OperationState.Pending || c.OperationState == OperationState.Running)
                && DateTime.UtcNow < deadline)
            {
                Thread.Sleep(20);
            }
        }

        [Fact]
        public void SequenceRunsEveryOperationAfterWhatItDependsOn()
        {
            var done = new ConcurrentQueue<string>();
            // The download sleeps for 100 ms, so an install that did not wait for it would finish
            // first and break the order asserted below.
            var download = Action("download", () => { Thread.Sleep(100); done.Enqueue("download"); });
            var install = Action("install", () => done.Enqueue("install"));
            var configure = Action("configure", () => done.Enqueue("configure"));
            // configure waits on both of the others and install waits on download, so the only
            // valid order is download, install, configure.
            var dependencies = new Dependencies().Add(download).Add(install, download).Add(configure, download, install);

            var cookie = new OperationManager().QueueSequence(dependencies);
            cookie.StartSequence();
            WaitUntilFinished(cookie);

            Assert.Equal(new[] { "download", "install", "configure" }, done.ToArray());
            Assert.All(cookie.OperationCookies, c => Assert.Equal(OperationState.Completed, c.OperationState));
        }

        [Fact]
        public void FailingOperationReportsItsErrorAndTheRestAreCancelled()
        {
            var error = new InvalidOperationException("disk full");
            var ran = false;
            // The action throws, so install fails, and configure, which depends on it, must not
            // run.
            var install = Action("install", () => { throw error; });
            var configure = Action("configure", () => ran = true);
            var dependencies = new Dependencies().Add(install).Add(configure, install);

            var cookie = new OperationManager().QueueSequence(dependencies);
            cookie.StartSequence();
            WaitUntilFinished(cookie);

            var failed = cookie.OperationCookies.Single(c => c.OperationTitle == "install");
            Assert.Equal(OperationState.Failed, failed.OperationState);
            // The error details hold the thrown instance itself, not a wrapper.
            Assert.Same(error, failed.ErrorDetails.Exception);
            Assert.Equal(OperationState.Cancelled, cookie.OperationCookies.Single(c => c.OperationTitle == "configure").OperationState);
            Assert.False(ran);
        }

        [Fact]
        public void QueueingAnOperationWhileItIsBeingCancelledDoesNotDeadlock()
        {
            var manager = new OperationManager();
            var operation = new SlowCancelOperation();
            // Both start infos below share this hash, so the second queue call meets the operation
            // while it is still being cancelled.
            int hash = Interlocked.Increment(ref nextHash);
            var cookie = manager.QueueSequence(new Dependencies().Add(new StartInfo(hash, () => operation)));
            cookie.StartSequence();

            // The cancel runs on its own thread because SlowCancelOperation blocks for 300 ms
            // inside its cancel.
            var cancel = new Thread(() => cookie.CancelSequence()) { IsBackground = true };
            cancel.Start();
            // Waiting for Cancelling makes sure the second queue call lands during the cancel.
            Assert.True(operation.Cancelling.Wait(5000));
            var queue = new Thread(() => manager.QueueSequence(new Dependencies().Add(new StartInfo(hash, () => new SlowCancelOperation())))) { IsBackground = true };
            queue.Start();

            // Both threads finishing within 5 seconds is the deadlock check, and making them
            // background threads means a hung one does not keep the process alive.
            Assert.True(cancel.Join(5000));
            Assert.True(queue.Join(5000));
        }

        [Fact]
        public void OperationCancelledWhileWaitingForItsResourceNeverDoesItsWork()
        {
            var pool = new HeldPool();
            var operation = new PooledOperation(pool);
            var cookie = new OperationManager().QueueSequence(new Dependencies().Add(new StartInfo(Interlocked.Increment(ref nextHash), () => operation)));
            cookie.StartSequence();
            // At this point the operation has asked for its resource and is waiting, and none of
            // its work has started.
            Assert.True(SpinWait.SpinUntil(() => pool.Waiting != null, 5000));

            // The cancel comes first and the grant second, so the resource arrives for an
            // operation that is already cancelled.
            cookie.CancelSequence();
            var token = new object();
            pool.Waiting(token);

            Assert.Equal(OperationState.Cancelled, cookie.OperationCookies.Single().OperationState);
            Assert.Equal(0, operation.StartedWork);
            Assert.Equal(0, operation.FinishedWork);
            // The token granted after the cancel goes back to the pool.
            Assert.Contains(token, pool.Released);
        }

        [Fact]
        public void WorkThatFailsToStartFailsItsOperationAndFreesItsPooledResource()
        {
            // The pool holds one resource, so the request below is granted only if the failed
            // operation gave its resource back.
            var pool = new ResourcePool(1);
            var error = new InvalidOperationException("the installer could not start");
            var operation = new PooledOperation(pool) { StartError = error };
            var cookie = new OperationManager().QueueSequence(new Dependencies().Add(new StartInfo(Interlocked.Increment(ref nextHash), () => operation)));
            cookie.StartSequence();

            Assert.True(SpinWait.SpinUntil(() => cookie.OperationCookies.Single().OperationState == OperationState.Failed, 5000));
            Assert.Same(error, cookie.OperationCookies.Single().ErrorDetails.Exception);
            var granted = new ManualResetEventSlim();
            pool.RequestResource(token => granted.Set());
            Assert.True(granted.Wait(5000));
        }
    }
}
