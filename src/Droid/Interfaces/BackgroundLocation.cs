/*
 * Starts and stops the location-tracking service on Android and turns its local broadcasts into
 * journey events for shared code. StartBackground builds a fresh receiver, hooks its two events to
 * forwarding handlers, starts the service and registers the receiver for the service's broadcast
 * action. The service serializes each journey to JSON, and the nested receiver deserializes it and
 * picks JourneyUpdated or JourneyEnded from the "UpdateType" extra. Running state is read from the
 * service's static flag, so it reflects the service rather than this object.
 */
using System;

using Android.App;
using Android.Content;
using Android.Widget;

using Newtonsoft.Json;

using MonAAC.Interfaces;
using MonAAC.Data;
using MonAAC.Droid.Services;


[assembly: Xamarin.Forms.Dependency(typeof(MonAAC.Droid.Interfaces.BackgroundLocation))]
namespace MonAAC.Droid.Interfaces
{
    class BackgroundLocation
        : IBackgroundLocation
    {
        public event EventHandler<JourneyUpdateEventArgs> JourneyUpdated;
        public event EventHandler<JourneyUpdateEventArgs> JourneyEnded;

        /// <summary>
        /// Receiver for the current trip, kept so the next StartBackground can unregister it before
        /// replacing it.
        /// </summary>
        private LocationBroadcastReveiver mLocationBroadcastReveiver;

        public void StartBackground()
        {
            // The earlier trip's receiver is unregistered first, so each broadcast is raised once.
            if (mLocationBroadcastReveiver != null)
            {
                Android.Support.V4.Content.LocalBroadcastManager.GetInstance(Android.App.Application.Context).UnregisterReceiver(mLocationBroadcastReveiver);
            }
            mLocationBroadcastReveiver = new LocationBroadcastReveiver();
            mLocationBroadcastReveiver.JourneyUpdatedFromBroadcast += OnJourneyUpdatedFromBroadcast;
            mLocationBroadcastReveiver.JourneyEndedFromBroadcast += OnJourneyEndedFromBroadcast;

            Intent locationIntent = new Intent(Android.App.Application.Context, typeof(LocationService));
            Android.App.Application.Context.StartService(locationIntent);

            IntentFilter filter = new IntentFilter("com.draneria.monaac.LocationService");
            Android.Support.V4.Content.LocalBroadcastManager.GetInstance(Android.App.Application.Context).RegisterReceiver(mLocationBroadcastReveiver, filter);
            Toast.MakeText(Android.App.Application.Context, "Starting from dependency", ToastLength.Short).Show();
        }

        public void StopBackground()
        {
            Toast.MakeText(Android.App.Application.Context, "Stop from dependency", ToastLength.Short).Show();
            
            Intent locationIntent = new Intent(Android.App.Application.Context, typeof(LocationService));
            // Stopping goes through a start intent with the "Stop" action instead of stopping the
            // service directly, so the service runs its own teardown, which broadcasts the final
            // journey before it stops.
            locationIntent.SetAction("Stop");
            Android.App.Application.Context.StartService(locationIntent);
        }

        public bool IsRunning()
        {
            // Static flag set in LocationService.StartService and cleared in its StopService.
            return LocationService.IsStarted;
        }

        private void OnJourneyUpdatedFromBroadcast(object sender, JourneyUpdateEventArgs args)
        {
            // Re-raised with this object as sender, so subscribers never see the receiver.
            JourneyUpdated?.Invoke(this, args);
        }

        private void OnJourneyEndedFromBroadcast(object sender, JourneyUpdateEventArgs args)
        {
            JourneyEnded?.Invoke(this, args);
        }

        [BroadcastReceiver(Enabled = true, Exported = false)]
        [IntentFilter(new[] { "com.draneria.monaac.LocationService" })]
        private class LocationBroadcastReveiver
            : BroadcastReceiver
        {
            public event EventHandler<JourneyUpdateEventArgs> JourneyUpdatedFromBroadcast;
            public event EventHandler<JourneyUpdateEventArgs> JourneyEndedFromBroadcast;

            public override void OnReceive(Context context, Intent intent)
            {
                // Any other or missing "UpdateType" value is ignored, and no event fires.
                if (intent.GetStringExtra("UpdateType") == "Simple")
                {
                    // The extra holds the journey as JSON written by
                    // LocationService.SendJourneyUpdate, so each broadcast gives subscribers a
                    // fresh Journey object.
                    JourneyUpdateEventArgs args = new JourneyUpdateEventArgs()
                    {
                        Journey = JsonConvert.DeserializeObject<Journey>(intent.GetStringExtra("Journey"))
                    };
                    JourneyUpdatedFromBroadcast?.Invoke(this, args);
                }
                else if (intent.GetStringExtra("UpdateType") == "Stop")
                {
                    JourneyUpdateEventArgs args = new JourneyUpdateEventArgs()
                    {
                        Journey = JsonConvert.DeserializeObject<Journey>(intent.GetStringExtra("Journey"))
                    };
                    JourneyEndedFromBroadcast?.Invoke(this, args);
                }
            }
        }
    }
}
