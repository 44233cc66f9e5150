/*
 * Holds the editable fields of an anniversary for the create or edit dialog, kept apart from the
 * stored Anniversary until ApplyTo or CreateAnniversary copies them out. The date is edited
 * through Day, Month, Year and YearUnknown, which rebuild Date and announce the derived parts. A
 * stored year of DateTime.MinValue.Year (year 1) marks the year as unknown. Meanwhile _displayYear
 * keeps the year shown in the Year field, so clearing YearUnknown brings that year back.
 */
using Geburtstagserinnerung.Model;
using System;
using System.Collections.ObjectModel;


namespace Geburtstagserinnerung.ViewModel;

public class AnniversaryEditViewModel : ViewModelBase
{
    private string _name = "";
    private string _notes = "";
    private DateTime _date;

    // Im Bearbeitungs-Modus das ursprüngliche Datum (wenn vorhanden)
    // im Auge behalten, um die Jahres-Flag korrekt weiterzugeben.
    private int _displayYear;
    private AnniversaryType _type;

    public AnniversaryEditViewModel()
    {
        _date = DateTime.Today;
        _displayYear = DateTime.Today.Year;
        _name = "Neuer Eintrag";
        _type = AnniversaryType.Birthday;
        AnniversaryTypes = EnumItemFactory.Create<AnniversaryType>();
        Title = "Neuer Eintrag";

    }

    /// <summary>
    /// An unknown year shows today's year in the Year field, while _date keeps year 1 so
    /// YearUnknown stays true.
    /// </summary>
    private AnniversaryEditViewModel(Anniversary source)
    {
        _displayYear = source.Date.Year == DateTime.MinValue.Year ? DateTime.Today.Year : source.Date.Year;
        _date = source.Date;
        _name = source.Name;
        _notes = source.Notes;
        _type = source.Type;
        AnniversaryTypes = EnumItemFactory.Create<AnniversaryType>();
        Title = "Eintrag bearbeiten";
    }

    public static AnniversaryEditViewModel FromAnniversary(Anniversary source) =>
        new(source);

    public string Title { get; }

    /// <summary>Name des Eintrags.</summary>
    public string Name
    {
        get => _name;
        set => SetProperty(ref _name, value);
    }

    /// <summary>Hinweise / Notizen.</summary>
    public string Notes
    {
        get => _notes;
        set => SetProperty(ref _notes, value);
    }

    /// <summary>Art des Eintrags.</summary>
    public AnniversaryType Type
    {
        get => _type;
        set => SetProperty(ref _type, value);
    }

    /// <summary>Liste der möglichen Typen für die ComboBox.</summary>
    public ObservableCollection<EnumItem<AnniversaryType>> AnniversaryTypes { get; }

    /// <summary>Datum (wird in Datumswerte je Spalte projiziert).</summary>
    public DateTime Date
    {
        get => _date;
        set
        {
            // Day, Month and YearUnknown are read from _date, so their bindings must be told to
            // refresh whenever Date is set.
            SetProperty(ref _date, value);
            OnPropertyChanged(nameof(Day));
            OnPropertyChanged(nameof(Month));
            OnPropertyChanged(nameof(YearUnknown));
        }
    }

    public int Day
    {
        get => _date.Day;
        set
        {
            if (value == _date.Day) return;
            // The day is clamped to the month's length in the year actually stored: entering 31 in
            // April gives 30, and 29 in February with year 1 (not a leap year) gives 28.
            int year = YearUnknown ? DateTime.MinValue.Year : _displayYear;
            int clamped = Math.Clamp(value, 1, DateTime.DaysInMonth(year, _date.Month));
            Date = new DateTime(year, _date.Month, clamped);
        }
    }

    public int Month
    {
        get => _date.Month;
        set
        {
            if (value == _date.Month) return;
            int year = YearUnknown ? DateTime.MinValue.Year : _displayYear;
            // Changing the month keeps the day where it can: 31 January switched to February in
            // 2024 becomes 29 February.
            int day = Math.Clamp(_date.Day, 1, DateTime.DaysInMonth(year, value));
            Date = new DateTime(year, value, day);
            OnPropertyChanged(nameof(Day));
        }
    }

    public int Year
    {
        get => _displayYear;
        set
        {
            if (_displayYear == value) return;
            _displayYear = value;
            OnPropertyChanged(nameof(Year));

            // With the year unknown, only the displayed year changes, and the stored date stays in
            // year 1 until YearUnknown is cleared.
            if (YearUnknown) return;
            int day = Math.Clamp(_date.Day, 1,
                DateTime.DaysInMonth(value, _date.Month));
            Date = new DateTime(value, _date.Month, day);
            OnPropertyChanged(nameof(Day));
        }
    }

    /// <summary>
    /// Gibt an, ob das Datum im Archiv als „Jahr unbekannt"
    /// (<see cref="DateTime.MinValue"/>) gespeichert wird.
    /// </summary>
    public bool YearUnknown
    {
        get => _date.Year == DateTime.MinValue.Year;
        set
        {
            if (value == YearUnknown) return;
            int m = _date.Month;
            if (value)
            {
                // The real year is kept so that unticking restores it; 29 February becomes 28
                // February because year 1 is not a leap year.
                _displayYear = _date.Year;
                int d = Math.Clamp(_date.Day, 1, DateTime.DaysInMonth(DateTime.MinValue.Year, m));
                Date = new DateTime(DateTime.MinValue.Year, m, d);
            }
            else
            {
                // Returns to _displayYear and re-clamps the day for that year.
                int d = Math.Clamp(_date.Day, 1, DateTime.DaysInMonth(_displayYear, m));
                Date = new DateTime(_displayYear, m, d);
            }
            OnPropertyChanged(nameof(YearUnknown));
            OnPropertyChanged(nameof(Year));
            OnPropertyChanged(nameof(Day));
        }
    }

    /// <summary>Schreibt die eingegebenen Werte in einen bestehenden Eintrag.</summary>
    public void ApplyTo(Anniversary target)
    {
        target.Name = _name;
        target.Date = _date;
        target.Notes = _notes;
        target.Type = _type;
    }

    /// <summary>Erzeugt einen neuen Eintrag aus den bearbeiteten Werten.</summary>
    public Anniversary CreateAnniversary() =>
        new(_name, _date, _type) { Notes = _notes };
}
