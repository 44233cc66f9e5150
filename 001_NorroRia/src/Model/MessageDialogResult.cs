namespace NorroRia.Model;

/// <summary>
/// Rückgabewerte des Nachrichtendialog
/// </summary>
public enum MessageDialogResult
{
    /// <summary>
    /// Es wurde keine Schaltfläche gedrückt
    /// </summary>
    None,

    /// <summary>
    /// OK-Button wurde gedrückt
    /// </summary>
    Ok,

    /// <summary>
    /// Abbrechen-Button wurde gedrückt
    /// </summary>
    Cancel,

    /// <summary>
    /// Ja-Button wurde gedrückt
    /// </summary>
    Yes,

    /// <summary>
    /// Nein-Button wurde gedrückt
    /// </summary>
    No,

    /// <summary>
    /// Ignore-Button ist gedrückt worden
    /// </summary>
    Ignore
}
