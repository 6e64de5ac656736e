/*
 * Drives the app end to end on AndroidDevice: each test launches MainActivity, taps the trip
 * button or feeds GPS fixes, and reads the Forms pages back. Every helper that acts then runs the
 * device's main-thread queue, since posted work such as service starts and broadcasts stays
 * pending until then. Device state is static and shared, so tests reset what they change: granted
 * permissions, the API level and, through Dispose, any trip still running.
 */
using System;
using System.Linq;

using Android;
using Android.App;
using Android.OS;

using MonAAC.Data;
using MonAAC.Droid;
using MonAAC.Interfaces;
using MonAAC.Pages;

using Stubs;

using Xamarin.Forms;
using Xunit;

namespace MonAAC.Tests
{
    /// <summary>
    /// The app's jobs, each from a launch of MainActivity on the stand-in device. One device serves
    /// all, so a trip that a test leaves running is ended after it.
    /// </summary>
    public class AppTests : IDisposable
    {
        public void Dispose()
        {
            var backgroundLocation = DependencyService.Get<IBackgroundLocation>();
            if (backgroundLocation.IsRunning())
            {
                backgroundLocation.StopBackground();
                // Runs the queue so the stop's posted work finishes before the next test launches
                // on the same device.
                AndroidDevice.RunQueue();
            }
        }

        static MainPage Launch()
        {
            AndroidDevice.Launch<MainActivity>();
            // Drains the queue so work the launch posted to the main thread has run before
            // MainPage is read.
            AndroidDevice.RunQueue();
            return (MainPage)Xamarin.Forms.Application.Current.MainPage;
        }

        static NavigationPage DrivingTab()
        {
            // Children[0] is the driving tab, while a launch itself opens Children[2].
            return (NavigationPage)Launch().Children[0];
        }

        static Button TripButton(NavigationPage tab)
        {
            return tab.RootPage.FindByName<Button>("ButtonStartStop");
        }

        static string Text(Page page, string name)
        {
            return page.FindByName<Label>(name).Text;
        }

        static string Summary(NavigationPage tab)
        {
            // Expects a summary on top of the tab's stack; button texts join in tree order, e.g.
            // "17.91km 00h00 Paris Versailles".
            var summary = (JourneySummary)tab.CurrentPage;
            return string.Join(" ", summary.Descendants().OfType<Button>().Select(b => b.Text).Where(t => t != null));
        }

        static void Tap(NavigationPage tab)
        {
            TripButton(tab).SendClicked();
            AndroidDevice.RunQueue();
        }

        static void Fix(double latitude, double longitude)
        {
            AndroidDevice.Fix(latitude, longitude);
            AndroidDevice.RunQueue();
        }

        [Fact]
        public void LaunchOpensHomeTabAndAsksLocationUntilGranted()
        {
            // With no grants the launch must ask for both location permissions in one dialog.
            AndroidDevice.Granted.Clear();
            MainPage main = Launch();

            Assert.Equal(5, main.Children.Count);
            Assert.Same(main.Children[2], main.CurrentPage);
            Assert.Contains(main.CurrentPage.Descendants().OfType<Label>(), l => l.Text == "Page d'accueil");
            Assert.Equal(Xamarin.Forms.Application.Current.Resources["MainColor"], main.BarBackgroundColor);
            Assert.Equal(new[] { Manifest.Permission.AccessCoarseLocation, Manifest.Permission.AccessFineLocation }, AndroidDevice.PermissionDialog);

            AndroidDevice.Allow();
            // Once granted, a new launch must not open the dialog again.
            Launch();
            Assert.Null(AndroidDevice.PermissionDialog);

            AndroidDevice.Granted.Clear();
            // API 22 predates runtime permissions, which began at API 23, so no dialog is expected
            // even without grants.
            Build.VERSION.SdkInt = 22;
            Launch();
            // Restored before the assertion so that a failure cannot leave later tests on API 22.
            Build.VERSION.SdkInt = 28;
            Assert.Null(AndroidDevice.PermissionDialog);
        }

        [Fact]
        public void StartingTripShowsRecordingStateAndNotification()
        {
            NavigationPage tab = DrivingTab();

            Tap(tab);

            Assert.Equal("Tu es en train de conduire...", Text(tab.RootPage, "DrivingLabel"));
            Assert.Equal("Arrêter le trajet", TripButton(tab).Text);
            Assert.Equal("Conduite / Vous êtes en train de conduire", AndroidDevice.Notification.Title + " / " + AndroidDevice.Notification.Text);
        }

        [Fact]
        public void FixesShowGrowingKilometres()
        {
            NavigationPage tab = DrivingTab();
            Tap(tab);

            Fix(48.8566, 2.3522);
            // The first fix starts the count at 0.00.
            Assert.Equal("0.00", Text(tab.RootPage, "KmsDrived"));
            Fix(48.8049, 2.1204);
            // Paris to Versailles is about 5.75 km north-south and 16.96 km east-west, which gives
            // 17.91 km.
            Assert.Equal("17.91", Text(tab.RootPage, "KmsDrived"));
        }

        [Fact]
        public void StoppingShowsSavingStateThenResetPageAndSummary()
        {
            NavigationPage tab = DrivingTab();
            Tap(tab);
            Fix(48.8566, 2.3522);
            Fix(48.8049, 2.1204);

            // Clicked without running the queue to catch the intermediate saving state and the
            // disabled button.
            TripButton(tab).SendClicked();
            Assert.Equal("Votre trajet est en cours d'enregistrement", Text(tab.RootPage, "DrivingLabel"));
            Assert.False(TripButton(tab).IsEnabled);

            AndroidDevice.RunQueue();
            Assert.True(TripButton(tab).IsEnabled);
            Assert.Equal("Démarrer le trajet", TripButton(tab).Text);
            Assert.Null(AndroidDevice.Notification);
            // Each fix sits on a geocoder town, so the ends resolve to Paris and Versailles; the
            // trip lasts under a minute, hence 00h00.
            Assert.Equal("17.91km 00h00 Paris Versailles", Summary(tab));

            // A fix after the trip has ended must not add distance to the reset page.
            Fix(45.7640, 4.8357);
            Assert.Equal("0.00", Text(tab.RootPage, "KmsDrived"));
        }

        [Fact]
        public void TripStoppedBeforeAnyFixHasNoDistanceNorTowns()
        {
            NavigationPage tab = DrivingTab();

            Tap(tab);
            Tap(tab);

            // With no fix there is no distance, and both towns fall back to Inconnue.
            Assert.Equal("0.00km 00h00 Inconnue Inconnue", Summary(tab));
        }

        [Fact]
        public void EachOfTwoTripsPushesOneSummary()
        {
            NavigationPage tab = DrivingTab();
            Tap(tab);
            Fix(48.8566, 2.3522);
            Fix(48.8049, 2.1204);
            Tap(tab);
            // The root page plus one summary.
            Assert.Equal(2, tab.Navigation.NavigationStack.Count);

            // Pops the first summary, so the second trip leaves the stack again at root plus one
            // summary, that of the fix-less trip.
            tab.SendBackButtonPressed();
            Tap(tab);
            Tap(tab);

            Assert.Equal(2, tab.Navigation.NavigationStack.Count);
            Assert.Equal("0.00km 00h00 Inconnue Inconnue", Summary(tab));
        }

        [Fact]
        public void ActivityCreatedAgainDuringTripShowsRecordingState()
        {
            // The trip started from this launch keeps running while the activity is launched
            // again.
            Tap(DrivingTab());

            NavigationPage tab = DrivingTab();

            Assert.Equal("Tu es en train de conduire...", Text(tab.RootPage, "DrivingLabel"));
            Assert.Equal("Arrêter le trajet", TripButton(tab).Text);
        }

        [Fact]
        public void SummaryShowsDistanceDurationAndTowns()
        {
            // Forms.Init is called directly so that a JourneySummary can be built without
            // launching the activity.
            Forms.Init(new Activity(), null);
            var summary = new JourneySummary();
            var start = new DateTime(2026, 12, 15, 8, 0, 0);

            // 3.5 km shows as 3.50km and 65 minutes as 01h05.
            summary.SetJourney(new Journey { Distance = 3.5, StartTime = start, EndTime = start.AddMinutes(65), StartCity = "Paris", EndCity = "Versailles" });

            Assert.Equal("3.50km", summary.FindByName<Button>("DistanceBtn").Text);
            Assert.Equal("01h05", summary.FindByName<Button>("TimeBtn").Text);
            Assert.Equal("Paris", summary.FindByName<Button>("StartCityBtn").Text);
            Assert.Equal("Versailles", summary.FindByName<Button>("EndCityBtn").Text);
        }
    }
}
