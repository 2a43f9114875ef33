// Stand-in for the activation server, a licence server that can't be had here: it listens on the
// loopback address given on its command line (as http://127.0.0.1:PORT/) and refuses every
// activateapp.asp request, whatever it carries.
using System.Net;
using System.Text;

public static class ActivationServer
{
    public static void Main(string[] args)
    {
        Start(args[0], Console.Out);
        Console.WriteLine($"refusing activations at {args[0]}activateapp.asp");
        Thread.Sleep(Timeout.Infinite);
    }

    /// <summary>
    /// Listens on the address and writes each request it answers to the log.
    /// </summary>
    public static HttpListener Start(string address, TextWriter log)
    {
        var listener = new HttpListener();
        listener.Prefixes.Add(address);
        listener.Start();
        Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                var context = await listener.GetContextAsync();
                log.WriteLine(context.Request.Url);
                if (context.Request.Url!.AbsolutePath.EndsWith("/activateapp.asp"))
                {
                    // The body's second line is what the app shows; only "OK" there would activate.
                    context.Response.OutputStream.Write(Encoding.UTF8.GetBytes("ERR\nAktivácia zamietnutá: server je len náhrada."));
                }
                else
                {
                    context.Response.StatusCode = 404;
                }
                context.Response.Close();
            }
        });
        return listener;
    }
}
