/*
 * Downloads one remote file over HTTP into an isolated-storage file by splitting it into
 * byte-range segments, with at most two segments downloading at once. Start keeps one
 * DownloadContext per Uri, so a later call for the same Uri resumes that download: it repeats the
 * HEAD preflight, skips completed segments and reuses the local file. Each segment task runs
 * ProcessSegment, which wraps ProcessSegmentCore in the retry policy, and ProcessStream writes the
 * response into the file at the segment's offset. A failed segment cancels the shared token. A
 * continuation over all segment tasks then decides between cancelled, finished and failed, and
 * completes the context's TaskCompletionSource. Each step is reported as a DownloadEvent through
 * the caller's reporter.
 */
using Microsoft.Practices.EnterpriseLibrary.TransientFaultHandling;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.IO;
using System.IO.IsolatedStorage;
using System.Threading.Tasks;
using System.Diagnostics;
using System.Threading;

namespace Telerik.CommonInstaller.Operations.TelerikInstallersDownloader
{
    public class ByteRangeDownloader
    {
        private readonly DownloadsStorage storage;
        /// <summary>
        /// Holds one context per Uri, which is how a later Start resumes an earlier download;
        /// entries are not removed anywhere in this class.
        /// </summary>
        private IDictionary<Uri, DownloadContext> contexts = new ConcurrentDictionary<Uri, DownloadContext>();

        public ByteRangeDownloader(WebProxy proxy = null)
        {
            this.storage = DownloadsStorage.GetInstance();
            this.Proxy = proxy;
        }

        public WebProxy Proxy { get; set; }

        /// <summary>
        /// Returns a task that completes with the context or faults with the collected errors.
        /// downloadContext is handed out before any network work, so the caller can Pause or Resume
        /// while the download runs. A cancelled download completes normally, not as a cancelled
        /// task, so callers must watch for DownloadCanceledEvent or check segment statuses.
        /// </summary>
        public Task<DownloadContext> Start(Uri remoteLocation, long downloadChunkSize, Action<DownloadEvent> eventReporter, out DownloadContext downloadContext, CancellationTokenSource cancellationTokenSource = null, RetryPolicy retryPolicy = null)
        {
            // The reporter is required because every event is reported through it, including
            // events raised on segment threads.
            if (eventReporter == null)
            {
                throw new ArgumentNullException("eventReporter", "An eventReporter is required");
            }

            if (retryPolicy == null)
            {
                var maxBackoff = TimeSpan.FromSeconds(10);
                var deltaBackoff = TimeSpan.FromSeconds(2);
                var minBackoff = TimeSpan.FromSeconds(1);
                // The default policy retries up to 10 times. Its waits grow exponentially from 1
                // second, with a 2-second delta, and are capped at 10 seconds.
                var strategy = new ExponentialBackoff(10, minBackoff, maxBackoff, deltaBackoff);
                var transientErrorDetectionStrategy = new DownloadTransientErrorDetectionStrategy();
                retryPolicy = new RetryPolicy(transientErrorDetectionStrategy, strategy);
            }

            bool startedNew;
            var context = GetContext(remoteLocation, out startedNew);
            downloadContext = context;
            // The handler is attached to whichever policy is used, so each retry of the preflight
            // or of any segment emits a DownloadRetryingEvent.
            retryPolicy.Retrying += (sender, args) =>
                eventReporter.Create<DownloadRetryingEvent>(context)
                             .WithArguments(args)
                             .WithMessage("Segment download failed. Retrying.")
                             .Report();

            if (startedNew)
            {
                eventReporter.Create<DownloadStartedEvent>(context)
                             .WithMessage("Starting new download for {0}", remoteLocation)
                             .Report();
            }
            else
            {
                eventReporter.Create<DownloadResumedEvent>(context)
                             .WithMessage("Resuming download for {0}", remoteLocation)
                             .Report();
            }

            // Segment code reads these values from the context, so a resumed download uses the
            // reporter, location and chunk size of the latest call.
            context.EventReporter = eventReporter;
            context.RemoteLocation = remoteLocation;
            context.DownloadChunkSize = downloadChunkSize;
            // An unfinished completion source is kept, so a task handed out by an earlier call
            // still completes; a finished one is replaced by a new one.
            context.CompletionSource = context.CompletionSource != null && !context.CompletionSource.Task.IsCompleted ? context.CompletionSource : new TaskCompletionSource<DownloadContext>(context);
            // A fresh source is created when none is passed, so a cancellation from an earlier run
            // does not stop the resumed one.
            context.CancellationToken = cancellationTokenSource ?? new CancellationTokenSource();
            try
            {
                // Transient errors are retried according to the policy. A
                // ProtocolViolationException from the preflight is not transient, so it reaches
                // the catch at once.
                retryPolicy.ExecuteAction(() => DetermineByteRangeSupport(context));
            }
            catch (Exception ex)
            {
                //in case there is brute-force security policy set on the target domain
                //some servers don't allow "HEAD" request
                //in this case, only GET request is executed
                var webEx = ex as WebException;
                var resp = webEx != null ? webEx.Response as HttpWebResponse : null;
                if (resp != null && resp.StatusCode == HttpStatusCode.MethodNotAllowed)
                {
                    // FileSize -1 marks the size as unknown: no space is preallocated and progress
                    // is reported as 0.
                    context.FileSize = -1;
                }
                else
                {
                    eventReporter.Create<DownloadFailedEvent>(context).WithErrors(new[] { ex }).WithMessage("An error occurred while determining byte range support for {0} - aborting download", remoteLocation).Report();
                    // The task faults before any segment runs, and for a new download no local
                    // file has been created yet.
                    context.CompletionSource.SetException(ex);
                    return context.CompletionSource.Task;
                }
            }

            if (startedNew)
            {
                try
                {
                    // A size of -1 or 0 becomes 0, so the file is created empty instead of
                    // presized.
                    var fileSize = context.FileSize > 0 ? context.FileSize : 0L;
                    context.LocalFile = this.storage.CreateUserScopedFileStreamWithRandomName(DownloadsStorage.FileRetryCount, fileSize);
                }
                catch (Exception ex)
                {
                    eventReporter.Create<IsolatedStorageFailedEvent>(context).WithMessage("Unable to create temporary file in isolated storage").WithError(ex).Report();
                    context.CompletionSource.SetException(ex);
                    return context.CompletionSource.Task;
                }

                // Only a new context is segmented; a resumed context keeps the Segments array and
                // the statuses from its earlier run.
                SegmentCalculator.CalculateSegments(context);
                eventReporter.Create<DownloadSegmentsCalculatedEvent>(context).WithMessage("Successfully calculated download segments").Report();
            }

            // Segments beyond two wait in this scheduler's queue.
            var myTaskScheduler = new LimitedConcurrencyLevelTaskScheduler(maxDegreeOfParallelism: 2);
            // The segments don't show their scheduler to what they await: Mono's web responses read by
            // awaiting, and their continuations can't wait behind the segments that wait for them.
            var factory = new TaskFactory(CancellationToken.None, TaskCreationOptions.HideScheduler, TaskContinuationOptions.HideScheduler, myTaskScheduler);
            // Completed segments are skipped, so a resume fetches only the rest. The segment is
            // passed as task state so the continuation can read it back through AsyncState. The
            // token lets queued tasks end as Canceled without running once a failure cancels it.
            var segmentTasks = context.Segments.Where(segment => segment.Status != SegmentStatus.Completed).Select(segment => factory.StartNew(state => this.ProcessSegment(context, (Segment)state, retryPolicy), segment, context.CancellationToken.Token)).ToArray();
            // Runs once every segment task has ended, whatever its outcome, and on the same
            // limited scheduler.
            factory.ContinueWhenAll(segmentTasks, result =>
            {
                try
                {
                    // A protocol violation cancels the other segments itself, so it is excluded
                    // here and the outcome then depends only on faults. Cancellation is checked on
                    // the task, for tasks stopped before they ran, and on the segment status, for
                    // segments stopped mid-read.
                    if (!context.ProtocolViolation && result.Any(t => t.IsCanceled || ((Segment)t.AsyncState).Status == SegmentStatus.Cancelled) && !result.Any(t => t.IsFaulted))
                    {
                        context.EventReporter.Create<DownloadCanceledEvent>(context).WithMessage("The download was canceled").Report();
                        context.CompletionSource.SetResult(context);
                    }
                    else
                    {
                        if (!result.Any(x => x.IsFaulted))
                        {
                            eventReporter.Create<DownloadFinishedEvent>(context).WithMessage("The downloaded has completed successfully").Report();
                            context.CompletionSource.SetResult(context);
                        }
                        else
                        {
                            // Flatten unwraps nested AggregateExceptions, and the task faults with
                            // all of them.
                            var exceptions = result.Where(x => x.Exception != null).SelectMany(x => x.Exception.Flatten().InnerExceptions);
                            context.EventReporter.Create<DownloadFailedEvent>(context).WithErrors(exceptions).WithMessage("The download has failed").Report();
                            context.CompletionSource.SetException(exceptions);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Reached if reporting the outcome or completing the task throws.
                    context.EventReporter.Create<ErrorOccuredEvent>(context).WithMessage("An error occured during the download").WithError(ex).Report();
                    context.CompletionSource.SetException(ex);
                }
            });

            return context.CompletionSource.Task;
        }

        /// <summary>
        /// Marks a segment that starts after cancellation as Cancelled and sends no request. When
        /// retries run out or the error is not transient, it marks the segment Faulted and cancels
        /// the token so the other segments stop at their next read. It then rethrows so this task
        /// faults.
        /// </summary>
        void ProcessSegment(DownloadContext context, Segment segment, RetryPolicy retryPolicy)
        {
            if (context.CancellationToken.IsCancellationRequested)
            {
                segment.Status = SegmentStatus.Cancelled;
                return;
            }

            segment.Status = SegmentStatus.InProgress;
            try
            {
                retryPolicy.ExecuteAction(() => ProcessSegmentCore(context, segment));
            }
            catch
            {
                segment.Status = SegmentStatus.Faulted;
                context.CancellationToken.Cancel();
                throw; // propagate
            }
        }

        /// <summary>
        /// Each attempt, including every retry, sends a new GET and rewrites the segment from its
        /// StartPosition.
        /// </summary>
        void ProcessSegmentCore(DownloadContext context, Segment segment)
        {
            var request = (HttpWebRequest)WebRequest.Create(context.RemoteLocation);
            SetProxy(request);

            // A Range header is sent when the segment has an end position, or for the one-byte
            // segment 0-0; any other segment asks for the whole body.
            if (segment.EndPosition > 0 || segment.StartPosition == 0 && segment.StartPosition == segment.EndPosition)
            {
                request.AddRange(segment.StartPosition, segment.EndPosition);
            }

            using (var response = (HttpWebResponse)request.GetResponse())
            {
                // When the server advertised byte ranges, any status other than 206 means it sent
                // the full body starting at byte 0.
                var isProtocolViolation = context.SupportsByteRanges && response.StatusCode != HttpStatusCode.PartialContent;
                if (isProtocolViolation)
                {
                    context.EventReporter.Create<DownloadProtocolViolationEvent>(context).WithMessage("The remote server didn't respect the range download request. This is often due to intermediary proxy or firewall server that is filtering out Range requests.").ForSegment(segment).Report();
                }

                // That body does not start at this segment's offset, so nothing is written: the
                // segment stays NotStarted and all other segments are cancelled.
                if (isProtocolViolation && segment.StartPosition > 0)
                {
                    segment.Status = SegmentStatus.NotStarted;
                    context.ProtocolViolation = true;
                    context.CancellationToken.Cancel();
                }
                else
                {
                    using (var responseStream = response.GetResponseStream())
                    {
                        // The segment at offset 0 received the whole file in that case, so it
                        // keeps reading despite the cancellation and supplies the complete
                        // download.
                        var ignoreCancellation = isProtocolViolation && segment.StartPosition == 0;
                        if (!ignoreCancellation && context.CancellationToken.IsCancellationRequested)
                        {
                            segment.Status = SegmentStatus.Cancelled;
                            return;
                        }

                        this.ProcessStream(response, responseStream, context, segment, ignoreCancellation);

                        // ProcessStream sets Cancelled when it stops early; otherwise the whole
                        // response was written.
                        if (segment.Status != SegmentStatus.Cancelled)
                        {
                            context.EventReporter.Create<DownloadSegmentFinishedEvent>(context).WithMessage("Successfully finished downloading segment").ForSegment(segment).Report();
                            segment.Status = SegmentStatus.Completed;
                        }
                    }
                }
            }
        }

        void ProcessStream(HttpWebResponse response, Stream responseStream, DownloadContext context, Segment segment, bool ignoreCancellation = false)
        {
            // Each read takes about 1/200 of the file, or 81920 bytes when the size is under 200
            // or unknown. If the chunk size is not larger than that, half the chunk rounded up is
            // used. For example, FileSize 10,000,000 gives 50,000, and a chunk size of 40,000 then
            // gives 20,000.
            var bufferLength = context.FileSize >= 200 ? (int) (context.FileSize/200) : 81920; //81920 is Stream.CopyTo's default buffer size
            if (context.DownloadChunkSize <= bufferLength)
            {
                double halfDownloadSizeRoundedUpwards = Math.Ceiling(context.DownloadChunkSize/2.0);
                bufferLength = (int) halfDownloadSizeRoundedUpwards;
            }

            var buffer = new byte[bufferLength];
            var stopwatch = Stopwatch.StartNew();

            // Each segment opens its own write handle, with FileShare.Write, so several segments
            // can write the same file at once.
            using (var localFile = this.storage.OpenFile(DownloadsStorage.FileRetryCount, context.LocalFile, FileAccess.Write, FileShare.Write))
            {
                // Seek to the beginning of this segment
                lock (context)
                {
                    localFile.Seek(segment.StartPosition, SeekOrigin.Begin);
                }

                int bytesSize;                
                long totalBytesRead = 0;
                while ((bytesSize = responseStream.Read(buffer, 0, bufferLength)) != 0)
                {
                    // The stopwatch runs only while Read is in progress, so the reported speed
                    // excludes writes and pauses.
                    stopwatch.Stop();
                    // The bytes just read are dropped when cancellation is seen, so a cancelled
                    // segment is never fully written.
                    if (!ignoreCancellation && context.CancellationToken.IsCancellationRequested)
                    {
                        segment.Status = SegmentStatus.Cancelled;
                        return;
                    }

                    // The lock makes concurrent segments take turns updating the shared
                    // BytesReceived total and writing.
                    lock (context)
                    {
                        localFile.Write(buffer, 0, bytesSize);
                        context.BytesReceived += bytesSize;
                        totalBytesRead += bytesSize;
                    }

                    // Progress is reported roughly once per buffer's worth of bytes.
                    if (totalBytesRead >= bufferLength)
                    {
                        // This is bits per millisecond, which equals kilobits per second. For
                        // example, 50,000 bytes read in 100 ms give 400,000 / 100 = 4000.
                        long processingSpeed = (int) ((totalBytesRead*8)/stopwatch.Elapsed.TotalMilliseconds);
                        // For example, 2,500,000 of 10,000,000 bytes gives 25; an unknown size
                        // gives 0.
                        var progress = context.FileSize > 0 ? 100d*context.BytesReceived/context.FileSize : 0d;
                        // BytesReceived only grows, including for bytes that a retried segment
                        // rewrites, so the ratio can pass 100.
                        if (progress > 100)
                        {
                            progress = 100;
                        }

                        stopwatch.Reset();
                        totalBytesRead = 0;
                        context.EventReporter.Create<DownloadProgressEvent>(context).WithMessage("Progress downloading segment").WithProgress(progress).WithDownloadSpeed(processingSpeed).ForSegment(segment).Report();
                    }
                    // A pause blocks this thread and holds one of the two scheduler slots.
                    // Cancellation is not seen until the pause ends and the next read returns.
                    while (context.IsPaused)
                    {
                        Thread.Sleep(1000);
                    }

                    stopwatch.Start();
                }
            }
        }

        /// <summary>
        /// Sends a HEAD request to learn whether ranges are supported and how large the file is,
        /// then stores both on the context for segmentation and progress.
        /// </summary>
        void DetermineByteRangeSupport(DownloadContext context)
        {
            var request = (HttpWebRequest)WebRequest.Create(context.RemoteLocation);
            SetProxy(request);

            request.Method = "HEAD";
            // The connection is closed after this response instead of being kept for reuse.
            request.KeepAlive = false;

            using (var response = (HttpWebResponse)request.GetResponse())
            {
                context.SupportsByteRanges = string.Equals("bytes", response.Headers[HttpResponseHeader.AcceptRanges], StringComparison.InvariantCultureIgnoreCase);
                // ContentLength is -1 when the header is absent.
                context.FileSize = response.ContentLength;

                var contentLengthHeader = response.Headers[HttpResponseHeader.ContentLength];
                // A server that promises ranges but gives no positive length cannot be segmented.
                // This exception is not transient, so Start fails the download without retrying.
                if (context.SupportsByteRanges && (string.IsNullOrEmpty(contentLengthHeader) || response.ContentLength < 1))
                {
                    throw new ProtocolViolationException(string.Format("The \"HEAD {0}\" request indicated byte range support but it didn't specify Content-Length", context.RemoteLocation));
                }
            }

            context.EventReporter.Create<DownloadPreflightEvent>(context).WithMessage("Determined byte range support for {0}", context.RemoteLocation).Report();
        }

        /// <summary>
        /// Creates and stores a context the first time a Uri is seen; startedNew tells Start
        /// whether to segment a new file or to resume.
        /// </summary>
        DownloadContext GetContext(Uri uri, out bool startedNew)
        {
            startedNew = false;
            DownloadContext context;
            if (!contexts.TryGetValue(uri, out context))
            {
                context = new DownloadContext();
                this.contexts[uri] = context;
                startedNew = true;
            }

            return context;
        }
        /// <summary>
        /// Uses the configured proxy, or the current user's default credentials when there is none.
        /// PreAuthenticate makes later requests to the same resource send their credentials up
        /// front.
        /// </summary>
        private void SetProxy(HttpWebRequest request)
        {
            if (this.Proxy != null)
            {
                request.Proxy = this.Proxy;
            }
            else
            {
                request.UseDefaultCredentials = true;
            }

            request.PreAuthenticate = true;
        }
    }
}
