using System;
using System.Globalization;

using MonAAC.Droid;

using Stubs;

using Xamarin.Forms;

namespace MonAAC.Example
{
    /// <summary>
    /// Plays the Android device and its user: launches MainActivity, then takes one command a line
    /// and, after each, runs the main thread's queued work and prints the visible page.
    /// </summary>
    static class Program
    {
        const string Usage = "commands: allow | tab N (1 to 5) | tap | fix LAT LON | back | restart";

        static void Main()
        {
            AndroidDevice.Launch<MainActivity>();
            AndroidDevice.RunQueue();
            Show();

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (Do(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)))
                {
                    AndroidDevice.RunQueue();
                    Show();
                }
                else
                {
                    Console.WriteLine(Usage);
                }
            }
        }

        static MainPage MainPage => (MainPage)Xamarin.Forms.Application.Current.MainPage;

        static Page Visible => MainPage.CurrentPage is NavigationPage tab ? tab.CurrentPage : MainPage.CurrentPage;

        /// <summary>
        /// Does the command; false when it is not known.
        /// </summary>
        static bool Do(string[] words)
        {
            switch (words.Length > 0 ? words[0] : "")
            {
                case "allow" when words.Length == 1:
                    AndroidDevice.Allow();
                    return true;
                case "tab" when words.Length == 2 && int.TryParse(words[1], out int n) && n >= 1 && n <= MainPage.Children.Count:
                    MainPage.CurrentPage = MainPage.Children[n - 1];
                    return true;
                case "tap" when words.Length == 1:
                    // The trip button, on the driving tab's first page; none while a summary covers it.
                    MainPage.CurrentPage = MainPage.Children[0];
                    Visible.FindByName<Button>("ButtonStartStop")?.SendClicked();
                    return true;
                case "fix" when words.Length == 3
                    && double.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double latitude)
                    && double.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out double longitude):
                    AndroidDevice.Fix(latitude, longitude);
                    return true;
                case "back" when words.Length == 1:
                    MainPage.SendBackButtonPressed();
                    return true;
                case "restart" when words.Length == 1:
                    AndroidDevice.Launch<MainActivity>();
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Prints the current tab, the top page of its navigation stack, and its labels and buttons.
        /// </summary>
        static void Show()
        {
            Console.WriteLine("== tab " + (MainPage.Children.IndexOf(MainPage.CurrentPage) + 1) + " (" + ((FileImageSource)MainPage.CurrentPage.IconImageSource).File + "): " + Visible.GetType().Name);
            foreach (Element element in Visible.Descendants())
            {
                if (element is Label label)
                {
                    Console.WriteLine("   " + label.Text);
                }
                else if (element is Button button)
                {
                    Console.WriteLine("   [" + button.Text + "]" + (button.IsEnabled ? "" : " (disabled)"));
                }
            }
        }
    }
}
