// Stand-in for the SkiaSharp.Views.Maui.Controls package, which no registry here serves: only the
// members that the app uses. SKCanvasView paints into a real SkiaSharp surface of its size in pixels.
namespace SkiaSharp.Views.Maui
{
    public class SKPaintSurfaceEventArgs(SKSurface surface) : EventArgs
    {
        public SKSurface Surface { get; } = surface;
    }
}

namespace SkiaSharp.Views.Maui.Controls
{
    public class SKCanvasView : View
    {
        public event EventHandler<SKPaintSurfaceEventArgs>? PaintSurface;

        public SKCanvasView()
        {
            SizeChanged += (sender, e) => InvalidateSurface();
        }

        /// <summary>
        /// Paints a new surface of the view's size in pixels; a view with no size is not painted.
        /// </summary>
        public void InvalidateSurface()
        {
            var density = DeviceDisplay.MainDisplayInfo.Density;
            var info = new SKImageInfo((int)(Width * density), (int)(Height * density));
            if (info.Width <= 0 || info.Height <= 0)
                return;
            using var surface = SKSurface.Create(info);
            PaintSurface?.Invoke(this, new SKPaintSurfaceEventArgs(surface));
        }
    }
}

namespace SkiaSharp.Views.Maui.Controls.Hosting
{
    public static class AppHostingExtensions
    {
        /// <summary>
        /// The phone stand-in gives every view its own handler, so there is no platform handler to add.
        /// </summary>
        public static MauiAppBuilder UseSkiaSharp(this MauiAppBuilder builder) => builder;
    }
}
