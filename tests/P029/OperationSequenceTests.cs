using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Telerik.OperationFramework;
using Telerik.OperationFramework.Interfaces;
using Telerik.OperationFramework.Operation;
using Xunit;

namespace Telerik.CommonInstaller.Tests.P029
{
    public class OperationSequenceTests
    {
        // Each info waits on the infos given with it, in the order they are added.
        private class Dependencies : IOperationInfoDependencies
        {
            private readonly List<KeyValuePair<OperationStartInfoBase, OperationStartInfoBase[]>> items = new List<KeyValuePair<OperationStartInfoBase, OperationStartInfoBase[]>>();

            public Dependencies Add(OperationStartInfoBase info, params OperationStartInfoBase[] dependsOn)
            {
                this.items.Add(new KeyValuePair<OperationStartInfoBase, OperationStartInfoBase[]>(info, dependsOn));
                return this;
            }

            public int Count => this.items.Count;

            public IEnumerable<OperationStartInfoBase> GetDependencies(OperationStartInfoBase operationInfo) => this.items.Single(i => i.Key.Equals(operationInfo)).Value;

            public IEnumerator<OperationStartInfoBase> GetEnumerator() => this.items.Select(i => i.Key).GetEnumerator();

            IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();
        }

        private static int nextHash = 1000;

        private static ActionOperationStartInfo Action(string title, Action action)
        {
            return new ActionOperationStartInfo(title, action, Interlocked.Increment(ref nextHash));
        }

        private static void WaitUntilFinished(IOperationSequenceCookie cookie)
        {
            var deadline = DateTime.UtcNow.AddSeconds(30);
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
            var download = Action("download", () => { Thread.Sleep(100); done.Enqueue("download"); });
            var install = Action("install", () => done.Enqueue("install"));
            var configure = Action("configure", () => done.Enqueue("configure"));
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
            var install = Action("install", () => { throw error; });
            var configure = Action("configure", () => ran = true);
            var dependencies = new Dependencies().Add(install).Add(configure, install);

            var cookie = new OperationManager().QueueSequence(dependencies);
            cookie.StartSequence();
            WaitUntilFinished(cookie);

            var failed = cookie.OperationCookies.Single(c => c.OperationTitle == "install");
            Assert.Equal(OperationState.Failed, failed.OperationState);
            Assert.Same(error, failed.ErrorDetails.Exception);
            Assert.Equal(OperationState.Cancelled, cookie.OperationCookies.Single(c => c.OperationTitle == "configure").OperationState);
            Assert.False(ran);
        }
    }
}
