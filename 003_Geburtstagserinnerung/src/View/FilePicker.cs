using Microsoft.Win32;

namespace Geburtstagserinnerung.View
{
    /// <summary>
    /// WPF-spezifische Implementierung von <see cref="IFilePicker"/>.
    /// Verwendet Microsoft.Win32.OpenFileDialog und SaveFileDialog.
    /// Wird im Konstruktor von GeburtstageListeWindow erstellt und dem ViewModel per Parameter übergeben.
    /// </summary>
    public class FilePicker : IFilePicker
    {
        private readonly System.Windows.Window _owner;

        public FilePicker(System.Windows.Window owner)
        {
            _owner = owner;
        }

        /// <summary>
        /// Öffnet OpenFileDialog zum Auswählen einer Datei.
        /// Gibt den vollständigen Dateipfad zurück, oder null wenn abgebrochen.
        /// </summary>
        public string OpenFile(string title, string filter, string defaultExt, string defaultFileName, string initialDirectory)
        {
            var dialog = new OpenFileDialog
            {
                Title = title,
                Filter = filter,
                DefaultExt = defaultExt,
                FileName = defaultFileName
            };

            // With a null directory, InitialDirectory stays unset and the dialog picks its own
            // starting folder.
            if (initialDirectory != null)
            {
                dialog.InitialDirectory = initialDirectory;
            }

            // False and null both mean the user cancelled, and both are reported to the caller as
            // null.
            if (dialog.ShowDialog(_owner) != true)
            {
                return null;
            }

            return dialog.FileName;
        }

        /// <summary>
        /// Öffnet SaveFileDialog zum Auswählen eines Speicherpfades.
        /// Gibt den vollständigen Dateipfad zurück, oder null wenn abgebrochen.
        /// </summary>
        public string SaveFile(string title, string filter, string defaultExt, string defaultFileName)
        {
            var dialog = new SaveFileDialog
            {
                Title = title,
                Filter = filter,
                DefaultExt = defaultExt,
                FileName = defaultFileName
            };

            // Same rule as in OpenFile: anything but true is a cancel, reported as null.
            if (dialog.ShowDialog(_owner) != true)
            {
                return null;
            }

            return dialog.FileName;
        }
    }
}
