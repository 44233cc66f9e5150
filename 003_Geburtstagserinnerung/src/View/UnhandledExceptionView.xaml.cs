/*
 * Code-behind for the crash window: it gives its view model the exception and an installation id,
 * and its buttons shut the app down, close only this window, send the report, or open a bundled
 * HTML privacy page.
 */
using Geburtstagserinnerung.Classes;
using Geburtstagserinnerung.ViewModel;
using System;
using System.Diagnostics;
using System.Windows;

namespace Geburtstagserinnerung.View;

public partial class UnhandledExceptionView : Window
{
    public UnhandledExceptionView(Exception exception)
    {
        InitializeComponent();
        DataContext = new UnhandledExceptionViewModel(exception, InstallationIdHelper.GetOrCreate());
    }

    private void CloseApplicationButton_Click(object sender, RoutedEventArgs e) =>
        Application.Current.Shutdown();

    private void CloseMessageButton_Click(object sender, RoutedEventArgs e) => Close();

    private async void SendButton_Click(object sender, RoutedEventArgs e)
    {
        // If the DataContext has been replaced by something else, clicking Send does nothing.
        if (DataContext is UnhandledExceptionViewModel vm)
            await vm.SendReportAsync();
    }

    private void PrivacyPolicyLink_Click(object sender, RoutedEventArgs e)
    {
        var baseDir = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Assets");
        var path = System.IO.Path.Combine(baseDir, "Datenschutzerklaerung-Fehlerberichte.html");
        try
        {
            // UseShellExecute lets the .html path open in its associated program instead of being
            // started as an executable.
            _ = Process.Start(new ProcessStartInfo { FileName = path, UseShellExecute = true });
        }
        catch
        {
            // Notfalls still ignorieren – falls doch mal der Browser blockiert wird.
        }
    }
}
