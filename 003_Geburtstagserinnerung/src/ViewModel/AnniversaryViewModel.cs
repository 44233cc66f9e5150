/*
 * Wraps one stored Anniversary for the list, mirroring its fields and exposing values computed
 * from it, such as age, days until the next date and a warning colour. Each change of Name, Date,
 * Type or Notes is copied back to the source object and saved through the callback, which defaults
 * to the repository's SaveAnniversaries. Refresh reloads the fields from the source with that
 * write-back suppressed. Day, Month, Year and YearUnknown edit the date with the same convention
 * as the edit dialog: year 1 means the year is unknown.
 */
using Geburtstagserinnerung.Model;
using Geburtstagserinnerung.Repository;
using Geburtstagserinnerung.Services;
using System;
using System.ComponentModel;
using System.Windows.Media;

namespace Geburtstagserinnerung.ViewModel;

public class AnniversaryViewModel : ViewModelBase
{
    private DateTime _date;
    private int _displayYear;
    private AnniversaryType _type;
    private readonly Anniversary originalSource;
    private readonly Action _saveCallback;
    private bool _isRefreshing;
    private string _name = "";
    private string _notes = "";

    public AnniversaryViewModel(Anniversary anniversary, Action? saveCallback = null)
    {
        originalSource = anniversary;
        // Without a callback, every edit saves the whole repository.
        _saveCallback = saveCallback ?? (() => AnniversaryRepository.Instance.SaveAnniversaries());

        _displayYear = anniversary.Date.Year == DateTime.MinValue.Year
            ? DateTime.Today.Year
            : anniversary.Date.Year;
        Date = anniversary.Date;
        Name = anniversary.Name;
        Notes = anniversary.Notes;
        Type = anniversary.Type;
        // The handler is attached only after the assignments above, so copying the initial values
        // neither writes back nor saves.
        PropertyChanged += OnViewModelChanged;
    }

    /// <summary>
    /// These values read originalSource rather than _date; they stay current because
    /// OnViewModelChanged copies a reported Date change into the source.
    /// </summary>
    public int Age => originalSource.GetAge(); // Alter berechnen

    /// <summary>
    /// A negative age from GetAge is shown as a dash.
    /// </summary>
    public string AgeDisplay => Age >= 0 ? Age.ToString() : "–";

    public int AgeAtNextAnniversary => originalSource.AgeAtNextAnniversary();

    public string AgeAtNextAnniversaryDisplay =>
        AgeAtNextAnniversary >= 0
            ? AgeAtNextAnniversary.ToString()
            : "–";

    public DateTime Date
    {
        get => _date;
        set
        {
            SetProperty(ref _date, value);
            // The source-based values such as Age, DaysUntilNextAnniversary and WarningColor are
            // announced here, because a date change alters them as well.
            OnPropertyChanged(nameof(Age));
            OnPropertyChanged(nameof(AgeDisplay));
            OnPropertyChanged(nameof(AgeAtNextAnniversary));
            OnPropertyChanged(nameof(AgeAtNextAnniversaryDisplay));
            OnPropertyChanged(nameof(DaysUntilNextAnniversary));
            OnPropertyChanged(nameof(WarningColor));
            OnPropertyChanged(nameof(SortDate));
            OnPropertyChanged(nameof(YearUnknown));
            OnPropertyChanged(nameof(Day));
            OnPropertyChanged(nameof(Month));
        }
    }

    public int Day
    {
        get => Date.Day;
        set
        {
            if (value == Date.Day) return;
            // Same clamping as the edit dialog: the day is limited to the month's length in the
            // year actually stored.
            int year = YearUnknown ? DateTime.MinValue.Year : _displayYear;
            int clamped = Math.Clamp(value, 1, DateTime.DaysInMonth(year, Date.Month));
            Date = new DateTime(year, Date.Month, clamped);
        }
    }

    public int DaysUntilNextAnniversary => originalSource.DaysUntilNextAnniversary();

    public int Month
    {
        get => Date.Month;
        set
        {
            if (value == Date.Month) return;
            int year = YearUnknown ? DateTime.MinValue.Year : _displayYear;
            int day = Math.Clamp(Date.Day, 1, DateTime.DaysInMonth(year, value));
            Date = new DateTime(year, value, day);
            OnPropertyChanged(nameof(Day));
        }
    }

    public string Name
    {
        get => _name;
        set => SetProperty(ref _name, value);
    }

    public string Notes
    {
        get => _notes;
        set => SetProperty(ref _notes, value);
    }

    public DateTime NextAnniversary => originalSource.GetNextAnniversaryDate(); //Nächstes Datum berechnen 

    public Anniversary OriginalSource => originalSource;

    /// <summary>
    /// Month-day key, for example 03-07, so sorting by it ignores the year.
    /// </summary>
    public string SortDate => Date.ToString("MM-dd"); //Datum nach Monat/Tag sortieren

    public AnniversaryType Type
    {
        get => _type;
        set => SetProperty(ref _type, value);
    }

    /// <summary>
    /// Row colour in the list: entries the reminder window shows (fewer days left than
    /// DaysBeforeReminder) are marked, all others stay transparent.
    /// </summary>
    public Brush WarningColor =>
        DaysUntilNextAnniversary < SettingsService.Instance.GetSettings().DaysBeforeReminder
            ? Brushes.LightSalmon
            : Brushes.Transparent;

    public int Year
    {
        get => _displayYear;
        set
        {
            if (_displayYear == value) return;
            _displayYear = value;
            OnPropertyChanged(nameof(Year));

            // Year is not in the write-back list, so with an unknown year this change only affects
            // the display and is never saved.
            if (YearUnknown) return;
            int day = Math.Clamp(Date.Day, 1, DateTime.DaysInMonth(value, Date.Month));
            Date = new DateTime(value, Date.Month, day);
            OnPropertyChanged(nameof(Day));
        }
    }

    public bool YearUnknown
    {
        get => Date.Year == DateTime.MinValue.Year;
        set
        {
            if (value == YearUnknown) return;
            int m = Date.Month;
            if (value)
            {
                // The real year is kept for a later untick, while the saved date moves to year 1.
                _displayYear = Date.Year;
                int d = Math.Clamp(Date.Day, 1, DateTime.DaysInMonth(DateTime.MinValue.Year, m));
                Date = new DateTime(DateTime.MinValue.Year, m, d);
            }
            else
            {
                int d = Math.Clamp(Date.Day, 1, DateTime.DaysInMonth(_displayYear, m));
                Date = new DateTime(_displayYear, m, d);
            }
            OnPropertyChanged(nameof(YearUnknown));
            OnPropertyChanged(nameof(Year));
            OnPropertyChanged(nameof(Day));
        }
    }

    public void Refresh()
    {
        // While this flag is set, OnViewModelChanged ignores the reassignments below, so reloading
        // does not copy back and save; finally clears it even if a setter throws.
        _isRefreshing = true;
        try
        {
            // Display-Feld auf das Jahr, das noch steht (wenn Jahr vorhanden).
            _displayYear = originalSource.Date.Year == DateTime.MinValue.Year
                ? DateTime.Today.Year
                : originalSource.Date.Year;
            Date = originalSource.Date;
            Name = originalSource.Name;
            Notes = originalSource.Notes;
            Type = originalSource.Type;
        }
        finally
        {
            _isRefreshing = false;
        }
    }
   
    private void OnViewModelChanged(object? s, PropertyChangedEventArgs e)
    {
        if (_isRefreshing) return; //Vermeide Endlosschleife

        switch (e.PropertyName)
        {
            case nameof(Name):
            case nameof(Date):
            case nameof(Type):
            case nameof(Notes):
                // All four fields are copied together, so one change also rewrites the others from
                // this view model; the save callback runs once for each changed property.
                originalSource.Date = Date;
                originalSource.Name = Name;
                originalSource.Notes = Notes;
                originalSource.Type = Type;
                _saveCallback();
                break;
        }
    }
}
