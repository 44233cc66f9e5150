using Geburtstagserinnerung.Model;
using Geburtstagserinnerung.Repository;

namespace Geburtstagserinnerung.Services;

/// <summary>
/// Liest die Einstellungen beim Start aus settings.json im Datenordner (Standardwerte, wenn die
/// Datei fehlt) und schreibt dasselbe Objekt mit SaveSettings zurück.
/// </summary>
public class SettingsService : ISettingsService
{
    private const string FileName = "settings.json";

    private readonly Settings _settings;

    private SettingsService()
    {
        _settings = Storage.Load<Settings>(FileName);
    }

    public static SettingsService Instance { get; } = new();

    public Settings GetSettings() => _settings;

    public void SaveSettings() => Storage.Save(FileName, _settings);
}
