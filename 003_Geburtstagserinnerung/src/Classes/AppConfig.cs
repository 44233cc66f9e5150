using System;
using System.IO;
using System.Text.Json;

namespace Geburtstagserinnerung.Classes;

/// <summary>
/// Server-Adressen und Zugangsdaten aus AppConfig.json neben dem Programm, einmal beim ersten
/// Zugriff gelesen. Leere Werte schalten Update-Prüfung und Fehlerberichte ab.
/// </summary>
public static class AppConfig
{
    static AppConfig()
    {
        string path = Path.Combine(AppContext.BaseDirectory, "AppConfig.json");
        if (!File.Exists(path)) return;

        using JsonDocument document = JsonDocument.Parse(File.ReadAllText(path));
        JsonElement root = document.RootElement;
        ActiveUpdateUrl = Read(root, nameof(ActiveUpdateUrl));
        ErrorReportUrl = Read(root, nameof(ErrorReportUrl));
        ErrorReportAppId = Read(root, nameof(ErrorReportAppId));
        ErrorReportSecret = Read(root, nameof(ErrorReportSecret));
    }

    /// <summary>Adresse der Update-Beschreibung (JSON).</summary>
    public static string ActiveUpdateUrl { get; set; } = string.Empty;

    public static bool HasUpdateUrl => !string.IsNullOrWhiteSpace(ActiveUpdateUrl);

    public static string ErrorReportUrl { get; set; } = string.Empty;

    public static string ErrorReportAppId { get; set; } = string.Empty;

    /// <summary>Gemeinsamer Schlüssel für die HMAC-Signatur der Fehlerberichte.</summary>
    public static string ErrorReportSecret { get; set; } = string.Empty;

    private static string Read(JsonElement root, string name) =>
        root.TryGetProperty(name, out JsonElement value) ? value.GetString() ?? string.Empty : string.Empty;
}
