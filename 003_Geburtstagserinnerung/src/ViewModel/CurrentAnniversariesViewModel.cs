/*
 * Backs the reminder popup: it lists anniversaries whose next date is fewer than
 * DaysBeforeReminder days away, nearest first, and lets the user snooze the popup or hide it for
 * today. Both choices are written into the settings and saved at once. Snoozing also raises
 * RequestClose with true so the view can close itself. The constructor loads the list and the
 * stored DontShowAgainToday value, then sets the theme-dependent background and the first snooze
 * time.
 */
using Geburtstagserinnerung.Model;
using Geburtstagserinnerung.Repository;
using Geburtstagserinnerung.Services;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Geburtstagserinnerung.ViewModel;

public class CurrentAnniversariesViewModel : ViewModelBase
{
    /// <summary>
    /// Stays false while the constructor copies the stored DontShowAgainToday, so that first
    /// assignment does not write settings back.
    /// </summary>
    private bool _isInitialized = false;
    private readonly ObservableCollection<SnoozeTime> _snoozeTimes = new()
    {
        new () { Time = TimeSpan.FromMinutes(10) },
        new () { Time = TimeSpan.FromMinutes(30) },
        new () { Time = TimeSpan.FromMinutes(45) },
        new () { Time = TimeSpan.FromHours(1) },
        new () { Time = TimeSpan.FromHours(1.5) },
        new () { Time = TimeSpan.FromHours(2) },
        new () { Time = TimeSpan.FromHours(4) },
    };

    public ObservableCollection<SnoozeTime> SnoozeTimes => _snoozeTimes;

    private SnoozeTime selectedSnoozeTime;
    public SnoozeTime SelectedSnoozeTime
    {
        get => selectedSnoozeTime;
        set { SetProperty(ref selectedSnoozeTime, value); }
    }

    public ICommand SnoozeCommand { get; set; }

    private ObservableCollection<AnniversaryViewModel> _currentAnniversaries = new();
    public ObservableCollection<AnniversaryViewModel> CurrentAnniversaries
    {
        get => _currentAnniversaries;
        set => SetProperty(ref _currentAnniversaries, value);
    }

    private void ExecuteSnooze()
    {
        // With no selection, the command does nothing and the window stays open.
        if (SelectedSnoozeTime is null)
            return;

        // Stored as an absolute time: choosing 30 minutes at 14:10 saves 14:40.
        var snoozeUntil = DateTime.Now.Add(SelectedSnoozeTime.Time);
        SettingsService.Instance.GetSettings().SnoozeUntil = snoozeUntil;
        SettingsService.Instance.SaveSettings();

        RequestClose?.Invoke(true);
    }

    public event Action<bool?>? RequestClose;

    public CurrentAnniversariesViewModel()
    {
        UpdateCurrentAnniversaries();
        
        DontShowAgainToday = SettingsService.Instance.GetSettings().DontShowAgainToday;
        _isInitialized = true;
        
        // Popup-Hintergrundfarbe dynamisch (Theme-sensitiv)
        PopupBackground = Application.Current.ThemeMode == ThemeMode.None
            ? SystemColors.WindowBrush
            : Application.Current.Resources["ApplicationBackgroundBrush"] as Brush;

        // The default snooze is the first entry, 10 minutes.
        SelectedSnoozeTime = SnoozeTimes[0];
        SnoozeCommand = new RelayCommand(ExecuteSnooze);
    }

    private bool _dontShowAgainToday;
    public bool DontShowAgainToday
    {
        get => _dontShowAgainToday;
        set
        {
            SetProperty(ref _dontShowAgainToday, value);

            // Only a user toggle reaches this branch, and it also records today as
            // LastReminderDate.
            if (_isInitialized)
            {
                SettingsService.Instance.GetSettings().DontShowAgainToday = value;
                SettingsService.Instance.GetSettings().LastReminderDate = DateTime.Today;
                SettingsService.Instance.SaveSettings();
            }
        }
    }

    /// <summary>
    /// Popup-Hintergrundfarbe muss immer synchron mit dem Theme sein.
    /// Greift bei ThemeMode.None auf die Systemfarbe zurück.
    /// </summary>
    public Brush? PopupBackground { get; set; }

    //Laden der anstehenden Anniversaries
    public void UpdateCurrentAnniversaries()
    {
        // Each item is wrapped without a callback, so edits made through this list save through
        // the repository. The whole collection is replaced, which raises one CurrentAnniversaries
        // change.
        CurrentAnniversaries = [.. AnniversaryRepository.Instance.Anniversaries
            .Where(a => a.DaysUntilNextAnniversary() < SettingsService.Instance.GetSettings().DaysBeforeReminder)
            .Select(a => new AnniversaryViewModel(a))
            .OrderBy(a => a.DaysUntilNextAnniversary) //Sortiere aufsteigend (Anniversries die am nächsten ihren Geburtstag haben stehen oben)
            .ToList()];
    }
}
