/*
 * Checks Anniversary's date arithmetic against the current date. The cases are a date that falls
 * today, one ten days ahead, one ten days past, a 29 February birth date and an unknown year.
 * Expected values are derived from Today rather than fixed dates.
 */
using Geburtstagserinnerung.Model;
using Geburtstagserinnerung.ViewModel;

namespace Geburtstagserinnerung.Tests;

public class AnniversaryTests
{
    /// <summary>
    /// Read once when the class is first used, while Anniversary reads DateTime.Today on every
    /// call.
    /// </summary>
    private static readonly DateTime Today = DateTime.Today;

    [Fact]
    public void Today_IsDueWithZeroDaysAndTheNewAge()
    {
        Anniversary anniversary = new("Heute", Today.AddYears(-30), AnniversaryType.Birthday);

        Assert.Equal(Today, anniversary.GetNextAnniversaryDate());
        Assert.Equal(0, anniversary.DaysUntilNextAnniversary());
        // The date in this year equals today and is not later, so GetAge gives today.Year minus
        // the birth year, 30. The next date is today, so AgeAtNextAnniversary is also 30.
        Assert.Equal(30, anniversary.GetAge());
        Assert.Equal(30, anniversary.AgeAtNextAnniversary());
    }

    [Fact]
    public void Upcoming_CountsDaysAndTheAgeStillToBeReached()
    {
        Anniversary anniversary = new("Bald", Today.AddDays(10).AddYears(-30), AnniversaryType.Birthday);

        Assert.Equal(Today.AddDays(10), anniversary.GetNextAnniversaryDate());
        Assert.Equal(10, anniversary.DaysUntilNextAnniversary());
        // This year's date is 10 days ahead, later than today, so GetAge gives 30 - 1 = 29, while
        // the next date reaches 30.
        Assert.Equal(29, anniversary.GetAge());
        Assert.Equal(30, anniversary.AgeAtNextAnniversary());
    }

    [Fact]
    public void Past_MovesToNextYear()
    {
        DateTime passed = Today.AddDays(-10);
        Anniversary anniversary = new("Vorbei", passed.AddYears(-30), AnniversaryType.WeddingDay);

        DateTime expected = passed.AddYears(1);
        Assert.Equal(expected, anniversary.GetNextAnniversaryDate());
        Assert.Equal((expected - Today).Days, anniversary.DaysUntilNextAnniversary());
        // This year's date has passed, so GetAge gives 30, and the next date, a year later, gives
        // 31.
        Assert.Equal(30, anniversary.GetAge());
        Assert.Equal(31, anniversary.AgeAtNextAnniversary());
    }

    [Fact]
    public void LeapDay_FallsOnFebruary28InOtherYears()
    {
        Anniversary anniversary = new("Schalttag", new DateTime(2000, 2, 29), AnniversaryType.Birthday);

        DateTime next = anniversary.GetNextAnniversaryDate();
        Assert.Equal(2, next.Month);
        // DateInYear clamps day 29 to DaysInMonth, so in a year like 2025 the date becomes 28
        // February.
        Assert.Equal(DateTime.IsLeapYear(next.Year) ? 29 : 28, next.Day);
        Assert.InRange(next, Today, Today.AddYears(1));
    }

    [Fact]
    public void UnknownYear_HasNoAge()
    {
        // Year 1 marks the year as unknown.
        Anniversary anniversary = new("Ohne Jahr", new DateTime(1, 3, 5), AnniversaryType.NameDay);

        DateTime next = anniversary.GetNextAnniversaryDate();
        Assert.Equal((3, 5), (next.Month, next.Day));
        Assert.Equal(-1, anniversary.GetAge());
        Assert.Equal(-1, anniversary.AgeAtNextAnniversary());
        Assert.Equal("–", new AnniversaryViewModel(anniversary).AgeDisplay);
    }
}
