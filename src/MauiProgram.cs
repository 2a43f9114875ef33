/*
 * Builds the MAUI app by registering SkiaSharp, the App class, two OpenSans fonts under alias
 * names and the barcode scanner handler, then returns the finished app.
 */
using SkiaSharp.Views.Maui.Controls.Hosting;
using BarcodeScanner.Mobile;

namespace ELROTO
{
    public static class MauiProgram
    {
        public static MauiApp CreateMauiApp()
        {
            var builder = MauiApp.CreateBuilder(useDefaults: true);

            builder
                .UseSkiaSharp()
                .UseMauiApp<App>()

                .ConfigureFonts(fonts =>
                {
                    // The second argument is the alias that XAML uses to refer to each font file.
                    fonts.AddFont("OpenSans-Regular.ttf", "OpenSansRegular");
                    fonts.AddFont("OpenSans-Semibold.ttf", "OpenSansSemibold");
                })

                .ConfigureMauiHandlers(handlers =>
                {
                    // Maps the BarcodeScanner.Mobile scanner control to its native handler so
                    // pages can display it.
                    handlers.AddBarcodeScannerHandler();
                });

            return builder.Build();
        }
    }
}
