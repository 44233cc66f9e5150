using Geburtstagserinnerung.Classes;
using Geburtstagserinnerung.Model;
using Geburtstagserinnerung.Repository;
using Geburtstagserinnerung.Services;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Geburtstagserinnerung.View
{
    /// <summary>
    /// Splashscreen und zentrales Startfenster der Anwendung.
    /// Zeigt nach 3 Sekunden automatisch die aktuellen Erinnerungen an.
    /// Enthält den TaskbarIcon mit Kontextmenü (Rechtsklick auf das Tray-Icon).
    /// </summary>
    public partial class SplashscreenWindow : Window
    {
        DispatcherTimer _closeTimer = new DispatcherTimer();
        private CurrentAnniversariesWindow _currentAnniversariesWindow;
        private IDialogService _dialogService;
        private GeburtstageListeWindow _geburtstageListeWindow;
        private ISessionStateService _sessionStateService;
        private UpdateService _updateService;
        private DispatcherTimer _snoozeTimer = new DispatcherTimer();

        public SplashscreenWindow()
        {
            InitializeComponent();

            _sessionStateService = new SessionStateService();

            _sessionStateService.SessionUnlocked += (s, e) =>
            {
                // The unlock event may arrive off the UI thread, so Dispatcher.Invoke moves it
                // onto the UI thread before any window is touched.
                Dispatcher.Invoke(() =>
                {
                    if (AnniversaryRepository.Instance.HasCurrentAnniversaries() && ShouldShowRemindersToday())
                    {
                        ShowCurrentAnniversaries();
                    }
                });
            };

            _sessionStateService.Start();
            // Session monitoring is stopped when the application exits.
            System.Windows.Application.Current.Exit += (_, _) => _sessionStateService.Stop();

            _dialogService = new DialogService(this);
            // The splash stays for 3 seconds. The window also hosts the tray icon and its menu
            // handlers, so the tick only hides it.
            _closeTimer.Interval = TimeSpan.FromSeconds(3);
            _closeTimer.Tick += CloseTimer_Tick;
            _closeTimer.Start();

            _snoozeTimer.Interval = TimeSpan.FromMinutes(1);
            _snoozeTimer.Tick += SnoozeTimer_Tick;
            // The snooze timer ticks every minute for as long as the application runs and also
            // keeps the tray tooltip current.
            _snoozeTimer.Start();

            // Without settings, autostart is not applied and no update service exists, so the list
            // window receives null.
            Settings settings = SettingsService.Instance.GetSettings();
            if (settings != null)
            {
                AutostartService.Apply(settings.AutostartEnabled);
                _updateService = new UpdateService(settings);
                // The check is not awaited, so it runs on while startup continues.
                _updateService.CheckAsync();
            }
        }

        /// <summary>
        /// Nach Ablauf des Splashscreen-Timers wird das Fenster versteckt.
        /// Zeigt die Geburtstagsliste (wenn keine Einträge vorhanden sind), sonst aktuelle Erinnerungen,
        /// sofern es für heute noch welche gibt (unter Berücksichtigung von "nicht mehr anzeigen").
        /// </summary>
        private void CloseTimer_Tick(object sender, EventArgs e)
        {
            // The timer is stopped first so this handler runs only once.
            _closeTimer.Stop();
            Hide();

            UpdateTrayTooltip();

            // With an empty list the editor opens instead of the reminders, so there is something
            // to enter at first start.
            if (!AnniversaryRepository.Instance.Anniversaries.Any())
            {
                OeffneGeburtstagsliste();
            }
            else if (AnniversaryRepository.Instance.HasCurrentAnniversaries() && ShouldShowRemindersToday())
            {
                ShowCurrentAnniversaries();
            }
        }

        /// <summary>
        /// Aktualisiert den Tooltip-Text des Tray-Icons mit der aktuellen Anzahl anstehender Erinnerungen.
        /// </summary>
        private void UpdateTrayTooltip()
        {
            Settings settings = SettingsService.Instance.GetSettings();
            // An entry counts when fewer days than DaysBeforeReminder remain. For example, with 7,
            // an entry 6 days away counts and one 7 days away does not.
            int count = AnniversaryRepository.Instance.Anniversaries
                .Count(a => a.DaysUntilNextAnniversary() < settings.DaysBeforeReminder);

            TrayIcon.ToolTipText = count switch
            {
                0 => "Geburtstagserinnerung – Keine anstehenden Erinnerungen",
                1 => "Geburtstagserinnerung – 1 anstehende Erinnerung",
                _ => $"Geburtstagserinnerung – {count} anstehende Erinnerungen"
            };
        }

        #region Tray-Kontextmenü-Handler

        /// <summary>
        /// Wird geöffnet bevor das Kontextmenü angezeigt wird. "Aktuelle Geburtstage anzeigen" nur aktiv wenn welche vorhanden.
        /// </summary>
        private void TrayContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            if (!(sender is ContextMenu contextMenu))
                return;

            bool hasAnniversaries = AnniversaryRepository.Instance.HasCurrentAnniversaries();
            foreach (var item in contextMenu.Items)
            {
                // The item is found by its Tag rather than by position, so the menu order can
                // change freely.
                if (item is MenuItem mi && mi.Tag as string == "aktuelleGeburtstage")
                {
                    mi.IsEnabled = hasAnniversaries;
                    break;
                }
            }
        }

        /// <summary>
        /// Öffnet das Fenster mit den aktuellen Erinnerungen (Rechtsklick Tray → "Aktuelle Geburtstage anzeigen").
        /// </summary>
        private void MenuItemAktuelleGeburtstageAnzeigen_Click(object sender, RoutedEventArgs e)
        {
            ShowCurrentAnniversaries();
        }

        /// <summary>
        /// Bestätigung vor dem Beenden (Rechtsklick Tray → "Programm beenden").
        /// </summary>
        private void MenuItemExitApplication_Click(object sender, RoutedEventArgs e)
        {
            if (_dialogService.ShowConfirmationDialog("Wenn Sie die Anwendung beenden, werden keine Erinnerungen mehr angezeigt.", "Programm 'Geburtstagserinnerung' wirklich beenden?"))
            {
                System.Windows.Application.Current.Shutdown();
            }
        }

        private void MenuItemGeburtstagsListeOeffnen_Click(object sender, RoutedEventArgs e)
        {
            OeffneGeburtstagsliste();
        }

        /// <summary>
        /// Öffnet die HTML-Online-Hilfe im Standard-Browser.
        /// </summary>
        private void MenuItemAnleitungOeffnen_Click(object sender, RoutedEventArgs e)
        {
            Services.HelpService.OpenHelp();
        }

        /// <summary>
        /// Öffnet das Info-Fenster mit Versionsnummer und Statistiken.
        /// </summary>
        private void MenuItemInfo_Click(object sender, RoutedEventArgs e)
        {
            var infoWindow = new InfoWindow() { Owner = this };
            infoWindow.ShowDialog();
        }

        #endregion

        /// <summary>
        /// Öffnet das Geburtstagsliste-Fenster und aktiviert es.
        /// Auch aus Rechtsklick Tray-Icon erreichbar.
        /// </summary>
        internal void OeffneGeburtstagsliste()
        {
            // The list window is created once and reused, because its Closing handler only hides
            // it.
            if (_geburtstageListeWindow == null)
            {
                _geburtstageListeWindow = new GeburtstageListeWindow(_updateService);
            }
            _geburtstageListeWindow.Show();

            // Show does not restore a minimized window, so the state is reset before Activate.
            if (_geburtstageListeWindow.WindowState == WindowState.Minimized)
            {
                _geburtstageListeWindow.WindowState = WindowState.Normal;
            }

            _geburtstageListeWindow.Activate();
        }

        /// <summary>
        /// Prüft ob beim Start Erinnerungen gezeigt werden sollen – unter Berücksichtigung
        /// der "Für heute nicht mehr anzeigen"-Einstellung (DontShowAgainToday + LastReminderDate).
        /// </summary>
        private bool ShouldShowRemindersToday()
        {
            var settings = SettingsService.Instance.GetSettings();

            if (!settings.DontShowAgainToday)
                return true;

            // Falls LastReminderDate von einem anderen Tag kommt: Flag zurücksetzen
            if (settings.LastReminderDate.Date == DateTime.Today)
                return false;

            ResetDontShowAgainToday(settings);
            return true;
        }

        /// <summary>
        /// Setzt DontShowAgainToday auf false und speichert die Einstellungen.
        /// </summary>
        private static void ResetDontShowAgainToday(Model.Settings settings)
        {
            settings.DontShowAgainToday = false;
            SettingsService.Instance.SaveSettings();
        }

        /// <summary>
        /// Öffnet das AktuelleErinnerungen-Fenster oder aktualisiert den Inhalt falls es bereits offen ist.
        /// </summary>
        private void ShowCurrentAnniversaries()
        {
            // The window is always rebuilt so its content reflects the current list. The old one
            // is closed before the field is reassigned, because its Closed handler nulls the field
            // and would otherwise drop the new reference.
            if (_currentAnniversariesWindow != null)
            {
                _currentAnniversariesWindow.Close();
            }

            _currentAnniversariesWindow = new CurrentAnniversariesWindow();
            _currentAnniversariesWindow.Closed += (_, _) => _currentAnniversariesWindow = null;
            _currentAnniversariesWindow.Show();
        }

        /// <summary>
        /// Feuert jede Minute: Tray-Tooltip aktualisieren.
        /// Prüft ob die Zurückstell-Zeit abgelaufen ist und zeigt dann die Erinnerungen erneut an.
        /// </summary>
        private void SnoozeTimer_Tick(object sender, EventArgs e)
        {
            UpdateTrayTooltip();

            var settings = SettingsService.Instance.GetSettings();
            // When no snooze is pending, a tick only updates the tooltip.
            if (settings == null || settings.SnoozeUntil == null)
                return;

            // SnoozeUntil is compared against local time.
            if (settings.SnoozeUntil <= DateTime.Now)
            {
                _snoozeTimer.Stop();

                // Unlike startup and unlock, an expired snooze does not check the "not again
                // today" flag.
                if (AnniversaryRepository.Instance.HasCurrentAnniversaries())
                {
                    ShowCurrentAnniversaries();
                }

                // Clearing and saving SnoozeUntil makes the snooze fire once, and the restarted
                // timer goes back to tooltip updates.
                settings.SnoozeUntil = null;
                SettingsService.Instance.SaveSettings();
                _snoozeTimer.Start();
            }
        }

        private void TrayMouseDoubleClick(object sender, RoutedEventArgs e)
        {
            OeffneGeburtstagsliste();
        }
    }
}
