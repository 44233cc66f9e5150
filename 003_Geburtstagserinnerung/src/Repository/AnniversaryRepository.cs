using System.Collections.Generic;
using System.Linq;
using Geburtstagserinnerung.Model;
using Geburtstagserinnerung.Services;

namespace Geburtstagserinnerung.Repository;

/// <summary>
/// Hält alle Einträge. Sie werden beim ersten Zugriff aus anniversaries.json im Datenordner
/// geladen und von SaveAnniversaries dorthin geschrieben.
/// </summary>
public class AnniversaryRepository
{
    private const string FileName = "anniversaries.json";

    private AnniversaryRepository()
    {
        Anniversaries = Storage.Load<List<Anniversary>>(FileName);
    }

    public static AnniversaryRepository Instance { get; } = new();

    public List<Anniversary> Anniversaries { get; }

    public void SaveAnniversaries() => Storage.Save(FileName, Anniversaries);

    /// <summary>
    /// True, wenn ein Eintrag in weniger als DaysBeforeReminder Tagen ansteht.
    /// </summary>
    public bool HasCurrentAnniversaries()
    {
        int daysBeforeReminder = SettingsService.Instance.GetSettings().DaysBeforeReminder;
        return Anniversaries.Any(a => a.DaysUntilNextAnniversary() < daysBeforeReminder);
    }
}
