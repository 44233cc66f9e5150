/*
 * Sends a crash report for an exception as a signed JSON POST to a configured endpoint and returns
 * a success flag with a German message for the user. SendReportAsync has BuildPayload collect app,
 * OS and runtime details from the assembly and the registry, and run the messages, stack traces
 * and user comment through the sanitizer. If the serialized JSON is larger than 64 KiB, the stack
 * trace is shortened, the inner stack trace and the comment are dropped, and the payload is
 * serialized again. BuildSignatureHeaders then signs the final JSON. Failures come back as a
 * message, not as an exception.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Geburtstagserinnerung.Model;
using Microsoft.Win32;

namespace Geburtstagserinnerung.Classes;

public sealed class ErrorReportService
{
    /// <summary>
    /// Shared by all instances. The 10-second timeout shows up as a TaskCanceledException, which
    /// SendReportAsync turns into the "Zeitüberschreitung" message.
    /// </summary>
    private static readonly HttpClient _httpClient = new() { Timeout = TimeSpan.FromSeconds(10) };
    private static readonly JsonSerializerOptions _jsonOptions = new() { WriteIndented = false };
    /// <summary>
    /// 65,536 bytes, compared with the UTF-8 byte count of the JSON, not with its character count.
    /// </summary>
    private const int MaxPayloadBytes = 64 * 1024;

    public async Task<(bool Success, string Message)> SendReportAsync(
        Exception exception,
        string? userComment,
        string installationId)
    {
        // Without a URL nothing is built or sent, and the caller gets false with a message.
        if (string.IsNullOrWhiteSpace(AppConfig.ErrorReportUrl))
            return (false, "Kein Berichts-Endpunkt konfiguriert.");

        try
        {
            var payload = BuildPayload(exception, userComment, installationId);
            string json = JsonSerializer.Serialize(payload, _jsonOptions);

            // Example: a 70,000-byte JSON whose stack trace has 50,000 characters is sent with the
            // first 2,000 characters plus the marker, and with no inner stack trace or comment.
            if (Encoding.UTF8.GetByteCount(json) > MaxPayloadBytes)
            {
                payload.StackTrace = payload.StackTrace.Length > 2000
                    ? payload.StackTrace[..2000] + "\n[… abgeschnitten]"
                    : payload.StackTrace;
                payload.InnerExceptionStackTrace = null;
                payload.UserComment = null;
                json = JsonSerializer.Serialize(payload, _jsonOptions);
            }

            // The signature covers exactly the string that becomes the request content, so json
            // must not change after this line.
            var (ts, nonce, sig) = BuildSignatureHeaders(json);

            using var request = new HttpRequestMessage(HttpMethod.Post, AppConfig.ErrorReportUrl);
            request.Content = new StringContent(json, Encoding.UTF8, "application/json");
            request.Headers.TryAddWithoutValidation("X-App-Id", AppConfig.ErrorReportAppId);
            request.Headers.TryAddWithoutValidation("X-Timestamp", ts);
            request.Headers.TryAddWithoutValidation("X-Nonce", nonce);
            request.Headers.TryAddWithoutValidation("X-Signature", sig);

            // ConfigureAwait(false) lets the rest of the method run off the caller's context,
            // because it only builds a tuple.
            var response = await _httpClient.SendAsync(request).ConfigureAwait(false);
            return response.IsSuccessStatusCode
                ? (true, "Fehlerbericht erfolgreich gesendet. Vielen Dank!")
                : (false, $"Fehler beim Senden (HTTP {(int)response.StatusCode}).");
        }
        catch (TaskCanceledException)
        {
            // The client timeout is caught here, before the more general handlers.
            return (false, "Zeitüberschreitung.");
        }
        catch (HttpRequestException httpEx)
        {
            return (false, "Netzwerkfehler: " + httpEx.Message);
        }
        catch (Exception ex)
        {
            // Any other exception, for example from the sanitizer or from serialization, also
            // becomes a message, so SendReportAsync never throws from inside the try.
            return (false, "Fehler: " + ex.Message);
        }
    }

    /// <summary>
    /// The version is formatted as four parts, or "?" if there is none. Each call creates a new
    /// ReportId. The inner exception fields are null when there is no inner exception. A comment
    /// that is empty or only whitespace becomes null; any other comment is trimmed and then
    /// sanitized.
    /// </summary>
    private static ErrorReportPayload BuildPayload(Exception exception, string? userComment, string installationId)
    {
        var version = Assembly.GetExecutingAssembly().GetName().Version?.ToString(4) ?? "?";
        return new ErrorReportPayload
        {
            AppName = "Geburtstagserinnerung",
            AppVersion = version,
            ErrorTimestampUtc = DateTime.UtcNow,
            OsName = GetWindowsProductName(),
            OsBuild = GetWindowsBuildString(),
            RuntimeVersion = RuntimeInformation.FrameworkDescription,
            ExceptionType = exception.GetType().FullName ?? exception.GetType().Name,
            ExceptionMessage = ErrorReportSanitizer.SanitizeAll(exception.Message),
            StackTrace = ErrorReportSanitizer.SanitizeAll(exception.StackTrace),
            InnerExceptionType = exception.InnerException?.GetType().FullName,
            InnerExceptionMessage = exception.InnerException != null
                ? ErrorReportSanitizer.SanitizeAll(exception.InnerException.Message) : null,
            InnerExceptionStackTrace = exception.InnerException?.StackTrace != null
                ? ErrorReportSanitizer.SanitizeAll(exception.InnerException.StackTrace) : null,
            UserComment = string.IsNullOrWhiteSpace(userComment)
                ? null : ErrorReportSanitizer.SanitizeUserComment(userComment.Trim()),
            InstallationId = installationId,
            ReportId = Guid.NewGuid().ToString("N"),
        };
    }

    /// <summary>
    /// Reads ProductName from the registry and falls back to OSDescription when the key or value is
    /// missing or reading throws. On build numbers of 22000 and above, "Windows 10" in the name is
    /// replaced with "Windows 11".
    /// </summary>
    private static string GetWindowsProductName()
    {
        try
        {
            using var key = Registry.LocalMachine.OpenSubKey(
                @"SOFTWARE\Microsoft\Windows NT\CurrentVersion");
            if (key == null) return RuntimeInformation.OSDescription;

            string product = key.GetValue("ProductName") as string
                             ?? RuntimeInformation.OSDescription;
            if (int.TryParse(key.GetValue("CurrentBuildNumber") as string, out int build)
                && build >= 22000)
                product = product.Replace("Windows 10", "Windows 11");
            return product;
        }
        catch
        {
            return RuntimeInformation.OSDescription;
        }
    }

    /// <summary>
    /// Example: DisplayVersion "23H2", CurrentBuildNumber "22631" and UBR 2861 give "23H2 (Build
    /// 22631.2861)". UBR is only used when it is stored as an int. Without a DisplayVersion, only
    /// the build part is returned, and that part can be empty.
    /// </summary>
    private static string GetWindowsBuildString()
    {
        try
        {
            using var key = Registry.LocalMachine.OpenSubKey(
                @"SOFTWARE\Microsoft\Windows NT\CurrentVersion");
            if (key == null) return Environment.OSVersion.Version.ToString();

            string display = key.GetValue("DisplayVersion") as string ?? "";
            string build = key.GetValue("CurrentBuildNumber") as string ?? "";
            object? ubr = key.GetValue("UBR");
            string buildFull = ubr is int u ? $"{build}.{u}" : build;

            return string.IsNullOrEmpty(display)
                ? buildFull
                : $"{display} (Build {buildFull})";
        }
        catch
        {
            return Environment.OSVersion.Version.ToString();
        }
    }

    /// <summary>
    /// The signing string is "{unix seconds}.{32-hex nonce}.{lowercase hex SHA-256 of the UTF-8
    /// body}". It is signed with HMAC-SHA256 using the configured secret and returned as lowercase
    /// hex. A receiver has to rebuild the same string from the headers and the body bytes.
    /// </summary>
    private static (string ts, string nonce, string sig) BuildSignatureHeaders(string body)
    {
        string ts = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
        string nonce = Guid.NewGuid().ToString("N");

        using var sha256 = SHA256.Create();
        string bodyHex = Convert.ToHexString(sha256.ComputeHash(Encoding.UTF8.GetBytes(body))).ToLowerInvariant();
        string signingString = $"{ts}.{nonce}.{bodyHex}";

        using var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(AppConfig.ErrorReportSecret));
        string sig = Convert.ToHexString(hmac.ComputeHash(Encoding.UTF8.GetBytes(signingString))).ToLowerInvariant();
        return (ts, nonce, sig);
    }
}
