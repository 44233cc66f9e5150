/*
 * Copies the reminder lead time and the autostart flag from a Settings object. It writes each
 * change back through its own PropertyChanged handler, then saves through SettingsService. When
 * settings is null, the values stay at 0 and false and no change is saved.
 */
using System;
using System.ComponentModel;
using Geburtstagserinnerung.Model;
using Geburtstagserinnerung.Services;

namespace Geburtstagserinnerung.ViewModel;

public class SettingsViewModel : ViewModelBase
{
    public SettingsViewModel(Settings? settings)
    {
        this._settings = settings;

        if (this._settings != null)
        {
            this._daysBeforeReminder = this._settings.DaysBeforeReminder;
            this._autostartEnabled = this._settings.AutostartEnabled;
        }

        // Subscribing to its own event means every setter change is persisted, with no separate
        // save call needed.
        this.PropertyChanged += this.SettingsViewModel_PropertyChanged;
    }

    private int _daysBeforeReminder;

    public int DaysBeforeReminder
    {
        get => this._daysBeforeReminder;
        // Values are kept between 1 and 30. For example, 45 is stored as 30 and 0 as 1.
        set => this.SetProperty(ref this._daysBeforeReminder, Math.Clamp(value, 1, 30));
    }

    private bool _autostartEnabled;

    public bool AutostartEnabled
    {
        get => this._autostartEnabled;
        set => this.SetProperty(ref this._autostartEnabled, value);
    }

    private Settings? _settings;

    private void SettingsViewModel_PropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (this._settings == null)
        {
            return;
        }

        if (e.PropertyName == nameof(DaysBeforeReminder))
        {
            this._settings.DaysBeforeReminder = this.DaysBeforeReminder;
            SettingsService.Instance.SaveSettings();
        }
        else if (e.PropertyName == nameof(AutostartEnabled))
        {
            this._settings.AutostartEnabled = this.AutostartEnabled;
            SettingsService.Instance.SaveSettings();
            // Changing autostart also applies the new state through AutostartService, right after
            // saving.
            AutostartService.Apply(this.AutostartEnabled);
        }
    }
}
