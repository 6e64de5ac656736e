using System;

using Android.App;

using MonAAC.Data;
using MonAAC.Pages;

using Xamarin.Forms;
using Xunit;

namespace MonAAC.Tests
{
    public class AppTests
    {
        [Fact]
        public void SummaryShowsDistanceDurationAndTowns()
        {
            Forms.Init(new Activity(), null);
            var summary = new JourneySummary();
            var start = new DateTime(2026, 12, 15, 8, 0, 0);

            summary.SetJourney(new Journey { Distance = 3.5, StartTime = start, EndTime = start.AddMinutes(65), StartCity = "Paris", EndCity = "Versailles" });

            Assert.Equal("3.50km", summary.FindByName<Button>("DistanceBtn").Text);
            Assert.Equal("01h05", summary.FindByName<Button>("TimeBtn").Text);
            Assert.Equal("Paris", summary.FindByName<Button>("StartCityBtn").Text);
            Assert.Equal("Versailles", summary.FindByName<Button>("EndCityBtn").Text);
        }
    }
}
