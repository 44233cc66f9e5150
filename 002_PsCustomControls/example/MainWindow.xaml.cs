using System.Windows;

namespace PsCustomControls.Example;

/// <summary>
/// Zeigt die Steuerelemente und darunter Datum und Uhrzeit, sobald sie sich ändern.
/// </summary>
public partial class MainWindow : Window
{
    public MainWindow()
    {
        InitializeComponent();
    }

    private void ShowSelection(object sender, RoutedEventArgs e)
    {
        SelectionText.Text = $"Gewählt: {DatePicker.SelectedDate:dd.MM.yyyy} {TimePicker.Time:hh\\:mm\\:ss}";
    }
}
