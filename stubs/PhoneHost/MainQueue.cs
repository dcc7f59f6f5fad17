// Part of the phone stand-in: the phone's main thread, a single-threaded queue with timers that the host pumps.
using System.Diagnostics;

namespace PhoneHost
{
    /// <summary>The main-thread queue: BeginInvokeOnMainThread, async continuations (as the SynchronizationContext) and
    /// Device.StartTimer all run here, on the thread that pumps it.</summary>
    sealed class MainQueue : SynchronizationContext
    {
        readonly object gate = new object();
        readonly Queue<(SendOrPostCallback Callback, object State)> work = new Queue<(SendOrPostCallback, object)>();
        readonly List<(long Due, TimeSpan Interval, Func<bool> Callback)> timers = new List<(long, TimeSpan, Func<bool>)>();
        readonly AutoResetEvent arrived = new AutoResetEvent(false);
        readonly Stopwatch clock = Stopwatch.StartNew();
        Thread thread;

        public MainQueue() => thread = Thread.CurrentThread;

        public bool IsMainThread => Thread.CurrentThread == thread;

        /// <summary>Called after each work item or timer ran (the platform's chance to update the shown pages).</summary>
        public Action AfterWork { get; set; }

        /// <summary>True while the app shows its loading indicator: a user waits longer for it.</summary>
        public Func<bool> Busy { get; set; }

        /// <summary>Called with what a work item threw (on a phone, an unhandled exception of the main thread).</summary>
        public Action<Exception> Crashed { get; set; }

        public override void Post(SendOrPostCallback d, object state)
        {
            lock (gate) work.Enqueue((d, state));
            arrived.Set();
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsMainThread) { d(state); return; }
            using var done = new ManualResetEventSlim();
            Post(_ => { try { d(state); } finally { done.Set(); } }, null);
            done.Wait();
        }

        public override SynchronizationContext CreateCopy() => this;

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            lock (gate) timers.Add((clock.ElapsedMilliseconds + (long)interval.TotalMilliseconds, interval, callback));
            arrived.Set();
        }

        /// <summary>Runs queued work and due timers on this thread until the phone is idle: nothing arrived for
        /// <paramref name="idle"/>, no timer is due within 300 ms and no HTTP request is in flight or just answered; at most <paramref name="cap"/>.</summary>
        public void Pump(TimeSpan idle, TimeSpan cap)
        {
            var previous = Current;
            thread = Thread.CurrentThread;
            SetSynchronizationContext(this);
            try
            {
                long start = clock.ElapsedMilliseconds, lastWork = start;
                int baseline = PoolBusy();
                while (clock.ElapsedMilliseconds - start < cap.TotalMilliseconds)
                {
                    if (RunOne()) { lastWork = clock.ElapsedMilliseconds; continue; }
                    // Work the app started on other threads (Task.Run) counts as work until it ends.
                    if (PoolBusy() > baseline || ThreadPool.PendingWorkItemCount > 0) lastWork = clock.ElapsedMilliseconds;
                    long now = clock.ElapsedMilliseconds, next = NextDue() - now;
                    if (now - lastWork >= idle.TotalMilliseconds && next > 300 && HttpWatch.InFlight == 0 && HttpWatch.Settled(Busy?.Invoke() == true ? 3000 : 1000)) break;
                    arrived.WaitOne((int)Math.Clamp(next, 1, 50));
                }
            }
            finally { SetSynchronizationContext(previous); }
        }

        static int PoolBusy()
        {
            ThreadPool.GetMaxThreads(out var max, out _);
            ThreadPool.GetAvailableThreads(out var available, out _);
            return max - available;
        }

        long NextDue()
        {
            lock (gate) return timers.Count == 0 ? long.MaxValue / 2 : timers.Min(t => t.Due);
        }

        bool RunOne()
        {
            Action run = null;
            lock (gate)
            {
                if (work.Count > 0)
                {
                    var (callback, state) = work.Dequeue();
                    run = () => callback(state);
                }
                else
                {
                    var now = clock.ElapsedMilliseconds;
                    var index = timers.FindIndex(t => t.Due <= now);
                    if (index >= 0)
                    {
                        var timer = timers[index];
                        timers.RemoveAt(index);
                        run = () =>
                        {
                            if (timer.Callback())
                                lock (gate) timers.Add((clock.ElapsedMilliseconds + (long)timer.Interval.TotalMilliseconds, timer.Interval, timer.Callback));
                        };
                    }
                }
            }
            if (run == null) return false;
            try { run(); } catch (Exception exception) { Crashed?.Invoke(exception); }
            try { AfterWork?.Invoke(); } catch (Exception exception) { Crashed?.Invoke(exception); }
            return true;
        }
    }

    /// <summary>Counts the app's HTTP requests in flight (from HttpClient's diagnostics), so that pumping waits for their answers.</summary>
    sealed class HttpWatch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        static int inFlight;
        static IDisposable subscription;

        static long lastStop;

        public static int InFlight => Volatile.Read(ref inFlight);

        /// <summary>True once the time has passed since the last response arrived: its body is read and handled on other threads.</summary>
        public static bool Settled(int milliseconds) => Environment.TickCount64 - Volatile.Read(ref lastStop) >= milliseconds;

        public static void Start() => subscription ??= DiagnosticListener.AllListeners.Subscribe(new HttpWatch());

        public void OnNext(DiagnosticListener listener)
        {
            if (listener.Name == "HttpHandlerDiagnosticListener") listener.Subscribe(this);
        }

        public void OnNext(KeyValuePair<string, object> e)
        {
            if (e.Key == "System.Net.Http.HttpRequestOut.Start") Interlocked.Increment(ref inFlight);
            else if (e.Key == "System.Net.Http.HttpRequestOut.Stop") { Volatile.Write(ref lastStop, Environment.TickCount64); Interlocked.Decrement(ref inFlight); }
        }

        public void OnCompleted() { }
        public void OnError(Exception error) { }
    }
}
