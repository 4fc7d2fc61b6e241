/*
 * Combines a retry strategy with a transient error detector built by new T(), so each policy
 * instance gets its own detector, and provides a timer-based Delay that returns a Task. Every
 * RetryPolicy<T> constructor passes its arguments unchanged to the base RetryPolicy, adding only
 * the new detector in front. Delay needs no thread while it waits: a one-shot timer completes a
 * hand-driven task when its interval elapses.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Microsoft.Practices.EnterpriseLibrary.TransientFaultHandling
{
    /// <summary>
    /// Runs an action again while it fails with an error the detection strategy calls transient and
    /// the retry strategy allows another retry; Retrying is raised before each wait.
    /// </summary>
    public class RetryPolicy
    {
        private static readonly TimeSpan DefaultRetryInterval = TimeSpan.FromSeconds(1);

        public RetryPolicy(ITransientErrorDetectionStrategy errorDetectionStrategy, RetryStrategy retryStrategy)
        {
            this.ErrorDetectionStrategy = errorDetectionStrategy;
            this.RetryStrategy = retryStrategy;
        }

        public RetryPolicy(ITransientErrorDetectionStrategy errorDetectionStrategy, int retryCount)
            : this(errorDetectionStrategy, retryCount, DefaultRetryInterval)
        {
        }

        public RetryPolicy(ITransientErrorDetectionStrategy errorDetectionStrategy, int retryCount, TimeSpan retryInterval)
            : this(errorDetectionStrategy, new Incremental(retryCount, retryInterval, TimeSpan.Zero))
        {
        }

        public RetryPolicy(ITransientErrorDetectionStrategy errorDetectionStrategy, int retryCount, TimeSpan minBackoff, TimeSpan maxBackoff, TimeSpan deltaBackoff)
            : this(errorDetectionStrategy, new ExponentialBackoff(retryCount, minBackoff, maxBackoff, deltaBackoff))
        {
        }

        public RetryPolicy(ITransientErrorDetectionStrategy errorDetectionStrategy, int retryCount, TimeSpan initialInterval, TimeSpan increment)
            : this(errorDetectionStrategy, new Incremental(retryCount, initialInterval, increment))
        {
        }

        public event EventHandler<RetryingEventArgs> Retrying;

        public ITransientErrorDetectionStrategy ErrorDetectionStrategy { get; private set; }

        public RetryStrategy RetryStrategy { get; private set; }

        public virtual void ExecuteAction(Action action)
        {
            ShouldRetry shouldRetry = this.RetryStrategy.GetShouldRetry();
            int retryCount = 0;
            TimeSpan delay = TimeSpan.Zero;
            while (true)
            {
                try
                {
                    action();
                    return;
                }
                catch (Exception ex) when (this.ErrorDetectionStrategy.IsTransient(ex) && shouldRetry(retryCount, ex, out delay))
                {
                    retryCount++;
                    this.Retrying?.Invoke(this, new RetryingEventArgs(retryCount, delay, ex));
                    Thread.Sleep(delay);
                }
            }
        }
    }

    /// <summary>
    /// Represents a class that can retry a specified action while exceptions are handled by the specified detection strategy.
    /// </summary>
    /// <typeparam name="T">The type of the transient error detection strategy.</typeparam>
    public class RetryPolicy<T> : RetryPolicy where T : ITransientErrorDetectionStrategy, new()
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RetryPolicy&lt;T&gt;"/> class.
        /// </summary>
        /// <param name="retryStrategy">The retry strategy.</param>
        public RetryPolicy(RetryStrategy retryStrategy)
            : base(new T(), retryStrategy)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RetryPolicy&lt;T&gt;"/> class.
        /// </summary>
        /// <param name="retryCount">The maximum number of retry attempts.</param>
        public RetryPolicy(int retryCount)
            : base(new T(), retryCount)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RetryPolicy&lt;T&gt;"/> class.
        /// </summary>
        /// <param name="retryCount">The maximum number of retry attempts.</param>
        /// <param name="retryInterval">The time interval between retries.</param>
        public RetryPolicy(int retryCount, TimeSpan retryInterval)
            : base(new T(), retryCount, retryInterval)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RetryPolicy&lt;T&gt;"/> class.
        /// </summary>
        /// <param name="retryCount">The maximum number of retry attempts.</param>
        /// <param name="minBackoff">The minimum back-off time.</param>
        /// <param name="maxBackoff">The maximum back-off time.</param>
        /// <param name="deltaBackoff">The time value that will be used to calculate a random delta in the exponential delay between retries.</param>
        public RetryPolicy(int retryCount, TimeSpan minBackoff, TimeSpan maxBackoff, TimeSpan deltaBackoff)
            : base(new T(), retryCount, minBackoff, maxBackoff, deltaBackoff)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RetryPolicy&lt;T&gt;"/> class.
        /// </summary>
        /// <param name="retryCount">The maximum number of retry attempts.</param>
        /// <param name="initialInterval">The initial interval that will apply for the first retry.</param>
        /// <param name="increment">The incremental time value that will be used to calculate the progressive delay between retries.</param>
        public RetryPolicy(int retryCount, TimeSpan initialInterval, TimeSpan increment)
            : base(new T(), retryCount, initialInterval, increment)
        {
        }
    }

    /// <summary>
    /// Provides the static factory methods to create the <see cref="Task"/> instances.
    /// </summary>
    public class TaskEx
    {
        /// <summary>
        /// Creates a task that will complete after a time delay.
        /// </summary>
        /// <param name="milliseconds">The time delay in milliseconds.</param>
        /// <returns>A task that represents the time delay.</returns>
        public static Task Delay(double milliseconds)
        {
            // The task is driven by hand rather than run on a thread. It stays pending until the
            // timer's Elapsed handler completes it, so nothing blocks during the wait.
            var tcs = new TaskCompletionSource<bool>();
            System.Timers.Timer timer = new System.Timers.Timer();
            timer.Elapsed += (obj, args) =>
            {
                // Elapsed is raised on a thread-pool thread, so continuations attached without a
                // captured context run there too. TrySetResult returns false instead of throwing
                // if the task has already completed.
                tcs.TrySetResult(true);
            };

            // System.Timers.Timer rejects an interval of zero or less with an ArgumentException.
            // So Delay(0) or a negative delay throws here instead of completing at once.
            timer.Interval = milliseconds;
            // With AutoReset off, the timer raises Elapsed only once, so the task is completed a
            // single time.
            timer.AutoReset = false;
            timer.Start();
            // The returned task never faults or cancels. It can only reach RanToCompletion, and
            // its true result carries no meaning.
            return tcs.Task;
        }
    }
}
