/*
 * Opens a fixed help page, with UseShellExecute so the shell hands the address to the default
 * browser.
 */
using System.Diagnostics;

namespace Geburtstagserinnerung.Services;

/// <summary>
/// Öffnet die Online-Hilfe im Standard-Browser.
/// </summary>
public static class HelpService
{
    private const string HelpUrl = "https://www.help-site.example/geburtstagserinnerung/Anleitung/Geburtstagserinnerung-hilfe.html";

    public static void OpenHelp() => Process.Start(new ProcessStartInfo(HelpUrl) { UseShellExecute = true });
}
