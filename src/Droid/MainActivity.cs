using Android.App;
using Android.OS;

using Plugin.CurrentActivity;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace MonAAC.Droid
{
    [Activity(Label = "MonAAC", MainLauncher = true)]
    public class MainActivity : FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Set before the App loads: MainPage asks for the permission through the current
            // activity, and LocationService's notification opens it.
            CrossCurrentActivity.Current.Init(this, savedInstanceState);
            Forms.Init(this, savedInstanceState);
            LoadApplication(new App());
        }
    }
}
