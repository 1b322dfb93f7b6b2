/*
 * Start stops any earlier share, picks a free port, and listens on every host name at that port.
 * It then builds an address from the first up, non-loopback IPv4 address and renders a QR PNG of
 * it. A background loop answers every request, whatever its path, with the whole file as an
 * attachment. Stop closes the listener, which ends the loop, and clears Url and QrPng; Dispose
 * does the same.
 */
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using QRCoder;

namespace CyreLio.Tools.Productivity.Services;

/// <summary>
/// Serves one file over HTTP on the local network until stopped, and gives its address and a QR
/// code of that address for a phone to scan.
/// </summary>
internal sealed class LocalFileShare : IDisposable
{
    private HttpListener? _listener;
    private string? _path;

    public string? Url { get; private set; }

    public byte[]? QrPng { get; private set; }

    public void Start(string path)
    {
        Stop();
        _path = path;
        // The OS assigns the port to a listener bound to port 0, which is then released for
        // HttpListener to use.
        int port = FreePort();
        _listener = new HttpListener();
        // The * host accepts requests addressed to any host name, including the LAN address put in
        // Url.
        _listener.Prefixes.Add($"http://*:{port}/");
        _listener.Start();
        // The file name is percent-escaped, e.g. "my song.mp3" becomes my%20song.mp3; the server
        // ignores the path anyway.
        Url = $"http://{LanAddress()}:{port}/{Uri.EscapeDataString(Path.GetFileName(path))}";
        using var qr = QRCodeGenerator.GenerateQrCode(Url, QRCodeGenerator.ECCLevel.M);
        // Each QR module is drawn 8 pixels wide in the PNG.
        QrPng = new PngByteQRCode(qr).GetGraphic(8);
        // Not awaited. The loop holds this listener, so after a restart an old loop watches its
        // own closed listener and exits.
        _ = ServeAsync(_listener);
    }

    public void Stop()
    {
        _listener?.Close();
        _listener = null;
        Url = null;
        QrPng = null;
    }

    public void Dispose() => Stop();

    private async Task ServeAsync(HttpListener listener)
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            // Any exception once the listener has stopped, or a listener or disposed exception
            // while running, ends the loop.
            try { context = await listener.GetContextAsync(); }
            catch (Exception) when (!listener.IsListening) { return; }
            catch (HttpListenerException) { return; }
            catch (ObjectDisposedException) { return; }

            // Disposing the response closes it, which ends each request after the copy or after a
            // failure.
            using var response = context.Response;
            try
            {
                // _path is read per request, and Start sets it before the loop begins.
                var name = Path.GetFileName(_path!);
                response.ContentType = "application/octet-stream";
                response.AddHeader("Content-Disposition", $"attachment; filename=\"{name}\"");
                await using var file = File.OpenRead(_path!);
                response.ContentLength64 = file.Length;
                // Requests are served one at a time, because the next GetContextAsync waits until
                // this copy finishes.
                await file.CopyToAsync(response.OutputStream);
            }
            catch (Exception)
            {
                // The phone may drop the connection mid-download; the share keeps serving.
            }
        }
    }

    private static int FreePort()
    {
        var socket = new TcpListener(IPAddress.Loopback, 0);
        socket.Start();
        int port = ((IPEndPoint)socket.LocalEndpoint).Port;
        socket.Stop();
        return port;
    }

    /// <summary>The first IPv4 address of an interface that is up, else loopback.</summary>
    private static string LanAddress() =>
        NetworkInterface.GetAllNetworkInterfaces()
            .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
            .SelectMany(n => n.GetIPProperties().UnicastAddresses)
            .Select(a => a.Address)
            .FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork)?.ToString() ?? "127.0.0.1";
}
