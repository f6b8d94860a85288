// Stand-in for Unity's UnitySynchronizationContext: on the main thread, await continuations are
// queued and run by the player loop in the next frame, after Update and the coroutines.
using System;
using System.Collections.Generic;
using System.Threading;

namespace UnityEngine
{
    internal sealed class UnitySynchronizationContext : SynchronizationContext
    {
        readonly Queue<(SendOrPostCallback, object)> _posted = new Queue<(SendOrPostCallback, object)>();
        int _running;

        public override void Post(SendOrPostCallback d, object state)
        {
            lock (_posted)
            {
                _posted.Enqueue((d, state));
                Monitor.Pulse(_posted);
            }
        }

        // Called by async void methods as they start and end.
        public override void OperationStarted() => Interlocked.Increment(ref _running);

        public override void OperationCompleted() => Interlocked.Decrement(ref _running);

        // Frames are not timed, so while an async void method is in flight a frame waits up to its
        // real duration for a continuation, as the real player loop would.
        internal void Run()
        {
            (SendOrPostCallback d, object state)[] work;
            lock (_posted)
            {
                if (_posted.Count == 0 && _running > 0) Monitor.Wait(_posted, TimeSpan.FromSeconds(Time.FrameDuration));
                work = _posted.ToArray();
                _posted.Clear();
            }
            foreach (var (d, state) in work)
            {
                try
                {
                    d(state);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
