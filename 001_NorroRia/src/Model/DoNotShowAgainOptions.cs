namespace NorroRia.Model;


/// <summary>
/// Optionen zur Anzeige und Verhalten der Option 'Nicht wieder anzeigen'
/// </summary>
public class DoNotShowAgainOptions
{
    /// <summary>
    /// Optionen zur Anzeige und Verhalten der Option 'Nicht wieder anzeigen'
    /// </summary>
    /// <param name="text">Anzeigetext (Standard is: Nicht wieder anzeigen)</param>
    public DoNotShowAgainOptions(string text = "Nicht wieder anzeigen")
    {
        // The caller keeps this instance: IsChecked sets the initial checkbox state and holds the
        // user's choice after Show returns.
        Text = text;
    }

    /// <summary>
    /// Checkbox Option ist aktiviert
    /// </summary>
    public bool IsChecked { get; set; }

    /// <summary>
    /// Anzeigetext
    /// </summary>
    public string Text { get; set; }
}
