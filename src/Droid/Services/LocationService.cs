/*
 * An Android started service that records a GPS journey and broadcasts it locally as JSON. A start
 * intent without the "Stop" action begins tracking once, sets the static IsStarted flag and shows
 * an ongoing foreground notification. A "Stop" intent resolves the end city, broadcasts a final
 * "Stop" journey and tears down. Each GPS fix appends coordinates, adds the distance from the
 * previous fix and broadcasts a "Simple" update, which the BackgroundLocation receiver turns into
 * journey events.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Locations;
using Android.Widget;
using Android.Content;
using Android.OS;

using Newtonsoft.Json;

using Plugin.CurrentActivity;

using MonAAC.Data;
using MonAAC.Interfaces;

[assembly: Xamarin.Forms.Dependency(typeof(MonAAC.Droid.Services.LocationService))]
namespace MonAAC.Droid.Services
{
    [Service]
    internal class LocationService
        : Service, ILocationListener
    {
        /// <summary>
        /// Static so BackgroundLocation.IsRunning can read it without a service reference; it also
        /// keeps repeated start intents from registering for GPS updates twice.
        /// </summary>
        public static bool IsStarted;

        public const int SERVICE_RUNNING_NOTIFICATION_ID = 10000;

        public const int GPS_UPDATE_TIME = 1000; // 1 seconde
        public const int GPS_MINIMUM_DISTANCE_UPDATE = 1; // minimum 1 mètre
       
        /// <summary>
        /// Running total in meters, since Location.DistanceTo returns meters; it is converted to
        /// kilometers only when a journey is sent.
        /// </summary>
        private double mDistance;
        private DateTime mStarTime;
        private Location mLastLocation;
        List<double> mLats = new List<double>();
        List<double> mLong = new List<double>();

        private LocationManager mLocationManager;

        /// <summary>
        /// "Inconnue" is the placeholder for a city not yet resolved; GetStartCity and
        /// OnLocationChanged compare against this exact string.
        /// </summary>
        private string mStartCity = "Inconnue";
        private string mEndCity = "Inconnue";

        public event EventHandler<JourneyUpdateEventArgs> JourneyUpdated;

        /// <summary>
        /// Each event starts with an empty delegate so the listener callbacks can raise it without
        /// a null check.
        /// </summary>
        public event EventHandler<LocationChangedEventArgs> LocationChanged = delegate { };
        public event EventHandler<ProviderDisabledEventArgs> ProviderDisabled = delegate { };
        public event EventHandler<ProviderEnabledEventArgs> ProvriderEnabled = delegate { };
        public event EventHandler<StatusChangedEventArgs> StatusChanged = delegate { };

        public override void OnCreate()
        {
            base.OnCreate();
        }

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            Toast.MakeText(Android.App.Application.Context, "Updating the service", ToastLength.Short).Show();
            if (intent.Action == "Stop")
            {
                Toast.MakeText(Android.App.Application.Context, "Stoping the serivce", ToastLength.Short).Show();
                StopService();
                return StartCommandResult.NotSticky;
            }
            // This tells Android not to restart the service if it is killed to reclaim resources.
            if (!IsStarted)
            {
                Toast.MakeText(Android.App.Application.Context, "Starting the service", ToastLength.Short).Show();
                // Only the first start intent sets up tracking; later ones just show the toast and
                // return.
                StartService();
            }
            return StartCommandResult.NotSticky;
        }

        public override IBinder OnBind(Intent intent)
        {
            return null;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
        }

        public void StartService()
        {
            IsStarted = true;
            mStarTime = DateTime.Now;

            mLocationManager = Android.App.Application.Context.GetSystemService("location") as LocationManager;
            StartTracking();

            // The notification's tap intent reopens the type of the activity that is current when
            // tracking starts.
            Notification notification = new Notification.Builder(this)
                .SetContentTitle("Conduite")
                .SetContentText("Vous êtes en train de conduire")
                .SetSmallIcon(2130837798)
                .SetContentIntent(PendingIntent.GetActivity(this, 0, new Intent(this, CrossCurrentActivity.Current.Activity.GetType()), 0))
                .SetOngoing(true)
                .Build();

            // Running in the foreground with this ongoing notification lets tracking continue
            // while the app is in the background.
            StartForeground(SERVICE_RUNNING_NOTIFICATION_ID, notification);
        }

        public void StopService()
        {
            // The end city is resolved before the final broadcast so the "Stop" journey carries
            // it.
            mEndCity = GetEndCity();
            
            SendJourneyUpdate("Stop");

            IsStarted = false;
            // Updates are removed before the manager is released, so no fix arrives after the
            // final journey.
            mLocationManager.RemoveUpdates(this);

            mLocationManager = null;

            StopForeground(true);
            StopSelf();
        }

        public void StartTracking()
        {
            // Asks for GPS fixes at most every GPS_UPDATE_TIME milliseconds (1000) and only after
            // a move of GPS_MINIMUM_DISTANCE_UPDATE meters (1).
            mLocationManager.RequestLocationUpdates("gps", GPS_UPDATE_TIME, GPS_MINIMUM_DISTANCE_UPDATE, this);
        }

        public void OnLocationChanged(Location location)
        {
            LocationChanged(this, new LocationChangedEventArgs(location));

            mLats.Add(location.Latitude);
            mLong.Add(location.Longitude);

            if (mLastLocation != null)
            {
                // The first fix only sets mLastLocation; from the second on, the straight-line gap
                // is added, so fixes 120 m and then 80 m apart make 200.
                mDistance += mLastLocation.DistanceTo(location);
            }

            mLastLocation = location;
            // Geocoding is retried on each fix until a lookup replaces the placeholder; a null
            // locality also ends the retries, because only the exact placeholder triggers another
            // lookup.
            if (mStartCity == "Inconnue")
            {
                mStartCity = GetStartCity();
            }

            SendJourneyUpdate("Simple");
        }

        public void OnProviderDisabled(string provider)
        {
            ProviderDisabled(this, new ProviderDisabledEventArgs(provider));
        }
        public void OnProviderEnabled(string provider)
        {
            ProvriderEnabled(this, new ProviderEnabledEventArgs(provider));
        }

        public void OnStatusChanged(string provider, Availability status, Bundle extras)
        {
            StatusChanged(this, new StatusChangedEventArgs(provider, status, extras));
        }

        private string GetStartCity()
        {
            Toast.MakeText(Android.App.Application.Context, "Getting the start city (currently " + mStartCity + ")", ToastLength.Short).Show();
            if (mStartCity != "Inconnue")
            {
                return mStartCity;
            }
            if (mLastLocation == null)
            {
                return "Inconnue";
            }

            string startCity = "Inconnue";

            try
            {
                var geocoder = new Geocoder(this);

                // Up to 10 addresses are asked for, but only the first one's locality is used; no
                // address gives null, and any exception leaves the placeholder.
                var addresses = geocoder.GetFromLocation(mLastLocation.Latitude, mLastLocation.Longitude, 10);

                var address = addresses.FirstOrDefault();

                startCity = address?.Locality;
            }
            catch (Exception) { }

            return startCity;
        }

        private string GetEndCity()
        {
            Toast.MakeText(Android.App.Application.Context, "Getting the final city", ToastLength.Short).Show();
            if (mLastLocation == null)
            {
                return "Inconnue";
            }

            string endCity = "Inconnue";

            try
            {
                var geocoder = new Geocoder(this);

                var addresses = geocoder.GetFromLocation(mLastLocation.Latitude, mLastLocation.Longitude, 10);

                var address = addresses.FirstOrDefault();

                endCity = address?.Locality;
            }
            catch (Exception) { }

            return endCity;
        }

        public void SendJourneyUpdate(string updateType)
        {
            // Distance is sent in kilometers, so 2500 m becomes 2.5; EndTime is the moment of this
            // update, so each "Simple" broadcast carries the journey so far.
            Journey journey = new Journey()
            {
                Distance = mDistance / 1000,
                Lats = mLats,
                Longs = mLong,
                StartTime = mStarTime,
                EndTime = DateTime.Now,
                StartCity = mStartCity,
                EndCity = mEndCity
            };

            Intent locationChangedIntent = new Intent("com.draneria.monaac.LocationService");

            locationChangedIntent.PutExtra("UpdateType", updateType);
            // The whole coordinate history is serialized into every broadcast, so the payload
            // grows with each fix.
            locationChangedIntent.PutExtra("Journey", JsonConvert.SerializeObject(journey));

            Android.Support.V4.Content.LocalBroadcastManager.GetInstance(this).SendBroadcast(locationChangedIntent);
        }

    }
}
