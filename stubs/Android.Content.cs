// Stand-in for Mono.Android's Android.Content and the support library's LocalBroadcastManager:
// the members the app calls, run on the stand-in device.
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Content.PM;

using Stubs;

namespace Android.Content
{
    public class Context
    {
        /// <summary>
        /// Queued on the main thread: creates the service when none of its class runs, then hands it
        /// the intent.
        /// </summary>
        public void StartService(Intent intent)
        {
            AndroidDevice.Post(() =>
            {
                if (!Service.Running.TryGetValue(intent.Component, out Service service))
                {
                    service = (Service)Activator.CreateInstance(intent.Component);
                    Service.Running[intent.Component] = service;
                    service.OnCreate();
                }
                // Flags and start ID are always 0 here, while Android gives each start request its
                // own start ID.
                service.OnStartCommand(intent, 0, 0);
            });
        }

        public object GetSystemService(string name)
        {
            // Only "location" is served here; Android returns its other system services for their
            // names instead of null.
            return name == "location" ? AndroidDevice.LocationManager : null;
        }

        public Permission CheckSelfPermission(string permission)
        {
            return AndroidDevice.Granted.Contains(permission) ? Permission.Granted : Permission.Denied;
        }
    }

    public class Intent
    {
        readonly Dictionary<string, string> extras = new Dictionary<string, string>();

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(Context context, Type component)
        {
            // The context is ignored here; Android's intent takes its package name from it.
            Component = component;
        }

        public string Action { get; private set; }

        public Type Component { get; }

        public Intent SetAction(string action)
        {
            Action = action;
            return this;
        }

        public Intent PutExtra(string name, string value)
        {
            extras[name] = value;
            return this;
        }

        public string GetStringExtra(string name)
        {
            return extras.TryGetValue(name, out string value) ? value : null;
        }
    }

    public class IntentFilter
    {
        public IntentFilter(string action)
        {
            Action = action;
        }

        public string Action { get; }
    }

    public abstract class BroadcastReceiver
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    public class BroadcastReceiverAttribute : Attribute
    {
        public bool Enabled { get; set; }

        public bool Exported { get; set; }
    }
}

namespace Android.Content.PM
{
    public enum Permission
    {
        Granted = 0,
        Denied = -1
    }
}

namespace Android.Support.V4.Content
{
    public class LocalBroadcastManager
    {
        static readonly LocalBroadcastManager Instance = new LocalBroadcastManager();

        readonly List<(BroadcastReceiver Receiver, IntentFilter Filter)> registered = new List<(BroadcastReceiver, IntentFilter)>();

        public static LocalBroadcastManager GetInstance(Context context)
        {
            return Instance;
        }

        public void RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            registered.Add((receiver, filter));
        }

        public void UnregisterReceiver(BroadcastReceiver receiver)
        {
            registered.RemoveAll(r => r.Receiver == receiver);
        }

        /// <summary>
        /// Queues the intent's delivery, on the main thread, to each receiver whose filter has its action.
        /// </summary>
        public bool SendBroadcast(Intent intent)
        {
            var receivers = registered.Where(r => r.Filter.Action == intent.Action).Select(r => r.Receiver).ToList();
            foreach (BroadcastReceiver receiver in receivers)
            {
                AndroidDevice.Post(() => receiver.OnReceive(Android.App.Application.Context, intent));
            }
            return receivers.Count > 0;
        }
    }
}
