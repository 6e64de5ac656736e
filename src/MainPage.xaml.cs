/*
 * Builds the tabbed main page, opens it on its third tab and asks the platform-specific service
 * for location permission.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MonAAC.Interfaces;

namespace MonAAC
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : TabbedPage
    {
        public MainPage()
        {
            InitializeComponent();

            IEnumerator<Page> e = this.Children.GetEnumerator();
            // Three MoveNext calls leave the enumerator on the third child, index 2; their return
            // values are not checked.
            e.MoveNext();
            e.MoveNext();
            e.MoveNext();

            CurrentPage = e.Current;

            //Demande des permissions

            IPermissionsGetter permissionsGetter = DependencyService.Get<IPermissionsGetter>();
            permissionsGetter.GetLocationPermission();
        }
    }
}
