/*
 * Shows the anniversary list bound to a MainViewViewModel, restores the window's stored size and
 * position at startup and saves them again on close. The constructor creates the dialog service
 * and file picker with this window as owner, hands both to the view model and becomes its
 * DataContext. Closing only hides the window, so the same instance, view model and sort state can
 * be shown again. Double-clicks on a row run the view model's edit command. Column header clicks
 * swap the single SortDescription on the view model's collection view and mark the sorted header
 * with an arrow.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Reflection;
using Geburtstagserinnerung.Classes;
using Geburtstagserinnerung.Repository;
using Geburtstagserinnerung.Services;
using Geburtstagserinnerung.ViewModel;

namespace Geburtstagserinnerung.View
{
    public partial class GeburtstageListeWindow : Window
    {
        private readonly IDialogService _dialogService;

        /// <summary>
        /// The header currently showing an arrow, its text without the arrow, and the direction in
        /// effect for it; the three are only meaningful together.
        /// </summary>
        private GridViewColumnHeader _lastSortHeader = null;
        private string _lastSortBaseContent = string.Empty;
        private System.ComponentModel.ListSortDirection _sortDirection = System.ComponentModel.ListSortDirection.Ascending;

        public GeburtstageListeWindow(UpdateService updateService = null)
        {
            InitializeComponent();

            // If no version is available, the title set in XAML stays.
            var version = Assembly.GetExecutingAssembly().GetName().Version;
            if (version != null)
            {
                Title = $"Geburtstagserinnerung v{version}";
            }

            // Runs after InitializeComponent, so stored bounds override the size given in XAML.
            RestoreWindowBounds();

            _dialogService = new DialogService(this);
            IFilePicker filePicker = new FilePicker(this);
            var viewModel = new MainViewViewModel(_dialogService, filePicker);
            viewModel.RequestScrollToSelected += () =>
                BirthdayListView.ScrollIntoView(BirthdayListView.SelectedItem);
            // A null update service is allowed; the view model then gets none.
            if (updateService != null)
            {
                viewModel.SetUpdateService(updateService);
            }

            this.DataContext = viewModel;
        }

        #region Event-Handler

        private void ListViewItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            DependencyObject item = e.OriginalSource as DependencyObject;
            // Walks up the visual tree from the clicked element; a double-click on the header or
            // on empty space finds no ListViewItem and is ignored.
            while (item != null && !(item is ListViewItem))
            {
                item = VisualTreeHelper.GetParent(item);
            }

            if (!(item is ListViewItem))
            {
                return;
            }

            var viewModel = this.DataContext as MainViewViewModel;
            if (viewModel != null)
            {
                viewModel.EditAnniversaryCommand.Execute(null);
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Cancelling and then hiding keeps the window instance alive instead of destroying it.
            e.Cancel = true;

            // Fenstergröße speichern — nur wenn nicht maximiert, damit die normale Größe erhalten bleibt
            if (WindowState == WindowState.Normal)
            {
                var s = SettingsService.Instance.GetSettings();
                if (s != null)
                {
                    s.WindowWidth  = Width;
                    s.WindowHeight = Height;
                    s.WindowLeft   = Left;
                    s.WindowTop    = Top;
                    SettingsService.Instance.SaveSettings();
                }
            }

            Hide();
        }

        private void RestoreWindowBounds()
        {
            var s = SettingsService.Instance.GetSettings();
            // A width or height of zero or less counts as "nothing stored", so the XAML size is
            // kept.
            if (s == null || s.WindowWidth <= 0 || s.WindowHeight <= 0)
                return;

            // Position prüfen: Fenster muss auf dem virtuellen Bildschirm sichtbar sein.
            // Tut es das nicht (z.B. abgetrennter Monitor), in den sichtbaren Bereich verschieben.
            double left   = s.WindowLeft;
            double top    = s.WindowTop;
            double width  = s.WindowWidth;
            double height = s.WindowHeight;

            double virtualLeft   = System.Windows.SystemParameters.VirtualScreenLeft;
            double virtualTop    = System.Windows.SystemParameters.VirtualScreenTop;
            double virtualWidth  = System.Windows.SystemParameters.VirtualScreenWidth;
            double virtualHeight = System.Windows.SystemParameters.VirtualScreenHeight;

            // Example: screen 0 to 1920, left 2500, width 800 gives 3300 > 1920, so left becomes
            // 1120. The right and bottom checks run last, so they win when the window is larger
            // than the screen.
            if (left < virtualLeft)            left = virtualLeft;
            if (top  < virtualTop)             top  = virtualTop;
            if (left + width  > virtualLeft + virtualWidth)  left = virtualLeft + virtualWidth  - width;
            if (top  + height > virtualTop  + virtualHeight) top  = virtualTop  + virtualHeight - height;

            Width  = width;
            Height = height;
            Left   = left;
            Top    = top;
        }

        private void HilfeButton_Click(object sender, RoutedEventArgs e)
        {
            HelpService.OpenHelp();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // PreviewKeyDown sees F1 before the focused control does; Handled stops it from
            // travelling further.
            if (e.Key == Key.F1)
            {
                HelpService.OpenHelp();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Klick auf einen ListView-Header löst die Sortierung auf die Spalte aus.
        /// Die Spalten-Tag enthält den Property-Namen der Anniversary-Klasse.
        /// </summary>
        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            // Nur Klicks auf Spaltenheader (nicht Padding-Header) behandeln
            var header = e.OriginalSource as GridViewColumnHeader;
            // The padding header fills the space right of the last column and has no sort
            // property.
            if (header == null || header.Role == GridViewColumnHeaderRole.Padding)
                return;

            string propertyName = header.Tag as string;
            if (propertyName == null)
                return;

            // Relies on the DataContext set in the constructor.
            var view = ((MainViewViewModel)this.DataContext).AnniversariesCollectionView;

            // The date column restores the default ascending date order and clears any arrow
            // instead of toggling.
            if (propertyName == "SortDate")
            {
                // Datumsspalte ist Standard-Sortierung: Sortier-Indikator aufräumen, Sortierung zurücksetzen
                if (_lastSortHeader != null)
                {
                    _lastSortHeader.Content = _lastSortBaseContent;
                    _lastSortHeader = null;
                }
                view.SortDescriptions.Clear();
                view.SortDescriptions.Add(new System.ComponentModel.SortDescription("SortDate", System.ComponentModel.ListSortDirection.Ascending));
                return;
            }

            // Gleiche Spalte nochmal kicken - Auf-/Absteigend drehen
            if (_lastSortHeader == header)
            {
                // A second click on the same header flips between ascending and descending.
                _sortDirection = _sortDirection == System.ComponentModel.ListSortDirection.Ascending
                    ? System.ComponentModel.ListSortDirection.Descending
                    : System.ComponentModel.ListSortDirection.Ascending;
            }
            else
            {
                if (_lastSortHeader != null)
                {
                    _lastSortHeader.Content = _lastSortBaseContent;
                }
                // The header text is saved before the arrow is appended, so restoring it removes
                // the arrow.
                _lastSortBaseContent = (string)header.Content;
                _lastSortHeader = header;
                _sortDirection = System.ComponentModel.ListSortDirection.Ascending;
            }

            view.SortDescriptions.Clear();
            view.SortDescriptions.Add(new System.ComponentModel.SortDescription(propertyName, _sortDirection));

            // Example: "Name" becomes "Name ↑"; a second click gives "Name ↓".
            header.Content = _lastSortBaseContent + (_sortDirection == System.ComponentModel.ListSortDirection.Ascending ? " ↑" : " ↓");
        }

        #endregion Event-Handler
    }
}
