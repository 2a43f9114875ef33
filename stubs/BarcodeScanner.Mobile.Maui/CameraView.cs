// Stand-in for the BarcodeScanner.Mobile.Maui package, which no registry here serves: only the
// members that the app uses. The camera takes its frames from image files and reads every code in
// them with ZXing.Net.
using System.Buffers.Binary;
using SkiaSharp;
using ZXing;

namespace BarcodeScanner.Mobile;

public class CameraView : View
{
    public bool ReturnBarcodeImage { get; set; }
    public bool TorchOn { get; set; }
    public bool VibrationOnDetected { get; set; }
    public int ScanInterval { get; set; }
    public bool IsScanning { get; set; } = true;

    public event EventHandler<OnDetectedEventArg>? OnDetected;

    /// <summary>
    /// Takes one frame from an image file. While scanning, a frame with codes stops the scanning
    /// and reports them; a frame with none reports nothing.
    /// </summary>
    public void TakeFrame(string imageFile)
    {
        if (!IsScanning)
            return;
        using var decoded = SKBitmap.Decode(imageFile) ?? throw new IOException($"{imageFile} is no image");
        using var bitmap = decoded.Copy(SKColorType.Bgra8888);
        var pixels = bitmap.Bytes;
        var source = new RGBLuminanceSource(pixels, bitmap.Width, bitmap.Height, RGBLuminanceSource.BitmapFormat.BGRA32);
        var codes = new BarcodeReaderGeneric().DecodeMultiple(source);
        if (codes is null)
            return;
        IsScanning = false;
        var frame = new byte[8 + pixels.Length];
        BinaryPrimitives.WriteInt32BigEndian(frame, bitmap.Width);
        BinaryPrimitives.WriteInt32BigEndian(frame.AsSpan(4), bitmap.Height);
        pixels.CopyTo(frame, 8);
        OnDetected?.Invoke(this, new OnDetectedEventArg(codes.Select(code => new BarcodeResult(code)).ToList(), ReturnBarcodeImage ? frame : []));
    }
}

public class OnDetectedEventArg(List<BarcodeResult> barcodeResults, byte[] imageData) : EventArgs
{
    public List<BarcodeResult> BarcodeResults { get; } = barcodeResults;
    public byte[] ImageData { get; } = imageData;
}

public class BarcodeResult(Result code)
{
    public string BarcodeType { get; } = code.BarcodeFormat.ToString();
    public string DisplayValue { get; } = code.Text;

    /// <summary>
    /// The corners of the box around the points that ZXing found, clockwise from the top left.
    /// </summary>
    public Point[] CornerPoints { get; } =
    [
        new(code.ResultPoints.Min(p => p.X), code.ResultPoints.Min(p => p.Y)),
        new(code.ResultPoints.Max(p => p.X), code.ResultPoints.Min(p => p.Y)),
        new(code.ResultPoints.Max(p => p.X), code.ResultPoints.Max(p => p.Y)),
        new(code.ResultPoints.Min(p => p.X), code.ResultPoints.Max(p => p.Y)),
    ];
}

public static class Methods
{
    /// <summary>
    /// This machine has no camera permission to ask for.
    /// </summary>
    public static Task<bool> AskForRequiredPermission() => Task.FromResult(true);
}

public static class HandlerExtensions
{
    /// <summary>
    /// The phone stand-in gives every view its own handler, so there is no platform handler to add.
    /// </summary>
    public static IMauiHandlersCollection AddBarcodeScannerHandler(this IMauiHandlersCollection handlers) => handlers;
}
