namespace NorroRia.Model;

/// <summary>
/// Repräsentiert die Anzahl, Nutzung und Bezeichnung der Schaltflächen in einer MessageBox.
/// </summary>
public class MessageButtonOptions
{
    /// <summary>
    /// Konfiguration für den Button 'Abbrechen'.
    /// </summary>
    public MessageButtonProperties CancelButton { get; set; } = new(SystemMessageBoxText.Cancel, isCancel: true);

    /// <summary>
    /// Konfiguration für den Button 'Schließen'.
    /// </summary>
    public MessageButtonProperties CloseButton { get; set; } = new(SystemMessageBoxText.Close, isDefault: true);

    /// <summary>
    /// Konfiguration für den Button 'Ignorieren'.
    /// </summary>
    public MessageButtonProperties IgnoreButton { get; set; } = new(SystemMessageBoxText.Ignore);

    /// <summary>
    /// Konfiguration für den Button 'Nein'.
    /// </summary>
    public MessageButtonProperties NoButton { get; set; } = new(SystemMessageBoxText.No);

    /// <summary>
    /// Konfiguration für den Button 'OK'.
    /// </summary>
    public MessageButtonProperties OkButton { get; set; } = new(SystemMessageBoxText.OK, isDefault: true);

    /// <summary>
    /// Konfiguration für den Button 'Ja'.
    /// </summary>
    public MessageButtonProperties YesButton { get; set; } = new(SystemMessageBoxText.Yes, isDefault: true);
}
