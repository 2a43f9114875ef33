/*
 * Barcode scanning page: the constructor asks for the scanner's required permissions and paints an
 * overlay marking a 200-pixel square at the view's center. On each detection, every barcode's
 * center is averaged from its four corner points, and it is kept only if it lies within 100 pixels
 * of the image center on both axes. The matches are joined into one text, shown in an alert
 * through the dispatcher when the text is not empty, after which IsScanning is set to true and the
 * overlay is repainted.
 */
using BarcodeScanner.Mobile;
using SkiaSharp;
using SkiaSharp.Views.Maui;
using SkiaSharp.Views.Maui.Controls;
using Application = Microsoft.Maui.Controls.Application;

namespace ELROTO
{
    public partial class ScanCode : ContentPage
    {
        public ScanCode()
        {
            InitializeComponent();
    
            BarcodeScanner.Mobile.Methods.AskForRequiredPermission();
            canvasView.InvalidateSurface();
        }
        void OnCanvasViewPaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            var width = canvasView.Width;
            var height = canvasView.Height;
            var surface = args.Surface;
            var canvas = surface.Canvas;
            // Width and Height are in device-independent units while the surface is in pixels, so
            // density scales them; width 400 at density 2.5 gives center x 500 and a left edge at
            // 400.
            var pixelDensity = DeviceDisplay.MainDisplayInfo.Density;
            canvas.Clear();

            // Define the center square size
            SKRect centerSquare = SKRect.Create(
                (float)(width * pixelDensity) / 2f - 100,
                (float)(height * pixelDensity) / 2f - 100,
                200,
                200);

            // Paint for drawing
            using SKPaint paint = new SKPaint
            {
                Style = SKPaintStyle.Fill,
                Color = SKColors.Blue
            };

            // Paint for filling with low opacity
            using SKPaint pRect = new SKPaint
            {
                Color = SKColors.White.WithAlpha(30)
            };
            // The translucent fill is drawn before the outline so the red border stays on top.
            canvas.DrawRect(centerSquare, pRect);

            // Set the paint to stroke mode to draw lines
            paint.Style = SKPaintStyle.Stroke;
            paint.Color = SKColors.Red;

            // Draw the rectangle
            canvas.DrawRect(centerSquare, paint);


        }

        void Camera_OnDetected(object sender, OnDetectedEventArg e)
        {
            var results = e.BarcodeResults;
            var bitmap = e.ImageData;
            // The frame bytes are decoded only to learn the image dimensions for the center test.
            using var stream = new MemoryStream(bitmap);
            using var image = Microsoft.Maui.Graphics.Platform.PlatformImage.FromStream(stream);
            var imageWidth = image.Width;
            var imageHeight = image.Height;
            var result = string.Empty;
            for (var i = 0; i < results.Count; i++)
            {
                var cornerPoints = results[i].CornerPoints;
                // Averaging the four corners gives the center; corner x values 10, 50, 50 and 10
                // give 30.
                var barcodeCenterX = (cornerPoints[0].X + cornerPoints[1].X + cornerPoints[2].X + cornerPoints[3].X) / 4;
                var barcodeCenterY = (cornerPoints[0].Y + cornerPoints[1].Y + cornerPoints[2].Y + cornerPoints[3].Y) / 4;
                var diffWidth = barcodeCenterX - imageWidth / 2;
                if (diffWidth < 0)
                {
                    diffWidth = -diffWidth;
                }
                var diffHeight = barcodeCenterY - imageHeight / 2;
                if (diffHeight < 0)
                {
                    diffHeight = -diffHeight;
                }
                // Both distances must be at most 100, so only barcodes centered in a 200 by 200
                // box around the image center are reported.
                if (diffWidth <= 100 && diffHeight <= 100)
                {
                    result += $"Typ : {results[i].BarcodeType}, Hodnota : {results[i].DisplayValue} {Environment.NewLine}";
                }
            }
            Dispatcher.Dispatch(async () => //Co se stane pri naskenování čárového kodu
            {
                // The alert is awaited, so IsScanning is set and the overlay repainted only after
                // the user dismisses it.
                if (result.Length > 0) await DisplayAlert("Result", result, "OK");
                cameraView.IsScanning = true;
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    canvasView.InvalidateSurface();
                });

            });
        }
    }
}
