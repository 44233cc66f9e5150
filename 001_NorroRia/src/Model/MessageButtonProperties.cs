namespace NorroRia.Model;

/// <summary>
/// Repräsentiert die Eigenschaften einer einzelnen Schaltfläche in einer MessageBox.
/// </summary>
/// <param name="text">Text auf der Schaltfläche</param>
/// <param name="isDefault">Der standard Button</param>
/// <param name="isCancel">Einstellung für Abbrechen / Cancel</param>
public class MessageButtonProperties(
    string? text,
    bool isDefault = false,
    bool isCancel = false)
{
    /// <summary>
    /// Verhalten bei der Kennzeichnung als Button für Abbrechen / Cancel.
    /// </summary>
    public bool IsCancel { get; set; } = isCancel;

    /// <summary>
    /// Verhalten bei der Kennzeichnung als Standard-Button.
    /// </summary>
    public bool IsDefault { get; set; } = isDefault;

    /// <summary>
    /// Text der Schaltfläche.
    /// </summary>
    public string? Text { get; set; } = text;

    /// <summary>
    /// Hinweistext.
    /// </summary>
    public string? Tooltip { get; set; }
}
