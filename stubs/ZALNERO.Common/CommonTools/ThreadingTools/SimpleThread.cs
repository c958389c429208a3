// Stand-in for the maker's ZALNERO.Common.CommonTools.ThreadingTools.SimpleThread (library not in this repository).
using System;
using System.Threading;

namespace ZALNERO.Common.CommonTools.ThreadingTools
{
    /// <summary>A background thread running a method until Stop sets the quit event it is given.</summary>
    public class SimpleThread
    {
        private readonly string name;
        private readonly Action<ManualResetEvent> method;
        private readonly ThreadPriority priority;
        private ManualResetEvent quitEvent;
        private Thread thread;

        public SimpleThread(string name, Action<ManualResetEvent> method, ThreadPriority priority)
        {
            this.name = name;
            this.method = method;
            this.priority = priority;
        }

        /// <summary>Starts the method on a new thread (after stopping a running one).</summary>
        public void Start()
        {
            Stop();
            quitEvent = new ManualResetEvent(false);
            var quit = quitEvent;
            thread = new Thread(() => method(quit)) { Name = name, Priority = priority, IsBackground = true };
            thread.Start();
        }

        /// <summary>Sets the quit event and waits for the method to return.</summary>
        public void Stop()
        {
            if (thread == null)
                return;
            quitEvent.Set();
            if (thread != Thread.CurrentThread)
                thread.Join();
            thread = null;
        }
    }
}
