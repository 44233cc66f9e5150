using Geburtstagserinnerung.ViewModel;
using NorroRia.Model;
using NorroRia.View;

namespace Geburtstagserinnerung.View
{
    /// <summary>
    /// WPF-spezifische Implementierung von <see cref="IDialogService"/>.
    /// Verwendet WpfMessageDialog (NorroRia.WPF) für Meldungen und Bestätigungen,
    /// AnniversaryEditDialog für den Bearbeiten-Dialog.
    /// Wird im Konstruktor des jeweiligen Fensters erstellt.
    /// </summary>
    public class DialogService : IDialogService
    {
        private readonly System.Windows.Window _owner;

        /// <summary>
        /// The owner parents every dialog opened here, so each one centers on this window and stays
        /// above it while modal.
        /// </summary>
        public DialogService(System.Windows.Window owner)
        {
            _owner = owner;
        }

        /// <summary>
        /// Zeigt eine Ja/Nein-Bestätigungsdialog. Gibt true zurück, wenn der Benutzer "Ja" wählt.
        /// </summary>
        public bool ShowConfirmationDialog(string message, string heading)
        {
            var result = WpfMessageDialog.Show(
                owner: _owner,
                caption: "Frage",
                heading: heading,
                message: message,
                type: MessageDialogType.Confirmation,
                buttons: MessageDialogButtons.YesNo);

            // Any result other than Yes, including closing the dialog without choosing, counts as
            // a refusal.
            return result == MessageDialogResult.Yes;
        }

        /// <summary>
        /// Zeigt einen Fehler-Dialog mit OK-Schaltfläche.
        /// </summary>
        public void ShowErrorDialog(string message, string heading)
        {
            WpfMessageDialog.Show(
                owner: _owner,
                caption: "Fehler",
                heading: heading,
                message: message,
                type: MessageDialogType.Error,
                buttons: MessageDialogButtons.OK);
        }

        /// <summary>
        /// Zeigt einen Informations-Dialog mit OK-Schaltfläche.
        /// </summary>
        public void ShowInformationDialog(string message, string heading)
        {
            WpfMessageDialog.Show(
                owner: _owner,
                caption: "Information",
                heading: heading,
                message: message,
                type: MessageDialogType.Information,
                buttons: MessageDialogButtons.OK);
        }

        /// <summary>
        /// Öffnet den AnniversaryEditDialog mit dem übergebenen ViewModel.
        /// </summary>
        public bool ShowAnniversaryEditDialog(AnniversaryEditViewModel editVm)
        {
            var dialog = new AnniversaryEditDialog(editVm) { Owner = _owner };
            // ShowDialog returns a nullable bool, so only an explicit true counts as confirmed.
            // Cancel and closing via the window frame both give false.
            return dialog.ShowDialog() == true;
        }
    }
}
