/*
 * Android launcher activity that starts the MAUI app under the splash theme.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Microsoft.Maui;

namespace ELROTO
{
    /// <summary>
    /// The listed configuration changes, such as rotation or a theme switch, are handled in place
    /// instead of recreating the activity.
    /// </summary>
    [Activity(Theme = "@style/Maui.SplashTheme", MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize | ConfigChanges.Density)]
    public class MainActivity : MauiAppCompatActivity
    {
    }
}
