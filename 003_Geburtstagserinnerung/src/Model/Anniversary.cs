using System;

namespace Geburtstagserinnerung.Model;

/// <summary>
/// Ein Eintrag der Geburtstagsliste. Jahr 1 (DateTime.MinValue.Year) in Date bedeutet
/// "Jahr unbekannt".
/// </summary>
public class Anniversary
{
    public Anniversary(string name, DateTime date, AnniversaryType type)
    {
        Name = name;
        Date = date;
        Type = type;
    }

    public string Name { get; set; }

    public DateTime Date { get; set; }

    public string Notes { get; set; } = string.Empty;

    public AnniversaryType Type { get; set; }

    private bool YearUnknown => Date.Year == DateTime.MinValue.Year;

    /// <summary>
    /// Nächster Termin ab heute (heute eingeschlossen). Der 29. Februar fällt in Jahren ohne
    /// Schalttag auf den 28. Februar.
    /// </summary>
    public DateTime GetNextAnniversaryDate()
    {
        DateTime today = DateTime.Today;
        DateTime next = DateInYear(today.Year);
        return next < today ? DateInYear(today.Year + 1) : next;
    }

    /// <summary>Tage von heute bis zum nächsten Termin (0 = heute).</summary>
    public int DaysUntilNextAnniversary() => (GetNextAnniversaryDate() - DateTime.Today).Days;

    /// <summary>Vollendete Jahre bis heute, -1 bei unbekanntem Jahr.</summary>
    public int GetAge()
    {
        if (YearUnknown) return -1;
        DateTime today = DateTime.Today;
        return DateInYear(today.Year) > today ? today.Year - Date.Year - 1 : today.Year - Date.Year;
    }

    /// <summary>Jahre, die am nächsten Termin erreicht werden, -1 bei unbekanntem Jahr.</summary>
    public int AgeAtNextAnniversary() => YearUnknown ? -1 : GetNextAnniversaryDate().Year - Date.Year;

    private DateTime DateInYear(int year) =>
        new(year, Date.Month, Math.Min(Date.Day, DateTime.DaysInMonth(year, Date.Month)));
}
