using System.Net;
using System.Net.Sockets;
using SkiaSharp;
using Xunit;
using ZXing;
using ZXing.QrCode;

// The app keeps its state in MAUI's statics (current application, dispatcher, storage), so one
// phone runs at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class PhoneTests
{
    readonly StringWriter screen = new();
    readonly Phone phone;

    public PhoneTests() => phone = new Phone(screen);

    /// <summary>
    /// Runs the commands and returns what the phone showed for the last one.
    /// </summary>
    string Do(params string[] commands)
    {
        var shown = 0;
        foreach (var command in commands)
        {
            // Taken before each command, so after the loop it is the screen's length before the
            // last one: if 100 characters were shown before it, the result starts at index 100.
            shown = screen.ToString().Length;
            phone.Command(command);
        }
        return screen.ToString()[shown..];
    }

    [Fact]
    public void MainPageMenuOpensEachPageAndBack()
    {
        phone.Show();
        Assert.Equal("== Aplikácia DORVINIX ELTATOR ==\n[menu] Aktivacia\n[menu] Scan\n[image] File: eltator.jpg\n", screen.ToString());
        Assert.StartsWith("== Aktivacia ==\n[label] Nie je aktivované\n[entry userNameEnt] \n[entry pwdEnt] \n[button] Aktivacia", Do("tap Aktivacia"));
        Assert.StartsWith("== Aplikácia DORVINIX ELTATOR ==", Do("back"));
        Assert.StartsWith("== Scan ==", Do("tap Scan"));
        Assert.StartsWith("== Aplikácia DORVINIX ELTATOR ==", Do("back"));
    }

    [Fact]
    public void ActivationShowsTheServersRefusal()
    {
        var requests = new StringWriter();
        // FreePort had the port picked by the OS and then let go of it, so nothing listens there
        // until the server starts.
        var address = $"http://127.0.0.1:{FreePort()}/";
        using var server = ActivationServer.Start(address, requests);
        // The variable is set for the whole process and stays after the test, so each activation
        // test sets it itself.
        Environment.SetEnvironmentVariable("ACTIVATION_URL", address + "activateapp.asp");
        var page = Do("tap Aktivacia", "type userNameEnt jan", "type pwdEnt tajne", "tap Aktivacia");
        Assert.Contains("[label] Nie je aktivované\n", page);
        Assert.EndsWith("[label] Aktivácia zamietnutá: server je len náhrada.\n", page);
        // The server logs each request's Url, so this one line shows that exactly one request was
        // sent, with the typed name and password in its query.
        Assert.Equal($"{address}activateapp.asp?typ=0&param1=jan&param2=tajne\n", requests.ToString());
        Assert.Contains("Nie je aktivované", Do("back", "tap Aktivacia"));
    }

    [Fact]
    public void ActivationWithoutNameOrPasswordSendsNothing()
    {
        Environment.SetEnvironmentVariable("ACTIVATION_URL", $"http://127.0.0.1:{FreePort()}/activateapp.asp");
        Assert.EndsWith("[label] Zadajte užívateľa.\n", Do("tap Aktivacia", "type pwdEnt tajne", "tap Aktivacia"));
        // A "type" command with no text sets the entry to the empty string.
        Assert.EndsWith("[label] Zadajte užívateľa.\n", Do("type userNameEnt", "tap Aktivacia"));
        Assert.EndsWith("[label] Zadajte heslo.\n", Do("type userNameEnt jan", "type pwdEnt", "tap Aktivacia"));
    }

    [Fact]
    public void ActivationWithNoServerShowsTheError()
    {
        Environment.SetEnvironmentVariable("ACTIVATION_URL", $"http://127.0.0.1:{FreePort()}/activateapp.asp");
        var page = Do("tap Aktivacia", "type userNameEnt jan", "type pwdEnt tajne", "tap Aktivacia");
        Assert.Contains("[label] Nie je aktivované\n", page);
        Assert.Contains("[label] Chyba pri komunikacii Connection refused", page);
    }

    [Fact]
    public void ScanAlertsOnlyTheCodeAtTheCentreAndResumes()
    {
        // The frame's centre is (320, 240), which lies inside CENTRE's box of 260..380 by 180..300
        // and outside LEFT's 10..130 and ABOVE's 0..120 in height.
        var frame = Frame(("CENTRE", 260, 180), ("LEFT", 10, 180), ("ABOVE", 260, 0));
        Do("tap Scan");
        Assert.Contains("[alert] Result: Typ : QR_CODE, Hodnota : CENTRE \n [OK]\n== Scan ==", Do("frame " + frame));
        // TakeFrame does nothing while IsScanning is false, so a second alert shows that scanning
        // was turned back on.
        Assert.Contains("Hodnota : CENTRE", Do("frame " + frame));
    }

    [Fact]
    public void ScanWithNoCodeAtTheCentreAlertsNothingAndResumes()
    {
        Do("tap Scan");
        // CORNER covers 500..620 by 340..460, which misses the centre (320, 240).
        Assert.DoesNotContain("[alert]", Do("frame " + Frame(("CORNER", 500, 340))));
        Assert.Contains("Hodnota : CENTRE", Do("frame " + Frame(("CENTRE", 260, 180))));
    }

    [Fact]
    public void CanvasPaintsTheSquareAroundTheCentre()
    {
        var file = Path.GetTempFileName();
        Do("tap Scan", "canvas " + file);
        using var canvas = SKBitmap.Decode(file);
        // 360 by 640 screen units at density 2; the square's edges sit 100 pixels from the centre
        // (360, 640), and the inside is red at alpha 30.
        Assert.Equal((720, 1280), (canvas.Width, canvas.Height));
        Assert.Equal(SKColors.Red, canvas.GetPixel(260, 640));
        Assert.Equal(SKColors.Red, canvas.GetPixel(360, 740));
        Assert.Equal(30, canvas.GetPixel(360, 640).Alpha);
        Assert.Equal(SKColors.Empty, canvas.GetPixel(250, 640));
    }

    static int FreePort()
    {
        // Port 0 asks the OS for any free port.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    /// <summary>
    /// A 640 by 480 camera frame with a 120 pixel QR code of each text at its top left corner.
    /// </summary>
    static string Frame(params (string Text, int X, int Y)[] codes)
    {
        using var bitmap = new SKBitmap(640, 480);
        // Dark modules on a white background, as ZXing expects of a printed code.
        bitmap.Erase(SKColors.White);
        foreach (var code in codes)
        {
            var matrix = new QRCodeWriter().encode(code.Text, BarcodeFormat.QR_CODE, 120, 120);
            for (var x = 0; x < matrix.Width; x++)
                for (var y = 0; y < matrix.Height; y++)
                    if (matrix[x, y])
                        bitmap.SetPixel(code.X + x, code.Y + y, SKColors.Black);
        }
        var file = Path.GetTempFileName();
        File.WriteAllBytes(file, bitmap.Encode(SKEncodedImageFormat.Png, 100).ToArray());
        return file;
    }
}
