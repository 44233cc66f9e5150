using System;
using System.IO;
using Geburtstagserinnerung.Repository;

namespace Geburtstagserinnerung.Classes;

/// <summary>
/// Generiert und persistiert eine anonyme Installations-ID (UUID v4) pro Installation.
/// Die ID wird unter %AppData%\PSST!\Geburtstagserinnerung\installation.id gespeichert.
/// Sie enthält keinerlei personenbezogene Daten.
/// </summary>
public static class InstallationIdHelper
{
    private static readonly string FilePath = Path.Combine(Storage.StoragePath, "installation.id");

    private static string? _cached;

    /// <summary>
    /// The ID is read from disk once and cached for the rest of the process. A file whose content
    /// is not a 32-digit GUID in "N" format is replaced with a new ID.
    /// </summary>
    public static string GetOrCreate()
    {
        if (_cached != null) return _cached;

        try
        {
            if (File.Exists(FilePath))
            {
                var existing = File.ReadAllText(FilePath).Trim();
                if (Guid.TryParseExact(existing, "N", out _))
                {
                    _cached = existing;
                    return _cached;
                }
            }

            var newId = Guid.NewGuid().ToString("N");
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath)!);
            File.WriteAllText(FilePath, newId);
            _cached = newId;
        }
        catch
        {
            // Falls das Lesen/Schreiben fehlschlägt, temporäre ID nur für diese Sitzung
            if (_cached == null) _cached = Guid.NewGuid().ToString("N");
        }

        return _cached;
    }
}
