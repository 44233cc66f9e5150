/*
 * Runs UpdateService and ErrorReportService against a ReleaseServer on a loopback port.
 * StartServer writes an installer file, picks a free port, starts the server and points the
 * AppConfig values at it. Each test must call StartServer before it builds a service. Update tests
 * check the resulting state and the downloaded file; report tests check the returned message and
 * what the server accepted.
 */
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using Geburtstagserinnerung.Classes;
using Geburtstagserinnerung.Model;
using ReleaseServerStub;

namespace Geburtstagserinnerung.Tests;

/// <summary>
/// Update check and error reports against the stand-in server in stubs/ReleaseServer. AppConfig
/// and the settings file are process-wide, hence the Storage collection.
/// </summary>
[Collection("Storage")]
public class ReleaseServerTests : IDisposable
{
    /// <summary>
    /// The same id and secret go to the server and to AppConfig, so the HMAC signatures of reports
    /// match.
    /// </summary>
    private const string AppId = "geburtstagserinnerung-test";
    private const string Secret = "gemeinsames-geheimnis";

    /// <summary>
    /// GetTempFileName creates an empty file at once. xUnit builds one instance per test, so each
    /// test has its own file, and Dispose deletes it.
    /// </summary>
    private readonly string _installerPath = Path.GetTempFileName();
    /// <summary>
    /// Null until StartServer is called; Dispose allows for that.
    /// </summary>
    private ReleaseServer? _server;

    public void Dispose()
    {
        this._server?.Dispose();
        File.Delete(this._installerPath);
    }

    private ReleaseServer StartServer(string version)
    {
        // The byte cast wraps, so the content is 0 to 255 repeated over 200,000 bytes. The server
        // hashes this content in its constructor below.
        File.WriteAllBytes(this._installerPath, Enumerable.Range(0, 200_000).Select(i => (byte)i).ToArray());
        // Port 0 lets the system choose a free port. The probe is stopped so that the server can
        // bind the same port.
        TcpListener probe = new(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();

        this._server = new ReleaseServer(port, version, this._installerPath, AppId, Secret);
        this._server.Start();
        // These setters replace any values AppConfig read from its JSON file.
        AppConfig.ActiveUpdateUrl = this._server.UpdateUrl;
        AppConfig.ErrorReportUrl = this._server.ReportUrl;
        AppConfig.ErrorReportAppId = AppId;
        AppConfig.ErrorReportSecret = Secret;
        return this._server;
    }

    /// <summary>
    /// The path where the test expects UpdateService to store the installer for a version.
    /// </summary>
    private static string InstallerDownloadPath(string version) =>
        Path.Combine(Path.GetTempPath(), "GeburtstagserinnerungUpdate", $"Geburtstagserinnerung-Setup-{version}.exe");

    [Fact]
    public async Task NewerVersion_IsDownloadedAndVerified()
    {
        this.StartServer("99.1.0");
        // A new Settings has LastUpdateCheck at DateTime.MinValue and a 7-day interval, so a check
        // is due.
        UpdateService service = new(new Settings());

        await service.CheckAsync();

        Assert.Equal(UpdateState.Ready, service.State);
        Assert.Equal(100, service.DownloadProgress);
        Assert.Equal("99.1.0", service.AvailableUpdate!.Version);
        // The stored download must be byte for byte the server's installer.
        Assert.Equal(File.ReadAllBytes(this._installerPath), File.ReadAllBytes(InstallerDownloadPath("99.1.0")));
    }

    [Fact]
    public async Task HashMismatch_EndsInErrorAndDeletesTheDownload()
    {
        this.StartServer("99.2.0");
        // The server hashed the original bytes at start but reads the file again on each download.
        // The published Sha256 therefore no longer fits the downloaded file.
        File.WriteAllText(this._installerPath, "nachträglich verändert");
        UpdateService service = new(new Settings());

        await service.CheckAsync();

        Assert.Equal(UpdateState.Error, service.State);
        // After the mismatch, the downloaded file is expected to be deleted.
        Assert.False(File.Exists(InstallerDownloadPath("99.2.0")));
    }

    [Theory]
    [InlineData("99.3.0", "99.3.0")]
    [InlineData("1.0.0.0", null)]
    public async Task IgnoredOrNotNewerVersion_StaysIdleWithoutDownload(string version, string? ignoredVersion)
    {
        ReleaseServer server = this.StartServer(version);
        UpdateService service = new(new Settings { IgnoredUpdateVersion = ignoredVersion });

        await service.CheckAsync();

        Assert.Equal(UpdateState.Idle, service.State);
        // The server logs each request before it answers, so the log is complete when CheckAsync
        // returns. Only the description was fetched.
        Assert.Equal(["GET /update.json 200"], server.RequestLog);
    }

    [Fact]
    public async Task IntervalNotPassed_MakesNoRequest()
    {
        ReleaseServer server = this.StartServer("99.4.0");
        // The last check was six days ago and the interval is seven days, so no request may be
        // made.
        UpdateService service = new(new Settings { LastUpdateCheck = DateTime.Now.AddDays(-6) });

        await service.CheckAsync();

        Assert.Equal(UpdateState.Idle, service.State);
        Assert.Empty(server.RequestLog);
    }

    [Fact]
    public async Task SignedReport_IsAcceptedWithoutUserName()
    {
        ReleaseServer server = this.StartServer("1.0.0");
        // The message contains the real user folder, so the sanitizer has something to mask.
        InvalidOperationException exception = new($@"Datei C:\Users\{Environment.UserName}\Geburtstage.json fehlt");

        (bool success, string message) = await new ErrorReportService().SendReportAsync(exception, "Beim Speichern", "installation-1");

        Assert.Equal((true, "Fehlerbericht erfolgreich gesendet. Vielen Dank!"), (success, message));
        using JsonDocument report = JsonDocument.Parse(Assert.Single(server.Reports));
        // The Users-folder pattern keeps the C:\Users\ prefix and masks only the folder name.
        Assert.Equal(@"Datei C:\Users\<Benutzer>\Geburtstage.json fehlt", report.RootElement.GetProperty("ExceptionMessage").GetString());
        Assert.Equal("installation-1", report.RootElement.GetProperty("InstallationId").GetString());
    }

    [Fact]
    public async Task Report_WithWrongSecretOrWithoutAddress_IsNotSent()
    {
        ReleaseServer server = this.StartServer("1.0.0");
        ErrorReportService service = new();

        // With the wrong secret the server computes a different HMAC and answers 401, which is
        // expected in the returned message.
        AppConfig.ErrorReportSecret = "falsch";
        Assert.Equal((false, "Fehler beim Senden (HTTP 401)."), await service.SendReportAsync(new Exception("x"), null, "id"));

        // Without a report address, the call is expected to return before any request is sent.
        AppConfig.ErrorReportUrl = "";
        Assert.Equal((false, "Kein Berichts-Endpunkt konfiguriert."), await service.SendReportAsync(new Exception("x"), null, "id"));
        // Neither call may leave a report on the server.
        Assert.Empty(server.Reports);
    }
}
