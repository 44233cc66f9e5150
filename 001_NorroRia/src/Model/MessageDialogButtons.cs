namespace NorroRia.Model;

/// <summary>
/// Schaltflächentypen im Nachrichtendialog
/// </summary>
public enum MessageDialogButtons
{
    /// <summary>
    /// OK-Schaltfläche
    /// </summary>
    OK,

    /// <summary>
    /// Ja- und Nein-Schaltflächen
    /// </summary>
    YesNo,

    /// <summary>
    /// Ja-, Nein- und Abbrechen-Schaltflächen
    /// </summary>
    YesNoCancel,

    /// <summary>
    /// Ignorieren- und Abbrechen-Schaltflächen
    /// </summary>
    IgnoreCancel,

    /// <summary>
    /// OK- und Abbrechen-Schaltflächen
    /// </summary>
    OKCancel,

    /// <summary>
    /// Schließen-Schaltfläche
    /// </summary>
    Close
}
