/*
 * Fills this page's buttons with a journey's distance, duration and start and end cities; call
 * SetJourney after construction so the buttons exist.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MonAAC.Data;

namespace MonAAC.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class JourneySummary : ContentPage
    {
        public JourneySummary()
        {
            InitializeComponent();
        }


        public void SetJourney(Journey journey)
        {
            TimeSpan duration = new TimeSpan(journey.EndTime.Ticks - journey.StartTime.Ticks);
            // Rounds to two decimals, so 3.456 shows as "3.46km".
            DistanceBtn.Text = string.Format("{0:0.00}", journey.Distance) + "km";
            // Gives 65 minutes as "01h05"; hh holds only the hours part, so 26 hours shows
            // "02h00".
            TimeBtn.Text = string.Format(@"{0:hh\hmm}", duration);
            StartCityBtn.Text = journey.StartCity;
            EndCityBtn.Text = journey.EndCity;
        }
    }
}
