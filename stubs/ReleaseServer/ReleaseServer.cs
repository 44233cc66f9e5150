// Stand-in for the update and error-report server of the Geburtstagserinnerung program, which
// can't be had here. It serves the update description (JSON of UpdateInfo) and the installer, and
// takes signed error reports the way ErrorReportService sends them. Loopback only.
using System.Collections.Concurrent;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace ReleaseServerStub;

public sealed class ReleaseServer : IDisposable
{
    private readonly HttpListener _listener = new();
    private readonly string _version;
    private readonly string _installerPath;
    private readonly string _sha256;
    private readonly string _appId;
    private readonly string _secret;

    /// <summary>
    /// The installer's hash is taken once here, as a release server publishes it; the file's bytes
    /// are read at each download.
    /// </summary>
    public ReleaseServer(int port, string version, string installerPath, string appId, string secret)
    {
        BaseUrl = $"http://127.0.0.1:{port}/";
        _version = version;
        _installerPath = installerPath;
        _sha256 = Convert.ToHexStringLower(SHA256.HashData(File.ReadAllBytes(installerPath)));
        _appId = appId;
        _secret = secret;
        _listener.Prefixes.Add(BaseUrl);
    }

    public string BaseUrl { get; }

    public string UpdateUrl => BaseUrl + "update.json";

    public string InstallerUrl => BaseUrl + "installer.exe";

    public string ReportUrl => BaseUrl + "report";

    /// <summary>"METHOD /path status" of every request, in order.</summary>
    public ConcurrentQueue<string> RequestLog { get; } = new();

    /// <summary>Bodies of the reports whose signature was valid.</summary>
    public ConcurrentQueue<string> Reports { get; } = new();

    public void Start()
    {
        _listener.Start();
        _ = Task.Run(ServeAsync);
    }

    public void Dispose() => _listener.Close();

    private async Task ServeAsync()
    {
        while (_listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = await _listener.GetContextAsync();
            }
            catch (Exception) when (!_listener.IsListening)
            {
                return;
            }

            try
            {
                await HandleAsync(context);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex);
            }
            context.Response.Close();
        }
    }

    private async Task HandleAsync(HttpListenerContext context)
    {
        HttpListenerRequest request = context.Request;
        HttpListenerResponse response = context.Response;
        byte[] content = [];

        switch (request.HttpMethod, request.Url!.AbsolutePath)
        {
            case ("GET", "/update.json"):
                response.ContentType = "application/json";
                content = JsonSerializer.SerializeToUtf8Bytes(new { Version = _version, DownloadUrl = InstallerUrl, Sha256 = _sha256 });
                break;
            case ("GET", "/installer.exe"):
                response.ContentType = "application/octet-stream";
                content = await File.ReadAllBytesAsync(_installerPath);
                break;
            case ("POST", "/report"):
                using (StreamReader reader = new(request.InputStream, Encoding.UTF8))
                {
                    string body = await reader.ReadToEndAsync();
                    if (!IsSigned(request, body))
                    {
                        response.StatusCode = 401;
                        break;
                    }
                    Reports.Enqueue(body);
                    Console.WriteLine("Fehlerbericht: " + body);
                }
                break;
            default:
                response.StatusCode = 404;
                break;
        }

        // Logged before the answer goes out, so a client that has its answer finds its request here.
        string entry = $"{request.HttpMethod} {request.Url.AbsolutePath} {response.StatusCode}";
        RequestLog.Enqueue(entry);
        Console.WriteLine(entry);

        response.ContentLength64 = content.Length;
        await response.OutputStream.WriteAsync(content);
    }

    /// <summary>
    /// X-Signature must be the lower-hex HMAC-SHA256, keyed with the shared secret, of
    /// "timestamp.nonce.lower-hex SHA-256 of the body".
    /// </summary>
    private bool IsSigned(HttpListenerRequest request, string body)
    {
        string bodyHex = Convert.ToHexStringLower(SHA256.HashData(Encoding.UTF8.GetBytes(body)));
        string signingString = $"{request.Headers["X-Timestamp"]}.{request.Headers["X-Nonce"]}.{bodyHex}";
        string expected = Convert.ToHexStringLower(HMACSHA256.HashData(Encoding.UTF8.GetBytes(_secret), Encoding.UTF8.GetBytes(signingString)));

        return request.Headers["X-App-Id"] == _appId
            && CryptographicOperations.FixedTimeEquals(Encoding.UTF8.GetBytes(expected), Encoding.UTF8.GetBytes(request.Headers["X-Signature"] ?? ""));
    }
}
