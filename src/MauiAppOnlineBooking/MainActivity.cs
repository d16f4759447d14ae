/*
 * Android entry activity: it launches first, shows the splash theme, handles the listed
 * configuration changes itself instead of being recreated, and forces light mode.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;

namespace MauiAppOnlineBooking
{
    [Activity(Theme = "@style/Maui.SplashTheme", MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize | ConfigChanges.Density)]
    public class MainActivity : MauiAppCompatActivity
    {
        protected override void OnCreate(Bundle? savedInstanceState)
        {
            // Set before base.OnCreate so that light mode is already in effect when the first page
            // is built.
            AndroidX.AppCompat.App.AppCompatDelegate.DefaultNightMode = AndroidX.AppCompat.App.AppCompatDelegate.ModeNightNo;

            base.OnCreate(savedInstanceState);
        }
    }
}
