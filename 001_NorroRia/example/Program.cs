/*
 * Shows one confirmation dialog with Yes, No and Cancel buttons, a details text and a
 * do-not-show-again option, then prints the pressed button and the option's state to the console.
 */
using System.Windows;
using NorroRia.Model;
using NorroRia.View;

namespace NorroRia.Example;

/// <summary>
/// Zeigt einen Nachrichtendialog und gibt die gedrückte Schaltfläche aus.
/// </summary>
public static class Program
{
    [STAThread]
    public static void Main()
    {
        // Creating the Application sets Application.Current for the dialog. Run is never called,
        // and the discard keeps only that side effect.
        _ = new Application();
        // The same options object is passed to Show and read back after Show returns.
        var doNotShowAgain = new DoNotShowAgainOptions();

        MessageDialogResult result = WpfMessageDialog.Show(
            caption: "NorroRia-Beispiel",
            heading: "Änderungen speichern?",
            message: "Die Datei wurde geändert. Sollen die Änderungen vor dem Schließen gespeichert werden?",
            type: MessageDialogType.Confirmation,
            buttons: MessageDialogButtons.YesNoCancel,
            doNotShowAgainOptions: doNotShowAgain,
            detailsText: @"Datei: C:\Daten\Beispiel.txt" + Environment.NewLine + "Zuletzt geändert: " + DateTime.Now);

        Console.WriteLine($"Gedrückt: {result}");
        Console.WriteLine($"Nicht wieder anzeigen: {doNotShowAgain.IsChecked}");
    }
}
