namespace Geburtstagserinnerung.Services;

/// <summary>
/// Überwacht Windows-Sitzungs-Ereignisse (Sperren/Entsperren).
/// </summary>
public interface ISessionStateService
{
    /// <summary>
    /// Only raised between Start and Stop.
    /// </summary>
    event System.EventHandler? SessionUnlocked;
    void Start();
    void Stop();
}
