// Stand-in for Mono.Android's Android.App: the members the app calls, run on the stand-in device.
using System;
using System.Collections.Generic;

using Android.Content;
using Android.OS;

using Stubs;

namespace Android.App
{
    public static class Application
    {
        public static Context Context { get; } = new Context();
    }

    public class Activity : Context
    {
        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        internal void Create(Bundle savedInstanceState)
        {
            OnCreate(savedInstanceState);
        }

        /// <summary>
        /// Shows the permission dialog; the user answers it later.
        /// </summary>
        public void RequestPermissions(string[] permissions, int requestCode)
        {
            // Here the request is only recorded and printed; unlike Android, no
            // OnRequestPermissionsResult callback ever follows.
            AndroidDevice.PermissionDialog = permissions;
            Console.WriteLine("[permission dialog] " + string.Join(", ", permissions));
        }
    }

    public enum StartCommandFlags
    {
    }

    public enum StartCommandResult
    {
        NotSticky = 2
    }

    public abstract class Service : Context
    {
        /// <summary>
        /// The running instance of each service class.
        /// </summary>
        internal static readonly Dictionary<Type, Service> Running = new Dictionary<Type, Service>();

        public virtual void OnCreate()
        {
        }

        public abstract StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId);

        public abstract IBinder OnBind(Intent intent);

        public virtual void OnDestroy()
        {
        }

        public void StartForeground(int id, Notification notification)
        {
            AndroidDevice.Notification = notification;
            Console.WriteLine("[notification] " + notification.Title + " / " + notification.Text);
        }

        public void StopForeground(bool removeNotification)
        {
            if (removeNotification)
            {
                // With false nothing happens here, while Android still takes the service out of
                // the foreground and keeps the notification.
                AndroidDevice.Notification = null;
                Console.WriteLine("[notification removed]");
            }
        }

        public void StopSelf()
        {
            // Removes and destroys the service at once here, whereas Android calls OnDestroy later
            // on the main thread.
            Running.Remove(GetType());
            OnDestroy();
        }
    }

    public class Notification
    {
        public string Title { get; private set; }

        public string Text { get; private set; }

        public class Builder
        {
            readonly Notification notification = new Notification();

            public Builder(Context context)
            {
            }

            public Builder SetContentTitle(string title)
            {
                notification.Title = title;
                return this;
            }

            public Builder SetContentText(string text)
            {
                notification.Text = text;
                return this;
            }

            /// <summary>
            /// The icon, intent and ongoing flag are ignored here, while Android's builder stores
            /// them on the notification.
            /// </summary>
            public Builder SetSmallIcon(int icon)
            {
                return this;
            }

            public Builder SetContentIntent(PendingIntent intent)
            {
                return this;
            }

            public Builder SetOngoing(bool ongoing)
            {
                return this;
            }

            public Notification Build()
            {
                return notification;
            }
        }
    }

    public class PendingIntent
    {
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, int flags)
        {
            // Returns an empty object here; Android's refers to the intent and launches it when
            // the notification is tapped.
            return new PendingIntent();
        }
    }

    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }

        public bool MainLauncher { get; set; }
    }

    public class ServiceAttribute : Attribute
    {
    }

    public class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
        }
    }
}

namespace Android.OS
{
    public class Bundle
    {
    }

    public interface IBinder
    {
    }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// The device's API level; the host may set another.
            /// </summary>
            public static int SdkInt { get; set; } = 28;
        }
    }
}

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
        }
    }
}

namespace Android.Widget
{
    public enum ToastLength
    {
        Short
    }

    public class Toast
    {
        readonly string text;

        Toast(string text)
        {
            this.text = text;
        }

        public static Toast MakeText(Context context, string text, ToastLength duration)
        {
            return new Toast(text);
        }

        public void Show()
        {
            Console.WriteLine("[toast] " + text);
        }
    }
}

namespace Plugin.CurrentActivity
{
    public class CrossCurrentActivity
    {
        public static CrossCurrentActivity Current { get; } = new CrossCurrentActivity();

        public Android.App.Activity Activity { get; private set; }

        public void Init(Android.App.Activity activity, Bundle bundle)
        {
            Activity = activity;
        }
    }
}
