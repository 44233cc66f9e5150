/*
 * Code-behind for the window listing current anniversaries. F1 opens help, the close button closes
 * the window, and the snooze button opens a popup. Once the window is loaded, it also closes when
 * its CurrentAnniversariesViewModel raises RequestClose.
 */
using Geburtstagserinnerung.Services;
using Geburtstagserinnerung.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Geburtstagserinnerung.View;

public partial class CurrentAnniversariesWindow : System.Windows.Window
{
    public CurrentAnniversariesWindow()
    {
        InitializeComponent();
    }

    protected override void OnPreviewKeyDown(KeyEventArgs e)
    {
        if (e.Key == Key.F1)
        {
            HelpService.OpenHelp();
            // Marking F1 handled stops controls inside the window from reacting to the key as
            // well.
            e.Handled = true;
        }
        base.OnPreviewKeyDown(e);
    }

    private void CloseButton_Click(object? sender, RoutedEventArgs e) => Close();

    private void SnoozeButton_Click(object? sender, RoutedEventArgs e) => SnoozePopup.IsOpen = true;

    // Beim Laden das Close-Event des ViewModel an dieses Fenster binden
    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
        // If the DataContext is not that view model, no close hook is attached; the result passed
        // with RequestClose is ignored.
        if (DataContext is CurrentAnniversariesViewModel viewModel)
            viewModel.RequestClose += result => Close();
    }
}
