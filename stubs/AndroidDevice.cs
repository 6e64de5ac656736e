// Stand-in for the Android device that runs the app: its main thread and the host's controls.
using System;
using System.Collections.Generic;

namespace Stubs
{
    public static class AndroidDevice
    {
        static readonly Queue<Action> MainThread = new Queue<Action>();

        /// <summary>
        /// Queues work on the main thread, as Android's main looper does.
        /// </summary>
        public static void Post(Action work)
        {
            MainThread.Enqueue(work);
        }

        /// <summary>
        /// Runs the main thread's queued work, and what that work queues, until none is left.
        /// </summary>
        public static void RunQueue()
        {
            while (MainThread.Count > 0)
            {
                MainThread.Dequeue()();
            }
        }
    }
}
