/*
 * Checks a configured update feed for a newer app version, downloads the installer into the temp
 * folder, verifies its SHA-256 and can start it and then shut the app down. CheckAsync only runs
 * when an update URL exists, the check interval is positive and enough time has passed since the
 * last check. It then fetches UpdateInfo, stores the check time and hands a newer version that is
 * not ignored to StartDownloadAsync. State, progress and error are published through StateChanged.
 * LaunchAndClose acts only once a verified download has set the installer path.
 */
using Geburtstagserinnerung.Model;
using Geburtstagserinnerung.Repository;
using Geburtstagserinnerung.Services;
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace Geburtstagserinnerung.Classes;

/// <summary>
/// Moves through Checking and Downloading to Ready, or to Error on a checksum or download failure.
/// Failed checks and cancelled downloads return to Idle.
/// </summary>
public enum UpdateState
{
    Idle,
    Checking,
    Downloading,
    Ready,
    Error,
}

public class UpdateService
{
    private static readonly HttpClient _http = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
    private static readonly JsonSerializerOptions _jsonOptions = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };

    private readonly Settings _settings;
    private string? _downloadedInstallerPath;
    /// <summary>
    /// Replaced on every download start. Cancelling it ends the running download, which then
    /// returns to Idle.
    /// </summary>
    private CancellationTokenSource? _downloadCts;

    public UpdateState State { get; private set; } = UpdateState.Idle;
    public UpdateInfo? AvailableUpdate { get; private set; }
    public int DownloadProgress { get; private set; }
    public string? ErrorMessage { get; private set; }

    public event Action? StateChanged;

    public UpdateService(Settings settings)
    {
        _settings = settings;
    }

    public async Task CheckAsync()
    {
        if (!AppConfig.HasUpdateUrl) return;

        if (_settings.UpdateCheckIntervalDays <= 0)
            return;

        // Example: with an interval of 7 and a last check on the 1st at 09:00, the next check is
        // due from the 8th at 09:00.
        if (!IsCheckDue()) return;

        SetState(UpdateState.Checking);
        try
        {
            string json = await _http.GetStringAsync(AppConfig.ActiveUpdateUrl);
            var info = JsonSerializer.Deserialize<UpdateInfo>(json, _jsonOptions);

            // The time is stored before the versions are compared, so a check that finds nothing
            // still postpones the next one by a full interval. A failed fetch or parse does not
            // store it.
            _settings.LastUpdateCheck = DateTime.Now;
            SettingsService.Instance.SaveSettings();

            // Deserialize gives null for the JSON literal null. A version string that cannot be
            // parsed counts as not newer.
            if (info == null || !IsNewerVersion(info.Version))
            {
                SetState(UpdateState.Idle);
                return;
            }

            if (info.Version == _settings.IgnoredUpdateVersion)
            {
                SetState(UpdateState.Idle);
                return;
            }

            AvailableUpdate = info;
            // StartDownloadAsync handles its own download failures as Error state, so they do not
            // reach the catch below.
            await StartDownloadAsync();
        }
        catch (Exception ex)
        {
            // Failed checks are only logged and go back to Idle, with no ErrorMessage set.
            LogError(ex, "Update-Prüfung fehlgeschlagen");
            SetState(UpdateState.Idle);
        }
    }

    /// <summary>
    /// Appends a timestamped entry to errors.log in the storage folder and swallows any failure
    /// while writing it.
    /// </summary>
    private static void LogError(Exception ex, string context)
    {
        try
        {
            Directory.CreateDirectory(Storage.StoragePath);
            string logPath = Path.Combine(Storage.StoragePath, "errors.log");
            string entry = $"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] UpdateService – {context}: {ex.GetType().FullName}: {ex.Message}{Environment.NewLine}{ex.StackTrace}{Environment.NewLine}{Environment.NewLine}";
            File.AppendAllText(logPath, entry);
        }
        catch { } // Logging darf den eigentlichen Fehlerpfad nie zusätzlich stören
    }

    public async Task StartDownloadAsync()
    {
        if (AvailableUpdate == null || string.IsNullOrEmpty(AvailableUpdate.DownloadUrl)) return;

        // Cancels an earlier download before a new one starts.
        _downloadCts?.Cancel();
        _downloadCts = new CancellationTokenSource();
        SetState(UpdateState.Downloading);
        DownloadProgress = 0;
        StateChanged?.Invoke();

        try
        {
            string tempDir = Path.Combine(Path.GetTempPath(), "GeburtstagserinnerungUpdate");
            Directory.CreateDirectory(tempDir);

            string fileName = "Geburtstagserinnerung-Setup-" + AvailableUpdate.Version + ".exe";
            string destPath = Path.Combine(tempDir, fileName);

            // ResponseHeadersRead lets the body be read as a stream, chunk by chunk, so progress
            // can be reported.
            using var response = await _http.GetAsync(
                AvailableUpdate.DownloadUrl,
                HttpCompletionOption.ResponseHeadersRead,
                _downloadCts.Token
            );
            response.EnsureSuccessStatusCode();

            // Null when the server sends no Content-Length. Progress then stays at 0 until success
            // sets it to 100.
            long? total = response.Content.Headers.ContentLength;

            await using var src = await response.Content.ReadAsStreamAsync(_downloadCts.Token);
            await using var dst = File.Create(destPath);

            byte[] buf = new byte[81920];
            long downloaded = 0;
            int read;
            while ((read = await src.ReadAsync(buf, _downloadCts.Token)) > 0)
            {
                await dst.WriteAsync(buf.AsMemory(0, read), _downloadCts.Token);
                downloaded += read;
                if (total > 0)
                {
                    // Example: 40,960,000 of 81,920,000 bytes gives 50. Multiplying before
                    // dividing keeps the integer result exact.
                    DownloadProgress = (int)(downloaded * 100 / total.Value);
                    StateChanged?.Invoke();
                }
            }
            // Closed explicitly so the file is flushed and released before VerifySha256 opens it
            // for reading.
            dst.Close();

            // An empty expected hash counts as a mismatch, so that file is deleted as well.
            if (!VerifySha256(destPath, AvailableUpdate.Sha256))
            {
                File.Delete(destPath);
                ErrorMessage = "Prüfsummenfehler – Download verworfen.";
                SetState(UpdateState.Error);
                return;
            }

            // Set only after verification, and LaunchAndClose relies on it.
            _downloadedInstallerPath = destPath;
            DownloadProgress = 100;
            SetState(UpdateState.Ready);
        }
        catch (OperationCanceledException)
        {
            SetState(UpdateState.Idle);
        }
        catch (Exception ex)
        {
            ErrorMessage = ex.Message;
            SetState(UpdateState.Error);
        }
    }

    /// <summary>
    /// Does nothing unless the verified installer still exists. Otherwise it starts the installer
    /// through the shell with /SILENT and shuts down the WPF application.
    /// </summary>
    public void LaunchAndClose()
    {
        if (_downloadedInstallerPath == null || !File.Exists(_downloadedInstallerPath)) return;

        Process.Start(new ProcessStartInfo
        {
            FileName = _downloadedInstallerPath,
            Arguments = "/SILENT",
            UseShellExecute = true,
        });
        System.Windows.Application.Current.Shutdown();
    }

    /// <summary>
    /// Updates to exactly this version string are then skipped by CheckAsync. A running download
    /// of it is cancelled.
    /// </summary>
    public void IgnoreCurrentVersion()
    {
        if (AvailableUpdate == null) return;
        _downloadCts?.Cancel();
        // Only changed in memory here. It becomes persistent when the settings are saved, for
        // example by the next completed CheckAsync.
        _settings.IgnoredUpdateVersion = AvailableUpdate.Version;
        AvailableUpdate = null;
        SetState(UpdateState.Idle);
    }

    private bool IsCheckDue()
    {
        if (_settings.UpdateCheckIntervalDays <= 0) return false;
        return DateTime.Now >= _settings.LastUpdateCheck.AddDays(_settings.UpdateCheckIntervalDays);
    }

    private static bool IsNewerVersion(string remoteVersionStr)
    {
        var current = Assembly.GetExecutingAssembly().GetName().Version;
        if (current == null) return false;
        if (!Version.TryParse(remoteVersionStr, out var remote)) return false;
        return remote > current;
    }

    /// <summary>
    /// Convert.ToHexString returns uppercase hex, which is why the comparison ignores case.
    /// </summary>
    private static bool VerifySha256(string filePath, string expectedHash)
    {
        if (string.IsNullOrWhiteSpace(expectedHash)) return false; // kein Hash → nicht prüfbar
        using var sha = SHA256.Create();
        using var stream = File.OpenRead(filePath);
        byte[] hash = sha.ComputeHash(stream);
        string actual = Convert.ToHexString(hash);
        return string.Equals(actual, expectedHash, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Every state change raises StateChanged, so subscribers can read all the properties again.
    /// </summary>
    private void SetState(UpdateState state)
    {
        State = state;
        StateChanged?.Invoke();
    }
}
