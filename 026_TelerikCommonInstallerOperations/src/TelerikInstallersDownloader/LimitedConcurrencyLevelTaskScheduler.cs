/*
 * Keeps queued tasks in one linked list and drains it with at most maxDegreeOfParallelism
 * thread-pool workers. QueueTask adds a task and starts a worker only while fewer than the limit
 * run. Each worker takes tasks from the front until the list is empty, then lowers the count and
 * exits. The list also serves as the lock for the count.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Telerik.CommonInstaller.Operations.TelerikInstallersDownloader
{
    /// <summary>
    /// Runs its queued tasks on the thread pool, at most maxDegreeOfParallelism at a time.
    /// </summary>
    public class LimitedConcurrencyLevelTaskScheduler : TaskScheduler
    {
        private readonly LinkedList<Task> tasks = new LinkedList<Task>();
        private readonly int maxDegreeOfParallelism;
        private int runningWorkers;

        public LimitedConcurrencyLevelTaskScheduler(int maxDegreeOfParallelism)
        {
            this.maxDegreeOfParallelism = maxDegreeOfParallelism;
        }

        public override int MaximumConcurrencyLevel
        {
            get { return this.maxDegreeOfParallelism; }
        }

        protected override void QueueTask(Task task)
        {
            lock (this.tasks)
            {
                this.tasks.AddLast(task);
                if (this.runningWorkers < this.maxDegreeOfParallelism)
                {
                    // The count rises inside the lock, so two concurrent calls cannot both claim
                    // the last slot; with a limit of 2 and two workers running, a third task just
                    // waits in the list.
                    this.runningWorkers++;
                    ThreadPool.UnsafeQueueUserWorkItem(_ => this.RunQueuedTasks(), null);
                }
            }
        }

        protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
        {
            // No task runs inline, so every task goes through a worker and the limit holds.
            return false;
        }

        protected override bool TryDequeue(Task task)
        {
            lock (this.tasks)
            {
                return this.tasks.Remove(task);
            }
        }

        protected override IEnumerable<Task> GetScheduledTasks()
        {
            lock (this.tasks)
            {
                return this.tasks.ToArray();
            }
        }

        private void RunQueuedTasks()
        {
            while (true)
            {
                Task task;
                lock (this.tasks)
                {
                    if (this.tasks.Count == 0)
                    {
                        // Lowering the count under the same lock as the empty check lets a task
                        // queued right afterwards start a fresh worker.
                        this.runningWorkers--;
                        return;
                    }

                    task = this.tasks.First.Value;
                    this.tasks.RemoveFirst();
                }

                this.TryExecuteTask(task);
            }
        }
    }
}
