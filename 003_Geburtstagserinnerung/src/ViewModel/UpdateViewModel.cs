using System.Windows;
using System.Windows.Input;
using Geburtstagserinnerung.Classes;
using Geburtstagserinnerung.Services;

namespace Geburtstagserinnerung.ViewModel;

/// <summary>
/// Bietet ein heruntergeladenes und geprüftes Update an: installieren, diese Version
/// überspringen oder später.
/// </summary>
public class UpdateViewModel : ViewModelBase
{
    private readonly UpdateService _updateService;

    private readonly Window _window;

    public UpdateViewModel(UpdateService updateService, Window window)
    {
        this._updateService = updateService;
        this._window = window;

        this.InstallCommand = new RelayCommand(this._updateService.LaunchAndClose);
        this.SkipVersionCommand = new RelayCommand(this.SkipVersion);
        this.LaterCommand = new RelayCommand(this._window.Close);
    }

    public string? AvailableVersion => this._updateService.AvailableUpdate?.Version;

    public ICommand InstallCommand { get; }

    public ICommand SkipVersionCommand { get; }

    public ICommand LaterCommand { get; }

    private void SkipVersion()
    {
        // The ignored version lives in the settings, so they are saved for the skip to last.
        this._updateService.IgnoreCurrentVersion();
        SettingsService.Instance.SaveSettings();
        this._window.Close();
    }
}
