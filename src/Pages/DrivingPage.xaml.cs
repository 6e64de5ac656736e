/*
 * Runs a trip-recording screen. One button starts or stops a shared background location service,
 * and the label and button text follow its state. Distance updates refresh the kilometre display.
 * Only the most recently built page stays subscribed to the service's journey events, so older
 * instances stop reacting. When a journey ends, the page resets itself and pushes a summary page
 * that receives the finished journey.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MonAAC.Data;
using MonAAC.Interfaces;

namespace MonAAC.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DrivingPage : ContentPage
    {
        /// <summary>
        /// Shared location service from DependencyService; every handler below checks it for null
        /// except the event subscriptions.
        /// </summary>
        IBackgroundLocation BackgroundLocation;

        /// <summary>
        /// The page built last, the only one that handles the shared service's events.
        /// </summary>
        static DrivingPage LastPage;

        public DrivingPage()
        {
            InitializeComponent();
            BackgroundLocation = DependencyService.Get<IBackgroundLocation>();
            ButtonStartStop.Clicked += OnStartStopDrivingClicked;
            // The page built before this one is no longer shown, so it stops handling the trip.
            if (LastPage != null)
            {
                BackgroundLocation.JourneyUpdated -= LastPage.OnJourneyUpdated;
                BackgroundLocation.JourneyEnded -= LastPage.OnJourneyEnded;
            }
            LastPage = this;
            BackgroundLocation.JourneyUpdated += OnJourneyUpdated;
            BackgroundLocation.JourneyEnded += OnJourneyEnded;

            // If a trip is already recording when this page is built, the started texts are
            // restored; otherwise the texts defined in the XAML stay.
            if (BackgroundLocation != null && BackgroundLocation.IsRunning())
            {
                SetStartedUI();
            }
        }

        void SetStartedUI()
        {
            DrivingLabel.Text = "Tu es en train de conduire...";
            ButtonStartStop.Text = "Arrêter le trajet";
        }

        void SetSavingUI()
        {
            DrivingLabel.Text = "Votre trajet est en cours d'enregistrement";
            ButtonStartStop.Text = "Démarrer le trajet";
            ButtonStartStop.IsEnabled = false;
        }

        void SetBaseUI()
        {
            DrivingLabel.Text = "";
            KmsDrived.Text = String.Format("{0:0.00}", 0.0);
            ButtonStartStop.IsEnabled = true;
        }

        async void OnStartStopDrivingClicked(object sender, EventArgs e)
        {
            if (BackgroundLocation != null)
            {
                if (BackgroundLocation.IsRunning())
                {
                    BackgroundLocation.StopBackground();
                    // Stopping leaves the button disabled until JourneyEnded runs SetBaseUI, which
                    // enables it again.
                    SetSavingUI();
                }
                else
                {
                    BackgroundLocation.StartBackground();
                    SetStartedUI();
                }
            }
        }

        void OnJourneyUpdated(object sender, JourneyUpdateEventArgs args)
        {
            Journey currentJourney = args.Journey;
            // The distance is shown with two decimals, so a distance of 3.456 is displayed as
            // "3.46".
            KmsDrived.Text = String.Format("{0:0.00}", currentJourney.Distance);
        }

        void OnJourneyEnded(object sender, JourneyUpdateEventArgs args)
        {
            // Resetting first enables the start button again and zeroes the distance, so going
            // back from the summary shows a fresh screen.
            SetBaseUI();
            var journeySummary = new JourneySummary();
            Navigation.PushAsync(journeySummary);
            journeySummary.SetJourney(args.Journey);
        }
    }
}
