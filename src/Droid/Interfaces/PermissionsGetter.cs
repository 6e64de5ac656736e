/*
 * Checks the fine location permission and, when it is missing, asks the current activity for both
 * coarse and fine location.
 */
using Android;
using Android.Content;
using Android.Content.PM;
using Android.Widget;

using Plugin.CurrentActivity;

using MonAAC.Interfaces;

using Xamarin.Forms;

[assembly: Dependency(typeof(MonAAC.Droid.Interfaces.PermissionsGetter))]
namespace MonAAC.Droid.Interfaces
{
    class PermissionsGetter
        : IPermissionsGetter
    {
        readonly string[] PermissionsLocation =
        {
            Manifest.Permission.AccessCoarseLocation,
            Manifest.Permission.AccessFineLocation
        };
        const int RequestLocationId = 0;

        public bool GetLocationPermission()
        {
            // API levels below 23 grant permissions at install time, so no runtime check is
            // needed.
            if ((int)Android.OS.Build.VERSION.SdkInt < 23)
            {
                return true;
            }

            if (Android.App.Application.Context.CheckSelfPermission(Android.Manifest.Permission.AccessFineLocation) != Permission.Granted)
            {
                CrossCurrentActivity.Current.Activity.RequestPermissions(PermissionsLocation, RequestLocationId);
                // The request is asynchronous, so false is returned at once, and a later call
                // reports the user's answer.
                return false;
            }

            return true;
        }
    }
}
