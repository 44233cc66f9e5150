using Geburtstagserinnerung.Model;

namespace Geburtstagserinnerung.Services;

/// <summary>
/// Klare Datenzugriffsschicht für Einstellungen.
/// </summary>
public interface ISettingsService
{
    /// <summary>
    /// The settings object returned here is the one SaveSettings writes.
    /// </summary>
    Settings GetSettings();
    void SaveSettings();
}
