using System;
using System.Collections.Generic;
namespace PsCustomControls;

/// <summary>
/// Keyword set read by PsDatePicker when it parses relative input. The control's Keywords property
/// picks one instance per language.
/// </summary>
public class DatePickerKeywords
{
    /// <summary>
    /// Dictionary für Schlüsselwörter, die relative Tage (wie Heute, Morgen, Gestern) repräsentieren.
    /// Die in diesem Dictionary genutzten Schlüsselwörter sind nicht case-sensitiv.
    /// </summary>
    /// <remarks>
    /// Der Schlüssel ist das textuelle Schlüsselwort, wie beispielsweise "gestern" oder "morgen",
    /// und der Wert ist ein Integer, der den Versatz in Tagen im Verhältnis zum aktuellen Datum angibt
    /// (z.B. -1 für "gestern" oder +1 für "morgen").
    /// </remarks>
    public IReadOnlyDictionary<string, int> DayOffsets { get; init; } = new Dictionary<string, int>();
    /// <summary>
    /// Enthält die von der Kalendersteuerung verwendeten Schlüsselwörter zur Repräsentation von Wochentagen.
    /// </summary>
    /// <remarks>
    /// Dieses schreibgeschützte Wörterbuch ordnet textuelle Abkürzungen von Wochentagen (etwa "so", "mo", "di")
    /// ihren entsprechenden Wochentagsenum-Werten zu, wie zum Beispiel DayOfWeek.Sunday oder DayOfWeek.Monday.
    /// Es wird verwendet, um Benutzereingaben in der entsprechenden `DayOfWeek`-Darstellung interpretieren und
    /// anwenden zu können.
    ///
    /// Die in diesem Wörterbuch genutzten Schlüsselwörter sind nicht case-sensitiv.
    /// </remarks>
    public IReadOnlyDictionary<string, DayOfWeek> Weekdays { get; init; } = new Dictionary<string, DayOfWeek>();
    /// <summary>
    /// The three unit letters follow a number, as in "3t" or "+2w". They are escaped into one regex
    /// character class, so each needs to be a distinct single letter.
    /// </summary>
    public char DayUnit { get; init; } = 't';
    public char WeekUnit { get; init; } = 'w';
    public char MonthUnit { get; init; } = 'm';

    /// <summary>
    /// Keys must be lowercase because the input is lowered before lookup and these dictionaries use
    /// the default comparer. "morgen" is found in DayOffsets before weekday prefixes are tried, so
    /// it never resolves as "mo".
    /// </summary>
    public static readonly DatePickerKeywords German = new()
    {
        // Schlüsselwörter sind nicht case-sensitiv // because they are lowered before parsing
        DayOffsets = new Dictionary<string, int>
        {
            ["heute"] = 0,
            ["h"] = 0,
            ["morgen"] = 1,
            ["übermorgen"] = 2,
            ["ü"] = 2,
            ["gestern"] = -1,
            ["g"] = -1,
            ["vorgestern"] = -2
        },
        // Schlüsselwörter sind nicht case-sensitiv
        Weekdays = new Dictionary<string, DayOfWeek>
        {
            ["so"] = DayOfWeek.Sunday,
            ["mo"] = DayOfWeek.Monday,
            ["di"] = DayOfWeek.Tuesday,
            ["mi"] = DayOfWeek.Wednesday,
            ["do"] = DayOfWeek.Thursday,
            ["fr"] = DayOfWeek.Friday,
            ["sa"] = DayOfWeek.Saturday
        },
        DayUnit = 't',
        WeekUnit = 'w',
        MonthUnit = 'm'
    };

    /// <summary>
    /// English uses 'd' for days. Weeks and months share 'w' and 'm' with German.
    /// </summary>
    public static readonly DatePickerKeywords English = new()
    {
        //Schlüsselwörter sind nicht case-sensitiv 
        DayOffsets = new Dictionary<string, int>
        {
            ["today"] = 0,
            ["tod"] = 0,
            ["tomorrow"] = 1,
            ["tom"] = 1,
            ["yesterday"] = -1,
            ["yes"] = -1
        },
        Weekdays = new Dictionary<string, DayOfWeek>
        {
            ["sun"] = DayOfWeek.Sunday,
            ["mon"] = DayOfWeek.Monday,
            ["tue"] = DayOfWeek.Tuesday,
            ["wed"] = DayOfWeek.Wednesday,
            ["thu"] = DayOfWeek.Thursday,
            ["fri"] = DayOfWeek.Friday,
            ["sat"] = DayOfWeek.Saturday
        },

        DayUnit = 'd',
        WeekUnit = 'w',
        MonthUnit = 'm'
    };

}
