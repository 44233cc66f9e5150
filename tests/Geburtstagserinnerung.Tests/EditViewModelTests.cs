/*
 * Checks the edit view model as the tests expect it to behave. The day is clamped when the month
 * changes, and the entered year survives while the year is marked unknown. An existing Anniversary
 * changes only through ApplyTo.
 */
using Geburtstagserinnerung.Model;
using Geburtstagserinnerung.ViewModel;

namespace Geburtstagserinnerung.Tests;

public class EditViewModelTests
{
    [Fact]
    public void NewEntry_ClampsTheDayAndKeepsTheYearAcrossYearUnknown()
    {
        AnniversaryEditViewModel edit = new() { Name = "Anna", Type = AnniversaryType.Anniversary };
        edit.Year = 2023;
        edit.Month = 3;
        edit.Day = 31;
        // 31 March becomes February of 2023, which is not a leap year, so the day is expected to
        // drop to 28.
        edit.Month = 2;
        Assert.Equal(28, edit.Day);

        // While the year is marked unknown, Date carries year 1 but Year still holds 2023.
        edit.YearUnknown = true;
        Assert.Equal(DateTime.MinValue.Year, edit.Date.Year);
        Assert.Equal(2023, edit.Year);

        edit.YearUnknown = false;
        Anniversary created = edit.CreateAnniversary();
        Assert.Equal(("Anna", new DateTime(2023, 2, 28), AnniversaryType.Anniversary), (created.Name, created.Date, created.Type));
    }

    [Fact]
    public void ExistingEntry_ChangesOnlyOnApplyTo()
    {
        Anniversary existing = new("Bert", new DateTime(1, 7, 4), AnniversaryType.NameDay);
        AnniversaryEditViewModel edit = AnniversaryEditViewModel.FromAnniversary(existing);
        Assert.True(edit.YearUnknown);
        // With an unknown year, Year is expected to show the current year.
        Assert.Equal(DateTime.Today.Year, edit.Year);

        edit.YearUnknown = false;
        edit.Year = 1990;
        edit.Notes = "Notiz";
        // Edits are not yet visible on the original entry.
        Assert.Equal(new DateTime(1, 7, 4), existing.Date);

        edit.ApplyTo(existing);
        Assert.Equal((new DateTime(1990, 7, 4), "Notiz"), (existing.Date, existing.Notes));
    }
}
