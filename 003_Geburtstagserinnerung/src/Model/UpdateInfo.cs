namespace Geburtstagserinnerung.Model;

/// <summary>
/// Update-Beschreibung des Servers (JSON).
/// </summary>
public class UpdateInfo
{
    public string Version { get; set; } = string.Empty;

    public string DownloadUrl { get; set; } = string.Empty;

    /// <summary>SHA-256 des Installers als Hex-Text.</summary>
    public string Sha256 { get; set; } = string.Empty;
}
