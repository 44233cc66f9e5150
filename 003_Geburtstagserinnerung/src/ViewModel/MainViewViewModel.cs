/*
 * Runs the main window's anniversary list. It loads the entries from the repository singleton,
 * wraps each one in an AnniversaryViewModel, and shows them through a collection view that sorts
 * and filters them. It also runs the add, edit, delete, CSV export and XML import commands. Each
 * change goes first to the repository list and SaveAnniversaries, and is then mirrored into
 * Anniversaries, so the two lists must be kept in step. Free text and type checkboxes both feed
 * UpdateFilter, which replaces the view's Filter predicate. Update information arrives later
 * through SetUpdateService.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml.Serialization;
using Geburtstagserinnerung.Classes;
using Geburtstagserinnerung.Extensions;
using Geburtstagserinnerung.Model;
using Geburtstagserinnerung.Repository;
using Geburtstagserinnerung.View;

namespace Geburtstagserinnerung.ViewModel;

public class MainViewViewModel : ViewModelBase
{
    private readonly IDialogService _dialogService;

    private readonly IFilePicker _filePicker;

    private readonly SettingsViewModel _settings;

    private UpdateService? _updateService;

    public MainViewViewModel(IDialogService dialogService, IFilePicker filePicker)
    {
        _dialogService = dialogService;
        _filePicker = filePicker;

        _settings = new(Services.SettingsService.Instance.GetSettings());

        // The initial order is by month and day. From then on the view's SortDescription on
        // SortDate controls the order shown, so this ordering only affects the underlying
        // collection.
        Anniversaries = new ObservableCollection<AnniversaryViewModel>(
            AnniversaryRepository.Instance.Anniversaries
                .Select(a => new AnniversaryViewModel(a))
                .OrderBy(a => a.Date.Month)
                .ThenBy(a => a.Date.Day)
                .ToList());

        // Any add or remove raises HasNoAnniversaries again, so an empty-list placeholder can
        // follow the count.
        Anniversaries.CollectionChanged += (_, _) => OnPropertyChanged(nameof(this.HasNoAnniversaries));
        // Subscribes so that a Date change re-sorts the view. Entries added later subscribe
        // through RegisterAnniversaryViewModel instead.
        foreach (AnniversaryViewModel anniversary in this.Anniversaries)
        {
            anniversary.PropertyChanged += this.AnniversaryOnPropertyChanged;
        }

        // WPF returns the same default view for the same collection, so bindings to Anniversaries
        // share this sort and filter.
        this.AnniversariesCollectionView = CollectionViewSource.GetDefaultView(this.Anniversaries);
        this.AnniversariesCollectionView.SortDescriptions.Add(new SortDescription(nameof(AnniversaryViewModel.SortDate), ListSortDirection.Ascending));

        this.AddAnniversaryCommand = new RelayCommand(this.AddAnniversary);
        this.DeleteAnniversaryCommand = new RelayCommand(this.DeleteAnniversary, this.CanExecuteDelete);
        this.EditAnniversaryCommand = new RelayCommand(this.EditAnniversary, this.CanExecuteEdit);
        this.ExportCommand = new RelayCommand(this.ExportToCsv);
        this.ImportCommand = new RelayCommand(this.ImportFromAufgaben);
        // Enabled only while an update is ready. SetUpdateService calls InvalidateRequerySuggested
        // so WPF checks this again.
        this.ShowUpdateDialogCommand = new RelayCommand(this.ShowUpdateDialog, () => this.HasUpdateAvailable);
        this.AnniversaryTypes = EnumItemFactory.Create<AnniversaryType>();
        this.OnPropertyChanged(nameof(this.AnniversaryTypes));

        // One checkbox item per enum value, all unselected at first. MatchesFilter treats an empty
        // selection as "show all types".
        this.AnniversaryTypeFilterItems = new(Enum.GetValues<AnniversaryType>()
            .Select(t => new SelectableEnumItem<AnniversaryType>(t, t.GetDescription())));
        foreach (SelectableEnumItem<AnniversaryType> item in this.AnniversaryTypeFilterItems)
        {
            item.PropertyChanged += this.TypeFilterItemOnPropertyChanged;
        }

        // Uses the theme's background brush when a theme mode is active and the resource is a
        // Brush. Otherwise it falls back to the system window brush.
        this.TypeFilterPopupBackground = (Application.Current.ThemeMode != ThemeMode.None
            ? Application.Current.Resources["ApplicationBackgroundBrush"] as Brush
            : null) ?? SystemColors.WindowBrush;
    }

    public ICommand AddAnniversaryCommand { get; }

    public ObservableCollection<AnniversaryViewModel> Anniversaries { get; private set; }

    public ICollectionView AnniversariesCollectionView { get; private set; }

    public ObservableCollection<EnumItem<AnniversaryType>> AnniversaryTypes { get; }

    public ObservableCollection<SelectableEnumItem<AnniversaryType>> AnniversaryTypeFilterItems { get; }

    public Brush TypeFilterPopupBackground { get; }

    public ICommand DeleteAnniversaryCommand { get; }

    public ICommand EditAnniversaryCommand { get; }

    public ICommand ExportCommand { get; }

    public ICommand ImportCommand { get; }

    public RelayCommand ShowUpdateDialogCommand { get; }

    public bool HasUpdateAvailable => this._updateService?.State == UpdateState.Ready;

    public string? AvailableUpdateVersion => this._updateService?.AvailableUpdate?.Version;

    public string? UpdateBannerText => this.HasUpdateAvailable ? "Neue Version verfügbar: " + this.AvailableUpdateVersion : null;

    /// <summary>
    /// StateChanged is marshaled to the UI thread through Dispatcher.Invoke, so property
    /// notifications and command requery run there whichever thread raises it.
    /// </summary>
    public void SetUpdateService(UpdateService service)
    {
        this._updateService = service;
        this._updateService.StateChanged += () => Application.Current.Dispatcher.Invoke(() =>
        {
            this.OnPropertyChanged(nameof(this.HasUpdateAvailable));
            this.OnPropertyChanged(nameof(this.AvailableUpdateVersion));
            this.OnPropertyChanged(nameof(this.UpdateBannerText));
            CommandManager.InvalidateRequerySuggested();
        });
    }

    /// <summary>
    /// Raised after a new entry is added and selected, so the view can bring it into sight.
    /// </summary>
    public event Action? RequestScrollToSelected;

    /// <summary>
    /// Every assignment rebuilds the filter predicate, which also refreshes the view.
    /// </summary>
    public string FilterText
    {
        get => this._filterText;
        set
        {
            this.SetProperty(ref this._filterText, value);
            this.UpdateFilter();
        }
    }
    private string _filterText = string.Empty;

    public AnniversaryViewModel? SelectedAnniversary
    {
        get => this._selectedAnniversary;
        set => this.SetProperty(ref this._selectedAnniversary, value);
    }
    private AnniversaryViewModel? _selectedAnniversary;

    public bool HasNoAnniversaries => !this.Anniversaries.Any();

    public SettingsViewModel Settings => this._settings;

    public string TypeFilterButtonText => BuildTypeFilterButtonText(this.AnniversaryTypeFilterItems);

    /// <summary>
    /// If the dialog is cancelled, nothing is changed. Otherwise the new entry is stored and saved
    /// before its view model is added and selected.
    /// </summary>
    private void AddAnniversary()
    {
        AnniversaryEditViewModel editViewModel = new();
        if (!this._dialogService.ShowAnniversaryEditDialog(editViewModel))
        {
            return;
        }

        Anniversary anniversary = editViewModel.CreateAnniversary();
        AnniversaryRepository.Instance.Anniversaries.Add(anniversary);
        AnniversaryRepository.Instance.SaveAnniversaries();

        AnniversaryViewModel viewModel = this.RegisterAnniversaryViewModel(anniversary);
        this.SelectedAnniversary = viewModel;
        this.RequestScrollToSelected?.Invoke();
    }

    /// <summary>
    /// Touches only the UI list; callers must add the model to the repository themselves. Adding to
    /// Anniversaries also raises HasNoAnniversaries through the CollectionChanged handler.
    /// </summary>
    internal AnniversaryViewModel RegisterAnniversaryViewModel(Anniversary anniversary)
    {
        AnniversaryViewModel viewModel = new(anniversary);
        viewModel.PropertyChanged += this.AnniversaryOnPropertyChanged;
        this.Anniversaries.Add(viewModel);
        return viewModel;
    }

    /// <summary>
    /// Only Date changes refresh the view, because the sort depends on the date. Other property
    /// changes leave the current order and filter result in place.
    /// </summary>
    private void AnniversaryOnPropertyChanged(object? s, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(AnniversaryViewModel.Date))
        {
            this.AnniversariesCollectionView.Refresh();
        }
    }

    private bool CanExecuteDelete() => this.SelectedAnniversary != null;

    private bool CanExecuteEdit() => this.SelectedAnniversary != null;

    /// <summary>
    /// The dialog edits a separate AnniversaryEditViewModel built from the model. ApplyTo writes
    /// the result back only after confirmation, so cancelling leaves the stored entry untouched.
    /// Both refreshes then update the row and re-sort the list.
    /// </summary>
    private void EditAnniversary()
    {
        if (this.SelectedAnniversary == null)
        {
            return;
        }

        AnniversaryEditViewModel editViewModel = AnniversaryEditViewModel.FromAnniversary(this.SelectedAnniversary.OriginalSource);
        if (!this._dialogService.ShowAnniversaryEditDialog(editViewModel))
        {
            return;
        }

        editViewModel.ApplyTo(this.SelectedAnniversary.OriginalSource);
        AnniversaryRepository.Instance.SaveAnniversaries();

        this.SelectedAnniversary.Refresh();
        this.AnniversariesCollectionView.Refresh();
    }

    /// <summary>
    /// Removes the model from the repository and saves, then removes the wrapper from the UI list.
    /// Clearing the selection makes CanExecuteDelete and CanExecuteEdit return false.
    /// </summary>
    private void DeleteAnniversary()
    {
        if (this.SelectedAnniversary != null && this._dialogService.ShowConfirmationDialog($"Wollen Sie den Eintrag '{this.SelectedAnniversary.Name}' wirklich löschen?", "Geburtstag löschen"))
        {
            AnniversaryRepository.Instance.Anniversaries.Remove(this.SelectedAnniversary.OriginalSource);
            AnniversaryRepository.Instance.SaveAnniversaries();
            this.Anniversaries.Remove(this.SelectedAnniversary);
            this.SelectedAnniversary = null;
        }
    }

    /// <summary>
    /// Reads the entries from the collection view, so only the rows that pass the current filter
    /// are exported, in their on-screen order. For example, if a filter leaves 3 of 10 rows
    /// visible, 3 rows are written.
    /// </summary>
    private void ExportToCsv()
    {
        List<AnniversaryViewModel> entries = this.AnniversariesCollectionView.Cast<AnniversaryViewModel>().ToList();
        if (entries.Count == 0)
        {
            this._dialogService.ShowInformationDialog("Es sind keine Einträge zum Exportieren vorhanden.", "CSV-Export");
            return;
        }

        string? fileName = this._filePicker.SaveFile("Einträge als CSV exportieren", "CSV-Dateien (*.csv)|*.csv", ".csv", "Geburtstagserinnerungen");
        if (fileName == null)
        {
            return;
        }

        try
        {
            StringBuilder sb = new();
            // The columns are separated by semicolons. Every text column is quoted with CsvQuote;
            // the day count is written as a bare number.
            sb.AppendLine("\"Typ\";\"Name\";\"Datum\";\"Alter\";\"Tage bis zum Ereignis\"");
            foreach (AnniversaryViewModel entry in entries)
            {
                sb.AppendLine(string.Join(";",
                    CsvQuote(entry.Type.GetDescription()),
                    CsvQuote(entry.Name),
                    CsvQuote(entry.Date.ToString("dd.MM.yyyy")),
                    CsvQuote(entry.AgeDisplay),
                    entry.DaysUntilNextAnniversary.ToString()));
            }

            // UTF8Encoding(true) writes a UTF-8 byte order mark at the start of the file. Any
            // failure while building or writing is shown in the error dialog below.
            File.WriteAllText(fileName, sb.ToString(), new UTF8Encoding(true));
            this._dialogService.ShowInformationDialog($"{entries.Count} Einträge wurden erfolgreich exportiert.", "CSV-Export");
        }
        catch (Exception exception)
        {
            this._dialogService.ShowErrorDialog($"Fehler beim Exportieren: {exception.Message}", "CSV-Export");
        }
    }

    /// <summary>
    /// Wraps the value in double quotes and doubles any quote inside it. For example, Ann "Anni" B
    /// becomes "Ann ""Anni"" B".
    /// </summary>
    private static string CsvQuote(string value)
    {
        return "\"" + value.Replace("\"", "\"\"") + "\"";
    }

    /// <summary>
    /// Offers a fixed file path under the roaming application data folder as the default. The
    /// picker starts in that file's folder only when the file exists; otherwise the initial
    /// directory is null.
    /// </summary>
    private void ImportFromAufgaben()
    {
        string aufgabenBasePath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Calravex", "Aufgaben");
        string defaultFilePath = Path.Combine(aufgabenBasePath, "Geburtstage.xml");

        string? initialDirectory = File.Exists(defaultFilePath) ? Path.GetDirectoryName(defaultFilePath) : null;

        string? filePath = this._filePicker.OpenFile(
            "Geburtstage.xml aus Aufgaben-App auswählen",
            "XML-Dateien (*.xml)|*.xml|Alle Dateien (*.*)|*.*",
            ".xml",
            "Geburtstage.xml",
            initialDirectory);

        if (filePath == null)
        {
            return;
        }

        try
        {
            // A missing file, malformed XML or an I/O error throws here and ends in the catch
            // block, which shows an error dialog.
            XmlSerializer serializer = new(typeof(LegacyAnniversaryList));
            LegacyAnniversaryList? legacyList;
            using (FileStream stream = File.OpenRead(filePath))
            {
                legacyList = (LegacyAnniversaryList?)serializer.Deserialize(stream);
            }

            // A list that is null or empty produces an information message and imports nothing.
            if (legacyList?.Anniversaries == null || legacyList.Anniversaries.Count == 0)
            {
                this._dialogService.ShowInformationDialog("Die ausgewählte Datei enthält keine Einträge.", "Import");
                return;
            }

            if (!this._dialogService.ShowConfirmationDialog($"{legacyList.Anniversaries.Count} Einträge gefunden. Sollen diese importiert werden?", "Import aus Aufgaben-App"))
            {
                return;
            }

            int imported = 0;
            int skippedDuplicates = 0;
            foreach (LegacyAnniversary legacy in legacyList.Anniversaries)
            {
                // Maps the legacy type strings to AnniversaryType. Unknown or null strings become
                // Birthday.
                AnniversaryType type = legacy.AnniversaryType switch
                {
                    "Birthday" => AnniversaryType.Birthday,
                    "WeddingAnniversary" => AnniversaryType.WeddingDay,
                    "Anniversary" => AnniversaryType.Anniversary,
                    "Obit" => AnniversaryType.DeathDay,
                    "NameDay" => AnniversaryType.NameDay,
                    _ => AnniversaryType.Birthday
                };

                // An unknown year is stored as year 1 with the month and day kept, but year 1 is no
                // leap year, so 29 February becomes the 28th. The duplicate check below uses only
                // month and day.
                DateTime date = legacy.YearUnknown ? new(DateTime.MinValue.Year, legacy.Date.Month, Math.Min(legacy.Date.Day, DateTime.DaysInMonth(DateTime.MinValue.Year, legacy.Date.Month))) : legacy.Date;

                // Compares the name without regard to case, plus month and day only, against
                // Anniversaries. That list already holds entries imported earlier in this loop, so
                // repeats within the file are skipped too. For example, an existing "anna" on
                // 05.03.1990 causes a legacy "Anna" on 05.03 to be counted as skipped.
                bool duplicate = this.Anniversaries.Any(a =>
                    string.Equals(a.Name, legacy.Name, StringComparison.OrdinalIgnoreCase) &&
                    a.Date.Month == date.Month && a.Date.Day == date.Day);
                if (duplicate)
                {
                    skippedDuplicates++;
                    continue;
                }

                // A null legacy name is stored as an empty string.
                Anniversary anniversary = new(legacy.Name ?? string.Empty, date, type)
                {
                    Notes = legacy.Notes
                };
                AnniversaryRepository.Instance.Anniversaries.Add(anniversary);
                this.RegisterAnniversaryViewModel(anniversary);
                imported++;
            }

            // Saves once after the loop, not once per entry.
            AnniversaryRepository.Instance.SaveAnniversaries();
            this.AnniversariesCollectionView.Refresh();

            string message = $"{imported} Einträge wurden erfolgreich importiert.";
            if (skippedDuplicates > 0)
            {
                message += $"\n{skippedDuplicates} bereits vorhandene Einträge wurden übersprungen.";
            }

            this._dialogService.ShowInformationDialog(message, "Import abgeschlossen");
        }
        catch (Exception exception)
        {
            this._dialogService.ShowErrorDialog($"Fehler beim Importieren: {exception.Message}", "Import-Fehler");
        }
    }

    /// <summary>
    /// Opens the update window modally, owned by the main window. It does nothing until
    /// SetUpdateService has supplied a service.
    /// </summary>
    private void ShowUpdateDialog()
    {
        if (this._updateService == null)
        {
            return;
        }

        UpdateView view = new(this._updateService)
        {
            Owner = Application.Current.MainWindow
        };
        view.ShowDialog();
    }

    /// <summary>
    /// Only checkbox toggles matter: the button caption is raised again and the filter is rebuilt.
    /// </summary>
    private void TypeFilterItemOnPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName != nameof(SelectableEnumItem<AnniversaryType>.IsSelected))
        {
            return;
        }

        this.OnPropertyChanged(nameof(this.TypeFilterButtonText));
        this.UpdateFilter();
    }

    /// <summary>
    /// Copies the selected types into a list that the predicate captures. FilterText is read fresh
    /// each time an item is tested.
    /// </summary>
    private void UpdateFilter()
    {
        List<AnniversaryType> selectedTypes = this.AnniversaryTypeFilterItems
            .Where(i => i.IsSelected)
            .Select(i => i.Value)
            .ToList();

        this.AnniversariesCollectionView.Filter = item =>
        {
            if (item is not AnniversaryViewModel anniversary)
            {
                return false;
            }

            return MatchesFilter(anniversary, this.FilterText, selectedTypes);
        };
    }

    /// <summary>
    /// An item passes when the text is blank or appears in the name or type description, ignoring
    /// case, and its type is among the selected types or no type is selected. For example, empty
    /// text with only Birthday selected keeps just birthdays.
    /// </summary>
    public static bool MatchesFilter(AnniversaryViewModel anniversary, string filterText, IReadOnlyCollection<AnniversaryType> selectedTypes)
    {
        bool matchesText = string.IsNullOrWhiteSpace(filterText)
            || anniversary.Name.Contains(filterText, StringComparison.OrdinalIgnoreCase)
            || anniversary.Type.GetDescription().Contains(filterText, StringComparison.OrdinalIgnoreCase);

        bool matchesType = selectedTypes.Count == 0 || selectedTypes.Contains(anniversary.Type);

        return matchesText && matchesType;
    }

    /// <summary>
    /// Returns "alle" when no type or every type is selected. Otherwise it joins the selected
    /// descriptions in item order; for example, 2 of 5 items selected gives "A, B".
    /// </summary>
    public static string BuildTypeFilterButtonText(IReadOnlyCollection<SelectableEnumItem<AnniversaryType>> items)
    {
        List<SelectableEnumItem<AnniversaryType>> selected = items.Where(i => i.IsSelected).ToList();
        if (selected.Count == 0 || selected.Count == items.Count)
        {
            return "alle";
        }

        return string.Join(", ", selected.Select(i => i.Description));
    }
}
