// Stand-in for the Android device that runs the app: its main thread, its state, and the host's
// controls (launch an activity, run the queue, hand a GPS fix, answer the permission dialog).
using System;
using System.Collections.Generic;

using Android.App;
using Android.Locations;

namespace Stubs
{
    public static class AndroidDevice
    {
        static readonly Queue<Action> MainThread = new Queue<Action>();

        public static readonly LocationManager LocationManager = new LocationManager();

        /// <summary>
        /// The permissions the user has granted.
        /// </summary>
        public static readonly HashSet<string> Granted = new HashSet<string>();

        /// <summary>
        /// The permissions that the open dialog asks for, or null.
        /// </summary>
        public static string[] PermissionDialog { get; internal set; }

        /// <summary>
        /// The foreground notification shown, or null.
        /// </summary>
        public static Notification Notification { get; internal set; }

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

        /// <summary>
        /// Creates the activity, as Android does at launch and when it rebuilds it.
        /// </summary>
        public static void Launch<T>() where T : Activity, new()
        {
            new T().Create(null);
        }

        public static void Fix(double latitude, double longitude)
        {
            Post(() => LocationManager.Deliver(new Location(latitude, longitude)));
        }

        /// <summary>
        /// The user allows what the open dialog asks for.
        /// </summary>
        public static void Allow()
        {
            if (PermissionDialog != null)
            {
                Granted.UnionWith(PermissionDialog);
                PermissionDialog = null;
            }
        }
    }
}
