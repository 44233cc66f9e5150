using System;
using System.Text.RegularExpressions;

namespace Geburtstagserinnerung.Classes;

/// <summary>
/// Entfernt personenbezogene Angaben aus Texten, bevor sie in einem Fehlerbericht den Rechner
/// verlassen: Benutzername (auch in Pfaden wie C:\Users\name\), Rechnername und E-Mail-Adressen.
/// </summary>
public static class ErrorReportSanitizer
{
    private static readonly Regex _emailPattern = new(@"[\w.+-]+@[\w-]+(\.[\w-]+)+");
    private static readonly Regex _userFolderPattern = new(@"([A-Za-z]:\\Users\\)[^\\\r\n]+", RegexOptions.IgnoreCase);

    public static string SanitizeAll(string? text)
    {
        if (string.IsNullOrEmpty(text)) return string.Empty;

        string result = _emailPattern.Replace(text, "<E-Mail>");
        result = _userFolderPattern.Replace(result, "$1<Benutzer>");
        result = MaskWord(result, Environment.UserName, "<Benutzer>");
        return MaskWord(result, Environment.MachineName, "<Rechner>");
    }

    public static string SanitizeUserComment(string comment) => SanitizeAll(comment);

    /// <summary>
    /// Ersetzt das Wort ohne Rücksicht auf Groß-/Kleinschreibung, aber nicht als Teil eines
    /// längeren Worts.
    /// </summary>
    private static string MaskWord(string text, string word, string mask) =>
        string.IsNullOrEmpty(word)
            ? text
            : Regex.Replace(text, $@"(?<!\w){Regex.Escape(word)}(?!\w)", mask, RegexOptions.IgnoreCase);
}
