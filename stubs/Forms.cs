// Stand-in for Xamarin.Forms.Platform.Android, which is not served here: Forms.Init gives Forms a
// platform that runs on the stand-in device's main thread.
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

using Android.Content;
using Android.OS;

using Stubs;

using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static void Init(Context activity, Bundle bundle)
        {
            Device.PlatformServices = new AndroidPlatformServices();
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
        }

        class SystemResourcesProvider : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources()
            {
                return new ResourceDictionary();
            }
        }

        /// <summary>
        /// The members that the app's pages use; the others throw.
        /// </summary>
        class AndroidPlatformServices : IPlatformServices
        {
            public bool IsInvokeRequired => false;

            public string RuntimePlatform => Device.Android;

            public void BeginInvokeOnMainThread(Action action)
            {
                AndroidDevice.Post(action);
            }

            /// <summary>
            /// Fixed to Light here; Android reports the device's current theme.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public Assembly[] GetAssemblies()
            {
                return AppDomain.CurrentDomain.GetAssemblies();
            }

            // The device's default text size.
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                // Every named size gives 14 here, where Android returns a different size for each
                // NamedSize.
                return 14;
            }

            public Ticker CreateTicker() => throw new NotSupportedException();
            public string GetHash(string input) => throw new NotSupportedException();
            public string GetMD5Hash(string input) => throw new NotSupportedException();
            public Color GetNamedColor(string name) => throw new NotSupportedException();
            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();
            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
            public void OpenUriAction(Uri uri) => throw new NotSupportedException();
            public void StartTimer(TimeSpan interval, Func<bool> callback) => throw new NotSupportedException();
            public void QuitApplication() => throw new NotSupportedException();
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => throw new NotSupportedException();
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        protected void LoadApplication(Application application)
        {
            // Only sets Application.Current here; the real activity also renders the application's
            // MainPage on screen.
            Application.Current = application;
        }
    }
}
