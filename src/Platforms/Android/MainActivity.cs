/*
 * Declares the Android launcher activity that hosts the MAUI app under the splash theme.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;

namespace ELROTO.Platforms.Android
{
    /// <summary>
    /// Listing these changes keeps Android from recreating the activity on rotation, resizing or
    /// theme switches.
    /// </summary>
    [Activity(Theme = "@style/Maui.SplashTheme", MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize | ConfigChanges.Density)]
    public class MainActivity : MauiAppCompatActivity
    {
    }
}
