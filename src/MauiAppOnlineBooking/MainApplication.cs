/*
 * Android application class that hands building the app to MauiProgram.CreateMauiApp.
 */
using Android.App;
using Android.Runtime;

namespace MauiAppOnlineBooking
{
    [Application]
    public class MainApplication : MauiApplication
    {
        /// <summary>
        /// The Android runtime needs this handle constructor when it creates the application
        /// object.
        /// </summary>
        public MainApplication(IntPtr handle, JniHandleOwnership ownership)
            : base(handle, ownership)
        {
        }

        protected override MauiApp CreateMauiApp() => MauiProgram.CreateMauiApp();
    }
}
