using System;
using System.Globalization;

namespace Geburtstagserinnerung.Model;

/// <summary>
/// Eine wählbare Zurückstell-Dauer; ToString liefert den Anzeigetext der Auswahlliste.
/// </summary>
public class SnoozeTime
{
    public TimeSpan Time { get; set; }

    public override string ToString() => Time.TotalHours switch
    {
        < 1 => $"{Time.TotalMinutes:0} Minuten",
        1 => "1 Stunde",
        _ => Time.TotalHours.ToString("0.#", CultureInfo.GetCultureInfo("de-DE")) + " Stunden"
    };
}
