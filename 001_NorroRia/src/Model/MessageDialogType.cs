namespace NorroRia.Model;

/// <summary>
/// Die verschiedenen Icon-Typen im Nachrichtendialog
/// </summary>
public enum MessageDialogType
{
    /// <summary>
    /// Icon für allgemeine Informationen
    /// </summary>
    Information,

    /// <summary>
    /// Icon für eine Bestätigung
    /// </summary>
    Confirmation,

    /// <summary>
    /// Icon bei einer Fehlermeldung
    /// </summary>
    Error,

    /// <summary>
    /// Icon bei einer Warnung
    /// </summary>
    Warning
}
