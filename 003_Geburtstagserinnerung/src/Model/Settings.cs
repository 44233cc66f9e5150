using System;

namespace Geburtstagserinnerung.Model;

/// <summary>
/// Benutzereinstellungen, von SettingsService als JSON gespeichert.
/// </summary>
public class Settings
{
    public int DaysBeforeReminder { get; set; } = 7;

    public bool AutostartEnabled { get; set; }

    /// <summary>Ortszeit, bis zu der die Erinnerung zurückgestellt ist.</summary>
    public DateTime? SnoozeUntil { get; set; }

    public bool DontShowAgainToday { get; set; }

    public DateTime LastReminderDate { get; set; }

    public double WindowWidth { get; set; }

    public double WindowHeight { get; set; }

    public double WindowLeft { get; set; }

    public double WindowTop { get; set; }

    public int UpdateCheckIntervalDays { get; set; } = 7;

    public DateTime LastUpdateCheck { get; set; }

    public string? IgnoredUpdateVersion { get; set; }
}
