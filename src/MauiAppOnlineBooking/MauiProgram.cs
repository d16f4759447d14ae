/*
 * Builds the MAUI app: it registers App and the Community Toolkit, adds three Helvethaica font
 * files under aliases, and returns the built app.
 */
using CommunityToolkit.Maui;
using Microsoft.Extensions.Logging;

namespace MauiAppOnlineBooking
{
    public static class MauiProgram
    {
        public static MauiApp CreateMauiApp()
        {
            var builder = MauiApp.CreateBuilder();
            builder
                .UseMauiApp<App>()
                .UseMauiCommunityToolkit()
                .ConfigureFonts(fonts =>
                {
                    // The second argument is the alias that pages use, for example
                    // FontFamily="FontTitle".
                    fonts.AddFont("DB_HELVETHAICA_X_MED.ttf", "FontTitle");
                    fonts.AddFont("DB_HELVETHAICA_X_LI.ttf", "FontHead");
                    fonts.AddFont("DB_HELVETHAICA_X_THIN.ttf", "FontBase");
                }).UseMauiApp<App>()
                    .ConfigureMauiHandlers(handlers =>
                    {
                    });

            return builder.Build();
        }
    }
}
