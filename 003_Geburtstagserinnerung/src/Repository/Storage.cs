using System;
using System.IO;
using System.Text.Json;

namespace Geburtstagserinnerung.Repository;

/// <summary>
/// Datenordner des Programms (%AppData%\RALRONOR!\Geburtstagserinnerung) und das Lesen und
/// Schreiben seiner JSON-Dateien.
/// </summary>
public static class Storage
{
    private static readonly JsonSerializerOptions _jsonOptions = new() { WriteIndented = true };

    public static string StoragePath { get; } = Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
        "RALRONOR!", "Geburtstagserinnerung");

    /// <summary>
    /// Liest die Datei im Datenordner; fehlt sie, wird ein neues T zurückgegeben.
    /// </summary>
    internal static T Load<T>(string fileName) where T : new()
    {
        string path = Path.Combine(StoragePath, fileName);
        return File.Exists(path)
            ? JsonSerializer.Deserialize<T>(File.ReadAllText(path), _jsonOptions) ?? new T()
            : new T();
    }

    internal static void Save<T>(string fileName, T value)
    {
        Directory.CreateDirectory(StoragePath);
        File.WriteAllText(Path.Combine(StoragePath, fileName), JsonSerializer.Serialize(value, _jsonOptions));
    }
}
