using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Navigation;
using Geburtstagserinnerung.Model;
using Geburtstagserinnerung.Repository;

namespace Geburtstagserinnerung.View
{
    /// <summary>
    /// Info-Fenster zeigt anhand der Geburtstage-Liste statistische Daten an.
    /// </summary>
    public partial class InfoWindow : Window
    {
        public InfoWindow()
        {
            InitializeComponent();

            var version = Assembly.GetExecutingAssembly().GetName().Version;
            if (version != null)
            {
                TbVersion.Text = $"Version {version}";
            }

            LoadStatistics();
        }

        /// <summary>
        /// Lädt Statistik Daten aus der Liste und zeigt die in der Maske an.
        /// </summary>
        private void LoadStatistics()
        {
            // Counts are taken once in the constructor. Changes to the list while the window is
            // open are not reflected.
            var list = AnniversaryRepository.Instance.Anniversaries;

            TbBirthdays.Text = list.Count(a => a.Type == AnniversaryType.Birthday).ToString();
            TbWeddingDays.Text = list.Count(a => a.Type == AnniversaryType.WeddingDay).ToString();
            TbAnniversaries.Text = list.Count(a => a.Type == AnniversaryType.Anniversary).ToString();
            TbDeathDays.Text = list.Count(a => a.Type == AnniversaryType.DeathDay).ToString();
        }

        /// <summary>
        /// Öffnet den Standard-Browser für die Zielseite des angeklickten Hyperlinks.
        /// </summary>
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // With UseShellExecute set to true, the URL opens in the default browser instead of
            // being started as an executable.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri) { UseShellExecute = true });
            e.Handled = true;
        }

        /// <summary>
        /// Versteckter Test-Handler: STRG+SHIFT+T löst eine Testausnahme aus.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            // The exception deliberately leaves the handler, so it surfaces as an unhandled
            // exception on the UI thread.
            if (e.Key == Key.T && Keyboard.Modifiers == (ModifierKeys.Control | ModifierKeys.Shift))
            {
                throw new InvalidOperationException("Test-Exception für Error-Reporting (STRG+SHIFT+T)");
            }
        }

        /// <summary>
        /// Öffnet die Lizenz-HTML-Datei im Standard-Browser.
        /// </summary>
        private void ButtonLicense_Click(object sender, RoutedEventArgs e)
        {
            // BaseDirectory is the application folder, not the working directory, so the file must
            // sit next to the executable.
            string htmlPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "License.html");
            Process.Start(new ProcessStartInfo(htmlPath) { UseShellExecute = true });
        }

        /// <summary>
        /// Schließt das Fenster.
        /// </summary>
        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
