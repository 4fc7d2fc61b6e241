/*
 * Retry strategies for RetryPolicy: each hands out a ShouldRetry delegate that says, for the
 * current retry count, whether to retry and how long to wait first.
 */
using System;

namespace Microsoft.Practices.EnterpriseLibrary.TransientFaultHandling
{
    public abstract class RetryStrategy
    {
        public abstract ShouldRetry GetShouldRetry();
    }

    /// <summary>
    /// Waits a random, exponentially growing delay between minBackoff and maxBackoff.
    /// </summary>
    public class ExponentialBackoff : RetryStrategy
    {
        private readonly int retryCount;
        private readonly TimeSpan minBackoff;
        private readonly TimeSpan maxBackoff;
        private readonly TimeSpan deltaBackoff;

        public ExponentialBackoff(int retryCount, TimeSpan minBackoff, TimeSpan maxBackoff, TimeSpan deltaBackoff)
        {
            this.retryCount = retryCount;
            this.minBackoff = minBackoff;
            this.maxBackoff = maxBackoff;
            this.deltaBackoff = deltaBackoff;
        }

        public override ShouldRetry GetShouldRetry()
        {
            var random = new Random();
            return (int currentRetryCount, Exception lastException, out TimeSpan retryInterval) =>
            {
                retryInterval = TimeSpan.Zero;
                if (currentRetryCount >= this.retryCount)
                {
                    return false;
                }

                double delta = (Math.Pow(2.0, currentRetryCount) - 1.0) * this.deltaBackoff.TotalMilliseconds * (0.8 + random.NextDouble() * 0.4);
                retryInterval = TimeSpan.FromMilliseconds(Math.Min(this.minBackoff.TotalMilliseconds + delta, this.maxBackoff.TotalMilliseconds));
                return true;
            };
        }
    }

    /// <summary>
    /// Waits initialInterval, growing by increment with every retry; a fixed interval has no increment.
    /// </summary>
    public class Incremental : RetryStrategy
    {
        private readonly int retryCount;
        private readonly TimeSpan initialInterval;
        private readonly TimeSpan increment;

        public Incremental(int retryCount, TimeSpan initialInterval, TimeSpan increment)
        {
            this.retryCount = retryCount;
            this.initialInterval = initialInterval;
            this.increment = increment;
        }

        public override ShouldRetry GetShouldRetry()
        {
            return (int currentRetryCount, Exception lastException, out TimeSpan retryInterval) =>
            {
                retryInterval = TimeSpan.FromMilliseconds(this.initialInterval.TotalMilliseconds + this.increment.TotalMilliseconds * currentRetryCount);
                return currentRetryCount < this.retryCount;
            };
        }
    }
}
