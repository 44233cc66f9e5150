/*
 * Checks that anniversaries and settings survive a save and a fresh load, and that the view models
 * write edits back and save them. Every test shares the repository and settings singletons. The
 * constructor and Dispose reset them, so each test starts from an empty list and a seven-day
 * reminder window and leaves the same state on disk. Reloaded builds a separate instance that
 * reads only what was saved.
 */
using Geburtstagserinnerung.Model;
using Geburtstagserinnerung.Repository;
using Geburtstagserinnerung.Services;
using Geburtstagserinnerung.ViewModel;

namespace Geburtstagserinnerung.Tests;

/// <summary>
/// Repository and settings are process-wide singletons over the data folder, so every test that
/// touches them runs in this one collection.
/// </summary>
[CollectionDefinition("Storage", DisableParallelization = true)]
public class StorageCollection;

[Collection("Storage")]
public class StorageTests : IDisposable
{
    private readonly AnniversaryRepository _repository = AnniversaryRepository.Instance;
    private readonly Settings _settings = SettingsService.Instance.GetSettings();

    public StorageTests()
    {
        // The singleton keeps entries in memory between tests, so the list is emptied before each
        // test.
        this._repository.Anniversaries.Clear();
        this._settings.DaysBeforeReminder = 7;
    }

    public void Dispose()
    {
        this._repository.Anniversaries.Clear();
        // Saving the emptied list and the reset settings leaves the files on disk as each test
        // expects to find them.
        this._repository.SaveAnniversaries();
        this._settings.DaysBeforeReminder = 7;
        SettingsService.Instance.SaveSettings();
    }

    /// <summary>A second instance reads the saved file as the program does at its next start.</summary>
    private static T Reloaded<T>() => (T)Activator.CreateInstance(typeof(T), nonPublic: true)!;

    [Fact]
    public void AddedEntry_IsSavedAndReloaded()
    {
        this._repository.Anniversaries.Add(new Anniversary("Ida", new DateTime(1, 5, 17), AnniversaryType.WeddingDay) { Notes = "Rosen" });
        this._repository.SaveAnniversaries();

        Anniversary reloaded = Assert.Single(Reloaded<AnniversaryRepository>().Anniversaries);
        Assert.Equal(("Ida", new DateTime(1, 5, 17), AnniversaryType.WeddingDay, "Rosen"),
            (reloaded.Name, reloaded.Date, reloaded.Type, reloaded.Notes));
    }

    [Fact]
    public void HasCurrentAnniversaries_CountsOnlyEntriesCloserThanDaysBeforeReminder()
    {
        // The year is moved back twenty years, so the repository must go by month and day to find
        // the next occurrence.
        this._repository.Anniversaries.Add(new Anniversary("In 7 Tagen", DateTime.Today.AddDays(7).AddYears(-20), AnniversaryType.Birthday));
        // With DaysBeforeReminder at 7, an entry exactly 7 days away does not count; the bound is
        // exclusive.
        Assert.False(this._repository.HasCurrentAnniversaries());

        this._repository.Anniversaries.Add(new Anniversary("In 6 Tagen", DateTime.Today.AddDays(6).AddYears(-20), AnniversaryType.Birthday));
        Assert.True(this._repository.HasCurrentAnniversaries());
    }

    [Fact]
    public void Settings_AreSavedAndReadBack()
    {
        DateTime snoozeUntil = new(2026, 3, 1, 14, 20, 0);
        this._settings.SnoozeUntil = snoozeUntil;
        this._settings.IgnoredUpdateVersion = "2.0.0";
        SettingsService.Instance.SaveSettings();

        Settings reloaded = Reloaded<SettingsService>().GetSettings();
        Assert.Equal((snoozeUntil, "2.0.0"), (reloaded.SnoozeUntil, reloaded.IgnoredUpdateVersion));

        // These are cleared only in memory; Dispose then saves them, so later loads do not see the
        // snooze or the ignored version.
        this._settings.SnoozeUntil = null;
        this._settings.IgnoredUpdateVersion = null;
    }

    [Fact]
    public void SettingsViewModel_ClampsAndSavesDaysBeforeReminder()
    {
        SettingsViewModel viewModel = new(this._settings);

        viewModel.DaysBeforeReminder = 45;
        // The value 45 is clamped to 30, and the setter saves it, because a fresh instance reads
        // 30.
        Assert.Equal(30, Reloaded<SettingsService>().GetSettings().DaysBeforeReminder);

        // Below the range, 0 is raised to 1.
        viewModel.DaysBeforeReminder = 0;
        Assert.Equal(1, this._settings.DaysBeforeReminder);
    }

    [Fact]
    public void AnniversaryViewModel_WritesEditsBackAndSaves()
    {
        Anniversary anniversary = new("Clara", new DateTime(1990, 1, 2), AnniversaryType.Birthday);
        this._repository.Anniversaries.Add(anniversary);
        AnniversaryViewModel viewModel = new(anniversary);

        viewModel.Name = "Clara B.";
        // Day changes only the day of the month; year and month stay as they were.
        viewModel.Day = 20;

        Assert.Equal(("Clara B.", new DateTime(1990, 1, 20)), (anniversary.Name, anniversary.Date));
        Anniversary reloaded = Assert.Single(Reloaded<AnniversaryRepository>().Anniversaries);
        Assert.Equal(("Clara B.", new DateTime(1990, 1, 20)), (reloaded.Name, reloaded.Date));
    }
}
